/*
 * Base component that, given the current level, returns the name of the level to load next.
 */
using UnityEngine;

public abstract class INextLevelResolver : MonoBehaviour
{
    public abstract string GetNextLevelName(GameLevel currentLevel);
}

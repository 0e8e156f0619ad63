/*
 * Base type for menus that can be told which pause-menu page is current.
 */
using UnityEngine;

public abstract class AbstractMenuBase : MonoBehaviour
{
    public abstract void SetCurrPage(PauseMenuPage page);
}

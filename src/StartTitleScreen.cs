/*
 * Holds the first and return title levels; Start only waits one frame.
 */
using UnityEngine;
using System.Collections;

public class StartTitleScreen : MonoBehaviour {

    public GameLevel firstTitle;
    public GameLevel returnTitle;

    IEnumerator Start()
    {
        yield return null;
    }
}

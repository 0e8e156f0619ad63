/*
 * Plain data holder for title screen text, including a development-state flag and its message.
 */
using UnityEngine;

public class TitleScreenLabels : MonoBehaviour {

    public bool titleInDev;  // Overall flag to detect game's state of development.
    public string titleScreenLabel = string.Empty;
    public string titleInDevStr = "This game is still in development";

}

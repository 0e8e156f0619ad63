/*
 * Key codes for two debug actions: hiding the cursor and recentring it.
 */
using UnityEngine;

public class GlobalKeys {

    // debug

    public const KeyCode DbgHideCursor = KeyCode.M;
    public const KeyCode DbgRecentreCursor = KeyCode.H;

}

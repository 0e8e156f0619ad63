/*
 * Settings menu item that calls PauseMenu.PressSettings when one exists.
 */
using UnityEngine;

public class PauseMenuSettings : MonoBehaviour, IMenuResponse {

    public void PressButton() {
        var pause = FindObjectOfType<PauseMenu>();
        if (pause) {
            pause.PressSettings();
        }
    }
}

/*
 * Menu response that forwards a button press to the scene's TitleScreenMenu settings handler, and
 * does nothing if there is none.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;
using InControl;

public class TitleMenuSettings : MonoBehaviour, IMenuResponse {
    public void PressButton() {
        TitleScreenMenu tsm = FindObjectOfType<TitleScreenMenu>();
        if(tsm) tsm.PressSettings();
    }
}

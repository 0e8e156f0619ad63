using UnityEngine;

public class PauseMenuResume : MonoBehaviour, IMenuResponse {
    /// <summary>
    /// Forwards to PauseMenu.PressResume, or does nothing if there is no PauseMenu.
    /// </summary>
    public void PressButton() {
        var pause = FindObjectOfType<PauseMenu>();
        if (pause) {
            pause.PressResume();
        }
    }
}

/*
 * Forwards a button press to the first PauseMenu found, doing nothing if there is none.
 */
using UnityEngine;

public class PauseMenuLevelSelect : MonoBehaviour, IMenuResponse  {

    public void PressButton()
    {
        PauseMenu pm = FindObjectOfType<PauseMenu>();
        if (pm)
        {
            pm.PressLevelSelect();
        }
    }
}

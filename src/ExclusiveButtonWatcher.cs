using UnityEngine;

/// <summary>
/// This component allows one instance of a SimpleButton to 
/// PRETEND it was tapped, if some other button was tapped.
/// 
/// Useful for giving us one button that appears in multiple contexts on-screen
/// </summary>
public class ExclusiveButtonWatcher : MonoBehaviour {

    public SimpleButton thisButton;

    public SimpleButton[] otherButtons;

    bool[] prevWasTapped;

    void Start()
    {
        // Sized from otherButtons in Start, so buttons added to that array after Start are never
        // watched.
        prevWasTapped = new bool[otherButtons.Length];
        for (int i = 0; i < prevWasTapped.Length; i++)
        {
            prevWasTapped[i] = false;
        }
    }

	void Update () {
		// first, if this button was just pressed, see if an exclusive button also was pressed
        if (thisButton.Tapped)
        {
            for (int i = 0; i < prevWasTapped.Length; i++)
            {
                // Only a rising edge counts: a button that was already tapped last frame does not
                // re-trigger, and each newly tapped button calls Tap once.
                if (!prevWasTapped[i] && otherButtons[i].Tapped)
                {
                    thisButton.Tap();
                }
            }
        }
		// second, store the current state of the exclusive buttons, for next iteration
        for (int i = 0; i < prevWasTapped.Length; i++)
        {
            // Recorded after the check so next frame compares against this frame's state.
            prevWasTapped[i] = otherButtons[i].Tapped;
        }
	}
}

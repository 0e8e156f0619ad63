/*
 * Polls one-frame menu input by merging the InControl active device with keyboard keys, and each
 * method returns true when any of its sources fires. Button and d-pad checks are edge triggered,
 * so they are true only on the frame of the press. The left and right checks also read the analog
 * stick level, which stays true on every frame the stick is held past the threshold.
 */
using UnityEngine;
using InControl;

public class DigitalInputChecks
{

    	//
    	// consts
    	//

	    public const float selectionThresh = 0.75f;

	    //
        // methods
        //

	    public static bool PressedPause()
        {
            // Escape is also read by PressedBackButton, so one Escape press satisfies both checks
            // on the same frame.
            return InputManager.ActiveDevice.CommandWasPressed ||
                          Input.GetKeyDown(KeyCode.Pause) ||
                          Input.GetKeyDown(KeyCode.Escape);
        }

	    public static bool PressedUp()
        {
            return (InputManager.ActiveDevice.DPadUp.WasPressed ||
                          Input.GetKeyDown(KeyCode.UpArrow));
        }

        public static bool PressedDown()
        {
            return (InputManager.ActiveDevice.DPadDown.WasPressed ||
                          Input.GetKeyDown(KeyCode.DownArrow));
        }

        public static bool PressedLeft()
        {
            float lsx = InputManager.ActiveDevice.LeftStickX.Value;
            return ((-selectionThresh > lsx) ||
                           InputManager.ActiveDevice.DPadLeft.WasPressed ||
                           Input.GetKeyDown(KeyCode.LeftArrow));
        }

        public static bool PressedRight()
        {
            float lsx = InputManager.ActiveDevice.LeftStickX.Value;
            return ((selectionThresh < lsx) ||
                           InputManager.ActiveDevice.DPadRight.WasPressed ||
                           Input.GetKeyDown(KeyCode.RightArrow));
        }

        public static bool PressedActionButton()
        {
            // Only the Return key is read here; no gamepad button counts.
            return Input.GetKeyDown(KeyCode.Return);
        }

        public static bool PressedBackButton()
        {
            return Input.GetKeyDown(KeyCode.Escape);
        }

}

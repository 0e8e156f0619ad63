/*
 * Lets animation drive rumble: when either motor field changes, the device vibrates at the large
 * motor's value, or at half the small one when large is zero, so small 0.6 gives 0.3.
 */
using UnityEngine;

public class VibrationAnimationComponent : MonoBehaviour {

    [Range(0f, 1f)]
    public float smallMotor = 0f;

    [Range(0f, 1f)]
    public float largeMotor = 0f;

    float prevSmall = 0f;
    float prevLarge = 0f;

	void Update () {
        if(smallMotor != prevSmall || largeMotor != prevLarge)
        {
            float val = largeMotor == 0f ? smallMotor * 0.5f : largeMotor;
            InControl.InputManager.ActiveDevice.Vibrate(val);
        }
        prevSmall = smallMotor;
        prevLarge = largeMotor;
	}
}

/*
 * Sets a watched head's Disabled flag each frame: it is true while an interpolator is below
 * threshold, or above it when invert is set.
 */
using UnityEngine;

public class EnableHeadFlipOnInterpolator : MonoBehaviour {
    public GenericFacingControls watchedHead;
    public Interpolator watchedInterpolator;
    public bool invert;
    public float threshold = 0.9f;

    void Start() {
        if (null == watchedHead) {
            Debug.LogError("EnableHeadFlip requires a watched head!");
            Destroy(this);
            return;
        }
        if (null == watchedInterpolator) {
            Debug.LogError("EnableHeadFlip requires an interpolator!");
            Destroy(this);
            return;
        }
    }

    void Update() {
        if (invert) {
            // At exactly the threshold, the head stays enabled in both modes.
            watchedHead.Disabled = (watchedInterpolator.Value > threshold);
        }
        else {
            watchedHead.Disabled = (watchedInterpolator.Value < threshold);
        }
    }
}

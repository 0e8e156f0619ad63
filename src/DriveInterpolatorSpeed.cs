/*
 * Integrates one interpolator into another. Each frame the driving value, times speedMult, is
 * added to the driven value, so the driving value acts as a per-frame speed.
 */
using UnityEngine;
using Gnog;

public class DriveInterpolatorSpeed : MonoBehaviour {
    [SerializeField]
    private Interpolator drivingInterpolator;
    [SerializeField]
    private Interpolator interpolator;
    [SerializeField]
    private bool loops;          //If the interpolator goes over 1, if it wraps
    private float prevVal;
    [SerializeField]
    private float speedMult = 1.0f;
    [SerializeField]
    private float eyeGazeExtraMouseMult = 1.0f;

    void Start() {
        // In standalone mode with eye gaze on, the multiplier is scaled once here by
        // eyeGazeExtraMouseMult.
        if (Utility.IsStandalone()) {
            StandaloneMeta standMeta = FindObjectOfType<StandaloneMeta>();
            if (standMeta && standMeta.EyeGazeEnabled) {
                speedMult *= eyeGazeExtraMouseMult;
            }
        }
    }

    void Update() {
        if (loops) {
            float val = interpolator.Value;
            if (1 > prevVal && 1 < val) {
                val -= 1;
                interpolator.Value = val;
            }
        }
        interpolator.Value += drivingInterpolator.Value*speedMult;
    }
}

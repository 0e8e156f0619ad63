/*
 * Curve presets over 0..1, used by Vibration to shape a rumble over its duration. LinearDown falls
 * straight from 1 to 0; NormalCurve rises smoothly from 0 to 1 at the middle and falls back to 0.
 * Each read returns a new curve.
 */
using UnityEngine;

public static class AnimationCurves
{
    public static AnimationCurve LinearDown
    {
        get
        {
            return new AnimationCurve(new Keyframe(0f, 1f, -1f, -1f), new Keyframe(1f, 0f, -1f, -1f));
        }
    }

    public static AnimationCurve NormalCurve
    {
        get
        {
            return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
        }
    }
}

/*
 * Per-frame scalar easer. GoTo stores a target, a strength and a smoothing function; each Update
 * passes the current Value through that function, and Value snaps to the target once it is within
 * a small epsilon. GoToCurve instead follows an AnimationCurve from the current Value to the target
 * over a duration, then holds the target. Writing Value snaps at once and leaves the target alone,
 * so an interpolator that has a target eases back toward it; one that never had a target stays put.
 */
using System;
using UnityEngine;

public class Interpolator : MonoBehaviour
{
    private const float EPSILON = 0.0001f;

    /// <summary>
    /// Debug label only.
    /// </summary>
    public string description = string.Empty;

    private float value;
    private float prevValue;
    private bool moved;

    private SmoothingData data;
    private Func<SmoothingData, float> smoothing;

    private bool followCurve;
    private SmoothingCurveData curveData;

    public float Value
    {
        get { return value; }
        set { this.value = value; }
    }

    /// <summary>
    /// True while Value is still heading for its target, and for the update in which it last
    /// changed, so a reader running before or after this component still sees the final step.
    /// </summary>
    public bool Interpolating
    {
        get
        {
            return moved || followCurve
                || (null != smoothing && Mathf.Abs(value - data.target) > EPSILON);
        }
    }

    /// <summary>
    /// The value passed in target is ignored; each step starts from the current Value.
    /// </summary>
    public void GoTo(SmoothingData target, Func<SmoothingData, float> smoothingFunction)
    {
        data = target;
        smoothing = smoothingFunction;
        followCurve = false;
    }

    /// <summary>
    /// Without a curve or a positive duration this behaves like a snap to the target.
    /// </summary>
    public void GoToCurve(float target, float duration, AnimationCurve curve)
    {
        GoTo(new SmoothingData(target, 1.0f), Smoothing.LowPass);

        if (null != curve && 0 < duration)
        {
            curveData = new SmoothingCurveData(target, value, duration, curve);
            followCurve = true;
        }
    }

    private void Update()
    {
        if (followCurve)
        {
            value = Smoothing.AnimCurve(curveData);

            // After the duration the curve result is final, and the stored target holds from then.
            if (Time.time - curveData.startTime >= curveData.duration)
            {
                followCurve = false;
            }
        }
        else if (null != smoothing)
        {
            if (Mathf.Abs(value - data.target) > EPSILON)
            {
                data.value = value;
                value = smoothing(data);
            }

            if (Mathf.Abs(value - data.target) <= EPSILON)
            {
                value = data.target;
            }
        }

        moved = value != prevValue;
        prevValue = value;
    }
}

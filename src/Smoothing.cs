/*
 * Helpers that compute the next value of a smoothed quantity. SmoothingData carries the current
 * value, target and strength for the per-step Linear and LowPass functions. SmoothingCurveData
 * records its start time, so the curve-based AnimCurve works from elapsed time instead.
 */
using UnityEngine;

public struct SmoothingData
{
    public float value;
    public float target;
    public float strength;
    public SmoothingData(float target = 0, float strength = 1, float value = 0)
    {
        this.target = target;
        this.strength = strength;
        this.value = value;
    }

}

public struct SmoothingCurveData
{
    public float target;
    public float duration;
    public AnimationCurve curve;
    public float startTime;
    public float initValue;
    public SmoothingCurveData(float target, float initValue, float duration, AnimationCurve curve)
    {
        this.target = target;
        this.duration = duration;
        this.curve = curve;
        this.startTime = Time.time;
        this.initValue = initValue;
    }
}

public static class Smoothing
{

    public static float AnimCurve(SmoothingData smoothingData)
    {
        return 1;


    }

    /// <summary>
    /// Snaps to the target once the gap is smaller than strength; otherwise steps strength toward it, so value
    /// 0, target 1, strength 0.3 gives 0.3.
    /// </summary>
    public static float Linear(SmoothingData smoothingData)
    {
        if (smoothingData.strength > Mathf.Abs(smoothingData.value - smoothingData.target))
        {
        return smoothingData.target;
        }
        else{
            return smoothingData.value + Mathf.Sign(smoothingData.target - smoothingData.value) * smoothingData.strength;
        }
    }

    /// <summary>
    /// Moves strength times the gap: value 0, target 10, strength 0.1 gives 1, and strength 1
    /// returns the target at once.
    /// </summary>
    public static float LowPass(SmoothingData smoothingData)
    {
        return smoothingData.value + (smoothingData.target - smoothingData.value) * smoothingData.strength;
    }

    public static float AnimCurve(SmoothingCurveData smoothingCurveData)
    {
        // Clamping keeps the curve sampled within 0..1, so after duration the result holds at the
        // curve's end value.
        float percentageComplete = Mathf.Clamp((Time.time - smoothingCurveData.startTime) / smoothingCurveData.duration, 0f, 1f);

        float curveValue = smoothingCurveData.curve.Evaluate(percentageComplete);

        float newValue = smoothingCurveData.initValue + (curveValue *( smoothingCurveData.target - smoothingCurveData.initValue));

        return newValue;
    }
}

/*
 * Each frame, linearly maps the watched interpolator's value from watchedRange onto resultRange
 * and writes it straight into the result interpolator's Value, without smoothing.
 */
using UnityEngine;

public class RemapInterpolatorInRange : MonoBehaviour
{
	[SerializeField] Interpolator watchedInterpolator;
    [SerializeField] MyRange watchedRange;
	[SerializeField] Interpolator resultInterpolator;    
    [SerializeField] MyRange resultRange;

    [System.Serializable]
    public class MyRange
    {
        public float min;
        public float max;        
    }

    void Update()
	{
		float curVal = watchedInterpolator.Value;
        // Normalises against the watched range, e.g. 1 in 0..2 gives 0.5, and values outside the
        // range extrapolate without clamping.
        curVal = (curVal - watchedRange.min) / (watchedRange.max - watchedRange.min);
        // Scales into the result range, e.g. 0.5 in 10..20 gives 15.
        resultInterpolator.Value = resultRange.min + curVal * (resultRange.max - resultRange.min);

	}
}

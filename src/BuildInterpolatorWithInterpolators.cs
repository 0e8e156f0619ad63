/*
 * Counts the watched interpolators that sit within targetThresh of their targetValue. Whenever
 * that count changes, it low-pass steers the result interpolator to count times incrementValue.
 */
using UnityEngine;

public class BuildInterpolatorWithInterpolators : MonoBehaviour {
	[System.Serializable]
	public class InterpolatorSetting
	{
		public Interpolator interpolator;
		public float targetValue;
		public float targetThresh = 0.1f;
	}
	
	[SerializeField]
	InterpolatorSetting[] interpolators;
	
	[SerializeField]
	Interpolator resultInterpolator;
	
	[SerializeField]
	float incrementLerp = 0.1f;
	[SerializeField]
	float incrementValue;
	
	int currNumActive;
	/// <summary>
	/// Starts at 0, so no target is sent until the active count first differs from zero.
	/// </summary>
	int prevNumActive;
	
	void CheckInterpolators()
	{
		currNumActive = 0;
		foreach(InterpolatorSetting set in interpolators)
		{
			// The comparison is strict: target 1 with thresh 0.1 counts a value of 0.95, but a
			// distance of exactly 0.1 does not count.
			if ( Mathf.Abs(set.interpolator.Value - set.targetValue) < set.targetThresh )
			{
				currNumActive++;
			}
		}
	}
	
	void SetResult()
	{
		resultInterpolator.GoTo(
			new SmoothingData(currNumActive * incrementValue, incrementLerp, 0.0f),
			Smoothing.LowPass
		);
	}
	
	void Update () {
		CheckInterpolators();
		
		if (currNumActive != prevNumActive) { SetResult(); }
		prevNumActive = currNumActive;
	}
}

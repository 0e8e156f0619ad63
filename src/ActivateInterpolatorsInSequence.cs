/*
 * Each frame counts the input interpolators whose value exceeds onThresh. Only when that count
 * changes does it steer the result interpolators: the first count of them go to 1 and the rest go
 * to 0, whichever inputs are actually on.
 */
using UnityEngine;

public class ActivateInterpolatorsInSequence : MonoBehaviour {
	public Interpolator[] inputInterpolators;
	public Interpolator[] resultInterpolators;
	
	public float onThresh = 0.9f;
	
	int currentlyOn = 0;
	
	void SetResults()
	{
		for(int i=0; i<resultInterpolators.Length; i++)
		{
			Interpolator intr = resultInterpolators[i];
			// With currentlyOn = 2, indices 0 and 1 get a target of 1.0 and every later index gets
			// 0.0.
			intr.GoTo( new SmoothingData( ((i+1 <= currentlyOn)?1.0f:0.0f), 1.0f, 0.0f), Smoothing.LowPass);
		}
	}
	
	void Start () {
		if (inputInterpolators.Length != resultInterpolators.Length)
		{
			Debug.LogError("InputInterpolators must equal ResultInterpolators!");
			Destroy(this);
			return;
		}
	}
	
	void Update () {
		int numActive = 0;
		foreach(Interpolator inter in inputInterpolators) {
			if ( onThresh < inter.Value ) { numActive++; }
		}
		
		if ( numActive != currentlyOn )
		{
			currentlyOn = numActive;
			SetResults();
		}
	}
}

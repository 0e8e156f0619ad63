/*
 * Drives resultInterpolator toward 1 while watchInterpolator's value changes by more than
 * sensitivity per frame, and toward 0 once it changes by less.
 */
using UnityEngine;

public class TrueWhileInterpolatorMoving : MonoBehaviour {
	public Interpolator watchInterpolator;
	public float sensitivity = 0.01f;
	public Interpolator resultInterpolator;

	float lastVal;
	bool moving = false;

	// Use this for initialization
	void Start () {
		lastVal = watchInterpolator.Value;
	}
	
	// Update is called once per frame
	void Update () {
		if( moving ) {
			// The change is measured per frame; for example, 0.30 to 0.32 is a change of 0.02,
			// which counts as moving at the default sensitivity of 0.01.
			if( sensitivity > Mathf.Abs(watchInterpolator.Value-lastVal) ) {
				moving = false;
				resultInterpolator.GoTo( new SmoothingData( 0, 1, 0 ), Smoothing.LowPass );
			}
		} else {
			if( sensitivity < Mathf.Abs(watchInterpolator.Value-lastVal) ) {
				moving = true;
				resultInterpolator.GoTo( new SmoothingData( 1, 1, 0 ), Smoothing.LowPass );
			}
		}

		lastVal = watchInterpolator.Value;
	}
}

/*
 * Drives resultInterpolator toward 1 while watchedHead reports IsInFocus and toward 0 otherwise.
 * Start destroys the component if either reference is missing.
 */
using UnityEngine;

public class SetInterpolatorWhenHeadActive : MonoBehaviour {
	public GenericFacingControls watchedHead;
	public Interpolator resultInterpolator;

	/// <summary>
	/// Remembers the last applied state, so GoTo is issued only when focus changes and not on every
	/// frame.
	/// </summary>
	bool onHead = false;
	
	void SwitchOn() {
		onHead = true;
		resultInterpolator.GoTo( new SmoothingData( 1, 1, 0 ), Smoothing.LowPass );
	}

	void SwitchOff() {
		onHead = false;	
		resultInterpolator.GoTo( new SmoothingData( 0, 1, 0 ), Smoothing.LowPass );
	}
	
	// Use this for initialization
	void Start () {
		if( null == watchedHead || null == resultInterpolator ) {
			Debug.LogError( "You must supply a head and an interpolator for SetInterpolator on " + gameObject.name + "!" );
			Destroy( this );
			return;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if( onHead ) {
			if( watchedHead.IsInFocus ) {
				//no change
			} else {
				SwitchOff();
			}
		} else {
			if( watchedHead.IsInFocus ) {
				SwitchOn();
			} else {
				//no change
			}
		}
	}
}

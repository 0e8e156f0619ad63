/*
 * Plays one sound effect whenever the Interpolator, while interpolating, passes any value in
 * normalizedTimeCodes in either direction. Setting onlyWhenOver keeps only the upward passes.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayAudioOnInterpolator : MonoBehaviour {
	[SerializeField] Interpolator interpolator;
	[SerializeField] AudioSource srcAudio = null;
	[SerializeField] SoundEffectBasic sfx = null;
	[SerializeField]
	List<float> normalizedTimeCodes = new List<float>();

	public bool onlyWhenOver = false;

	float prevVal;

	// Use this for initialization
	void Start () {
		prevVal = interpolator.Value;
		if( null == srcAudio ) {
			srcAudio = gameObject.GetComponent<AudioSource>();
			if( null == srcAudio && null == srcAudio ) {
				Destroy( this );
				return;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if( interpolator.Interpolating ) {
			foreach( float time in normalizedTimeCodes ) {
				if( ( prevVal < time && interpolator.Value > time ) ||
				    ( prevVal > time && interpolator.Value < time ) ) {
					if( onlyWhenOver && prevVal > interpolator.Value ) {
						continue;
					}

					srcAudio.PlayOneShot( sfx.snd, sfx.vol );
				}
			}
		}
		// prevVal is refreshed every frame, even when the interpolator is not interpolating, so a
		// change made while idle is never counted as a crossing later.
		prevVal = interpolator.Value;
	}
}

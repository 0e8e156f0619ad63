/*
 * Plays sounds from a shuffled bucket when an Interpolator's value crosses any of
 * normalizedTimeCodes, or when TriggerOn is called. Each Update compares last frame's value with
 * this frame's according to the chosen Mode. PlaySound takes the front sound and removes it, and
 * an empty bucket is refilled from sfxBucket and reshuffled, so each sound plays once per round.
 * Start destroys the component when no AudioSource is assigned or found.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayAudioBucketOnInterpolator : LogicResponse {
	public enum Mode {
		Always,
		OnlyIncreasing,
		OnlyDecreasing,
	}

	[SerializeField] Interpolator interpolator;
	[SerializeField] Mode mode;
	[SerializeField] AudioSource srcAudio = null;
	[SerializeField] SoundEffectBasic[] sfxBucket = null;
	[SerializeField]
	List<float> normalizedTimeCodes = new List<float>();
	[SerializeField] bool useNormalisedTime = true;

	List<SoundEffectBasic> bucket = new List<SoundEffectBasic>();

	float prevVal;
	int prevInt;

	public override void TriggerOn() {
		PlaySound();
	}

	public override void TriggerOff() {

	}

	void DoInterpolatorUpdate() {
		float curVal = interpolator.Value;
		int integerPart = (int)curVal;
		// With normalised time only the fractional part is compared. When the integer part
		// changes, prevVal is set to the new fraction, so a wrap such as 1.95 to 2.05 fires no
		// crossing that frame.
		if( useNormalisedTime ) {
			curVal -= integerPart;
			if( prevInt != integerPart ) {
				prevVal = curVal;
			}
		}

		int nCodes = normalizedTimeCodes.Count;
		// Each time code is read inside the loop, so an empty list is skipped.
		float codeAt;
		for( int i = 0; i < nCodes; i++ ) {
			codeAt = normalizedTimeCodes[i];
			switch( mode ) {
			case Mode.Always:
				// Strict comparisons on both sides mean a value landing exactly on a code plays
				// nothing in Always mode, while the one-way modes do count landing on it.
				if( ( Mathf.Abs( prevVal ) < codeAt && Mathf.Abs( curVal ) > codeAt ) ||
				    ( Mathf.Abs( prevVal ) > codeAt && Mathf.Abs( curVal ) < codeAt ) ) {
					PlaySound();
				}
				break;
			case Mode.OnlyDecreasing:
				if( Mathf.Abs( prevVal ) > codeAt && Mathf.Abs( curVal ) <= codeAt ) {
					PlaySound();
				}
				break;
			case Mode.OnlyIncreasing:
				if( Mathf.Abs( prevVal ) < codeAt && Mathf.Abs( curVal ) >= codeAt ) {
					PlaySound();
				}
				break;
			}
		}

		prevVal = curVal;
		prevInt = integerPart;
	}

	void RefillBucket() {
		foreach( SoundEffectBasic sfx in sfxBucket ) {
			bucket.Add( sfx );
		}

		Gnog.TypedUtility<SoundEffectBasic>.FisherYatesShuffle( bucket );
	}

	void PlaySound() {
		srcAudio.PlayOneShot( bucket[0].snd, bucket[0].vol );
		bucket.RemoveAt( 0 );
		if( 0 == bucket.Count ) {
			RefillBucket();
		}
	}

	// Use this for initialization
	void Start () {
		prevVal = interpolator.Value;
		prevInt = (int)prevVal;
		if( null == srcAudio ) {
			srcAudio = gameObject.GetComponent<AudioSource>();
			if( null == srcAudio && null == srcAudio ) {
				Destroy( this );
				return;
			}
		}

		RefillBucket();
	}
	
	// Update is called once per frame
	void Update () {
		if( interpolator ) {
			DoInterpolatorUpdate();
		}
	}
}

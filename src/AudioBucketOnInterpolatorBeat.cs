using UnityEngine;
using System.Collections;

using System.Collections.Generic;

/// <summary>
/// Plays sounds from a shuffled bucket each time the interpolator crosses a multiple of
/// beatFrequency, so no sound repeats until the whole bucket has played.
/// </summary>
public class AudioBucketOnInterpolatorBeat : WidgetControlBase {
	List<SoundEffectBasic> bucket = new List<SoundEffectBasic>();
	
	public WidgetControlBase controlToFollow;
	public float beatFrequency = 0.1f;
	public AudioSource srcAudio;
	
	public SoundEffectBasic[] sfxBucket;
	
	[SerializeField]
	bool followForcedInterpolator = false;
	
	[SerializeField]
	bool waitForSoundFinished = false; bool waitingOnNextSound = false;
	
	float prevVal;

	public override bool ConnectsToIca()
	{
		return false;
	}

	void RefillBucket()
	{
		foreach(SoundEffectBasic sfx in sfxBucket)
		{
			bucket.Add(sfx);
		}
		
		Gnog.TypedUtility<SoundEffectBasic>.FisherYatesShuffle(bucket);
	}
	
	void PlaySound()
	{
		// Test relies on there never being a void sfx at the end of the bucket; might need to
		// break out if we don't have at least one waiting (or else have a test for bucket count)
		if ( waitForSoundFinished && waitingOnNextSound ) { return; }
		
		// The bucket is refilled as soon as it empties, so index 0 always exists once Start has
		// run.
		float lenOfNextSound = bucket[0].snd.length;
		srcAudio.PlayOneShot( bucket[0].snd, bucket[0].vol );
		
		bucket.RemoveAt(0);
		if (0 == bucket.Count)
		{
			RefillBucket();
		}
		
		// Later beats are skipped while this sound plays.
		if ( waitForSoundFinished ) { StartCoroutine(DoWaitOnSound(lenOfNextSound)); }
	}
	
	IEnumerator DoWaitOnSound(float len)
	{
		waitingOnNextSound = true;
		yield return new WaitForSeconds(len);
		waitingOnNextSound = false;
	}

	void Start () {
		// Interpolator choice falls back in order: the assigned one, the followed control's one,
		// then a new one.
		if ( null == interpolator )
		{
			if ( null != controlToFollow ) { interpolator = controlToFollow.interpolator; }
			else
			{
				interpolator = gameObject.AddComponent<Interpolator>();
				interpolator.description = "Audio on interpolator";
			}
		}
		
		// In beat units, as Update keeps it, so a start value is not counted as a beat.
		prevVal = interpolator.Value / beatFrequency;
		
		if ( null == srcAudio )
		{
			srcAudio = gameObject.GetComponent<AudioSource>();
			if ( null == srcAudio && null ==  srcAudio)
			{
				Destroy(this);
				return;
			}
		}
		
		RefillBucket();
	}

	void Update () {
		// I suppose it would be better to have some kind of observer or whatever that let us know when the
		// interpolator is starting, if we wanted to cut down this Update... anyway:
		if ( interpolator.Interpolating || followForcedInterpolator )
		{
			// Dividing by beatFrequency makes the integer part count beats. For example, with a
			// frequency of 0.1, going from 0.29 to 0.31 gives 2.9 to 3.1, which plays once.
			float newVal = interpolator.Value / beatFrequency;
			
			if ( ((int)newVal) != ((int)prevVal) ) // as this is always going UP by beatFrequency, this works and when it resets to 0 it... hm, not so much? But we get a jump in value there, so, convenient
			{
				PlaySound();
			}
			
			prevVal = newVal;
		}
	}
}

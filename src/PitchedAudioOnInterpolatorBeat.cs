/*
 * Plays a clip each time an Interpolator's value crosses a multiple of beatFrequency while it is
 * interpolating. Each sound goes through one of numVariations added AudioSources, picked at
 * random, so the pitch varies.
 */
using UnityEngine;

public class PitchedAudioOnInterpolatorBeat : MonoBehaviour {
	public Interpolator interpolator;
	public AudioSource srcAudio;
	public AudioClip audioClip;

	public float beatFrequency = 0.1f;
	public int numVariations = 3;
	public float pitchWidth = 0.25f;

	AudioSource[] sources;

	// Use this for initialization
	void Start () {
		prevVal = interpolator.Value/beatFrequency;

		sources = new AudioSource[numVariations];
		for( int i = 0; i < numVariations; i++ ) {
			sources[i] = gameObject.AddComponent<AudioSource>();
			sources[i].outputAudioMixerGroup = srcAudio.outputAudioMixerGroup;
			// Each source's pitch is spread at random from srcAudio.pitch minus pitchWidth up to
			// srcAudio.pitch plus pitchWidth.
			sources[i].pitch = srcAudio.pitch + 2.0f*Random.value*pitchWidth - pitchWidth;
			sources[i].volume = srcAudio.volume;
		}
	}

	void PlaySound() {
		sources[Random.Range( 0, numVariations )].PlayOneShot( audioClip );
	}

	float prevVal;

	// Update is called once per frame
	void Update () {
		if( interpolator.Interpolating ) {
			float curVal = interpolator.Value/beatFrequency;
			// With beatFrequency 0.1, a move from 0.28 to 0.31 scales to 2.8 and 3.1; the
			// truncated parts 2 and 3 differ, so a sound plays.
			if( (int)curVal != (int)prevVal ) {
				PlaySound();
			}
			prevVal = curVal;
		}
	}
}

/*
 * Sets an audio source's volume and low-pass cutoff each frame from a watched head's facing
 * interpolator, blending between the inside and front settings. When the level completes, the
 * per-frame update stops and iTween fades the volume to 0 over the given time through
 * ToggleVolumeCallback. Start removes the component when there is no head or the head has no
 * interpolator.
 */
using UnityEngine;
using Gnog;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(AudioLowPassFilter))]
public class AudioFacingObserver : MonoBehaviour {

	#region public vars

	public GenericFacingControls watchedHead;

	#endregion
	
	#region private vars
	
	[SerializeField] private AudioSource srcAudio;
	[SerializeField] float frontVolume = 1f;
	[SerializeField] float insideVolume = 1f;
	[SerializeField] int frontFreqCutoff = 22000;
	[SerializeField] int insideFreqCutoff = 22000;
	private bool interpolate = true;
	private AudioLowPassFilter lpf;

	#endregion
	
	void EvtGnogLevelComplete(EndParams ep) {
		// Stops Update from overwriting the tweened volume.
		interpolate = false;
		iTween.ValueTo(gameObject, iTween.Hash("from",srcAudio.volume, "to", 0f, "time", ep.time, "onupdate", "ToggleVolumeCallback"));
	}

	void ToggleVolumeCallback(float v) {
		srcAudio.volume = v;
	}

	void Awake () {
		interpolate = true;
		lpf = gameObject.GetComponent<AudioLowPassFilter>();
	}

	void Start () {
		if( null == watchedHead ) {
			Debug.Log("AudioFacingObserver on "+gameObject.name+" does not have a head to watch!");
			Object.Destroy(this);
			return;
		}
		if( null == srcAudio ) {
			srcAudio = GetComponent<AudioSource>();
		}
		if( null == watchedHead.interpolator ) {
			Debug.LogWarning("AudioFacingObserver does not have observer to watch!");
			Object.Destroy(this);
			return;
		}
	}

	void Update () {
		if( interpolate ) {
			// Worked values: an interpolator value of 2 gives interpValue 1 and facingDot 1, which
			// is the full front setting; 1 or 3 give 0 and 0.5; 0 or 4 give -1 and 0, which is the
			// full inside setting.
			float interpValue = 1f - Mathf.Abs(watchedHead.interpolator.Value-2f);
			float facingDot = (interpValue+1f)*0.5f;
			srcAudio.volume = insideVolume+facingDot*(frontVolume-insideVolume);
			lpf.cutoffFrequency = insideFreqCutoff+facingDot*(frontFreqCutoff-insideFreqCutoff);
		}
	}
}

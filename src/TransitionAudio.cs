/*
 * On MsgFadeAudio(time), uses iTween to tween the AudioSource volume from its current value to 0
 * over that many seconds. Each tween update writes the volume back, and when the tween completes
 * the whole GameObject is destroyed.
 */
using UnityEngine;

	public class TransitionAudio : MonoBehaviour
	{
		public TransitionAudio() {}

		void MsgFadeAudio(float time)
		{
			iTween.ValueTo(this.gameObject, iTween.Hash("from", GetComponent<AudioSource>().volume, "to", 0f, "time", time, "onupdate", "ToggleVolumeCallback", "oncomplete", "VolumeFadeComplete"));
		}
		void ToggleVolumeCallback(float v)
		{
			GetComponent<AudioSource>().volume = v;
		}
		
		void VolumeFadeComplete()
		{
			Destroy(this.gameObject);
		}
	}

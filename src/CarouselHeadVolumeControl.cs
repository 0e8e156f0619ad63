/*
 * Fades an audio mixer parameter in while the watched facing object is in focus and out while it
 * is not. It low-pass smooths a 0–1 value on an Interpolator it adds itself, then writes that
 * value to the mixer as decibels every frame.
 */
using UnityEngine;
using UnityEngine.Audio;

public class CarouselHeadVolumeControl : MonoBehaviour
{
	public GenericFacingControls watchedHead;
	public AudioMixer amxMixer;
	public string volumeName = string.Empty;
	public float onLerp = 0.1f, offLerp = 0.05f;

	private Interpolator interpolator;
	bool wasOnHead;

	// Use this for initialization
	private void Start()
	{
		if (null == watchedHead)
		{
			Debug.LogError("Component needs watched head!");
			Destroy(this);
			return;
		}
		if (null == amxMixer)
		{
			Debug.LogError("Component needs audio mixer!");
			Destroy(this);
			return;
		}

		wasOnHead = watchedHead.IsInFocus;

		interpolator = gameObject.AddComponent<Interpolator>();
		interpolator.description = watchedHead.name + " volume control";
		interpolator.Value = wasOnHead ? 1 : 0;
	}

	// Update is called once per frame
	private void Update()
	{
		bool onHead = watchedHead.IsInFocus;
		if (wasOnHead)
		{
			if (false == onHead)
			{
				interpolator.GoTo(new SmoothingData(0, offLerp), Smoothing.LowPass);
			}
		}
		else
		{
			if (onHead)
			{
				interpolator.GoTo(new SmoothingData(1, onLerp), Smoothing.LowPass);
			}
		}
		wasOnHead = onHead;

		// Maps the 0–1 value linearly onto -80..0 dB; for example 0.5 gives -80 + 40 = -40.
		amxMixer.SetFloat(volumeName, -80 + (interpolator.Value * 80));
	}
}

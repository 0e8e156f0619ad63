/*
 * Each frame checks whether every interpolator in ifInterpolators has reached at least
 * targetValue. When that first holds, thenInterpolator eases to 1; when it stops holding, it eases
 * back to 0, with a tagged sound on each change. An empty array counts as success, so the switch
 * turns on at the first Update.
 */
using UnityEngine;

/**
 * Lets a single interpolator turn on or off when all of a set of other
 * interpolators have hit their target.
 */
public class InterpolatorSwitchAND : MonoBehaviour
{
	[SerializeField]
	private float targetValue = 1;

	[SerializeField]
	private float onLerp = 0.1f;

	[SerializeField]
	private float offLerp = 0.1f;

	[SerializeField]
	private Interpolator[] ifInterpolators;

	[SerializeField]
	private Interpolator thenInterpolator;

	[SerializeField]
	private string onAudioTag = "and switch on";

    [SerializeField]
	private string offAudioTag = "and switch off";

	[SerializeField]
	private bool destroyWhenActivated = false;

	bool hasSwitchedOn = false;

	void SwitchOff() {
		hasSwitchedOn = false;

		thenInterpolator.GoTo(new SmoothingData(0, offLerp), Smoothing.LowPass);
		SendMessage("MsgPlayOneSound", offAudioTag, SendMessageOptions.DontRequireReceiver);
	}

	void SwitchOn() {
		hasSwitchedOn = true;

		thenInterpolator.GoTo(new SmoothingData(1, onLerp), Smoothing.LowPass);
		SendMessage("MsgPlayOneSound", onAudioTag, SendMessageOptions.DontRequireReceiver);
	}

	void Start() {
		thenInterpolator.Value = 0;
		thenInterpolator.GoTo(new SmoothingData(0, 1), Smoothing.LowPass);
	}

	void Update() {
		bool success = true;
		foreach ( var interp in ifInterpolators ) {
			if ( targetValue > interp.Value ) {
				success = false;
				break;
			}
		}

		if ( hasSwitchedOn ) {
			if ( !success ) SwitchOff();
		} else {
			if ( success ) {
				SwitchOn();
				// Once this component is removed after switching on, nothing here can switch the
				// output back off.
				if ( destroyWhenActivated ) Destroy(this);
			}
		}
	}

}

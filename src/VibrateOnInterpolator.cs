/*
 * Plays a vibration of the chosen type through the Vibration singleton when the Interpolator
 * crosses onThresh in the trueWhenAbove direction, or when TriggerOn is called. It rearms once the
 * value crosses back past offThresh. With destroyAfterFire set, the component removes itself after
 * the first vibration.
 */
using UnityEngine;

public class VibrateOnInterpolator : LogicResponse {
	[SerializeField] Interpolator interpolator;
	[SerializeField] bool destroyAfterFire = false;
	
	public VibrationType type;

	bool isOn;
	[SerializeField] float onThresh = 0.9f;
	[SerializeField] float offThresh = 0.9f;
	[SerializeField] bool trueWhenAbove = true;

	public override void TriggerOn() {
		TurnOn();
	}

	public override void TriggerOff() {
		TurnOff();
	}

	void TurnOn() {
		isOn = true;
		SingletonMonoBehaviour<Vibration>.Instance.PlayVibrationType( type, false );
		if( destroyAfterFire ) {
			Destroy( this );
		}
	}
	
	void TurnOff() {
		isOn = false;
	}

	void Start() {
		TurnOff();
	}
	
	void Update() {
		// Without an interpolator, only TriggerOn and TriggerOff change the state.
		if ( interpolator ) {
			if( isOn ) {
				if( trueWhenAbove ) {
					if( offThresh > interpolator.Value ) {
						TurnOff();
					}
				} else {
					if( offThresh < interpolator.Value ) {
						TurnOff();
					}
				}
			} else {
				if( trueWhenAbove ) {
					if( onThresh < interpolator.Value ) {
						TurnOn();
					}
				} else {
					if( onThresh > interpolator.Value ) {
						TurnOn();
					}
				}
			}
		}
	}
}

/*
 * Calls TriggerOn on every assigned LogicResponse when the Interpolator rises above onThreshold,
 * and TriggerOff when it falls below offThreshold. Null entries are skipped.
 */
using UnityEngine;

public class TriggerOnInterpolator : MonoBehaviour {
	[SerializeField] Interpolator interpolator;

	[SerializeField] LogicResponse[] triggeredComponents;

	bool isTriggered;
	[SerializeField] float onThreshold = 0.9f;
	[SerializeField] float offThreshold = 0.9f;

	void TurnOn() {
		isTriggered = true;
		
		for( int i = 0; i < triggeredComponents.Length; i++ ) {
			if( triggeredComponents[i] ) {
				triggeredComponents[i].TriggerOn();
			}
		}
	}
	
	void TurnOff() {
		isTriggered = false;
		
		for( int i = 0; i < triggeredComponents.Length; i++ ) {
			if( triggeredComponents[i] ) {
				triggeredComponents[i].TriggerOff();
			}
		}
	}

	void Update () {
	
		// With both thresholds at the default 0.9, a value of exactly 0.9 changes nothing in
		// either state.
		if( isTriggered ) {
			if( offThreshold > interpolator.Value ) {
				TurnOff();
			}
		} else {
			if( onThreshold < interpolator.Value ) {
				TurnOn();
			}
		}
	}
}

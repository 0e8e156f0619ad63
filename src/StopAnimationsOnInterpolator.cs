/*
 * Freezes a set of animation clips when an Interpolator passes onThresh, or when TriggerOn is
 * called. When the value falls back past offThresh, it fires TriggerOff and TriggerOn on other
 * LogicResponse components. The two thresholds give hysteresis in the direction set by
 * doWhenAbove. After freezing, each update polls whether any listed clip is still playing; once
 * none is and controls were disabled, controls are re-enabled, the cursor is woken and the
 * component may destroy itself.
 */
using UnityEngine;

public class StopAnimationsOnInterpolator : LogicResponse {

	[System.Serializable]
	public class StopAnim {
		public Animation animationComp;
		public AnimationClip animationClip;
		public bool resetToTimeZero = true;
	}
	public StopAnim[] clipsToStop;
	public float onThresh = 0.9f;
	public float offThresh = 0.1f;
	public Component[] refreshTriggerOnWhenThisStops;
	public Component[] refreshTriggerOffWhenThisStops;
	public bool doWhenAbove = true;
	public Interpolator interpolator;
	public bool destroyWhenActivated = false;
	public bool checkForResume = false;
	[SerializeField]
	bool disableCursorWhileAnimating = false;

	public bool isActive = false;
	bool firedAnims = false;

	public override void TriggerOn() {
		FireAction();
	}

	public override void TriggerOff() {
		TurnOff();
	}

	void DoInterpolatorUpdate() {
		if( isActive ) {
			if( doWhenAbove ) {
				// With doWhenAbove set and the default thresholds, the action fires above 0.9 and
				// turns off only below 0.1, so values in between leave the state alone.
				if( offThresh > interpolator.Value ) {
					TurnOff ();
				}
			} else {
				if( offThresh < interpolator.Value ) {
					TurnOff ();
				}
			}
		} else {
			if( doWhenAbove ) {
				if( onThresh < interpolator.Value ) {
					FireAction();
				}
			} else {
				if( onThresh > interpolator.Value ) {
					FireAction();
				}
			}
		}

		if( firedAnims ) {
			bool stillAnimating = false;
			foreach( StopAnim stop in clipsToStop ) {
				if( stop.animationComp.IsPlaying( stop.animationClip.name ) ) {
					stillAnimating = true;
					break;
				}
			}

			if( !stillAnimating ) {
				firedAnims = false;
				if( disableCursorWhileAnimating ) {
					EventManager.Push( Events.EvtControlsEnabled.ToString(), null );

					CursorFading cf = FindObjectOfType<CursorFading>();
					if( cf ) {
						cf.WakeFast();
					}

					if( destroyWhenActivated ) {
						Destroy( this );
					}
				}
			}
		}
	}
	
	void FireAction() {
		isActive = true;
		firedAnims = true;
		foreach( StopAnim stop in clipsToStop ) {
			// Speed 0 holds the clip in place, normalized time 0 optionally rewinds it, and
			// blending to weight 1 over 0 seconds applies it at once.
			stop.animationComp[ stop.animationClip.name ].speed = 0;
			if( stop.resetToTimeZero ) {
				stop.animationComp[ stop.animationClip.name ].normalizedTime = 0;
			}
			stop.animationComp.Blend( stop.animationClip.name, 1, 0 );

		}

		// When controls are taken, the destroy waits until they are handed back.
		if( destroyWhenActivated && !disableCursorWhileAnimating ) {
			Destroy( this );
		}

		if( disableCursorWhileAnimating ) {
			EventManager.Push( Events.EvtControlsDisabled.ToString(), new object[]{false} );
			
			CursorFading cf = FindObjectOfType<CursorFading>();
			if( cf ) {
				cf.RestFast();
			}
		}
	}

	void TurnOff() {
		isActive = false;
		// Off responses run before on responses, and components that are not LogicResponse are
		// skipped.
		foreach( Component comp in refreshTriggerOffWhenThisStops ) {
			if( comp is LogicResponse ) {
				LogicResponse resp = (LogicResponse)comp;
				resp.TriggerOff();
			}
		}

		foreach( Component comp in refreshTriggerOnWhenThisStops ) {
			if( comp is LogicResponse ) {
				LogicResponse resp = (LogicResponse)comp;
				resp.TriggerOn();
			}
		}
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if( interpolator ) {
			DoInterpolatorUpdate();
		}
	}
}

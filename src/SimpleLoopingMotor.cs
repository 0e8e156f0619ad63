/*
 * Runs a three-stage animation cycle on a widget. A grab on its collider plays the start clip, and
 * Update switches to the loop clips once the start clip's normalized time passes 1. A second grab
 * asks the loop to end at its next cycle boundary, after which the stop clip plays. Update checks
 * the phase every frame and calls the transition methods, which share running, phase, doExitLoop
 * and prevLoopTime. Starting also ramps the inherited interpolator to 1 and turns off hover
 * responses; returning to rest ramps it to 0 and turns them back on.
 */
using UnityEngine;
using Gnog;

// Widget that plays an on click animation and transitions to a looping animation (and vice versa)

public class SimpleLoopingMotor : WidgetControlBase
{

	/// <summary>
	/// Phases advance Idle, Starting, Loop, Ending and back to Idle; Loop is skipped when an exit
	/// was requested during Starting.
	/// </summary>
	private enum MotorPhase : int
	{
		Idle = 0,
		Starting = 1,
		Loop = 2,
		Ending = 3,
	}

	// phase
	private MotorPhase phase;

	// animation clips
	[SerializeField] private AnimationClip startClip;
	/// <summary>
	/// loopClip only supplies the AnimationState whose normalized time is watched for cycle
	/// boundaries; the clips blended in and out during the loop come from loopClips.
	/// </summary>
	[SerializeField] private AnimationClip loopClip;
	[SerializeField] private AnimationClip[] loopClips;

	[SerializeField] private AnimationClip stopClip;

	private AnimationState animState;

	// animationstate states
	AnimationState startState;
	AnimationState loopState;
	AnimationState stopState;


	// motor bools
	private bool running;
	/// <summary>
	/// Set by a grab while running and cleared only by the next StartMotor, so a grab during
	/// Starting makes StartLoop go straight to ExitLoop.
	/// </summary>
	private bool doExitLoop;

	// end loop time
	private float prevLoopTime;

	// interpolation lerps

	[SerializeField] private float accelLerp = 0.1f;
	[SerializeField] private float decelLerp = 0.1f;

	#region Messages

	[SerializeField] private bool disableHovers = true;

	[SerializeField] private string bumpSoundName = "tap";

	private void MsgGrabbedWidget(GameObject obj)
	{
		// Grabs on other colliders are ignored; the same grab either starts the motor or requests
		// a stop, depending on running.
		if(obj == widget.colliderObject)
		{
			if(running)
			{
				doExitLoop = true;

				// Seeding prevLoopTime with the current loop time means Update exits only once the
				// integer part of normalizedTime changes after this grab.
				prevLoopTime = loopState.normalizedTime;
			}
			else 
			{
				StartMotor();
			}
		}
	}
	private void MsgReleasedWidget()
	{
	}
	#endregion

	// interaction type
	public override bool ConnectsToIca()
	{
		return false;
	}

	// START MOTOR
	private void StartMotor()
	{
		// disable hovers
		if(disableHovers)
		{
			WidgetHoverResponse[] hovers = widget.gameObject.GetComponents<WidgetHoverResponse>();
			foreach(WidgetHoverResponse h in hovers)
			{
				h.enabled = false;
			}

			SendMessageOnEvent[] sends = widget.gameObject.GetComponents<SendMessageOnEvent>();
			foreach(SendMessageOnEvent s in sends)
			{
				if(s.eventName == Events.EvtHoverWidget)
				{
					s.enabled = false;
				}
			}
		}

		// blend start anim
		widget.animationCmp.Stop(stopClip.name);
		widget.animationCmp.Blend(startClip.name, 1.0f, 0.001f);

		interpolator.GoTo(new SmoothingData(1.0f, accelLerp), Smoothing.LowPass);

		gameObject.SendMessage("MsgPlayOneSound", bumpSoundName, SendMessageOptions.DontRequireReceiver);

		// start up bools, state, and time
		doExitLoop = false;
		running = true;
		phase = MotorPhase.Starting;
	}

	// START LOOP /////////////////////////////////////////////////////////////////
	private void StartLoop()
	{
		// exit loop immediately
		if(doExitLoop)
		{
			ExitLoop();
		}
		// start loop
		else 
		{
			phase = MotorPhase.Loop;

			foreach(AnimationClip clip in loopClips)
			{
				widget.animationCmp.Blend(clip.name, 1.0f, 0.0f);
			}

			// Resets the boundary tracker so the exit check counts from the first cycle.
			prevLoopTime = 0.0f;
		}
	}

	// EXIT LOOP /////////////////////////////////////////////////////////////////
	private void ExitLoop()
	{
		foreach(AnimationClip clip in loopClips)
		{
			widget.animationCmp[clip.name].normalizedTime = 0.0f;

			widget.animationCmp.Stop(clip.name);

			// Sampling each loop clip at time 0 puts the object in that clip's first-frame pose
			// before the stop clip blends in.
			clip.SampleAnimation(widget.animationCmp.gameObject, 0.0f);
		}

		widget.animationCmp.Stop(startClip.name);
		widget.animationCmp.Blend(stopClip.name, 1.0f, 0.0f);

		phase = MotorPhase.Ending;
	}

	// MOTOR RETURNS TO REST /////////////////////////////////////////////////////////////////
	private void MotorReturnsToRest()
	{
		running = false;
		phase = MotorPhase.Idle;

		// enable hovers
		if(disableHovers)
		{
			WidgetHoverResponse[] hovers = widget.gameObject.GetComponents<WidgetHoverResponse>();
			foreach(WidgetHoverResponse h in hovers)
			{
				h.enabled = true;
			}

			SendMessageOnEvent[] sends = widget.gameObject.GetComponents<SendMessageOnEvent>();
			foreach(SendMessageOnEvent s in sends)
			{
				if(s.eventName == Events.EvtHoverWidget)
				{
					s.enabled = true;
				}
			}
		}

		interpolator.GoTo(new SmoothingData(0.0f, decelLerp), Smoothing.LowPass);
	}

	// AWAKE //////////////////////////////////////////////////////////
	private void Awake()
	{
		if(null == widget)
		{
			widget = Gnog.Utility.GetComponentOnSelf<Widget>(this);
		}
		startState = widget.animationCmp[startClip.name];
		loopState = widget.animationCmp[loopClip.name];
		stopState = widget.animationCmp[stopClip.name];
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
	}

	// UPDATE ////////////////////////////////////////////////////////////////////
	private void Update()
	{
		if(running)
		{
			switch(phase)
			{
			case MotorPhase.Idle:
				break;

			case MotorPhase.Starting:
				if(1.0f < startState.normalizedTime)
				{
					StartLoop();
				}
				break;

			case MotorPhase.Loop:
				if(doExitLoop)
				{
					// break at start of loop anim
					if((int)prevLoopTime != (int)loopState.normalizedTime)
					{
						// Example: prevLoopTime 2.95 and normalizedTime 3.02 truncate to 2 and 3,
						// so the loop has just wrapped and the exit happens at the start of a
						// cycle; 2.40 and 2.55 both give 2, and it keeps waiting.
						ExitLoop();
					}

					// update loop time
					prevLoopTime = loopState.normalizedTime;
				}
				break;

			case MotorPhase.Ending:
				// The stop clip must run past one full length before running is cleared and a grab
				// can start the motor again.
				if(1.0f < stopState.normalizedTime)
				{
					MotorReturnsToRest();
				}
				break;
			}
		}
		else 
		{
			// wait for grab
		}
	}

	private void OnDestroy()
	{
		Destroy(interpolator);
	}
}

/*
 * Fires animClip once per tap and drives the interpolator to 1. It can then return, after
 * timeBeforeReturn seconds, to returnValue, blending returnAnimClip. A new tap is ignored while
 * either clip is playing or while a timed return is still pending. When releaseImmediately is set
 * or eye gaze is on, the cursor tap is force-released one frame after the tap. Reset messages ease
 * the interpolator back to 0, and every tap on the collider pushes EvtTap whether or not it fired.
 */
using UnityEngine;
using System.Collections;

//------------------------------------------------------------------//
// For buttons that should fire once per tap, with a defined return.
// Recommend using it on second animations.
public class TapOneShot : WidgetControlBase
{
	public string tapSoundName = "tap"; // DEPRECATED
	[SerializeField] private AnimationClip returnAnimClip;
	[SerializeField] private bool autoReturnOnEnable = false;

	/// <summary>
	/// Below 0 disables the timed return. With 2, Update calls FireReturn on the first frame more
	/// than 2 seconds after the tap.
	/// </summary>
	[SerializeField] private float timeBeforeReturn = -1;
	[SerializeField] private float returnValue = 0;
	[SerializeField] private float returnLerp = 1;
	[SerializeField] private bool releaseImmediately = true;
	
	/// <summary>
	/// Set from StandaloneMeta.EyeGazeEnabled in Start; when true it forces the one-frame release
	/// even if releaseImmediately is off.
	/// </summary>
	private bool toggleClicking = false; // tap off animation right after tap on

	private CursorControls cursorControls;
	private CursorFading cursorFading;
	// capabailities of tap one shot

	private float releaseTime;
	/// <summary>
	/// While true, this also blocks new taps until FireReturn clears it.
	/// </summary>
	private bool checkForReturn = false;

	// EVENTS
	private void MsgGrabbedWidget(GameObject obj)
	{
		if (false == enabled)
		{
			return;
		}

		if(obj == widget.colliderObject)
		{
			Tap();
		}
	}

	private void MsgReleasedWidget()
	{
		if (false == enabled)
		{
			return;
		}
	}

	// Tap Specific
	private void MsgResetAfterCycle()
	{
		if (false == enabled)
		{
			return;
		}

		if (null != interpolator)
		{
			// The after-cycle reset eases at rate 1, while MsgReset uses returnLerp.
			interpolator.GoTo(new SmoothingData(0, 1), Smoothing.LowPass);
		}
	}

	private void MsgReset()
	{
		if (false == enabled)
		{
			return;
		}

		if (null != interpolator)
		{
			interpolator.GoTo(new SmoothingData(0, returnLerp), Smoothing.LowPass);
		}
	}

	public override bool ConnectsToIca()
	{
		return false;
	}

	void Tap()
	{
		if (null != widget.animationCmp && null != animClip)
		{
			if (false == widget.animationCmp.IsPlaying(animClip.name))
			{
				if (null == returnAnimClip || false == widget.animationCmp.IsPlaying(returnAnimClip.name))
				{
					if (false == checkForReturn)
					{
						widget.animationCmp.Blend(animClip.name);
						if (null != interpolator)
						{
							interpolator.GoTo(new SmoothingData(1, 1), Smoothing.LowPass);
						}

						// With no timed return, checkForReturn stays false, so later taps are
						// gated only by the clips playing.
						if (0 <= timeBeforeReturn)
						{
							checkForReturn = true;
							releaseTime = Time.time;
						}
						if (releaseImmediately || toggleClicking)
						{
							StartCoroutine(DoTapRelease());
						}

						gameObject.SendMessage("MsgPlayOneSound", tapSoundName, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}

	    // Pushed for every tap message on the collider, including taps the gates above rejected.
	    EventManager.Push(Events.EvtTap.ToString(), this);
    }

	//----------------------//
	IEnumerator DoTapRelease()
	{
		// Get to the next execution bracket
		if (null == cursorControls)
		{
			cursorControls = GameObject.FindObjectOfType<CursorControls>();
		}
		if (null == cursorFading)
		{
			cursorFading = GameObject.FindObjectOfType<CursorFading>();
		}

		// The yield waits one frame before releasing. Both lookups must have found their objects
		// by then.
		yield return null;

		cursorFading.Reset();
		cursorControls.ForceTapRelease();

		yield break;
	}

	void FireReturn()
	{
		checkForReturn = false;

		if (null != widget.animationCmp && null != returnAnimClip)
		{
			// The return clip is blended only when neither clip is playing, but the interpolator
			// below moves either way.
			if (false == widget.animationCmp.IsPlaying(animClip.name) && false == widget.animationCmp.IsPlaying(returnAnimClip.name))
			{
				widget.animationCmp.Blend(returnAnimClip.name);
			}
		}

		if (null != interpolator)
		{
			interpolator.GoTo(new SmoothingData(returnValue, returnLerp), Smoothing.LowPass);
		}
	}

	//--------------------------------------------------------//
	// AWAKE
	private void Awake () 
	{
		#region MonoBehaviour Component References
        if (null == widget)
		{
			widget = Gnog.Utility.GetComponentOnSelf<Widget>(this, true);
		}

		if (null == interpolator)
		{
			interpolator = gameObject.AddComponent<Interpolator>();
			interpolator.description = "Tap one shot";
		}
		#endregion
		Gnog.Utility.AddSendMessageComponent (this.gameObject, Events.EvtGrabbedWidget);
		Gnog.Utility.AddSendMessageComponent (this.gameObject, Events.EvtReleasedWidget);
	}

	// Use this for initialization
	private void Start ()
	{
		StandaloneMeta standalone = GameObject.FindObjectOfType<StandaloneMeta>();
		if (standalone)
		{
			toggleClicking = standalone.EyeGazeEnabled;
		}
	}
	
	// Update is called once per frame
	private void Update ()
	{
		if (checkForReturn && ((Time.time - releaseTime) > timeBeforeReturn))
		{
			FireReturn();
		}
	}

	private void OnEnable()
	{
		if (autoReturnOnEnable)
		{
			// Runs a return on each enable, which also clears any pending timed return.
			FireReturn();
		}
	}
}

/*
 * Plays a tap clip, toggles the inherited interpolator between 0 and 1, plays a sound and pushes a
 * tap event whenever the widget's own collider is grabbed. When timeBeforeReturn is zero or more,
 * Update taps again by itself after that many seconds. The cursor can also be force-released one
 * frame after each tap.
 */
using UnityEngine;

// Widget that plays an animation on click
public class SimpleTap : WidgetControlBase
{
	// button clip
	public AnimationClip tapButtonClip;
	public string tapSoundName = "tap";

	// cursor controls
	private CursorControls cursorControls;
	private CursorFading cursorFading;
	/// <summary>
	/// A negative value, as by default, turns off the automatic return.
	/// </summary>
	[SerializeField] private float timeBeforeReturn = -1.0f;
	[SerializeField] private bool releaseImmediately = true;
	[SerializeField] private bool doAudioOnAutoUntap = true;

	// return bits
	private float releaseTime;
	private bool checkForReturn = false;

	// click releases
	bool toggleClicking = false;

	#region Messages
	private void MsgGrabbedWidget(GameObject obj)
	{
		if(obj == widget.colliderObject)
		{
			Tap();
		}
	}
	private void MsgReleasedWidget()
	{
	}
	private void MsgResetAfterCycle()
	{
		if(null != interpolator)
		{
			interpolator.GoTo(new SmoothingData(0.0f, 1.0f), Smoothing.LowPass);
		}
	}
	#endregion

	// interaction type
	public override bool ConnectsToIca()
	{
		return false;
	}

	// TAP "BUTTON" ////////////////////////////////////////////////////
	private void Tap(bool doAudio = true)
	{
		checkForReturn = false;

		// blend out
		if(null != widget.animationCmp && null != tapButtonClip)
		{
			// A clip that is still playing is left running rather than restarted by a repeated
			// tap.
			if(false == widget.animationCmp.IsPlaying(tapButtonClip.name))
			{
				widget.animationCmp.Blend(tapButtonClip.name, 1.0f, 0.0f);
			}
		}

		// start interpolation
		if(interpolator)
		{
			// Only an exact 0.0 counts as off, so a value still easing down, such as 0.02, is
			// treated as on and sent to 0 again.
			if(0.0f == interpolator.Value)
			{
				interpolator.GoTo(new SmoothingData(1.0f, 1.0f), Smoothing.LowPass);

				// check for return
				if(0.0f <= timeBeforeReturn)
				{
					// Example: timeBeforeReturn 2 and a tap at time 10 make Update call Tap once
					// Time.time passes 12; that call clears checkForReturn at its start, so it
					// fires once.
					checkForReturn = true;
					releaseTime = Time.time;
				}
			}
			else 
			{
				interpolator.GoTo(new SmoothingData(0.0f, 1.0f), Smoothing.LowPass);
			}
		}

		// toggleClicking, set from eye-gaze mode in Start, forces the release even when
		// releaseImmediately is off.
		if(releaseImmediately || toggleClicking)
		{
			StartCoroutine(DoTapRelease());
		}

		if(doAudio)
		{
			// audio
			gameObject.SendMessage("MsgPlayOneSound", tapSoundName, SendMessageOptions.DontRequireReceiver);
		}

		EventManager.Push(
			Events.EvtTap.ToString(),
			new object[]{this}
		);
	}

	// TAP RELEASE  ////////////////////////////////////////////////////

	private System.Collections.IEnumerator DoTapRelease()
	{
		// get cursor controls and cursor fading
		if(null == cursorControls)
		{
			// Both objects are found on the first release and then cached for later taps.
			cursorControls = FindObjectOfType<CursorControls>() as CursorControls;
		}
		if(null == cursorFading)
		{
			cursorFading = FindObjectOfType<CursorFading>() as CursorFading;
		}

		// wait for a frame
		yield return null;

		// un-grab and reset fading
		cursorControls.ForceTapRelease();
		cursorFading.Reset();

		// return
		yield break;
	}

	// AWAKE //////////////////////////////////////////////////////////
	private void Awake()
	{
		if(null == widget)
		{
			widget = Gnog.Utility.GetComponentOnSelf<Widget>(this);
		}
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
	}

	// START /////////////////////////////////////////
	private void Start()
	{
		StandaloneMeta meta = FindObjectOfType<StandaloneMeta>() as StandaloneMeta;
		if(meta)
		{
			toggleClicking = meta.EyeGazeEnabled;
		}
	}

	// UPDATE //////////////////////////////////////////////////
	private void Update()
	{
		// check for return
		if(true == checkForReturn && (Time.time - releaseTime) > timeBeforeReturn)
		{
			Tap(doAudioOnAutoUntap);
		}
	}
}

using UnityEngine;
using System.Collections;

//------------------------------------------------------------------//
// Combines time and tap to act like a switch. A tap sets the on state,
// after a defined amount of seconds, the widget will pop off and
// fire the second animation clip.
public class TapOnDelayOff : WidgetControlBase
{
	public float delayInSeconds = 1;

	private float startTime;

	public AnimationClip animOffClip;

	[SerializeField]
	private float eyeGazeDelay = 20;

	private bool isEyeGaze;
	private CursorControls cursorControls;
	private CursorFading cursorFading;

	private void MsgGrabbedWidget(GameObject obj)
	{
		if (false == enabled)
		{
			return;
		}

		if (obj == widget.colliderObject)
		{
			TurnOn();
		}
	}

	private void MsgReleasedWidget()
	{
		if (false == enabled)
		{
			return;
		}
	}

	public override bool ConnectsToIca()
	{
		return true;
	}

	void TurnOn()
	{
		// Tap only works if we are turned off.
		if (0 == interpolator.Value)
		{
			interpolator.GoTo(new SmoothingData(1, 1), Smoothing.LowPass);
			startTime = Time.time;
			widget.animationCmp.Blend(animClip.name);

			// With eye gaze there is no physical release, so one is forced a frame later.
			if (isEyeGaze)
			{
				StartCoroutine(DoTapRelease());
			}
		}
	}

	void TurnOff()
	{
		interpolator.GoTo(new SmoothingData(0, 1), Smoothing.LowPass);
		widget.animationCmp.Blend(animOffClip.name);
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

		yield return null;

		cursorControls.ForceTapRelease();
		cursorFading.Reset();

		yield break;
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
			interpolator.description = "Tap delay";
		}
		#endregion

		// Attach the listener component
        Gnog.Utility.AddSendMessageComponent (this.gameObject, Events.EvtGrabbedWidget);
		Gnog.Utility.AddSendMessageComponent (this.gameObject, Events.EvtReleasedWidget);

	}

	// Use this for initialization
	private void Start ()
	{
		if (Gnog.Utility.IsStandalone())
		{
			StandaloneMeta standalone = GameObject.FindObjectOfType<StandaloneMeta>();
			if (standalone && standalone.EyeGazeEnabled)
			{
				isEyeGaze = true;
				// Eye gaze swaps in the longer delay, replacing the inspector value.
				delayInSeconds = eyeGazeDelay;
			}
		}
	}
	
	// Update is called once per frame
	private void Update () 
	{
		if (0 == interpolator.Value)
		{
			return;
		}

		// A delay of 0 or less keeps the switch on until something else turns it off.
		if (0 < delayInSeconds)
		{
			// TurnOff is called every frame after the delay until the value reaches 0 again.
			if ((Time.time - startTime) > delayInSeconds)
			{
				TurnOff();
			}
		}
	}
}

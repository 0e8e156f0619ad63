using UnityEngine;

// Simple tap on off switch
public class SimpleTapOnOff : WidgetControlBase 
{
	// time on, off lerps
	public float onLerp = 0.05f;
	public float offLerp = 0.05f;

	// audio
	public string tapSoundName = "tap";

	// cursor controls
	private CursorControls cursorControls;
	private CursorFading cursorFading;
	[SerializeField] private bool releaseImmediately = true;

	// tapped
	public bool Tapped { get; private set; }

	#region Messages
	private void MsgGrabbedWidget(GameObject obj)
	{
		if(false == enabled)
			return;

		if(obj == widget.colliderObject)
		{
			Tap();
		}
	}
	private void MsgReleasedWidget()
	{
		if(false == enabled)
			return;
	}

	#endregion

	// interaction type
	public override bool ConnectsToIca()
	{
		return true;
	}

	// TAP "BUTTON" ////////////////////////////////////////////////////
	public void Tap()
	{
		// The toggle happens even when there is no interpolator, so Tapped, the sound and the tap
		// event still occur.
		Tapped = !Tapped;

		// start interpolation
		if(null != interpolator)
		{
			if(Tapped)
			{
				interpolator.GoTo(new SmoothingData(1.0f, onLerp), Smoothing.LowPass);
			}
			else 
			{
				interpolator.GoTo(new SmoothingData(0.0f, offLerp), Smoothing.LowPass);
			}

			// The forced release is only scheduled when an interpolator exists. Awake always adds
			// one if it is missing.
			if(releaseImmediately)
			{
				StartCoroutine(DoTapRelease());
			}
		}

		gameObject.SendMessage("MsgPlayOneSound", tapSoundName, SendMessageOptions.DontRequireReceiver);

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
	}


	// AWAKE //////////////////////////////////////////////////////////
	private void Awake()
	{
		// get widget
		if(null == widget)
		{
			widget = Gnog.Utility.GetComponentOnSelf<Widget>(this);
		}

		// get interpolator
		if(null == interpolator)
		{
			interpolator = gameObject.AddComponent<Interpolator>();
			interpolator.description = "Tap on/off";
		}

		// connect to ica
		ConnectToIca(null);

		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
	}


	// START /////////////////////////////////////////
	private void Start()
	{
		// off by default
		Tapped = false;
	}
}

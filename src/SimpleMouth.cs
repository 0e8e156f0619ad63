/*
 * Moves a widget's inherited interpolator value between 0 and 1 in response to hover, grab and
 * upward drag input. It latches an opened state once the value passes mouthThresh. Hover and grab
 * set targets slightly above rest, and while grabbed, Update pushes the target upward by each
 * frame's vertical input. MouthOpened stops further dragging and hover changes until ResetMouth is
 * called.
 */
using UnityEngine;

/// Mouth widget that hovers on itself and opens when dragged upward
public class SimpleMouth : WidgetControlBase 
{
	[SerializeField] private float startValue;
	// hover responses
	[SerializeField] private float hoverOnAmount = 0.05f;
	[SerializeField] private float hoverLerp = 0.1f;
	WidgetHoverOnOffInterp hoverResponse;
	[SerializeField] private float bumpOnAmount = 0.1f;
	[SerializeField] private float bumpLerp = 0.1f;

	// grab state
	bool hovered = false;
	bool grabbed = false;

	// joystick controls
	JoystickControls joyControls;
	[SerializeField] private float stickMult = 1.0f;
	[SerializeField] private float touchMult = 1.0f;

	// switch lerp
	[SerializeField] private float switchLerp = 0.1f;

	[SerializeField] private float mouthThresh = 0.9f;
	public bool Opened { get; private set; }

	#region Messages
	private void MsgHoverWidget(System.Collections.Generic.List<Widget> w)
	{
		if(w.Contains(widget))
		{
			// Hover is ignored once opened, so the value stays where the drag left it.
			if(false == Opened)
			{
				hovered = true;
				interpolator.GoTo(new SmoothingData(hoverOnAmount, hoverLerp), Smoothing.LowPass);
			}
		}
	}
	private void MsgUnhoverWidget()
	{
		if(hovered)
		{
			if(false == Opened)
			{
				hovered = false;
				interpolator.GoTo(new SmoothingData(0.0f, hoverLerp), Smoothing.LowPass);
			}
		}
	}

	private void MsgGrabbedWidget(GameObject obj)
	{
		if(obj == widget.colliderObject && false == Opened)
		{
			if(null == joyControls)
			{
				// Looked up on the first grab; if none exists, joyControls stays null and Update
				// reads mouse input instead.
				joyControls = FindObjectOfType<JoystickControls>() as JoystickControls;
			}

			Grab();
		}
	}
	private void MsgReleasedWidget()
	{
		if(grabbed)
		{
			Release();
		}
	}

	#endregion

	public override bool ConnectsToIca()
	{
		return true;
	}

	// GRAB ///////////////////////////////////////////////////////
	private void Grab()
	{
		grabbed = true;
		// With the defaults, the grab target is 0.05 + 0.1 = 0.15, a bump above the hover level.
		interpolator.GoTo(new SmoothingData(hoverOnAmount + bumpOnAmount, bumpLerp), Smoothing.LowPass);
	}

	// RELEASE //////////////////////////////////////////////////////
	private void Release()
	{
		grabbed = false;

		if(Opened)
		{
			// don't return to start if opened
		}
		else 
		{
			// Returns to the hover level rather than 0, because the hovered flag is untouched
			// until MsgUnhoverWidget arrives.
			interpolator.GoTo(new SmoothingData(hoverOnAmount, bumpLerp), Smoothing.LowPass);
		}
	}


	private void MouthOpened()
	{
		Opened = true;

		// Clearing grabbed ends the drag in Update, and Opened blocks further grabs in
		// MsgGrabbedWidget.
		grabbed = false;

		if(null != hoverResponse)
		{
			hoverResponse.enabled = false;
		}
	}

	// Public function to reset mouth
	public void ResetMouth()
	{
		grabbed = false;
		Opened = false;

		interpolator.GoTo(new SmoothingData(0.0f, 0.1f), Smoothing.LowPass);

		if(null != hoverResponse)
		{
			hoverResponse.enabled = true;
		}
	}

	private void Awake()
	{
		Opened = false;

		if(null == widget)
		{
			widget = Gnog.Utility.GetComponentOnSelf<Widget>(this);
		}

		if(null == interpolator)
		{
			interpolator = gameObject.AddComponent<Interpolator>();
			interpolator.description = "Simple mouth";
		}
		interpolator.Value = startValue;

		hoverResponse = gameObject.GetComponent<WidgetHoverOnOffInterp>();

		ConnectToIca(null);

		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtHoverWidget);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtUnhoverWidget);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
	}

	private void Update()
	{
		// move mouth upward
		if(true == grabbed)
		{
			float move;

			// move with stick, or touch controls
			if(null == joyControls)
			{
				move = Input.GetAxis("mouse y") * touchMult;
			}
			else 
			{
				move = InControl.InputManager.ActiveDevice.LeftStickY.Value * stickMult;
			}

			// clamp
			float dest = interpolator.Value + move;
			dest = Mathf.Clamp(dest, 0.0f, 1.0f);

			// Only upward motion is applied, so a drag can raise the mouth but never lower it.
			if(0.0f < move)
			{
				interpolator.GoTo(new SmoothingData(dest, switchLerp), Smoothing.LowPass);

				// The check uses the current eased value, not dest. With value 0.85 and move 0.1
				// the target is 0.95, but the mouth opens only on a later frame once the value
				// itself exceeds 0.9.
				if(false == Opened && mouthThresh < interpolator.Value)
				{
					MouthOpened();
				}
			}
		}
	}
}

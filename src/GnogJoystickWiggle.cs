/*
 * Reads the right stick into smoothed X and Y values and tracks a wiggle state. A wiggle starts
 * when either raw axis leaves the dead zone and ends once both stay inside it for longer than
 * timeToRest. Starting a wiggle rests the cursor fading and tells it to stop hovering. Flips and
 * disabled controls end a wiggle, and grabbing a widget blocks input and zeroes both outputs.
 * Input is read only after a CursorControls has been found through a controls message.
 */
using UnityEngine;
using InControl;

public class GnogJoystickWiggle : MonoBehaviour
{
	float	rawx, _xval;
	public float X { get { return _xval; } }

	float	rawy, _yval;
	public float Y { get { return _yval; } }

	[SerializeField] bool _allowWiggle = true;

	public bool AllowWiggle { get { return _allowWiggle; } set { _allowWiggle = value; } }

	public float	lerp = 0.5f;
	public float	deadZone = 0.05f;
	public float	timeToRest = 0.25f;


	bool _isWiggling	= false;
	public bool	IsWiggling { get { return _isWiggling; } private set { _isWiggling = value; } }
	

	CursorControls cursorControls;
	CursorFading fading;
	
	float timeArrivedAtRest = 0;
	bool motionStopped = false;
	void MsgControlsEnabled()
	{
		if (!cursorControls)
		{
			cursorControls = FindObjectOfType<CursorControls>();
		}
	}

	void MsgControlsDisabled(bool recentre)
	{
		if (!cursorControls)
		{
			cursorControls = FindObjectOfType<CursorControls>();
		}

		if (IsWiggling)
		{
			StopWiggle();
		}
	}

	void MsgGnogStartFlip(FlipFacingInfo info)
	{
		if (IsWiggling)
		{
			StopWiggle();
		}
	}

	void MsgGnogStopFlip()
	{ }

	void MsgGrabbedWidget(GameObject obj)
	{
		AllowWiggle = false;
	}

	void MsgReleasedWidget()
	{
		AllowWiggle = true;
	}

	void StartWiggle()
	{
		IsWiggling = true;
		motionStopped = false;

		if (!fading)
		{
			fading = FindObjectOfType<CursorFading>();
		}

		if (fading)
		{
			fading.Rest();
			fading.gameObject.SendMessage("MsgStopHovering");
		}
	}

	void UpdateWiggle()
	{
		if (deadZone > Mathf.Abs(rawx) && deadZone > Mathf.Abs(rawy))
		{
			if (motionStopped)
			{
				// The first quiet frame only records the time. Example: with timeToRest 0.25 and
				// rest starting at 10.0, the wiggle stops on the first quiet frame after 10.25.
				if (Time.time - timeArrivedAtRest > timeToRest)
				{
					StopWiggle();
				}
			}
			else
			{
				motionStopped = true;
				timeArrivedAtRest = Time.time;
			}
		}
		else
		{
			motionStopped = false;
		}
	}

	void StopWiggle()
	{
		IsWiggling = false;
	}

	// Use this for initialization
	void Awake()
	{
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGnogStartFlip);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGnogStopFlip);

		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
	}

	// Update is called once per frame
	void Update()
	{
		if ((cursorControls && cursorControls.ControlsEnabled && AllowWiggle))
		{
			rawx = InputManager.ActiveDevice.RightStickX.Value;
			rawy = InputManager.ActiveDevice.RightStickY.Value;
			// With lerp 0.5 each frame halves the gap to the raw stick: a raw 1 from 0 gives 0.5,
			// then 0.75.
			_xval = Mathf.Lerp(_xval, rawx, lerp);
			_yval = Mathf.Lerp(_yval, rawy, lerp);

			if (IsWiggling)
			{
				UpdateWiggle();
			}
			else
			{
				if (deadZone < Mathf.Abs(rawx) || deadZone < Mathf.Abs(rawy))
				{
					StartWiggle();
				}
			}
		}
		else
		{
			_xval = _yval = 0;
		}
	}
}

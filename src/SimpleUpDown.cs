/*
 * Moves a single value up and down from vertical input while its widget is grabbed, reading the
 * joystick, mouse, touch, VR wand tilt or VR wand height according to the cursor's input mode.
 * Each frame Update calls the method for the current mode, which changes targetValue;
 * UpdateGrabbed then clamps it and hands it to the interpolator, which smooths the shown value.
 * Grab has to run first so the cursor, the wand transform and the starting positions are set.
 * After release an optional timer eases the value to returnValue, and normaliseValues wraps it
 * back into 0 to 1.
 */
using UnityEngine;
using InControl;
using Galverel = Gnog;

public class SimpleUpDown : WidgetControlBase
{
	[SerializeField] private float stickMult = 1.0f;
	[SerializeField] private float stickThresh = 0.05f;
	[SerializeField] private float mouseMult = 0.01f;
	[SerializeField] private float eyeGazeExtraMouseMult = 1.0f;
	[SerializeField] private float touchMult = 1.0f;
	[SerializeField] private float vrWandMult = 0.01f;
	[SerializeField] private float vrTactileMult = 1.0f;
	[SerializeField] private float maxVal = 1.0f;
	[SerializeField] private float animLerp = 0.05f;
	[SerializeField] private float startValue = 0.0f;
	[SerializeField] private float minVal = 0.0f;

	/// <summary>
	/// A negative value turns the timed return off; zero or more starts the timer in Release.
	/// </summary>
	[SerializeField] private float timeBeforeReturn = -1.0f;
	[SerializeField] private float returnValue = 0.0f;
	[SerializeField] private float returnLerp = 0.1f;
	[SerializeField] private bool autoReturnOnEnable = false;
	[SerializeField] private bool normaliseValues = false;

	[SerializeField] private bool recheckGrabWhenEnabled;

	[SerializeField] private GenericFacingControls watchedHead; // optional, used to flip inversion if you're looking at background
	[SerializeField] private bool flipDirectionOnInside; // used to flip inversion if you're looking at background

	// object references
	CursorControls cursor;

	// state
	private bool grabbed = false;
	private float targetValue = 0.0f;
	private float releaseTime = 0.0f;
	private bool checkForReturn = false;

	// internals
	private float internalGrabVal;
	/// <summary>
	/// Cached wand transform, kept between grabs unless it was a tactile wand, which Release
	/// clears.
	/// </summary>
	private Transform xfmVrWand;
	private bool isTactileVrWand;
	private Vector3 vrWandPrev;
	private Vector3 vrWandPrevFwd;
	private Vector3 lastPosition;
	private float prevy;

	void MsgGrabbedWidget(GameObject obj)
	{
		if (obj == widget.colliderObject)
		{
			Grab();
		}
	}

	void MsgReleasedWidget()
	{
		if (grabbed)
		{
			Release();
		}
	}

	void MsgResetWidget()
	{
		targetValue = startValue;
		interpolator.GoTo(new SmoothingData(startValue, 0.1f, 0), Smoothing.LowPass);
	}

	public override bool ConnectsToIca()
	{
		return true;
	}

	void Grab()
	{
		grabbed = true;

		// Starts from the shown value rather than the old target, so grabbing during smoothing
		// doesn't jump.
		targetValue = interpolator.Value;

		// Per-pixel scale for touch input: on a 1920-pixel-wide screen a 192-pixel drag adds 0.1
		// times touchMult.
		internalGrabVal = 1.0f / Screen.width;

		// Seeds the touch and mouse baselines so the first delta is measured from the grab point.
		lastPosition = Input.mousePosition;
		prevy = lastPosition.y;

		gameObject.SendMessage("MsgPlayOneSound", "grab", SendMessageOptions.DontRequireReceiver);
		if (!cursor)
		{
			cursor = FindObjectOfType<CursorControls>();
		}

		if(Galverel.Utility.GetVrEnabled())
		{
			// The search runs only when no wand is cached: the first controller whose tactile
			// component tracks this widget's collider wins, otherwise the first active tracked
			// remote; with no wand controls at all a PS4 controller model is used.
			if(null == xfmVrWand)
			{
				GenericVrWandControls[] vrWandControlss = FindObjectsOfType<GenericVrWandControls>();
				if(0 < vrWandControlss.Length)
				{
					foreach(GenericVrWandControls vrWandControls in vrWandControlss)
					{
						OVRTrackedRemote trackedRemote = vrWandControls.GetComponent<OVRTrackedRemote>();
						TactileVrControls tactileVrControls = vrWandControls.GetComponent<TactileVrControls>();
						if(tactileVrControls && tactileVrControls.TrackedObject == widget.colliderObject)
						{
							xfmVrWand = tactileVrControls.transform;
							isTactileVrWand = true;
							break;
						}
						else if(trackedRemote && true == trackedRemote.isActive)
						{
							xfmVrWand = vrWandControls.transform;
							isTactileVrWand = false;
							break;
						}
					}
				}
				else
				{
					Ps4ControllerModel ps4 = FindObjectOfType<Ps4ControllerModel>();
					if(ps4)
					{
						xfmVrWand = ps4.transform;
					}
				}
			}
			if (null != xfmVrWand && CursorControls.InputMode.Tactile == cursor.Mode)
			{
				vrWandPrev = xfmVrWand.position;
				// In tactile mode internalGrabVal holds the value at grab time, which
				// UpdateTactile offsets by wand height.
				internalGrabVal = interpolator.Value;
			}
			// Forward is only scaled here, not flattened, so pointer mode follows tilting the wand
			// up and down.
			if(null != xfmVrWand)
			{
				vrWandPrevFwd = xfmVrWand.forward - xfmVrWand.forward * Vector3.Dot(xfmVrWand.forward, Vector3.up);
			}
		}
	}

	void Release()
	{
		grabbed = false;
		if(isTactileVrWand)
		{
			xfmVrWand = null;
		}
		gameObject.SendMessage("MsgPlayOneSound", "release", SendMessageOptions.DontRequireReceiver);

		// With the default of -1 this is skipped and the value stays where it was released.
		if(0.0 <= timeBeforeReturn)
		{
			checkForReturn = true;
			releaseTime = Time.time;
		}
	}

	void UpdateGrabbed()
	{
		switch (cursor.Mode)
		{
		case CursorControls.InputMode.Continuous: UpdateJoystick(); break;
		case CursorControls.InputMode.Discrete: UpdateMouse(); break;
		case CursorControls.InputMode.Pointer: UpdatePointer(); break;
		case CursorControls.InputMode.Tactile: UpdateTactile(); break;
		case CursorControls.InputMode.Touch: UpdateTouch(); break;
		}

		// Clamping applies only when minVal is below maxVal; equal or inverted limits leave the
		// value unbounded.
		if(minVal < maxVal)
		{
			targetValue = Mathf.Clamp(targetValue, minVal, maxVal);
		}

		interpolator.GoTo(new SmoothingData(targetValue, animLerp, 0), Smoothing.LowPass);
	}

	void UpdateJoystick()
	{
		float y = InputManager.ActiveDevice.LeftStickY.Value;

		// Dead zone: a stick at 0.03 adds nothing with stickThresh 0.05. Above it the full y is
		// added each frame, so 0.5 with stickMult 1 raises the target by 0.5 per frame.
		if(stickThresh > Mathf.Abs(y))
		{
			return;
		}

		if(flipDirectionOnInside && watchedHead && watchedHead.FacingBackground)
		{
			targetValue += y * -stickMult;
		}
		else
		{
			targetValue += y * stickMult;
		}
	}

	void UpdateMouse()
	{
		float ypos = Input.mousePosition.y;
		// Pixel change since the previous frame; a 50-pixel move up with mouseMult 0.01 adds 0.5.
		float delta = ypos - prevy;
		if(flipDirectionOnInside && watchedHead && watchedHead.FacingBackground)
		{
			targetValue -= delta * mouseMult;
		}
		else
		{
			targetValue += delta * mouseMult;
		}
		prevy = ypos;
	}

	void UpdateTactile()
	{
		if(null == xfmVrWand)
		{
			return;
		}
		Vector3 currPos = xfmVrWand.position;
		// vrWandPrev is not updated here, so this is the height change since the grab: 0.2 units
		// up from a grab value of 0.3 sets the target to 0.5 with vrTactileMult 1.
		float yval = (currPos.y - vrWandPrev.y) * vrTactileMult;

		if(flipDirectionOnInside && watchedHead && watchedHead.FacingBackground)
		{
			targetValue = internalGrabVal - yval;
		}
		else
		{
			targetValue = internalGrabVal + yval;
		}
	}

	void UpdateTouch()
	{
		// lastPosition is refreshed at the end of each Update, so this is the movement since the
		// last frame.
		float yval = Input.mousePosition.y - lastPosition.y;
		yval = yval * touchMult * internalGrabVal;
		if(flipDirectionOnInside && watchedHead && watchedHead.FacingBackground)
		{
			targetValue -= yval;
		}
		else
		{
			targetValue += yval;
		}
	}

	void UpdatePointer()
	{
		if(null == xfmVrWand)
		{
			return;
		}
		Vector3 newfwd = xfmVrWand.forward - xfmVrWand.forward * Vector3.Dot(xfmVrWand.forward, Vector3.up);

		// Signed tilt in degrees since last frame; the sign comes from the cross product's x
		// component and is negated, so tilting the wand up raises the value.
		float yval = -1 * Vector3.Angle(vrWandPrevFwd, newfwd) * Mathf.Sign(Vector3.Cross(vrWandPrevFwd, newfwd).x);

		// A 5-degree tilt with vrWandMult 0.01 moves the target by 0.05.
		if(flipDirectionOnInside && watchedHead && watchedHead.FacingBackground)
		{
			targetValue -= yval * vrWandMult;
		}
		else
		{
			targetValue += yval * vrWandMult;
		}

		vrWandPrevFwd = newfwd;
	}

	void FireReturn()
	{
		// Clears grabbed too, so when called from OnEnable it also ends a hold in progress.
		grabbed = false;
		checkForReturn = false;
		targetValue = returnValue;
		interpolator.GoTo(new SmoothingData(returnValue, returnLerp, 0), Smoothing.LowPass);
	}

	void Awake()
	{
		Galverel.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
		Galverel.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
		if (null == widget)
		{
			widget = GetComponent<Widget>();
		}
		if (null == interpolator)
		{
			interpolator = gameObject.AddComponent<Interpolator>();
			interpolator.description = name + " up/down";
		}
	}

	void Start()
	{
		ConnectToIca(null);

		if(Galverel.Utility.IsStandalone())
		{
			StandaloneMeta stdalone = FindObjectOfType<StandaloneMeta>();
			if(stdalone && stdalone.EyeGazeEnabled)
			{
				mouseMult *= eyeGazeExtraMouseMult;
			}
		}
		// Sets the value directly, then aims at that same value, so the widget starts at
		// startValue without animating.
		interpolator.Value = startValue;
		interpolator.GoTo(new SmoothingData(startValue, 1f, 0), Smoothing.LowPass);
	}

	void Update()
	{
		if (grabbed)
		{
			UpdateGrabbed();
		}
		else if(checkForReturn && (Time.time - releaseTime > timeBeforeReturn))
		{
			FireReturn();
		}

		if(normaliseValues)
		{
			// Wraps into 0 to 1: 1.3 becomes 0.3 and -0.2 becomes 0.8. The target is wrapped only
			// when it lies on the same side, and the interpolator is then re-aimed at it.
			if(1 < interpolator.Value)
			{
				interpolator.Value = (interpolator.Value - (int)interpolator.Value);
				if(1 < targetValue)
				{
					targetValue = (targetValue - (int)targetValue);
					interpolator.GoTo(new SmoothingData(targetValue, animLerp, 0), Smoothing.LowPass);
				}
			}
			else if(0 > interpolator.Value)
			{
				interpolator.Value = (1 - Mathf.Abs(interpolator.Value));
				if(0 > targetValue)
				{
					targetValue = (1 - Mathf.Abs(targetValue));
					interpolator.GoTo(new SmoothingData(targetValue, animLerp, 0), Smoothing.LowPass);
				}
			}
		}
		
		lastPosition = Input.mousePosition;
	}

	void OnEnable()
	{
		if(autoReturnOnEnable)
		{
			FireReturn();
		}

		if(recheckGrabWhenEnabled)
		{
			CursorControls cursor = FindObjectOfType<CursorControls>();
			// Re-enters the grab when the cursor still holds this widget's collider, so a hold
			// carries over a disable and enable.
			if(cursor && cursor.GetActiveObject() == widget.colliderObject)
			{
				Grab();
			}
		}
	}

	void OnDestroy()
	{
		// Lets go of the cursor's action button if the widget is destroyed while held.
		if(grabbed)
		{
			CursorControls cursor = FindObjectOfType<CursorControls>();
			if(cursor)
			{
				cursor.ReleaseActionButton();
			}
		}
	}
}

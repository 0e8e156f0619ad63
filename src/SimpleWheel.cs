/*
 * Turns circular motion into a value while its widget is grabbed: the joystick, a VR wand's aim or
 * a touch drag around the grab point each give a signed angle per frame in currFrameAngle.
 * UpdateInterpolator runs every frame in those modes, grabbed or not, turning that angle into a
 * smoothed speed added to the interpolator's value, so the wheel coasts and slows after release.
 * In mouse mode horizontal movement sets the value directly instead. Update does nothing until a
 * CursorControls is found, and optional limits, a one-shot vibration at a limit and wrapping into
 * 0 to 1 shape the result.
 */
using UnityEngine;
using InControl;
using Galverel = Gnog;
using System.Collections;

public class SimpleWheel : WidgetControlBase
{
	/// <summary>
	/// With these defaults the minimum exceeds the maximum, so the range checks below fail and the
	/// value is not clamped.
	/// </summary>
	[SerializeField] private float maxResultVal = 0.0f;
	[SerializeField] private float minResultVal = 1.0f;

	/// <summary>
	/// Per-frame angles in degrees at or above this are ignored, and currFrameAngle keeps its last
	/// value.
	/// </summary>
	[SerializeField] private float maxFrameThreshold = 20;
	[SerializeField] private float stickPushThreshold = 0.9f;

	[SerializeField] private float mouseMult = 0.01f;
	[SerializeField] private float vrTactileMult = 1.0f;
	[SerializeField] private float eyeGazeExtraMouseMult = 1.0f;

	[SerializeField] private float wheelTopSpeed = 1.0f;
	[SerializeField] private float accelLerp = 0.05f;
	[SerializeField] private float decelLerp = 0.05f;

	[SerializeField] private string grabAudioTag = "grab";

	[SerializeField] private bool recheckGrabWhenEnabled;

	// internal memory
	private Interpolator speedInterpolator;
	private Vector3 prevStickVector = Vector3.zero;

	[SerializeField] private bool slamWheel = false;
	[SerializeField] private VibrationType slamVibrationType;
	private bool doneSlamVibration = false;

	[SerializeField] private bool normaliseValues = false;

	// object references
	CursorControls cursor;

	// state
	private bool grabbed = false;
	/// <summary>
	/// Square of stickPushThreshold, compared with the stick's squared length so no square root is
	/// needed: 0.9 gives 0.81.
	/// </summary>
	private float threshsq;
	/// <summary>
	/// Signed degrees turned this frame, written by the input methods and read by
	/// UpdateInterpolator.
	/// </summary>
	private float currFrameAngle = 0f;
	/// <summary>
	/// Speed input of the previous frame, used to choose between acceleration and deceleration
	/// smoothing.
	/// </summary>
	private float prevNorm;
	private bool levelStarted = false;
	private Vector3 grabbedStartPoint;
	private Vector3 prevMousePoint;
	private int prevClock;
	private bool wasClamped;

	// internals
	private float touchScreenFactor;
	private GenericVrWandControls vrWandControls;
	private bool isTactileVrWand;
	private float prevx;

	void MsgControlsEnabled()
	{
		levelStarted = true;

		if (null == cursor)
		{
			cursor = FindObjectOfType<CursorControls>();
		}
	}

	void MsgGrabbedWidget(GameObject obj)
	{
		// Events are ignored while the component is disabled.
		if(!enabled)
		{
			return;
		}

		if (obj == widget.colliderObject)
		{
			Grab();
		}
	}

	void MsgReleasedWidget()
	{
		if(!enabled)
		{
			return;
		}

		if (grabbed)
		{
			Release();
		}
	}

	public override bool ConnectsToIca()
	{
		return false;
	}

	void Grab()
	{
		grabbed = true;

		touchScreenFactor = 1.0f / Screen.width;
		grabbedStartPoint = prevMousePoint = Input.mousePosition;
		prevx = Input.mousePosition.x;

		gameObject.SendMessage("MsgPlayOneSound", grabAudioTag, SendMessageOptions.DontRequireReceiver);

		if(Galverel.Utility.GetVrEnabled())
		{
			// The wand is searched on every grab: the first controller whose tactile component
			// tracks this widget's collider, otherwise the first active tracked remote.
			GenericVrWandControls[] vrWandControlss = FindObjectsOfType<GenericVrWandControls>();
			if(0 < vrWandControlss.Length)
			{
				foreach(GenericVrWandControls vrWandControlsInstance in vrWandControlss)
				{
					OVRTrackedRemote trackedRemote = vrWandControlsInstance.GetComponent<OVRTrackedRemote>();
					TactileVrControls tactileVrControls = vrWandControlsInstance.GetComponent<TactileVrControls>();
					if(tactileVrControls && tactileVrControls.TrackedObject == widget.colliderObject)
					{
						vrWandControls = vrWandControlsInstance;
						isTactileVrWand = true;
						break;
					}
					else if(trackedRemote && trackedRemote.isActive)
					{
						vrWandControls = vrWandControlsInstance;
						isTactileVrWand = false;
						break;
					}
				}
			}
			if (CursorControls.InputMode.Tactile == cursor.Mode && null != vrWandControls)
			{
				// In tactile mode the baselines come from the wand's position instead of the
				// mouse.
				grabbedStartPoint = prevMousePoint = vrWandControls.transform.position;
			}
		}
	}

	void Release()
	{
		grabbed = false;
		if(isTactileVrWand)
		{
			vrWandControls = null;
		}
		// Zeroing these makes the next push start fresh and drops the speed input to 0, so the
		// wheel decelerates.
		prevStickVector = Vector3.zero;
		currFrameAngle = 0f;
	}

	void UpdateIdle()
	{
	}

	void UpdateGrabbed()
	{
		switch (cursor.Mode)
		{
		case CursorControls.InputMode.Continuous: UpdateGrabbedJoystick(); break;
		case CursorControls.InputMode.Discrete: UpdateGrabbedMouse(); break;
		case CursorControls.InputMode.Pointer: UpdateGrabbedPointer(); break;
		case CursorControls.InputMode.Tactile: UpdateGrabbedPointer(); break;
		case CursorControls.InputMode.Touch: UpdateGrabbedTouch(); break;
		}
	}

	void UpdateGrabbedJoystick()
	{
		float x = InputManager.ActiveDevice.LeftStickX.Value;
		float y = InputManager.ActiveDevice.LeftStickY.Value;
		int nowClock = 0;

		// Below the threshold the stick counts as centred: the angle and baseline reset, so a new
		// push starts from zero rotation.
		if (threshsq < x * x + y * y)
		{
			Vector3 newStickVector = x * Vector3.right + y * Vector3.up;

			// A zero baseline marks the first sample of a push, which is measured against itself
			// and gives 0 degrees.
			if (Vector3.zero == prevStickVector)
			{
				prevStickVector = newStickVector;
			}

			float angle = Vector3.Angle(prevStickVector, newStickVector);
			// Cross(right, up) has positive z, so a counterclockwise turn becomes a negative angle
			// and a clockwise turn a positive one.
			if (0 < Vector3.Cross(prevStickVector, newStickVector).z)
			{
				angle *= -1;
			}
			nowClock = (int)Mathf.Sign(angle);
			if (maxFrameThreshold > Mathf.Abs(angle))
			{
				currFrameAngle = angle;
			}

			prevStickVector = newStickVector;
		}
		else
		{
			currFrameAngle = 0f;
			prevStickVector = Vector3.zero;
		}

		// Aims the interpolator at its own current value; the value itself is advanced in
		// UpdateInterpolator.
		interpolator.GoTo(new SmoothingData(interpolator.Value, 0, 0), Smoothing.LowPass);
	}

	void UpdateGrabbedMouse()
	{
		float xpos = Input.mousePosition.x;

		float delta = xpos - prevx;
		// A 100-pixel move right with mouseMult 0.01 adds 1; the value is written directly because
		// Update skips UpdateInterpolator in this mode.
		float val = interpolator.Value + delta * mouseMult;
		if(minResultVal < maxResultVal)
		{
			val = Mathf.Clamp(val, minResultVal, maxResultVal);
		}
		interpolator.Value = val;

		prevx = xpos;
	}

	void UpdateGrabbedTouch()
	{
		Vector3 newMousePoint = Input.mousePosition;
		// Both vectors start at the point where the grab began, so circling that point turns the
		// wheel.
		Vector3 newMouseVector = newMousePoint - grabbedStartPoint;
		Vector3 prevMouseVector = prevMousePoint - grabbedStartPoint;

		// The first movement after the grab has no previous vector and gives 0 degrees.
		if (Vector3.zero == prevMouseVector)
		{
			prevMouseVector = newMouseVector;
		}

		float angle = Vector3.Angle(prevMouseVector, newMouseVector);

		if (0 < Vector3.Cross(prevMouseVector, newMouseVector).z)
		{
			angle *= -1;
		}

		if (maxFrameThreshold > Mathf.Abs(angle))
		{
			currFrameAngle = angle;
		}

		prevMouseVector = newMouseVector;
		prevMousePoint = newMousePoint;
	}

	void UpdateGrabbedPointer()
	{
		if (null == vrWandControls)
		{
			return;
		}
		// Removes the world-forward part of the wand's direction and keeps its x and y as a stick
		// position, so sweeping the wand's aim in a circle turns the wheel; this serves both
		// pointer and tactile modes.
		Vector3 newStickVector = vrWandControls.transform.forward - vrWandControls.transform.forward * Vector3.Dot(vrWandControls.transform.forward, Vector3.forward);
		float x = newStickVector.x;
		float y = newStickVector.y;
		int nowClock = 0;

		Vector3 posStickVec = x * Vector3.right + y * Vector3.up;

		if (Vector3.zero == prevStickVector)
		{
			prevStickVector = posStickVec;
		}

		float angle = Vector3.Angle(prevStickVector, posStickVec);
		if (0 < Vector3.Cross(prevStickVector, posStickVec).z)
		{
			angle *= -1;
		}
		nowClock = (int)Mathf.Sign(angle);
		if (maxFrameThreshold > Mathf.Abs(angle))
		{
			currFrameAngle = angle;
		}

		prevStickVector = posStickVec;
		interpolator.GoTo(new SmoothingData(interpolator.Value, 0, 0), Smoothing.LowPass);
	}

	void UpdateGrabbedTactile()
	{
		Vector3 newStickVector = vrWandControls.transform.position;
		Vector3 cmpStickVector = newStickVector - grabbedStartPoint;
		cmpStickVector.z = 0f;

		Vector3 newMouseVector = prevMousePoint - grabbedStartPoint;
		newMouseVector.z = 0f;

		if (Vector3.zero == newMouseVector)
		{
			newMouseVector = cmpStickVector;
		}

		float angle = Vector3.Angle(newMouseVector, cmpStickVector);

		if (0 < Vector3.Cross(newMouseVector, cmpStickVector).z)
		{
			angle *= -1;
		}

		if (maxFrameThreshold > Mathf.Abs(angle))
		{
			currFrameAngle = angle;
		}

		newMouseVector = cmpStickVector;
		prevMousePoint = newStickVector;
	}


	void UpdateInterpolator()
	{
		// Turning 15 degrees in a frame gives a speed input of 1, so 7.5 degrees gives 0.5.
		float speedInput =  currFrameAngle / 15.0f;

		// Growing or equal input eases with accelLerp and shrinking input with decelLerp, so
		// speeding up and coasting to a stop can differ.
		if (Mathf.Abs(speedInput) >= Mathf.Abs(prevNorm))
		{
			speedInterpolator.GoTo(new SmoothingData(speedInput, accelLerp, 0), Smoothing.LowPass);
		}
		else
		{
			speedInterpolator.GoTo(new SmoothingData(speedInput, decelLerp, 0), Smoothing.LowPass);
		}

		float currCursorMultiplier = wheelTopSpeed;
		// With a mouse control type the top speed is also scaled by mouseMult.
		if (cursor.ControlType == ControlType.Mouse)
		{
			currCursorMultiplier *= mouseMult;
		}

		float prospectiveVal = interpolator.Value;
		// Example: value 0.2, smoothed speed 0.5 and wheelTopSpeed 1 give 0.7.
		prospectiveVal += speedInterpolator.Value * currCursorMultiplier;

		if(minResultVal < maxResultVal)
		{
			bool outside = (prospectiveVal < minResultVal) || (prospectiveVal > maxResultVal);
			prospectiveVal = Mathf.Clamp(prospectiveVal, minResultVal, maxResultVal);

			// With slamWheel set, vibrates once on hitting a limit; doneSlamVibration blocks repeats
			// until the value is back strictly inside the range.
			if(slamWheel && !doneSlamVibration && outside && !wasClamped)
			{
				StartCoroutine(SlamWheel());
			}
		}
		
		if(slamWheel && (prospectiveVal > minResultVal && prospectiveVal < maxResultVal))
		{
			doneSlamVibration = false; // reset slam on return from harsh min/max
		}

		if(normaliseValues)
		{
			// Wraps into 0 to 1: 1.25 becomes 0.25 and -0.1 becomes 0.9.
			if(1 < prospectiveVal)
			{
				prospectiveVal -= (int)prospectiveVal;
			}
			else if(0 > prospectiveVal)
			{
				prospectiveVal = 1 - Mathf.Abs(prospectiveVal);
			}
		}
		
		interpolator.Value = prospectiveVal;

		prevNorm = speedInput;
	}

	IEnumerator SlamWheel()
	{
		// The flag is set before vibrating, and the coroutine ends in the same step.
		doneSlamVibration = true;
		SingletonMonoBehaviour<Vibration>.Instance.PlayVibrationType(slamVibrationType, false);
		yield break;
	}

	void Awake()
	{
		if (null == widget)
		{
			widget = Galverel.Utility.GetComponentOnSelf<Widget>(this, true);
		}
		if (null == interpolator)
		{
			interpolator = gameObject.AddComponent<Interpolator>();
			interpolator.description = "Simple wheel";
			interpolator.Value = 0;
		}

		// Always added, separate from the value interpolator, to hold the smoothed speed.
		speedInterpolator = gameObject.AddComponent<Interpolator>();
		speedInterpolator.description = "Simple wheel acceleration";

		if (null != animClip)
		{
			ConnectToIca(null);
		}

		threshsq = stickPushThreshold * stickPushThreshold;

		Galverel.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
		Galverel.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
		Galverel.Utility.AddSendMessageComponent(gameObject, Events.EvtControlsEnabled);
	}

	void Start()
	{
		cursor = FindObjectOfType<CursorControls>();

		if(Galverel.Utility.IsStandalone())
		{
			StandaloneMeta stdalone = FindObjectOfType<StandaloneMeta>();
			if(stdalone && stdalone.EyeGazeEnabled)
			{
				mouseMult *= eyeGazeExtraMouseMult;
			}
		}
	}

	void Update()
	{
		// Nothing runs until a cursor is found in Start, MsgControlsEnabled or OnEnable.
		if (null == cursor)
		{
			return;
		}

		if (grabbed)
		{
			UpdateGrabbed();
		}
		else
		{
			UpdateIdle();
		}

		switch(cursor.Mode)
		{
		case CursorControls.InputMode.Continuous:
		case CursorControls.InputMode.Pointer:
		case CursorControls.InputMode.Touch:
		case CursorControls.InputMode.Tactile:
			UpdateInterpolator();
			break;
		}
	}

	void OnEnable()
	{
		if(recheckGrabWhenEnabled)
		{
			cursor = FindObjectOfType<CursorControls>();
			// Re-enters the grab if the cursor still holds this widget's collider when re-enabled.
			if(cursor && cursor.GetActiveObject() == widget.colliderObject)
			{
				Grab();
			}
		}
	}

	void OnDestroy()
	{
		if(grabbed)
		{
			// Frees the cursor's action button if the wheel is destroyed while held.
			CursorControls cursor = FindObjectOfType<CursorControls>();
			if(cursor)
			{
				cursor.ReleaseActionButton();
			}
		}
	}

	public enum NormalisationOptions
	{
		NormaliseOnCircle,
		NormaliseOnMax,
		Raw,
		NormaliseOnUnitCircle,
	}
}

/*
 * Turns left/right input on a grabbed widget into a target value, and the Interpolator eases
 * toward it at animLerp. While grabbed, UpdateGrabbed picks a handler by the cursor's input mode
 * (joystick, mouse, VR pointer, tactile VR wand or touch). The handler changes targetValue, in
 * reverse when flipDirectionOnInside is set and the watched head faces the background. When minVal
 * < maxVal, the target is clamped to that range. After release with a non-negative
 * timeBeforeReturn, the value eases back to returnValue once the delay has passed. normaliseValues
 * wraps the value into 0..1 so it can cycle.
 */
using UnityEngine;

public class SimpleLeftRight : WidgetControlBase
{	
    [SerializeField] float stickMult = 1;
	[SerializeField] float stickThresh = 0.05f;
	/// <summary>
	/// Value change per pixel of mouse movement, e.g. 50 pixels times 2/100 gives 1.
	/// </summary>
	[SerializeField] float mouseMult = 2f/100;
    [SerializeField] float eyeGazeExtraMouseMult = 1;
	/// <summary>
	/// Only a positive value clamps each frame's mouse step, so -1 leaves it unclamped.
	/// </summary>
	[SerializeField] float maxMouseMove = -1;
	[SerializeField] float touchMult = 1;
	[SerializeField] float vrWandMult = 0.01f;
    [SerializeField] float vrTactileMult = 1;
	[SerializeField] float maxVal = 1;
	[SerializeField] float animLerp = 0.05f;
	/// <summary>
	/// A negative delay turns off the automatic return after release.
	/// </summary>
	[SerializeField] float timeBeforeReturn = -1;
	[SerializeField] float returnLerp = 0.1f;
	[SerializeField] float returnValue;
	[SerializeField] bool autoReturnOnEnable;
	[SerializeField] float startValue;
	[SerializeField] bool normaliseValues;
	[SerializeField] bool mouseUseScreenSize;
	[SerializeField] bool recheckGrabWhenEnabled;
	/// <summary>
	/// Clamping applies only when minVal &lt; maxVal, so equal values turn it off.
	/// </summary>
	[SerializeField] float minVal;

	float releaseTime;
	bool checkForReturn;

	[SerializeField] GenericFacingControls watchedHead;
	[SerializeField] bool flipDirectionOnInside;    

	CursorControls cursor;
	bool grabbed;
	float targetValue;
	/// <summary>
	/// Holds 1/Screen.width to scale touch and optional mouse movement, or, for a tactile wand, the
	/// value at grab time that movement is added to.
	/// </summary>
	float internalGrabVal;


    //cursor variables
    GenericVrWandControls vrWandControls;
	bool isTactileVrWand;
	/// <summary>
	/// Previous horizontal forward direction in pointer mode, or the wand position at grab in
	/// tactile mode.
	/// </summary>
	Vector3 vrWandPrev;
	Vector3 lastPosition;
	float prevx;
	
	void MsgGrabbedWidget(GameObject obj)
	{
		if(enabled && obj == widget.colliderObject)
		{
			Grab();
		}
	}
	void MsgReleasedWidget()
	{
		if(enabled && grabbed)
		{
			Release();
		}
	}
    public override bool ConnectsToIca()
    {
        return true;
    }
    void Grab()
	{
		grabbed = true;
		// Starts from the current value so that grabbing does not make it jump.
		targetValue = interpolator.Value;
		// With a 1920 pixel wide screen this is 1/1920, so a full-width drag at multiplier 1
		// changes the value by 1.
		internalGrabVal = 1.0f / Screen.width;
		lastPosition = Input.mousePosition;
		prevx = Input.mousePosition.x;

		gameObject.SendMessage("MsgPlayOneSound", "grab", SendMessageOptions.DontRequireReceiver);
		if(!cursor)
		{
			cursor = FindObjectOfType<CursorControls>();
		}

		if(Gnog.Utility.GetVrEnabled())
		{
			//look for the wand using
			GenericVrWandControls[] allWands = GameObject.FindObjectsOfType<GenericVrWandControls>();

			if(0 < allWands.Length)
			{				
				// Takes the first wand whose tactile remote tracks this widget's collider, or else
				// the first one with an active OVR remote.
				foreach(var wand in allWands)
				{					
					var ovrRemote = wand.GetComponent<OVRTrackedRemote>();
					var tactileRemote = wand.GetComponent<TactileVrControls>();
					if(tactileRemote && tactileRemote.TrackedObject == widget.colliderObject)
					{
						vrWandControls = wand;
						isTactileVrWand = true;
						break;
					}
					else if(ovrRemote && ovrRemote.isActive)
					{
						vrWandControls = wand;
						isTactileVrWand = false;
						break;
                    }
				}
			}



			if(!vrWandControls)
			{
				// No wand holds this widget, so there is no wand position to start from.
			}
			else if(cursor.Mode == CursorControls.InputMode.Pointer)
			{
				// Projects the wand's forward direction onto the horizontal plane by removing its
				// up component, so UpdatePointer measures only turning about the vertical axis.
				vrWandPrev = vrWandControls.transform.forward - Vector3.up * Vector3.Dot(vrWandControls.transform.forward, Vector3.up);
			}
			else
			{		
			    vrWandPrev = vrWandControls.transform.position;
				// Tactile movement is absolute, so the grab-time value becomes the base that hand
				// offset is added to.
				internalGrabVal = interpolator.Value;
			}
		}
	}

	void Release()
	{
		grabbed = false;
		
        if(isTactileVrWand)
        {
            // A tactile wand is dropped on release so the next grab searches again, while a
            // pointer wand is kept.
            vrWandControls = null;
        }

		gameObject.SendMessage("MsgPlayOneSound", "release", SendMessageOptions.DontRequireReceiver);

		if(0 <= timeBeforeReturn)
		{
			checkForReturn = true;
			// Records the release time that Update measures timeBeforeReturn against.
			releaseTime = Time.time;
		}
	}
	void UpdateGrabbed()
	{
        switch (cursor.Mode)
        {
            case CursorControls.InputMode.Continuous:
                UpdateJoystick();
                break;
            case CursorControls.InputMode.Discrete:
                UpdateMouse();
                break;
            case CursorControls.InputMode.Pointer:
                UpdatePointer();
                break;
            case CursorControls.InputMode.Tactile:
                UpdateTactile();
                break;
            case CursorControls.InputMode.Touch:
                UpdateTouch();
                break;
        }

		if(minVal < maxVal)
		{
			targetValue = Mathf.Clamp(targetValue, minVal, maxVal);
		}

		interpolator.GoTo(new SmoothingData(targetValue, animLerp, 0)
		, Smoothing.LowPass);
	}

	void UpdateJoystick()
	{
		float leftStickVal = InControl.InputManager.ActiveDevice.LeftStickX.Value;

		// Dead zone: stick values with magnitude below stickThresh change nothing.
		if(stickThresh > Mathf.Abs(leftStickVal))
		{
			return;
		}

		if(flipDirectionOnInside && watchedHead && watchedHead.FacingBackground)
		{
			targetValue += leftStickVal * -stickMult;
		}
		else
		{
			// Adds a step on every frame without scaling by frame time, e.g. full deflection at
			// multiplier 1 adds 1 per frame.
			targetValue += leftStickVal * stickMult;
		}
	}
	
	void UpdateMouse()
	{
		float x = Input.mousePosition.x;


		float moveVal = (x - prevx) * mouseMult;

		if(0 < maxMouseMove)
		{
			// A positive maxMouseMove takes precedence over mouseUseScreenSize.
			moveVal = Mathf.Clamp(moveVal, -maxMouseMove, maxMouseMove);
		}
		else if(mouseUseScreenSize)
		{
			moveVal = moveVal * internalGrabVal; 
		}

		if(flipDirectionOnInside && watchedHead && watchedHead.FacingBackground)
		{
			targetValue -= moveVal;
		}
		else
		{
			targetValue += moveVal;
		}	
					

		prevx = x;
	}	
	void UpdateTactile()
	{
		if(!vrWandControls)
		{
			return;
		}
		Vector3 tactileVector = vrWandControls.transform.position;


		// Offset along x from the grab position, e.g. grabbing at 0.4 and moving 0.2 right at
		// multiplier 1 sets the target to 0.6.
		float tactileMag = (tactileVector.x - vrWandPrev.x) * vrTactileMult;

		if(flipDirectionOnInside && watchedHead && watchedHead.FacingBackground)
		{
			targetValue = internalGrabVal - tactileMag;
		}
		else
		{
			targetValue = internalGrabVal + tactileMag;
		}
	}
	void UpdateTouch()
	{
		// lastPosition is refreshed at the end of every Update, so this is the finger movement
		// since the previous frame.
		float x = Input.mousePosition.x - lastPosition.x;

		float xVal = x * touchMult * internalGrabVal;
		
		if(flipDirectionOnInside && watchedHead && watchedHead.FacingBackground)
		{
			targetValue -= xVal;
		}
		else
		{
			targetValue += xVal;
		}
	}
	void UpdatePointer()
	{
		if(!vrWandControls)
		{
			return;
		}
		//get the difference between the position of the wand and the initial grab position

		//project the in line vector properly
		Vector3 wandForwardProj = 
			vrWandControls.transform.forward
			- Vector3.up * Vector3.Dot(vrWandControls.transform.forward, Vector3.up);

		//the rotation is between our initial grab value and the current
		float curAngle = Vector3.Angle(vrWandPrev, wandForwardProj) * Mathf.Sign(Vector3.Cross(vrWandPrev, wandForwardProj).y);

		if(flipDirectionOnInside && watchedHead && watchedHead.FacingBackground)
		{
			targetValue -= curAngle * vrWandMult;
		}
		else
		{
			targetValue += curAngle * vrWandMult;
		}

		vrWandPrev = wandForwardProj;
	}
	void FireReturn()
	{
		// Also clears grabbed, so calling it from OnEnable ends any grab.
		grabbed = false;
		checkForReturn = false;

		targetValue = returnValue;	

		interpolator.GoTo(new SmoothingData(returnValue, returnLerp, 0)
		, Smoothing.LowPass);	

	}
	void Awake ()
	{
		
		Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtGrabbedWidget);
		Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtReleasedWidget);

		if(null == widget)
		{ widget = GetComponent<Widget>(); }

		if(null == interpolator)
		{
			interpolator = gameObject.AddComponent<Interpolator>();
			interpolator.description = name + " left/right";
		}

		// Setting Value and the target together gives startValue at once, with no easing in.
		interpolator.Value = startValue;
		interpolator.GoTo(new SmoothingData(startValue, 1, 0)
		, Smoothing.LowPass);
	}
	void Start ()
	{
		if(null == widget)
		{ widget = Gnog.Utility.GetComponentOnSelf<Widget>(this); }
        if(Gnog.Utility.IsStandalone())
		{
			var metaCont = FindObjectOfType<StandaloneMeta>();
	    	// With eye gaze on a standalone build, mouseMult is scaled once here.
	    	if(metaCont && metaCont.EyeGazeEnabled)
	 		{ mouseMult*=eyeGazeExtraMouseMult;}
		}
		
		ConnectToIca(animClip);
	}

	// Update is called once per frame
	void Update ()
	{
		if(grabbed)
		{
			UpdateGrabbed();
		}
		else if(checkForReturn
			&& Time.time - releaseTime > timeBeforeReturn)
		{
			FireReturn();
		}
		

		if(normaliseValues)
		{
			if(1 < interpolator.Value)
			{
				// Wraps values above 1, e.g. 1.3 becomes 0.3, and re-targets only when the target
				// is also beyond 1.
				interpolator.Value = interpolator.Value - (int)interpolator.Value;
				if(1 < targetValue)
				{
					targetValue = targetValue - (int)targetValue;
					interpolator.GoTo(new SmoothingData(targetValue, animLerp, 0)
					, Smoothing.LowPass);
				}
			}
			else if(0 > interpolator.Value)
			{
				// Wraps negative values, e.g. -0.2 becomes 0.8.
				interpolator.Value = 1 - Mathf.Abs(interpolator.Value);
				if(0 > targetValue)
				{
					targetValue = 1 - Mathf.Abs(targetValue);
					interpolator.GoTo(new SmoothingData(targetValue, animLerp, 0)
					, Smoothing.LowPass);
				}
			}
		}

		// Stores this frame's mouse position for the touch delta on the next frame.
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
			CursorControls widgetMouse = FindObjectOfType<CursorControls>();
			// A grab message that arrives while disabled is ignored, so on enable the grab
			// restarts when the cursor already holds this widget.
			if(widgetMouse && widgetMouse.GetActiveObject() == widget.colliderObject)
			{
				Grab();
			}
		}
	}
	void OnDestroy()
	{
		if(grabbed)
		{
			CursorControls widgetid = FindObjectOfType<CursorControls>();

			if(widgetid)
			{
				// If the widget is destroyed mid-grab, the cursor's ReleaseActionButton is called
				// on its behalf.
				widgetid.ReleaseActionButton();
			}
		}
	}
}

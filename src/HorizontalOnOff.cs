/*
 * Turns a grabbed widget into a two-state switch whose interpolator eases to 1 when on and 0 when
 * off, with a tagged sound at each change. Grab records the mouse position and, under VR, picks a
 * wand and its reference direction or position. Update then routes each frame to a handler chosen
 * by the cursor's input mode. Each handler compares a signed movement against a threshold and
 * flips only when the state would change, so a push held past the threshold flips once. Facing the
 * background reverses joystick, mouse and touch input.
 */
using UnityEngine;

/**
 * Meant for things like sliders, cranks, buttons. Could possibly be extended to keyboard keys?
 * Can be responsible for the grabbing object hierarchy.
 */
public class HorizontalOnOff : WidgetControlBase
{

	[SerializeField]
	private float animLerp = 0.1f;

	// these thresholds are different due to the difficulties of keyboard precision
	// these values might be capable of being made
	// independent of mouse input type, which is what I was trying for here
	[SerializeField]
	private float mouseThresh = 0;

	[SerializeField]
	private float startValue = 1;

	[SerializeField]
	private float stickMult = 1f;

	[SerializeField]
	private float touchMult = 1f;

	[SerializeField]
	private float vrWandMult = .01f;

	[SerializeField]
	private float vrWandThresh = 10f;

	[SerializeField]
	private float vrTactileMult = 1f;

	[SerializeField]
	private float vrTactileThresh = 1f;

	[SerializeField]
	private float thresh = 0.5f;

    // buttons only allow one pass per button push, so the mouse has to move enough to
    // do so, defined by this multiplier
    [SerializeField]
    private float mouseMult = 1.0f;

	[SerializeField]
	private GenericFacingControls watchedHead;
    
	[SerializeField]
	private string turnOnTag = "Switch on";

    [SerializeField]
	private string turnOffTag = "Switch off";

	[SerializeField]
	private bool flipDirectionOnInside = false;

	private CursorControls cursor;
	private Vector2 mouseStartPos;
	private bool grabbed = false;
	private bool isOn = false;
	private float touchScreenFactor;
	private GenericVrWandControls vrWandControls;
	private bool isTactileVrWand;
	private Vector3 vrWandPrevVal;
	private float vrWandAccumulated;
	private Vector3 lastPosition;
	private float prevy;

	void MsgGrabbedWidget(GameObject obj) {
		if (obj == widget.colliderObject) {
			Grab();
		}
	}

	void MsgReleasedWidget() {
		if (grabbed) {
			Release ();
		}
	}

    public override bool ConnectsToIca() {
        return true;
    }

	void Grab() {
		grabbed = true;

		// Turns pixel movement into a fraction of screen width: a 192-pixel drag on a 1920-wide
		// screen gives 0.1 before touchMult.
		touchScreenFactor = 1f/Screen.width;

		lastPosition = Input.mousePosition;
		prevy = lastPosition.y;

		if (!cursor) cursor = FindObjectOfType<CursorControls>();
		mouseStartPos = Input.mousePosition;

		if ( Gnog.Utility.GetVrEnabled() ) {
			GenericVrWandControls[] wands = FindObjectsOfType<GenericVrWandControls>();

			// The first wand, in FindObjectsOfType order, that either tracks this widget's
			// collider through TactileVrControls or has an active OVRTrackedRemote is taken.
			if ( 0 < wands.Length ) {
				foreach ( GenericVrWandControls wand in wands ) {
					OVRTrackedRemote ovr = wand.GetComponent<OVRTrackedRemote>();
					TactileVrControls tactile = wand.GetComponent<TactileVrControls>();

					if ( tactile && tactile.TrackedObject == widget.colliderObject ) {
						vrWandControls = wand;
						isTactileVrWand = true;
						break;
					} else if ( ovr && ovr.isActive ) {
						vrWandControls = wand;
						isTactileVrWand = false;
						break;
					}
				}
			}

			if ( !vrWandControls ) return;
            if ( cursor.Mode == CursorControls.InputMode.Pointer ) {
				// The wand's forward is flattened onto the horizontal plane by removing its
				// vertical component, so UpdatePointer measures only yaw.
				vrWandPrevVal = vrWandControls.transform.forward - Vector3.up*Vector3.Dot(vrWandControls.transform.forward, Vector3.up);
			} else {
				vrWandPrevVal = vrWandControls.transform.position;
			}
			vrWandAccumulated = 0;
		}
	}

	void Release() {
		grabbed = false;
		if (isTactileVrWand) vrWandControls = null;
	}

	void UpdateJoystick() {
		float mult = stickMult;

		if ( null != watchedHead && watchedHead.FacingBackground ) mult *= -1;

		float joystick = InControl.InputManager.ActiveDevice.LeftStickX.Value*mult;

		if ( !isOn && thresh < joystick ) {
			TurnOn();
		} else if ( isOn && -thresh > joystick ) {
			TurnOff();
		}
	}

	private void UpdateMouse() {
		// Mouse input reads vertical movement since the last call, not horizontal; prevy is seeded
		// in Grab and updated after every call.
		float mouseAmt = (Input.mousePosition.y - prevy) * mouseMult;
		if ( null != watchedHead && watchedHead.FacingBackground ) mouseAmt *= -1;

		if ( !isOn && mouseThresh < mouseAmt ) {
			TurnOn();
		} else if ( isOn && -mouseThresh > mouseAmt ) {
			TurnOff();
		}
		prevy = Input.mousePosition.y;
	}

	void UpdateTouch() {
		// lastPosition is refreshed by Update every frame, so this is one frame's horizontal
		// movement as a fraction of screen width, tested against mouseThresh.
		float touchAmt = touchMult * ( Input.mousePosition.x - lastPosition.x )*touchScreenFactor;
		if ( null != watchedHead && watchedHead.FacingBackground ) touchAmt *= -1;

		if ( !isOn && mouseThresh < touchAmt ) {
			TurnOn();
		} else if ( isOn && -mouseThresh > touchAmt ) {
			TurnOff();
		}
	}

	void UpdatePointer() {
		if ( !vrWandControls ) return;
		Vector3 curVrWandVal = vrWandControls.transform.forward - Vector3.up*Vector3.Dot(vrWandControls.transform.forward, Vector3.up);
		// Vector3.Angle is unsigned, so the Y of the cross product supplies the sense of the turn.
		// vrWandAccumulated is zeroed only in Grab, so it holds the total turn since grabbing.
		// With vrWandThresh 10, a 12-degree turn in the positive sense switches on.
		float diff = Vector3.Angle(vrWandPrevVal, curVrWandVal) * Mathf.Sign(Vector3.Cross(vrWandPrevVal, curVrWandVal).y);
		vrWandAccumulated += diff;

		if ( !isOn && vrWandThresh < vrWandAccumulated ) {
			TurnOn();
		} else if ( isOn && -vrWandThresh > vrWandAccumulated ) {
			TurnOff();
		}
		vrWandPrevVal = curVrWandVal;
	}

	void UpdateTactile() {
		if ( !vrWandControls ) return;
		Vector3 curVrWandVal = vrWandControls.transform.position;
		// The current X is compared with the position stored at Grab and the result is assigned
		// rather than added, so the value is the sideways displacement since grabbing.
		float diff = (curVrWandVal.x - vrWandPrevVal.x) * vrTactileMult;
		vrWandAccumulated = diff;

		if ( !isOn && vrTactileThresh < vrWandAccumulated ) {
			TurnOn();
		} else if ( isOn && -vrTactileThresh > vrWandAccumulated ) {
			TurnOff();
		}
	}

	void TurnOn() {
		isOn = true;
		interpolator.GoTo(new SmoothingData(1, animLerp), Smoothing.LowPass);
		SendMessage("MsgPlayOneSound", turnOnTag, SendMessageOptions.DontRequireReceiver);
	}

	void TurnOff() {
		isOn = false;
		interpolator.GoTo(new SmoothingData(0, animLerp), Smoothing.LowPass);
		SendMessage("MsgPlayOneSound", turnOffTag, SendMessageOptions.DontRequireReceiver);
	}

	void Awake() {
        widget = Gnog.Utility.GetComponentOnSelf<Widget>(this, true);
        if (null != animClip) ConnectToIca();
        // Only an exact 1 counts as on, so a startValue of 0.99 starts off.
        interpolator.Value = startValue;
        isOn = 1f == interpolator.Value;

		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
	}

	void Update() {
		if ( grabbed ) {
			switch (cursor.Mode) {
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
		}

		// This runs every frame, grabbed or not, so UpdateTouch always sees a single frame's
		// movement.
		lastPosition = Input.mousePosition;
	}
}

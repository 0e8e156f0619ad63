/*
 * While the widget's collider is grabbed, each frame adds the left stick's X value, scaled by
 * stickMult, to the value interpolator's target. Stick readings smaller in magnitude than
 * stickThresh are ignored. Grab and release arrive as messages whose forwarding Start sets up.
 * Every frame, grabbed or not, currentSpeed is steered toward the absolute per-frame change of
 * that value, so it reflects how fast the value is moving.
 */
using UnityEngine;

/**
 * Meant for things like sliders, cranks, buttons. Could possibly be extended to keyboard keys?
 * Can be responsible for the grabbing object hierarchy.
 */
public class HoldLeftRight : WidgetControlBase
{
	public float stickThresh = 0.1f;
	public float stickMult = 1.0f;
	public float stickLerp = 0.05f;

	public Interpolator currentSpeed;

	private bool grabbed = false;

	private float prevVal;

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
	}

	void UpdateGrabbed() {
		float joystick = InControl.InputManager.ActiveDevice.LeftStickX.Value;
		// This is a dead zone: with stickThresh 0.1, a reading of 0.05 adds nothing, while -0.3
		// adds -0.3 times stickMult.
		if ( stickThresh > Mathf.Abs(joystick) ) return;

		interpolator.GoTo(new SmoothingData(interpolator.Value + joystick*stickMult, stickLerp), Smoothing.LowPass);
	}

	void Release() {
		grabbed = false;
	}

	void Start () {
		if ( null == widget ) widget = Gnog.Utility.GetComponentOnSelf<Widget>(this, true);
		if ( null == interpolator ) {
			interpolator = gameObject.AddComponent<Interpolator>();
			interpolator.description = "Hold L/R value";
		}
		if (null == currentSpeed) {
			currentSpeed = gameObject.AddComponent<Interpolator>();
			currentSpeed.description = "Hold L/R speed";
		}
		ConnectToIca();

		prevVal = interpolator.Value;

		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
	}

	void Update() {
		if (grabbed) {
			UpdateGrabbed();
		}

		currentSpeed.GoTo(new SmoothingData(Mathf.Abs(interpolator.Value - prevVal), .5f), Smoothing.LowPass);
		prevVal = interpolator.Value;
	}
}

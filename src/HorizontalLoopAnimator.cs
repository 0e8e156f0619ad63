/*
 * Drives an unbounded horizontal value from the left stick while the widget's collider is grabbed.
 * realValue keeps the raw running sum and the interpolator only eases toward it, so the smoothed
 * value lags but no input is lost. The sum has no clamp, so repeated pushes keep growing or
 * shrinking it.
 */
using UnityEngine;

[RequireComponent(typeof(Interpolator))]
/**
 * Meant for things like sliders, cranks, buttons. Could possibly be extended to keyboard keys?
 * Can be responsible for the grabbing object hierarchy.
 */
public class HorizontalLoopAnimator : WidgetControlBase
{

    [SerializeField]
    private float moveLerp = 0.01f;

    [SerializeField]
    private float startValue = 0f;

    [SerializeField]
    private float stickMult = 0.5f;

	private bool grabbed = false;
	private float realValue;

	void MsgGrabbedWidget(GameObject obj) {
		if (obj == widget.colliderObject) {
			Grab();
		}
	}

	void MsgReleasedWidget() {
        Release();
	}

    public override bool ConnectsToIca() {
        return false;
    }

	void Grab() {
		grabbed = true;
	}

	void Release() {
		grabbed = false;
	}

	void Awake() {
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
	}

	void Start (){
		// Value is set directly so the interpolator starts at startValue rather than easing there
		// from an earlier value.
		interpolator.Value = realValue = startValue;
		interpolator.GoTo(new SmoothingData(startValue, 1.0f), Smoothing.LowPass);
	}

	void Update() {
		if (grabbed) {
			float joystick = InControl.InputManager.ActiveDevice.LeftStickX.Value*stickMult;
			realValue += joystick;

			interpolator.GoTo(new SmoothingData(realValue, moveLerp), Smoothing.LowPass);
		}
	}
}

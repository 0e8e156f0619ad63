/*
 * Scrolls a grabbed widget between 0 and 1 with the left stick and snaps it to 0 or 1 on release.
 * realValue holds the clamped raw position and lastSnap holds the end where the widget last
 * settled. Grab resumes from the interpolator's current value and blends in bumpClip when one is
 * set.
 */
using UnityEngine;

/**
 * Meant for things like sliders, cranks, buttons. Could possibly be extended to keyboard keys?
 * Can be responsible for the grabbing object hierarchy.
 */
public class HorizontalScrollOnOff : WidgetControlBase
{

    [SerializeField]
    private float moveLerp = 0.01f;

    [SerializeField]
    private float startValue = 1f;

    [SerializeField]
    private float stickMult = 1f;

    [SerializeField]
    private float onThresh = .95f;

    [SerializeField]
    private float onRewindLerp = 0.1f;

    [SerializeField]
    private float offThresh = .05f;

    [SerializeField]
    private float offRewindLerp = .1f;

    [SerializeField]
    private Transform affordancePt;

    [SerializeField]
    private AnimationClip bumpClip;

    private bool grabbed = false;
	private float realValue;
	private float lastSnap;

	void MsgGrabbedWidget(GameObject obj) {
		if (obj == widget.colliderObject) {
			Grab();
		}
	}

	void MsgReleasedWidget() {
        Release();
	}

    void Grab() {
        grabbed = true;
        realValue = interpolator.Value;

        if ( null != widget.animationCmp && null != bumpClip ) {
            widget.animationCmp.enabled = true;
            widget.animationCmp.Blend(bumpClip.name);
        }
    }

    void Release() {
        grabbed = false;
        // Snapping has hysteresis. From off, the value must pass onThresh to become on; from on,
        // it must drop below offThresh to become off; otherwise it rewinds to the previous end.
        // With the defaults, releasing at 0.9 from off rewinds to 0, and releasing at 0.96 snaps
        // to 1.
        if ( 0 == lastSnap ) {
            if ( realValue > onThresh ) lastSnap = 1;
        } else if ( 1 == lastSnap ) {
            if ( realValue < offThresh ) lastSnap = 0;
        }

        // The rewind speed is chosen by the end being moved to.
        interpolator.GoTo(new SmoothingData(lastSnap, (0 == lastSnap ? offRewindLerp : onRewindLerp)), Smoothing.LowPass);
    }


    public override bool ConnectsToIca() {
        return false;
    }
    void Awake() {
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
	}

	void Start (){
		interpolator.Value = realValue = lastSnap = startValue;
	}

	void Update() {
        if ( grabbed ) {
            float joystick = InControl.InputManager.ActiveDevice.LeftStickX.Value*stickMult;
            realValue = Mathf.Clamp( realValue + joystick, 0f, 1f );

            interpolator.GoTo(new SmoothingData(realValue, moveLerp), Smoothing.LowPass);
        }
	}
}

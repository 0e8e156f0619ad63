/*
 * Moves an interpolator between 0 and 1 with the left stick while the widget's collider is
 * grabbed, starting from startValue. Grab also starts animClip on the given Animation when both
 * are set. The interpolator has to be assigned in the inspector, because Start writes to it and
 * nothing here creates one.
 */
using UnityEngine;

/**
 * Meant for things like sliders, cranks, buttons. Could possibly be extended to keyboard keys?
 * Can be responsible for the grabbing object hierarchy.
 */
public class HorizontalSwitchAnimator : MonoBehaviour
{

	[SerializeField]
	private float moveLerp = 0.01f;

	[SerializeField]
	private float startValue = 1;

	[SerializeField]
	private float stickMult = 1f;

	[SerializeField]
    private Animation anim;

	[SerializeField]
    private AnimationClip animClip;

    [SerializeField]
    private Interpolator interpolator;

	Widget widget;
	private bool grabbed = false;
	private float realValue;

	void MsgGrabbedWidget(GameObject obj) {
		if (obj == widget.colliderObject) {
			Grab();
		}
	}

	void MsgReleasedWidget() {
		grabbed = false;
	}

	void Grab() {
		grabbed = true;

        if (null != anim && null != animClip) {
            anim.enabled = true;
            anim.Play(animClip.name);
        }
	}

	void Release() {
		grabbed = false;
	}

	void Start (){
		interpolator.Value = realValue = startValue;
		widget = Gnog.Utility.GetComponentOnSelf<Widget>(this, true);
	}

	void Update() {
		if (grabbed) {
			print("updating grab " + Time.time);
			float joystick = InControl.InputManager.ActiveDevice.LeftStickX.Value*stickMult;
			// Clamping the raw sum keeps it from running past either end, so reversing the stick
			// takes effect at once.
			realValue = Mathf.Clamp( realValue + joystick, 0f, 1f );

			interpolator.GoTo(new SmoothingData(realValue, moveLerp), Smoothing.LowPass);
		}
	}
}

/*
 * Turns the left stick's circular motion into a knob angle while the widget's collider is grabbed,
 * and every frame eases a transform's local rotation toward that angle. UpdateGrabbed adds the
 * signed angle between successive stick directions to totalAngle. It clamps the total when
 * startAngle < endAngle and passes it to the interpolator as a fraction of that range. Awake sets
 * up the widget, interpolator and animation links, and Start picks the rotating transform and the
 * initial pose. After release the rotation keeps easing toward the last target at releaseLerp.
 */
using UnityEngine;

/**
 * Meant for things like sliders, cranks, buttons. Could possibly be extended to keyboard keys?
 * Can be responsible for the grabbing object hierarchy.
 */
public class Knob : WidgetControlBase
{
	public Transform xfmRotating;
	public Vector3 v3RotAxis = Vector3.right;
	public Vector3 v3RefDir = Vector3.right;
	public Vector3 v3Xaxis = Vector3.right;
	public Vector3 v3Yaxis = Vector3.up;
	public float startAngle = 45;
	public float endAngle = 360;
	/// <summary>
	/// joystickThreshold is stored squared so the dead-zone test needs no square root.
	/// </summary>
	private float threshsq;

	[SerializeField]
	private float joystickThreshold = 0.9f;

	[SerializeField]
	private float interpLerp = 0.1f;

	[SerializeField]
	private float rotLerp = 0.1f;

	[SerializeField]
	private float releaseLerp = 0.01f;

	public string grabAudioTag = "grab";
	public AnimationClip[] connectedAnimations;
	public Animation[] connectedAnimationCmps;
	public float connectedAnimationsMult = 1;

	private bool grabbed = false;
	private bool startedReturn = false;
	private float currentLerp;
	private float timeWhenRelease;

	private Vector3 prevDir;
	private Vector3 startAngles;
	private Vector3 actualRotationAngles;
	private Vector3 targetAngle;
	private float totalAngle = 0f;
	private bool haveStartAngle = false;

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

	void ConnectAllToIca() {
	    for ( int i = 0; i < connectedAnimations.Length; ++i ) {
			Animation anim = null;
			// A null Animation entry falls back to the widget's own animation component. Both
			// arrays are indexed together, so connectedAnimationCmps needs at least as many
			// entries as connectedAnimations.
			if ( null == connectedAnimationCmps[i] ) {
				anim = widget.animationCmp;
			} else {
				anim = connectedAnimationCmps[i];
			}
			bool ownerShouldConnect = false;
			foreach ( InterpolatorControlledAnimation intAnim in anim.gameObject.GetComponents<InterpolatorControlledAnimation>() ) {
				if ( intAnim.interpolator == interpolator && intAnim.animClip == connectedAnimations[i] ) {
					ownerShouldConnect = true;
					break;
				}
			}
			// Skips just this entry once a matching component already exists.
			if ( ownerShouldConnect ) continue;
	        InterpolatorControlledAnimation connectIca = anim.gameObject.AddComponent<InterpolatorControlledAnimation>();
	        connectIca.animClip = connectedAnimations[i];
	        connectIca.interpolator = interpolator;
	    }
	}

	void Grab() {
		grabbed = true;
		startedReturn = false;
		currentLerp = rotLerp;

		SendMessage("MsgPlayOneSound", grabAudioTag, SendMessageOptions.DontRequireReceiver);
	}

	void Release() {
		grabbed = false;
		currentLerp = releaseLerp;
		haveStartAngle = false;
		timeWhenRelease = Time.time;
	}

	void UpdateGrabbed() {
		float horz = InControl.InputManager.ActiveDevice.LeftStickX.Value;
		float vert = InControl.InputManager.ActiveDevice.LeftStickY.Value;

		// Only deflections beyond joystickThreshold count. With the default of 0.9 the stick must
		// be near its rim, so its direction is well defined.
		if ( threshsq >=  horz*horz + vert*vert) return;

		Vector3 dir = horz*v3Xaxis + vert*v3Yaxis;

		// The first valid reading after a grab only seeds prevDir and gives a zero turn, so the
		// knob does not jump to where the stick points.
		if ( !haveStartAngle ) {
			haveStartAngle = true;
			prevDir = dir;
		}

		float angle = Vector3.Angle(prevDir, dir);
		// The Z of the cross product gives the sense of the turn, since the default stick axes lie
		// in the XY plane.
		if (0 < Vector3.Cross(prevDir, dir).z) angle *= -1;
		totalAngle += angle;

		if ( startAngle < endAngle ) {
			totalAngle = Mathf.Clamp(totalAngle, startAngle, endAngle);
		}

		targetAngle = totalAngle * v3RotAxis;

		// For example, with startAngle 45 and endAngle 360, a totalAngle of 202.5 gives 157.5/315
		// = 0.5.
		interpolator.GoTo(new SmoothingData(Mathf.Abs(totalAngle - startAngle)/(endAngle - startAngle), interpLerp), Smoothing.LowPass);

		prevDir = dir;
	}

	public float GetTotalAngle() {
		return totalAngle;
	}

	public void SetTotalAngle( float angle ) {
		totalAngle = angle;
		interpolator.GoTo(new SmoothingData(totalAngle/360f, 1f), Smoothing.LowPass);
		targetAngle = angle * v3RotAxis;
		actualRotationAngles = targetAngle;
	}

	void Awake() {
		if ( null == widget ) widget = Gnog.Utility.GetComponentOnSelf<Widget>(this, true);
		if ( null == interpolator ) {
			interpolator = gameObject.AddComponent<Interpolator>();
			interpolator.description = "Simple wheel";
			interpolator.Value = 0;
		}
		if (null != animClip) ConnectToIca();
		threshsq = joystickThreshold*joystickThreshold;
		ConnectAllToIca();

		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
	}
	void Start() {
		if ( null == xfmRotating ) xfmRotating = widget.colliderObject.transform;

		startAngles = actualRotationAngles = startAngle * v3RotAxis;
		if ( startAngle < endAngle ) {
			targetAngle = startAngle * v3RotAxis;
			xfmRotating.localRotation = Quaternion.Euler(startAngles);
		}
	}
	void Update() {
		if ( grabbed ) {
			UpdateGrabbed();
		}

		actualRotationAngles = Vector3.Lerp(actualRotationAngles, targetAngle, currentLerp);
		xfmRotating.localRotation = Quaternion.Euler(actualRotationAngles);

	}
}

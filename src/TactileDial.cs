using UnityEngine;
using System.Collections;

/// <summary>
/// A dial turned by rolling the grabbing wand around its pointing axis; the roll feeds a smoothed
/// speed that is added to the interpolator value each frame.
/// </summary>
public class TactileDial : WidgetControlBase {

	/// <summary>
	/// The clamp only applies when minResultVal &lt; maxResultVal; these defaults (1 above 0) leave
	/// the dial unbounded.
	/// </summary>
	[SerializeField] private float maxResultVal = 0f;
	[SerializeField] private float minResultVal = 1f;
    [SerializeField] private float vrMult = -0.01f;
    [SerializeField] private float maxFrameThreshold = 20;

    private Interpolator speedInterpolator;

	[SerializeField] private float wheelTopSpeed = 1f;
	[SerializeField] private float accelLerp = 0.5f;
	[SerializeField] private float decelLerp = 0.5f;

    // Simple way to slam the wheel when it hits the upper/lower bound. Without
    // this the wheel knocks back at normal speed, and feels weird.
    [SerializeField] private bool slamWheel;
    [SerializeField] private VibrationType slamVibrationType;
    private bool doneSlamVibration;

    public enum NormalisationOptions {
		// Normalise values so that we always get a value in the range [0 - 1).
		// X / 360, basically.
		NormaliseOnCircle = 0,
		// Normalise with the max value
		NormaliseOnMax = 1,
		// Returns a raw value from the interpolator which will just go from 0 to X.
		Raw = 2,
		// Figure things out in the unit circle, so it takes a world rotation 
		// and returns the values properly.
		NormaliseOnUnitCircle = 3
	}

    [SerializeField] private string grabAudioTag = "grab";
    [SerializeField] private bool normaliseValues;
    [SerializeField] private bool recheckGrabWhenEnabled = false;
    private CursorControls cursor;
    private bool grabbed = false;

    private bool wasClamped = false;

    float currFrameAngle = 0.0f;
    float prevNorm = 0.0f;

    private Vector3 fwdRef;
    private Vector3 prevUp;

	private GenericVrWandControls vrWandControls;
	private bool isTactileVrWand;

	void MsgControlsEnabled() {
        if(null == cursor) {
            cursor = FindObjectOfType<CursorControls>();
        }
    }

	void MsgGrabbedWidget(GameObject obj) {
        if(!enabled) {
            return;
        }

		if(obj == widget.colliderObject) {
			Grab();
		}
	}

    void MsgReleasedWidget() {
        if(!enabled) {
            return;
        }

        if(grabbed) {
            Release();
        }
    }

    public override bool ConnectsToIca() {
        return false;
    }

	void Grab() {
		grabbed = true;
		
		if(null == cursor) {
            cursor = FindObjectOfType<CursorControls>();
        }

        gameObject.SendMessage("MsgPlayOneSound", grabAudioTag, SendMessageOptions.DontRequireReceiver);

		GenericVrWandControls[] wands = FindObjectsOfType<GenericVrWandControls>();
		// In case we get some bugs (like in an older scene) or we just have the
		// default wand (Mouse/Keyboard or Gamepad), we can just test this and it
		// will work
		if(0 < wands.Length) {
			foreach(GenericVrWandControls iter in wands) {
				TactileVrControls tactWand = iter.GetComponent<TactileVrControls>();
				// The wand whose tracked object is this widget's collider is kept; the forward and
				// up read below need a wand to have been set.
				if(null != tactWand && tactWand.TrackedObject == widget.colliderObject) {
					vrWandControls = iter;
					isTactileVrWand = true;
					break;
				}
			}
		}

        // Get the angle between he world up of the wand and the planar quality of the local
        // up and hten work out where that angle's gone.
		if(null == vrWandControls) {
			return;
		}
		fwdRef = vrWandControls.transform.forward;
		prevUp = vrWandControls.transform.up;
    }

	void Release() {
		grabbed = false;
		if(isTactileVrWand) {
			vrWandControls = null;
		}

        // Release clears the input angle, so the speed decays to zero through the interpolator.
        currFrameAngle = 0.0f;
    }

	void UpdateGrabbed() {
		if(null == vrWandControls) {
			return;
		}
		
		Vector3 currUp = vrWandControls.transform.up;
        Vector3 planarUp = Vector3.ProjectOnPlane(currUp, fwdRef);

        // Angle between the previous and current up, both flattened onto the plane at right angles
        // to the forward captured at grab, so only roll counts.
        float angle = Vector3.Angle(prevUp, planarUp);
        angle *= vrMult;

        // Vector3.Angle has no sign; the cross product along the grab forward gives the turning direction.
        if(0.0f < Vector3.Dot(Vector3.Cross(prevUp, planarUp), fwdRef)) {
            angle *= -1.0f;
        }

        // A jump of maxFrameThreshold or more is dropped and the last good angle is kept.
        if(maxFrameThreshold > Mathf.Abs(angle)) {
			// Stop the dial from flipping around and freaking out when you
			// Disconnect the wand.
            currFrameAngle = angle;
        }

		prevUp = planarUp;
	}

    void UpdateInterpolator() {
        // Example: a 7.5 value per frame gives norm 0.5, which the speed interpolator eases
        // towards.
        float norm = currFrameAngle / 15.0f;

        // accelLerp applies while speeding up or holding speed, decelLerp while slowing down.
        if(Mathf.Abs(norm) >= Mathf.Abs(prevNorm)) {
            speedInterpolator.GoTo(new SmoothingData(norm, accelLerp, 0.0f), Smoothing.LowPass);
        } else {
            speedInterpolator.GoTo(new SmoothingData(norm, decelLerp, 0.0f), Smoothing.LowPass);
        }

        float magicNum = wheelTopSpeed;
        float currValue = interpolator.Value;
        currValue += (speedInterpolator.Value * magicNum);

		if(minResultVal < maxResultVal) {
			bool didClaimp = ((currValue < minResultVal) ||
				(currValue > maxResultVal));

			currValue = Mathf.Clamp(currValue, minResultVal, maxResultVal);

			// With slamWheel set, the vibration plays once per contact; doneSlamVibration is reset
			// when the value is strictly back inside the range.
			if(slamWheel && !doneSlamVibration && didClaimp && !wasClamped) {
				StartCoroutine(SlamWheel());
			}
		}

        if(slamWheel && (currValue > minResultVal) && (currValue < maxResultVal)) {
            doneSlamVibration = false;
        }

        if(normaliseValues) {
            if(1.0f < currValue) {
                // Wraps into [0, 1]: 1.25 becomes 0.25 and -0.25 becomes 0.75; exactly 1.0 is
                // kept.
                currValue -= (int)currValue;
            } else if(0 > currValue) {
                currValue = 1.0f - Mathf.Abs(currValue);
            }
        }
        
        interpolator.Value = currValue;
        prevNorm = norm;
    }

    IEnumerator SlamWheel() {
        doneSlamVibration = true;

        SingletonMonoBehaviour<Vibration>.Instance.PlayVibrationType(slamVibrationType);

        yield break;
    }

	// Standard MonoBehaviour stuff.
	void Awake() {
		if(null == widget) {
			widget = Gnog.Utility.GetComponentOnSelf<Widget>(this);
		}
		if(null == interpolator) {
			interpolator = gameObject.AddComponent<Interpolator>();
			interpolator.description = "Simple wheel";
			interpolator.Value = 0.0f;
		}

        speedInterpolator = gameObject.AddComponent<Interpolator>();
        speedInterpolator.description = "Simple wheel acceleration";

		if((null != animClip)) {
			ConnectToIca();
		}

        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtControlsEnabled);
	}

    void Start() {
        cursor = FindObjectOfType<CursorControls>();
    }

	void Update() {
        
        // Until a CursorControls is found the dial neither follows the wand nor coasts.
        if(null == cursor) {
            return;
        }

		if(grabbed) {
            UpdateGrabbed();
        }
        
        // Runs even when released, so the dial carries on turning on the leftover speed.
        UpdateInterpolator();
	}

    void OnEnable() {
        if(recheckGrabWhenEnabled) {
            CursorControls cursor = FindObjectOfType<CursorControls>();
            if(cursor) {
                if(cursor.GetActiveObject() == widget.colliderObject) {
                    Grab();
                }
            }
        }
    }

    void OnDestroy() {
        if(grabbed) {
            // A dial destroyed while held releases the action button, so the cursor does not stay
            // in a grab.
            CursorControls cursor = FindObjectOfType<CursorControls>();
            if(cursor) {
                cursor.ReleaseActionButton();
            }
        }
    }
}

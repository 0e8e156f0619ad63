/*
 * Turns a grabbable trackball using whichever input mode CursorControls reports, and publishes its
 * spin through x and y interpolators. Grab and release arrive as widget messages. Grab records the
 * starting input, which is the mouse position, the VR wand direction, or the wand rotation in
 * tactile mode. While the ball is grabbed, Update turns each frame's input change into target
 * velocities that the interpolators ease toward, and rotates the ball by them. On release both
 * velocities ease to zero so the ball coasts to a stop; with doSnapping, Update instead blends
 * toward a rotation rounded to snapIncrements steps.
 */
using UnityEngine;
using InControl;

public class TelescopeTrackball : MonoBehaviour
{
    public Interpolator xInterpolator;
    public Interpolator yInterpolator;
    [SerializeField] Interpolator movementInterpolator;
    [SerializeField] bool doSnapping;
    CursorControls cursor;
    Widget widget;
    Transform xfmTrackball;
    bool grabbed;
    [SerializeField] float xLerp = 0.05f, yLerp = 0.05f;
    [SerializeField] float releaseLerp = 0.1f;
    [SerializeField] float xmult = 1, ymult = 1;
    [SerializeField] float xMouseMult = 1, yMouseMult = 1;
    [SerializeField] float xTouchMult = 1, yTouchMult = 1;
    [SerializeField] float vrMult = 2;
    [SerializeField] int snapIncrements = 10;
    [SerializeField] float maxSnap = 1;
    Quaternion targetRotation;
    Quaternion startRotation;
    float touchScreenFactor;
    Vector3 lastPosition;
    GenericVrWandControls vrWandControls;
    bool isTactileVrWand;
    Vector3 lastVrDir;
    float prevx, prevy;

    void MsgGrabbedWidget(GameObject obj)
    {
        // The cursor is found lazily on a grab message; Grab and Update both read cursor.Mode.
        if (null == cursor)
        {
            cursor = FindObjectOfType<CursorControls>();
        }
        if (obj == widget.colliderObject)
        {
            Grab();
        }
    }

    void MsgReleasedWidget()
    {
        // The release message carries no object, so the grabbed flag is the only filter.
        if (grabbed) //make sure this was referring to me
        {
            Release();
        }
    }

    public bool IsGrabbed()
    {
        return grabbed;
    }

    void Grab()
    {
        grabbed = true;
        // This converts pixel deltas into fractions of screen width: on a 1000 px screen, a 20 px
        // drag counts as 0.02.
        touchScreenFactor = 1.0f / Screen.width;
        if (Gnog.Utility.GetVrEnabled())
        {
            GenericVrWandControls[] wandControls = FindObjectsOfType<GenericVrWandControls>();
            if (0 < wandControls.Length)
            {
                foreach (var wandControl in wandControls)
                {
                    OVRTrackedRemote oculusControl = wandControl.GetComponent<OVRTrackedRemote>();
                    TactileVrControls tactileControl = wandControl.GetComponent<TactileVrControls>();
                    // A tactile wand is chosen only if it tracks this ball's collider; otherwise
                    // the first active Oculus remote is used, and the search stops at the first
                    // match.
                    if (tactileControl && tactileControl.TrackedObject == widget.colliderObject)
                    {
                        vrWandControls = wandControl;
                        isTactileVrWand = true;
                        break;
                    }
                    if (oculusControl && oculusControl.isActive)
                    {
                        vrWandControls = wandControl;
                        isTactileVrWand = false;
                        break;
                    }
                }
            }
            if (null == vrWandControls)
            {
                // With no wand, grabbed is already true but no direction baseline is recorded.
                return;
            }
            lastVrDir = vrWandControls.transform.forward;
        }
        else
        {
            // prevx and prevy serve Discrete mode; lastPosition serves Touch mode.
            lastPosition = Input.mousePosition;
            prevx = lastPosition.x;
            prevy = lastPosition.y;
        }
        if (cursor.Mode == CursorControls.InputMode.Tactile)
        {
            // Storing both the ball's and the wand's rotation lets Update apply only the wand's
            // change since the grab.
            startRotation = xfmTrackball.rotation;
            targetRotation = vrWandControls.transform.rotation;
        }
    }

    void Release()
    {
        grabbed = false;
        if (isTactileVrWand)
        {
            vrWandControls = null;
        }
        if (doSnapping)
        {
            // For example, 10 increments give 36° steps, so an x angle of 50° rounds to 36°; z is
            // left as it is.
            Vector3 rot = xfmTrackball.localRotation.eulerAngles;
            var stepSize = 360.0f / snapIncrements;
            rot.x = Mathf.Round(rot.x / stepSize) * stepSize;
            rot.y = Mathf.Round(rot.y / stepSize) * stepSize;
            targetRotation = Quaternion.Euler(rot);
        }
        // Easing both velocities to zero makes the ball coast to a stop in Update.
        xInterpolator.GoTo(new SmoothingData(0, releaseLerp), Smoothing.LowPass);
        yInterpolator.GoTo(new SmoothingData(0, releaseLerp), Smoothing.LowPass);
    }

    void Start()
    {
        widget = Gnog.Utility.GetComponentOnSelf<Widget>(this, true);
        // The rotation is applied to the collider object's transform, not to this component's
        // object.
        xfmTrackball = widget.colliderObject.transform;
        // This lets snapping before any release hold the current orientation.
        targetRotation = xfmTrackball.localRotation;
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
    }

    void Update()
    {
        if (grabbed)
        {
            float xvel = 0, yvel = 0, uxvel = 0, uyvel = 0;
            switch (cursor.Mode)
            {
                case CursorControls.InputMode.Continuous:
                    // In Continuous mode the stick value sets a steady velocity for as long as it
                    // is held.
                    xvel = InputManager.ActiveDevice.LeftStickX.Value * xmult;
                    yvel = InputManager.ActiveDevice.LeftStickY.Value * ymult;
                    uxvel = xvel;
                    uyvel = yvel;
                    break;
                case CursorControls.InputMode.Discrete:
					float nextMx = Input.mousePosition.x;
					float nextMy = Input.mousePosition.y;
					// In Discrete mode this is the mouse movement in pixels since the previous
					// frame.
					xvel = (nextMx - prevx) * xMouseMult;
					yvel = (nextMy - prevy) * yMouseMult;
                    uxvel = xvel;
                    uyvel = yvel;
					prevx = nextMx;
					prevy = nextMy;					
                    break;
                case CursorControls.InputMode.Pointer:
                    if (null == vrWandControls)
                    {
                        break;
                    }
                    Vector3 vrDir = vrWandControls.transform.forward;
                    // In Pointer mode this is the change in the wand's forward direction since the
                    // last frame, with the y sign flipped and scaled by vrMult.
                    float vrx = (lastVrDir - vrDir).x;
                    float vry = -(lastVrDir - vrDir).y;
                    xvel = vrx * vrMult;
                    yvel = vry * vrMult;
                    uxvel = xvel;
                    uyvel = yvel;
                    lastVrDir = vrDir;
                    break;
                case CursorControls.InputMode.Tactile:
                    break;
                case CursorControls.InputMode.Touch:
                    // lastPosition is refreshed at the end of every Update, so this is the
                    // movement for one frame. Dividing by the factor makes uxvel the raw pixel
                    // count, such as 20 rather than 0.02.
                    xvel = ((Input.mousePosition.x - lastPosition.x) * xTouchMult) * touchScreenFactor;
                    yvel = ((Input.mousePosition.y - lastPosition.y) * yTouchMult) * touchScreenFactor;
                    uxvel = xvel / touchScreenFactor;
                    uyvel = yvel / touchScreenFactor;
                    break;
                default:
                    break;
            }
            if (cursor.Mode == CursorControls.InputMode.Tactile)
            {
                if (null != vrWandControls)
                {
                    // In tactile mode the wand's rotation relative to its grab rotation is applied
                    // on top of the ball's grab rotation, and the interpolators are left
                    // unchanged.
                    Quaternion relativeRotation = vrWandControls.transform.rotation * Quaternion.Inverse(targetRotation);
                    xfmTrackball.rotation = relativeRotation * startRotation;
                }
            }
            else
            {
                xInterpolator.GoTo(new SmoothingData(xvel, xLerp), Smoothing.LowPass);
                yInterpolator.GoTo(new SmoothingData(yvel, yLerp), Smoothing.LowPass);
                // The target is the current value plus both unscaled deltas, so
                // movementInterpolator accumulates total motion.
                movementInterpolator.GoTo(new SmoothingData(movementInterpolator.Value + uxvel + uyvel, 0.9f), Smoothing.LowPass);
                // The y value turns the ball about world X and the x value about world Y, so
                // horizontal input spins it about the vertical axis.
                xfmTrackball.Rotate(yInterpolator.Value, xInterpolator.Value, 0, Space.World);
            }
        }
        else if (doSnapping)
        {
            // maxSnap is the fraction moved toward the target each frame; a value of 1 jumps there
            // at once.
            xfmTrackball.localRotation = Quaternion.Lerp(xfmTrackball.localRotation, targetRotation, maxSnap);
        }
        else
        {
            // The ball keeps turning by the decaying interpolator values, so it coasts after
            // release.
            xfmTrackball.Rotate(yInterpolator.Value, xInterpolator.Value, 0, Space.World);
        }
        // lastPosition is updated every frame, whether or not the ball is grabbed.
        lastPosition = Input.mousePosition;
    }
}

/*
 * Moves a value one index at a time through the steps array, driven by whatever input mode the
 * cursor reports while the widget is grabbed. Each input path turns motion into up or down
 * decisions. The stick uses a latch and a deadband. Mouse and touch sum their travel past a
 * threshold. The VR pointer and tactile wand count buckets of angle or height away from where the
 * grab began. All of these call FireStep, which keeps the index in range and animates the
 * interpolator toward steps[index]. Start sets the first index and value, and grab, release and
 * reset arrive as messages.
 */
using UnityEngine;
using UnityEngine.Assertions;
using InControl;

public class VerticalSteps : WidgetControlBase
{
    // spec'd
    public float[] steps;

    public int startStep = 0;
    /// <summary>
    /// stickThresh is the deadband: a stick step needs |y| above it, and the latch only clears
    /// below it.
    /// </summary>
    public float stickMult = 1f, stickThresh = 0.05f;
    private float mouseMult = 1;
    /// <summary>
    /// Compared against mouse travel in pixels times mouseMult, summed in one direction.
    /// </summary>
    public float mouseThresh = 10;
    /// <summary>
    /// Compared against touch travel in pixels, summed in one direction.
    /// </summary>
    public float touchThresh = 240;
    [SerializeField]
    private float vrWandAngle = 20;
    [SerializeField]
    private float vrTactileDelta = 0.2f;

    /// <summary>
    /// Applied to mouseMult once in Start, only on standalone builds that have eye gaze enabled.
    /// </summary>
    [SerializeField]
    private float eyeGazeExtraMouseMult = 1;

    /// <summary>
    /// Positive: "up" input raises the index. Zero or negative: the directions are swapped.
    /// </summary>
    public int upIncr = 1;
    [SerializeField]
    private bool useAnimCurve = false;
    [SerializeField]
    private float animDuration;
    [SerializeField]
    private AnimationCurve animCurve;
    public float animLerp = 0.05f;

    public GenericFacingControls watchedHead;
    public bool flipDirectionOnInside;

    private CursorControls cursor;

    // state.
    private bool grabbed;
    private Transform xfmVrWand;
    private bool isTactileVrWand;
    private int currentStep;
    /// <summary>
    /// FireStep sets this on every call, but only UpdateJoystick reads and clears it.
    /// </summary>
    private bool fired;
    private float touchScreenFactor;
    private Vector3 startVector;
    /// <summary>
    /// Bucket count already acted on, measured from startVector. It moves at most one per frame, so
    /// a big jump fires over several frames.
    /// </summary>
    private int currBucket;
    private float accumulatedDeltaY;
    /// <summary>
    /// The previous frame's scaled delta (not a position), used to detect a change in direction.
    /// </summary>
    private float previousY;
    private float prevY;


    // UnityEvent functions ===================================================

    private void MsgGrabbedWidget( GameObject obj )
    {
        if (obj == widget.colliderObject) Grab();
    }

    private void MsgReleasedWidget()
    {
        if (grabbed) Release();
    }

    private void MsgResetWidget()
    {
        currentStep = startStep;
        // Reset returns to startStep with the same animation choice that FireStep uses.
        if ( useAnimCurve )   interpolator.GoToCurve ( steps[currentStep], animDuration, animCurve );
            else              interpolator.GoTo      ( new SmoothingData( steps[currentStep], animLerp ), Smoothing.LowPass );
    }


    // public functions =======================================================

    public override bool ConnectsToIca()
    {
        return true;
    }


    // private functions ======================================================

    private void Grab()
    {
        grabbed = true;

        // Touch travel is measured in pixels.
        touchScreenFactor = 1.0f;

        // play sound
        gameObject.SendMessage("MsgPlayOneSound", "grab", SendMessageOptions.DontRequireReceiver);

        accumulatedDeltaY = 0.0f;
        previousY = 0;
        // Re-basing prevY makes the first mouse frame measure only movement made after the grab.
        prevY = Input.mousePosition.y;

        if ( !cursor ) cursor = FindObjectOfType<CursorControls>();

        if (Gnog.Utility.GetVrEnabled())
        {
            // A wand found earlier is reused. Only a tactile wand is cleared on release.
            if (null == xfmVrWand)
            {
                var wandArray = FindObjectsOfType<GenericVrWandControls>();
                Debug.AssertFormat(0 < wandArray.Length, this, "No GenericVrWandControls on {0}!", name);
                if (0 < wandArray.Length)
                {
                    foreach (var wand in wandArray)
                    {
                        var ortr = wand.GetComponent<OVRTrackedRemote>();
                        var tvc = wand.GetComponent<TactileVrControls>();
                        if (tvc && tvc.TrackedObject == widget.colliderObject)
                        {
                            xfmVrWand = tvc.transform;
                            isTactileVrWand = true;
                            break;
                        }
                        else if ( ortr && ortr.isActive )
                        {
                            xfmVrWand = wand.transform;
                            isTactileVrWand = false;
                            break;
                        }
                    }
                }
                else
                {
                    // If no VR wands exist at all, the PS4 controller model's transform stands in
                    // as the wand.
                    var ps4 = FindObjectOfType<Ps4ControllerModel>();
                    Debug.AssertFormat(null != ps4, this, "PS4 Controller component couldn't be found on {0}!  Add one!", transform);
                    if (null != ps4)
                    {
                        xfmVrWand = ps4.transform;
                    }
                }
            }

            Debug.AssertFormat(null != xfmVrWand, this, "Didn't find a wand to grab the vertical pump.");
            if (null != xfmVrWand)
            {
                // Pointer mode measures swing from the starting forward direction, and other modes
                // measure height from the starting position. Both restart counting from bucket 0.
                if (cursor.Mode == CursorControls.InputMode.Pointer)
                {
                    startVector = xfmVrWand.forward;
                    currBucket = 0;
                }
                else
                {
                    startVector = xfmVrWand.position;
                    currBucket = 0;
                }
            }
        }
    }

    private void Release()
    {
        grabbed = false;

        if (isTactileVrWand) xfmVrWand = null; // new wand will be found next grab

        // stop sound - play sound if on and volume > zero
        gameObject.SendMessage("MsgPlayOneSound", "release", SendMessageOptions.DontRequireReceiver);

        accumulatedDeltaY = 0.0f;
    }

    private void UpdateGrabbed() // Value changes while mouse is in motion
    {
        switch (cursor.Mode)
        {
            case CursorControls.InputMode.Continuous:
                UpdateJoystick();
                break;

            case CursorControls.InputMode.Discrete:
                UpdateMouse(mouseThresh);
                break;

            case CursorControls.InputMode.Pointer:
                UpdateWand();
                break;

            case CursorControls.InputMode.Tactile:
                UpdateTactile();
                break;

            case CursorControls.InputMode.Touch:
                UpdateTouch(touchThresh);
                break;

            case CursorControls.InputMode.Unknown:
                break;
        }
    }

    private void UpdateJoystick()
    {
        float a = InputManager.ActiveDevice.LeftStickY.Value;

        // Holding the stick gives exactly one step. For example, with stickThresh 0.05, a stick at
        // 0.8 fires once and stays latched until |y| drops under 0.05.
        if (fired)
        { // latched a value, don't do anything else.
            if (stickThresh > Mathf.Abs(a))
            {
                fired = false; // unlatch when in deadband.
            }
        }
        else if (stickThresh < a)
        {
            FireStep(true);
        }
        else if (-stickThresh > a)
        {
            FireStep(false);
        }
    }

    private void UpdateWand()
    {
        if (null == xfmVrWand) return;
        var currDir = xfmVrWand.forward;
        // Removes the up component from forward, and the angle from the starting forward is then
        // signed by the cross product's x.
        var flat = currDir - currDir * Vector3.Dot(currDir, Vector3.up);
        float angle = -1 * Vector3.Angle(startVector, flat) * Mathf.Sign(Vector3.Cross(startVector, flat).x);

        // The cast truncates toward zero. With 20 degrees per bucket, 45 gives bucket 2 and -19
        // gives bucket 0.
        int curr = (int)(angle / vrWandAngle);
        if (curr < currBucket)
        {
            --currBucket;
            FireStep(false);
        }
        else if (curr > currBucket)
        {
            ++currBucket;
            FireStep(true);
        }
    }

    private void UpdateTactile()
    {
        if (null == xfmVrWand) return;
        var pos = xfmVrWand.position;
        float delta = pos.y - startVector.y;

        // For example, with vrTactileDelta 0.2, raising the wand 0.45 above the start gives bucket
        // 2, reached over two frames.
        int curr = (int)(delta / vrTactileDelta);
        if (curr < currBucket)
        {
            --currBucket;
            FireStep(false);
        }
        else if (curr > currBucket)
        {
            ++currBucket;
            FireStep(true);
        }
    }

    private void UpdateMouse(float threshold)
    {
        float mouseY = Input.mousePosition.y;
        float diff = mouseY - prevY;
        float delta = diff * mouseMult;

        // previousY holds last frame's delta, so reversing direction throws away any travel built
        // up so far.
        if (previousY < 0 && delta > 0 || previousY > 0 && delta < 0) // change directions, reset the accumulation.
        {
            accumulatedDeltaY = 0.0f;
        }

        accumulatedDeltaY += delta;

        previousY = delta;

        // With threshold 10, up moves of 4, 4, 4 px sum to 12, fire one step, and drop the extra
        // 2.
        if (accumulatedDeltaY > threshold)
        {
            FireStep(true);
            accumulatedDeltaY = 0.0f;
            previousY = 0;
        }
        else if (accumulatedDeltaY < -threshold)
        {
            FireStep(false);
            accumulatedDeltaY = 0.0f;
            previousY = 0;
        }
        prevY = mouseY;
    }

    private void UpdateTouch(float threshold)
    {
        if (Input.touchCount < 1) return;
        // The first frame of a touch is skipped, so only later movement counts.
        if (Input.touches[0].phase == TouchPhase.Began) return;

        // deltaPosition is this frame's finger movement, in pixels.
        float delta = Input.touches[0].deltaPosition.y * touchScreenFactor;
        if (previousY < 0 && delta > 0 || previousY > 0 && delta < 0) // change directions, reset the accumulation.
        {
            accumulatedDeltaY = 0.0f;
        }

        accumulatedDeltaY += delta;

        previousY = delta;

        if (accumulatedDeltaY > threshold)
        {
            FireStep(true);
            accumulatedDeltaY = 0.0f;
            previousY = 0;
        }
        else if (accumulatedDeltaY < -threshold)
        {
            FireStep(false);
            accumulatedDeltaY = 0.0f;
            previousY = 0;
        }
    }

    private void FireStep(bool up)
    {
        fired = true;

        bool stepped = false;
        if (up)
        {
            if (0 < upIncr)
            {
                // Steps are never taken past either end. For example, with 3 steps, index 2 and
                // upIncr 1, an up input changes nothing.
                if (steps.Length > currentStep + 1)
                {
                    ++currentStep;
                    stepped = true;
                }
            }
            else
            {
                if (0 <= currentStep - 1)
                {
                    --currentStep;
                    stepped = true;
                }
            }
        }
        else
        {
            if (0 < upIncr)
            {
                if (0 <= currentStep - 1)
                {
                    --currentStep;
                    stepped = true;
                }
            }
            else
            {
                if (steps.Length > currentStep + 1)
                {
                    ++currentStep;
                    stepped = true;
                }
            }
        }

        // Animation only starts when the index actually moved, so pushing against an end does
        // nothing.
        if (stepped)
        {
            if (useAnimCurve) interpolator.GoToCurve ( steps[currentStep], animDuration, animCurve );
                else          interpolator.GoTo      ( new SmoothingData( steps[currentStep], animLerp ), Smoothing.LowPass );
        }
    }

    private void Awake()
    {
        // sendmessages needed for two-finger stuff
        Gnog.Utility.AddSendMessageComponent( gameObject, Events.EvtGrabbedWidget );
        Gnog.Utility.AddSendMessageComponent( gameObject, Events.EvtReleasedWidget );
    }

    private void Start()
    {
        if (null == widget) widget = Gnog.Utility.GetComponentOnSelf<Widget>(this);

        // If no interpolator is assigned, one is added to this object.
        if (null == interpolator)
        {
            interpolator = gameObject.AddComponent<Interpolator>();
            interpolator.name = name + " simple up down";
        }

        if (Gnog.Utility.IsStandalone())
        {
            var smm = FindObjectOfType<StandaloneMeta>();
            if (smm && smm.EyeGazeEnabled)
            {
                mouseMult *= eyeGazeExtraMouseMult;
            }
        }

        ConnectToIca();

        currentStep = startStep;
        // Setting Value snaps to the start step, and GoToCurve then holds that same target,
        // whether or not useAnimCurve is set.
        interpolator.Value = steps[currentStep];
        interpolator.GoToCurve(steps[currentStep], animDuration, animCurve);
    }

    private void Update()
    {
        // Input is only read while grabbed, and the baselines for that input are set in Grab.
        if (grabbed)
        {
            UpdateGrabbed();
        }
    }
}

/*
 * Turns vertical motion from a stick, mouse, touch, VR pointer or tactile wand into a 0..1 pump
 * value held by the base class interpolator. It pushes a pump event when that value rises past one
 * threshold, and re-arms only after the value falls back under a lower one. Grab and Release run
 * on widget messages: Grab records the input baselines and picks a VR wand, and Release eases the
 * value to 0. Update works out a per-frame delta from the cursor mode, then applies it only while
 * grabbed. Awake must bind the widget and seed the interpolator before any grab.
 */
using UnityEngine;
using InControl;

public class VerticalPumpController : WidgetControlBase
{
    private bool grabbed;
    private bool pumped;

    /// <summary>
    /// Mouse or touch travel summed since the last grab. Grab resets it, and in those modes the
    /// running sum, not the frame's own change, becomes the delta.
    /// </summary>
    private float totalMouse;
    private CursorControls cursor;
    private bool usingMouse;
    /// <summary>
    /// Set to 1/Screen.height in Grab, so touch travel is measured in screen heights. For example,
    /// a 108 px drag on a 1080 px screen with touchMult 1 adds 0.1.
    /// </summary>
    private float touchScreenFactor;
    private Vector3 prevMousePos;

    private GenericVrWandControls vrWandControls;
    private bool isTactileVrWand;
    /// <summary>
    /// Holds the wand's forward direction in Pointer mode and the wand's position in every other VR
    /// mode.
    /// </summary>
    private Vector3 lastVrDir;

    /// <summary>
    /// Last mouse y seen in Discrete mode. It is re-based in Grab so the first frame only measures
    /// movement made after grabbing.
    /// </summary>
    private float prevy;

    // General
    [SerializeField]
    private float startValue = 1;

    // Per-input-control multipliers:
    [SerializeField]
    private float stickMult = 1;
    [SerializeField]
    private float mouseMult = 1;
    [SerializeField]
    private float touchMult = 1;
    [SerializeField]
    private float vrMult = 1;
    [SerializeField]
    private float tactileMult = 1;

    // Smoothing/interpolation speeds:
    [SerializeField]
    private float switchLerp = 0.1f;
    [SerializeField]
    private float releaseLerp = 0.1f;

    // Thresholds for firing forces:
    [SerializeField]
    private float pumpThresh = 0.9f;
    /// <summary>
    /// Together with pumpThresh this gives hysteresis: one pump fires above pumpThresh, and the
    /// next can only fire after the value drops below restThresh.
    /// </summary>
    [SerializeField]
    private float restThresh = 0.1f;

    public bool Grabbed
    {
        get
        {
            return grabbed;
        }

        private set
        {
            grabbed = value;
        }
    }

    private void MsgGrabbedWidget(GameObject obj)
    {
        // Only a grab of this widget's own collider object counts.
        if (obj == widget.colliderObject) Grab();
    }

    private void MsgReleasedWidget()
    {
        if (Grabbed) Release();
    }

    public override bool ConnectsToIca()
    {
        return true;
    }

    private void Grab()
    {
        Grabbed = true;

        totalMouse = 0;
        touchScreenFactor = 1.0f / Screen.height;

        prevMousePos = Input.mousePosition;
        prevy = prevMousePos.y;

        if (null == cursor) cursor = FindObjectOfType<CursorControls>();
        // Mouse and touch set usingMouse. Update then follows downward moves and lets the value
        // rest instead of drifting back to 0.
        if (null != cursor) usingMouse = (cursor.ControlType == ControlType.Mouse || cursor.ControlType == ControlType.Touch);

        // In VR, the first wand whose TactileVrControls tracks this widget's collider wins.
        // Failing that, the first active tracked remote is used.
        if (Gnog.Utility.GetVrEnabled())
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
                        vrWandControls = wand;
                        isTactileVrWand = true;
                        break;
                    }
                    else if (ortr && ortr.isActive)
                    {
                        vrWandControls = wand;
                        isTactileVrWand = false;
                        break;
                    }
                }
            }

            Debug.AssertFormat(null != vrWandControls, this, "Didn't find a wand to grab the vertical pump.");
            if (null == cursor || null == vrWandControls) return;
            // Pointer mode compares forward directions. Other modes compare positions and are
            // treated like a mouse, so lowering the wand also lowers the value.
            if (cursor.Mode == CursorControls.InputMode.Pointer)
            {
                lastVrDir = vrWandControls.transform.forward;
            }
            else
            {
                lastVrDir = vrWandControls.transform.position;
                usingMouse = true; //act like vr mouse cursor
            }
        }
    }

    private void Release()
    {
        Grabbed = false;

        if (isTactileVrWand) vrWandControls = null; // new wand will be found next grab

        // On release the value always eases toward 0, which also lets the pump re-arm through the
        // check at the end of Update.
        interpolator.GoTo(new SmoothingData(0, releaseLerp), Smoothing.LowPass);
    }

    private void Pump()
    {
        pumped = true;
        // The event name is the enum's string, and the pumping game object is the sole argument.
        EventManager.Push(Events.EvtPump1.ToString(), new System.Object[] { gameObject });
    }

    private void Unpump()
    {
        pumped = false;
    }

    private void Awake()
    {
        if (null == widget) widget = Gnog.Utility.GetComponentOnSelf<Widget>(this);
        // Seeded before ConnectToIca so the linked animation starts at startValue.
        interpolator.Value = startValue;

        ConnectToIca();
        // These components relay grab and release events as the Msg* messages above.
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
    }

    private void Update()
    {
        float delta = 0;

        // The delta is computed even while not grabbed, so the mouse and wand baselines keep
        // following the input.
        if (cursor)
        {
            switch (cursor.Mode)
            {
                case CursorControls.InputMode.Continuous:
                    // The stick is negated: pushing it down by 0.5 gives delta 0.5 (times
                    // stickMult) every frame, which raises the value.
                    delta = -InputManager.ActiveDevice.LeftStickY.Value * stickMult;
                    break;

                case CursorControls.InputMode.Discrete:
                    {
                        float mpos = Input.mousePosition.y;
                        float diff = mpos - prevy;

                        if ((0 < Mathf.Abs(diff)))
                        {
                            totalMouse += diff * mouseMult;

                            // Because the delta is the running total, steady motion speeds up.
                            // With mouseMult 1, moves of 3 then 2 px give deltas of 3 then 5.
                            delta = totalMouse;
                        }

                        prevy = mpos;
                    }
                    break;

                case CursorControls.InputMode.Touch:
                    {
                        var mousePos = Input.mousePosition;
                        if (0 < Mathf.Abs(mousePos.y - prevMousePos.y))
                        {
                            totalMouse += (mousePos.y - prevMousePos.y) * touchMult * touchScreenFactor;

                            delta = totalMouse;
                        }

                        prevMousePos = Input.mousePosition;
                    }
                    break;

                case CursorControls.InputMode.Pointer:
                    {
                        if (null == vrWandControls) break;
                        var newVrDir = vrWandControls.transform.forward;
                        // Equals the new forward's y minus the old one's, so tilting the wand
                        // upward yields a positive delta.
                        float y = -(lastVrDir - newVrDir).y; //OVR correction = angular displacement
                        delta = y * vrMult;
                        lastVrDir = newVrDir;
                    }
                    break;

                case CursorControls.InputMode.Tactile:
                    {
                        if (null == vrWandControls) break;
                        var newVrPos = vrWandControls.transform.position;
                        // The wand's height change since the last frame, in world units.
                        float y = (newVrPos - lastVrDir).y;
                        delta = y * tactileMult;
                        lastVrDir = newVrPos;
                    }
                    break;
            }
        }

        if (Grabbed)
        {
            // Positive deltas always push the target up and can pump. Negative ones are followed
            // only with mouse-like input. A still stick or pointer lets the value sink to 0.
            float newValue = interpolator.Value + delta;
            newValue = Mathf.Clamp(newValue, 0, 1);
            if (0 < delta)
            {
                interpolator.GoTo(new SmoothingData(newValue, switchLerp), Smoothing.LowPass);

                // This tests the smoothed current value, not newValue, so the pump fires a few
                // frames after the target crosses the threshold.
                if (!pumped && pumpThresh < interpolator.Value) Pump();
            }
            else if (0 > delta)
            {
                if (usingMouse) interpolator.GoTo(new SmoothingData(newValue, switchLerp), Smoothing.LowPass);
            }
            else if (!usingMouse) // delta == 0
            {
                interpolator.GoTo(new SmoothingData(0, releaseLerp), Smoothing.LowPass);
            }
        }

        // This runs even when not grabbed, so the ease to 0 after release re-arms the pump once
        // the value passes restThresh.
        if (pumped && 0 >= delta && restThresh > interpolator.Value) Unpump();
    }
}

/*
 * While grabbed, measures how far the left stick moved since the last frame and eases an
 * interpolator to 1 while that step exceeds the threshold and to 0 when it falls below or the
 * widget is released. The threshold is squared once in Awake and compared with squared distances,
 * so no square root is taken.
 */
using UnityEngine;

public class WatchWidgetJoystickIsChanging : WidgetControlBase
{
    bool grabbed;
    /// <summary>
    /// Threshold for joystick change.
    /// </summary>
    public float threshold = 0.1f;
    /// <summary>
    /// Non-zero means `on`.
    /// </summary>
    bool isMoving;
    public float onLerp = 0.5f;
    public float offLerp = 0.5f;
    private Vector2 prevVec;
    private float threshSq;

    //
    // Message receivers for widget control events.
    //
    void MsgGrabbedWidget(GameObject obj)
    {
        if (obj == widget.colliderObject)
        {
            Grab();
        }
    }

    void MsgReleasedWidget()
    {
        if (grabbed)
        {
            Release();
        }
    }

    public override bool ConnectsToIca()
    {
        return false;
    }

    //
    // Transition functions.
    //
    void Grab()
    {
        grabbed = true;
        // Starting from zero means the first grabbed frame measures from center, so a stick
        // already deflected on grab reads as movement.
        prevVec = Vector2.zero;
    }

    void Release()
    {
        grabbed = false;
        // Releasing while moving forces the value back to 0.
        if (isMoving)
        {
            SwitchOff();
        }
    }

    //
    // Sub-state update functions.
    //
    void UpdateGrabbed()
    {
        Vector2 curVec = new Vector2(
            InControl.InputManager.ActiveDevice.LeftStickX.Value,
            InControl.InputManager.ActiveDevice.LeftStickY.Value);

        if (isMoving)
        {
            // With threshold 0.1, threshSq is 0.01. A move from (0,0) to (0.08,0.08) gives 0.0128,
            // which turns on. A next frame at the same spot gives 0, which turns off.
            if (threshSq > (curVec - prevVec).sqrMagnitude)
            {
                SwitchOff();
            }
        }
        else
        {
            if (threshSq < (curVec - prevVec).sqrMagnitude)
            {
                SwitchOn();
            }
        }

        // Updated every frame, so this measures per-frame movement rather than displacement since
        // the grab.
        prevVec = curVec;
    }

    void SwitchOn()
    {
        isMoving = true;
        interpolator.GoTo(new SmoothingData(1f, onLerp, 0f), Smoothing.LowPass);
    }

    void SwitchOff()
    {
        isMoving = false;
        interpolator.GoTo(new SmoothingData(0f, offLerp, 0f), Smoothing.LowPass);
    }

    //
    // Unity callbacks/overrides.
    //
    void Awake()
    {
        if (null == widget)
        {
            widget = Gnog.Utility.GetComponentOnSelf<Widget>(this, true);
        }

        if (null == interpolator)
        {
            interpolator = gameObject.AddComponent<Interpolator>();
            interpolator.description = "Watch widget joystick is moving";
        }

        // Computed only here, so changing threshold after Awake has no effect.
        threshSq = threshold * threshold;

        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
    }

    void Update()
    {
        if (grabbed)
        {
            UpdateGrabbed();
        }
    }
}

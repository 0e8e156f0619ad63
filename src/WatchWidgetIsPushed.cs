/*
 * While this widget is grabbed, reads the active device's left stick each frame and eases an
 * interpolator to 1 when the stick leaves a dead zone and back to 0 when it returns or the widget
 * is released. Awake sets up the widget, the interpolator and the grab and release event senders
 * that feed the message handlers.
 */
using UnityEngine;

public class WatchWidgetIsPushed : WidgetControlBase
{
    bool grabbed;
    /// <summary>
    /// Threshold for joystick activation.
    /// </summary>
    public float threshold = 0.05f;
    /// <summary>
    /// Non-zero means `on`.
    /// </summary>
    bool isPushed;
    public float onLerp = 0.5f;
    public float offLerp = 0.5f;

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
        // Grabbing alone does not move the interpolator; only stick input read in Update does.
        grabbed = true;
    }

    void Release()
    {
        grabbed = false;
        // Forces the value back to 0 so it does not stay on after letting go while the stick is
        // deflected.
        if (isPushed)
        {
            SwitchOff();
        }
    }

    //
    // Sub-state update functions.
    //
    void UpdateGrabbed()
    {
        float x = InControl.InputManager.ActiveDevice.LeftStickX.Value;
        float z = InControl.InputManager.ActiveDevice.LeftStickY.Value;
        if (isPushed)
        {
            // Off needs both axes inside the threshold, on needs either outside. With 0.05, x =
            // 0.3 turns on, and x = 0.04 with z = 0.02 turns off. At exactly 0.05 neither test
            // passes, so the state holds.
            if (threshold > Mathf.Abs(x) && threshold > Mathf.Abs(z))
            {
                SwitchOff();
            }
        }
        else if (threshold < Mathf.Abs(x) || threshold < Mathf.Abs(z))
        {
            SwitchOn();
        }
    }

    void SwitchOn()
    {
        isPushed = true;
        interpolator.GoTo(new SmoothingData(1f, onLerp, 0f), Smoothing.LowPass);
    }

    void SwitchOff()
    {
        isPushed = false;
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
            interpolator.description = "Watch widget is pushed";
        }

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

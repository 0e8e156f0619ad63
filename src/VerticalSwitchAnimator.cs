/*
 * While grabbed, moves a 0..1 interpolator value by the stick's Y each frame, with low-pass
 * smoothing. A grab only counts when it names affordanceObj. The animation is connected only when
 * an animClip is set, and Start seeds the value from startValue.
 */
using UnityEngine;
using InControl;
using Gnog;
using Gnog.Debug;

public class VerticalSwitchAnimator : WidgetControlBase
{
    [SerializeField]
    private GameObject affordanceObj;

    private bool grabbed;

    [SerializeField]
    private float animLerp = 0.1f;
    [SerializeField]
    private float startValue = 1;
    [SerializeField]
    private float stickMult = 1;

    private void MsgGrabbedWidget(GameObject obj)
    {
        // This matches affordanceObj, not the widget's collider object as the other controls do.
        if (obj == affordanceObj) Grab();
    }

    private void MsgReleasedWidget()
    {
        if (grabbed) Release();
    }

    public override bool ConnectsToIca()
    {
        return true;
    }

    private void Grab()
    {
        grabbed = true;
    }

    private void Release()
    {
        grabbed = false;
    }

    private void Awake()
    {
        if (null == widget) widget = Gnog.Utility.GetComponentOnSelf<Widget>(this);

        if (null != animClip) ConnectToIca();

        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
    }

    private void Start()
    {
        interpolator.Value = startValue;
    }

    private void Update()
    {
        if (grabbed)
        {
            // The target is the current value plus stick times stickMult, so holding the stick
            // keeps moving it. For example, 0.5 with stick 0.3 gives 0.8, and the result is
            // clamped to 1.
            float ratio = InputManager.ActiveDevice.LeftStickY.Value * stickMult;
            ratio = Mathf.Clamp(interpolator.Value + ratio, 0, 1);
            interpolator.GoTo(new SmoothingData(ratio, animLerp), Smoothing.LowPass);
        }
    }
}

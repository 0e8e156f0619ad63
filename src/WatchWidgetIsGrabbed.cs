/*
 * Eases an interpolator toward 1 when this widget's collider object is grabbed and back toward 0
 * on release, using low-pass smoothing at the onLerp or offLerp rate. Awake fills in the widget
 * and interpolator if they are unset and adds send-message components for the grabbed and released
 * widget events.
 */
using UnityEngine;

public class WatchWidgetIsGrabbed : WidgetControlBase
{
    bool grabbed;
    public float onLerp = 0.5f;
    public float offLerp = 0.5f;

    //
    // Message receivers for widget control events.
    //

    void MsgGrabbedWidget(GameObject obj)
    {
        // Grabs of other objects are ignored.
        if (obj == widget.colliderObject)
        {
            Grab();
        }
    }

    void MsgReleasedWidget()
    {
        // The release event carries no object, so the grabbed flag limits the release to a widget
        // that is actually held here.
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
        interpolator.GoTo(new SmoothingData(1f, onLerp, 0f), Smoothing.LowPass);
    }

    void Release()
    {
        grabbed = false;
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
            interpolator.description = "Watch widget is grabbed";
        }

        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
    }
}

/*
 * Toggles a widget animation on each tap. Grabbing the widget's collider alternates between
 * StartAnim and StopAnim, which ease the interpolator to 1 or 0. Update copies that value into the
 * animation state's speed, so the clip ramps up or slows to a stop instead of jumping. StartAnim
 * also plays the clip if it is not already playing. Both send a sound-name message that needs no
 * receiver.
 */
using UnityEngine;

public class TapToPlayAnimation : WidgetControlBase
{
    [SerializeField] float onLerp = 1;
    [SerializeField] float offLerp = 1;
    [SerializeField] string tapOnString = "tapAnimOn";
    [SerializeField] string tapOffString = "tapAnimOff";
    bool running;
    AnimationState animState;

    void MsgGrabbedWidget(GameObject obj)
    {
        // SendMessage still reaches a disabled component, so the enabled flag is checked by hand.
        if (!this.enabled) return;
        if (obj == widget.colliderObject)
        {
            if (running) StopAnim(); else StartAnim();
        }
    }

    public override bool ConnectsToIca()
    {
        return false;
    }

    void StartAnim()
    {
        running = true;
        if (!widget.animationCmp.IsPlaying(animClip.name))
        {
            widget.animationCmp.Play(animClip.name);
        }
        // The speed starts at 0 so a freshly started clip begins still and is ramped up by Update.
        animState.speed = 0;
        interpolator.GoTo(new SmoothingData(1, onLerp), Smoothing.LowPass);
        gameObject.SendMessage("MsgPlayOneSound", tapOnString, SendMessageOptions.DontRequireReceiver);
    }

    void StopAnim()
    {
        running = false;
        interpolator.GoTo(new SmoothingData(0, offLerp), Smoothing.LowPass);
        gameObject.SendMessage("MsgPlayOneSound", tapOffString, SendMessageOptions.DontRequireReceiver);
    }

    // Use this for initialization
    void Awake()
    {
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
    }
    void Start()
    {
        if (!widget)
        {
            widget = Gnog.Utility.GetComponentOnSelf<Widget>(this, true);
        }
        if (!interpolator)
        {
            interpolator = gameObject.AddComponent<Interpolator>();
            interpolator.description = "TapOnAnimation";
        }
        // Update relies on this cached state, so Start must run before the first Update.
        animState = widget.animationCmp[animClip.name];
    }

    // Update is called once per frame
    void Update()
    {
        animState.speed = interpolator.Value;
    }
}

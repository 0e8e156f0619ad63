/*
 * Makes a looped clip's playback speed follow the Interpolator. Grabbing eases the value toward
 * animTopSpeed at grabLerp, releasing eases it back to 0 at releaseLerp, and Update copies the
 * current value into the clip's speed every frame. Start sets the clip up paused at startPos, so
 * it only advances while the value is above zero and slows gradually after release. OnDisable
 * resets a grab that is cut off by disabling.
 */
using UnityEngine;

public class PlayLoopedAnimWhileHeld : WidgetControlBase
{
    [SerializeField] Animation animComponent;
    [SerializeField] float grabLerp = 0.01f;
    [SerializeField] float releaseLerp = 0.1f;
    [SerializeField] float animTopSpeed = 1;
    public float startPos = 0;
    public bool SUPERAWFULDEBUGHACK = false;

    bool grabbed;
    AnimationState animState;

    void MsgGrabbedWidget(GameObject obj)
    {
        // The enabled check makes a disabled component ignore grabs.
        if(enabled && (obj == widget.colliderObject))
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
    void Grab()
    {
        grabbed = true;
        // Blends the clip to full weight over zero seconds so it is active before the speed starts
        // rising.
        animComponent.Blend(animClip.name, 1, 0);

        interpolator.GoTo(new SmoothingData(animTopSpeed, grabLerp, 0)
                , Smoothing.LowPass);
    }
    void Release()
    {
        grabbed = false;

        interpolator.GoTo(new SmoothingData(0, releaseLerp, 0)
                , Smoothing.LowPass);
    }
    void Awake ()
	{		
		Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtGrabbedWidget);
		Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtReleasedWidget);
	}
	void Start ()
	{
	    if(null == widget)
		{ widget = Gnog.Utility.GetComponentOnSelf<Widget>(this); }
        if(null == animComponent)
        { animComponent = widget.animationCmp;}

        // With the flag set, the interpolator keeps whatever value it already has instead of being
        // reset to 0.
        if(!SUPERAWFULDEBUGHACK)
        {
            interpolator.Value = 0;
            interpolator.GoTo(new SmoothingData(0, 1, 0)
                    , Smoothing.LowPass);
        }

        //so we dont stop the walk anim
        animComponent.Blend(animClip.name);
        //get the playing animation
        animState = animComponent[animClip.name];
        // startPos is a fraction of the clip length, so 0.5 starts halfway through.
        animState.normalizedTime = startPos;
        // Pauses the clip until Update feeds it a speed from the interpolator.
        animState.normalizedSpeed = 0;
	}
    void Update()
    {
        // Speed is the interpolator value, which already eases toward animTopSpeed.
        animState.speed = interpolator.Value;
    }
    void OnDisable()
    {
        if(grabbed)
        {
            grabbed = false;
            // Update does not run while disabled, so the speed is zeroed here directly rather than
            // through the interpolator.
            animState.speed = 0;

            interpolator.GoTo(new SmoothingData(0, 1, 0)
                    , Smoothing.LowPass);
        }
    }
}

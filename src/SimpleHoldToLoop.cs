/*
 * Loops animClip while this widget is held. After release, the clip finishes its current cycle,
 * then stops and resets to its first frame. A grab sets the speed to 1 and eases the interpolator
 * to 1, while a release only sets wasHeld. While wasHeld is set, Update watches for the clip's
 * normalized time to wrap and then calls StopAnimation, which zeroes the speed, rewinds, samples
 * frame 0 and eases the interpolator to 0. Start removes the component when no clip is set.
 */
using UnityEngine;

public class SimpleHoldToLoop : WidgetControlBase
{
	AnimationState animState;

	bool held;
	/// <summary>
	/// Set from release until the running cycle wraps, which keeps the clip going after the hold
	/// ends.
	/// </summary>
	bool wasHeld;

	public float accelLerp = 0.1f;
	public float decelLerp = 0.1f;

	public string holdAudioTag = "hold";

	/// <summary>
	/// Fractional normalized time from the previous frame, used to detect the wrap.
	/// </summary>
	float prevTime;

	public bool IsHeld
	{
		get{return held;}
	}
	void MsgGrabbedWidget(GameObject obj)
	{
		if(enabled && obj == widget.colliderObject)
		{
			RunAnimation();
		}
	}
	void MsgReleasedWidget()
	{
		if(held)
		{
			held = false;
			wasHeld = true;
		}
	}
    public override bool ConnectsToIca()
    {
        return false;
    }
    void RunAnimation()
	{
		held = true;
		animState.speed = 1;
		interpolator.GoTo(new SmoothingData(1, accelLerp, 0)
		, Smoothing.LowPass);

		gameObject.SendMessage("MsgPlayOneSound", holdAudioTag, SendMessageOptions.DontRequireReceiver);
	}
	void StopAnimation()
	{
		wasHeld = false;
		animState.speed = 0;
		animState.normalizedTime = 0;
		// Sampling at time 0 applies the first-frame pose right away.
		animClip.SampleAnimation(widget.animationCmp.gameObject, 0);
		
		interpolator.GoTo(new SmoothingData(0, decelLerp, 0)
		, Smoothing.LowPass);

	}
	void Awake ()
	{
		if(null == interpolator)
		{
			interpolator = gameObject.AddComponent<Interpolator>();
			interpolator.description = "Simple hold to loop";
		}

		Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtGrabbedWidget);
		Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtReleasedWidget);
	}
	void Start ()
	{
		if(null == widget)
		{ widget = Gnog.Utility.GetComponentOnSelf<Widget>(this); }

		if(null == widget.animationCmp)
		{ widget.animationCmp = Gnog.Utility.GetComponentOnSelf<Animation>(this); }

		if(null == animClip)
		{
			// Destroying here still runs OnDestroy, where the null check on animClip skips
			// stopping a clip.
			Destroy(this);
			return;
		}

		// Loop mode lets normalized time keep growing past 1, which the wrap check relies on.
		animClip.wrapMode = WrapMode.Loop;
		animState = widget.animationCmp[animClip.name];
		animState.speed = 0;

		// The clip is at full weight but paused at speed 0 until the first grab.
		widget.animationCmp.Blend(animClip.name,1,0);
	}
	void Update()
	{
		if(held)
		{
			// Applies the pose at the clip's current time on each held frame.
			animClip.SampleAnimation(widget.animationCmp.gameObject, animState.time);
		}
		else if(wasHeld)
		{
			// Keeps only the fraction of the cycle, e.g. 2.3 becomes 0.3.
			float animNormalTime = animState.normalizedTime - (int)animState.normalizedTime;
			// A drop such as 0.97 to 0.02 means a cycle just ended, so the animation stops there.
			if(prevTime > animNormalTime)
			{
				StopAnimation();
			}

			prevTime = animNormalTime;
		}
	}
	void OnDestroy()
	{
		// Also removes the interpolator, including one that Awake added.
		Destroy(interpolator);
		if(null != animClip)
		{ widget.animationCmp.Stop(animClip.name); }
	}
}

using UnityEngine;

/// <summary>
/// Fire playthrough of an animation of the gnog flipping between sides 
/// (since this is a direct motion animation, synced with the Gnog Head 
/// Component). 
/// 
/// Showcases script reuse, as this logic is identical to a "sidecar" animation 
/// that runs in step with another (like an eye blink that matches a movement 
/// for character's mouth or head), on a different object than the one that 
/// is driving the animation's playback data.
/// </summary>
public class FireAnimationsOnFlip : MonoBehaviour
{

    public GenericFacingControls watchedHead;   // the head object whose facing events we're listening to
    public Animation animationComponent;
    /// <summary>
    /// Stopped on every fire, as are only these; fireInfo.stopAnimClips is not read.
    /// </summary>
    public AnimationClip[] stopAnimClips;      // the animations we want to stop when we fire our animation
    

    public enum AnimType { FireAnim, ScrubAnim };

    public AnimType animType = AnimType.FireAnim;   // at the moment, we have two types

    // Fire an animation when the character flips
    public enum FlipType
    {
        StartFromFace,
        StartFromBack,
        StartFromBoth,
        StopAtFace,
        StopAtBack,
        StopAtBoth
    };

    [System.Serializable]
    public class FireAnimInfo
    {
        public FlipType flipType = FlipType.StartFromFace;

        public AnimationClip[] animClips;      // the desired animations
        public AnimationClip[] stopAnimClips;

        public bool doOnce;

        public bool stopAtEnd = true;
        public bool restartAtStart = true;
    }
    public FireAnimInfo fireInfo;

    [System.Serializable]
    public class ScrubAnimInfo
    {
        public Interpolator scrubInterpolator;
        public AnimationClip[] animClips;      // the desired animations
        public float scrubLerp = 0.1f;  // how close the animation interpolator tries to get to target values
    }
    public ScrubAnimInfo scrubInfo;

    /// <summary>
    /// Top-level doOnce, stopAtEnd and restartAtStart are what this class reads; the matching
    /// fields in FireAnimInfo are not read.
    /// </summary>
    public bool doOnce;
    public bool resetWhenDisabled;

    public bool stopAtEnd = true;   // do we stop the animation at its end? (this implies that it doesn't loop)
    public bool restartAtStart = true;  // should we re-start the animation when it's fired, or keep its state?

    float blendWeight = 1.0f;
    float blendLength = 0.0f;

    bool doneOnce = false;

    // message handlers! 
    void MsgGnogStartFlip(FlipFacingInfo info)
    {
        // Each message handler checks the same guards in the same order: scrub mode, disabled,
        // already fired, then sender.
        if (animType == AnimType.ScrubAnim)
        {
            // scrubbing animations don't have event-based firing
            return;
        }

        if (!enabled)
        {
            return;
        }
        if (doneOnce)
        {
            return;
        }
        // Messages from any other head are ignored.
        if (info.sender == watchedHead)
        {
            switch (fireInfo.flipType)
            {
            case FlipType.StartFromFace:
                if (info.wasOnFront)
                {
                    FireAnimation();
                }
                break;
            case FlipType.StartFromBack:
                if (!info.wasOnFront)
                {
                    FireAnimation();
                }
                break;
            case FlipType.StartFromBoth:
                FireAnimation();
                break;
            }
        }
    }
    void MsgGnogArrivesBack(GenericFacingControls sender)
    {
        if (animType == AnimType.ScrubAnim)
        {
            // scrubbing animations don't have event-based firing
            return;
        }

        if (!enabled)
        {
            return;
        }
        if (doneOnce)
        {
            return;
        }

        if (sender == watchedHead)
        {
            switch (fireInfo.flipType)
            {
            case FlipType.StopAtBack:
            case FlipType.StopAtBoth:
                FireAnimation();
                break;
            }
        }
    }
    void MsgGnogArrivesFace(GenericFacingControls sender)
    {
        if (animType == AnimType.ScrubAnim)
        {
            // scrubbing animations don't have event-based firing
            return;
        }

        if (!enabled)
        {
            return;
        }
        if (doneOnce)
        {
            return;
        }

        if (sender == watchedHead)
        {
            switch (fireInfo.flipType)
            {
            case FlipType.StopAtFace:
            case FlipType.StopAtBoth:
                FireAnimation();
                break;
            }
        }
    }

    void StartFire()
    {
        bool doBackwards = false;
        // do first simple convert from enum to args
        bool doForwards,doArrives, doArrivesBack;
        doArrivesBack = doBackwards;
        doArrives = doBackwards; doForwards = doBackwards;
        // In scrub mode all flags stay false, so no flip events are subscribed.
        if (AnimType.FireAnim == animType)
        {
            switch (fireInfo.flipType)
            {
            case FlipType.StartFromFace:
                doForwards = true;
                break;
            case FlipType.StartFromBack:
                doForwards = true;
                break;
            case FlipType.StartFromBoth:
                doForwards = true;
                break;
            case FlipType.StopAtFace:
                doArrives = true;
                break;
            case FlipType.StopAtBack:
                doArrivesBack = true;
                break;
            case FlipType.StopAtBoth:
                doArrives = doArrivesBack = true;
                break;
            }
        }

            if (doForwards)
            {
                Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtGnogStartFlip);
            }
            if (doArrives)
            {
                Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtGnogArrivesFace);
            }
            if (doArrivesBack)
            {
                Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtGnogArrivesBack);
            }
    }

    void StartScrub()
    {
        if (null == scrubInfo.scrubInterpolator)
        {
            scrubInfo.scrubInterpolator = this.gameObject.AddComponent<Interpolator>();
            scrubInfo.scrubInterpolator.description = "Scrub anim interpolator";
        }
        // Every scrub clip is driven by the one shared interpolator, so they all stay at the same
        // normalized time.
        foreach (AnimationClip clip in scrubInfo.animClips)
        {
            Gnog.Utility.ConnectAnimationToInterpolator(animationComponent, clip, scrubInfo.scrubInterpolator);
        }
    }

    void UpdateFire()
    {
        if (stopAtEnd)
        {
            // if we're stopping at the end of this animation, check its normalized time and if we're over  
            // 1.0, turn its normalized speed to zero, so it will "freeze" at the end. 
            foreach (AnimationClip animClip in fireInfo.animClips)
            {
                // Each clip freezes on its own last frame as it reaches the end, independently of
                // the others.
                if (animationComponent.IsPlaying(animClip.name) && animationComponent[animClip.name].normalizedTime >= 1.0f)
                {
                    animationComponent[animClip.name].normalizedSpeed = 0f;
                }
            }
        }
    }

    void UpdateScrub()
    {
        // our abstract values, for a scrubbing animation, go from 0-2 as the gnog turns around. we want to map this 
        // to a 0-1 curve like a distance function, where 1 is a linear factor applied to the normalized time
        float scrubValue = watchedHead.interpolator.Value;
        // Folds 0..2 into a triangle peaking at 1: 0 gives 0, 1 gives 0.5, 2 gives 1, 3 gives 0.5.
        scrubValue = 1.0f - Mathf.Abs(2.0f - scrubValue) / 2.0f;
        scrubInfo.scrubInterpolator.GoTo(new SmoothingData(scrubValue, scrubInfo.scrubLerp, 0), Smoothing.LowPass);

    }

    void FireAnimation()
    {
        if (restartAtStart)
        {
            foreach (AnimationClip animClip in fireInfo.animClips)
            {
                // Sampling each clip at time 0 snaps the object to its first frame; with several
                // clips, later samples overwrite properties shared with earlier ones.
                animClip.SampleAnimation(animationComponent.gameObject, 0f);     // ensure state of anim at time of start. since this applies a new level of abstraction onto animations, we'd like to sample the animation before we toggle back to its beginning, if we do (ignore animationbehaviours when we sample it here, side effects, etc...tricky situation)
                animationComponent[animClip.name].time = 0f;
            }
        }

        foreach (AnimationClip animClip in stopAnimClips)
        {
            animationComponent.Stop(animClip.name);
        }

        // if we wanted to do animation "brakes" here (disabling or zero-ing the weight of other animations in our component before firing it), we'd do it here

        foreach (AnimationClip animClip in fireInfo.animClips)
        {
            // Resets speed in case UpdateFire froze the clip on its last frame earlier.
            animationComponent[animClip.name].speed = 1f;
            animationComponent.Blend(animClip.name, blendWeight, blendLength);
        }

        // With resetWhenDisabled the block lasts until the next disable; otherwise the component
        // destroys itself.
        if (doOnce)
        {
            if (resetWhenDisabled)
            {
                doneOnce = true;
            }
            else
            {
                Destroy(this);
            }
        }
    }

    void Awake()
    {
        if (null == watchedHead)
        {
            watchedHead = this.gameObject.GetComponent<GenericFacingControls>();
            if (null == watchedHead)
            {
                Debug.LogError("FireAnimationOnFlip needs a watchedHead, or to be on an object with a GenericFacingControls component!");
                Destroy(this);
                return;
            }
        }
    }

	// Use this for initialization
	void Start ()
    {
        switch (animType)
        {
            case AnimType.FireAnim:
                StartFire();
                break;
            case AnimType.ScrubAnim:
                StartScrub();
                break;
        }
	}
	

    void Update()
    {
        switch (animType)
        {
            case AnimType.FireAnim:
                UpdateFire();
                break;
            case AnimType.ScrubAnim:
                UpdateScrub();
                break;
        }

    }

    void OnDisable()
    {
        // Lets a doOnce animation fire again after the object is re-enabled.
        if (resetWhenDisabled) {
            doneOnce = false;
        }
    }
}

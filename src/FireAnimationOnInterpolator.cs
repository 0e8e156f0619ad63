using UnityEngine;

/// <summary>
/// Plays the on clips when an interpolator crosses onThresh and the off behaviour when it crosses
/// back past offThresh; the gap between the two thresholds prevents flicker around a single value.
/// </summary>
public class FireAnimationOnInterpolator : LogicResponse
{
	public AnimCompAndClip[] allClips;
	private string[] allClipsNames;
	public AnimCompAndClip[] allClipsOff;
	private string[] allClipsOffNames;
    [SerializeField]
    private bool offClipsAreReversed = false;

    float[] storedClipOnTime;


    bool[] prevCompOnWasOn;


    public Interpolator interpolator;

    public float onThresh = 0.9f;
    public float offThresh = 0.1f;
    public bool doWhenAbove = true;

    [SerializeField]
    private bool useAbsValOfInterpolator = false;

    public bool destroyWhenActivated;

    [SerializeField]
    private Destroyables destroyType = Destroyables.Component;

    [SerializeField]
    private bool destroyIfAnythingMissing = false;

    [SerializeField]
    private bool checkForResume = false;

    [SerializeField]
    private bool stopOnClips = true;
    public bool offClipsAreAnimated = true;
    public bool disableCursorWhileAnimating;
    [SerializeField]
    private bool recentreCursorWhileDisabled = false;


    public bool isActive;

    bool firedAnims;
    bool firedAnimsOff;

    private bool reachedEndState = false;

    public override void TriggerOn()
    {
        TurnOn();
    }

    public override void TriggerOff()
    {
        TurnOff();
    }

    void MsgLevelReachedEndState()
    {
        reachedEndState = true;
    }

    void ReenableCursor()
    {
        if (reachedEndState)
        {
            // don't give control back to user after the level has been completed (what a cruel trick!)
            return;
        }

        EventManager.Push(Events.EvtControlsEnabled.ToString(), null);
		// try to find the cursor, and if we find one, wake it up
		CursorFading cursor = FindObjectOfType<CursorFading>();
		if (cursor)
		{
			cursor.WakeFast();
		}
		if (destroyWhenActivated)
		{
			// we might race with cursor fading for time when something disables cursor and destroys self here. 
			if (disableCursorWhileAnimating) 
			{
				DestroySelf();
			}
		}
    }

    void CheckInterpolator()
    {
        // With the absolute value, negative values trigger the same way as positive ones.
        float value = useAbsValOfInterpolator ? Mathf.Abs(interpolator.Value) : interpolator.Value;

        if (isActive)
        {
            if (doWhenAbove)
            {
                // Above mode: active turns off once the value falls below offThresh; inactive
                // turns on once it rises past onThresh.
                if (offThresh > value)
                {
                    TurnOff();
                }
            }
            else
            {
                if (offThresh < value)
                {
                    TurnOff();
                }
            }
        }
        else
        {
            if (doWhenAbove)
            {
                if (onThresh < value)
                {
                    TurnOn();
                }
            }
            else
            {
                if (onThresh > value)
                {
                    TurnOn();
                }
            }
        }

        // The clip time is stored every frame so a clip whose object is reactivated can resume
        // where it was.
        for (int i = 0; i < allClips.Length; i++)
        {
            if ((null == allClips[i].animationComp) && destroyIfAnythingMissing)
            {
                DestroySelf();
                return;
            }
            storedClipOnTime[i] = allClips[i].animationComp[allClipsNames[i]].time;
        }

		if (checkForResume)
		{
			for (int i = 0; i < prevCompOnWasOn.Length; i++)
			{
				bool nowOn = allClips[i].animationComp.gameObject.activeInHierarchy;
				// Only a change from inactive to active in the hierarchy resumes a clip, not every
				// active frame.
				if (nowOn && !prevCompOnWasOn[i] && isActive)
				{
					ResumeOneActive(i);
				}

				prevCompOnWasOn[i] = nowOn;
			}
		}

		if (firedAnims)
		{
			// check all our animations if they're playing, or we're done with animating (turn on bool)
			bool isPlaying = false;
			for (int i = 0, len = allClips.Length; i < len; i++)
			{
				if (allClips[i].animationComp.IsPlaying(allClipsNames[i]))
				{
					isPlaying = true;
                    break;
				}
			}
			// Controls come back only after every on clip has finished.
			if (!isPlaying)
			{
				firedAnims = false;
				// re-enable the cursor AGAIN, because we want to be reactive (and flashing) in case the call that reverses this 
				// state happens quickly after it's disabled...so disable it at the end of the animation, and re-enable it here 
				// at that same time, just to ensure lockstep timing
				if (disableCursorWhileAnimating)
				{
					ReenableCursor();
				}
			}
		}
		else if (firedAnimsOff) 
		{
			bool isPlaying = false;
			// Waits on the off clips when they play; with reversed on clips it waits on those;
			// otherwise nothing is playing and controls return at once.
			if (offClipsAreAnimated)
			{
				for (int i = 0, len = allClipsOff.Length; i < len; i++)
				{
					if (allClipsOff[i].animationComp.IsPlaying(allClipsOffNames[i]))
					{
						isPlaying = true;
						break;
					}
				}
			}
			else if (offClipsAreReversed)
			{
				for (int i = 0, len = allClips.Length; i < len; i++)
				{
					if (allClips[i].animationComp.IsPlaying(allClipsNames[i]))
					{
						isPlaying = true;
						break;
					}
				}
			}
            // do nothing if there's no other animation state behind these animation clips
			if (!isPlaying)
			{
				firedAnimsOff = false;
				if (disableCursorWhileAnimating)
				{
					ReenableCursor();
				}
			}
		}
    }

    void TurnOn()
    {
        isActive = true;
        firedAnims = true;
        int len = allClipsOff.Length;
        for (int i = 0; i < len; i++)
        {
            // stop the animation speed and stop the animation clip "on" (so that its effect goes away, whatever it was, and works at different scales)
			allClipsOff[i].animationComp[allClipsOffNames[i]].speed = 0;
			allClipsOff[i].animationComp.Stop(allClipsOffNames[i]);

        }

        len = allClips.Length;
        for (int i = 0; i < len; i++)
        {
            // set our local vars for the animation clip's "target" weight, and how fast to get to that weight
            float targetWeight = allClips[i].targetWeight;
            float fadeLength = allClips[i].fadeLength;

            if (0f == targetWeight)
            {
                // A targetWeight of 0 means full weight, so a clip can never be blended to zero
                // through this path.
                targetWeight = 1f;     // "special" case for value 0 means "normal"
            }

 
            allClips[i].animationComp[allClipsNames[i]].speed = 1f;
            allClips[i].animationComp[allClipsNames[i]].normalizedTime = 0;
            allClips[i].animationComp.Blend(allClipsNames[i], targetWeight, fadeLength);      // start the animation back up, from normalized time starting zero, fade in, to its target fade-target
        }

        if (destroyWhenActivated)
        {
			// cute hack, but necessary, to win race condition between this and other components calling TurnOff 
			if (!disableCursorWhileAnimating)
			{
				DestroySelf();
				// cute hack: don't add EvtControlsDisabled event if we're destroying self this frame...bad state otherwise
				return; 
			}
        }

        if (disableCursorWhileAnimating)
        {
            // The argument tells listeners whether to recentre the cursor while it is disabled.
            EventManager.Push(Events.EvtControlsDisabled.ToString(), new object[] { recentreCursorWhileDisabled });
			// try to find the cursor, and if we find one, put it to rest
			CursorFading cursor = FindObjectOfType<CursorFading>();
			if (cursor)
			{
				cursor.RestFast();
			}
        }
    }

    void ResumeOneActive(int ind)
    {
        AnimCompAndClip item = allClips[ind];
        float targetWeight = item.targetWeight;
        // set our local vars for the animation clip's "target" weight, and how fast to get to that weight
        float fadeLength = item.fadeLength;

        if (0f == targetWeight)
        {
            targetWeight = 1f;     // "special" case for value 0 means "normal"
        }
        // Restores the time recorded on the last frame the clip was active before blending back
        // in.
        item.animationComp[allClipsNames[ind]].time = storedClipOnTime[ind];
        item.animationComp.Blend(allClipsNames[ind], targetWeight, fadeLength);      // start the animation back up, from its stored time, fade in, to its target fade-target


    }

    void ResumeAllActive()
    {
        for (int i = 0; i < allClips.Length; i++)
        {
            ResumeOneActive(i);
        }
    }

    void TurnOff()
    {
        isActive = false;
        if (stopOnClips)
        {
            int len = allClips.Length;
            for (int i = 0; i < len; i++)
            {
                allClips[i].animationComp[allClipsNames[i]].speed = 0;
                allClips[i].animationComp.Stop(allClipsNames[i]);
            }
        }
        // set our "off" state, if it's animated in some way
        if (offClipsAreAnimated)
        {
            // turn on our chosen "off" animation
            firedAnimsOff = true;
            int len = allClipsOff.Length;
            for (int i = 0; i < len; i++)
            {
                // set our local vars for the animation clip's "target" weight, and how fast to get to that weight
                float targetWeight = allClipsOff[i].targetWeight;
                float fadeLength = allClipsOff[i].fadeLength;

                if (0f == targetWeight)
                {
                    targetWeight = 1f;     // "special" case for value 0 means "normal"
                }

 
                allClipsOff[i].animationComp[allClipsOffNames[i]].speed = 1f;
                allClipsOff[i].animationComp[allClipsOffNames[i]].normalizedTime = 0;
                allClipsOff[i].animationComp.Blend(allClipsOffNames[i], targetWeight, fadeLength);      // start the animation back up, from normalized time starting zero, fade in, to its target fade-target
            }
        }
        else if (offClipsAreReversed)
        {
            firedAnimsOff = true;
            int len = allClips.Length;
            for (int i = 0; i < len; i++)
            {
                // set our local vars for the animation clip's "target" weight, and how fast to get to that weight
                float targetWeight = allClips[i].targetWeight;
                float fadeLength = allClips[i].fadeLength;

                if (0f == targetWeight)
                {
                    targetWeight = 1f;     // "special" case for value 0 means "normal"
                }

                // Plays the on clips backwards from their end, undoing them without separate off
                // clips.
                allClips[i].animationComp[allClipsNames[i]].speed = -1f;
                allClips[i].animationComp[allClipsNames[i]].normalizedTime = 1f;
                allClips[i].animationComp.Blend(allClipsNames[i], targetWeight, fadeLength);
            }
        }
    }

    void DestroySelf()
    {
        switch (destroyType)
        {
            case Destroyables.Component:
                Destroy(this);
                break;
            case Destroyables.GameObject:
                Destroy(gameObject);
                break;
        }
    }

	// Use this for initialization
	void Start () 
    {  
        // Every cached array is sized from allClips at Start; changing allClips afterwards breaks
        // the index matching.
        prevCompOnWasOn = new bool[allClips.Length];
        storedClipOnTime = new float[allClips.Length];
        allClipsNames = new string[allClips.Length];
        // cache all our animation string names
        for (int i = 0; i < allClips.Length; i++)
        {
            allClipsNames[i] = allClips[i].animationClip.name;
        }
        allClipsOffNames = new string[allClipsOff.Length];
        // cache all our animation string names
        for (int i = 0; i < allClipsOff.Length; i++)
        {
            allClipsOffNames[i] = allClipsOff[i].animationClip.name;
        }

        // spin through our initial on values, to prime them (so they're valid, not in an "stop" state now)
        for (int i = 0; i < allClips.Length; i++)
        {
            // Starts as active so objects already in the scene are not treated as newly
            // reactivated on the first frame.
            prevCompOnWasOn[i] = true;
            storedClipOnTime[i] = allClips[i].animationComp[allClipsNames[i]].time;
        }

        Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtLevelReachedEndState);

	}
	
    void OnEnable()
    {
        // prevCompOnWasOn is null until Start, so the first OnEnable, which runs before Start,
        // skips the resume.
        if (isActive && checkForResume && prevCompOnWasOn != null)
        {
            ResumeAllActive();
        }
    }
	// Update is called once per frame
	void Update () {
        if (interpolator)
        {
            CheckInterpolator();
        }
	}
	void OnDestroy()
	{
		// Returns controls when this component is destroyed while it may have disabled them, as
		// long as cursor controls still exist.
		if (disableCursorWhileAnimating && null != FindObjectOfType<CursorControls>())
		{
			ReenableCursor();
		}
	}
}

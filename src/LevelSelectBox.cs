/*
 * Drives one level box through its animation phases: highlight, unlock, selection, the wipe
 * transition into a level, and the return after a win or quit. Each Play method starts a coroutine
 * that blends a clip to full weight and waits the clip's length. It then either notifies any
 * LevelSelectCarousel and LevelSelectCarouselAr found in the scene, or sets a flag that callers
 * poll through IsTransitionFinished and IsLevelWinSpitAnimFinished. Highlight state goes through
 * highlightedInterpolator, which Start links to the locked highlight clip and the unlock paths
 * relink to the unlocked one.
 */
using UnityEngine;
using System.Collections;

public class LevelSelectBox : MonoBehaviour
{
	public	GameLevel	level;

	[SerializeField]
	Animation	animComp;

    [SerializeField]
    AnimationClip lockedHighlightClip;
    [SerializeField]
    AnimationClip unlockedHighlightClip;
    [SerializeField]
    AnimationClip unlockClip;
    [SerializeField]
    AnimationClip startUnlockedClip;
    [SerializeField]
    AnimationClip levelSelectClip;
	public	AnimationClip levelAfterWipeClip;
	public Color levelTransitionBorderColour;
	public Color levelTransitionInsideColour;
	public int levelStencilValue;

	public	AnimationClip levelReturnWinClip;
	public	AnimationClip levelReturnQuitClip;

    public AnimationClip levelWinItemLoop;

    [SerializeField]
    private float onLerp = 0.1f, offLerp = 0.1f;
    [SerializeField]
    private Interpolator boxOpenInterpolator;

    [SerializeField]
    private Interpolator highlightedInterpolator;
    private bool animating;
    private LevelSelectCarousel lvlSelCarousel;
    private LevelSelectCarouselAr levelSelCarouselAr;

	/// <summary>
	/// Shared by the wipe transition and the quit return; both Play methods clear it before
	/// starting, and their coroutines set it after the clip length.
	/// </summary>
	bool transitionAnimFinished;
	bool levelWinSpitAnimFinished;
	/// <summary>
	/// Set while a quit return plays so IsTransitionFinished waits for it even when
	/// levelAfterWipeClip is unassigned.
	/// </summary>
	bool quitReturnRunning;

	GnogLookTracking lookTrack;
	
	/// <summary>
	/// Notifies through the references Start cached; before Start runs both are null and nothing is
	/// told.
	/// </summary>
	public void LevelSelectedAnimEnded()
	{
		if (lvlSelCarousel)
		{
			lvlSelCarousel.NotifyLevelStartAnimFinished();
		}
		
		if (levelSelCarouselAr)
		{
			levelSelCarouselAr.NotifyLevelStartAnimFinished();
		}
	}
	
	public void Highlight()
	{
		if(null == animComp)
		{
			animComp = GetComponent<Animation>();
		}

        highlightedInterpolator.GoTo(new SmoothingData(1, onLerp), Smoothing.LowPass);

		if(null == lookTrack)
		{
			lookTrack = GetComponentInChildren<GnogLookTracking>();
		}
		lookTrack.allowTracking = true;
    }
	
	public void Unhighlight()
	{
		if(null == animComp)
		{
			animComp = GetComponent<Animation>();
		}

        highlightedInterpolator.GoTo(new SmoothingData(0, offLerp), Smoothing.LowPass);

		if(null == lookTrack)
		{
			lookTrack = GetComponentInChildren<GnogLookTracking>();
		}
		lookTrack.allowTracking = false;
	}
    
	public void PlayUnlockedAnimation()
	{
        // StartCoroutine cannot run on a disabled or inactive object, so in that case the
        // carousels are told at once that the unlock finished. They are looked up here because
        // Start may not have run yet to cache them.
        if (enabled && gameObject.activeInHierarchy)
        {
            StartCoroutine(DoUnlockedAnimation());
        }
        else
        {
            if (!lvlSelCarousel)
            {
                lvlSelCarousel = FindObjectOfType<LevelSelectCarousel>();
            }

            if (!levelSelCarouselAr)
            {
                levelSelCarouselAr = FindObjectOfType<LevelSelectCarouselAr>();
            }

            if (lvlSelCarousel)
            {
                lvlSelCarousel.NotifyUnlockAnimFinished();
            }

            if (levelSelCarouselAr)
            {
                levelSelCarouselAr.NotifyUnlockAnimFinished();
            }
        }
    }
    
	public void StartUnlocked()
    {
        if (null == animComp)
        {
            animComp = GetComponent<Animation>();
        }
		
		if (animComp != null && unlockedHighlightClip != null)
		{
         	Gnog.Utility.ConnectAnimationToInterpolator(animComp, unlockedHighlightClip, highlightedInterpolator);
        }
		
		// Blend with weight 1 and fade 0 puts the start-unlocked pose in place at once, with no
		// wait or notification, unlike PlayUnlockedAnimation.
		animComp.Blend(startUnlockedClip.name, 1, 0);
    }
    
    public void PlayLevelWonItemLoop()
    {
        if (levelWinItemLoop)
        {
            animComp.Blend(levelWinItemLoop.name);
        }
    }

	public void PlaySelectedAnimation()
	{
        StartCoroutine(DoSelectedAnimation());
    }
	
	public void PlayTransitionAnimation()
	{
		transitionAnimFinished = false;
        StartCoroutine(DoTransitionAnimation());
    }

	public void PlayReturnWinAnimation()
	{
		if (levelReturnWinClip)
		{
			levelWinSpitAnimFinished = false;
			StartCoroutine(DoReturnWinAnimation());
		}
    }
	
	public void PlayReturnQuitAnimation()
	{
		if (levelReturnQuitClip)
		{
			transitionAnimFinished = false;
			quitReturnRunning = true;
			StartCoroutine(DoReturnQuitAnimation());
		}
    }

	public bool IsTransitionFinished()
	{
		// No clip and no quit return playing means nothing to wait for, so callers polling this never block.
		if (null == levelAfterWipeClip && !quitReturnRunning)
		{
			return true;
		}
		return transitionAnimFinished;
	}
	
	public bool IsLevelWinSpitAnimFinished()
	{
		// True when no win clip is assigned, matching PlayReturnWinAnimation, which then starts
		// nothing and leaves the flag untouched.
		if (null == levelReturnWinClip)
		{
			return true;
		}
		return levelWinSpitAnimFinished;
	}

	public void SetUpForReturn()
	{
		Highlight();
        if (boxOpenInterpolator)
            boxOpenInterpolator.Value = 1;
    }

    public void CloseBox()
    {
        if (boxOpenInterpolator)
            boxOpenInterpolator.GoTo(new SmoothingData(0, 0.1f), Smoothing.LowPass);
    }
	
	private IEnumerator DoSelectedAnimation()
	{
        // Play selected Clip
        if (null != levelSelectClip)
        {
            animComp.Blend(levelSelectClip.name, 1f, 0f);
            yield return new WaitForSeconds(levelSelectClip.length);
        }
		
		if (lvlSelCarousel)
		{
			lvlSelCarousel.NotifyLevelStartAnimFinished();
		}
		
		if (levelSelCarouselAr)
		{
			levelSelCarouselAr.NotifyLevelStartAnimFinished();
		}
    }
    
    private IEnumerator DoUnlockedAnimation()
    {
		if (animComp != null && unlockedHighlightClip != null)
		{
         	Gnog.Utility.ConnectAnimationToInterpolator(animComp, unlockedHighlightClip, highlightedInterpolator);
        }
		
        animComp.Blend(unlockClip.name, 1, 0);
        yield return new WaitForSeconds(unlockClip.length);

		if (lvlSelCarousel)
		{
			lvlSelCarousel.NotifyUnlockAnimFinished();
		}
		
		if (levelSelCarouselAr)
		{
			levelSelCarouselAr.NotifyUnlockAnimFinished();
		}
    }
	
	private IEnumerator DoTransitionAnimation()
	{
		// Without a wipe clip the flag is set on the coroutine's first step, with no delay.
		if (levelAfterWipeClip)
		{
			animComp.Blend(levelAfterWipeClip.name, 1f, 0f);
            yield return new WaitForSeconds(levelAfterWipeClip.length);
		}

        transitionAnimFinished = true;
		yield return null;
    }
	
	private IEnumerator DoReturnWinAnimation()
	{
		animComp.Blend(levelReturnWinClip.name, 1f, 0f);
		
		yield return new WaitForSeconds(levelReturnWinClip.length);
		
		// The loop starts before the flag is set, so a caller seeing true finds the item loop
		// already blending, if levelWinItemLoop is assigned.
		PlayLevelWonItemLoop();
		
		levelWinSpitAnimFinished = true;
    }
	
	private IEnumerator DoReturnQuitAnimation()
	{
		animComp.Blend(levelReturnQuitClip.name, 1f, 0f);
		
        yield return new WaitForSeconds(levelReturnQuitClip.length);
		
		// Clearing quitReturnRunning lets IsTransitionFinished fall back to the levelAfterWipeClip
		// check.
		transitionAnimFinished = true;
		quitReturnRunning = false;
    }

	private void Awake()
	{
		if(null == animComp)
		{
			animComp = GetComponent<Animation>();
		}
	}
	
	private void Start()
	{
        // Cached here for the coroutines; if either carousel type is absent from the scene, its
        // notifications are skipped.
        lvlSelCarousel = FindObjectOfType<LevelSelectCarousel>();
        levelSelCarouselAr = FindObjectOfType<LevelSelectCarouselAr>();

		if (animComp != null && lockedHighlightClip != null)
		{
         	// Boxes start linked to the locked highlight clip; StartUnlocked and
         	// DoUnlockedAnimation link the unlocked clip when the box becomes unlocked.
         	Gnog.Utility.ConnectAnimationToInterpolator(animComp, lockedHighlightClip, highlightedInterpolator);
        }
	}
}

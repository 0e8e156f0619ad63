/*
 * Runs an AR level-select scene. It finds the level boxes under a root transform and uses saved
 * progress to show which levels are unlocked or completed. It then plays an intro, and it flies
 * into a level once that box's progress-bar interpolator passes 0.95. Start picks the intro
 * through DetermineIntro: a leaving token under Meta means the player is returning from a level;
 * otherwise the code first waits for the AR anchor to be approved. Each intro coroutine ends by
 * clearing animating, and only then does Update poll the boxes; FlyToLevel sets the flag again.
 * The Notify methods and FadeToLevelFinished set flags that the coroutines wait on, so those calls
 * are the handoff between animations and code.
 */
using UnityEngine;
using UnityEngine.Audio;

using Gnog;

using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.PlayerLoop;

using UnityEngine.SceneManagement;

public class LevelSelectCarouselAr : MonoBehaviour
{
#region FIELDS

    /// <summary>
    /// One entry per level box found under xfmLevelRoot, rebuilt by GetListOfAllLevels.
    /// </summary>
    [System.Serializable]
    public class CarouselLevel
    {
        public string description;
        public LevelSelectBox lvlBox;
        /// <summary>
        /// Stays null when no widget shares the box's name; Update skips such entries, so that box
        /// can never start a fly-to-level.
        /// </summary>
        public Interpolator boxOpenInterpolator;
    }

    [SerializeField]
    private AnimationClip introAnimClip;
    [SerializeField]
    private AnimationClip nthIntroAnimClip;
    
    [SerializeField]
    private AnimationClip finishLevelIntroAnimClip;

    [SerializeField]
    private AnimationClip quitLevelIntroAnimClip;

    [SerializeField]
    private Camera sceneCam;
    

    [SerializeField]
    private AudioClip[] swooshHeadClips;
    [SerializeField]
    private AudioSource srcSwoosh;

    [SerializeField]
    private AudioClip sndGoToLevel;
    [SerializeField]
    private AudioClip sndReturnFromLevel;
    
    [SerializeField]
    private AudioSource[] srcsToFadeOut;
    [SerializeField]
    private AudioMixerGroup amxGlobalMusic;

    [SerializeField]
    private Transform xfmLevelRoot;

    [SerializeField]
    private Transform xfmWidgetRoot;

    [SerializeField]
    private bool stayOnLastLevelUnlocked;

    private Interpolator wipeAnimInterpolator;
    private Animation animComp;
    /// <summary>
    /// While true, Update does nothing. Start sets it before any intro runs, each intro coroutine
    /// clears it when done, and FlyToLevel sets it again.
    /// </summary>
    public bool animating;
    private bool paused;
    
    private List<AudioClip> swooshBucket = new List<AudioClip>();

    [SerializeField]
    private float carouselRotateLerp = 0.2f; // lessThan1f

    /// <summary>
    /// Clips are blended by name on this object's Animation component, so each one has to exist on
    /// that component.
    /// </summary>
    [SerializeField]
    private List<AnimationClip> clipsFlyToLevel = new List<AnimationClip>();

    /// <summary>
    /// Kept alive across the level load with DontDestroyOnLoad, then destroyed once the
    /// clipsAfterLevelLoaded have had time to play.
    /// </summary>
    [SerializeField]
    private List<GameObject> objectsToTransitionOnLvlLoad = new List<GameObject>();

    [SerializeField]
    private List<AnimationClip> clipsAfterLevelLoaded = new List<AnimationClip>();

    public List<CarouselLevel> levels = new List<CarouselLevel>();
    /// <summary>
    /// Keyed by each box's level and filled only by GetListOfAllLevels; VisuallyUnlockLevels and
    /// DoReturnFromLevelFinished read it, so it must be filled before they run.
    /// </summary>
    private Dictionary<GameLevel, LevelSelectBox> mapLevelToLevelBox = new Dictionary<GameLevel, LevelSelectBox>();

    /// <summary>
    /// Set by the Notify methods below and polled by DoFirstTimeLevelIntro, which resets it to
    /// false before waiting.
    /// </summary>
    private bool lvlStartAnimFinished;
    private bool lvlUnlockAnimFinished;

    /// <summary>
    /// Found in Start; VisuallyUnlockLevels and DoReturnFromLevelFinished read and change its
    /// unlocked and completed sets.
    /// </summary>
    private LevelProgression progress;

    private float savedWobbleMag;
    private float savedWobbleRange;

    private PauseMenuBase pauseMenuBase;

    private GnogDebug debug;
    private bool didTapRight;
    private bool didTapLeft;
#endregion

#region MONOBEHAVIOUR

    /// <summary>
    /// While paused, Update does not start a fly-to-level.
    /// </summary>
    void MsgPause()
    {
        paused = true;
    }

    /// <summary>
    /// Start adds a SendMessage component for EvtUnpause, which reaches this; EvtPause reaches
    /// MsgPause the same way.
    /// </summary>
    void MsgUnpause()
    {
        paused = false;
    }

#endregion

#region EVENTS

    /// <summary>
    /// This and NotifyLevelStartAnimFinished set the same flag, so either call ends the wait in
    /// DoFirstTimeLevelIntro.
    /// </summary>
    public void NotifyLvlSelIntroAnimFinished()
    {
        this.lvlStartAnimFinished = true;
    }

    public void NotifyLevelOpened(GameLevel lvl)
    {
    }

    public void NotifyLevelStartAnimFinished()
    {
        this.lvlStartAnimFinished = true;
    }

    public void NotifyUnlockAnimFinished()
    {
        this.lvlUnlockAnimFinished = true;
    }

    /// <summary>
    /// FlyToLevel blocks on this after blending clipsFlyToLevel, and it only moves on once
    /// FadeToLevelFinished has been called.
    /// </summary>
    private bool fadeToLevelFinished;
    public void FadeToLevelFinished()
    {
        fadeToLevelFinished = true;
    }

#endregion

#region PRIVATE

    /// <summary>
    /// Collects every Widget directly under xfmWidgetRoot, then builds one CarouselLevel per
    /// LevelSelectBox directly under xfmLevelRoot. Each entry is paired with the widget of the same
    /// name to get its interpolator.
    /// </summary>
    private void GetListOfAllLevels()
    {
        var allWidgets = new List<Widget>();
        // Enumerating a Transform yields only its direct children, so deeper widgets are not
        // found.
        var xfmWidgetRootChildren = xfmWidgetRoot.Cast<Transform>();
        foreach (var trans in xfmWidgetRootChildren)
        {
            var w = trans.gameObject.GetComponent<Widget>();
            if (w)
            {
                allWidgets.Add(w);
            }
        }

        // clear out levels that are already there
        levels.Clear();
        
        int levelCtr = 0;
        var xfmLvlRootChildren = xfmLevelRoot.Cast<Transform>();
        foreach (var child in xfmLvlRootChildren)
        {
            var lvl = child.gameObject.GetComponent<LevelSelectBox>();
            if (lvl)
            {
                var newLevel = new CarouselLevel();
                newLevel.description = child.name;
                newLevel.lvlBox = lvl;
                newLevel.boxOpenInterpolator = null;

                // now try to look up HOLD progress bar for this level
                // NOTE: Expecting the widgets in the scene to all
                //       have the same name as the level select boxes
                //       (they're just the progress bars in the scene 
                //        that are children of nodes named the same
                //        as the level select boxes).
                foreach (var widget in allWidgets)
                {
                    // The first widget with the same name wins; if none matches,
                    // boxOpenInterpolator stays null.
                    if (widget.gameObject.name == lvl.gameObject.name)
                    {
                        newLevel.boxOpenInterpolator = widget.GetComponent<Interpolator>();
                        break;
                    }
                }
                
                // Dictionary.Add throws on a key it already holds, so two boxes carrying the same
                // level stop the scan with an exception.
                mapLevelToLevelBox.Add(newLevel.lvlBox.level, newLevel.lvlBox);

                levels.Add(newLevel);
                ++levelCtr;                
            }
        }
    }

    /// <summary>
    /// Decides per level whether its box starts unlocked, loses its stick, or plays the completed
    /// loop. With a DemoMeta present, it first removes the stick from every listed level except the
    /// demo level and then narrows the list to the demo level alone.
    /// </summary>
    private void VisuallyUnlockLevels()
    {
        GameLevel[] levelsToUnLock = new GameLevel[]
        {
            GameLevel.Candy,
            GameLevel.ForestCabin,
            GameLevel.ForestLog,
            GameLevel.NightBedroom,
            GameLevel.Science,
            GameLevel.Shuttle,
            GameLevel.Synth,
            GameLevel.WaterSub
        };

        // A DemoMeta anywhere in the loaded scenes switches on the demo path.
        var demoMeta = FindObjectOfType<DemoMeta>();
        if (demoMeta)
        {
            // shallow copy
            GameLevel[] levelsToRemoveStickAfterLock = new GameLevel[levelsToUnLock.Length];
            System.Array.Copy(levelsToUnLock, 0, levelsToRemoveStickAfterLock, 0, levelsToUnLock.Length);
            
            // unsnap all levels except our demo level
            foreach (var lvl in levelsToRemoveStickAfterLock)
            {
                if (lvl == demoMeta.demoLevel)
                {
                    continue;
                }
                
                // calling direct method here to avoid overriding snapped state
                // and also this particular method call is unpublished in any 
                // interface for the LevelSelectBoxAr class type...
                var test = mapLevelToLevelBox[lvl].GetComponent<LevelSelectBoxAr>();
                if (test)
                {
                    // DestroyStick is called only on boxes that also have a LevelSelectBoxAr
                    // component.
                    test.DestroyStick();
                }
            }
            
            // make it so the only viable box is the one representing the demo level
            levelsToUnLock = new GameLevel[] { demoMeta.demoLevel };
        }
        
        // for each level to be unlocked, enable the appropriate level select box
        foreach (var lvl in levelsToUnLock)
        {
            // With saving enabled, only levels in progress.unlockedLevels start unlocked and the
            // rest lose their stick. With saving off, every listed level present in the scene
            // starts unlocked.
            if (SaveGameSystem.Instance.saveSystemEnabled)
            {
                // Levels with no box in this scene are skipped, so the fixed list can hold more
                // levels than the scene does.
                if (mapLevelToLevelBox.ContainsKey(lvl))
                {
                    if (progress.unlockedLevels.Contains(lvl))
                    {
                        mapLevelToLevelBox[lvl].StartUnlocked();
                    }
                    else
                    {
                        var test = mapLevelToLevelBox[lvl].GetComponent<LevelSelectBoxAr>();
                        if (test)
                        {
                            test.DestroyStick();
                        }
                    }
                    
                    // Checked separately from unlocking, so a completed level plays its won loop
                    // even if it is not in unlockedLevels.
                    if (progress.completedLevels.Contains(lvl))
                    {
                        mapLevelToLevelBox[lvl].PlayLevelWonItemLoop();
                    }
                }
            }
            else
            {
                if (mapLevelToLevelBox.ContainsKey(lvl))
                {
                    mapLevelToLevelBox[lvl].StartUnlocked();
                }
            }
        }
    }

    /// <summary>
    /// Chooses the intro path from the GameLevelLeavingToken under the Meta object. A token means a
    /// return from a level; no token means first-time AR setup.
    /// </summary>
    private void DetermineIntro()
    {
        var meta = FindObjectOfType<Meta>();
        var leavingToken = meta.gameObject.GetComponentInChildren<GameLevelLeavingToken>();
        
        // Controls stay disabled from here; the intro coroutines push EvtGnogLevelStarts when they
        // finish.
        EventManager.Push(Events.EvtControlsDisabled.ToString(), true);
            
        if (leavingToken)
        {
            switch (leavingToken.reason)
            {
                case GameLevelLeavingToken.LeavingReason.Finish:
                {
                    // Finish and Quit start the same coroutine, which checks the token's reason
                    // itself to decide whether to record a completed level.
                    StartCoroutine(DoReturnFromLevelWipe(leavingToken.level, leavingToken));
                    
                    break;
                }
                case GameLevelLeavingToken.LeavingReason.Quit:
                {
                    StartCoroutine(DoReturnFromLevelWipe(leavingToken.level, leavingToken));
                    
                    break;
                }
                case GameLevelLeavingToken.LeavingReason.Unknown:
                {
                    // Returns before the token is destroyed and before CurrentLevel is set, so no
                    // intro runs and animating stays true.
                    Debug.LogError("[GNOG ERROR] LevelSelectCarousel starts with Unknown return-from-level reason.");
                    return;
                }
            }

            // the token component was added in-code to the level observer, so destroy it here
            Destroy(leavingToken);
        }
        else
        {
            // Returns early because DoFirstTimeArSetup sets CurrentLevel to ArLvlSelCarousel
            // itself once the anchor is approved.
            var mobileArLaunch = FindObjectOfType<MobileArLaunchListener>();
            StartCoroutine(DoFirstTimeArSetup());
            return;
        }
        
        // Reached only on the Finish or Quit path.
        GameLevelObserver.Instance.CurrentLevel = GameLevel.LevelSelectCarousel;
    }
    
    /// <summary>
    /// For each listed source, routes it to the global music mixer group and adds an Interpolator
    /// that starts at the current volume and is driven toward 0 with low-pass smoothing. A
    /// DriveAudioVolumeWithInterpolator applies that value to the source, and a HandoffThing is set
    /// to 8 seconds before deletion.
    /// </summary>
    private void FadeOutLvlSelAudio()
    {
        foreach (var src in srcsToFadeOut)
        {
            src.outputAudioMixerGroup = amxGlobalMusic;

            var go = src.gameObject;
            var srcFadeOut = go.AddComponent<DriveAudioVolumeWithInterpolator>();
            var interp = go.AddComponent<Interpolator>();
            interp.Value = src.volume;
            srcFadeOut.interpolator = interp;
            srcFadeOut.srcAudio = src;
            
            interp.GoTo(new SmoothingData(0.0f, 0.01f, 0.0f), Smoothing.LowPass);

            var handoff = go.AddComponent<HandoffThing>();
            handoff.timeBeforeDeletion = 8.0f;
            handoff.Handoff();
        }
    }

    /// <summary>
    /// Maps a level to its achievement id; any level not listed leaves the id as string.Empty,
    /// which is still passed on.
    /// </summary>
    void FinishedLevelAchivement(GameLevel level)
    {
        string achievementName = string.Empty;

        switch(level)
        {
            case GameLevel.Candy:
            {
                achievementName = "ACHIEVEMENT_ID_FINISHED_CANDY";
                break;
            }
            case GameLevel.Elevator:
            {
                achievementName = "ACHIEVEMENT_ID_FINISHED_ELEVATOR";
                break;
            }
            case GameLevel.ForestCabin:
            {
                achievementName = "ACHIEVEMENT_ID_FINISHED_CABIN";
                break;
            }
            case GameLevel.ForestLog:
            {
                achievementName = "ACHIEVEMENT_ID_FINISHED_LOG";
                break;
            }
            case GameLevel.NightBedroom:
            {
                achievementName = "ACHIEVEMENT_ID_FINISHED_BEDROOM";
                break;
            }
            case GameLevel.Science:
            {
                achievementName = "ACHIEVEMENT_ID_FINISHED_LAB";
                break;
            }
            case GameLevel.Shuttle:
            {
                achievementName = "ACHIEVEMENT_ID_FINISHED_SHUTTLE";
                break;
            }
            case GameLevel.Synth:
            {
                achievementName = "ACHIEVEMENT_ID_FINISHED_SYNTH";
                break;
            }
            case GameLevel.WaterSub:
            {
                achievementName = "ACHIEVEMENT_ID_FINISHED_SUBMARINE";
                break;
            }
            default:
            {
                break;
            }
        }

        GnogAchievements.Instance.AwardAchievement(achievementName);
    }

    /// <summary>
    /// Looks up PauseMenuBase once and caches it for later calls.
    /// </summary>
    private bool PauseMenuIsPaused()
    {
        if (null == pauseMenuBase)
        {
            pauseMenuBase = FindObjectOfType<PauseMenuBase>();
        }
        return pauseMenuBase.IsPaused();
    }

    /// <summary>
    /// Ends the AR session and signals the launch listener that no camera is available. It then
    /// leaves based on ArRequestLevel: TitleScreenMobile loads that scene directly,
    /// LevelSelectCarousel reloads this scene through DoReturnToLvlSel, and any other value leaves
    /// the scene where it is.
    /// </summary>
    private void AbortArReturnToMenu()
    {
        // Wipe out the ARKit scene pretty brutally
	    IosArMeta.Instance.FinishArSession();

        // Notify ArSceneSetup there was a camera issue.
        var arListener = FindObjectOfType<MobileArLaunchListener>();
        if (arListener)
        {
            arListener.SignalAbortArNoCamera();
        }

        var mobileArLaunch = FindObjectOfType<MobileArLaunchListener>();
        if (mobileArLaunch)
        {
            // The same listener is looked up a second time; with no listener present, nothing is
            // loaded.
            switch (mobileArLaunch.ArRequestLevel)
            {
                case GameLevel.TitleScreenMobile:
                {
                    // Emergency return, as there is no lvl sel carousel || waiting room on iOS.
                    SceneManager.LoadScene(Utility.GameLevelToLevelName(mobileArLaunch.ArRequestLevel));
                    break;
                }
                case GameLevel.LevelSelectCarousel:
                {
                    StartCoroutine(DoReturnToLvlSel());
                    break;
                }
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Loads a fresh copy of the level-select scene additively, makes it active, then unloads the
    /// scene holding this object.
    /// </summary>
    private IEnumerator DoReturnToLvlSel()
    {
        GameLevel lvl = GameLevel.LevelSelectCarousel;

        // load load load
        AsyncOperation async 
        = SceneManager.LoadSceneAsync(
            Utility.GameLevelToLevelName(lvl), LoadSceneMode.Additive);
        // Polled once per frame until the additive load reports done, so the new scene exists
        // before it is activated.
        while (false == async.isDone)
        {
            yield return null; // yield for multiple frames
        }

        Utility.ActivateNextScene(Utility.GameLevelToLevelName(lvl));

        // unload unload unload
        SceneManager.UnloadSceneAsync(gameObject.scene);
    }

	/// <summary>
	/// Waits for the user to approve the AR anchor, aborting back to the menu if camera permission
	/// is denied while waiting. It then hides the detected planes and starts the intro.
	/// </summary>
	private IEnumerator DoFirstTimeArSetup()
	{
	    var setup = FindObjectOfType<ArSceneSetup>();
		var arListener = FindObjectOfType<MobileArLaunchListener>();

		// Wait for ARKit scene setup to finish before allowing rest of coroutine to run.
		while (!IosArMeta.Instance.IsUserAnchorApproved)
		{
            // Checked on every frame of the wait, so a denial at any point ends the coroutine
            // through AbortArReturnToMenu.
            if (IosArMeta.CameraPermission.Denied == IosArMeta.Instance.IsCameraPermissionGranted)
            {
                AbortArReturnToMenu();
                yield break;
            }

            // wait
            yield return null;
		}
		
		// Scene is set up, now hide all visible planes.
		// (This must be done *after* the Lvl Sel object is in the scene so we
		//  don't accidentally destroy the balloon spawning node, and must be
		//  done after the anchor has been approved so ARKit core is running.)
		if (null != IosArMeta.Instance.AnchorManager)
		{
			IosArMeta.Instance.AnchorManager.HideAllVisiblePlanes();
		}

		// Passing false skips the frozen first frame and plays nthIntroAnimClip instead of
		// introAnimClip.
		StartCoroutine(DoFirstTimeLevelIntro(false));

		GameLevelObserver.Instance.CurrentLevel = GameLevel.ArLvlSelCarousel;
	}

    /// <summary>
    /// Waits until this scene is active and this object is active, builds and unlocks the level
    /// list, plays an intro clip, and waits for the start notification. It then clears animating so
    /// Update can start a fly-to-level.
    /// </summary>
    private IEnumerator DoFirstTimeLevelIntro(bool firstTime)
    {
        // wait until lvlSel scene is activated
        while (SceneManager.GetActiveScene() != gameObject.scene 
            || !gameObject.activeInHierarchy)
        {
            yield return null;
        }

        // Order matters: VisuallyUnlockLevels reads mapLevelToLevelBox, which this call fills.
        GetListOfAllLevels();
        VisuallyUnlockLevels();
        
        if (firstTime)
        {
            if (introAnimClip)
            {
                // Speed 0 with full weight holds the clip at its first frame, so objects take
                // their starting pose before the fly-in.
                animComp[introAnimClip.name].speed = 0.0f;
                animComp.Blend(introAnimClip.name, 1.0f, 0.0f);
            }

            // wait for one frame objects to settle into position before letting them flyin
            while (SceneManager.GetActiveScene() != gameObject.scene 
                || !gameObject.activeInHierarchy)
            {
                yield return null;
            }
            // One extra frame lets the held pose settle before the clip is released at speed 1
            // below.
            yield return null;
        }

        if (firstTime)
        {
            if (introAnimClip)
            {
                animComp[introAnimClip.name].speed = 1.0f;
                animComp.Blend(introAnimClip.name, 1.0f, 0.0f);
            }
        }
        else
        {
            if (nthIntroAnimClip)
            {
                animComp.Blend(nthIntroAnimClip.name, 1.0f, 0.0f);
            }
        }

        // Reset here so a notification from an earlier animation cannot end this wait early.
        lvlStartAnimFinished = false;
        while (false == lvlStartAnimFinished)
        {
            yield return null;
        }

        EventManager.Push(Events.EvtGnogLevelStarts.ToString(), null);
        // From here Update starts watching the drawer interpolators.
        animating = false;
        
        if (firstTime)
        {
            // Written only on the firstTime path.
            SaveGameSystem.Instance.SetBool("DATA_PLAYED_LVLSEL_INTRO", true);
        }
    }

    /// <summary>
    /// After this scene becomes active, awards any achievements queued for level select, rebuilds
    /// the level list and, on Finish, records the finished level. It then refreshes unlock visuals,
    /// plays nthIntroAnimClip for its length, and clears animating.
    /// </summary>
    private IEnumerator DoReturnFromLevelWipe(GameLevel level, GameLevelLeavingToken leavingToken)
    {
        if (leavingToken.finishesGame)
        {

        }

        // wait until lvlSel scene is activated
        while (SceneManager.GetActiveScene() != gameObject.scene 
            || !gameObject.activeInHierarchy)
        {
            yield return null;
        }

        foreach (var achName in GnogAchievements.Instance.delayedCheevosToLvlSel)
        {
            GnogAchievements.Instance.AwardAchievement(achName);
        }
        GnogAchievements.Instance.delayedCheevosToLvlSel.Clear();

        GetListOfAllLevels();

        // Waited on with yield return, so the completed and unlocked sets are updated before
        // VisuallyUnlockLevels reads them and the new sequels show as unlocked.
        if (GameLevelLeavingToken.LeavingReason.Finish == leavingToken.reason)
        {
            yield return StartCoroutine(DoReturnFromLevelFinished(level));
        }


        VisuallyUnlockLevels();

        if (nthIntroAnimClip)
        {
            animComp.Blend(nthIntroAnimClip.name, 1.0f, 0.0f);
        }
        // Waits the full clip length so Update stays blocked until the return animation ends.
        yield return new WaitForSeconds(nthIntroAnimClip.length);

        animating = false;
        EventManager.Push(Events.EvtGnogLevelStarts.ToString(), null);
    }

    /// <summary>
    /// Marks the level completed, awards its achievement and any queued ones, and adds each of its
    /// sequels to unlockedLevels. Those sets can only grow here.
    /// </summary>
    private IEnumerator DoReturnFromLevelFinished(GameLevel level)
    {
        // True only the first time this level is finished; only then does the box play its win
        // animation.
        bool finishedANewLevel = false == progress.completedLevels.Contains(level);
        if (finishedANewLevel)
        {
            progress.completedLevels.Add(level);
        }

        // Awarded on every finish, not just the first.
        FinishedLevelAchivement(level);

        // Play an animation on this level's widget.
        if (mapLevelToLevelBox.ContainsKey(level))
        {
            LevelSelectBox levelBox = mapLevelToLevelBox[level];
            if (finishedANewLevel)
            {
                levelBox.PlayReturnWinAnimation();
            }
        }

        var numCompleteLvls = progress.completedLevels.Count;

        // A second pass catches achievements queued by the award above.
        foreach (var achName in GnogAchievements.Instance.delayedCheevosToLvlSel)
        {
            GnogAchievements.Instance.AwardAchievement(achName);
        }
        GnogAchievements.Instance.delayedCheevosToLvlSel.Clear();

        yield return null; // allow the ding ding one frame to settle...

        // Sequels already unlocked are skipped, so no duplicates are added.
        GameLevel[] sequels = progress.GetSequelsFromLevel(level);
        if (sequels != null)
        {
            foreach (var sequelLvl in sequels)
            {
                if (!progress.unlockedLevels.Contains(sequelLvl))
                {
                    progress.unlockedLevels.Add(sequelLvl);
                }
            }
        }
    }

    /// <summary>
    /// Disables controls, drops the cursor scene, and loads the chosen level in the background
    /// while the box and carousel animations play. It then destroys the level boxes, activates the
    /// new scene, unloads level select, and finally destroys the objects carried across together
    /// with this one.
    /// </summary>
    private IEnumerator FlyToLevel(CarouselLevel level)
    {
        var lvlSelScene = gameObject.scene;


        // Set before the first yield; StartCoroutine runs the body up to that yield at once, so
        // Update is blocked from the very next frame.
        this.animating = true;

        var lvlBox = level.lvlBox;
        EventManager.Push(Events.EvtControlsDisabled.ToString(), true);
        srcSwoosh.PlayOneShot(sndGoToLevel);

        {
            var cursor = FindObjectOfType<CursorControls>();
            Destroy(cursor);
            SceneManager.UnloadSceneAsync("Cursor");
        }

        // wait for the cursor to break down
        yield return null;

        // load in the common save load scene that is used between
        // transitioning between levels when saving/loading cross-level data
        SceneManager.LoadSceneAsync("SaveLoadIcon", LoadSceneMode.Additive);

        // let lvl sel object play its animation
        lvlBox.PlaySelectedAnimation();

        // async load load load
        LevelMaster levelMaster = FindObjectOfType<LevelMaster>();
        string thisLevelName = Utility.GameLevelToLevelName(levelMaster.thisLevel);
        string nextLevelName = Utility.GameLevelToLevelName(lvlBox.level);
        // The load starts here so it runs during the box transition and fade below.
        AsyncOperation async = Utility.LoadSceneAsync(nextLevelName);

        // start level box transitioning 
        // wait for level box to finish animation
        lvlBox.PlayTransitionAnimation();
        while (false == lvlBox.IsTransitionFinished())
        {
            yield return null;
        }

        // Speed-up thy load times
        FadeOutLvlSelAudio();

        // These objects are not unloaded with the level-select scene at the end of this coroutine.
        foreach (var go in objectsToTransitionOnLvlLoad)
        {
            DontDestroyOnLoad(go);
        }

        // call the animation portion that goes into the level
        {
            foreach (var clip in clipsFlyToLevel)
            {
                animComp.Blend(clip.name, 1.0f, 0.0f); // must be animation on this object
            }

            // Waits for FadeToLevelFinished before destroying the boxes.
            while (false == this.fadeToLevelFinished)
            {
                yield return null;
            }

            foreach (var lvlBoxToReckon in levels)
            {
                Destroy(lvlBoxToReckon.lvlBox.gameObject);
            }
        }

        // wait for loading to complete
        while (false == async.isDone)
        {
            // Waits for the background load before the scene can be activated.
            yield return null; // come back after one frame
        }
        yield return null; // delay a bit?

        // tell fade object that we're ok to fade now that it's loaded in
        var load = FindObjectOfType<SaveLoadInstantaneous>();
        // Tells the SaveLoadInstantaneous object, if present, that the load has ended.
        if (load)
        {
            load.ended = true;
        }

        Scene nextLevelScene = SceneManager.GetSceneByName(nextLevelName);
        Utility.ActivateNextScene(nextLevelName);

        // unload levelSelectCarousel animation stuff
        SceneManager.UnloadSceneAsync(lvlSelScene);

        // Takes the longest clip so the wait below covers them all; for clips of 1.2 s and 2.0 s,
        // the wait is 2.1 s.
        float maxTime = -1.0f;
        foreach (var clip in clipsAfterLevelLoaded)
        {
            if (clip.length > maxTime)
            {
                maxTime = clip.length;
            }
        }

        foreach (var clip in clipsAfterLevelLoaded)
        {
            animComp.Blend(clip.name, 1.0f, 0.0f); // must be animation on this object
        }

        yield return new WaitForSeconds(maxTime + 0.1f);


        foreach (var go in objectsToTransitionOnLvlLoad)
        {
            Destroy(go);
        }

        // Destroys this object, ending the carousel once its carried objects are gone.
        Destroy(gameObject);

        yield return null;
    }
#endregion

#region MONOBEHAVIOUR_FRAMES
    /// <summary>
    /// Hides the level boxes until the intro runs, and starts the AR session before Start checks
    /// for the anchor.
    /// </summary>
    void Awake()
    {
        this.xfmLevelRoot.gameObject.SetActive(false);
        IosArMeta.Instance.StartArSession();
    }

    // Use this for initialization
    IEnumerator Start()
    {
        // Set before DetermineIntro so Update cannot start a fly-to-level during the intro.
        animating = true;
        animComp = GetComponent<Animation>();
        progress = FindObjectOfType<LevelProgression>();

        DetermineIntro();

        // Waits one frame before wiring the pause and unpause messages.
        yield return null;

        Utility.AddSendMessageComponent(gameObject, Events.EvtPause);
        Utility.AddSendMessageComponent(gameObject, Events.EvtUnpause);
    }

    // Update is called once per frame
    void Update()
    {
        // Blocks the check while an intro or fly-to-level runs, or while paused.
        if (animating || paused)
            return;

        for (int i = 0, c = levels.Count; i < c; ++i)
        {
            if (null != levels[i].boxOpenInterpolator)
            {
                // this only works in valid theory because the drawers don't overlap
                // otherwise you can't start opening a box with the interpolator
                // at a greater value as well.
                if (0.95f < levels[i].boxOpenInterpolator.Value)
                {
                    // Once FlyToLevel has set animating, later frames stop here; within this same
                    // loop, though, another box above 0.95 can also start.
                    StartCoroutine(FlyToLevel(levels[i]));
                }
            }
        }
    }
#endregion
}

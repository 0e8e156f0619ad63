/*
 * Runs the garage intro as a chain of coroutines. Start sets flags and launches DoFirstTimeStart,
 * which plays the opening camera move, spawns the cursor, optionally waits for the player to move
 * it, fades in the cursor-ready clips and then starts DoLevel. DoLevel waits for the garage door
 * interpolator to pass `garageHandleFallsVal`, tears down the controls, and plays the handle,
 * head-explosion and particle clips timed against the intro song. It then records the intro as
 * played and activates the next scene, which has been loading in the background. GetNextLevelName
 * and LevelNameToGameLevel give that scene's name and enum so GameLevelObserver knows the current
 * level.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using InControl;

public class IntroGarageMaster:MonoBehaviour
{
    /// <summary>
    /// The cursor-only camera mirrors this camera. LateUpdate copies it every frame outside mobile
    /// and VR; in VR only its field of view is copied, once.
    /// </summary>
    [SerializeField] Camera mainCam;
    [SerializeField] Camera cursorOnlyCam;
    /// <summary>
    /// Groups the animation components, clips and audio that drive the sequence. Clips are looked
    /// up by name on the Animation components, so each clip must be registered on the component it
    /// is played from.
    /// </summary>
    [System.Serializable] public class Watched
    {
        public Animation cameraAnimComp;
        public Animation headAnimComp;
        public Animation garageAnimComp;

        public AnimationClip initialCameraMotion;
        public AnimationClip joystickWiggleFadeIn;
        public AnimationClip handleClip;
        public AnimationClip cameraEndClip;
        public AnimationClip headExplodeClip;
        public AnimationClip particleSequenceClip;

        public Interpolator garageDoorInterpolator;
        public AudioSource srcIntroSong;
        /// <summary>
        /// Playback time of `srcIntroSong`, in seconds, that the sequence waits for after the head
        /// explosion before starting the particle clip.
        /// </summary>
        public float introSongExplosionTimer = 9.7f;
    }
    public Watched watched;

    /// <summary>
    /// Parallel arrays: clip i plays on component i. Loops run to the clips array length, so the
    /// components array needs at least that many entries.
    /// </summary>
    [SerializeField] Animation[] onCursorReadyFadeComps;
    [SerializeField] AnimationClip[] onCursorReadyFadeClips;

    /// <summary>
    /// Blended in once the handle has fallen; a targetWeight of 0 is treated as 1.
    /// </summary>
    [SerializeField] AnimCompAndClip[] onHandleFinishedClips;

    /// <summary>
    /// Destroyed at the start of DoLevel.
    /// </summary>
    [SerializeField] GameObject cursorIntroClickwall;

    [SerializeField] AudioMixerSnapshot audSongSnapshot;
    /// <summary>
    /// Applied immediately in OnDestroy.
    /// </summary>
    [SerializeField] AudioMixerSnapshot audFadedOutSnapshot;

    LevelMaster levelMaster;
    GnogDebug debug;

    /// <summary>
    /// Set in Start when the next-level resolver is a demo or generic one. It makes
    /// SaveIntroFinished delete the save data instead of marking the intro as played.
    /// </summary>
    bool alwaysDoFirstTime;
    bool doingFirstTime;

    /// <summary>
    /// Sum of squared per-frame cursor screen displacements, used only in standalone VR; it is
    /// reset each time DoWaitForUserInput starts.
    /// </summary>
    float cumulativeWiggle;
    bool resetCursorCam;
    /// <summary>
    /// Threshold for cumulativeWiggle. For example, frames moving 0.6 px each add 0.36 apiece: 0.72
    /// after two frames is below 1.0, and 1.08 after three frames ends the wait.
    /// </summary>
    [SerializeField] float vrWiggleBeforeIntro = 1.0f;

    /// <summary>
    /// Door interpolator value past which the controls are torn down. DoLevel raises the field by
    /// .01 for its exit test, so with .75 the controls go once the value exceeds .75 and the loop
    /// ends at .76.
    /// </summary>
    public float garageHandleFallsVal = .75f;

    /// <summary>
    /// A mobile intro skips the joystick wiggle fade-in and the wait for input, and LateUpdate
    /// leaves the cursor camera alone.
    /// </summary>
    [SerializeField] bool isMobileIntro;

    /// <summary>
    /// Seconds the mixer takes to reach the song snapshot after the handle clip finishes.
    /// </summary>
    [SerializeField] float txnToSongTime = 8f;

    /// <summary>
    /// Starts from the name of `levelMaster.nextLevel` and appends "-vr" for non-mobile VR. An
    /// INextLevelResolver in the scene overrides this with any non-empty result. Without a resolver
    /// and with an empty name, the method falls back to the scene at the next build index; if none
    /// exists, it returns the empty string. It needs `levelMaster`, which Start assigns.
    /// </summary>
    string GetNextLevelName()
    {
        string nextLevelName = Gnog.Utility.GameLevelToLevelName(levelMaster.nextLevel);
        if (Gnog.Utility.GetVrEnabled()&&!Gnog.Utility.IsMobile())
        {
            nextLevelName = nextLevelName + "-vr";
        }

        INextLevelResolver nlMaster = FindObjectOfType<INextLevelResolver>();
        //if we find one
        if (nlMaster)
        {
            //tell it we've reached this level each time previous level has been won, and then it will evaluate the next level...
            string resolvedLevel = nlMaster.GetNextLevelName(GameLevel.IntroCharacter);
            // An empty result from the resolver keeps the locally computed name.
            if (string.Empty != resolvedLevel)
            {
                nextLevelName = resolvedLevel;
            }
        }
        else if (string.Empty == nextLevelName)
        {
            //EDITOR ONLY SCENARIO - ONLY HAPPENS IF GAME "NextLevel" is not assigned in enum GameLevel
            Scene curr = SceneManager.GetActiveScene();
            // For example, an active scene at build index 3 yields the file name, without
            // extension, of the scene at index 4.
            int nextBuildIndex = curr.buildIndex + 1;
            string nextPath = SceneUtility.GetScenePathByBuildIndex(nextBuildIndex);
            if (!string.IsNullOrEmpty(nextPath))
            {
                nextLevelName = System.IO.Path.GetFileNameWithoutExtension(nextPath);
            }
        }

        return nextLevelName;
    }

    /// <summary>
    /// Polled once per frame: Action4 and Space count only on the frame they go down, and the touch
    /// check needs five or more touches at the same time.
    /// </summary>
    bool SkipIntroPressed()
    {
        if ((InputManager.ActiveDevice.Action4.WasPressed) || (Input.GetKeyDown(KeyCode.Space)) || (5<=Gnog.Utility.GetTouchCount()))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Polls every frame, with no time limit, until a CursorSpawner exists, then forces it to
    /// spawn.
    /// </summary>
    IEnumerator SpawnCursor()
    {
        var spawner = FindObjectOfType<CursorSpawner>();
        while (null == spawner)
        {
            yield return null;
            spawner = FindObjectOfType<CursorSpawner>();
        }
        spawner.ForceSpawn();
        yield break;
    }

    /// <summary>
    /// In VR on PlayStation or standalone, everything from the first "-vr" onward is cut before
    /// matching, so "candy-vr" becomes "candy" and then Candy. The name must contain "-vr" on that
    /// path, since Remove is given the IndexOf result. Names that match nothing return None.
    /// </summary>
    GameLevel LevelNameToGameLevel(string name)
    {
        if (Gnog.Utility.GetVrEnabled())
        {
            if (Gnog.Utility.IsPlayStation() || Gnog.Utility.IsStandalone())
            {
                int vrIndex = name.IndexOf("-vr");
                name = name.Remove(vrIndex);
            }
            else if (Gnog.Utility.IsMobile())
            {
                //don't remove the -vr for mobile, we won't reach this point in the code
            }
        }
        if ("candy" == name)
        {
            return GameLevel.Candy;
        }
        else if ("elevator" == name)
        {
            return GameLevel.Elevator;
        }
        else if ("forestCabin" == name)
        {
            return GameLevel.ForestCabin;
        }
        else if ("forestLog" == name)
        {
            return GameLevel.ForestLog;
        }
        else if ("nightBedroom" == name)
        {
            return GameLevel.NightBedroom;
        }
        else if ("scienceLab" == name)
        {
            return GameLevel.Science;
        }
        else if ("spaceShuttle" == name)
        {
            return GameLevel.Shuttle;
        }
        else if ("synth" == name)
        {
            return GameLevel.Synth;
        }
        else if ("waterSubmarine" == name)
        {
            return GameLevel.WaterSub;
        }
        else if("levelSelect-carousel"==name)
        {
            return GameLevel.LevelSelectCarousel;
        }
        else if ("levelSelect-carousel-ar" == name)
        {
            return GameLevel.ArLvlSelCarousel;
        }
        else if ("gnar_nightBedroom" == name)
        {
            return GameLevel.ArBedroom;
        }
        else if ("gnar_synth" == name)
        {
            return GameLevel.ArSynth;
        }
        else if ("flow-r" == name)
        {
            return GameLevel.ArFlowr;
        }
        return GameLevel.None;
    }

    void SaveIntroFinished()
    {
        // Demo runs wipe the saved data so the next launch starts fresh; otherwise the intro is
        // flagged as played.
        if (alwaysDoFirstTime)
        {
            SaveGameSystem.Instance.DeleteGameData();
        }
        else
        {
            SaveGameSystem.Instance.SetBool("DATA_PLAYED_GARAGE_INTRO", true);
        }
        // Frees assets that are no longer referenced before the next scene takes over.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Destroys the control objects for the current platform, unloads the "Cursor" scene and
    /// announces that controls are disabled. DoLevel's controlsDisabled flag makes this run once
    /// per pass.
    /// </summary>
    void DestroyControllers()
    {
        switch (Gnog.Utility.GetPlatformType())
        {
            case PlatformType.Mobile:
                {
                    TouchControls[] touchControls = FindObjectsOfType<TouchControls>();
                    foreach (var i in touchControls)
                    {
                        Destroy(i.gameObject);
                    }
                }
                break;
            case PlatformType.PlayStation:
                {
                    JoystickControls[] joystickControls = FindObjectsOfType<JoystickControls>();
                    foreach (var i in joystickControls)
                    {
                        Destroy(i.gameObject);
                    }
                }
                break;
            case PlatformType.Standalone:
                {
                    MouseControls[] mouseControls = FindObjectsOfType<MouseControls>();
                    foreach (var i in mouseControls)
                    {
                        Destroy(i.gameObject);
                    }
                    JoystickControls[] joystickControls = FindObjectsOfType<JoystickControls>();
                    foreach (var i in joystickControls)
                    {
                        Destroy(i.gameObject);
                    }
                    TactileVrControls[] tactileVrControls = FindObjectsOfType<TactileVrControls>();
                    foreach (var i in tactileVrControls)
                    {
                        Destroy(i.gameObject);
                    }
                }
                break;
            default:
                break;
        }
        SceneManager.UnloadSceneAsync("Cursor");

        EventManager.Push(Events.EvtControlsDisabled.ToString(), new object[] { true });
    }

    /// <summary>
    /// Returns once the player moves. In standalone VR, the accumulated squared cursor movement
    /// must reach vrWiggleBeforeIntro. Otherwise any left-stick axis beyond 0.05 or any change in
    /// cursor position is enough. While no CursorControls exists, it retries every 0.1 s, seeding
    /// prevPos so the jump from zero is not counted as movement.
    /// </summary>
    IEnumerator DoWaitForUserInput()
    {
        CursorControls cursor = FindObjectOfType<CursorControls>();
        cumulativeWiggle = 0;
        Vector2 prevPos = Vector2.zero;
        Vector2 currPos = Vector2.zero;
        while (true)
        {
            yield return null;

            if (cursor)
            {
                currPos = cursor.GetScreenPosition();
                if (Gnog.Utility.GetVrEnabled() && PlatformType.Standalone == Gnog.Utility.GetPlatformType())
                {
                    cumulativeWiggle = cumulativeWiggle + (prevPos - currPos).sqrMagnitude;
                    if (vrWiggleBeforeIntro <= cumulativeWiggle)
                    {
                        break;
                    }
                }
                else
                {
                    
                    //if left joystick movement at all
                    if ((0.05f < Mathf.Abs(InputManager.ActiveDevice.LeftStickX.Value)) ||
                        (0.05f < Mathf.Abs(InputManager.ActiveDevice.LeftStickY.Value)))
                    {
                        break;
                    }
                    //if mouse movement at all
                    if (0f < (prevPos - currPos).sqrMagnitude)
                    {
                        break;
                    }
                }
                // Updated only after the checks so each frame compares against the previous
                // frame's position.
                prevPos = currPos;
            }
            else
            {
                cursor = FindObjectOfType<CursorControls>();
                if(cursor)
                {
                    prevPos = cursor.GetScreenPosition();
                }
                yield return new WaitForSeconds(.1f);
            }
        }
        yield break;
    }

    /// <summary>
    /// Camera follow and wiggle are switched off only when both are found, and they are turned back
    /// on together before DoLevel starts.
    /// </summary>
    IEnumerator DoFirstTimeStart()
    {
        //small hack - if intro is played before onCreate for controls, then vr guidance animations played too early
        EventManager.Push(Events.EvtControlsDisabled.ToString(), new object[] { true });

        GnogCursorFollow cursorFollow = FindObjectOfType<GnogCursorFollow>();
        GnogJoystickWiggle wiggle = FindObjectOfType<GnogJoystickWiggle>();

        if ((cursorFollow)&&(wiggle))
        {
            cursorFollow.enabled = false;
            wiggle.enabled = false;
        }

        // In a debug build with DEBUG_TRIANGLE_WINS_LEVELS set, the skip input jumps straight to
        // DoDbgSkipLevel during the opening camera move.
        bool canSkipAnimation = false;
        if (debug && debug.DEBUG_IS_DEBUG_BUILD)
        {
            canSkipAnimation = debug.DEBUG_TRIANGLE_WINS_LEVELS;
        }

        string nextLevelName = GetNextLevelName();
        AsyncOperation async = null;

        // Blending to weight 1 with zero fade starts the clip at full weight right away.
        watched.cameraAnimComp.Blend(watched.initialCameraMotion.name, 1, 0);
        while (watched.cameraAnimComp.IsPlaying(watched.initialCameraMotion.name))
        {
            yield return null;
            if (canSkipAnimation && (SkipIntroPressed()) && (null == async))
            {
                StartCoroutine(DoDbgSkipLevel(nextLevelName));
                yield break;
            }
        }

        if (Gnog.Utility.GetVrEnabled())
        {
            // LateUpdate does not sync the cursor camera in VR, so its field of view is matched
            // once here.
            cursorOnlyCam.fieldOfView = mainCam.fieldOfView;
        }
        // Waits for the cursor to spawn before any fade-in or input wait.
        yield return StartCoroutine(SpawnCursor());
        if ((isMobileIntro)||(Gnog.Utility.GetVrEnabled()))
        {
            //do nothing about joystick wiggle fade in
        }
        else
        {
            watched.cameraAnimComp.Blend(watched.joystickWiggleFadeIn.name, 1, 0);
            while (watched.cameraAnimComp.IsPlaying(watched.joystickWiggleFadeIn.name))
            {
                yield return null;
            }
            yield return null;
            yield return StartCoroutine(DoWaitForUserInput());
        }
        for (int i = 0; i < onCursorReadyFadeClips.Length; ++i)
        {
            // Speed is forced to 1 so each clip plays forward from wherever it was left.
            onCursorReadyFadeComps[i][onCursorReadyFadeClips[i].name].speed = 1;
            onCursorReadyFadeComps[i].Play(onCursorReadyFadeClips[i].name);
        }

        if ((cursorFollow) && (wiggle))
        {
            cursorFollow.enabled = true;
            wiggle.enabled = true;
        }

        // DoLevel runs as its own coroutine; this one ends here.
        StartCoroutine(DoLevel());
    }

    IEnumerator DoLevel()
    {
        bool canSkipAnimation = false;
        bool doSkipAnimation = false;
        // Looked up again here so DoLevel works even when started without Start's lookup.
        debug = FindObjectOfType<GnogDebug>();
        if (debug && debug.DEBUG_IS_DEBUG_BUILD)
        {
            canSkipAnimation = debug.DEBUG_TRIANGLE_WINS_LEVELS;
        }

        //destroy cursor clickwall - player has had chance to wiggle cursor, and gnog has gone through intro
        Destroy(cursorIntroClickwall);

        EventManager.Push(Events.EvtGnogLevelStarts.ToString(), null);
        bool doneFadeIns = false;
        bool controlsDisabled = false;
        // The unmodified threshold tears down the controls, and the raised value ends the loop one
        // .01 later. Each run of DoLevel raises the public field again.
        float disableControlThresh = garageHandleFallsVal;
        garageHandleFallsVal = garageHandleFallsVal + .01f;//tiny hack...
        CursorControls cursor = FindObjectOfType<CursorControls>();
        while (garageHandleFallsVal>watched.garageDoorInterpolator.Value)
        {
            if (!cursor)
            {
                cursor = FindObjectOfType<CursorControls>();
            }
            // Camera follow and wiggle are re-enabled only after every fade clip has stopped
            // playing.
            if (doingFirstTime && !doneFadeIns)
            {
                //wait to enable cursor control
                bool doneFadingin = true;
                for (int i = 0; i < onCursorReadyFadeClips.Length; ++i)
                {
                    if (onCursorReadyFadeComps[i].IsPlaying(onCursorReadyFadeClips[i].name))
                    {
                        doneFadingin = false;
                        break;
                    }
                }
                if (doneFadingin)
                {
                    doneFadeIns = true;
                    GnogCursorFollow cameraFollow = FindObjectOfType<GnogCursorFollow>();
                    GnogJoystickWiggle cameraWiggle = FindObjectOfType<GnogJoystickWiggle>();
                    if ((cameraFollow) && (cameraWiggle))
                    {
                        cameraFollow.enabled = true;
                        cameraWiggle.enabled = true;
                    }
                }
            }
            if (canSkipAnimation && (SkipIntroPressed()))
            {
                doSkipAnimation = true;
                break;
            }
            // A CursorControls must exist by this point, since its GameObject is destroyed here.
            if (!controlsDisabled&&(disableControlThresh<watched.garageDoorInterpolator.Value))
            {
                controlsDisabled = true;
                Destroy(cursor.gameObject);
                DestroyControllers();
            }
            yield return null;
        }
        // This catches the case where the loop ended before the threshold test fired. That happens
        // when skipped, or when the door value jumped from below .75 to .76 or more between
        // frames.
        if (!controlsDisabled)
        {
            controlsDisabled = true;
            DestroyControllers();
        }

        foreach (AnimCompAndClip i in onHandleFinishedClips)
        {
            float weight = i.targetWeight;
            if (0 == weight)
            {
                weight = 1f;
            }
            i.animationComp.Blend(i.animationClip.name, weight, i.fadeLength);
        }

        Ps4ControllerModel vrController = FindObjectOfType<Ps4ControllerModel>();
        if (vrController)
        {
            Destroy(vrController.gameObject);
        }

        GenericVrWandControls vrCtl = FindObjectOfType<GenericVrWandControls>();
        if (vrCtl)
        {
            Destroy(vrCtl.gameObject);
        }

        CursorFading fading = FindObjectOfType<CursorFading>();
        if (fading)
        {
            fading.RestFast();
            fading.Disabled=true;
        }

        // Removes every MonoBehaviour on the door's object except one whose exact type is
        // Interpolator, so nothing else drives the door while it is low-pass smoothed to 1.
        MonoBehaviour[] masters = watched.garageDoorInterpolator.gameObject.GetComponents<MonoBehaviour>();
        foreach(var i in masters)
        {
            if(typeof(Interpolator)!=i.GetType())
            {
                Destroy(i);
            }
        }

        watched.garageDoorInterpolator.GoTo(new SmoothingData(1, .1f, 0), Smoothing.LowPass);
        float animTime;
        // Waits for the handle clip to reach the end of its first pass (normalized time 1).
        while (1 > (animTime = watched.garageAnimComp[watched.handleClip.name].normalizedTime ))
        {
            yield return null;
        }

        audSongSnapshot.TransitionTo(txnToSongTime);

        string nextLevelName = GetNextLevelName();
        //tell master gameLevel observer (singleton) what "thisLevel" is b.e there's...
        SingletonMonoBehaviour<GameLevelObserver>.Instance.CurrentLevel = LevelNameToGameLevel(nextLevelName);
        //game master is not requiring the next scene input at start, and is rather tracking current level via the observer
        AsyncOperation async = Gnog.Utility.LoadSceneAsync(nextLevelName, null);
        // One frame passes after starting the load before the end clips begin.
        yield return null;
        watched.cameraAnimComp.Blend(watched.cameraEndClip.name, 1, 0);
        watched.garageAnimComp[watched.headExplodeClip.name].speed = 1f;
        watched.garageAnimComp.Blend(watched.headExplodeClip.name, 1, 0);

        // This is a time-based wait over the clip length rather than IsPlaying, so the debug skip
        // can break out of it.
        float startTime = Time.time;
        float animLength = watched.garageAnimComp[watched.headExplodeClip.name].length;
        while (animLength>(Time.time-startTime))
        {
            yield return null;
            if (canSkipAnimation && (SkipIntroPressed()))
            {
                doSkipAnimation = true;
                break;
            }
        }

        // Freezes the camera end clip until the song reaches introSongExplosionTimer, then resumes
        // it at speed 1. For example, with the song at 8.2 s and a timer of 9.7, the camera holds
        // for about 1.5 s.
        watched.cameraAnimComp[watched.cameraEndClip.name].normalizedSpeed = 0;

        while (watched.introSongExplosionTimer>watched.srcIntroSong.time)
        {
            yield return null;
        }

        watched.cameraAnimComp[watched.cameraEndClip.name].normalizedSpeed = 1;
        watched.garageAnimComp[watched.particleSequenceClip.name].speed = 1f;
        watched.garageAnimComp.Blend(watched.particleSequenceClip.name, 1, 0);

        startTime = Time.time;
        animLength = watched.garageAnimComp[watched.particleSequenceClip.name].length;
        while (animLength > (Time.time - startTime))
        {
            yield return null;
            // A skip from an earlier loop carries over, so this loop exits on its first frame.
            if (canSkipAnimation)
            {
                if(doSkipAnimation)
                {
                    break;
                }
                else
                {
                    if (SkipIntroPressed())
                    {
                        doSkipAnimation = true;
                        break;
                    }
                }
            }
        }
        
        SaveIntroFinished();
        if (Application.isEditor)
        {
            //unity editor
            //you don't know if the scene is async download....
        }
        else
        {
            //wait for next scene to async download..
            while (!async.isDone)
            {
                yield return null;
            }
        }

        // Activates the loaded scene, then unloads this one, which destroys this object and
        // triggers OnDestroy.
        Gnog.Utility.ActivateNextScene(nextLevelName);
        SceneManager.UnloadSceneAsync(gameObject.scene);
    }

    /// <summary>
    /// Debug path: saves, loads the next scene additively, then activates it and unloads this
    /// scene. It skips the remaining animations and the controls teardown.
    /// </summary>
    IEnumerator DoDbgSkipLevel(string nextLevelName)
    {
        SaveIntroFinished();
        AsyncOperation async = SceneManager.LoadSceneAsync(nextLevelName, LoadSceneMode.Additive);
        while (!async.isDone)
        {
            yield return null;
        }

        Gnog.Utility.ActivateNextScene(nextLevelName);
        SceneManager.UnloadSceneAsync(gameObject.scene);
    }

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        INextLevelResolver nlMaster = FindObjectOfType<INextLevelResolver>();
        if (nlMaster)
        {
            // Demo and generic resolvers replay the intro on every launch.
            if ((nlMaster is NextLevelResolverDemoPsx2016)||(nlMaster is NextLevelResolverGeneric))
            {
                alwaysDoFirstTime = true;
            }
        }
        // LevelMaster must sit on this same GameObject; GetNextLevelName reads it.
        levelMaster = GetComponent<LevelMaster>();
        debug = FindObjectOfType<GnogDebug>();
        EventManager.Push(Events.EvtGnogLevelActivated.ToString(), new object[] { Gnog.Utility.GameLevelToLevelName(GameLevel.IntroCharacter) });
        StartCoroutine(DoFirstTimeStart());
    }

    /// <summary>
    /// Runs after animation each frame, so the cursor camera copies the main camera's final pose.
    /// </summary>
    void LateUpdate()
    {
        if(isMobileIntro)
        {
            //nothing, can't wiggle anyway, just keep camera on its intial keyframe, but the cursorOnly camera will kill camera stuff...
        }
        else if (!Gnog.Utility.GetVrEnabled())//cursorOnlyCam breaks rendering on VR
        {
            cursorOnlyCam.fieldOfView = mainCam.fieldOfView;
            cursorOnlyCam.transform.position = mainCam.transform.position;
            cursorOnlyCam.transform.localRotation = mainCam.transform.localRotation;
        }
    }

    private void OnDestroy()
    {
        // Fades the mixer out instantly when this object is destroyed.
        audFadedOutSnapshot.TransitionTo(0);
    }
}

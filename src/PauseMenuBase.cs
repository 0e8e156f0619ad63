/*
 * Enters and leaves the pause state, ducks the level's audio mixer volume while paused, and moves
 * VR wands onto the GUI layer so they draw in front of the menu. Awake decides which canvases and
 * listeners survive: iOS, and Android without VR, keep the AR canvas only when AR support is
 * reported; otherwise the AR parts go, and without eye gaze the mobile canvas, Animator and pause
 * listener go too. Each frame Update polls the pause input for the current platform and, while the
 * volume interpolator moves, writes its value into the mixer parameter.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using InControl;

public class PauseMenuBase : MonoBehaviour
{
    [System.Serializable]
    public class EnabledLevels
    {
        public bool demoBitsEnabled, debugEnabled;
        public bool resumeEnabled = true, lvlSelectEnabled = true, resetEnabled = true, settingsEnabled = true, creditsEnabled = true, quitEnabled = true;
    }

    public EnabledLevels enabledLevels;

    private LevelMaster levelMaster;

    private GameObject pauseMenuObj = null;                 // to disallow pausing while already paused

    [SerializeField] private GameObject mobileCanvas;       // the non-vr canvas
    [SerializeField] private GameObject mobileArCanvas;      // the non-vr AR canvas
    [HideInInspector] public GameObject pfbPause;           // the vr pause menu
    [HideInInspector] public GameObject pfbTitleSettings;   // the vr pause menu
    public string strPfbPausePath = "Assets/Prefabs/Meta/PauseMobile.prefab";
    public string strPfbTitleSettingsPath = "Assets/Prefabs/Meta/TitleSettingsMobile.prefab";
    public bool mouseEnabled;                               // True if we pass mouse input in
    /// <summary>
    /// UpdateConsole uses this as an upper bound: a release more than this many seconds after the
    /// press does not pause.
    /// </summary>
    public float maxPressTime = 0.5f;                       // amount of time you need to press the button to register a click

    public bool allowResetField = true;
    public bool allowSettingsField = true;

    /// <summary>
    /// Pause sends the interpolator toward minVolumeDb with levelVolLerpIn, and StartUnpauseAnim
    /// sends it back to 0 with levelVolLerpOut.
    /// </summary>
    [SerializeField]
    float levelVolLerpIn = 0.1f, levelVolLerpOut = 0.1f,
          minVolumeDb = -10;
    private Interpolator levelVolumeInterpolator;

    private AudioMixer amxLevel;
    private string amxMasterVolParam;

    private bool disabled;
    private bool paused;
    private float pressPauseStartTime;
    private bool holdingPause;

    GameObject objMobilePause;

    /// <summary>
    /// The three messages registered in Awake set or clear disabled; only controls-enabled clears
    /// it, so after the end state pausing stays blocked until then. The recentre argument is
    /// ignored.
    /// </summary>
    void MsgControlsDisabled(bool recentre)
    {
        disabled = true;
    }

    void MsgControlsEnabled()
    {
        disabled = false;
    }

    void MsgLevelReachedEndState()
    {
        disabled = true;
    }

    /// <summary>
    /// Toggles pause. While paused, mobile tells PauseMenuMobile and the listener to resume, and
    /// eye gaze resumes PauseMenu, restores volume and unpauses; other platforms only clear the
    /// flag. When not paused, it pauses if nothing blocks it.
    /// </summary>
    public void PauseButtonClicked()
    {
        if (paused)
        {
            paused = false;
            if (Gnog.Utility.GetPlatformType() == PlatformType.Mobile)
            {
                // compress vr menu
                PauseMenuMobile pmm = FindObjectOfType<PauseMenuMobile>();
                if (pmm)
                {
                    pmm.PressResume();
                }
                GetComponent<MobilePauseMenuListener>().SignalPauseEnd(true);
            }
            else if(standaloneWithEyeGaze)
            {
                PauseMenu pm = FindObjectOfType<PauseMenu>();
                if (pm)
                {
                    pm.PressResume();
                }
                StartUnpauseAnim();
                Unpause();
            }
        }
        else if (!disabled && null == pauseMenuObj)
        {
            // LevelMaster is looked up fresh on every attempt; Pause later reads its mixer from
            // this field.
            levelMaster = FindObjectOfType<LevelMaster>();
            if (null == levelMaster || !levelMaster.canPause)
            {
                return;
            }

            Pause();
        }
    }

    /// <summary>
    /// Depth-first, so the whole hierarchy under obj gets the layer.
    /// </summary>
    void SetLayerRecursively(GameObject obj, int newLayer)
    {
        if (null == obj)
        {
            return;
        }

        obj.layer = newLayer;

        foreach (Transform child in obj.transform)
        {
            if (null == child)
            {
                continue;
            }

            SetLayerRecursively(child.gameObject, newLayer);
        }
    }

    /// <summary>
    /// Tap detection: the press records the time and a release within maxPressTime pauses. With
    /// 0.5, a press at 10.0 and release at 10.3 pauses, a release at 10.6 does not.
    /// </summary>
    void UpdateConsole()
    {
        // Pause detect
        //
        if (InputManager.ActiveDevice.CommandWasPressed || Input.GetKeyDown(KeyCode.Pause))
        {
            // A press while already paused does nothing here.
            if (paused)
            {
            }
            else if (!disabled && null == pauseMenuObj)
            {

                levelMaster = FindObjectOfType<LevelMaster>();
                if (null == levelMaster || !levelMaster.canPause)
                {
                    return;
                }

                holdingPause = true;
                pressPauseStartTime = Time.time;
            }
        }

        if (holdingPause && !paused && InputManager.ActiveDevice.Command.WasReleased && Time.time - pressPauseStartTime < maxPressTime)
        {
            Pause();
        }
    }

    void UpdateStandalone()
    {
        // Unlike the console path, the press pauses immediately without waiting for release.
        if (DigitalInputChecks.PressedPause())
        {
            if (paused)
            {
            }
            else if (!disabled && null == pauseMenuObj)
            {
                levelMaster = FindObjectOfType<LevelMaster>();
                if (null == levelMaster || !levelMaster.canPause)
                {
                    return;
                }

                Pause();
            }
        }
    }

    void UpdateMobile()
    {
    }

    void Pause()
    {
        paused = true;
        holdingPause = false;
        // Mobile loads no scene; console and standalone add the pause scene additively so the
        // level stays loaded underneath.
        switch (Gnog.Utility.GetPlatformType())
        {
            case PlatformType.Mobile:
                break;
            case PlatformType.PlayStation:
            case PlatformType.Standalone:
                SceneManager.LoadSceneAsync("pauseMenu-standard", LoadSceneMode.Additive);
                break;
        }

        // Without a LevelMaster the mixer fields keep earlier values, and Update skips writing
        // while amxLevel is unset.
        if (levelMaster)
        {
            amxLevel = levelMaster.amxLevelMixer;
            amxMasterVolParam = levelMaster.masterVolParamName;
        }
        levelVolumeInterpolator.GoTo(new SmoothingData(minVolumeDb, levelVolLerpIn), Smoothing.LowPass);

        // change the layers of all wands in the scene temporarily so that they're visible in front of pause menu objects
        GenericVrWandControls[] WandComps = FindObjectsOfType<GenericVrWandControls>();
        foreach (GenericVrWandControls WandComp in WandComps)
        {
            SetLayerRecursively(WandComp.gameObject, LayerMask.NameToLayer("GUI"));
        }
        
        // Controls-disabled is pushed with true, which also comes back to MsgControlsDisabled and
        // sets disabled.
        EventManager.Push(Events.EvtPause.ToString(), null);
        EventManager.Push(Events.EvtControlsDisabled.ToString(), new object[] { true });
    }

    /// <summary>
    /// Only restores volume; paused stays set until Unpause runs, so callers run both, as the
    /// eye-gaze branch does.
    /// </summary>
    public void StartUnpauseAnim()
    {
        levelVolumeInterpolator.GoTo(new SmoothingData(0, levelVolLerpOut), Smoothing.LowPass);
    }

    /// <summary>
    /// Every wand goes to Default, whatever layer it had before Pause.
    /// </summary>
    public void Unpause()
    {
        paused = false;

        if (standaloneWithEyeGaze)
        {
            GetComponent<MobilePauseMenuListener>().SignalPauseEnd(true);
        }

        // have to reset layers
        GenericVrWandControls[] WandComps = FindObjectsOfType<GenericVrWandControls>();
        foreach (GenericVrWandControls WandComp in WandComps)
        {
            SetLayerRecursively(WandComp.gameObject, LayerMask.NameToLayer("Default"));
        }
    }

    public bool IsPaused()
    {
        return paused;
    }

    void DestroyArStuff()
    {
        // Used by Awake whenever the AR menu is not kept.
        Destroy(mobileArCanvas);
        Destroy(GetComponent<MobileArLaunchListener>());
    }

    /// <summary>
    /// Set only in Awake, when a StandaloneMeta reports eye gaze on a non-AR device.
    /// </summary>
    bool standaloneWithEyeGaze;

    /// <summary>
    /// Each listener is checked because Awake may have destroyed it.
    /// </summary>
    public void ResetAllUi()
    {
        MobilePauseMenuListener mpml = GetComponent<MobilePauseMenuListener>();
        MobileArLaunchListener malc = GetComponent<MobileArLaunchListener>();
        if (mpml)
        {
            mpml.ResetUi();
        }
        if (malc)
        {
            malc.ResetUi();
        }
    }

    void Awake()
    {
        // create volume ducking interpolations
        levelVolumeInterpolator = gameObject.AddComponent<Interpolator>();
        levelVolumeInterpolator.description = "Level volume fade";

        // figure out if we might be in ar mode
        bool arMenu = false;
        // iOS always counts as a possible AR device; Android only when VR is off.
        if (Gnog.Utility.IsIos())
        {
            arMenu = true;
        }
        else if (Gnog.Utility.IsAndroid())
        {
            arMenu = Gnog.Utility.GetVrEnabled() ? false : true;
        }

        // arkit or arcore?
        if (arMenu)
        {
            // if we do have one, remove the default setting canvas but leave all else
            // if not, just destroy all the appropriate items that are moved to mobile ui
            if (SingletonMonoBehaviour<IosArMeta>.Instance.IsArKitSupported)
            {
                // dont do anything
            }
            else
            {
                // destroy AR Canvas
                DestroyArStuff();
            }
        }
        else
        {
            // Destroy AR Canvas
            DestroyArStuff();
            StandaloneMeta sm = FindObjectOfType<StandaloneMeta>();
            if (sm && sm.EyeGazeEnabled)
            {
                // eye gaze time
                standaloneWithEyeGaze = true;
            }
            else
            {
                // destroy the pause moble and animator
                Destroy(mobileCanvas);

                Destroy(GetComponent<Animator>());
                Destroy(GetComponent<MobilePauseMenuListener>());
            }
        }

        // These registrations are what deliver the three Msg methods above.
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtControlsDisabled);
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtControlsEnabled);
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtLevelReachedEndState);
    }

    void Update()
    {
        switch (Gnog.Utility.GetPlatformType())
        {
            case PlatformType.Mobile:
                UpdateMobile();
                break;
            case PlatformType.PlayStation:
                UpdateConsole();
                break;
            case PlatformType.Standalone:
                UpdateStandalone();
                break;
        }

        // update audio mixer in any case
        if (amxLevel && "" != amxMasterVolParam && levelVolumeInterpolator.Interpolating)
        {
            amxLevel.SetFloat(amxMasterVolParam, levelVolumeInterpolator.Value);        // lowpass filtered
        }
    }
}

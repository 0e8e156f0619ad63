/*
 * Drives a mobile pause overlay through an Animator: buttons set triggers, and animation events
 * call back into AnimResumeGameFinished or AnimQuitToMainFinished to finish resuming or quitting.
 * Quitting takes two steps: DoConfirmLvlSel swaps the main canvas for a confirm canvas and polls
 * the waitingOnConfirm flag that PressYes and PressNo clear. A yes plays the quit animation, whose
 * end starts DoReturnToLvlSel; it loads a level-select scene additively, unloads the current
 * level, and keeps this object alive until the level-start message arrives. Awake and Start hide
 * level-only controls, match the audio and battery toggles to the current state, and subscribe to
 * that message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseMenuMobile : MonoBehaviour {
    [SerializeField] private CanvasGroup pauseCanvas = null;
    [SerializeField] private CanvasGroup mainCanvas = null;
    [SerializeField] private CanvasGroup confirmCanvas = null;
    [SerializeField] private Text versionText = null;
    [SerializeField] private RectTransform rctReturnButton = null;
    [SerializeField] private RectTransform rctAudioToggle = null;
    [SerializeField] private RectTransform rctBatteryToggle = null;
    private ToggleSpriteSwap pauseToggle;
    [SerializeField] private ToggleSpriteSwap audioToggle = null;
    [SerializeField] private ToggleSpriteSwap batteryToggle = null;
    [SerializeField] private string trgTitleGotoCredits = "";
    [SerializeField] private string trgTitleDoneCredits = "";
    private const string CPARAM_FADE_IN = "fadeIn";
    private const string CPARAM_FADE_OUT = "fadeOut";
    private const string CPARAM_IMMEDIATE_FADE_IN = "immediateFadeIn";
    private const string CPARAM_QUIT_TO_MAIN = "quitToMain";
    private const string CPARAM_RESUME_GAME = "resumeGame";

    [SerializeField] private float fadeLerp = .05f;
    private PauseMenuBase pauseBase = null;
    private Animator animComp = null;
    [SerializeField] private string fbAppString = string.Empty;
    [SerializeField] private string fbUrlString = string.Empty;
    [SerializeField] private string twAppString = string.Empty;
    [SerializeField] private string twUrlString = string.Empty;
    [SerializeField] private string wbUrlString = string.Empty;
    /// <summary>
    /// Stays -1 until the player answers; PressNo writes 0 and PressYes writes 1, and
    /// DoConfirmLvlSel reads it once waitingOnConfirm drops.
    /// </summary>
    private int confirmResult = -1;
    private bool waitingOnConfirm = false;
    /// <summary>
    /// Set while returning to level select and cleared by MsgGnogLevelStarts; DoReturnToLvlSel
    /// waits on it before unpausing and destroying itself.
    /// </summary>
    private bool waitingOnReturnToLvlSel = false;
    LevelMaster lvlMaster = null;
    /// <summary>
    /// Set by OnApplicationPause; OpenApp reads it as a sign that the app URL opened something and
    /// took focus.
    /// </summary>
    private bool pausedApp;
    /// <summary>
    /// True while an OpenApp coroutine runs, so the social buttons ignore further taps until it
    /// ends.
    /// </summary>
    private bool waitAfterPress = false;

    private MobilePauseMenuListener pauseListen;
    /// <summary>
    /// Called by the send-message component that Start adds for EvtGnogLevelStarts; it ends the
    /// final wait in DoReturnToLvlSel.
    /// </summary>
    void MsgGnogLevelStarts() {
        waitingOnReturnToLvlSel = false;
    }
    public void PressReturnButton() {
        StartCoroutine(DoConfirmLvlSel());
    }

    public void PressSound() {

    }
    public void ToggleAudio() {
        StartCoroutine(DoDelayedToggleAudio());
    }

    IEnumerator DoDelayedToggleAudio() { // delayed to not toggle click on sound
        yield return null;
        // Maps the toggle to full volume or silence; no level in between is used.
        AudioListener.volume = audioToggle.IsOn ? 1f : 0f;
    }

    public void PressResume() {
        animComp.SetTrigger(CPARAM_RESUME_GAME);
    }
    public void PressYes() {
        confirmResult = 1; waitingOnConfirm = false;
    }
    public void PressNo() {
        confirmResult = 0; waitingOnConfirm = false;
    }
    public void PressCredits() {
        animComp.SetTrigger(trgTitleGotoCredits);
    }
    public void PressFacebook() {
        if (!waitAfterPress) {
            StartCoroutine(OpenApp(fbAppString, fbUrlString));
        }
    }
    public void PressTwitter() {
        if (!waitAfterPress) {
            StartCoroutine(OpenApp(twAppString, twUrlString));
        }
    }
    public void PressWebsite() {
        if (!waitAfterPress) {
            StartCoroutine(OpenApp(wbUrlString, string.Empty));
        }
    }
    /// <summary>
    /// Opens appUrl, waits one second, then opens webUrl as a fallback only if the application was
    /// not paused meanwhile; waitAfterPress stays true for that whole second.
    /// </summary>
    IEnumerator OpenApp(string appUrl, string webUrl) {
        waitAfterPress = true;
        Application.OpenURL(appUrl);
        yield return new WaitForSeconds(1f);
        if (pausedApp) {
            // Clearing the flag here stops a pause caused by this press from counting for the next
            // press.
            pausedApp = false; // should be ok but no good way to check if app was opened
        } else {
            Application.OpenURL(webUrl);
        }
        waitAfterPress = false;
    }

    /// <summary>
    /// Deletes the save data, then loads build index 0 in Single mode, which replaces every loaded
    /// scene.
    /// </summary>
    public void BtnPressReloadGame() {
        SingletonMonoBehaviour<SaveGameSystem>.Instance.DeleteGameData();
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(0, UnityEngine.SceneManagement.LoadSceneMode.Single);
    }

    public void ToggleBatterySaver() {
        var iosMeta = FindObjectOfType<IosMeta>();
        // Does nothing when no IosMeta exists in the loaded scenes.
        if (iosMeta) {
            iosMeta.ToggleBatterySaver();
        }
    }
    #region AnimEvents
    public void AnimInitialFadeInComplete() {

    }
    /// <summary>
    /// Runs at the end of the resume animation: unpauses, pushes the controls-enabled and unpause
    /// events, then removes the whole menu object.
    /// </summary>
    public void AnimResumeGameFinished() {
        pauseBase.Unpause();
        EventManager.Push(Events.EvtControlsEnabled.ToString());
        EventManager.Push(Events.EvtUnpause.ToString());
        Destroy(this.gameObject);
    }
    public void AnimQuitToMainFinished() {
        StartCoroutine(DoReturnToLvlSel());
    }
    #endregion

    /// <summary>
    /// Each canvas fades through its own Animator, and the loop waits one frame at a time until
    /// PressYes or PressNo clears waitingOnConfirm. On no the fades reverse; on yes the confirm
    /// canvas stops taking input and the quit animation plays, whose end calls
    /// AnimQuitToMainFinished.
    /// </summary>
    private IEnumerator DoConfirmLvlSel() {
        mainCanvas.GetComponent<Animator>().SetTrigger(CPARAM_FADE_OUT);
        confirmCanvas.GetComponent<Animator>().SetTrigger(CPARAM_FADE_IN);
        waitingOnConfirm = true;
        while (waitingOnConfirm) {
            yield return null;
        }
        if (confirmResult == 0) { // no
            mainCanvas.GetComponent<Animator>().SetTrigger(CPARAM_FADE_IN);
            confirmCanvas.GetComponent<Animator>().SetTrigger(CPARAM_FADE_OUT);
        } else if (confirmResult == 1) { // yes
            confirmCanvas.interactable = false;
            animComp.SetTrigger(CPARAM_QUIT_TO_MAIN);
        }
    }

    /// <summary>
    /// Runs in this order: remember the level's scene, keep this object across loads, unload the
    /// cursor's scene, tag the level being left with a quit token, pick the normal or AR
    /// level-select scene, end the pause, load the new scene additively, unload the old level,
    /// activate the new scene and drop the canvases, then wait for the level-start message before
    /// unpausing.
    /// </summary>
    private IEnumerator DoReturnToLvlSel() {
        string strLvl = "levelSelect-carousel";
        // Captured before any loading so that the scene unloaded later is the level's own scene.
        Scene lvlScene = Camera.main.gameObject.scene;
        waitingOnReturnToLvlSel = true;
        // Keeps the menu, and this running coroutine, alive when its scene is unloaded below.
        DontDestroyOnLoad(this.gameObject);

        var cursor = FindObjectOfType<CursorControls>();
        if (cursor) {
            SceneManager.UnloadSceneAsync(cursor.gameObject.scene);
        }

        // Looked up again if Awake found none, because lvlMaster.thisLevel is read just below.
        if (null == lvlMaster) { lvlMaster = FindObjectOfType<LevelMaster>(); }
        var observer = SingletonMonoBehaviour<Meta>.Instance.GetComponentInChildren<GameLevelObserver>(); // kind of gross
        var leaveToken = observer.gameObject.AddComponent<GameLevelLeavingToken>();
        leaveToken.level = lvlMaster.thisLevel;
        leaveToken.reason = GameLevelLeavingToken.LeavingReason.Quit;

        // With ARKit running, the AR level-select scene is loaded and the token's level is
        // overwritten with GameLevel.NightBedroom.
        if (SingletonMonoBehaviour<IosArMeta>.Instance.IsArKitRunning) {
            strLvl = "levelSelect-carousel-ar";
            leaveToken.level = GameLevel.NightBedroom;
        }

        animComp.SetTrigger(CPARAM_RESUME_GAME);
        if (null == pauseListen) {
            pauseListen = FindObjectOfType<MobilePauseMenuListener>();
        }
        if (pauseListen) {
            pauseListen.SignalPauseEnd(fromWithinPause: true);
            pauseListen.pauseToggle.FakeClick();

        }
        // start loading the scene
        AsyncOperation lvlLoadAsync = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(strLvl, UnityEngine.SceneManagement.LoadSceneMode.Additive);
        // Polls until the additive load completes, so the new scene is in place before the old
        // level is unloaded.
        while (!lvlLoadAsync.isDone) {
            yield return null;
        }
        // unload the level
        if (lvlScene.IsValid()) {
            SceneManager.UnloadSceneAsync(lvlScene);
        }
        // fade in
        Gnog.Utility.ActivateNextScene(strLvl);
        Destroy(mainCanvas.gameObject);
        Destroy(pauseCanvas.gameObject);
        Destroy(confirmCanvas.gameObject);

        // Released by MsgGnogLevelStarts; only after that are the unpause call and event sent.
        while (waitingOnReturnToLvlSel) {
            yield return null;
        }
        pauseBase.Unpause();
        EventManager.Push(Events.EvtUnpause.ToString());
        Destroy(this.gameObject);
    }

    #region Setup
    void SetVersionText() {
        Meta meta = UnityEngine.Object.FindObjectOfType<Meta>();
        // Leaves the text unchanged when no Meta is found.
        if (meta) {
            if (meta.showVersion) {
                versionText.text = meta.versionString;
            } else {
                versionText.text = string.Empty;
            }
        }
    }
    void SetInitialAudioState() {
        // Only the off state is pushed into the toggle; with non-zero volume the toggle keeps its
        // serialized state.
        if (AudioListener.volume == 0f) {
            audioToggle.Initialize(isOn: false);
        }
    }
    void SetInitialBatteryState() {
        var isBatterySaver = false;
        // A missing save key counts as battery saver off; when it is on, the toggle is driven
        // through FakeClick rather than set directly.
        if (SingletonMonoBehaviour<SaveGameSystem>.Instance.HasData("DATA_SAVED_BATTERY_SAVING_ENABLED")) {
            isBatterySaver = SingletonMonoBehaviour<SaveGameSystem>.Instance.GetBool("DATA_SAVED_BATTERY_SAVING_ENABLED");
        }
        if (isBatterySaver) {
            batteryToggle.FakeClick();
        }
    }
    public void EndCredits() {
        animComp.SetTrigger(trgTitleDoneCredits);
    }
    #endregion

    /// <summary>
    /// On the intro and on both level-select carousels the return button is removed, and the audio
    /// and battery toggles move to y = 0 relative to their anchors.
    /// </summary>
    private void Awake() {
        mainCanvas.interactable = false;
        pauseCanvas.alpha = 0f;
        animComp = GetComponent<Animator>();
        lvlMaster = FindObjectOfType<LevelMaster>();
        if (lvlMaster) {
            var levelSelectLevels = new List<GameLevel>();
            levelSelectLevels.Add(GameLevel.IntroCharacter);
            levelSelectLevels.Add(GameLevel.LevelSelectCarousel);
            levelSelectLevels.Add(GameLevel.ArLvlSelCarousel);
            if (levelSelectLevels.Contains(lvlMaster.thisLevel)) {
                var anch = rctAudioToggle.anchoredPosition;
                anch.y = 0f; rctAudioToggle.anchoredPosition = anch;
                anch = rctBatteryToggle.anchoredPosition;
                anch.y = 0f; rctBatteryToggle.anchoredPosition = anch;
                Destroy(rctReturnButton.gameObject);
            }
        }
    }

    private IEnumerator Start() {
        pauseBase = FindObjectOfType<PauseMenuBase>();
        // Shows the main canvas without a fade as soon as the menu starts.
        mainCanvas.GetComponent<Animator>().SetTrigger(CPARAM_IMMEDIATE_FADE_IN);

        SetVersionText();
        SetInitialAudioState();
        SetInitialBatteryState();

        Gnog.Utility.AddSendMessageComponent(this.gameObject, new Events[] { Events.EvtGnogLevelStarts });
        yield break;
    }
    private void OnApplicationPause() {
        pausedApp = true;
    }
}

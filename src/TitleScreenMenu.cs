/*
 * Runs the title-screen menu. Awake builds the list of main-page items that the pause base's
 * enabled levels and the platform allow, and Start waits for the intro animation. After that,
 * Update polls controller, mouse or VR wand input each frame to move the highlight and trigger
 * items. A selection goes through SelectMenuChoice, which either calls the item's IMenuResponse or
 * dispatches by item type to coroutines for settings, new game, continue and quit. Those
 * coroutines set the animating flag, which makes Update ignore input until the awaited animator
 * states are reached. New game and quit also wait on the confirm page, which must call
 * SetFinishedConfirmation before the chosen answer is read.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Gnog;
using InControl;

public class TitleScreenMenu : AbstractMenuBase
{
    /// <summary>
    /// The state names are compared with the Animator's current state info to decide when a waiting
    /// coroutine may go on. The parameter names are Animator bools set to start transitions.
    /// </summary>
    const string ANIM_STATE_NAME_PAUSE_INTRO = "PauseMenuIntro";
    const string ANIM_STATE_NAME_TITLE_INTRO = "TitleScreenIntro";
    const string ANIM_STATE_NAME_CONTINUE = "TitleOutroContinue";
    const string ANIM_STATE_NAME_NEWGAME = "TitleOutroNewGame";
    const string ANIM_STATE_NAME_MENU_BASE = "Menu Base";
    const string ANIM_PARAM_IS_PAUSE = "isPauseMenu";
    const string ANIM_PARAM_IS_TITLE = "isTitleScreen";
    const string ANIM_PARAM_GOTO_CONFIRM = "gotoConfirm";
    const string ANIM_PARAM_TITLE_OUTRO_CONTINUE = "titleOutroContinue";
    const string ANIM_PARAM_TITLE_OUTRO_NEWGAME = "titleOutroNewGame";

    [SerializeField]
    private Camera pauseCam;
    [SerializeField]
    private GameObject gnogLogoObj;
    [SerializeField]
    private GameObject gnogLogoPcObj;
    /// <summary>
    /// Found in Awake and used for mouseEnabled checks and for Unpause. CleanUpSelf looks it up
    /// again before unpausing.
    /// </summary>
    private PauseMenuBase pauseBase;

    #region Page references
    [SerializeField]
    private PauseMenuPage mainPage;
    [SerializeField]
    private PauseMenuPage confirmPage;
    [SerializeField]
    private PauseMenuPage settingsPage;
    [SerializeField]
    private PauseMenuPage settingsPagePc;

    /// <summary>
    /// The page that receives input. While it is mainPage, up and down step through menuItems;
    /// otherwise they go to the page's own MoveUp and MoveDown. DoSettings sets it to null while a
    /// page transition plays.
    /// </summary>
    private PauseMenuPage currPage;
    private SettingsConfirmMenuPage confirmMenu;
    /// <summary>
    /// Holds only the enabled main-page items, in mainPage order, so its length equals numChoices
    /// and currentChoice indexes into it.
    /// </summary>
    private PauseMenuItem[] menuItems;
    private PauseMenuItem currMenuItem;

    /// <summary>
    /// Throttles raycasts. With the default interval of 0.1 s, pointer and wand rays run at most
    /// about ten times a second.
    /// </summary>
    private float nextPointerCheckTime;
    [SerializeField]
    private float checkPointerInterval = 0.1f;
    private Vector3 lastMousePos;

    #endregion

    [SerializeField]
    private AudioMixer amxPauseMixer;

    public MenuSounds menuSounds;
    private int numChoices;
    private int currentChoice;
    public Animator animComp;

    /// <summary>
    /// Latch that lets a held stick or d-pad step the highlight only once. It is cleared when the
    /// stick returns inside plus or minus 0.75.
    /// </summary>
    private bool moved;

    private HideMouseCursor hideMouse;

    private PauseMenuBase.EnabledLevels enabledLevels;

    /// <summary>
    /// While true, Update returns at once, so no input is read during intros, outros and page
    /// transitions.
    /// </summary>
    private bool animating;

    /// <summary>
    /// Set by the new-game and quit coroutines, which spin until SetFinishedConfirmation clears it
    /// and then read confirmMenu.GetAnswer.
    /// </summary>
    private bool waitingForConfirmation;

    private bool paused;

    [SerializeField]
    private float mouseEnableSensitivity = 10f;
    /// <summary>
    /// Sliding window holding the squared mouse movement, in pixels, measured by the last five
    /// CheckInputMode calls.
    /// </summary>
    private float[] mouseBucket = new float[5];
    private List<AudioClip> bucketUpDownClips = new List<AudioClip>();
    /// <summary>
    /// Shuffle bag: when the list is empty it is refilled from menuSounds.sndBucketUpDown and
    /// shuffled, and each call takes the first clip. Every clip therefore plays once before any
    /// clip repeats.
    /// </summary>
    private AudioClip GetNextUpDownClickClip()
    {
        if (bucketUpDownClips.Count == 0)
        {
            foreach (var item in menuSounds.sndBucketUpDown)
            {
                bucketUpDownClips.Add(item);
            }
            TypedUtility<AudioClip>.FisherYatesShuffle(bucketUpDownClips);
        }

        AudioClip clip = bucketUpDownClips[0];
        bucketUpDownClips.RemoveAt(0);
        return clip;
    }

    private Collider currHoverCollider;
    private GenericVrWandControls vrWandControls;

    #region Controls and Input Helpers private members

    private bool usingMouse = false;

    #endregion

    #region Control checks


    /// <summary>
    /// Runs only while paused, which Start sets to true. Example: holding the stick at 0.9 moves up
    /// once and sets moved. Staying at 0.9 does nothing more. Easing to 0.5 clears moved, and
    /// pushing back to 0.9 moves again.
    /// </summary>
    private void ControllerCheckButtons()
    {
        if (paused)
        {
            float stickY = InputManager.ActiveDevice.LeftStickY.Value;
            if (moved)
            {
                if (-0.75f < stickY && stickY < 0.75f)
                {
                    moved = false;
                }
            }
            else if (DigitalInputChecks.PressedUp() || stickY > 0.75f)
            {
                ControllerMoveMenuChoice(true);
            }
            else if (DigitalInputChecks.PressedDown() || stickY < -0.75f)
            {
                ControllerMoveMenuChoice(false);
            }
            else
            {
                moved = false;
            }

            // An action press is acted on here only while the main page is current.
            if (DigitalInputChecks.PressedActionButton() || JoystickControls.ActionButton.WasPressed)
            {
                if (currPage == mainPage)
                {
                    SelectMenuChoice();
                }
            }
        }
    }

    /// <summary>
    /// Wraps around the ends of the list. With numChoices 4, moving up from 0 gives 3, and moving
    /// down from 3 gives (3+1)%4 = 0. Off the main page, only the click sound plays here and the
    /// page moves its own highlight. oldIdx and newIdx then stay -1, which is why the Select and
    /// Deselect below are limited to the main page.
    /// </summary>
    private void ControllerMoveMenuChoice(bool moveUp)
    {
        int oldIdx = -1;
        int newIdx = -1;
        AudioClip __clip = null;
        if (moveUp)
        {
            if (!moved)
            {
                moved = true;
                __clip = GetNextUpDownClickClip();

                if (currPage == mainPage)
                {
                    oldIdx = currentChoice;
                    currentChoice = currentChoice > 0 ? currentChoice - 1 : numChoices - 1;
                    newIdx = currentChoice;

                    currMenuItem = menuItems[newIdx];
                }
                else
                {
                    currPage.MoveUp();
                }
            }

        }
        else
        {
            if (!moved)
            {
                moved = true;
                __clip = GetNextUpDownClickClip();
                if (currPage == mainPage)
                {
                    oldIdx = currentChoice;
                    currentChoice = (currentChoice + 1) % numChoices;
                    newIdx = currentChoice;
                    currMenuItem = menuItems[newIdx];
                }
                else
                {
                    currPage.MoveDown();
                }
            }
        }

        // The caller calls this only while moved is false, so moved being true here means a step
        // was just taken and __clip is set.
        if (moved)
        {
            menuSounds.srcAudio.PlayOneShot(__clip);
            if (currPage == mainPage)
            {
                menuItems[oldIdx].Deselect();
                menuItems[newIdx].Select();
            }
        }
    }

    /// <summary>
    /// In mouse mode, any pad button, a left stick beyond 0.05, or an arrow, Return or Escape key
    /// press switches to joystick mode. In joystick mode, a left click or a recent squared movement
    /// above mouseEnableSensitivity switches to mouse mode. The window is refreshed after the
    /// decision, so the decision uses samples from earlier calls.
    /// </summary>
    private void CheckInputMode()
    {
        if (usingMouse)
        {
            if (InputManager.ActiveDevice.AnyButton.WasPressed ||
                0.05f < Mathf.Abs((OneAxisInputControl)InputManager.ActiveDevice.LeftStickX) ||
                0.05f < Mathf.Abs((OneAxisInputControl)InputManager.ActiveDevice.LeftStickY) ||
                // Last few are keyboard buttons, to switch back to joystick mode...
                Input.GetKeyDown(KeyCode.UpArrow) ||
                Input.GetKeyDown(KeyCode.DownArrow) ||
                Input.GetKeyDown(KeyCode.LeftArrow) ||
                Input.GetKeyDown(KeyCode.RightArrow) ||
                Input.GetKeyDown(KeyCode.Return) ||
                Input.GetKeyDown(KeyCode.Escape))
            {
                SwitchToJoystick();
            }
        }
        else
        {
            // Starting below zero lets an all-zero window give 0. Example: a 4-pixel move gives
            // 16, which is above the default 10 and switches to the mouse on the next call.
            float mouseMaxMagnitude = -1f;
            foreach (var mag in mouseBucket)
            {
                mouseMaxMagnitude = Mathf.Max(mouseMaxMagnitude, mag);
            }

            // or if a mouse first click..
            if (Input.GetMouseButtonDown(0) || mouseMaxMagnitude > mouseEnableSensitivity)
            {
                SwitchToMouse();
            }
        }

        Vector3 newMousePos = Input.mousePosition;
        float newMag = Vector3.SqrMagnitude(lastMousePos - newMousePos);
        lastMousePos = newMousePos;
        int len = mouseBucket.Length;
        for (int i = 0; i < len - 1; ++i)
        {
            mouseBucket[i] = mouseBucket[i + 1];
        }
        mouseBucket[len - 1] = newMag;
    }

    /// <summary>
    /// Delays the first pointer raycast by one interval and resets the reference position, so the
    /// first movement sample is measured from here.
    /// </summary>
    void SwitchToMouse()
    {
        usingMouse = true;
        nextPointerCheckTime = Time.time + checkPointerInterval;
        lastMousePos = Input.mousePosition;

        if (Utility.IsStandalone())
        {
            StandaloneMeta.UnlockCursor();
        }
    }

    /// <summary>
    /// Zeroing the window stops movement recorded before the switch from sending the menu straight
    /// back into mouse mode.
    /// </summary>
    void SwitchToJoystick()
    {
        usingMouse = false;
        lastMousePos = Input.mousePosition;

        for (int i = 0, len = mouseBucket.Length; i < len; ++i)
        {
            mouseBucket[i] = 0f;
        }

        if (Utility.IsStandalone())
        {
            StandaloneMeta.LockCursor();
        }
    }

    /// <summary>
    /// While the button is held after the frame it went down, the method returns, so hover does not
    /// change during a drag. Raycasts from pauseCam against the GUI layer run only once per
    /// interval. A click uses currHoverCollider from the latest check, which may be up to one
    /// interval old.
    /// </summary>
    void PointerCheck()
    {
        if (!Input.GetMouseButtonDown(0) && Input.GetMouseButton(0))
        {
            // Ignore any held presses...
            return;
        }

        if (Time.time > nextPointerCheckTime)
        {
            Ray ray = pauseCam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 1000.0f, LayerMask.GetMask("GUI")))
            {
                PauseMenuItem pmi = hit.transform.gameObject.GetComponent<PauseMenuItem>();
                if (null != pmi)
                {
                    // Only a change of hovered item selects, plays a click and resyncs
                    // currentChoice. If the item is not in menuItems, currentChoice keeps its old
                    // value.
                    if (pmi != currMenuItem)
                    {
                        if (null != currMenuItem)
                        {
                            currMenuItem.Deselect();
                        }
                        currMenuItem = pmi;

                        currMenuItem.Select();
                        currHoverCollider = hit.collider;

                        menuSounds.srcAudio.PlayOneShot(GetNextUpDownClickClip());

                        for (int i = 0; i < menuItems.Length; i++)
                        {
                            if (currMenuItem == menuItems[i])
                            {
                                currentChoice = i;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                // A ray that hits nothing clears the highlight. A hit on a GUI object that has no
                // PauseMenuItem leaves the current selection as it is.
                PointerDeselectCurrent();
                currHoverCollider = null;
            }

            nextPointerCheckTime = Time.time + checkPointerInterval;
        }

        if (Input.GetMouseButtonDown(0))
        {
            SelectMenuChoice(currHoverCollider);
        }
    }

    /// <summary>
    /// The Unity bool test also treats a destroyed item as absent. Clearing currMenuItem makes a
    /// later click return early in SelectMenuChoice.
    /// </summary>
    void PointerDeselectCurrent()
    {
        if (currMenuItem && currMenuItem.IsSelected())
        {
            currMenuItem.Deselect();
        }
        currMenuItem = null;
    }

    /// <summary>
    /// Does nothing until Start has found a wand. The ray runs along the wand's forward axis.
    /// Objects tagged "Interactive" are skipped, and items are taken only if they belong to
    /// currPage. Unlike PointerCheck, a miss does not clear the selection.
    /// </summary>
    void WandCheck()
    {
        if (null == vrWandControls)
        {
            return;
        }

        if (Time.time > nextPointerCheckTime)
        {
            Ray ray = new Ray(vrWandControls.transform.position, vrWandControls.transform.forward);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 1000.0f, LayerMask.GetMask("GUI")))
            {
                if ("Interactive" == hit.transform.tag)
                {

                }
                else
                {
                    PauseMenuItem pmi = hit.transform.gameObject.GetComponent<PauseMenuItem>();
                    if (null != pmi && currPage == pmi.parentPage)
                    {
                        if (pmi != currMenuItem)
                        {
                            if (null != currMenuItem)
                            {
                                currMenuItem.Deselect();
                            }
                            currMenuItem = pmi;

                            currMenuItem.Select();
                            currHoverCollider = hit.collider;

                            menuSounds.srcAudio.PlayOneShot(GetNextUpDownClickClip());

                            for (int i = 0; i < menuItems.Length; i++)
                            {
                                if (currMenuItem == menuItems[i])
                                {
                                    currentChoice = i;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            nextPointerCheckTime = Time.time + checkPointerInterval;
        }

        // The wand's action button triggers a choice only on the main page.
        bool vrButton = vrWandControls.ActionButtonPressed();
        if (vrButton && currPage == mainPage)
        {
            SelectMenuChoice();
        }
    }

    #endregion

    /// <summary>
    /// Converts the GameSettings music and sfx levels with MapVolToDecibels and writes them to the
    /// mixer's exposed MusicRootVol and SfxRootVol parameters. It does nothing when no mixer is
    /// assigned.
    /// </summary>
    public void AdjustAudioLevels()
    {
        if (amxPauseMixer)
        {
            GameSettings gSettings = FindObjectOfType<GameSettings>();
            float decibelModifier = 0f;

            decibelModifier = GameSettings.MapVolToDecibels(gSettings.settingMusicVolLevel);
            amxPauseMixer.SetFloat("MusicRootVol", decibelModifier);

            decibelModifier = GameSettings.MapVolToDecibels(gSettings.settingSfxVolLevel);
            amxPauseMixer.SetFloat("SfxRootVol", decibelModifier);
        }
    }

    /// <summary>
    /// Keeps one settings page and one logo per platform. Mobile and standalone VR keep
    /// settingsPage with gnogLogoPcObj, PlayStation keeps settingsPage with gnogLogoObj, and
    /// standalone desktop keeps settingsPagePc with gnogLogoPcObj. Other platforms keep both. The
    /// standalone non-VR test matches the one DoSettings and SelectMenuChoice use to pick a
    /// settings page.
    /// </summary>
    private void DestroyPlatformObjects()
    {
        switch (Utility.GetPlatformType())
        {
            case PlatformType.Mobile:
                Destroy(settingsPagePc.gameObject);
                Destroy(gnogLogoObj);
                break;
            case PlatformType.PlayStation:
                Destroy(settingsPagePc.gameObject);
                Destroy(gnogLogoPcObj);
                break;
            case PlatformType.Standalone:
                if (Utility.GetVrEnabled()) /* VR */
                {
                    Destroy(settingsPagePc.gameObject);
                    Destroy(gnogLogoObj);
                }
                else
                {
                    Destroy(settingsPage.gameObject);
                    Destroy(gnogLogoObj);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Needs a PauseMenuBase in the scene, since its enabledLevels are read directly. Quit stays
    /// only on standalone, or on Android with VR, and only when the base enables it. Credits are
    /// dropped on standalone.
    /// </summary>
    private void InitMainMenuItems()
    {
        enabledLevels = FindObjectOfType<PauseMenuBase>().enabledLevels;

        bool quitEnabled = enabledLevels.quitEnabled;
        if (quitEnabled)
        {
            if (!Utility.IsStandalone())
            {
                quitEnabled = false;
            }

            if (Utility.IsAndroid() && Utility.GetVrEnabled())
            {
                quitEnabled = true;
            }
        }

        bool creditsEnabled = enabledLevels.creditsEnabled;
        if (creditsEnabled && Utility.IsStandalone())
        {
            creditsEnabled = false;
        }


        // The fixed 2 counts the NewGame and ContinueGame items, so mainPage is expected to hold
        // exactly one of each. Example: settings, credits and quit enabled on standalone desktop
        // give 2+1+0+1 = 4.
        numChoices = 2 + (enabledLevels.settingsEnabled ? 1 : 0) +
                                (creditsEnabled ? 1 : 0) +
                                    (quitEnabled ? 1 : 0);

        menuItems = new PauseMenuItem[numChoices];

        // Items of types not listed in the switch are neither counted nor activated, and
        // SettingsBack belongs to the settings page.
        int added = 0;
        for (int i = 0, len = mainPage.items.Count; i < len; ++i)
        {
            PauseMenuItem item = mainPage.items[i];
            switch (item.GetItemType())
            {
                case PauseMenuItem.Type.NewGame:
                case PauseMenuItem.Type.ContinueGame:
                    {
                        // Populate the array with these always enabled items.
                        menuItems[added] = mainPage.items[i];
                        mainPage.items[i].gameObject.SetActive(true);
                        ++added;
                    }
                    break;
                case PauseMenuItem.Type.Settings:
                    {
                        mainPage.items[i].gameObject.SetActive(enabledLevels.settingsEnabled);
                        if (enabledLevels.settingsEnabled)
                        {
                            menuItems[added] = mainPage.items[i];
                            ++added;
                        }
                    }
                    break;
                case PauseMenuItem.Type.SettingsBack:
                    // Secondary item
                    break;
                case PauseMenuItem.Type.Credits:
                    {
                        mainPage.items[i].gameObject.SetActive(creditsEnabled);
                        if (creditsEnabled)
                        {
                            menuItems[added] = mainPage.items[i];
                            ++added;
                        }
                    }
                    break;
                case PauseMenuItem.Type.QuitGame:
                    {
                        mainPage.items[i].gameObject.SetActive(quitEnabled);
                        if (quitEnabled)
                        {
                            menuItems[added] = mainPage.items[i];
                            ++added;
                        }
                    }
                    break;
            }
        }

        // Preset so that an action press before any movement acts on the first entry.
        currMenuItem = menuItems[0];

        for (int i = 0; i < menuItems.Length; ++i)
        {
            menuItems[i].GetComponent<Animator>().SetBool("onThisPage", true);
        }

        mainPage.DistributeMenuItemsVertically();
    }

    /// <summary>
    /// Called from Start once the intro state has ended. It clears animating so Update starts
    /// reading input, highlights entry 0, and delays the first pointer raycast by one interval.
    /// </summary>
    void IntroFinished()
    {
        animating = false;

        menuItems[0].Select();
        currentChoice = 0;

        nextPointerCheckTime = Time.time + checkPointerInterval;

        currPage = mainPage;
        for (int i = 0; i < menuItems.Length; ++i)
        {
            menuItems[i].GetComponent<Animator>().SetBool("introFinished", true);
        }

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// An IMenuResponse on the item takes priority. Otherwise settings sub-items go to whichever
    /// settings page DestroyPlatformObjects kept, and confirm items pass -1 for no or 1 for yes to
    /// confirmMenu. Any other type receives MsgClicked with the hovered collider, which is null for
    /// controller and wand presses, and no error is raised when nothing receives it.
    /// </summary>
    void SelectMenuChoice(Collider collider = null)
    {
        if (null == currMenuItem)
        {
            return;
        }

        IMenuResponse resp = currMenuItem.GetComponent<IMenuResponse>();
        if (resp == null)
        {
            switch (currMenuItem.GetItemType())
            {
                case PauseMenuItem.Type.Settings:
                    {
                        StartCoroutine(DoSettings());
                    }
                    break;
                case PauseMenuItem.Type.ResolutionApply:
                case PauseMenuItem.Type.ResetSettings:
                case PauseMenuItem.Type.SettingsBack:
                    {
                        if (Utility.IsStandalone() && !Utility.GetVrEnabled())
                        {
                            settingsPagePc.GetComponent<SettingsMenuPage>().PressMenuItem(currMenuItem);
                        }
                        else
                        {
                            settingsPage.GetComponent<SettingsMenuPage>().PressMenuItem(currMenuItem);
                        }
                    }
                    break;
                case PauseMenuItem.Type.ConfirmNo:
                    confirmMenu.CheckButtonPress(-1);
                    break;
                case PauseMenuItem.Type.ConfirmYes:
                    confirmMenu.CheckButtonPress(1);
                    break;

                default:
                    currMenuItem.SendMessage("MsgClicked", collider, SendMessageOptions.DontRequireReceiver);
                    break;
            }
        }
        else
        {
            resp.PressButton();
        }
    }

    /// <summary>
    /// Requests a cloud save, hides the cursor through hideMouse when that component is set, and
    /// unpauses the PauseMenuBase found in the scene.
    /// </summary>
    void CleanUpSelf()
    {
        SingletonMonoBehaviour<SaveGameSystem>.Instance.AttemptCloudSave();

        if (hideMouse)
        {
            hideMouse.Hide();
            hideMouse.enabled = true;
        }

        pauseBase = FindObjectOfType<PauseMenuBase>();
        if (pauseBase)
        {
            pauseBase.Unpause();
        }
    }

    #region Interface methods

    public override void SetCurrPage(PauseMenuPage page)
    {
        currPage = page;
    }

    /// <summary>
    /// Releases the waiting loops in DoNewGameImpl and DoQuit.
    /// </summary>
    public void SetFinishedConfirmation()
    {
        waitingForConfirmation = false;
    }

    public void SetAnimating(bool a)
    {
        animating = a;
    }

    public void PressNewGame()
    {
        StartCoroutine(DoNewGameImpl());
    }

    public void PressContinueGame()
    {
        StartCoroutine(DoContinueImpl());
    }

    public void PressSettings()
    {
        StartCoroutine(DoSettings());
    }

    /// <summary>
    /// Ignored while a confirmation is still pending, so a second quit coroutine is not started.
    /// </summary>
    public void PressQuit()
    {
        if (!waitingForConfirmation)
        {
            StartCoroutine(DoQuit());
        }
    }

    #endregion

    #region Core button implementations

    /// <summary>
    /// Shows the confirm page with the new-game reason and waits for its PageSecondaryIdle state.
    /// It then clears animating and makes confirmPage current so that input reaches it while the
    /// answer is awaited.
    /// </summary>
    IEnumerator DoNewGameImpl()
    {
        animating = true;
        waitingForConfirmation = true;

        SettingsConfirmMenuPage conf = confirmPage.GetComponent<SettingsConfirmMenuPage>();
        conf.reason = SettingsConfirmMenuPage.ConfirmReason.NewGame;
        conf.SetConfirmMessage();
        mainPage.GoToNestedPage(confirmPage);
        animComp.SetBool(ANIM_PARAM_GOTO_CONFIRM, true);

        while (!confirmPage.animComp.GetCurrentAnimatorStateInfo(0).IsName("PageSecondaryIdle"))
        {
            yield return null;
        }

        animating = false;
        currPage = confirmPage;
        confirmPage.IntroFinished(true);

        while (waitingForConfirmation)
        {
            yield return null;
        }

        // Confirmed: unpause, reset progression, and remove the leaving tokens. Destroy is given
        // the component, so only the GameLevelLeavingToken components are removed, after 0.1 s.
        // Saved data is then deleted and the outro plays out before the intro scene loads.
        if (confirmMenu.GetAnswer())
        {
            // Yes!

            animating = true;

            pauseBase.Unpause();

            // Not a mobile specific thing.
            if (Utility.IsStandalone())
            {
                StandaloneMeta.LockCursor();
            }

            Meta.Instance.restartReason = Meta.RestartReason.Simple;

            LevelProgression progress = FindObjectOfType<LevelProgression>();
            progress.ResetProgressionToDefault();

            GameLevelLeavingToken[] tokens = FindObjectsOfType<GameLevelLeavingToken>();
            foreach (var token in tokens)
            {
                Destroy(token, 0.1f);
            }

            SingletonMonoBehaviour<SaveGameSystem>.Instance.DeleteGameData();

            animComp.SetBool(ANIM_PARAM_TITLE_OUTRO_NEWGAME, true);
            // The loop ends only once the outro state is current and normalizedTime has reached 1.
            // Example: 0.6 keeps waiting, while 1.0 goes on.
            while (!animComp.GetCurrentAnimatorStateInfo(0).IsName(ANIM_STATE_NAME_NEWGAME) ||
                1f > animComp.GetCurrentAnimatorStateInfo(0).normalizedTime)
            {
                yield return null;
            }

            // The scene is "introGarage-final", with "-mobile" added on mobile VR and "-vr" on
            // other VR.
            string introName = "introGarage-final";
            if (Utility.GetVrEnabled()) // VR
            {
                introName += Utility.IsMobile() ? "-mobile" : "-vr";
            }

            // Must clear this before use, otherwise it's a mess!
            GameLevelObserver.Instance.CurrentLevel = GameLevel.None;

            SceneManager.LoadScene(introName);
            yield break;
        }
        else
        {
            // No!
            confirmPage.GoBackNestedPage();

            animComp.SetBool(ANIM_PARAM_GOTO_CONFIRM, false);
            while (!animComp.GetCurrentAnimatorStateInfo(0).IsName(ANIM_STATE_NAME_MENU_BASE) ||
                1f > animComp.GetCurrentAnimatorStateInfo(0).normalizedTime)
            {
                yield return null;
            }

            SetCurrPage(mainPage);
            animating = false;
        }

        yield return null;
    }

    /// <summary>
    /// Finishes every item, unpauses the main page and the pause base, and loads the level-select
    /// scene additively while the continue outro plays. It waits for both the outro and the load,
    /// makes the new scene active, and unloads this object's scene. animating is never reset here.
    /// </summary>
    IEnumerator DoContinueImpl()
    {
        animating = true;

        // Base pause menu also has logic for this "continue" casue (unpause e.t.c.).
        for (int i = 0; i < menuItems.Length; ++i)
        {
            menuItems[i].Finish();
        }

        // Not a mobile specific thing.
        if (Utility.IsStandalone())
        {
            StandaloneMeta.LockCursor();
        }

        mainPage.Unpause();
        pauseBase.StartUnpauseAnim();

        // Only non-mobile VR adds "-vr"; mobile VR loads the plain carousel scene, unlike the
        // mobile suffix used for new games.
        string lvlSelName = "levelSelect-carousel";
        if (Utility.GetVrEnabled() && !Utility.IsMobile()) // VR
        {
            lvlSelName += "-vr";
        }

        AsyncOperation async = SceneManager.LoadSceneAsync(lvlSelName, LoadSceneMode.Additive);

        // Base pause menu also has logic for this "continue" casue (unpause e.t.c.).
        animComp.SetBool(ANIM_PARAM_TITLE_OUTRO_CONTINUE, true);
        while (!animComp.GetCurrentAnimatorStateInfo(0).IsName(ANIM_STATE_NAME_CONTINUE) ||
                1f > animComp.GetCurrentAnimatorStateInfo(0).normalizedTime)
        {
            yield return null;
        }

        while (!async.isDone)
        {
            yield return null;
        }

        var nextLevelScene = SceneManager.GetSceneByName(lvlSelName);
        SceneManager.SetActiveScene(nextLevelScene);

        Utility.ActivateNextScene(lvlSelName);

        SceneManager.UnloadSceneAsync(this.gameObject.scene); //Actually unload the title scene.
    }

    /// <summary>
    /// Plays the select sound and opens the settings page that matches the platform. currPage stays
    /// null until that page reaches PageSecondaryIdle, and animating blocks Update meanwhile.
    /// </summary>
    IEnumerator DoSettings()
    {
        animating = true;
        menuSounds.srcAudio.PlayOneShot(menuSounds.sndSelectMenu);
        PauseMenuPage sPage = (Utility.IsStandalone() && !Utility.GetVrEnabled()) ? settingsPagePc : settingsPage;

        mainPage.GoToNestedPage(sPage);
        currPage = null;

        while (!sPage.animComp.GetCurrentAnimatorStateInfo(0).IsName("PageSecondaryIdle"))
        {
            yield return null;
        }

        currPage = sPage;
        sPage.IntroFinished(true);
        animating = false;
    }

    /// <summary>
    /// Works like the new-game flow, but with the quit reason. confirmMenu is the same component
    /// fetched from confirmPage in Start, so both reason assignments target one object.
    /// </summary>
    IEnumerator DoQuit()
    {
        menuSounds.srcAudio.PlayOneShot(menuSounds.sndSelectMenu);

        animating = true;
        waitingForConfirmation = true;

        confirmPage.GetComponent<SettingsConfirmMenuPage>().reason = SettingsConfirmMenuPage.ConfirmReason.QuitGame;

        mainPage.GoToNestedPage(confirmPage);
        confirmMenu.reason = SettingsConfirmMenuPage.ConfirmReason.QuitGame;
        confirmMenu.SetConfirmMessage();

        PauseMenuBase pause = FindObjectOfType<PauseMenuBase>();
        LevelProgression progress = FindObjectOfType<LevelProgression>();
        animComp.SetBool(ANIM_PARAM_GOTO_CONFIRM, true);

        while (!confirmPage.animComp.GetCurrentAnimatorStateInfo(0).IsName("PageSecondaryIdle"))
        {
            yield return null;
        }

        animating = false;
        currPage = confirmPage;
        confirmPage.IntroFinished(true);

        while (waitingForConfirmation)
        {
            yield return null;
        }

        // Confirmed: unpause, play the same outro as a new game, wait one more frame, then pause
        // play mode in the editor or quit the application in a build.
        if (confirmMenu.GetAnswer())
        {
            // Yes!

            animating = true;

            // Base pause menu also has logic for this "continue" casue (unpause e.t.c.).
            if (pause)
            {
                pause.Unpause();
            }

            animComp.SetBool(ANIM_PARAM_TITLE_OUTRO_NEWGAME, true);
            while (!animComp.GetCurrentAnimatorStateInfo(0).IsName(ANIM_STATE_NAME_NEWGAME) ||
                1f > animComp.GetCurrentAnimatorStateInfo(0).normalizedTime)
            {
                yield return null;
            }

            // Done at the end of this frame, because we want other Components to run with menu TRUE.
            yield return null;

            if (Application.isEditor)
            {
                Debug.Break();
            }
            else
            {
                Application.Quit();
            }
        }
        else
        {
            // No!
            animComp.SetBool(ANIM_PARAM_GOTO_CONFIRM, false);
            while (!animComp.GetCurrentAnimatorStateInfo(0).IsName(ANIM_STATE_NAME_MENU_BASE) ||
                1f > animComp.GetCurrentAnimatorStateInfo(0).normalizedTime)
            {
                yield return null;
            }

            confirmPage.GoBackNestedPage();
            SetCurrPage(mainPage);
            animating = false;
        }
    }

    #endregion

    #region Behaviour methods

    /// <summary>
    /// Instantiates the Resources "Meta" prefab when no Meta exists. menuItems must be built before
    /// platform objects are destroyed and before Start runs.
    /// </summary>
    void Awake()
    {
        // Spawn Meta if not there....
        Meta m = FindObjectOfType<Meta>();
        if (!m)
        {
            GameObject metaObj = Instantiate(Resources.Load("Meta")) as GameObject;
        }

        pauseBase = FindObjectOfType<PauseMenuBase>();

        InitMainMenuItems();
        DestroyPlatformObjects();

        animComp.SetBool(ANIM_PARAM_IS_TITLE, true);
    }


    /// <summary>
    /// Runs as a coroutine. animating blocks Update until IntroFinished, and the events are pushed
    /// on the frames after it. SwitchToJoystick clears the movement window and locks the cursor on
    /// standalone. Mobile is then put into mouse mode by setting the flag only, so SwitchToMouse's
    /// cursor handling is skipped.
    /// </summary>
    IEnumerator Start()
    {
        animating = true;
        paused = true;

        confirmMenu = confirmPage.GetComponent<SettingsConfirmMenuPage>();

        lastMousePos = Input.mousePosition;
        SwitchToJoystick();

        // Lets just start in mouse mode by default on mobile
        if (Utility.IsMobile())
        {
            usingMouse = true;
        }

        AdjustAudioLevels();

        while (animComp.GetCurrentAnimatorStateInfo(0).IsName(ANIM_STATE_NAME_TITLE_INTRO))
        {
            yield return null;
        }

        IntroFinished();
        yield return null;

        EventManager.Push(Events.EvtCursorSpawned.ToString(), null);
        EventManager.Push(Events.EvtControlsEnabled.ToString(), null);
        yield return null;

        # region VR Specific
        // Looks for a wand once a second: an active OVRTrackedRemote, or TactileVrControls on the
        // right hand. The counter stops the search after 11 one-second waits. Until a wand is
        // found, WandCheck returns early.
        if (Utility.GetVrEnabled())
        {
            int total = 0;

            while (null == vrWandControls)
            {
                GenericVrWandControls[] allWands = FindObjectsOfType<GenericVrWandControls>();
                foreach (var item in allWands)
                {
                    OVRTrackedRemote otr = item.GetComponent<OVRTrackedRemote>();
                    TactileVrControls tvrc = item.GetComponent<TactileVrControls>();
                    if (otr && otr.isActive)
                    {
                        vrWandControls = item;
                        break;
                    }

                    if (tvrc && tvrc.Hand == VrHand.Right)
                    {
                        vrWandControls = item;
                        break;
                    }
                }

                yield return new WaitForSeconds(1f);

                if (++total > 10) // Just try a few times, no need to loop forever. Means they must be using a standalone or mobile.
                {
                    break;
                }
            }
        }
        #endregion
    }


    #region Poll control loop

    /// <summary>
    /// Standalone runs input-mode detection every frame, then the wand or the pointer, and always
    /// the controller. PlayStation reads the controller, and reads the pointer only in the editor.
    /// Mobile reads only the wand or the pointer. Other platforms read no input.
    /// </summary>
    void Update()
    {
        if (animating) // Intro and outro
        {
            return;
        }

        switch (Utility.GetPlatformType())
        {
            case PlatformType.Mobile:
                if (Utility.GetVrEnabled())
                {
                    // VR
                    WandCheck();
                }
                else
                {
                    if (pauseBase.mouseEnabled)
                    {
                        PointerCheck();
                    }
                }
                break;
            case PlatformType.PlayStation:
                ControllerCheckButtons();
                if (Application.isEditor)
                {
                    if (pauseBase.mouseEnabled)
                    {
                        PointerCheck();
                    }
                }
                break;
            case PlatformType.Standalone:
                // "Autodetect switchable controls".
                CheckInputMode();
                if (Utility.GetVrEnabled())
                {
                    // VR
                    WandCheck();
                }
                else if (pauseBase.mouseEnabled && usingMouse)
                {
                    PointerCheck();
                }
                ControllerCheckButtons();
                break;
        }
    }
    #endregion
    #endregion
}

/*
 * Runs the pause menu scene. Start plays an intro animation, may look for a VR wand, then selects
 * the first enabled item and opens the menu to input. Update does nothing while `animating` is
 * set. Otherwise it picks an input source for the platform (controller or keyboard, mouse
 * raycasts, or a VR wand ray); each moves the shared currMenuItem/currentChoice selection and
 * calls SelectMenuChoice. Selections start coroutines that set `animating`, drive Animator bools
 * and poll animator states until a target state has played through, then resume, load level
 * select, reset data or quit. Confirmation flows wait until SetFinishedConfirmation clears
 * waitingForConfirmation, then read the confirm page's answer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseMenu : AbstractMenuBase
{
    /// <summary>
    /// State names matched against layer 0 of animComp. ANIM_STATE_NAME_INTRO is waited out in
    /// Start; the others mark the end of an outro or of the return from the confirm page.
    /// </summary>
    private const string ANIM_STATE_NAME_INTRO = "PauseMenuIntro";
    private const string ANIM_STATE_NAME_BASE = "Menu Base";
    private const string ANIM_STATE_RESUME_GAME = "PauseResumeGame";
    private const string ANIM_STATE_LEAVE_SCENE = "PauseLeavingScene";
    private const string ANIM_STATE_TITLE_LEAVE = "TitleOutroNewGame";

    /// <summary>
    /// Bool parameters set on animComp. They start pause mode, the resume outro, the move to the
    /// confirm page and back, and the scene outro shared by level select, reset and quit.
    /// </summary>
    private const string ANIM_PARAM_IS_PAUSE = "isPauseMenu";
    private const string ANIM_PARAM_RESUME_GAME = "pauseResumeGame";
    private const string ANIM_PARAM_GOTO_CONFIRM = "gotoConfirm";
    private const string ANIM_PARAM_PAUSE_OUTRO = "pauseSceneOutro";

    [SerializeField]
    private Camera pauseCam;
    [SerializeField]
    private Text versionText;
    [SerializeField]
    private GameObject uiObj;
    [SerializeField]
    private GameObject gnogLogoObj;
    [SerializeField]
    private GameObject gnogLogoPcObj;
    [SerializeField]
    private PauseMenuPage mainPage;
    [SerializeField]
    private PauseMenuPage settingsPage;
    [SerializeField]
    private PauseMenuPage settingsPagePc;
    [SerializeField]
    private PauseMenuPage confirmPage;
    /// <summary>
    /// Page that receives controller input. It is set to null during page transitions so the
    /// main-page checks in ControllerCheckButtons fail until a coroutine assigns the target page.
    /// </summary>
    private PauseMenuPage currPage;
    /// <summary>
    /// Same component as the one on confirmPage, cached in Start; read by SelectMenuChoice and the
    /// confirmation coroutines.
    /// </summary>
    private SettingsConfirmMenuPage confirmMenu;

    /// <summary>
    /// Holds only the main-page items enabled by InitMainMenuItems, in page order. currentChoice
    /// indexes into it, and numChoices equals its length after init.
    /// </summary>
    private PauseMenuItem[] menuItems;
    private PauseMenuItem currMenuItem;
    [SerializeField]
    private bool mouseEnabled;
    [SerializeField]
    private float checkPointerInterval = 0.1f;
    private float nextPointerCheckTime;
    private Vector3 lastMousePos;
    [SerializeField]
    private float mouseEnableSensitivity = 10f;
    [SerializeField]
    private AudioMixer amxPauseMixer;
    public MenuSounds pauseSounds;
    private const int MOUSE_BUCKET_SIZE = 5;
    /// <summary>
    /// Rolling window of the last MOUSE_BUCKET_SIZE per-frame squared mouse deltas, newest at the
    /// end.
    /// </summary>
    private float[] mouseBucket = new float[MOUSE_BUCKET_SIZE];
    /// <summary>
    /// Queue of navigation clips, drawn one at a time and refilled when empty.
    /// </summary>
    private List<AudioClip> bucketUpDownClips = new List<AudioClip> { };

    private int numChoices, currentChoice;

    public Animator animComp;
    /// <summary>
    /// Latch so a held stick or direction moves the selection only once. It is cleared when the
    /// stick returns inside ±0.75.
    /// </summary>
    private bool moved;
    private HideMouseCursor hideMouse;
    private PauseMenuBase.EnabledLevels enabledLevels;

    /// <summary>
    /// While animating is true, Update ignores all input. Every transition coroutine sets it, and
    /// Start holds it until IntroFinished.
    /// </summary>
    private bool animating, waitingForConfirmation, paused;
    private Collider currHoverCollider;
    private bool usingMouse;

    /// <summary>
    /// Records a Command press made while paused, so that a short tap can count as unpause.
    /// </summary>
    private bool holdingPause;
    private float pressPauseStartTime;
    [SerializeField]
    private float maxPausePressTime = 0.5f;
    private GenericVrWandControls vrWandControls;

    /// <summary>
    /// Draws clips without repeats: an empty queue is refilled from pauseSounds.sndBucketUpDown and
    /// shuffled, then the front clip is removed and returned. With three clips, each run of three
    /// draws plays all three once in random order. If sndBucketUpDown is empty, indexing [0]
    /// throws.
    /// </summary>
    private AudioClip GetNextUpDownClickClip()
    {
        if (bucketUpDownClips.Count == 0) {
            foreach (AudioClip clip in pauseSounds.sndBucketUpDown) { bucketUpDownClips.Add(clip); }
            Gnog.TypedUtility<AudioClip>.FisherYatesShuffle(bucketUpDownClips);
        }
        AudioClip nextClip = bucketUpDownClips[0];
        bucketUpDownClips.RemoveAt(0);
        return nextClip;
    }

    /// <summary>
    /// Returns true on the frame Command is released, if it was pressed while paused less than
    /// maxPausePressTime seconds earlier. Pressed at 10.0 and released at 10.3 with the default 0.5
    /// gives true; released at 10.6 gives false. A press made before pausing is not recorded here.
    /// </summary>
    bool UpdateJoystickUnpause()
    {
        if (InControl.InputManager.ActiveDevice.CommandWasPressed && paused) {
            holdingPause = true;
            pressPauseStartTime = Time.time;
        }

        if (holdingPause && paused 
            && InControl.InputManager.ActiveDevice.Command.WasReleased 
            && Time.time - pressPauseStartTime < maxPausePressTime) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Handles one frame of controller and keyboard input while paused: vertical movement first,
    /// through ControllerMoveMenuChoice, then action or cancel. Action and cancel act only when the
    /// main page has input; other pages only receive moves here.
    /// </summary>
    private void ControllerCheckButtons()
    {
        if (paused) {
            float leftY = InControl.InputManager.ActiveDevice.LeftStickY.Value;
            // While moved is latched, no new step happens until stick Y is strictly between -0.75
            // and 0.75.
            if (moved) {
                if (-0.75f < leftY && leftY < 0.75f) {
                    moved = false;
                }
            }
            else if (DigitalInputChecks.PressedUp() || leftY > 0.75f) {
                ControllerMoveMenuChoice(true);
            }
            else if (DigitalInputChecks.PressedDown() || leftY < -0.75f) {
                ControllerMoveMenuChoice(false);
            }
            else {
                moved = false;
            }

            // Evaluated on every paused frame so the Command press time is recorded on the frame
            // it happens, even when another branch below acts.
            bool unpauseButtonPress = UpdateJoystickUnpause();

            if (DigitalInputChecks.PressedActionButton() || JoystickControls.ActionButton.WasPressed) {
                if (currPage == mainPage) {
                    SelectMenuChoice();
                }
            }
            else if (JoystickControls.CancelButton.WasPressed || unpauseButtonPress || DigitalInputChecks.PressedBackButton()) {
                if (currPage == mainPage) {
                    PressResume();
                }
            }
        }
    }

    /// <summary>
    /// Moves the highlight one step with wraparound on the main page, or passes the move to the
    /// current page's MoveUp/MoveDown. It does nothing if moved is already set. With 4 choices, up
    /// from 0 goes to 3 and down from 3 goes to 0.
    /// </summary>
    private void ControllerMoveMenuChoice(bool moveUp)
    {
        int oldChoiceIndex = -1;
        int newChoiceIndex = -1;

        AudioClip newClip = null;
        if (moveUp) {
            if (!moved) {
                moved = true;
                newClip = GetNextUpDownClickClip();

                if (currPage == mainPage) {
                    oldChoiceIndex = currentChoice;

                    currentChoice = currentChoice > 0 ? currentChoice - 1 : numChoices - 1;

                    newChoiceIndex = currentChoice;
                    currMenuItem = menuItems[newChoiceIndex];
                }
                else {
                    currPage.MoveUp();
                }
            }
        }
        else { // Move down.
            if (!moved) {
                moved = true;
                newClip = GetNextUpDownClickClip();

                if (currPage == mainPage) {
                    oldChoiceIndex = currentChoice;

                    currentChoice = (currentChoice + 1) % numChoices;

                    newChoiceIndex = currentChoice;
                    currMenuItem = menuItems[newChoiceIndex];
                }
                else {
                    currPage.MoveDown();
                }
            }
        }

        // The caller invokes this only while moved is false. Reaching here with moved set
        // therefore means a step was just taken, and on the main page both indices are valid.
        if (moved) {
            pauseSounds.srcAudio.PlayOneShot(newClip);
            if (currPage == mainPage) {
                menuItems[oldChoiceIndex].Deselect();
                menuItems[newChoiceIndex].Select();
            }
        }
    }

    /// <summary>
    /// Switches between mouse and joystick mode. In mouse mode, any controller button, a stick
    /// beyond 0.05, or an arrow, Return or Escape key switches to joystick. In joystick mode, a
    /// left click or a recent frame whose squared mouse delta exceeds mouseEnableSensitivity
    /// switches to mouse.
    /// </summary>
    private void CheckInputMode()
    {

        if (usingMouse) {
            if (InControl.InputManager.ActiveDevice.AnyButton.WasPressed ||
                0.05f < Mathf.Abs(InControl.InputManager.ActiveDevice.LeftStickX) ||
                0.05f < Mathf.Abs(InControl.InputManager.ActiveDevice.LeftStickY) ||
                Input.GetKeyDown(KeyCode.UpArrow) ||
                Input.GetKeyDown(KeyCode.DownArrow) ||
                Input.GetKeyDown(KeyCode.LeftArrow) ||
                Input.GetKeyDown(KeyCode.RightArrow) ||
                Input.GetKeyDown(KeyCode.Return) ||
                Input.GetKeyDown(KeyCode.Escape)
                ) {
                SwitchToJoystick();
            }
        }
        else {
            // The test reads the window before this frame's delta is added, so movement takes
            // effect one frame later. Starting at -1 keeps an all-zero window below any
            // non-negative threshold.
            float max = -1f;
            foreach (float number in mouseBucket) { max = Mathf.Max(max, number); }
            if (Input.GetMouseButtonDown(0) || max > mouseEnableSensitivity) {
                SwitchToMouse();
            }

            // Squared distance avoids a square root: a move of 3 by 2 pixels gives 13, which
            // exceeds the default 10.
            float currMouseDelta = Vector3.SqrMagnitude(lastMousePos - Input.mousePosition);
            lastMousePos = Input.mousePosition;
            // Shifts left by one and appends, dropping the oldest of the five samples.
            int n = mouseBucket.Length;
            for (int i = 0; i < (n - 1); i++) {
                mouseBucket[i] = mouseBucket[i + 1];
            }
            mouseBucket[n - 1] = currMouseDelta;
        }
    }

    /// <summary>
    /// Delays the first pointer raycast by checkPointerInterval and restarts delta tracking from
    /// the current cursor position. On standalone it unlocks the cursor.
    /// </summary>
    private void SwitchToMouse() {
        usingMouse = true;
        nextPointerCheckTime = Time.time + checkPointerInterval;
        lastMousePos = Input.mousePosition;
        if (Gnog.Utility.IsStandalone()) {
            StandaloneMeta.UnlockCursor();
        }
    }

    /// <summary>
    /// Leaves mouse mode and, on standalone, locks the cursor.
    /// </summary>
    private void SwitchToJoystick() {
        usingMouse = false;
        // Resetting lastMousePos and clearing the bucket stop mouse motion from before the switch
        // from flipping straight back to mouse mode.
        lastMousePos = Input.mousePosition;
        for (int i = 0, n = mouseBucket.Length; i < n; i++) { mouseBucket[i] = 0f; }
        if (Gnog.Utility.IsStandalone()) {
            StandaloneMeta.LockCursor();
        }
    }

    /// <summary>
    /// Handles mouse hover and click. At most once per checkPointerInterval, a ray from pauseCam
    /// through the cursor is cast against the GUI layer up to 1000 units. A hit makes that object's
    /// PauseMenuItem current, plays a click and syncs currentChoice; a miss clears the selection. A
    /// left-button press then activates the last hovered collider.
    /// </summary>
    private void PointerCheck()
    {
        if (!Input.GetMouseButtonDown(0) && Input.GetMouseButton(0)) { return; } // Ignore the drag and only focus when pressing mouse button down.

        if (Time.time > nextPointerCheckTime) {
            var ray = pauseCam.ScreenPointToRay(Input.mousePosition);
            RaycastHit info;
            if (Physics.Raycast(ray, out info, 1000f, LayerMask.GetMask("GUI"))) {
                // Hits on Interactive-tagged objects leave the selection and hover collider
                // unchanged.
                if ("Interactive" != info.transform.tag) {
                    PauseMenuItem newMenuItem = info.transform.gameObject.GetComponent<PauseMenuItem>();

                    // Hovering the same item again does nothing, so the click sound plays only
                    // when the item changes.
                    if (newMenuItem != currMenuItem) {
                        if (null != currMenuItem) {
                            currMenuItem.Deselect();
                        }
                        currMenuItem = newMenuItem;
                        currMenuItem.Select();
                        currHoverCollider = info.collider;
                        pauseSounds.srcAudio.PlayOneShot(GetNextUpDownClickClip());

                        // Keeps currentChoice in step with the mouse so controller navigation
                        // continues from the hovered item. An item not in menuItems leaves
                        // currentChoice as it was.
                        for (int i = 0; i < menuItems.Length; i++) {
                            if (currMenuItem == menuItems[i]) {
                                currentChoice = i;
                                break;
                            }
                        }
                    }
                }
            }
            else {
                PointerDeselectCurrent();
                currHoverCollider = null;
            }

            nextPointerCheckTime = Time.time + checkPointerInterval;
        }


        // Runs every frame, not only on ray checks, so a click uses the collider from the latest
        // check, which can be up to checkPointerInterval old. After a miss currHoverCollider is
        // null, so clicks off the menu do nothing.
        if (Input.GetMouseButtonDown(0)) {
            if (null != currHoverCollider) {
                SelectMenuChoice(currHoverCollider);
            }
        }
    }

    /// <summary>
    /// VR version of PointerCheck: the ray starts at the wand and points along its forward axis,
    /// sharing nextPointerCheckTime and the hover logic. A miss keeps the current selection. The
    /// wand's action button selects and its pause button resumes, both only on the main page.
    /// Returns at once if Start found no wand.
    /// </summary>
    private void WandCheck()
    {
        if (!vrWandControls) return;

        if (Time.time > nextPointerCheckTime)
        {
            Ray ray = new Ray(vrWandControls.transform.position, vrWandControls.transform.forward);
            RaycastHit info;
            if (Physics.Raycast(ray, out info, 1000f, LayerMask.GetMask("GUI")))
            {
                if ("Interactive" != info.transform.tag)
                {
                    PauseMenuItem newMenuItem = info.transform.gameObject.GetComponent<PauseMenuItem>();

                    if (newMenuItem != currMenuItem)
                    {
                        if (null != currMenuItem)
                        {
                            currMenuItem.Deselect();
                        }
                        currMenuItem = newMenuItem;
                        currMenuItem.Select();
                        currHoverCollider = info.collider;
                        pauseSounds.srcAudio.PlayOneShot(GetNextUpDownClickClip());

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

            nextPointerCheckTime = Time.time + checkPointerInterval;
        }

        // A trigger press takes priority; pause is checked only on frames without one.
        bool triggerPressed = vrWandControls.ActionButtonPressed();
        if (triggerPressed)
        {
            if (currPage == mainPage)
            {
                SelectMenuChoice();
            }

        }
        else
        {
            if (vrWandControls.PausePressed() && currPage == mainPage)
            {
                PressResume();
            }
        }
    }

    /// <summary>
    /// Clears currMenuItem even when it was not selected. SelectMenuChoice then returns early until
    /// something is hovered again.
    /// </summary>
    private void PointerDeselectCurrent()
    {
        if (currMenuItem && currMenuItem.IsSelected()) {
            currMenuItem.Deselect();
        }
        currMenuItem = null;
    }

    /// <summary>
    /// Copies the music and SFX volume settings into the pause mixer's MusicRootVol and SfxRootVol
    /// exposed parameters, converted with GameSettings.MapVolToDecibels. Skipped when no mixer is
    /// assigned; otherwise a GameSettings object must be present.
    /// </summary>
    public void AdjustAudioLevels()
    {
        if (amxPauseMixer) {
            GameSettings gs = FindObjectOfType<GameSettings>();
            float lvlInDb = 0f;

            lvlInDb = GameSettings.MapVolToDecibels(gs.settingMusicVolLevel);
            amxPauseMixer.SetFloat(
                "MusicRootVol", lvlInDb
            );

            lvlInDb = GameSettings.MapVolToDecibels(gs.settingSfxVolLevel);
            amxPauseMixer.SetFloat(
                "SfxRootVol", lvlInDb
            );
        }
    }

    /// <summary>
    /// Decides which main-page items are offered, shows or hides each one, and builds menuItems
    /// from those shown. Level select is off in the level select and garage intro scenes, and in
    /// the final garage intro while saving is on and DATA_PLAYED_GARAGE_INTRO is false. A debug
    /// build turns level select back on outside level select. Quit stays only on standalone or on
    /// Android with VR; credits are dropped on standalone.
    /// </summary>
    private void InitMainMenuItems()
    {
        enabledLevels = FindObjectOfType<PauseMenuBase>().enabledLevels;

        bool lvlSelectEnabled = enabledLevels.lvlSelectEnabled;
        if (SceneManager.GetActiveScene().name.Contains("levelSelect") ||
            SceneManager.GetActiveScene().name.Contains("introGarage")) {
            lvlSelectEnabled = false;
        }
        if (SceneManager.GetActiveScene().name.Contains("introGarage-final") &&
            SingletonMonoBehaviour<SaveGameSystem>.Instance.saveSystemEnabled &&
            false == SingletonMonoBehaviour<SaveGameSystem>.Instance.GetBool("DATA_PLAYED_GARAGE_INTRO")) {
            lvlSelectEnabled = false;
        }

        bool quitEnabled = enabledLevels.quitEnabled;
        if (quitEnabled) { // This branch is so some checks only have to happen when quitEnabled = true.
            // Can't quit the game if we're not on standalone build.
            if (!Gnog.Utility.IsStandalone()) {
                quitEnabled = false;
            }

            // Though we can if we're on android and have VR enabled.
            if (Gnog.Utility.IsAndroid() && Gnog.Utility.GetVrEnabled()) {
                quitEnabled = true;
            }
        }

        bool creditsEnabled = enabledLevels.creditsEnabled;
        if (creditsEnabled && Gnog.Utility.IsStandalone()) {
            creditsEnabled = false;
        }

        GnogDebug gnogDebug = FindObjectOfType<GnogDebug>();
        if (gnogDebug && gnogDebug.DEBUG_IS_DEBUG_BUILD) {
            if (!SceneManager.GetActiveScene().name.Contains("levelSelect")) {
                lvlSelectEnabled = true;
            }
        }

        // The array starts with room for every entry of mainPage.items, and the loop below fills it
        // in that order. It is then trimmed to the number of items placed.
        numChoices = mainPage.items.Count;
        menuItems = new PauseMenuItem[numChoices];

        int actualNumChoices = 0;
        for (int i = 0, n = mainPage.items.Count; i < n; i++) {
            PauseMenuItem item = mainPage.items[i];
            // Resume and Reset are always shown, and the other listed types follow their flag. Any
            // other type is left untouched and not added. For example, six items with level select
            // and credits off give numChoices 4.
            switch (item.GetItemType()) {
            case PauseMenuItem.Type.Resume:
                menuItems[actualNumChoices] = item;
                item.gameObject.SetActive(true);
                ++actualNumChoices;
                break;
            case PauseMenuItem.Type.LvlSelect:
                item.gameObject.SetActive(lvlSelectEnabled);
                if (lvlSelectEnabled) {
                    menuItems[actualNumChoices] = item;
                    ++actualNumChoices;
                }
                break;
            case PauseMenuItem.Type.Reset:
                menuItems[actualNumChoices] = item;
                item.gameObject.SetActive(true);
                ++actualNumChoices;
                break;
            case PauseMenuItem.Type.Settings:
                item.gameObject.SetActive(enabledLevels.settingsEnabled);
                if (enabledLevels.settingsEnabled) {
                    menuItems[actualNumChoices] = item;
                    ++actualNumChoices;
                }
                break;
            case PauseMenuItem.Type.Credits:
                item.gameObject.SetActive(creditsEnabled);
                if (creditsEnabled) {
                    menuItems[actualNumChoices] = item;
                    ++actualNumChoices;
                }
                break;
            case PauseMenuItem.Type.QuitGame:
                item.gameObject.SetActive(quitEnabled);
                if (quitEnabled) {
                    menuItems[actualNumChoices] = item;
                    ++actualNumChoices;
                }
                break;
            default:
                break;
            }
        }
        numChoices = actualNumChoices;
        // Trims the unused tail so that menuItems.Length equals numChoices, which the wraparound
        // in ControllerMoveMenuChoice relies on.
        System.Array.Resize(ref menuItems, numChoices);

        for (int i = 0; i < menuItems.Length; i++) {
            menuItems[i].GetComponent<Animator>().SetBool("onThisPage", true);
        }

        mainPage.DistributeMenuItemsVertically();
    }

    /// <summary>
    /// Removes both settings pages when settings are disabled. It relies on enabledLevels, which
    /// InitMainMenuItems sets, so it must run after it.
    /// </summary>
    private void InitPages()
    {
        if (!enabledLevels.settingsEnabled) {
            Destroy(settingsPage.gameObject);
            Destroy(settingsPagePc.gameObject);
        }
    }

    /// <summary>
    /// Ends the intro and opens the menu to input. It clears animating, selects the first item (so
    /// at least one, such as Resume, must exist) and points currPage at the main page. It also
    /// tells each item's animator that the intro is done.
    /// </summary>
    private void IntroFinished()
    {
        animating = false;
        menuItems[0].Select();
        currentChoice = 0;
        currMenuItem = menuItems[currentChoice];
        nextPointerCheckTime = Time.time + checkPointerInterval;
        currPage = mainPage;

        for (int i = 0; i < menuItems.Length; i++) {
            menuItems[i].GetComponent<Animator>().SetBool("introFinished", true);
        }
    }

    /// <summary>
    /// Activates currMenuItem. A component implementing IMenuResponse takes precedence; otherwise
    /// the item type picks the action. Level select and quit are ignored while a confirmation is
    /// pending. Confirm buttons pass -1 or 1 to the confirm page. Other types get MsgClicked with
    /// the clicked collider, which is null for controller and wand selection.
    /// </summary>
    void SelectMenuChoice(Collider collider=null)
    {
        if (null == currMenuItem) { return; }

        IMenuResponse menuResponse = currMenuItem.GetComponent<IMenuResponse>();
        if (null == menuResponse) {
            switch (currMenuItem.GetItemType()) {
            case PauseMenuItem.Type.Resume:
                PressResume();
                break;
            case PauseMenuItem.Type.LvlSelect:
                if (!waitingForConfirmation) {
                    StartCoroutine(DoLevelSelect());
                }
                break;
            case PauseMenuItem.Type.QuitGame:
                if (!waitingForConfirmation) {
                    StartCoroutine(DoQuit());
                }
                break;
            case PauseMenuItem.Type.Settings:
                StartCoroutine(DoSettings());
                break;
            // These branches need to pass the menu item to the settings menus so that they have access
            // to their i/o setter methods.
            case PauseMenuItem.Type.Reset:
            case PauseMenuItem.Type.ResolutionApply:
            case PauseMenuItem.Type.ResetSettings:
            case PauseMenuItem.Type.SettingsBack:
                // Picks the same settings page as DoSettings: the PC page on standalone without
                // VR.
                if (Gnog.Utility.IsStandalone() && !Gnog.Utility.GetVrEnabled()) {
                    settingsPagePc.GetComponent<SettingsMenuPage>().PressMenuItem(currMenuItem);
                }
                else {
                    settingsPage.GetComponent<SettingsMenuPage>().PressMenuItem(currMenuItem);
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
        else {
            menuResponse.PressButton();
        }
    }

    /// <summary>
    /// Shared final step for resume and level select before this scene goes away. It requests a
    /// cloud save and, if a HideMouseCursor is set, hides the cursor and re-enables that component.
    /// </summary>
    void CleanUpSelf()
    {
        SingletonMonoBehaviour<SaveGameSystem>.Instance.AttemptCloudSave();
        if (hideMouse) {
            hideMouse.Hide();
            hideMouse.enabled = true;
        }
    }

    public override void SetCurrPage(PauseMenuPage page)
    {
        currPage = page;
    }

    /// <summary>
    /// Releases the wait loops in DoLevelSelect and DoQuit; they then read the answer from
    /// confirmMenu.
    /// </summary>
    public void SetFinishedConfirmation()
    {
        waitingForConfirmation = false;
    }

    public void SetAnimating(bool a)
    {
        animating = a;
    }

    /* Methods called from UI GameObject */
    public void PressResume()
    {
        StartCoroutine(DoResumeButtonImpl());
    }

    public void PressSettings()
    {
        StartCoroutine(DoSettings());
    }

    public void PressLevelSelect()
    { // This method should no longer be called. See SelectMenuChoice().
        print("This is obsolete. See SelectMenuChoice()...");
    }

    /// <summary>
    /// Ignored while a transition is running, so repeated calls cannot start a second reset.
    /// </summary>
    public void FireResetGame()
    {
        if (!animating) {
            StartCoroutine(DoResetGame());
        }
    }

    /// <summary>
    /// Resume sequence. It locks the cursor on standalone, finishes every item, unpauses the main
    /// page and starts the unpause animation, then waits for the resume state to play through. Only
    /// then does it clean up, unpause, re-enable controls and unload this scene. animating stays
    /// true throughout, so Update ignores input during the outro.
    /// </summary>
    private IEnumerator DoResumeButtonImpl()
    {
        animating = true;
        if (Gnog.Utility.IsStandalone()) {
            StandaloneMeta.LockCursor();
        }
        for (int i = 0; i < menuItems.Length; i++) {
            menuItems[i].Finish();
        }
        mainPage.Unpause();

        PauseMenuBase pause = FindObjectOfType<PauseMenuBase>();
        if (pause) {
            pause.StartUnpauseAnim();
        }
        
        animComp.SetBool(ANIM_PARAM_RESUME_GAME, true);
        // Keeps waiting until the animator is in the resume state and its normalizedTime has
        // reached 1 (one full play); at 0.6 it still waits.
        while (!animComp.GetCurrentAnimatorStateInfo(0).IsName(ANIM_STATE_RESUME_GAME) ||
              1f > animComp.GetCurrentAnimatorStateInfo(0).normalizedTime) {
            yield return null;
        }

        CleanUpSelf();

        if (pause) {
            pause.Unpause();
        }

        EventManager.Push(Events.EvtControlsEnabled.ToString(), null);
        EventManager.Push(Events.EvtUnpause.ToString(), null);
        SceneManager.UnloadSceneAsync(gameObject.scene);
    }

    /// <summary>
    /// Opens the settings page for the platform as a nested page. Input is handed to it only once
    /// its animator reaches PageSecondaryIdle.
    /// </summary>
    private IEnumerator DoSettings()
    {
        animating = true;
        pauseSounds.srcAudio.PlayOneShot(pauseSounds.sndSelectMenu);
        PauseMenuPage sPage = (Gnog.Utility.IsStandalone() && !Gnog.Utility.GetVrEnabled()) ? settingsPagePc : settingsPage;
        mainPage.GoToNestedPage(sPage);
        // Disable input until we're done w/ transition.
        currPage = null;
        while (!sPage.animComp.GetCurrentAnimatorStateInfo(0).IsName("PageSecondaryIdle")) {
            yield return null;
        }
        currPage = sPage;
        sPage.IntroFinished(true);
        animating = false;
    }

    /// <summary>
    /// Confirmation flow for leaving to level select. It opens the confirm page with the
    /// LevelSelect reason, waits for it to settle, hands it input, and waits for
    /// SetFinishedConfirmation. On yes, it plays the scene outro, records a leaving token unless
    /// the level is IntroCharacter, unpauses, and loads level select through DoLoadLevelSelect. On
    /// no, it returns to the base state and gives input back to the main page.
    /// </summary>
    private IEnumerator DoLevelSelect()
    {
        animating = true;
        waitingForConfirmation = true;
        pauseSounds.srcAudio.PlayOneShot(pauseSounds.sndSelectMenu);
        confirmPage.GetComponent<SettingsConfirmMenuPage>().reason = SettingsConfirmMenuPage.ConfirmReason.LevelSelect;
        mainPage.GoToNestedPage(confirmPage);
        confirmMenu.reason = SettingsConfirmMenuPage.ConfirmReason.LevelSelect;
        confirmMenu.SetConfirmMessage();

        // Disable input until we're done w/ transition.
        currPage = null;

        animComp.SetBool(ANIM_PARAM_GOTO_CONFIRM, true);
        while (!confirmPage.animComp.GetCurrentAnimatorStateInfo(0).IsName("PageSecondaryIdle")) {
            yield return null;
        }

        animating = false;
        currPage = confirmPage;

        while (waitingForConfirmation) {
            yield return null;
        }

        yield return null; // Let game update SetAnswer() first.

        if (confirmMenu.GetAnswer()) {
            animating = true;
            if (Gnog.Utility.IsStandalone()) {
                StandaloneMeta.LockCursor();
            }

            BuiltLevels builtLvls = FindObjectOfType<BuiltLevels>();
            // When the active scene already is the level select scene, the coroutine ends here
            // with animating still true.
            if (SceneManager.GetActiveScene().buildIndex ==
                        SceneManager.GetSceneByName(BuiltLevels.LevelSelectName(builtLvls.levelSelect)).buildIndex) {
                yield break;
            }

            Destroy(uiObj);

            LevelMaster lvlMaster = FindObjectOfType<LevelMaster>();

            animComp.SetBool(ANIM_PARAM_PAUSE_OUTRO, true);
            while (!animComp.GetCurrentAnimatorStateInfo(0).IsName(ANIM_STATE_LEAVE_SCENE) ||
                1f > animComp.GetCurrentAnimatorStateInfo(0).normalizedTime) {
                yield return null;
            }

            Meta meta = FindObjectOfType<Meta>();
            bool lvlSkip = false;
            // Leaving IntroCharacter sets no restart reason and adds no leaving token.
            if (lvlMaster && lvlMaster.thisLevel == GameLevel.IntroCharacter) { lvlSkip = true; }
            if (meta && !lvlSkip) {
                meta.restartReason = Meta.RestartReason.GoToLevelSelect;
                GameLevelObserver glvlObserver = meta.GetComponentInChildren<GameLevelObserver>();
                if (lvlMaster) {
                    // Attached to the object holding the Meta's GameLevelObserver, recording the
                    // current level and a Quit reason.
                    GameLevelLeavingToken leavingToken = glvlObserver.gameObject.AddComponent<GameLevelLeavingToken>();
                    leavingToken.level = lvlMaster.thisLevel;
                    leavingToken.reason = GameLevelLeavingToken.LeavingReason.Quit;
                }
            }

            PauseMenuBase pause = FindObjectOfType<PauseMenuBase>();
            if (pause) {
                pause.Unpause();
            }

            EventManager.Push(Events.EvtUnpause.ToString(), null);

            // Loading runs in its own coroutine; this one yields one more frame and ends.
            StartCoroutine(DoLoadLevelSelect());
        }
        else {
            // Clearing the bool plays the way back, and the main page regains input only once the
            // base state has played through.
            animComp.SetBool(ANIM_PARAM_GOTO_CONFIRM, false);
            while (!animComp.GetCurrentAnimatorStateInfo(0).IsName(ANIM_STATE_NAME_BASE) ||
                1f > animComp.GetCurrentAnimatorStateInfo(0).normalizedTime) {
                yield return null;
            }
            confirmPage.GoBackNestedPage();
            SetCurrPage(mainPage);
            animating = false;
        }
        yield return null;
    }

    /// <summary>
    /// Replaces the current level with the level select carousel. It unloads the cursor scene if
    /// there is one, loads the carousel additively, and waits for the load to finish. It then
    /// cleans up, activates the new scene, and unloads the level's scene and this pause scene. A
    /// LevelMaster must be present.
    /// </summary>
    private IEnumerator DoLoadLevelSelect()
    {
        CursorControls cursor = FindObjectOfType<CursorControls>();
        if (cursor) {
            SceneManager.UnloadSceneAsync(cursor.gameObject.scene.buildIndex);
        }
        if (Gnog.Utility.IsStandalone()) {
            StandaloneMeta.LockCursor();
        }
        LevelMaster levelMaster = FindObjectOfType<LevelMaster>();

        string thisLevelName = GameLevel.None == levelMaster.thisLevel ? levelMaster.thisLevelName : Gnog.Utility.GameLevelToLevelName(levelMaster.thisLevel);
        string otherLevelName = Gnog.Utility.GameLevelToLevelName(GameLevel.LevelSelectCarousel);
        Scene thisLevelScene = SceneManager.GetSceneByName(thisLevelName);

        if (string.Empty == thisLevelName) {
            thisLevelScene = SceneManager.GetActiveScene();
        }

        // On standalone with VR, the scene name gets a -vr suffix, so the VR variant of the
        // carousel is loaded.
        if (Gnog.Utility.IsStandalone() && Gnog.Utility.GetVrEnabled()) {
            otherLevelName += "-vr";
        }

        AsyncOperation async = SceneManager.LoadSceneAsync(otherLevelName, LoadSceneMode.Additive);
        while (!async.isDone) {
            yield return null;
        }

        // Cleanup runs after the new scene is fully loaded and before the old scenes are unloaded.
        CleanUpSelf();

        Gnog.Utility.ActivateNextScene(otherLevelName);

        SceneManager.UnloadSceneAsync(levelMaster.gameObject.scene);
        SceneManager.UnloadSceneAsync(gameObject.scene);
    }

    /// <summary>
    /// Reset sequence. It locks the cursor, removes the UI, and plays the scene outro until the
    /// title-leave state has played fully. Then it deletes the saved game data and loads build
    /// scene 0 in single mode, which replaces every open scene.
    /// </summary>
    private IEnumerator DoResetGame()
    {
        animating = true;
        if (Gnog.Utility.IsStandalone()) {
            StandaloneMeta.LockCursor();
        }
        Destroy(uiObj);

        animComp.SetBool(ANIM_PARAM_PAUSE_OUTRO, true);
        while (!animComp.GetCurrentAnimatorStateInfo(0).IsName(ANIM_STATE_TITLE_LEAVE) ||
            1f > animComp.GetCurrentAnimatorStateInfo(0).normalizedTime) {
            yield return null;
        }

        SingletonMonoBehaviour<SaveGameSystem>.Instance.DeleteGameData();
        SceneManager.LoadScene(0);

        animating = false;
        yield break;
    }

    /// <summary>
    /// Same confirmation flow as DoLevelSelect, with the QuitGame reason. On yes, it unpauses,
    /// removes the UI and plays the outro to its end. After one more frame it pauses the editor
    /// when running there, or else quits the application. On no, it returns to the base state and
    /// gives input back to the main page.
    /// </summary>
    private IEnumerator DoQuit()
    {
        pauseSounds.srcAudio.PlayOneShot(pauseSounds.sndSelectMenu);
        animating = true;
        waitingForConfirmation = true;
        confirmPage.GetComponent<SettingsConfirmMenuPage>().reason = SettingsConfirmMenuPage.ConfirmReason.QuitGame;
        mainPage.GoToNestedPage(confirmPage);
        confirmMenu.reason = SettingsConfirmMenuPage.ConfirmReason.QuitGame;
        confirmMenu.SetConfirmMessage();
        Meta meta = FindObjectOfType<Meta>();
        PauseMenuBase pause = FindObjectOfType<PauseMenuBase>();
        LevelProgression progress = FindObjectOfType<LevelProgression>();

        animComp.SetBool(ANIM_PARAM_GOTO_CONFIRM, true);
        while (!confirmPage.animComp.GetCurrentAnimatorStateInfo(0).IsName("PageSecondaryIdle")) {
            yield return null;
        }

        animating = false;
        currPage = confirmPage;
        confirmPage.IntroFinished(true);

        while (waitingForConfirmation) {
            yield return null;
        }

        if (confirmMenu.GetAnswer()) {
            animating = true;
            if (Gnog.Utility.IsStandalone()) {
                StandaloneMeta.LockCursor();
            }
            if (pause) {
                pause.Unpause();
            }

            Destroy(uiObj);

            animComp.SetBool(ANIM_PARAM_PAUSE_OUTRO, true);
            while (!animComp.GetCurrentAnimatorStateInfo(0).IsName(ANIM_STATE_LEAVE_SCENE) ||
                1f > animComp.GetCurrentAnimatorStateInfo(0).normalizedTime) {
                yield return null;
            }

            yield return null; // Let animation complete.

            if (Application.isEditor) {
                Debug.Break();
            }
            else {
                Application.Quit();
            }
        }
        else {
            animComp.SetBool(ANIM_PARAM_GOTO_CONFIRM, false);
            while (!animComp.GetCurrentAnimatorStateInfo(0).IsName(ANIM_STATE_NAME_BASE) ||
                1f > animComp.GetCurrentAnimatorStateInfo(0).normalizedTime) {
                yield return null;
            }
            confirmPage.GoBackNestedPage();
            SetCurrPage(mainPage);
            animating = false;
        }
    }

    /// <summary>
    /// Creates a Meta from the Meta resource if none exists, builds the menu items and pages, and
    /// hides the pause camera until Start. It destroys the settings page that doesn't fit the
    /// platform: only standalone without VR keeps the PC page. Only PlayStation keeps gnogLogoObj.
    /// </summary>
    void Awake()
    {
        Meta meta = FindObjectOfType<Meta>();
        if (!meta) {
            object tmp = Instantiate(Resources.Load("Meta")) as GameObject;
        }

        InitMainMenuItems();
        InitPages();
        pauseCam.gameObject.SetActive(false);

        switch (Gnog.Utility.GetPlatformType()) {
        case PlatformType.Mobile:
            Destroy(settingsPagePc.gameObject);
            Destroy(gnogLogoObj);
            break;
        case PlatformType.PlayStation:
            Destroy(settingsPagePc.gameObject);
            Destroy(gnogLogoPcObj);
            break;
        case PlatformType.Standalone:
            if (Gnog.Utility.GetVrEnabled()) {
                Destroy(settingsPagePc.gameObject);
                Destroy(gnogLogoObj);
            }
            else {
                Destroy(settingsPage.gameObject);
                Destroy(gnogLogoObj);
            }
            break;
        }
    }

	/// <summary>
	/// Runs as a coroutine while input is blocked. It enables the pause camera, caches the confirm
	/// page and starts in joystick mode (mouse mode on mobile). It applies the volume levels, sets
	/// the pause parameter and waits out the intro state. With VR it then looks for a wand, taking
	/// an active OVR remote or a right-hand tactile wand. Finally it fills the version text and
	/// calls IntroFinished.
	/// </summary>
	IEnumerator Start () {
        animating = true;
        paused = true;
        pauseCam.gameObject.SetActive(true);
        confirmMenu = confirmPage.GetComponent<SettingsConfirmMenuPage>();
        lastMousePos = Input.mousePosition;
        SwitchToJoystick();
        AdjustAudioLevels();
        
        
        if (Gnog.Utility.IsMobile()) {
            usingMouse = true;
        }
        if (Gnog.Utility.IsStandalone()) {
            // We only enable controls after the intro cutscene, but assume it's disabled at the start of the game.
            EventManager.Push(Events.EvtGnogLevelStarts.ToString(), true);
        }

        animComp = gameObject.GetComponent<Animator>();  // Intro animation is already running as soon as GameObject is active, so grab this now.
        animComp.SetBool(ANIM_PARAM_IS_PAUSE, true);
        // Waits only while the intro state is current; if the animator has already left it, the
        // loop ends at once.
        while (animComp.GetCurrentAnimatorStateInfo(0).IsName(ANIM_STATE_NAME_INTRO)) {
            yield return null;
        }

        if (Gnog.Utility.GetVrEnabled())
        {
            // Each pass searches, waits one second and counts. The loop stops after the 11th pass,
            // about 11 seconds, even with no wand, and WandCheck then stays inactive.
            int total = 0;
            while (null == vrWandControls)
            {
                //OVR generic controller/wand nonsense...
                GenericVrWandControls[] allWands = FindObjectsOfType<GenericVrWandControls>();
                foreach (GenericVrWandControls wand in allWands)
                {

                    OVRTrackedRemote ovrWand = wand.GetComponent<OVRTrackedRemote>();
                    TactileVrControls tactileWand = wand.GetComponent<TactileVrControls>();
                    if (ovrWand && ovrWand.isActive)
                    {
                        vrWandControls = wand;
                        break;
                    }
                    else
                    if (tactileWand && wand.GetComponent<TactileVrControls>().Hand == VrHand.Right)
                    {
                        vrWandControls = wand;
                        break;
                    }
                }
                yield return new WaitForSeconds(1f);
                if (++total > 10) break;
            }
        }

        // Assign version text onto pause menu.
        if (versionText) {
            Meta meta = FindObjectOfType<Meta>();
            if (meta) {
                if (meta.showVersion) {
                    versionText.text = meta.versionString;
                }
                else {
                    versionText.text = string.Empty;
                }
            }
            else {
                versionText.text = string.Empty;
            }
        }

        IntroFinished();

        yield return null;
    }

    /// <summary>
    /// Dispatches input by platform once no transition is running. Mobile reads only the VR wand.
    /// PlayStation reads the controller, plus the mouse in the editor when mouseEnabled is set.
    /// Standalone first updates the mouse/joystick mode, then uses the wand with VR or the pointer
    /// in mouse mode, and always reads the controller.
    /// </summary>
    void Update()
    {
        if (animating) {
            return;
        }

        switch (Gnog.Utility.GetPlatformType()) {
        case PlatformType.Mobile:
            if (Gnog.Utility.GetVrEnabled()) {
                WandCheck();
            }
            break;
        case PlatformType.PlayStation:
            ControllerCheckButtons();
            if (Application.isEditor && mouseEnabled) {
                PointerCheck();
            }
            break;
        case PlatformType.Standalone:
            CheckInputMode();
            if (Gnog.Utility.GetVrEnabled()) {
                WandCheck();
            }
            else if (mouseEnabled && usingMouse) {
                PointerCheck();
            }
            ControllerCheckButtons();
            break;
        }
    }
}

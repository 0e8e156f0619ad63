/*
 * Shows a yes/no confirmation whose message depends on reason, and acts on the answer. Each frame
 * Update polls either gamepad/keyboard input or a VR wand, depending on whether VR is enabled. An
 * action press goes to CheckButtonPress, which compares the page's highlighted item with
 * yesItem/noItem, records the answer, runs follow-up steps for the reason on SettingsMenuPage and
 * this page, then notifies any PauseMenu or TitleScreenMenu that confirmation finished. A cancel
 * press only records "no" and notifies. selfPage is set in Start, before the first yield, so it
 * exists before any Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SettingsConfirmMenuPage : MonoBehaviour {
    public enum ConfirmReason {
        Unknown = 0,
        ResetAllData,
        ResetSettings,
        ResetGame,
        NewGame,
        LevelSelect,
        QuitGame,
        ApplyResolution = 50,
    }

    /// <summary>
    /// Set this before calling SetConfirmMessage and before input arrives, since both the message
    /// and the follow-up steps switch on it.
    /// </summary>
    public ConfirmReason reason = ConfirmReason.Unknown;
    [SerializeField] string confirmApplyResolutionStr;
    [SerializeField] string confirmLevelSelectStr;
    [SerializeField] string confirmDefaultSettingsLocStr;
    [SerializeField] string confirmResetGameDataLocStr;
    [SerializeField] string confirmNewGameLocStr;
    [SerializeField] string confirmQuitGameLocStr;

    [SerializeField] GnogTextLanguage confirmText;
    [SerializeField] PauseMenuItem yesItem;
    [SerializeField] PauseMenuItem noItem;
    PauseMenuPage selfPage;
    bool answer = false;

    GenericVrWandControls vrWandControls = null;

    void MsgLeavingPage () {
        // do nothing
    }

    /// <summary>
    /// Unknown or unlisted reasons keep whatever localisation string was there before, but SetText
    /// still refreshes the text.
    /// </summary>
    public void SetConfirmMessage () {
        switch (reason) {
        case ConfirmReason.ApplyResolution:
            confirmText.localisationString = confirmApplyResolutionStr;
            break;
        case ConfirmReason.NewGame:
            confirmText.localisationString = confirmNewGameLocStr;
            break;
        case ConfirmReason.LevelSelect:
            confirmText.localisationString = confirmLevelSelectStr;
            break;
        case ConfirmReason.ResetAllData:
            confirmText.localisationString = confirmResetGameDataLocStr;
            break;
        case ConfirmReason.ResetGame:
            confirmText.localisationString = confirmNewGameLocStr;
            break;
        case ConfirmReason.ResetSettings:
            confirmText.localisationString = confirmDefaultSettingsLocStr;
            break;
        case ConfirmReason.QuitGame:
            confirmText.localisationString = confirmQuitGameLocStr;
            break;
        default:
            break;
        }
        confirmText.SetText();
    }

    /// <summary>
    /// fakeResult 1 forces yes, -1 forces no, and 0 uses the highlighted item. Yes is tested first,
    /// so if yesItem is highlighted, -1 still answers yes. If neither test matches, nothing happens
    /// and no menu is notified.
    /// </summary>
    public void CheckButtonPress (int fakeResult = 0) {
        // Either menu may be absent; whichever is found is notified at the end of both branches.
        PauseMenu pauseMenu = FindObjectOfType<PauseMenu>();
        TitleScreenMenu titleMenu = FindObjectOfType<TitleScreenMenu>();
        if (yesItem == selfPage.GetCurrentItem() || fakeResult == 1) {
            answer = true;
            switch (reason) {
            case ConfirmReason.ApplyResolution:
                selfPage.GoBackNestedPage();
                break;
            case ConfirmReason.ResetAllData:
                break;
            case ConfirmReason.LevelSelect:
                break;
            case ConfirmReason.ResetGame:
                SettingsMenuPage sPage = FindObjectOfType<SettingsMenuPage>();
                sPage.FinishAdvanceMenu();
                break;
            case ConfirmReason.ResetSettings:
                // Sends MsgDoDefaultSettings down the hierarchy of the first AbstractMenuBase
                // found. DontRequireReceiver means no error if nothing handles it.
                FindObjectOfType<AbstractMenuBase>().BroadcastMessage("MsgDoDefaultSettings", null, SendMessageOptions.DontRequireReceiver);
                SettingsMenuPage defPage = FindObjectOfType<SettingsMenuPage>();
                defPage.FinishAdvanceMenu();
                selfPage.GoBackNestedPage();
                break;
            case ConfirmReason.NewGame:
                break;
            case ConfirmReason.QuitGame:
                break;
            default:
                break;
            }
            if (pauseMenu) {
                pauseMenu.SetFinishedConfirmation();
            }
            if (titleMenu) {
                titleMenu.SetFinishedConfirmation();
            }
        } else if (noItem == selfPage.GetCurrentItem() || fakeResult == -1) {
            answer = false;
            switch (reason) {
            case ConfirmReason.ResetAllData:
                // do nothing
                break;
            case ConfirmReason.ResetSettings:
            case ConfirmReason.ResetGame:
            case ConfirmReason.LevelSelect:
            case ConfirmReason.QuitGame:
            case ConfirmReason.ApplyResolution:
                SettingsMenuPage pageSel = FindObjectOfType<SettingsMenuPage>();
                pageSel.FinishAdvanceMenu();
                selfPage.GoBackNestedPage();
                break;
            default:
                break;
            }
            if (pauseMenu) {
                pauseMenu.SetFinishedConfirmation();
            }
            if (titleMenu) {
                titleMenu.SetFinishedConfirmation();
            }
        }
    }

    /// <summary>
    /// Unlike a "no" press, this runs no per-reason steps and does not navigate back.
    /// </summary>
    void Cancel () {
        answer = false;
        PauseMenu pauseMenu = FindObjectOfType<PauseMenu>();
        TitleScreenMenu titleMenu = FindObjectOfType<TitleScreenMenu>();
        if (pauseMenu) {
            pauseMenu.SetFinishedConfirmation();
        }
        if (titleMenu) {
            titleMenu.SetFinishedConfirmation();
        }
    }

    /// <summary>
    /// Holds the last recorded choice; false before any choice is made.
    /// </summary>
    public bool GetAnswer () {
        return answer;
    }

    /// <summary>
    /// Input counts only while this page is current. If action and cancel arrive in the same frame,
    /// action wins.
    /// </summary>
    void UpdateNormal () {
        if (JoystickControls.ActionButton.WasPressed || DigitalInputChecks.PressedActionButton()) {
            if (selfPage.IsOnThisPage()) {
                CheckButtonPress();
            }
        } else if (JoystickControls.CancelButton.WasPressed || DigitalInputChecks.PressedBackButton()) {
            if (selfPage.IsOnThisPage()) {
                Cancel();
            }
        }
    }

    /// <summary>
    /// Until Start finds a wand, VR input is ignored entirely.
    /// </summary>
    void UpdateWand () {
        if (null == vrWandControls) {
            return;
        }

        bool actionButtonPressed = vrWandControls.ActionButtonPressed() ||
                                   vrWandControls.FaceButtonPressed();
        if (actionButtonPressed) {
            if (selfPage.IsOnThisPage()) {
                CheckButtonPress();
            }
        } else if (vrWandControls.PausePressed()) {
            if (selfPage.IsOnThisPage()) {
                Cancel();
            }
        }
    }

    /// <summary>
    /// In VR, searches for a wand once per second, taking the first one in find order that is an
    /// active OVRTrackedRemote or a right-hand TactileVrControls. total reaches 11 after the
    /// eleventh search, so the search stops after 11 attempts even if nothing was found.
    /// </summary>
    IEnumerator Start () {
        selfPage = GetComponent<PauseMenuPage>();
        yield return null;
        if (Gnog.Utility.GetVrEnabled()) {
            int total = 0;
            while (null == vrWandControls) {
                GenericVrWandControls[] allWands = FindObjectsOfType<GenericVrWandControls>();
                foreach (var wand in allWands) {
                    OVRTrackedRemote remote = wand.GetComponent<OVRTrackedRemote>();
                    TactileVrControls tactile = wand.GetComponent<TactileVrControls>();
                    if (remote && remote.isActive) {
                        vrWandControls = wand;
                        break;
                    } else if (tactile && wand.GetComponent<TactileVrControls>().Hand == VrHand.Right) {
                        vrWandControls = wand;
                        break;
                    }
                }
                yield return new WaitForSeconds(1.0f);
                ++total;
                if (total > 10) {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The VR flag is checked every frame, so the input path follows its current value.
    /// </summary>
    void Update () {
        if (Gnog.Utility.GetVrEnabled()) {
            UpdateWand();
        } else {
            UpdateNormal();
        }
    }
}

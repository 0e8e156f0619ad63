/*
 * Menu item that cycles through the languages GnogLocalisation reports as supported. Start waits
 * one frame, copies that list, finds the menu whose sounds to use, shows the first language's
 * native name, and in VR keeps polling for a wand. While the item is selected, Update reads
 * keys/d-pad or VR controls. Each step wraps the index, plays a click, switches the
 * SmartLocalization language at once, refreshes the label and its font, and pushes
 * EvtChangeLanguage. The dirty flag resets whenever the page is entered.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SettingsLanguageResponse : ISettingItem {
    [SerializeField] Collider ltArrowCollider;
    [SerializeField] Collider rtArrowCollider;
    [SerializeField] TextMesh langText;

    /// <summary>
    /// Index into languages; it only makes sense after Start fills the list, and Click wraps it.
    /// </summary>
    int currLangInd;

    PauseMenu pauseMenu;
    TitleScreenMenu titleMenu;
    PauseMenuItem menuItem;

    bool dirPressed = false;
    bool isDirty = false;

    GenericVrWandControls vrWand = null;
    MenuSounds menuSounds;
    /// <summary>
    /// Filled in Start in the order of SupportedLanguages, which sets the cycling order.
    /// </summary>
    List<GnogLanguages> languages = new List<GnogLanguages>();

    void MsgArriveOnPage () {
        isDirty = false;
    }

    void MsgClicked (Collider collider = null) {
        if (menuItem.IsSelected()) {
            Click((collider == ltArrowCollider) ? true : false);
        }
    }

    /// <summary>
    /// Each name is written in that language itself, independent of the current UI language;
    /// unlisted values give "UNKNOWN LANGUAGE".
    /// </summary>
    string GetNativeLanguageName (GnogLanguages gLang) {
        switch (gLang) {
        case GnogLanguages.Arabic:
            return "foo";
        case GnogLanguages.Danish:
            return "Dansk";
        case GnogLanguages.Dutch:
            return "Nederlands";
        case GnogLanguages.English:
            return "English";
        case GnogLanguages.Finnish:
            return "Suomi";
        case GnogLanguages.French:
            return "Français (France)";
        case GnogLanguages.FrenchCanadian:
            return "Français (Canada)";
        case GnogLanguages.German:
            return "Deutsch";
        case GnogLanguages.Italian:
            return "Italiano";
        case GnogLanguages.Japanese:
            return "日本語";
        case GnogLanguages.Norwegian:
            return "Norsk";
        case GnogLanguages.Polish:
            return "Polski";
        case GnogLanguages.PortugueseBrazil:
            return "Português (Brasil)";
        case GnogLanguages.PortugueseEuro:
            return "Português (Portugal)";
        case GnogLanguages.Russian:
            return "Русский";
        case GnogLanguages.Spanish:
            return "Español (España)";
        case GnogLanguages.SpanishLatinAmerica:
            return "Español (América Latina)";
        case GnogLanguages.Swedish:
            return "Svenska";
        case GnogLanguages.Turkish:
            return "Türkçe";
        default:
            return "UNKNOWN LANGUAGE";
        }
    }

    /// <summary>
    /// Font and material follow the currently active localisation language, not currLangInd, and
    /// are left unchanged if no GnogLocalisation exists. The two agree after ChangeLanguage,
    /// because it switches the language before calling this.
    /// </summary>
    void SetNativeLanguageString () {
        GnogLanguages currLang = GnogLocalisation.GetCurrentGnogLanguage();

        GnogLocalisation lo = FindObjectOfType<GnogLocalisation>();
        if (lo) {
            switch (currLang) {
            case GnogLanguages.Arabic:
                langText.font = lo.fntArabic;
                langText.GetComponent<Renderer>().sharedMaterial = lo.matDynamicArabic;
                break;
            case GnogLanguages.Japanese:
                langText.font = lo.fntJapanese;
                langText.GetComponent<Renderer>().sharedMaterial = lo.matDynamicJapanese;
                break;
            case GnogLanguages.Russian:
                langText.font = lo.fntRussian;
                langText.GetComponent<Renderer>().sharedMaterial = lo.matDynamicRussian;
                break;
            default:
                langText.font = lo.fntBariolRegular;
                langText.GetComponent<Renderer>().sharedMaterial = lo.matDynamicMulti;
                break;
            }
        }

        // The Arabic label comes from the localised "MenuLangName" entry run through ArabicFixer;
        // every other language uses the native-name table.
        if (currLang == GnogLanguages.Arabic) {
            langText.text = ArabicSupport.ArabicFixer.Fix(SmartLocalization.LanguageManager.Instance.GetTextValue("MenuLangName"));
        } else {
            langText.text = GetNativeLanguageName(languages[currLangInd]);
        }
    }

    public override bool IsDirty () {
        return isDirty;
    }

    public override void ClearDirty () {
        isDirty = false;
    }

    public override void LoadItemFromStorage () {
    }

    public override void SelectItem () {
    }

    public override void DeselectItem () {
    }

    public override void SaveItemToStorage () {
    }

    /// <summary>
    /// Same one-step-per-press rule as the keyboard path: release both directions before the next
    /// step.
    /// </summary>
    void CheckMovementStandard () {
        if (dirPressed) {
            if (!DigitalInputChecks.PressedLeft() && !DigitalInputChecks.PressedRight()) {
                dirPressed = false;
            }
        } else if (DigitalInputChecks.PressedLeft()) {
            dirPressed = true;
            Click(true);
        } else if (DigitalInputChecks.PressedRight()) {
            dirPressed = true;
            Click(false);
        }
    }

    /// <summary>
    /// On mobile, GetDown reports only the frame the d-pad is pressed, so each press gives one step
    /// with no release tracking.
    /// </summary>
    void CheckMovementVr () {
        if (Gnog.Utility.IsMobile()) {
            if (OVRInput.GetDown(OVRInput.Button.DpadLeft, OVRInput.Controller.Active)) {
                dirPressed = true;
                Click(true);
            } else if (OVRInput.GetDown(OVRInput.Button.DpadRight, OVRInput.Controller.Active)) {
                dirPressed = true;
                Click(false);
            }
        } else {    // Not Mobile implies PCVR.
            var axis1 = OVRInput.Get(OVRInput.Axis2D.PrimaryThumbstick, OVRInput.Controller.Active);
            var axis2 = OVRInput.Get(OVRInput.Axis2D.SecondaryThumbstick, OVRInput.Controller.Active);
            var mag1 = axis1.sqrMagnitude;
            var mag2 = axis2.sqrMagnitude;
            // Whichever stick is pushed further is used, so an idle stick cannot mask the active
            // one; ties go to the secondary stick.
            Vector2 axis = (mag1 > mag2) ? axis1 : axis2;

            if (dirPressed) {
                // Released only once the stick is mostly back to centre, e.g. squared magnitude
                // below 0.5625, 0.75 in length.
                if (axis.sqrMagnitude < 0.5625f) {
                    dirPressed = false;
                }
            } else if (axis.x < -0.75f) {
                dirPressed = true;
                Click(true);
            } else if (axis.x > 0.75f) {
                dirPressed = true;
                Click(false);
            }
        }

        // Casts a ray up to 100 units along the wand's forward direction against each arrow
        // collider; the left arrow is tested first.
        if (null != vrWand && vrWand.ActionButtonPressed()) {
            Ray rayLook = new Ray(vrWand.transform.position, vrWand.transform.forward);
            RaycastHit rayHit;
            if (ltArrowCollider.Raycast(rayLook, out rayHit, 100.0f)) {
                Click(true);
            } else if (rtArrowCollider.Raycast(rayLook, out rayHit, 100.0f)) {
                Click(false);
            }
        }
    }

    /// <summary>
    /// Wraps at both ends. With 3 languages, left from index 0 goes to 2, and right from index 2
    /// goes to 0.
    /// </summary>
    void Click (bool left) {
        currLangInd += (left) ? -1 : 1;
        if (0 > currLangInd) {
            currLangInd = languages.Count - 1;
        } else if (languages.Count <= currLangInd) {
            currLangInd = 0;
        }

        if (menuSounds.srcAudio) {
            menuSounds.srcAudio.PlayOneShot((left) ? menuSounds.sndClickSliderLt : menuSounds.sndClickSliderRt);
        }

        isDirty = true;
        ChangeLanguage();
    }
    
    public GnogLanguages GetCurrentLanguage () {
        return languages[currLangInd];
    }

    /// <summary>
    /// A string with no match in the list leaves the index unchanged. This only updates the label;
    /// it does not switch language or mark the item dirty.
    /// </summary>
    public void SelectStartingLanguageText (string langStr) {
        GnogLanguages lang = GnogLocalisation.GnogLanguageFromString(langStr);
        for (int i = 0; i < languages.Count; ++i) {
            if (languages[i] == lang) {
                currLangInd = i;
                break;
            }
        }

        SetNativeLanguageString();
    }

    /// <summary>
    /// The order matters: the language manager must change before SetNativeLanguageString, which
    /// reads the active language for the font and the Arabic label. Listeners are told last through
    /// the event.
    /// </summary>
    public void ChangeLanguage () {
        string strCurrentLanguage = GnogLocalisation.GetLocalisationCode(languages[currLangInd]);
        SmartLocalization.LanguageManager.Instance.ChangeLanguage(strCurrentLanguage);
        SetNativeLanguageString();
        EventManager.Push(Events.EvtChangeLanguage.ToString(), null);
    }

    /// <summary>
    /// If both menus are found, the title menu's sounds replace the pause menu's. The VR wand
    /// search runs every half second with no limit, taking the first right-hand tactile wand or any
    /// OculusWandControls in find order.
    /// </summary>
    IEnumerator Start () {
        yield return null;
        
        GnogLocalisation gnogLoc = FindObjectOfType<GnogLocalisation>();
        foreach (var item in gnogLoc.SupportedLanguages) {
            languages.Add(item);
        }

        pauseMenu = FindObjectOfType<PauseMenu>();
        titleMenu = FindObjectOfType<TitleScreenMenu>();
        menuItem = gameObject.GetComponent<PauseMenuItem>();

        currLangInd = 0;
        SetNativeLanguageString();
        if (pauseMenu) {
            menuSounds = pauseMenu.pauseSounds;
        }
        if (titleMenu) {
            menuSounds = titleMenu.menuSounds;
        }

        if (Gnog.Utility.GetVrEnabled()) {
            while (null == vrWand) {
                yield return new WaitForSeconds(0.5f);
                GenericVrWandControls[] allWands = FindObjectsOfType<GenericVrWandControls>();
                if (allWands != null) {
                    foreach (var wand in allWands) {
                        if (null != wand.GetComponent<TactileVrControls>() && 
                            wand.GetComponent<TactileVrControls>().Hand == VrHand.Right) {
                            vrWand = wand;
                            break;
                        } else if (null != wand.GetComponent<OculusWandControls>()) {
                            vrWand = wand;
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// menuItem stays null until Start runs past its first yield, so this check keeps early frames
    /// from using it.
    /// </summary>
    void Update () {
        if (menuItem && menuItem.IsSelected()) {
            if (Gnog.Utility.GetVrEnabled()) {
                CheckMovementVr();
            } else {
                CheckMovementStandard();
            }
        }
    }
}

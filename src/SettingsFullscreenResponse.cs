/*
 * Menu item holding a fullscreen or windowed choice. Start reads Screen.fullScreen and shows the
 * matching localised label. Left/right input or a click on the arrows flips the flag, updates the
 * label and marks the item dirty. Nothing here applies the choice to the screen; other code reads
 * it through GetCurrentSetting.
 */
using UnityEngine;

public class SettingsFullscreenResponse : ISettingItem {
    [SerializeField] Collider ltArrowCollider;
    [SerializeField] Collider rtArrowCollider;
    [SerializeField] TextMesh menuText;
    GnogTextLanguage langText;

    [SerializeField] string strLocFullscreen;
    [SerializeField] string strLocWindowed;
    bool isFullscreen;

    PauseMenuItem menuItem;

    bool dirPressed = false;
    bool isDirty = false;

    /// <summary>
    /// The direction is worked out from the collider, but Click ignores it, so either arrow
    /// toggles.
    /// </summary>
    void MsgClicked (Collider collider = null) {
        if (menuItem.IsSelected()) {
            Click((collider == ltArrowCollider) ? true : false);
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
    /// Can be called again to resync with the real screen state, followed by SetFullscreenText to
    /// update the label.
    /// </summary>
    public void CheckInitialStatus () {
        isFullscreen = Screen.fullScreen;
    }

    public void SetFullscreenText () {
        if (isFullscreen) {
            langText.localisationString = strLocFullscreen;
        } else {
            langText.localisationString = strLocWindowed;
        }
        langText.SetText();
    }

    void Click (bool left) {
        isFullscreen = !isFullscreen;
        SetFullscreenText();
        isDirty = true;
    }

    public bool GetCurrentSetting () {
        return isFullscreen;
    }

    void Start () {
        menuItem = gameObject.GetComponent<PauseMenuItem>();
        langText = menuText.GetComponent<GnogTextLanguage>();

        CheckInitialStatus();
        SetFullscreenText();
    }

    /// <summary>
    /// dirPressed gives one toggle per press; it re-arms only after both left and right are
    /// released.
    /// </summary>
    void Update () {
        if (menuItem.IsSelected()) {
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
    }
}

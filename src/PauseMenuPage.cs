/*
 * Runs one page of a nested menu: it keeps a list of items and a current index, moves the
 * highlight with wrap-around that skips unavailable items, and spaces active items vertically.
 * Entering a child page and going back are coroutines that flip Animator booleans on both pages.
 * They then wait until the target page's Animator reaches its idle state, hand control to that
 * page, and report it as current to PauseMenu or, failing that, TitleScreenMenu. Only Secondary
 * pages poll input each frame, using gamepad and keyboard checks or a VR wand found in Start. An
 * action press activates the current item or goes back to previousPage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PauseMenuPage : MonoBehaviour {
    public const string MSG_NAME_ARRIVE_ON_PAGE = "MsgArriveOnPage";
    public const string ANIM_PARAM_START = "doStart";
    public const string ANIM_PARAM_ACCESSED_PAGE = "onThisPage";
    public const string ANIM_PARAM_ON_SUB_PAGE = "onSubPage";
    private const string ANIM_MAIN_PARAM_UNPAUSE = "isFinished";

    public enum PageType { None, Main, Secondary }
    public enum PageIdentity { None, Main, Confirm, Settings }

    [SerializeField] private PageType pageType = PageType.None;
    [SerializeField] private PageIdentity identity = PageIdentity.None;
    [SerializeField] private Transform xfmMenuTop = null;
    [SerializeField] private Transform xfmMenuBottom = null;
    [SerializeField] private Transform xfmSpacingTop = null;
    [SerializeField] private Transform xfmSpacingBottom = null;
    [SerializeField] private bool doVerticalSpacing = true;

    public List<PauseMenuItem> items = new List<PauseMenuItem>();
    [SerializeField] private PauseMenuItem defaultItem = null;
    [SerializeField] private PauseMenuItem backItem = null;

    [SerializeField] private AudioSource srcAudio = null;
    [SerializeField] private AudioClip sndBackButton = null;
    public float pageAlpha = 0f;
    public Animator animComp;

    public const string ANIM_MAIN_IDLE = "PageMainIdle";
    /// <summary>
    /// The "Base Layer." prefix is needed because these hashes are compared with fullPathHash on
    /// layer 0.
    /// </summary>
    private static readonly int _idMainIdle = Animator.StringToHash("Base Layer." + ANIM_MAIN_IDLE);
    public const string ANIM_SECONDARY_IDLE = "PageSecondaryIdle";
    private static readonly int _idSecIdle = Animator.StringToHash("Base Layer." + ANIM_SECONDARY_IDLE);

    /// <summary>
    /// Set in Awake to defaultItem's position in items, or left at -1 if defaultItem is not in the
    /// list.
    /// </summary>
    private int indexOfDefault = -1;
    /// <summary>
    /// -1 means no item is current; GetCurrentItem returns null for it, while MoveUp, MoveDown and
    /// SetCurrentItem(int) need an index already set.
    /// </summary>
    private int currItemIndex = -1;
    private bool onThisPage = false;
    /// <summary>
    /// Set on the child page by DoGoToNestedPage and used by DoBackButton as the page to return to.
    /// </summary>
    private PauseMenuPage previousPage;

    GenericVrWandControls vrWandControls;

    /// <summary>
    /// Highlights defaultItem through Select without changing currItemIndex, then marks the page as
    /// taking input and lets an attached SettingsMenuPage finish.
    /// </summary>
    public void IntroFinished(bool highlightDefaultItem = true) {
        if (highlightDefaultItem) {
            defaultItem.Select();
        }
        onThisPage = true;
        var settings = GetComponent<SettingsMenuPage>();
        if (settings) {
            settings.FinishAdvanceMenu();
        }
    }

    /// <summary>
    /// Steps backward, wrapping from 0 to the last item, until it reaches an available item.
    /// Example: with 4 items, current 1 and item 0 unavailable, it skips 0 and lands on 3. It needs
    /// at least one available item.
    /// </summary>
    public void MoveUp() {
        var oldIndex = currItemIndex;
        var newIndex = (currItemIndex == 0) ? items.Count - 1 : currItemIndex - 1;
        while (!items[newIndex].available) {
            newIndex = (newIndex == 0) ? items.Count - 1 : newIndex - 1;
        }
        items[oldIndex].Deselect();
        items[newIndex].Select();
        currItemIndex = newIndex;
    }
    /// <summary>
    /// Same walk forward, wrapping from the last item to 0. Example: with 3 items and current 2, it
    /// moves to 0.
    /// </summary>
    public void MoveDown() {
        var oldIndex = currItemIndex;
        var newIndex = items.Count - 1 == currItemIndex ? 0 : currItemIndex + 1;
        while (!items[newIndex].available) {
            newIndex = items.Count - 1 == newIndex ? 0 : newIndex + 1;
        }
        items[oldIndex].Deselect();
        items[newIndex].Select();
        currItemIndex = newIndex;
    }
    /// <summary>
    /// Only active items get the flag; on arrival MsgArriveOnPage is broadcast to this object and
    /// its children.
    /// </summary>
    void SetOnThisPage(bool b) {
        onThisPage = b;
        foreach (var item in items) {
            if (item.gameObject.activeSelf) {
                item.animComp.SetBool(ANIM_PARAM_ACCESSED_PAGE, b);
            }
        }
        if (b) {
            gameObject.BroadcastMessage(MSG_NAME_ARRIVE_ON_PAGE, SendMessageOptions.DontRequireReceiver);
        }
    }
    public void GoToNestedPage(PauseMenuPage page) {
        StartCoroutine(DoGoToNestedPage(page));
    }
    IEnumerator DoGoToNestedPage(PauseMenuPage page) { // a main page
        onThisPage = false;
        // swap page
        animComp.SetBool(ANIM_PARAM_ON_SUB_PAGE, true);
        foreach (var item in items) { // deactivate the items for the setting pages
            if (item.gameObject.activeSelf) {
                item.animComp.SetBool(ANIM_PARAM_ACCESSED_PAGE, false);
            }
        }

        // One frame passes between switching this page's items off and switching the child's items
        // on.
        yield return null;

        foreach (var item in page.items) {
            if (item.gameObject.activeSelf) {
                item.animComp.SetBool(ANIM_PARAM_ACCESSED_PAGE, true);
            }
        }
        page.animComp.SetBool(ANIM_PARAM_ACCESSED_PAGE, true);
        page.animComp.SetBool(ANIM_PARAM_ON_SUB_PAGE, false);
        page.gameObject.BroadcastMessage(MSG_NAME_ARRIVE_ON_PAGE, SendMessageOptions.DontRequireReceiver);
        // Lets the child's back action find this page again.
        page.previousPage = this;
        // wait to enable the menu page until one frame after any interrupts so that
        // the selected item in the setting page is animating when the cursor is updated
        // -- this is used to recalculate the chase position the cursor uses 
        while (page.animComp.GetCurrentAnimatorStateInfo(layerIndex: 0).fullPathHash != _idSecIdle) {
            yield return null;
        }
        // The child takes input and becomes the current page only after its idle state is reached.
        page.IntroFinished();
        var pause = FindObjectOfType<PauseMenu>();
        if (pause) {
            pause.SetCurrPage(page);
        } else {
            var title = FindObjectOfType<TitleScreenMenu>();
            if (title) {
                title.SetCurrPage(page);
            }
        }
    }

    /// <summary>
    /// Reverses DoGoToNestedPage: it deselects every item, plays the back sound if an AudioSource
    /// is set, and sends MsgLeavingPage. It then switches this page off and previousPage on, and
    /// waits for the parent's idle state, main or secondary by its pageType. The parent resumes
    /// without highlighting its defaultItem. previousPage must have been set by an earlier nested
    /// move.
    /// </summary>
    IEnumerator DoBackButton() {
        yield return null; // wait a frame; it got missed sometimes
        foreach (var item in items) {
            item.Deselect();
        }
        if (srcAudio) {
            srcAudio.PlayOneShot(sndBackButton);
        }
        gameObject.SendMessage("MsgLeavingPage", SendMessageOptions.DontRequireReceiver);
        SetOnThisPage(false);
        animComp.SetBool(ANIM_PARAM_ACCESSED_PAGE, false);
        animComp.SetBool(ANIM_PARAM_ON_SUB_PAGE, false);
        previousPage.animComp.SetBool(ANIM_PARAM_ACCESSED_PAGE, true);
        previousPage.animComp.SetBool(ANIM_PARAM_ON_SUB_PAGE, false);
        var id = previousPage.pageType == PageType.Main ? _idMainIdle : _idSecIdle;
        while (previousPage.animComp.GetCurrentAnimatorStateInfo(layerIndex: 0).fullPathHash != id) {
            yield return null;
        }
        previousPage.SetOnThisPage(true);
        previousPage.IntroFinished(false);

        var pause = FindObjectOfType<PauseMenu>();
        if (pause) {
            pause.SetCurrPage(previousPage);
        } else {
            var title = FindObjectOfType<TitleScreenMenu>();
            if (title) {
                title.SetCurrPage(previousPage);
            }
        }
    }

    public PageIdentity GetPageIdentity() {
        return identity;
    }

    /// <summary>
    /// Items in the hierarchy are placed intVert apart from a start height, and inactive ones keep
    /// their positions. Example: menu top y 10 and bottom y 6 give extVert 4; spacing bottom y 2
    /// and top y 3 give intVert -1. With 3 active items top = 10 - 2 + 1.5 = 9.5, so the items land
    /// at 9.5, 8.5 and 7.5.
    /// </summary>
    public void DistributeMenuItemsVertically() {
        if (!doVerticalSpacing) {
            return;
        }
        var numActive = 0;
        var numItems = items.Count;
        for (int i = 0; i < numItems; i++) {
            if (items[i].gameObject.activeInHierarchy) {
                numActive++;
            }
        }
        var extVert = 0.5f; // if there is no bottom transform, assume it's above the screen
        if (xfmMenuBottom) {
            extVert = xfmMenuTop.position.y - xfmMenuBottom.position.y;
        }
        var intVert = xfmSpacingBottom.position.y - xfmSpacingTop.position.y;
        var top = xfmMenuTop.position.y - (extVert * 0.5f) + ((-intVert) * numActive * 0.5f);
        var currActive = 0;
        for (int i = 0; i < numItems; i++) {
            if (items[i].gameObject.activeInHierarchy) {
                var pos = items[i].transform.position;
                pos.y = top + (currActive * intVert);
                items[i].transform.position = pos;
                currActive++;
            }
        }
    }

    public PauseMenuItem GetCurrentItem() {
        if (0 > currItemIndex) { return null; }
        return items[currItemIndex];
    }
    public int GetCurrentItemIndex() {
        return currItemIndex;
    }

    /// <summary>
    /// The old item is deselected without a check, so a current index must already be set.
    /// </summary>
    public void SetCurrentItem(int itemIndex) {
        items[currItemIndex].Deselect();
        currItemIndex = itemIndex;
        items[currItemIndex].Select();
    }

    /// <summary>
    /// Finds the item by reference; the last match wins, and an item not in the list gives index 0.
    /// With doSelect false the index changes without highlighting.
    /// </summary>
    public void SetCurrentItem(PauseMenuItem newItem, bool doSelect = true) {
        var ind = 0;
        for (int i = 0; i < items.Count; i++) {
            if (items[i] == newItem) {
                ind = i;
            }
        }
        if (0 <= currItemIndex) {
            items[currItemIndex].Deselect();
        }
        currItemIndex = ind;
        if (doSelect) {
            items[currItemIndex].Select();
        }
    }
    public void RemoveItem(PauseMenuItem item) {
        items.Remove(item);
    }
    public bool IsOnThisPage() {
        return onThisPage;
    }
    public void GoBackNestedPage() {
        StartCoroutine(DoBackButton());
    }

    public void Unpause() {
        // Only Main pages set the unpause flag on their Animator; Secondary and None pages leave
        // it untouched.
        switch (pageType) {
            case PageType.Main:
                animComp.SetBool(ANIM_MAIN_PARAM_UNPAUSE, true);
                break;
            case PageType.Secondary:
                break;
        }
    }

    /// <summary>
    /// An action press goes back when the back item is current. Otherwise it calls the current
    /// item's IMenuResponse, or SettingsMenuPage.PressMenuItem when the item has none. Cancel goes
    /// back from any item.
    /// </summary>
    private void UpdateSecondary() {
        if (onThisPage) {
            if (JoystickControls.ActionButton.WasPressed || DigitalInputChecks.PressedActionButton()) {
                if (backItem && backItem == GetCurrentItem()) {
                    StartCoroutine(DoBackButton());
                } else {
                    var item = GetCurrentItem();
                    if (item) {
                        var resp = item.gameObject.GetComponent<IMenuResponse>();
                        if (null == resp) {
                            var settings = GetComponent<SettingsMenuPage>();
                            if (settings) {
                                settings.PressMenuItem(GetCurrentItem());
                            }
                        } else {
                            resp.PressButton();
                        }
                    }
                }
            }
            if (JoystickControls.CancelButton.WasPressed || DigitalInputChecks.PressedBackButton()) {
                StartCoroutine(DoBackButton());
            }
        }
    }
    /// <summary>
    /// Same action handling as UpdateSecondary, using the wand's action or face button; there is no
    /// cancel input here. It does nothing until Start has found a wand.
    /// </summary>
    void UpdateSecondaryWand() {
        if (null == vrWandControls) { return; }

        if (onThisPage) {
            var pressedAction = vrWandControls.ActionButtonPressed()
                || vrWandControls.FaceButtonPressed();
            if (pressedAction) {
                if (backItem && backItem == GetCurrentItem()) {
                    StartCoroutine(DoBackButton());
                } else {
                    var item = GetCurrentItem();
                    if (item) {
                        var resp = item.gameObject.GetComponent<IMenuResponse>();
                        if (null == resp) {
                            var settings = GetComponent<SettingsMenuPage>();
                            if (settings) {
                                settings.PressMenuItem(GetCurrentItem());
                            }
                        } else {
                            resp.PressButton();
                        }
                    }
                }
            }
        }
    }

    private void Awake() {
        for (int i = 0; i < items.Count; i++) {
            if (defaultItem == items[i]) {
                indexOfDefault = i;
                break;
            }
        }
    }

    /// <summary>
    /// In VR, after one frame, it searches once per second for a wand with an active
    /// OVRTrackedRemote or a right-hand TactileVrControls. The counter stops the search after the
    /// eleventh try.
    /// </summary>
    private IEnumerator Start() {
        yield return null;
        if (Gnog.Utility.GetVrEnabled()) {
            var total = 0;
            while (null == vrWandControls) { // try to find it for a while and then just skip that; it's not important
                var allWands = FindObjectsOfType<GenericVrWandControls>();
                foreach (var wand in allWands) {
                    var remote = wand.GetComponent<OVRTrackedRemote>();
                    var tactile = wand.GetComponent<TactileVrControls>();
                    if (remote && remote.isActive) {
                        vrWandControls = wand;
                        break;
                    } else if (tactile && tactile.Hand == VrHand.Right) {
                        vrWandControls = wand;
                        break;
                    }
                }
                yield return new WaitForSeconds(1f);
                if (10 < ++total) { break; }
            }
        }
    }

    /// <summary>
    /// None and Main pages read no per-frame input here; Secondary pages read the wand when VR is
    /// enabled and standard input otherwise.
    /// </summary>
    private void Update() {
        switch (pageType) {
            case PageType.None:
            case PageType.Main:
                break;
            case PageType.Secondary:
                if (Gnog.Utility.GetVrEnabled()) {
                    UpdateSecondaryWand();
                } else {
                    UpdateSecondary();
                }
                break;
        }
    }
}

/*
 * Marks one pause-menu entry with a type and drives its Animator through bool parameters. Select
 * makes this item current on its parent page, sets isSelected and sends MsgSelect to the object's
 * components; Deselect clears it and sends MsgDeselect. Finish sets isFinished.
 */
using UnityEngine;

public class PauseMenuItem : MonoBehaviour {

    /// <summary>
    /// Values are explicit, so reordering the entries does not change their numbers.
    /// </summary>
    public enum Type : int {
        Other = -1,
        NewGame = 200,
        ContinueGame = 256,
        Resume = 0,
        LvlSelect = 1,
        Reset = 2,
        Settings = 4,
        DemoBuy = 8,
        DemoQuit = 16,
        Debug = 32,
        QuitGame = 64,
        Credits = 128,
        MusicVol = 250,
        SfxVol = 255,
        Resolution = 260,
        ResolutionApply = 261,
        Fullscreen = 263,
        Language = 265,
        Accessibility = 270,
        ResetSettings = 275,
        SettingsBack = 280,
        ConfirmYes = 300,
        ConfirmNo = 301,
    }

    public const string ANIM_PARAM_INTRO_FINISHED = "introFinished";
    public const string ANIM_PARAM_ON_PAGE = "onThisPage";
    public const string ANIM_PARAM_ITEM_SELECTED = "isSelected";
    public const string ANIM_PARAM_ITEM_FINISHED = "isFinished";

    [SerializeField] private Type itemType;
    public Animator animComp;
    public PauseMenuPage subsequentPage;
    [HideInInspector] public PauseMenuPage parentPage;
    public bool available = true;

    public void Select()
    {
        if (null != parentPage)
        {
            // The false argument is passed through to the page unchanged.
            parentPage.SetCurrentItem(this, false);
        }
        animComp.SetBool(ANIM_PARAM_ITEM_SELECTED, true);
        gameObject.SendMessage("MsgSelect", null, SendMessageOptions.DontRequireReceiver);
    }

    public void Deselect()
    {
        animComp.SetBool(ANIM_PARAM_ITEM_SELECTED, false);
        gameObject.SendMessage("MsgDeselect", null, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Selection state lives in the Animator parameter, not in a field.
    /// </summary>
    public bool IsSelected()
    {
        return animComp.GetBool(ANIM_PARAM_ITEM_SELECTED);
    }

    public Type GetItemType()
    {
        return itemType;
    }

    public void Finish()
    {
        animComp.SetBool(ANIM_PARAM_ITEM_FINISHED, true);
    }

	void Awake ()
    {
        // Looks only at the immediate parent; without a PauseMenuPage there parentPage stays null
        // and Select skips the page update.
        parentPage = transform.parent.GetComponent<PauseMenuPage>();	    
	}
}

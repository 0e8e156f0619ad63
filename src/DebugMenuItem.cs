/*
 * Drives a menu item's Animator through bool parameters for selection, an open settings page and a
 * finished flag, and reports its serialized item type. Start fetches the Animator, so the other
 * methods need it to have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.Events;

public class DebugMenuItem : MonoBehaviour
{
	public enum Type
	{
		Unknown = -1,
		Back,
		VrHeadOffset,
	};
    [SerializeField]
    private Type itemType;
    [HideInInspector]
    public Animator animComp;

    public const string ANIM_PARAM_INTRO_FINISHED = "introFinished";
    public const string ANIM_PARAM_ON_PAGE = "onPage";
    public const string ANIM_PARAM_ITEM_SELECTED = "isSelected";
    public const string ANIM_PARAM_ITEM_FINISHED = "isFinished";

    public void Select()
    {
        animComp.SetBool(ANIM_PARAM_ITEM_SELECTED, true);
    }
    
    public void Deselect()
    {
        animComp.SetBool(ANIM_PARAM_ITEM_SELECTED, false);
    }

    /// <summary>
    /// Selection lives only in the Animator's bool, not in a field of this class.
    /// </summary>
    public bool IsSelected()
    {
        return animComp.GetBool(ANIM_PARAM_ITEM_SELECTED);
    }

    public Type GetItemType()
    {
        return itemType;
    }

    public void GotoSettings()
    {
        animComp.SetBool(ANIM_PARAM_ON_PAGE, true);
    }

    public void ExitSettings()
    {
        animComp.SetBool(ANIM_PARAM_ON_PAGE, false);
    }

    public void Finish()
    {
        animComp.SetBool(ANIM_PARAM_ITEM_FINISHED, true);
    }

	// Use this for initialization
	void Start () 
	{
        // Replaces any Animator assigned elsewhere; if this GameObject has none, animComp is null.
        animComp = this.gameObject.GetComponent<Animator>();
    }
}

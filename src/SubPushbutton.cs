/*
 * Lights this push button when the periscope reports its matching target. The whale and squid
 * acquire messages play the find clip only on the button whose buttonType matches, and mark it on.
 * MsgLoseTarget plays the lose clip only if the button was on, so a button that never lit does not
 * animate.
 */
using UnityEngine;

public class SubPushbutton : MonoBehaviour 
{
    private Widget widget;

    [SerializeField] Animation buttonAnimComp = null;

    public enum ButtonType{Whale, Squid};
    public ButtonType buttonType;

    [SerializeField] AnimationClip	 	findButtonClip 	= null, 
										loseButtonClip 	= null, 
										tapButtonClip	= null,
                                        denyButtonClip  = null;

	[SerializeField] string	buttonPressTag = null,
                            buttonDenyTag = null;

    /// <summary>
    /// Tracks whether the find clip has played, so each lose clip matches one earlier find.
    /// </summary>
    private bool isOn = false;
    //---------------------------------------------------------------------
    private void MsgAcquireKey()
    {
    }
    //---------------------------------------------------------------------
    private void MsgAcquireWhale()
    {
        if(buttonType == ButtonType.Whale)
        {
            isOn = true;
            buttonAnimComp.Play(findButtonClip.name);
        }
    }
    //---------------------------------------------------------------------
    private void MsgAcquireSquid()
    {
        if(buttonType == ButtonType.Squid)
        {
            isOn = true;
            buttonAnimComp.Play(findButtonClip.name);
        }
    }
    //---------------------------------------------------------------------
    private void MsgLoseTarget()
    {
        if(isOn)
        {
            isOn = false;
            buttonAnimComp.Play(loseButtonClip.name);
        }
    }
    //---------------------------------------------------------------------
    private void MsgGrabbedWidget(GameObject obj)
    {
        // Only grabs of this button's own collider reach Tap.
        if(obj == widget.colliderObject)
        {
			Tap();
        }
    }
    //---------------------------------------------------------------------
    private void Tap()
    {
    }

    //---------------------------------------------------------------------
    void Awake()
    {
        // Awake reads the Widget from this same object, so widget is ready before any grab
        // message.
        widget = gameObject.GetComponent<Widget>();
    }
}

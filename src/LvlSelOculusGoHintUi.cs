/*
 * Shows a single hint UI on the level select for Android VR by toggling one Animator bool as
 * controls are enabled and disabled. Start hides the UI and waits a second. It then destroys the
 * object on other platforms, or otherwise registers for the level-select messages.
 */
using UnityEngine;
using System.Collections;

public class LvlSelOculusGoHintUi : MonoBehaviour
{
    private Animator animComp;
    [SerializeField] string strShowUi = "showUi";

    private bool shownOnce = false;
    private bool didSwitchLevels = false;
    private bool movingToLevel = false;
    private bool isPaused = false;

    void MsgLvlSelCarouselStartsRotating()
    {
    }

    void MsgControlsEnabled()
    {
        // Once the player is heading to a level, enabling controls must not bring the hint back.
        if (movingToLevel)
            return;

        GotoShow();
    }

    void MsgControlsDisabled(bool recentre)
    {
        GotoNull();
    }

    void MsgPause()
    {
        isPaused = true;
    }

    void MsgUnpause()
    {
        isPaused = false;
    }

    void GotoNull()
    {
        print("gnog hide the thing");

        animComp.SetBool(strShowUi, false);
    }

    void GotoShow()
    {
        print("gnog show the thing");
        animComp.SetBool(strShowUi, true);
    }

    public void GoingToLevel()
    {
        movingToLevel = true;
        GotoNull();
        // Removing the component stops these handlers from running again, and the hidden state set
        // just before is kept.
        Destroy(this);
    }

    IEnumerator Start ()
    {
        animComp = GetComponent<Animator> ();

        animComp.SetBool(strShowUi, false);

        // The platform check runs after a one-second wait, and until then the UI is held hidden.
        yield return new WaitForSeconds(1);

        if (!(Gnog.Utility.IsAndroid() && Gnog.Utility.GetVrEnabled()))
        {
			Destroy(gameObject);
            yield break;
        }

		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtLvlSelCarouselStartsRotating);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtControlsEnabled);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtControlsDisabled);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtPause);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtUnpause);
    }
}

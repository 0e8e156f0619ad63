/*
 * Shows VR controller hints on the level select, keeping only the Oculus or OpenVR set that
 * matches the active library. Start hides the UI, waits a second and removes the other set. If
 * neither library matches, it destroys the object instead; otherwise it registers for messages.
 * The hint appears after a delay the first time controls are enabled.
 */
using UnityEngine;
using System.Collections;

public class LvlSelVrHintUi : MonoBehaviour
{
	[SerializeField] private GameObject objOculusHints;
	[SerializeField] private GameObject objViveHints;
	[SerializeField] private Animator animComp;
	[SerializeField] float initialAppearDelay = 10;
	[SerializeField] float delayAfterRotate = 10;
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
        if (movingToLevel)
            return;

        if (!shownOnce)
        {
			shownOnce = true;
			// Invoke isn't cancelled on GoingToLevel, so GotoShow can still fire after
			// the hint has been hidden.
			Invoke ("GotoShow", initialAppearDelay);
        }
	}

	void MsgControlsDisabled(bool recentre)
	{
		if (IsInvoking ("GotoShow"))
		{
			CancelInvoke ("GotoShow");
			// shownOnce is reset only when the show was still pending, so the next enable can
			// schedule it again. Once the hint has been shown, it is never rescheduled.
			shownOnce = false;
		}
		GotoNull ();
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
		animComp.SetBool (strShowUi, false);
	}

	void GotoShow()
	{
		animComp.SetBool (strShowUi, true);
	}

	public void GoingToLevel()
	{
        movingToLevel = true;
    
        GotoNull();
		Destroy (this);
	}

	IEnumerator Start ()
	{
		animComp.SetBool (strShowUi, false);

		yield return new WaitForSeconds (1);

		VrManagerStandalone mgr = FindObjectOfType<VrManagerStandalone> ();

		// mgr must be non-null here, because its VrLibrary is read without a check.
		switch (mgr.VrLibrary)
		{
		case StandaloneVrLibrary.Oculus:
			Destroy (objViveHints);
			break;

		case StandaloneVrLibrary.OpenVr:
			Destroy (objOculusHints);
			break;
		
		default:
			// Any other library leaves no matching hint set, so the object is removed and no
			// messages are registered.
			Debug.LogError("[GNOG] LvlSel UI hint system could not determine VR platform.");
			Destroy (gameObject);
			yield break;
		}

		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtLvlSelCarouselStartsRotating);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtControlsEnabled);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtControlsDisabled);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtPause);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtUnpause);
	}
}

/*
 * Fires appear and disappear triggers on the level select's mobile UI as controls are enabled and
 * disabled. On non-mobile platforms it destroys its object.
 */
using UnityEngine;

public class LvlSelMobileUi : MonoBehaviour
{
    private Animator animComp;
    [SerializeField] string strAppear;
    [SerializeField] string strDisappear;
    private bool movingToLevel = false;

    void MsgControlsEnabled()
    {
        if (movingToLevel)
            return;

        // The opposite trigger is cleared first so that one still pending cannot fire after this
        // one.
        animComp.ResetTrigger(strDisappear);
        animComp.SetTrigger(strAppear);
    }

    void MsgControlsDisabled()
    {
        if (movingToLevel)
            return;

        animComp.ResetTrigger(strAppear);
        animComp.SetTrigger(strDisappear);
    }

    public void GoingToLevel()
    {
        // From here on both control messages are ignored, and the UI stays as it is.
        movingToLevel = true;
    }

    // Use this for initialization
    void Awake ()
    {
		if (!Gnog.Utility.IsMobile ())
        {
			Destroy (gameObject);
			return;
        }
	}

    void Start()
    {
		animComp = GetComponent<Animator> ();

		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtControlsEnabled);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtControlsDisabled);
    }
}

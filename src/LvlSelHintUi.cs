/*
 * Shows mouse or joystick control hints on the level select, depending on which input the player
 * last used. Awake removes the hint objects the platform cannot use and registers for control and
 * pause messages. Once controls are enabled, Update watches input on standalone builds and flips
 * two Animator bools. Leaving for a level clears both bools and removes the component.
 */
using UnityEngine;

public class LvlSelHintUi : MonoBehaviour
{
	[SerializeField] private GameObject[] objMouseHints;
	[SerializeField] private GameObject[] objJoystickHints;
	[SerializeField] private GameObject[] obj3dJoystickHints;
    [SerializeField] private Animator animComp;
	[SerializeField] string strShowJoystick = "showJoystick";
	[SerializeField] string strShowMouse = "showMouse";

	private bool hasEnabled = false;
	private bool gotFirstInput = false;
	private bool movingToLevel = false;
	private float prevx;
	private bool isPaused = false;

	void MsgControlsEnabled()
    {
		if (movingToLevel)
			return;

		hasEnabled = true;
		// Sets the baseline for the per-frame mouse movement check in UpdateStandalone.
		prevx = Input.mousePosition.x;
	}

	void MsgControlsDisabled(bool recentre)
	{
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

	void DestroyArray(GameObject[] ar)
	{
		for (int ii = 0; ii < ar.Length; ++ii)
			Destroy (ar[ii]);
		ar = new GameObject[]{};
	}

	void UpdateStandalone()
	{
		float newx = Input.mousePosition.x;
		float delta = Mathf.Abs (newx - prevx);

		// More than half a pixel of horizontal mouse travel since the last frame counts as mouse
		// use, and this check runs before the stick check.
		if (0.5f < delta)
		{
			// Mouse was moved
			GotoMouse ();
		}
		else if (0.5f < Mathf.Abs(InControl.InputManager.ActiveDevice.LeftStick.X) ||
              0.5f < Mathf.Abs(InControl.InputManager.ActiveDevice.LeftStick.Y) ||
              InControl.InputManager.ActiveDevice.DPadLeft.WasPressed ||
              InControl.InputManager.ActiveDevice.DPadRight.WasPressed)
		{
			GotoJoystick ();
		}

		// prevx is saved every frame, so delta measures only one frame's movement.
		prevx = newx;
	}

	void GotoJoystick()
	{
		gotFirstInput = true;
        animComp.SetBool(strShowMouse, false);
        animComp.SetBool(strShowJoystick, true);
	}

	void GotoMouse()
	{
		gotFirstInput = true;
		animComp.SetBool (strShowJoystick, false);
		animComp.SetBool (strShowMouse, true);
	}

    void GotoNull()
    {
		// Setting both bools to false hides both hint sets until new input sets one of them again.
		animComp.SetBool (strShowJoystick, false);
		animComp.SetBool (strShowMouse, false);
    }

    public void GoingToLevel()
    {
        movingToLevel = true;
        GotoNull();
		Destroy (this);
    }

    // Use this for initialization
    void Awake()
    {
        // Mobile always destroys the whole object, and PlayStation keeps only the 3D joystick
        // hints. Standalone with VR removes everything, while standalone without VR drops only the
        // 3D hints.
        switch (Gnog.Utility.GetPlatformType())
		{
            case PlatformType.Mobile:
			if (Gnog.Utility.GetVrEnabled ())
			{
				DestroyArray (objMouseHints);
				DestroyArray (objJoystickHints);
			}
			Destroy (gameObject);
            return;

		case PlatformType.PlayStation:
            DestroyArray(objMouseHints);
            DestroyArray(objJoystickHints);
            break;

		case PlatformType.Standalone:
            if (Gnog.Utility.GetVrEnabled ())
            {
				DestroyArray (objMouseHints);
				DestroyArray (objJoystickHints);
				Destroy (gameObject);
				return;
            }
            else
            {
				DestroyArray (obj3dJoystickHints);
            }
			break;
		}

        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtControlsEnabled);
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtControlsDisabled);
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtPause);
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtUnpause);
	}

    void Update()
    {
        // hasEnabled is never cleared, so after the first controls-enabled message, input is
        // watched until the component is destroyed.
        if (hasEnabled && !isPaused)
        {
			switch (Gnog.Utility.GetPlatformType ())
            {
			case PlatformType.Standalone:
				UpdateStandalone ();
                break;
			}
        }
    }
}

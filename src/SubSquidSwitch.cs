/*
 * A two-state switch flipped by the left stick while its widget is grabbed. Pushing Y below -0.5
 * turns it on and pushing above 0.5 turns it off, easing the interpolator to 1 or 0. Grabbing
 * plays the switch-on tag and releasing plays switch-off. Each flip calls MsgReleasedWidget, which
 * ends the grab, so one grab allows at most one flip.
 */
using UnityEngine;
using InControl;

public class SubSquidSwitch : MonoBehaviour 
{
    public Interpolator interpolator = null;
    private Widget widget;

    [SerializeField] float switchLerp = 0.1f;

    [SerializeField] string switchOn = "switch on", switchOff = "switch off";

    /// <summary>
    /// isOn decides which stick direction is checked next; grabbed gates all stick input.
    /// </summary>
    bool isOn = false, grabbed = false;
    //---------------------------------------------------------------------
    private void MsgGrabbedWidget(GameObject obj)
    {
        if(obj == widget.colliderObject)
        {
            grabbed = true;
            gameObject.SendMessage("MsgPlayOneSound", switchOn, SendMessageOptions.DontRequireReceiver);
        }
    }

    //---------------------------------------------------------------------
    private void MsgReleasedWidget()
    {
        // Because of the grabbed check, the forced release from a flip and the player's later real
        // release play the off sound only once.
        if(grabbed)
        {
            grabbed = false;
            gameObject.SendMessage("MsgPlayOneSound", switchOff, SendMessageOptions.DontRequireReceiver);
        }
    }
    //---------------------------------------------------------------------
    private void TurnOn()
    {
        isOn = true;
        interpolator.GoTo(new SmoothingData(1f, switchLerp), Smoothing.LowPass);
        // Ends the grab at once, so holding the stick past the threshold cannot flip the switch
        // again on the next frame.
        MsgReleasedWidget();
    }

    //---------------------------------------------------------------------
    private void TurnOff()
    {
        isOn = false;
        interpolator.GoTo(new SmoothingData(0f, switchLerp), Smoothing.LowPass);
        MsgReleasedWidget();
    }
    //---------------------------------------------------------------------
	private void Start () 
	{
        widget = Gnog.Utility.GetComponentOnSelf<Widget>(this);
	}
    //---------------------------------------------------------------------
	private void Update () 
	{
        if(grabbed)
        {
            if(isOn)
            {
                // ±0.5 on the Y axis is the threshold in both directions, and values in between do
                // nothing.
                if(InputManager.ActiveDevice.LeftStickY.Value > 0.5f)
                {
                    TurnOff();
                }
            }
            else
            {
                if(InputManager.ActiveDevice.LeftStickY.Value < -0.5f)
                {
                    TurnOn();
                }
            }
        }
	}
}

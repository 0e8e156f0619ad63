/*
 * Enables a VerticalOnOff switch and raises its lock interpolator when a key is acquired, and
 * reverses both when the target is lost.
 */
using UnityEngine;
using Gnog;

public class SubIntakeController : MonoBehaviour
{
    [SerializeField]
    VerticalOnOff vertSwitch;
    [SerializeField]
    Interpolator lockInterpolator;
    public AnimationClip animClip;
    [SerializeField]
    bool DBG_startEnabled;

    Widget widget;

    void MsgAcquireKey()
    {
        vertSwitch.enabled = true;
        lockInterpolator.GoTo(new SmoothingData(1f, 0.1f), Smoothing.LowPass);
    }

    void MsgLoseTarget()
    {
        // Acting only while enabled keeps repeated loss messages from restarting the interpolator.
        if (vertSwitch.enabled)
        {
            vertSwitch.enabled = false;
            lockInterpolator.GoTo(new SmoothingData(0f, 0.1f), Smoothing.LowPass);
        }
    }

    void Start()
    {
        widget = Utility.GetComponentOnSelf<Widget>(this,true);
        Utility.ConnectWidgetToIca(widget, lockInterpolator, animClip);
        // The debug flag chooses whether the switch starts usable.
        if (DBG_startEnabled) { vertSwitch.enabled = true; } else { vertSwitch.enabled = false; }
    }

}

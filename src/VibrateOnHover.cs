/*
 * Plays a vibration when the hover message's list of widgets includes this component's widget;
 * when no widget is assigned, Start looks one up through the utility helper.
 */
using System.Collections.Generic;
using UnityEngine;

public class VibrateOnHover : MonoBehaviour
{
    public Widget widget;
    public VibrationType type = VibrationType.SMALL_QUICK_HOVER;
    private void MsgHoverWidget(List<Widget> w)
    {
        if (w.Contains(widget))
        {
            Vibration.Instance.PlayVibrationType(type);
        }
    }
    void Start()
    {
        if (null == widget)
        {
            widget = Gnog.Utility.GetComponentOnSelf<Widget>(this, true);
        }
    }
}

/*
 * Marks this widget as hovered when a hover message's list contains it, and on the next unhover
 * message eases the Interpolator toward gotoVal at animLerp. Hovering alone does not move the
 * interpolator.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReactToHover : WidgetControlBase
{
	[SerializeField] float animLerp = 0.01f;
	[SerializeField] float gotoVal;

	bool grabbed;

	void MsgHoverWidget(List<Widget> w)
	{
		if(w.Contains(widget))
		{
			Grab();
		}
	}
	void MsgUnhoverWidget()
	{
		// Unhover messages name no widget, so the flag limits the reaction to a widget that was
		// hovered.
		if(grabbed)
		{
			Release();
		}
	}
    public override bool ConnectsToIca()
    {
        return false;
    }
    void Grab()
	{
		grabbed = true;
	}
	void Release()
	{
		grabbed = false;

		// The target is fixed, so every unhover after a hover sends the value to the same gotoVal.
		interpolator.GoTo(new SmoothingData(gotoVal, animLerp, 0)
		, Smoothing.LowPass);
	}
	void Awake ()
	{
		
		Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtHoverWidget);
		Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtUnhoverWidget);
	}
	void Start ()
	{
		if(null == widget)
		{ widget = Gnog.Utility.GetComponentOnSelf<Widget>(this); }
	}
}

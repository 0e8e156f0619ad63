/*
 * On release of a grabbed widget, eases the Interpolator toward gotoVal at animLerp. Other code
 * can switch this behaviour with SetReleaseActive, and both grab and release check that flag.
 */
using UnityEngine;

public class ReleaseActionButtonGoToInterp : WidgetControlBase
{
	[SerializeField] float animLerp = 0.01f;
	[SerializeField] float gotoVal;
	/// <summary>
	/// Starts active, so releases take effect until SetReleaseActive(false) is called.
	/// </summary>
	bool isActive = true;

	bool grabbed;

	void MsgGrabbedWidget(GameObject obj)
	{
		if(obj == widget.colliderObject)
		{
			Grab();
		}
	}
	void MsgReleasedWidget()
	{
		if(grabbed)
		{
			Release();
		}
	}
    public override bool ConnectsToIca()
    {
        return false;
    }
    public void SetReleaseActive(bool val)
	{
		isActive = val;
	}
	void Grab()
	{
		if(isActive)
			grabbed = true;
	}
	void Release()
	{
		// While inactive, neither the flag nor the interpolator changes here.
		if(isActive)
		{
			grabbed = false;

			interpolator.GoTo(new SmoothingData(gotoVal, animLerp, 0)
			, Smoothing.LowPass);
		}
	}
	void Awake ()
	{
		
		Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtGrabbedWidget);
		Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtReleasedWidget);
	}
	void Start ()
	{
		if(null == widget)
		{ widget = Gnog.Utility.GetComponentOnSelf<Widget>(this); }
	}
}

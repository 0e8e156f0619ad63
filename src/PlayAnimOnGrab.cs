/*
 * Plays animClip on the assigned Animation while this widget is grabbed and stops it on release,
 * driven by grab and release messages registered in Awake.
 */
using UnityEngine;

public class PlayAnimOnGrab : WidgetControlBase
{
	[SerializeField] Animation animComponent;



	bool grabbed;

	void MsgGrabbedWidget(GameObject obj)
	{
		// Set only when this widget is grabbed, so only its own release stops the clip.
		if(obj == widget.colliderObject)
		{
			grabbed = true;
			Grab();
		}
	}
	void MsgReleasedWidget()
	{
		// Release messages carry no widget, so the flag lets only a release that follows this
		// widget's own grab stop the clip.
		if(grabbed)
		{
			grabbed = false;
			Release();
		}
	}
    public override bool ConnectsToIca()
    {
        return false;
    }
    void Grab()
	{
		// animClip comes from the base class, and its name must match a clip held by
		// animComponent.
		animComponent.Play(animClip.name);
	}
	void Release()
	{
		animComponent.Stop(animClip.name);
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

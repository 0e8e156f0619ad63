using UnityEngine;

/// <summary>
/// Plays the clip while the widget is held and stops it on release.
/// </summary>
public class PlayAnimOnGrab : WidgetControlBase
{
	[SerializeField] Animation animComponent;



	bool grabbed;

	void MsgGrabbedWidget(GameObject obj)
	{
		// Set before the collider check, so a grab of any widget arms the stop on the next
		// release.
		grabbed = true;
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
    void Grab()
	{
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

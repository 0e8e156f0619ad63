using UnityEngine;

//------------------------------------------------------------------//
// For pure tapping widgets (not meant to have two states).
public class TapWidget : WidgetControlBase
{
    // An optional tag to use for the audio clip played when the widget is tapped
	[SerializeField] private string audioTag = "tap";
	/// <summary>
	/// Smaller values ease in more slowly.
	/// </summary>
	[SerializeField] private float animLerp = .1f;

	// Methods
	private void MsgGrabbedWidget(GameObject obj)
	{
		if(obj == widget.colliderObject)
		{
			Tap();
		}
	}

	private void MsgReleasedWidget()
	{
	}

    public override bool ConnectsToIca()
    {
        return false;
    }

    void Tap()
	{
		// Drives to 1 only; nothing here returns the value to 0, so repeat taps leave it at 1.
		interpolator.GoTo(new SmoothingData(1, animLerp), Smoothing.LowPass);
		gameObject.SendMessage("MsgPlayOneSound", audioTag, SendMessageOptions.DontRequireReceiver);
	}

	//--------------------------------------------------------//
	// AWAKE
	private void Awake () 
	{
		#region MonoBehaviour Component References
		if (null == widget)
		{
			widget = Gnog.Utility.GetComponentOnSelf<Widget>(this, true);
		}
		#endregion

		// Attach the listener component
		Gnog.Utility.AddSendMessageComponent (this.gameObject, Events.EvtGrabbedWidget);
		Gnog.Utility.AddSendMessageComponent (this.gameObject, Events.EvtReleasedWidget);

	}
}

/*
 * Turns taps on this widget's collider into carousel steps on the first CarouselControlsAdvanced
 * found in Awake. Left calls Cycle(true), Right calls Cycle(false), and any other direction does
 * nothing.
 */
using UnityEngine;

//------------------------------------------------------------------//
// Meant to cycle the carousel through its tabs (via tapping)
public class TapToCycle : WidgetControlBase
{
	public CarouselAnimation.CauseType cycleDirection;

	private CarouselControlsAdvanced carousel;

	// EVENTS
	private void MsgGrabbedWidget(GameObject obj)
	{
		// There is no enabled check here, so a disabled component still cycles the carousel.
		if (obj == widget.colliderObject)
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
		switch (cycleDirection)
		{
			case CarouselAnimation.CauseType.Left:
				carousel.Cycle(true);
				break;
			case CarouselAnimation.CauseType.Right:
				carousel.Cycle(false);
				break;
			default:
				break;
		}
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

		// Found once; if no carousel is in the scene when Awake runs, Tap has nothing to call.
		carousel = GameObject.FindObjectOfType<CarouselControlsAdvanced>();

		// Attach the listener component
		Gnog.Utility.AddSendMessageComponent (this.gameObject, Events.EvtGrabbedWidget);
		Gnog.Utility.AddSendMessageComponent (this.gameObject, Events.EvtReleasedWidget);
	}
}

/*
 * When the widget's collider is grabbed, sends the interpolator toward 1 with a smoothing factor
 * of 1, provided the widget has an Animation, and plays the tap sound. Release does nothing, and
 * ConnectsToIca returns false.
 */
using UnityEngine;
using Gnog;

public class EndMouthTap : WidgetControlBase {

	[SerializeField] public string tapSoundName = "tap";
	
	void MsgGrabbedWidget(GameObject obj) {
		if( obj == widget.colliderObject ) {
			Tap();
		}
	}
	
	void MsgReleasedWidget() {
	}

	public override bool ConnectsToIca() { return false; }
	
	void Tap() {
		if( null != widget.animationCmp ) {
			interpolator.GoTo(new SmoothingData(1f,1f,0f), Smoothing.LowPass);
		}
		gameObject.SendMessage("MsgPlayOneSound", tapSoundName, SendMessageOptions.DontRequireReceiver);
	}
	
	void Awake () {
		if(null == widget) {
			widget = Utility.GetComponentOnSelf<Widget>(this,true);
		}
		Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
		Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
	}
}

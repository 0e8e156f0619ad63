/*
 * Plays a looping hover clip when the widget is hovered, and after unhover lets it run one more
 * clip length before stopping it. Start sets the clip to loop and blends it in at speed 0, so it
 * sits ready at its first frame. A hover starts it only while its speed is 0. Unhover records the
 * time, and Update stops the clip and rewinds it to frame 0 once a full clip length has passed
 * since then.
 */
using UnityEngine;
using Gnog;
using System.Collections.Generic;

public class WidgetHoverFullLooping : WidgetHoverResponse {

	[SerializeField] float hoverSpeed = 1f;
	private bool hovered;
	private bool wasHovered;
	private AnimationState hoverState;
	private float timeAtUnhover = 0f;
	[SerializeField] string fullAudioTag = "hover";

	#region messages
	
	void MsgHoverWidget(List<Widget> w) {
		// A hover during the wind-down after unhover is ignored because the speed is still
		// nonzero, so the loop still stops once that wait ends.
		if(w.Contains(widget) && hoverState.speed == 0f ) {
			RunAnimation();
		}
	}

	void MsgUnhoverWidget() {
		if(hovered) {
			hovered = false;
			wasHovered = true;
			timeAtUnhover = Time.time;
		}
	}

	#endregion

	void RunAnimation() {
		hovered = true;
		hoverState.speed = hoverSpeed;
		widget.animationCmp.Blend(hoverClip.name, 1f, 0f);
		gameObject.SendMessage("MsgPlayOneSound", fullAudioTag, SendMessageOptions.DontRequireReceiver);		
	}

	void StopAnimation() {
		wasHovered = false;
		hoverState.speed = 0f;
		hoverState.normalizedTime = 0f;
		hoverClip.SampleAnimation(widget.animationCmp.gameObject, 0f);
		timeAtUnhover = -1f;
	}

	void Awake () {
		Utility.AddSendMessageComponent(gameObject, Events.EvtHoverWidget);
		Utility.AddSendMessageComponent(gameObject, Events.EvtUnhoverWidget);
	}

	void Start () {
		if( null == widget ) {
			widget = Utility.GetComponentOnSelf<Widget>(this,true);
		}
		if( null == widget.animationCmp ) {
			widget.animationCmp = Utility.GetComponentOnSelf<Animation>(this,true);
		}
		if( null == hoverClip ) {
			Object.Destroy(this);
			return;
		}
		hoverClip.wrapMode = WrapMode.Loop;
		hoverState = widget.animationCmp[hoverClip.name];
		hoverState.speed = 0f;
		widget.animationCmp.Blend(hoverClip.name, 1f, 0f);
	}
	
	void Update () {
		if( hovered ) {
			
		} else if( wasHovered && Time.time - timeAtUnhover > hoverState.length ) {
			StopAnimation();
		}
	}

}

/*
 * Loops the hover clip while the widget is hovered and plays the on sound. On unhover it switches
 * the clip to play once, so the current run ends instead of repeating. The wrap mode is set on the
 * clip itself rather than on an animation state, so OnDestroy sets it back to Loop. Start removes
 * the component when neither clip is set.
 */
using UnityEngine;
using Gnog;
using System.Collections.Generic;

public class WidgetLoopHoverEndOff : WidgetHoverResponse {

	private bool hovered;
	[SerializeField] string onAudioTag = "hover on";
	[SerializeField] string offAudioTag = "hover off";

	#region messages

	void MsgHoverWidget(List<Widget> w) {
		if( !enabled ) {
			return;
		}
		if( w.Contains(widget) ) {
			Hover();
		}
	}

	void MsgUnhoverWidget() {
		if( !enabled ) {
			return;
		}
		if( hovered ) {
			Unhover(false);
		}
	}

	void MsgUnhoverWidget(bool playAudio = true) {
		if( !enabled ) {
			return;
		}
		if( hovered ) {
			Unhover(playAudio);
		}
	}

	#endregion

	void Hover() {
		hovered = true;
		hoverClip.wrapMode = WrapMode.Loop;
		widget.animationCmp.Play(hoverClip.name);
		gameObject.SendMessage("MsgPlayOneSound", onAudioTag, SendMessageOptions.DontRequireReceiver);
	}

	void Unhover(bool playAudio) {
		hovered = false;
		// With Once the clip plays to its end from this Play call and then stops.
		hoverClip.wrapMode = WrapMode.Once;
		widget.animationCmp.Play(hoverClip.name);
		if( playAudio ) {
			gameObject.SendMessage("MsgPlayOneSound", offAudioTag, SendMessageOptions.DontRequireReceiver);
		}
	}

	void Awake () {
		if(null == widget) {
			widget = Utility.GetComponentOnSelf<Widget>(this,true);
		}
		if(null == widget.animationCmp && null == widget.animationCmp) {
			widget.animationCmp = Utility.GetComponentOnSelf<Animation>(this,true);
		}
		Utility.AddSendMessageComponent(gameObject, Events.EvtHoverWidget);
		Utility.AddSendMessageComponent(gameObject, Events.EvtUnhoverWidget);
	}
	
	void Start () {
		if( null == hoverClip && null == unhoverClip ) {
			Object.Destroy(this);
			return;
		}
	}
	
	void OnDestroy () {
		if( hoverClip ) {
			hoverClip.wrapMode = WrapMode.Loop;
		}
	}
}

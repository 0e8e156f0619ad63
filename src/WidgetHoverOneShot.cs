/*
 * Plays the hover clip once, with a sound, each time a hover message names this widget and the
 * clip isn't already playing. Start finds the widget and its Animation and caches the clip's
 * state, removing the component when the Animation or the clip is missing.
 */
using UnityEngine;
using Gnog;
using System.Collections.Generic;

public class WidgetHoverOneShot : WidgetHoverResponse {

	public float hoverSpeed = 1f;
	private AnimationState hoverState;
	public string fullAudioTag = "hover";

	#region messages

	void MsgHoverWidget(List<Widget> w) {
		if( enabled && w.Contains(widget) && !widget.animationCmp.IsPlaying(hoverClip.name) ) {
			Hover();
		}
	}

	#endregion

	void Hover() {
		// Rewinds so each hover plays from the first frame.
		hoverState.normalizedTime = 0f;
		hoverState.speed = hoverSpeed;
		widget.animationCmp.Blend(hoverClip.name, 1f, 0f);
		gameObject.SendMessage("MsgPlayOneSound", fullAudioTag, SendMessageOptions.DontRequireReceiver);		
	}

	void Awake () {
		Utility.AddSendMessageComponent(gameObject, Events.EvtHoverWidget);
	}

	void Start () {
		if( null == widget ) {
			widget = Utility.GetComponentOnSelf<Widget>(this,true);
		}
		if( null == widget.animationCmp ) {
			widget.animationCmp = gameObject.GetComponent<Animation>();
			if( null == widget.animationCmp ) {
				Object.Destroy(this);
				return;
			}
		}
		if( null == hoverClip ) {
			Object.Destroy(this);
			return;
		}
		hoverState = widget.animationCmp[hoverClip.name];
	}
}

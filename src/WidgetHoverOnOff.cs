/*
 * Plays a hover clip when the widget is hovered and an unhover clip after the pointer has left and
 * the hover clip has finished. Hover sets playingHover. Unhover only clears hovered and stores
 * whether to play the off sound, and Update later runs DoDelayedUnhover once the hover clip has
 * stopped, so the unhover clip never cuts the hover clip short. A hover that arrives while the
 * unhover clip plays reverses that clip instead of starting the hover clip. Awake wires up the
 * widget, its Animation and the hover messages and can add a VibrateOnHover. Start caches both
 * clip states, so hoverClip must be set.
 */
using UnityEngine;
using Gnog;
using System.Collections.Generic;

public class WidgetHoverOnOff : WidgetHoverResponse {

	[SerializeField] float hoverSpeed = 1f;
	[SerializeField] float unhoverSpeed = 1f;
	private bool hovered;
	private bool playingHover;
	private bool playUnhoverAudio;
	private AnimationState hoverState;
	private AnimationState unhoverState;
	[SerializeField] string onAudioTag = "hover on";
	[SerializeField] string offAudioTag = "hover off";

	public bool vibrateOnHover = true;

	#region messages

	void MsgHoverWidget(List<Widget> w) {
		if( !enabled ) {
			return;
		}
		if( w.Contains(widget) ) {
			Hover();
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
	
	void MsgEverybodyWiggle() {
		Hover();
		// Runs the unhover step at once, using whatever off-sound choice the last Unhover stored;
		// playingHover ends false, so Update won't run it again.
		DoDelayedUnhover();
	}

	#endregion

	void Hover() {
		hovered = true;
		playingHover = true;
		if( unhoverClip && widget.animationCmp.IsPlaying(unhoverClip.name) ) {
			if(unhoverState) {
				// A negative speed runs the unhover clip backward from its current frame, toward
				// the hovered pose.
				unhoverState.speed = -unhoverSpeed;
			}
			widget.animationCmp.Stop(hoverClip.name);
		} else {
			if(hoverState) {
				hoverState.speed = hoverSpeed;
			}
			widget.animationCmp.Blend(hoverClip.name, 1f, 0f);
			if(unhoverClip) {
				widget.animationCmp.Stop(unhoverClip.name);
			}
		}
		gameObject.SendMessage("MsgPlayOneSound", onAudioTag, SendMessageOptions.DontRequireReceiver);
	}

	void Unhover(bool playAudio) {
		hovered = false;
		playUnhoverAudio = playAudio;
	}

	void DoDelayedUnhover() {
		playingHover = false;
		if(unhoverState) {
			unhoverState.speed = unhoverSpeed;
		}
		if( unhoverClip ) {
			widget.animationCmp.Blend(unhoverClip.name, 1f, 0f);
		}
		widget.animationCmp.Stop(hoverClip.name);
		if(playUnhoverAudio) {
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
		if(vibrateOnHover && null == GetComponent<VibrateOnHover>()) {
		gameObject.AddComponent<VibrateOnHover>();
		}
		Utility.AddSendMessageComponent(gameObject, Events.EvtHoverWidget);
		Utility.AddSendMessageComponent(gameObject, Events.EvtUnhoverWidget);
	}
	
	void Start () {
		hoverState = widget.animationCmp[hoverClip.name];
		if( unhoverClip ) {
			unhoverState = widget.animationCmp[unhoverClip.name];
		}
	}
	
	void Update () {
		if( hovered ) {
			
		} else if( playingHover && widget.animationCmp && !widget.animationCmp.IsPlaying(hoverClip.name) ) {
			DoDelayedUnhover();
		}
	}

}

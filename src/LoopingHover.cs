/*
 * Plays a looping clip while the widget is hovered; after unhover it lets the current loop finish,
 * then parks the clip at its first frame. Start blends the clip in at speed 0. DoHover sets the
 * speed to 1 and eases the interpolator to 1. DoUnhover records which loop is playing and eases
 * the interpolator to 0. Starting a flip counts as an unhover.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/**
 * Meant for things like sliders, cranks, buttons. Could possibly be extended to keyboard keys?
 * Can be responsible for the grabbing object hierarchy.
 */
public class LoopingHover : WidgetControlBase
{

    [SerializeField]
    private float hoverOnLerp = 1f;

    [SerializeField]
    private float hoverOffLerp = 1f;

    [SerializeField]
    private string onAudioTag = "hover on";

    [SerializeField]
    private string offAudioTag = "hover off";

	AnimationState loopState;
	bool hovered = false;
	bool endedLoop;
	int endBucket;

	void MsgHoverWidget(List<Widget> w) {
		if (w.Contains(widget)) {
			DoHover();
		}
	}
	void MsgUnhoverWidget() {
		if (hovered) {
			DoUnhover();
		}
	}
	void MsgGnogStartFlip(FlipFacingInfo info) {
		if (hovered) {
			DoUnhover();
		}
	}

    public override bool ConnectsToIca() {
        return false;
    }

	void DoHover() {
		hovered = true;
		loopState.speed = 1;
		interpolator.GoTo(new SmoothingData(1, hoverOnLerp), Smoothing.LowPass);
		widget.animationCmp.Blend(animClip.name, 1f, 0f);
		SendMessage("MsgPlayOneSound", onAudioTag, SendMessageOptions.DontRequireReceiver);
	}
	void DoUnhover() {
		hovered = false;
		// The integer part of normalizedTime counts completed loops, so 2.4 gives bucket 2.
		endBucket = (int)loopState.normalizedTime;
		endedLoop = false;
		interpolator.GoTo(new SmoothingData(0, hoverOffLerp), Smoothing.LowPass);
		SendMessage("MsgPlayOneSound", offAudioTag, SendMessageOptions.DontRequireReceiver);
	}

	void Awake() {
		if ( null == widget ) widget = Gnog.Utility.GetComponentOnSelf<Widget>(this, true);
		if ( null == interpolator ) {
			interpolator = gameObject.AddComponent<Interpolator>();
			interpolator.description = "Looping hover";
		}

		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtHoverWidget);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtUnhoverWidget);
		Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGnogStartFlip);
	}
	void Start() {
		loopState = widget.animationCmp[animClip.name];
		widget.animationCmp.Blend(animClip.name, 1f, 0f);
		loopState.speed = 0f;
	}
	void Update() {
		if ( hovered ) {

		} else if ( !endedLoop ) {
			int bucket = (int)loopState.normalizedTime;
			// A changed count means the running loop has reached its end, so playback stops and
			// rewinds to the start; endedLoop keeps this from repeating.
			if ( bucket != endBucket ) {
				loopState.speed = 0f;
				loopState.time = 0f;
				endedLoop = true;
			}
 		}
	}
}

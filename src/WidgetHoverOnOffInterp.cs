/*
 * Eases an interpolator toward onValue when the widget is hovered and back to 0 on unhover, each
 * at its own low-pass rate and with its own sound. Because of the hovered flag, an unhover acts
 * only after a hover, so stray unhover messages neither move the interpolator nor play the off
 * sound. Start takes the widget and the interpolator from this object when they are not assigned.
 */
using UnityEngine;
using Gnog;
using System.Collections.Generic;

public class WidgetHoverOnOffInterp : MonoBehaviour {

	#region private vars

	[SerializeField] Widget widget;
	[SerializeField] Interpolator interpolator;
	[SerializeField] float onValue = 0.1f;
	[SerializeField] float onLerp = 0.1f;
	[SerializeField] float offLerp = 0.1f;
	private bool hovered;

	#endregion

	#region serialized

	[SerializeField] string onAudioTag = "Hover on";
	[SerializeField] string offAudioTag = "Hover off";

	#endregion

	#region messages

	void MsgHoverWidget(List<Widget> w) {
		if( !enabled ) {
			return;
		}
		// The message lists every hovered widget; only lists that contain this widget count.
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

	#endregion

	void Hover() {
		hovered = true;
		interpolator.GoTo(new SmoothingData(onValue, onLerp, 0f), Smoothing.LowPass);
		gameObject.SendMessage("MsgPlayOneSound", onAudioTag, SendMessageOptions.DontRequireReceiver);
	}

	void Unhover(bool playAudio) {
		hovered = false;
		interpolator.GoTo(new SmoothingData(Mathf.Max(0,0), offLerp, 0f), Smoothing.LowPass);
		if(playAudio) {
			gameObject.SendMessage("MsgPlayOneSound", offAudioTag, SendMessageOptions.DontRequireReceiver);
		}
	}

	void Start () {
		if(null == widget) {
			widget = Utility.GetComponentOnSelf<Widget>(this,true);
		}
		if(null == interpolator) {
			interpolator = Utility.GetComponentOnSelf<Interpolator>(this,true);
		}
	}

}

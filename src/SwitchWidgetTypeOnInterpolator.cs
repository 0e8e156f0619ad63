/*
 * Switches the widget's collider tag between Interactive and Decorative as an Interpolator passes
 * onThresh and offThresh, in the direction set by interactiveWhenAbove. Each switch also sends
 * MsgPlayOneSound with the matching audio tag. Awake fills in any unset threshold, and Start picks
 * the first state.
 */
using UnityEngine;

public class SwitchWidgetTypeOnInterpolator : ActorBase {
	public Interpolator interpolator;
	public float onThresh = -1;
	public int onFrame = -1;
	public float offThresh = -1;
	public int offFrame = -1;
	public AnimationClip animationClip;
	public bool interactiveWhenAbove = true;
	public string onAudioTag = "collider tag on";
	public string offAudioTag = "collider tag off";

	bool isOn = false;

	void MakeInteractive() {
		isOn = true;
		widget.colliderObject.tag = "Interactive";

		// DontRequireReceiver lets the switch happen even when no sound handler is on the object.
		gameObject.SendMessage( "MsgPlayOneSound", onAudioTag, SendMessageOptions.DontRequireReceiver );
	}

	void MakeDecorative() {
		isOn = false;
		widget.colliderObject.tag = "Decorative";

		gameObject.SendMessage( "MsgPlayOneSound", offAudioTag, SendMessageOptions.DontRequireReceiver );
	}

	void Awake() {
		GetWidget();

		// A value of -1 means unset. With a frame and a clip, the threshold is the frame divided
		// by the clip's total frames; for example, frame 30 of a 2-second, 30 fps clip gives 0.5.
		// Otherwise 0.5 is used.
		if( onThresh == -1 ) {
			if( onFrame == -1 || null == animationClip ) {
				onThresh = 0.5f;
			}
			else {
				onThresh = (float)onFrame/(animationClip.length*animationClip.frameRate);
			}
		}
		if( offThresh == -1 ) {
			if( offFrame == -1 || null == animationClip ) {
				offThresh = 0.5f;
			}
			else {
				offThresh = (float)offFrame/(animationClip.length*animationClip.frameRate);
			}
		}
	}

	// Use this for initialization
	void Start () {
		// The start state is chosen from onThresh and interactiveWhenAbove.
		if( ( onThresh > interpolator.Value ) == interactiveWhenAbove ) {
			MakeDecorative();
		} else {
			MakeInteractive();
		}	
	}
	
	// Update is called once per frame
	void Update () {
		// Only offThresh can switch the tag off and only onThresh can switch it on, so values
		// between the two leave the tag unchanged.
		if( isOn ) {
			if( interactiveWhenAbove ) {
				if( offThresh > interpolator.Value ) {
					MakeDecorative();
				}
			} else {
				if( offThresh < interpolator.Value ) {
					MakeDecorative();
				}
			}
		} else {
			if( interactiveWhenAbove ) {
				if( onThresh < interpolator.Value ) {
					MakeInteractive();
				}
			} else {
				if( onThresh > interpolator.Value ) {
					MakeInteractive();
				}
			}
		}
	}
}

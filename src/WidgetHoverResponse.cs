/*
 * Shared fields for hover response components: the target widget and its hover and unhover clips.
 */
using UnityEngine;

public class WidgetHoverResponse : MonoBehaviour {

	public Widget widget;
	public AnimationClip hoverClip;
	public AnimationClip unhoverClip;

}

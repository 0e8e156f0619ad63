/*
 * A PropertyAttribute that holds an interpolator, a clip, and a frame or value threshold, each
 * defaulting to -1.
 */
using UnityEngine;

public class InterpolatedAnimationThresholdAttribute : PropertyAttribute
{
	public Interpolator interpolator;
	public AnimationClip animationClip;
	public int thresholdFrame = -1;
	public float thresholdValue = -1.0f;
	
	public InterpolatedAnimationThresholdAttribute() {}
}

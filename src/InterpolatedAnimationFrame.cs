/*
 * Turns a frame number into a normalized target and tolerance, dividing by the clip's frame count.
 * For example, frame 30 of a 60-frame clip gives a target of 0.5.
 */
using UnityEngine;

[System.Serializable]
public class InterpolatedAnimationFrame
{
	public WidgetControlBase widget;
	
	public Interpolator interpolator;
	
	public AnimationClip animationClip;
	
	private float _targetValue;
	
	private float _targetThreshold;
	
	public float frame = -1;
	
	public float accuracy = 0.1f;
	
	public float TargetValue
	{
		get
		{
			return _targetValue;
		}
		
		private set
		{
			_targetValue = value;
		}
	}
	
	public float TargetThreshold
	{
		get
		{
			return _targetThreshold;
		}
		
		private set
		{
			_targetThreshold = value;
		}
	}
	public void CalculateValues()
	{
		// Falls back to the widget's clip and interpolator only when they are unset, so widget
		// must be set in that case.
		if (null == animationClip)
		{
			animationClip = widget.animClip;
		}
		
		if (null == interpolator)
		{
			interpolator = widget.interpolator;	
		}
		
		
		TargetValue = frame / (animationClip.length * animationClip.frameRate);
		
		TargetThreshold = accuracy / (animationClip.length * animationClip.frameRate);
	}
}

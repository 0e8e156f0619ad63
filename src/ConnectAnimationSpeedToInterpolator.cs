/*
 * Sets one clip's normalized playback speed from an interpolator every frame, scaled by
 * speedMultiplier and clamped only when a valid range is set.
 */
using UnityEngine;

public class ConnectAnimationSpeedToInterpolator : MonoBehaviour {
	[SerializeField]
	float speedMultiplier = 1.0f;
	[SerializeField]
	float minAnimSpeed = 0.0f;
	[SerializeField]
	float maxAnimSpeed = -1.0f;
	
	[SerializeField]
	bool checkForEnable = false;
	
	public bool blendAnimationFromStart = true;
	
	public Animation animComp;
	public AnimationClip animClip;
	
	public Interpolator interpolator;
	
	AnimationState animState;
	
	/// <summary>
	/// Stays false until Start has fetched animState, so UpdateSpeed and RestartThing do nothing
	/// before then.
	/// </summary>
	bool started = false;
	
	void UpdateSpeed()
	{
		if (started )
		{
			// The clamp applies only when max exceeds min. With the default max of -1 there is no
			// clamp, so value 2 with multiplier 1 gives speed 2.
			if (maxAnimSpeed > minAnimSpeed)
			{
				animState.normalizedSpeed = speedMultiplier * Mathf.Clamp(interpolator.Value, minAnimSpeed, maxAnimSpeed);
			}
			else
			{
				animState.normalizedSpeed = speedMultiplier * interpolator.Value;
			}
		}
	}
	
	public void RestartThing()
	{
		if (started )
		{
			// Blending to full weight with zero fade puts the clip back on at once.
			animComp.Blend(animClip.name, 1.0f, 0.0f);
			UpdateSpeed();
		}
	}
	
	void Start () {
		if (null == animComp || null == animClip )
		{
			Debug.LogWarning("ConnectAnimationSpeedToInterpolator needs animation component and clip!");
			Destroy(this);
			return;
		}
		
		animState = animComp[animClip.name];
		
		if (blendAnimationFromStart) { animComp.Blend(animClip.name, 1.0f, 0.0f); }
		
		UpdateSpeed();
		
		started = true;
	}
	
	void Update () {
		UpdateSpeed();
	}
}

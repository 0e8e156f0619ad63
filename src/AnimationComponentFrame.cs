/*
 * Turns a frame number into a normalized-time target and tolerance, then tests whether the clip's
 * AnimationState is on that frame. CalculateValues must run first, because it also caches
 * animState; OnFrame uses it. For example, at 30 fps and 2 s, n is 60: frame 15 gives a target of
 * 0.25, and accuracy 0.1 gives a threshold of about 0.00167.
 */
using UnityEngine;

[System.Serializable]
public class AnimationComponentFrame
{
	public Animation animComp;
	
	public AnimationClip animClip;
	
	private AnimationState animState;
	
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
		float n = animClip.frameRate * animClip.length;
		animState = animComp[animClip.name];
		
		_targetValue = frame / n;
		
		_targetThreshold = accuracy / n;
	}
	
	public bool OnFrame()
	{
		float normalizedTime = animState.normalizedTime;
		// tm is the position within the current cycle; a negative time wraps around, so -0.25
		// becomes 0.75.
		float tm = normalizedTime - (int)normalizedTime;
		
		if (0 > tm)
		{
			tm = 1f + tm;
		}
		
		bool retVal = false;
		
		switch (animClip.wrapMode)
		{
			case WrapMode.ClampForever:
				
				if (1f < normalizedTime)
				{
					normalizedTime = 1f;
				}
				retVal = _targetThreshold > Mathf.Abs(normalizedTime - _targetValue);
				break;
			case WrapMode.Loop:
				
				// When playing backwards the target is mirrored. At time 2.25 with target 0.25,
				// the distance (2 + 0.25) - 2.25 is 0, so this is a hit.
				float tgtValue = _targetValue;
				bool isNeg = 0f > normalizedTime;
				
				if (isNeg)
				{
					tgtValue = 1f - tgtValue;
				}
				
				float abs = Mathf.Abs(normalizedTime);
				
				
				retVal = _targetThreshold > Mathf.Abs(((int)abs + tgtValue) - abs);
				
				break;
			case WrapMode.PingPong:
				
				// Odd ping-pong cycles run in reverse, so the test measures 1 - tm against the
				// target.
				bool even = (int)normalizedTime % 2 == 0;
				
				if (even)
				{
					retVal = tm < (_targetValue + _targetThreshold) && _targetThreshold > Mathf.Abs(tm - _targetValue);
				}
				else
				{
					retVal = (1f - tm) < (_targetValue + _targetThreshold) && _targetThreshold > Mathf.Abs(1f - tm - _targetValue);
				}
				break;
			default:
				
				retVal = _targetThreshold > Mathf.Abs(tm - _targetValue);
				
				break;
		}
		
		return retVal;
	}
	


}

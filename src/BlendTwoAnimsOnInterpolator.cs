/*
 * Crossfades between two animation clips depending on which side of threshold the interpolator
 * sits. The active clip blends to targetWeight and the other clip blends to zero, both over
 * fadeLength.
 */
using UnityEngine;

public class BlendTwoAnimsOnInterpolator : MonoBehaviour {
	[SerializeField]
	Animation animComp;
	[SerializeField]
	AnimationClip animClip1;
	[SerializeField]
	AnimationClip animClip2;
	
	[SerializeField]
	Interpolator interpolator;
	
	bool onState1;
	[SerializeField]
	float threshold = 0.5f;
	
	[SerializeField]
	float targetWeight = 1.0f;
	[SerializeField]
	float fadeLength = 0.3f;
	
	void GoToState1()
	{
		onState1 = true;
		animComp.Blend(animClip1.name, targetWeight, fadeLength);
		animComp.Blend(animClip2.name, 0.0f, fadeLength);
	}
	
	void GoToState2()
	{
		onState1 = false;
		animComp.Blend(animClip1.name, 0.0f, fadeLength);
		animComp.Blend(animClip2.name, targetWeight, fadeLength);
	}
	
	void Start () {
		onState1 = (threshold > interpolator.Value);
		if ( onState1 ) { GoToState1(); }
		else { GoToState2(); }
	}
	
	void Update () {
		// A state switches only on a strict crossing, so a value exactly at threshold keeps the
		// current state. In Start, the same value picks state 2.
		if (onState1)
		{
			if (threshold < interpolator.Value)
			{
				GoToState2();
			}
		}
		else
		{
			if (threshold > interpolator.Value)
			{
				GoToState1();
			}
		}
		
	}
}

/*
 * Hands the animation, clip and interpolator to a shared utility at start, then enables or
 * disables the returned controller along with this component.
 */
using UnityEngine;

public class ConnectAnimationToInterpolator : MonoBehaviour {
	public Animation animComp;
	public AnimationClip animClip;
	
	public Interpolator interpolator;
	
	InterpolatorControlledAnimation ica;
	
	void Start () {
		if ( null == animComp && null == animClip )
		{
			return;
		}
		
		ica = Gnog.Utility.ConnectAnimationToInterpolator(animComp, animClip, interpolator);
	}
	
	void OnEnable()
	{
		// The first enable runs before Start, so ica is still null then and nothing happens.
		if (ica) { ica.enabled = true; }
	}
	
	void OnDisable()
	{
		if (ica) { ica.enabled = false; }
	}
}

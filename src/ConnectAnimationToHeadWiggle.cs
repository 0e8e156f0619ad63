/*
 * Scrubs a clip from one axis of a joystick wiggle. Start ties the clip to an interpolator set to
 * 0.5. Each frame, the chosen axis scaled by multiplier is mapped with a*0.5+0.5 and eased toward.
 */
using UnityEngine;

public class ConnectAnimationToHeadWiggle : MonoBehaviour {
	
	#region public vars
	
	public enum Direction {
		Horizontal,
		Vertical
	}
	
	#endregion
	
	#region private vars

	[SerializeField] GnogJoystickWiggle watchedHead;
	[SerializeField] Direction direction;
	[SerializeField] float animLerp = 0.05f;
	[SerializeField] float multiplier = 1f;
	[SerializeField] Animation animComp;
	[SerializeField] AnimationClip animClip;
	[SerializeField] Interpolator interpolator;

	#endregion
	
	void Update () {
		float x = watchedHead.X * multiplier;
		float y = watchedHead.Y * multiplier;

		if( interpolator ) {
			switch( direction ) {
				case Direction.Horizontal:
				// Example: with multiplier 2 and X 0.25, x becomes 0.5 and the target is 0.75.
				x = x * 0.5f + 0.5f;
				interpolator.GoTo(new SmoothingData(x, animLerp, 0f), Smoothing.LowPass);
				break;
				case Direction.Vertical:
				y = y * 0.5f + 0.5f;
				interpolator.GoTo(new SmoothingData(y, animLerp, 0f), Smoothing.LowPass);
				break;
			}
		}
	}

	void Start () {
		interpolator.Value = 0.5f;
		Gnog.Utility.ConnectAnimationToInterpolator(animComp, animClip, interpolator);
	}
}

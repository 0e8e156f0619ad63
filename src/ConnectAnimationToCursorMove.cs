/*
 * Scrubs a clip from one axis of a cursor follower. Start ties the clip to an interpolator set to
 * 0.5. Each frame, the chosen axis scaled by multiplier is mapped with a*0.5+0.5 and the
 * interpolator is eased toward the result.
 */
using UnityEngine;
using Gnog;

public class ConnectAnimationToCursorMove : MonoBehaviour {
	
	#region public vars

	public enum Direction {
		Horizontal,
		Vertical
	}

	#endregion

	#region private vars

	[SerializeField] GnogCursorFollow watchedHead;
	[SerializeField] Direction direction;
	[SerializeField] float animLerp = 0.05f;
	[SerializeField] float multiplier = 1f;
	[SerializeField] Animation animComp;
	[SerializeField] AnimationClip animClip;
	[SerializeField] Interpolator interpolator;

	#endregion
	
	void Start () {
		interpolator.Value = 0.5f;
		Utility.ConnectAnimationToInterpolator(animComp, animClip, interpolator);
	}
	
	void Update () {
		float x = watchedHead.X * multiplier;
		float y = watchedHead.Y * multiplier;

		switch( direction ) {
			case Direction.Horizontal:
			// An axis value of -1 maps to 0, 0 maps to 0.5 (the starting value), and 1 maps to 1.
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

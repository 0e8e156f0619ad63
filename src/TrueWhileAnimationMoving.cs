using UnityEngine;

public class TrueWhileAnimationMoving : MonoBehaviour {
	public Animation animComp;
	public AnimationClip animClip;
	public float sensitivity = 0.01f;
	public Interpolator resultInterpolator;

	AnimationState animState;
	bool moving = false;

	// Use this for initialization
	void Start () {
		if( !animComp || !animClip ) {
			Debug.LogError( "Requires an Animation and AnimationClip!" );
			Destroy( this );
			return;
		}

		// Only reached when both the Animation and AnimationClip are assigned.
		animState = animComp[animClip.name];
	}
	
	// Update is called once per frame
	void Update () {
		if( moving ) {
			// Compares the size of the state speed, so playing in reverse also counts as moving.
			if( sensitivity > Mathf.Abs(animState.normalizedSpeed) ) {
				moving = false;
				resultInterpolator.GoTo( new SmoothingData( 0, 1, 0 ), Smoothing.LowPass );
			}
		} else {
			if( sensitivity < Mathf.Abs(animState.normalizedSpeed) ) {
				moving = true;
				resultInterpolator.GoTo( new SmoothingData( 1, 1, 0 ), Smoothing.LowPass );
			}
		}
	}
}

/*
 * Spins rotatingBody about axis at a speed that follows the watched Interpolator. Each frame
 * myInterpolator low-pass follows the watched value, and that smoothed value maps linearly onto
 * the range from minSpeed to maxSpeed.
 */
using UnityEngine;

public class RotationSpeedFromInterpolator : MonoBehaviour {
	public Interpolator watchedInterpolator;
	public Interpolator myInterpolator;
	public float followLerp = 0.1f;
	public float minSpeed = 0.0f;
	public float maxSpeed = 10.0f;
	public Transform rotatingBody;
	public Vector3 axis = Vector3.up;
	// Use this for initialization
	void Start () {
		if( null == watchedInterpolator ) {
			Debug.LogError( "RotationSpeed needs watchedInterpolator!" );
			Destroy( this );
			return;
		} 

		if( null == myInterpolator ) {
			myInterpolator = gameObject.AddComponent<Interpolator>();
			myInterpolator.description = "Rotation current speed";
		}
	}
	
	// Update is called once per frame
	void Update () {
		myInterpolator.GoTo( new SmoothingData( watchedInterpolator.Value, followLerp, 0 ), Smoothing.LowPass );

		float theSpeed = minSpeed + myInterpolator.Value*(maxSpeed-minSpeed);

		// Scaling by frame time turns the speed into a per-second rate; for example, a smoothed
		// value of 0.5 with the default speeds gives 5 degrees per second.
		theSpeed *= Time.deltaTime;

		rotatingBody.Rotate( theSpeed*axis );
	}
}

/*
 * Sets resultInterpolator straight to 1 when watchedTransform's forward axis lines up with
 * cameraDirection in the chosen sense, and to 0 when it stops. The check runs each frame, but the
 * interpolator is written only on a change.
 */
using UnityEngine;

public class TransformFacingCamera : MonoBehaviour {
	public enum CheckType {
		SameDirection,
		OppositeDirection,
		EitherDirection
	}
	[SerializeField] Transform watchedTransform;
	[SerializeField] Vector3 cameraDirection = Vector3.back;
	[SerializeField] CheckType desiredDirection;
	[SerializeField] Interpolator resultInterpolator;
	[SerializeField] float bufferAngle = 20.0f;
	
	float buffer;

	void CheckTransforms() {
		bool isMatch = true;
		Vector3 watchedDirection = watchedTransform.forward;
		float dotProd = Vector3.Dot( watchedDirection, cameraDirection );
		
		switch( desiredDirection ) {
		case CheckType.EitherDirection :
			// Each case compares the dot product with 1 minus buffer. Either direction uses its
			// absolute value, and opposite direction uses its negation.
			if( 1.0f-buffer < Mathf.Abs(dotProd) ) {
				//still true
			} else {
				isMatch = false;
			} break;
		case CheckType.OppositeDirection :
			if( 1.0f-buffer < -dotProd ) {
				//still true
			} else {
				isMatch = false;
			} break;
		case CheckType.SameDirection :
			if( 1.0f-buffer < dotProd ) {
				//still true
			} else {
				isMatch = false;
			} break;
		}

		if( isMatch ) {
			if( isOn ) {
				//no change
			} else {
				TurnOn();
			}
		} else {
			if( isOn ) {
				TurnOff();
			} else {
				//no change
			}
		}

	}

	bool isOn = false;

	void TurnOn() {
		isOn = true;

		resultInterpolator.Value = 1.0f;
	}

	void TurnOff() {
		isOn = false;
		
		resultInterpolator.Value = 0.0f;
	}

	// Use this for initialization
	void Start () {
		Vector3 watchPoint = cameraDirection;
		watchPoint = Quaternion.AngleAxis( bufferAngle, Vector3.up )*watchPoint;
		// buffer is 1 minus the dot of cameraDirection with itself turned bufferAngle about the up
		// axis. For the default back vector and 20 degrees this is about 0.06, so a match needs a
		// dot above roughly 0.94.
		buffer = 1.0f - Vector3.Dot( cameraDirection, watchPoint );
	}
	
	// Update is called once per frame
	void Update () {
		CheckTransforms();
	}
}

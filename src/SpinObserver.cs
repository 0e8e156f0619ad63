/*
 * Rotates the object about rotationAxis by spinMult degrees per unit of interpolator value, on top
 * of its rotation when enabled.
 */
using UnityEngine;

public class SpinObserver : MonoBehaviour
{
	public Vector3 rotationAxis = Vector3.up;
	public float spinMult = 1.0f;
	public Interpolator interpolator;

	private Quaternion baseRotation;

	public float GetInterpValueAtAngle(float angle)
	{
		return angle / spinMult;
	}

	void OnEnable()
	{
		baseRotation = transform.localRotation;
	}

	void Update()
	{
		float angle = spinMult * interpolator.Value;
		transform.localRotation = Quaternion.AngleAxis(angle, rotationAxis) * baseRotation;
	}
}

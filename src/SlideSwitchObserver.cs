/*
 * Places the object on the local-space line from pos0 to pos1, at the fraction given by the
 * interpolator's value.
 */
using UnityEngine;

public class SlideSwitchObserver : MonoBehaviour
{
	public Transform pos0;
	public Transform pos1;
	public Interpolator interpolator;

	private Vector3 totalDisplacement = Vector3.zero;

	public void Reset()
	{
		transform.localPosition = pos0.localPosition;

		totalDisplacement = pos1.localPosition - pos0.localPosition;
	}

	void OnEnable()
	{
		Reset();
	}

	void Update()
	{
		// A value of 0.5 gives the midpoint.
		transform.localPosition = pos0.localPosition + interpolator.Value * totalDisplacement;
	}
}

/*
 * Places this transform on the line from pos0 to pos1 by interpolator Value: 0 gives pos0, 1 gives
 * pos1, and 0.5 gives the midpoint.
 */
using UnityEngine;

//------------------------------------------------------------------//
// Smoothly transitions between two positions, given an interpolator value.
public class TranslateObserver : MonoBehaviour
{
	public Vector3 translation = Vector3.one;
	public Interpolator interpolator;
	public Transform pos0;
	public Transform pos1;

	private Vector3 displacement;
	
	private void OnEnable()
	{
		// The offset is cached on enable, so later moves of pos1 apply only after the next enable.
		displacement = pos1.localPosition - pos0.localPosition;
	}

	private void Update()
	{		
		transform.localPosition = pos0.localPosition + (interpolator.Value * displacement);
	}

	private void OnDisable()
	{
	}
}

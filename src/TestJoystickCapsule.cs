/*
 * Moves the object along world X by the active InControl device's left stick, scaled by
 * lstickMult.x. It moves only between a MsgGrab message and the next MsgRelease, and the step is
 * taken per frame rather than per second.
 */
using UnityEngine;
using InControl;

public class TestJoystickCapsule : MonoBehaviour
{
	private bool isGrabbed = false;

	[SerializeField]
	private Vector2 lstickMult = Vector2.one;

	void MsgGrab()
	{
		isGrabbed = true;	
	}
	
	void MsgRelease()
	{
		isGrabbed = false;
	}

	void Update()
	{	
		if (isGrabbed)
		{	
			transform.position += InputManager.ActiveDevice.LeftStickX.Value * lstickMult.x * Vector3.right;
		}
	}

}

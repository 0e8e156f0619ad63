/*
 * Whenever hovering starts, rumbles the active gamepad at intensity for duration seconds, then
 * stops it.
 */
using UnityEngine;
using System.Collections;

using InControl;

[RequireComponent(typeof(CursorControls))]
public class JoystickVibrateOnHover : MonoBehaviour
{
	[SerializeField] private float duration = 0.2f;
	[SerializeField] private float intensity = 0.2f;
	
	#region EVENTS
	void MsgStartHovering(GameObject obj)
	{
		StartCoroutine(_Vibrate());
	}
	
	void MsgStopHovering()
	{
		
	}
	#endregion
	
	IEnumerator _Vibrate()
	{
		InputManager.ActiveDevice.Vibrate(intensity);
		yield return new WaitForSeconds(duration);
		InputManager.ActiveDevice.Vibrate(0);
	}
	
}

/*
 * Emits one particle from its own particle system when the left stick is pushed with no widget
 * grabbed, then one every dripDelay seconds while pushing continues.
 */
using UnityEngine;
using InControl;

public class JoystickDrippyCursor : MonoBehaviour
{
	float nextDripTime;
	bool dripping;
	bool grabbed;

	[SerializeField] private float dripDelay = 0.25f;

	private void MsgGrabbedWidget(GameObject obj)
	{
		grabbed = true;
	}
	
	private void MsgReleasedWidget()
	{
		grabbed = false;
	}
	
	private void Drip()
	{
		GetComponent<ParticleSystem>().Emit(1);
		nextDripTime = Time.time + dripDelay;
	}
	
    void Start()
    {
        
    }

	private void Update()
	{
		if(grabbed)
		{
			return;
		}
		
		float hx = InputManager.ActiveDevice.LeftStickX.Value;
		float hy = InputManager.ActiveDevice.LeftStickY.Value;
	
		// Uses |x|+|y|, so 0.21 on both axes already passes.
		if(0.4f < Mathf.Abs(hx) + Mathf.Abs(hy))
		{
			if(dripping)
			{
				if(Time.time > nextDripTime)
				{
					Drip();
				}
			}
			else
			{
				dripping = true;
				Drip();
			}
		}
		else
		{
			if(dripping)
			{
				dripping = false;
			}
		}
	}
}

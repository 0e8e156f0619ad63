/*
 * Flies the object with the arrow keys and PageUp/PageDown along its own forward, right and up
 * axes. Each key sets a direction of -1, 0 or 1 for its axis. A single shared Interpolator,
 * low-pass smoothed toward 1 on press and 0 on release, scales the speed of all three axes at
 * once. Because of this, any press or release ramps every moving axis up or down together.
 */
using UnityEngine;

public class TrailerCameraMovement : MonoBehaviour
{
	private Interpolator interpolator;
	
	[SerializeField]
	private float lerp = 0.1f;
	
	[SerializeField]
	private float topSpeed = 0.1f;
	
	void Start()
	{
		// The interpolator is created here, so Update must not run before Start.
		interpolator = gameObject.AddComponent<Interpolator>();
		
		interpolator.description = "Trailer camera movement";
	}
	
	private bool fwdPressed;
	private bool lftPressed;
	private bool upPressed;
	
	private float right;
	private float forward;
	private float up;
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.UpArrow))
		{
			fwdPressed = true;
			
			interpolator.GoTo(new SmoothingData(1.0f, lerp, 0.0f), Smoothing.LowPass);
			
			// Axes are last-key-wins: holding Up and then pressing Down gives -1. Releasing either
			// key sets the axis to 0 even while the other is still held.
			forward = 1f;
		}
		else if (Input.GetKeyUp(KeyCode.UpArrow))
		{
			fwdPressed = false;	
			
			interpolator.GoTo(new SmoothingData(0.0f, lerp, 0.0f), Smoothing.LowPass);
			forward = 0f;
		}

		if (Input.GetKeyDown(KeyCode.DownArrow))
		{
			fwdPressed = true;
			
			interpolator.GoTo(new SmoothingData(1.0f, lerp, 0.0f), Smoothing.LowPass);
			
			forward = -1f;
		}
		else if (Input.GetKeyUp(KeyCode.DownArrow))
		{
			fwdPressed = false;	
			
			interpolator.GoTo(new SmoothingData(0.0f, lerp, 0.0f), Smoothing.LowPass);
			forward = 0f;
		}
		
		if (Input.GetKeyDown(KeyCode.LeftArrow))
		{
			lftPressed = true;
			
			interpolator.GoTo(new SmoothingData(1.0f, lerp, 0.0f), Smoothing.LowPass);
			
			right = -1f;
		}
		else if (Input.GetKeyUp(KeyCode.LeftArrow))
		{
			lftPressed = false;	
			
			interpolator.GoTo(new SmoothingData(0.0f, lerp, 0.0f), Smoothing.LowPass);
			
			right = 0f;
		}
		
		if (Input.GetKeyDown(KeyCode.RightArrow))
		{
			lftPressed = true;
			
			interpolator.GoTo(new SmoothingData(1.0f, lerp, 0.0f), Smoothing.LowPass);
			
			right = 1f;
		}
		else if (Input.GetKeyUp(KeyCode.RightArrow))
		{
			lftPressed = false;	
			
			interpolator.GoTo(new SmoothingData(0.0f, lerp, 0.0f), Smoothing.LowPass);
			right = 0f;
		}

		if (Input.GetKeyDown(KeyCode.PageUp))
		{
			upPressed = true;
			
			interpolator.GoTo(new SmoothingData(1.0f, lerp, 0.0f), Smoothing.LowPass);
			up = 1f;
		}
		else if (Input.GetKeyUp(KeyCode.PageUp))
		{
			upPressed = false;	
			
			interpolator.GoTo(new SmoothingData(0.0f, lerp, 0.0f), Smoothing.LowPass);
			up = 0f;
		}
		if (Input.GetKeyDown(KeyCode.PageDown))
		{
			upPressed = true;
			
			interpolator.GoTo(new SmoothingData(1.0f, lerp, 0.0f), Smoothing.LowPass);
			up = -1f;
		}
		else if (Input.GetKeyUp(KeyCode.PageDown))
		{
			upPressed = false;	
			
			interpolator.GoTo(new SmoothingData(0.0f, lerp, 0.0f), Smoothing.LowPass);
			up = 0f;
		}

		// The per-frame step is direction × smoothed value × topSpeed × deltaTime along each local
		// axis. For example, with forward 1, the interpolator settled at 1 and topSpeed 0.1, the
		// object moves 0.1 units per second along transform.forward.
		transform.localPosition =transform.localPosition + ((forward * interpolator.Value * topSpeed * transform.forward * Time.deltaTime) + (right * interpolator.Value * topSpeed * transform.right * Time.deltaTime) + (up * interpolator.Value * topSpeed * transform.up * Time.deltaTime));
		
	}
	
	

}

using UnityEngine;

//------------------------------------------------------------------//
// Drives time animations. Used when we have animations controlled by
// more business logic.
public class TimeEngine : MonoBehaviour
{
	public float mult = 1;
	public float lerp = 0.1f;
	public Interpolator interpolator;

	private float elapsed = 0;
	private bool paused = false;

	public void Pause()
	{
		paused = true;
	}
	public void Unpause()
	{
		paused = false;
	}
	
	private void OnEnable()
	{
	}
	
	private void Update()
	{
		// While paused the target holds still, but the interpolator keeps easing toward it.
		if(!paused)
			elapsed += mult * Time.deltaTime;
		interpolator.GoTo(new SmoothingData(elapsed, lerp), Smoothing.LowPass);
	}

	private void OnDisable()
	{
	}
}

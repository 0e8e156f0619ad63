/*
 * Each frame smooths the mouse position, as fractions of screen width and height, into two
 * interpolators.
 */
using UnityEngine;

public class MouseInterpolator : MonoBehaviour
{
	public Interpolator mouseX;
	public Interpolator mouseY;
	
	void Update ()
	{

		mouseX.GoTo(new SmoothingData(Input.mousePosition.x/Screen.width, 0.1f), Smoothing.LowPass);
		mouseY.GoTo(new SmoothingData(Input.mousePosition.y/Screen.height, 0.1f), Smoothing.LowPass);

	}
}

/*
 * Advances an elapsed time by mult per second and eases an interpolator toward it each frame.
 * Pause freezes the time, but the easing toward the last target continues. When looping and the
 * time passes animLength, it wraps and the interpolator's value is set directly; for example, with
 * animLength 1, elapsed 1.02 becomes 0.02 and the value is set to 0.02.
 */
using UnityEngine;
using Gnog;

public class AnimationTimeEngine : MonoBehaviour {

	#region public vars

	public float mult = 1f;
	public Interpolator interpolator;
	public float lerp = 0.1f;
	public float animLength = 1f;
	public bool looping = true;
	private float elapsed;
	private bool paused;

	#endregion

	public void Pause() {
		paused = true;
	}
	
	public void Unpause() {
		paused = false;
	}
	
	void OnEnable() {
		
	}
	
	void Update() {
		if( !paused ) {
			elapsed += mult*Time.deltaTime;
			if(looping && elapsed > animLength) {
				elapsed -= animLength;
				interpolator.Value = elapsed/animLength;
			}
		}
		interpolator.GoTo(new SmoothingData(elapsed, lerp, 0f), Smoothing.LowPass);
	}

	void OnDisable() {
		
	}
	
}

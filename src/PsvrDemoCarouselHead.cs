/*
 * Moves its root up and spins it each frame. At random intervals it also flips the first child by
 * half a turn in a random direction, smoothed through an Interpolator it adds to itself. Its
 * settings come from the PsvrDemoCarousel found at Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PsvrDemoCarouselHead : MonoBehaviour {

	float minFlipTime = 2f;
	float maxFlipTime = 5f;

	float rotSpeed;
	float riseSpeed;
	float flipLerp;

	Transform xfmChild;
	Interpolator flipInterpolator;
	float nextFlipTime;
	float currentAngle;

	void GetNextFlipTime()
	{
		this.nextFlipTime = Time.time + Random.Range( minFlipTime, maxFlipTime );
	}
	
	void Start ()
	{
		PsvrDemoCarousel p = Object.FindObjectOfType<PsvrDemoCarousel>();
		this.rotSpeed = p.rotSpeed;
		this.riseSpeed = p.riseSpeed;
		this.minFlipTime = p.minFlipTime;
		this.maxFlipTime = p.maxFlipTime;
		this.flipLerp = p.flipLerp;
		this.flipInterpolator = this.gameObject.AddComponent<Interpolator>();
		this.xfmChild = this.transform.GetChild(0);
		this.GetNextFlipTime();
	}

	void Update () {
		this.transform.position += Vector3.up * riseSpeed * Time.deltaTime;
		this.transform.Rotate( 0f, rotSpeed *Time.deltaTime, 0f );

		if( this.nextFlipTime < Time.time )
		{
			GetNextFlipTime();

			// currentAngle accumulates, for example 0, 180, 0, 360, so each new target is half a
			// turn from the previous one.
			this.currentAngle += (0.5f > Random.value ? 180 : -180);
			this.flipInterpolator.GoTo( new SmoothingData(this.currentAngle, this.flipLerp, 0f), Smoothing.LowPass );
		}

		this.xfmChild.localRotation = Quaternion.AngleAxis( flipInterpolator.Value, Vector3.up );
    }
}

/*
 * Rotates two assigned axis transforms so the object looks toward the cursor and right-stick
 * input. Each frame the follow and wiggle values are scaled into angles, summed, smoothed by two
 * interpolators (created here if unassigned), and applied as pitch and yaw. Input counts only when
 * allowTracking is on and, if requireFacingControls is set, the facing controls report focus.
 */
using UnityEngine;

public class GnogLookTracking : MonoBehaviour
{
	[SerializeField] float followAngleX = 5, followAngleY = 2.5f;
	[SerializeField] float wiggleAngleX = 75, wiggleAngleY = 20;
	[SerializeField] float lerpx = 0.05f, lerpy = 0.05f;
	
	[SerializeField] Transform vertAxis = null, horizAxis = null;
	[SerializeField] Interpolator interpolatorX = null, interpolatorY = null;

	public bool allowTracking = true;
	[SerializeField] bool requireFacingControls = true;
	GenericFacingControls facingControls;
	

	GnogCursorFollow follow;
	GnogJoystickWiggle wiggle;

	// Use this for initialization
	void Awake()
	{
		facingControls = Gnog.Utility.GetComponentOnSelf<GenericFacingControls>(this, requireFacingControls);
		follow = Gnog.Utility.GetComponentOnSelf<GnogCursorFollow>(this, true);
		wiggle = Gnog.Utility.GetComponentOnSelf<GnogJoystickWiggle>(this, true);

		if (null == interpolatorX)
		{
			interpolatorX = gameObject.AddComponent<Interpolator>();
			interpolatorX.description = gameObject.name + " looking X";
		}

		if (null == interpolatorY)
		{
			interpolatorY = gameObject.AddComponent<Interpolator>();
			interpolatorY.description = gameObject.name + " looking Y";
		}
	}

	// Update is called once per frame
	void Update()
	{
		float fx = 0, vx = 0;
		float fy = 0, vy = 0;

		// When tracking is blocked both targets are 0, so the look eases back to centre at the
		// lerp rates.
		if (allowTracking && (!requireFacingControls || (facingControls && facingControls.IsInFocus)))
		{
			// Example: a follow X of 0.5 with followAngleX 5 contributes 2.5 degrees of yaw.
			fx = follow.X * followAngleX;
			fy = follow.Y * followAngleY;

			vx = wiggle.X * wiggleAngleX;
			vy = wiggle.Y * wiggleAngleY;
		}

		interpolatorX.GoTo(new SmoothingData(fx + vx, lerpx), Smoothing.LowPass);
		interpolatorY.GoTo(new SmoothingData(fy + vy, lerpy), Smoothing.LowPass);

		Vector3 axis = (0 > transform.forward.z) ? Vector3.right : Vector3.left;

		vertAxis.localRotation = Quaternion.AngleAxis(-interpolatorY.Value, axis);
		horizAxis.localRotation = Quaternion.AngleAxis(interpolatorX.Value, Vector3.down);
	}
}

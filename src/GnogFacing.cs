/*
 * Turns two axis transforms so the object looks toward the cursor and right-stick input. It scales
 * values from GnogCursorFollow and GnogJoystickWiggle when present, smooths each sum through an
 * interpolator, and applies pitch to the vertical axis and yaw to the horizontal axis in
 * LateUpdate.
 */
using UnityEngine;

public class GnogFacing : MonoBehaviour {
	[SerializeField] float followAngleX = 10, followAngleY = 5;
	[SerializeField] float wiggleAngleX = 75, wiggleAngleY = 20;
	[SerializeField] float lerpx = 0.1f, lerpy = 0.1f;

	[SerializeField] Transform vertAxis = null, horizAxis = null;
	[SerializeField] Interpolator interpolatorX = null, interpolatorY = null;

	GnogCursorFollow follow;
	GnogJoystickWiggle wiggle;

	Vector3 vRight = Vector3.right, vLeft = Vector3.left, vDown = Vector3.down;

	// Use this for initialization
	void Awake () {
		follow = Gnog.Utility.GetComponentOnSelf<GnogCursorFollow>(this, false);
		wiggle = Gnog.Utility.GetComponentOnSelf<GnogJoystickWiggle>(this, false);

		// When neither axis is assigned, two new objects are inserted above the first child. With
		// a single child the result is this transform, then the vertical axis, then the horizontal
		// axis, then the original child.
		if (null == vertAxis && null == horizAxis)
		{
			GameObject vertObj	= new GameObject("horiz axis");
			vertObj.transform.position = transform.position;
			horizAxis			= vertObj.transform;
			transform.GetChild(0).parent = horizAxis;
			horizAxis.parent	= transform;
			vertObj				= new GameObject("vert axis");
			vertObj.transform.position = transform.position;
			vertAxis			= vertObj.transform;
			transform.GetChild(0).parent = vertAxis;
			vertAxis.parent		= transform;

			
		}
	}

	void LateUpdate () {
			float fx = 0, vx = 0;
			float fy = 0, vy = 0;

			if (follow)
			{
				fx = follow.X * followAngleX;
				fy = follow.Y * followAngleY;
			}

			if (wiggle)
			{
				vx = wiggle.X * wiggleAngleX;
				vy = wiggle.Y * wiggleAngleY;
			}

			interpolatorX.GoTo(new SmoothingData(fx + vx, lerpx), Smoothing.LowPass);
			interpolatorY.GoTo(new SmoothingData(fy + vy, lerpy), Smoothing.LowPass);

			// Choosing right or left by the sign of forward.z mirrors the pitch direction when the
			// object is turned around.
			Quaternion q = Quaternion.AngleAxis(-interpolatorY.Value, ((0 > transform.forward.z) ? vRight : vLeft));
			vertAxis.localRotation = q;
			q = Quaternion.AngleAxis(interpolatorX.Value, vDown);
			horizAxis.localRotation = q;
	}
}

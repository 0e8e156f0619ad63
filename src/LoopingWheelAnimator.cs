/*
 * While the widget is grabbed, turns rotation of the left stick into an accumulated angle and
 * drives the required Interpolator toward a 0..1 value from it. Grab and release messages,
 * registered in Awake, only toggle the spinning flag, and Update calls UpdateSpin on each frame
 * while it is set. UpdateSpin measures the signed angle between this frame's and last frame's
 * stick direction, adds it to totalAngle, wraps it at the limits and maps it so that 0 degrees
 * gives 0.5.
 */
using UnityEngine;

[RequireComponent(typeof(Interpolator))]
public class LoopingWheelAnimator : WidgetControlBase
{
	[SerializeField] float animLerp = 0.1f;
	[SerializeField] float minAngle = -360;
	[SerializeField] float maxAngle = 360;

	bool spinning;
	float totalAngle;
	Vector3 prevDir;	
	void MsgGrabbedWidget(GameObject obj)
	{
		if(obj == widget.colliderObject)
		{
			Grab();
		}
	}
	void Grab()
	{
		spinning = true;
	}

	void MsgReleasedWidget()
	{
		Release();
	}
	void Release()
	{
		spinning = false;
    }
    public override bool ConnectsToIca()
    {
        return false;
    }
    void UpdateSpin()
	{
		Vector3 newDir = new Vector3(InControl.InputManager.ActiveDevice.LeftStickX.Value, InControl.InputManager.ActiveDevice.LeftStickY.Value, 0);

		float angle = Vector3.Angle(newDir, prevDir);
		// Vector3.Angle is unsigned (0..180), so the z sign of the cross product supplies the
		// turning direction.
		if(Vector3.Cross(newDir, prevDir).z < 0)
			angle *= -1;


		// A frame step of 20 degrees or more is dropped rather than added.
		if(20 > Mathf.Abs(angle))
            totalAngle += angle;

        if(totalAngle > maxAngle)
        {
            // Wraps past the limit, e.g. with maxAngle 360 a total of 365 becomes 5.
            totalAngle = totalAngle - maxAngle;
        }
        if (totalAngle < minAngle)
        {
            // Same wrap on the negative side: -365 minus -360 gives -5.
            totalAngle = totalAngle - minAngle;
        }

        float t = 0;

        if (0 < totalAngle)
        {
            // Positive half maps to 0.5..1, e.g. 180 of 360 gives (0.5 + 1) * 0.5 = 0.75.
            t = (totalAngle / maxAngle + 1) * 0.5f;
        }
         else
        {
            // Negative half maps to 0..0.5, e.g. -180 of -360 gives 1 - 0.75 = 0.25, and 0 also
            // lands here at 0.5.
            t = 1 - (totalAngle / minAngle + 1) * 0.5f;
        }

        interpolator.GoTo(new SmoothingData(t, animLerp, 0)
		, Smoothing.LowPass);
		prevDir = newDir;
	}
	void Awake ()
	{
		
		Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtGrabbedWidget);
		Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtReleasedWidget);
	}
	void Start ()
	{
		if(null == widget)
		{ widget = Gnog.Utility.GetComponentOnSelf<Widget>(this); }

		// Setting Value and a target of 0.5 at lerp 1 starts the wheel centred, with no easing in.
		interpolator.Value = 0.5f;
		interpolator.GoTo(new SmoothingData(0.5f, 1, 0)
		, Smoothing.LowPass);



	}

	void Update ()
	{
		if(spinning)
		{
			UpdateSpin();
		}
	}
}

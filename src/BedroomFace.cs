/*
 * Lets the player spin a face's wart with the left stick while the wart is grabbed. The stick
 * angle is accumulated into a turn count that drives wartSwishInterpolator. Grabbing switches from
 * the flourish animation control to the control animation and snaps interpolator to 0. Releasing
 * reverses both and snaps interpolator to 1.
 */
using UnityEngine;
using Gnog;

public class BedroomFace : MonoBehaviour
{
    [SerializeField] GenericFacingControls facingControls;
    [SerializeField] Interpolator interpolator;
    [SerializeField] Collider wartCollider;
    [SerializeField] InterpolatorControlledAnimation flourishAnimControl;
    [SerializeField] InterpolatorControlledAnimation controlAnimControl;
    [SerializeField] Interpolator wartSwishInterpolator;
    [SerializeField] float wartSwishLerp = 0.1f;

    bool grabbed;
    float spinCounter;
    Vector3 prevAngle;

    void MsgGrabbedWidget(GameObject obj)
    {
        if(obj == wartCollider.gameObject)
            Grab();
    }
    void MsgReleasedWidget()
    {
        if(grabbed)
            Release();
    }

    void Grab()
    {
        grabbed = true;

        // Setting Value and a matching target together makes the switch immediate rather than
        // eased.
        interpolator.Value = 0.0f;
        interpolator.GoTo(new SmoothingData(0.0f, 1.0f), Smoothing.LowPass);
        flourishAnimControl.enabled = false;
        controlAnimControl.enabled = true;

        // Resetting the reference to up makes the first stick direction after a grab measure its
        // angle from straight up.
        prevAngle = Vector3.up;
    }
    void Release()
    {
        grabbed = false;

        interpolator.Value = 1.0f;
        interpolator.GoTo(new SmoothingData(1.0f, 1.0f), Smoothing.LowPass);
        flourishAnimControl.enabled = true;
        controlAnimControl.enabled = false;
    }

    void UpdateGrabbed()
    {
        float dX = InControl.InputManager.ActiveDevice.LeftStickX.Value;
        float dY = InControl.InputManager.ActiveDevice.LeftStickY.Value;

        // Stick deflections shorter than 0.75 are ignored, so only a near-full push around the rim
        // adds to the spin.
        if(dX * dX + dY * dY < 0.75f * 0.75f)
            return;

        Vector3 v2 = dX * Vector3.right + dY * Vector3.up;
        // Vector3.Angle is unsigned, from 0 to 180. The sign comes from the cross product's z.
        // Moving from up to right gives 90 degrees and cross(right, up).z = 1, which adds +0.25
        // turns to spinCounter.
        float angleSigned = Vector3.Angle(v2, prevAngle);
        if(Vector3.Cross(v2, prevAngle).z < 0.0f)
            angleSigned = -angleSigned;

        spinCounter += angleSigned / 360.0f;

        wartSwishInterpolator.GoTo(new SmoothingData(spinCounter, wartSwishLerp), Smoothing.LowPass);

        // Each frame's angle is measured from the previous direction, so the rotation adds up
        // across frames.
        prevAngle = v2;
    }

    public bool IsGrabbed()
    {
        return grabbed;
    }

    void Awake()
    {
        // The wart cannot be grabbed until something else enables this collider.
        wartCollider.enabled = false;
    }

    void Start()
    {
        if(null == facingControls)
            facingControls = FindObjectOfType(typeof(GenericFacingControls)) as GenericFacingControls;
    }

    void Update()
    {
        if(grabbed)
            UpdateGrabbed();
    }
}

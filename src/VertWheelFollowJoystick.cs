/*
 * While grabbed, turns the stick into a rotation about upVector, measured from startVector. Every
 * frame, xfmRot is turned toward that rotation. The stick is mapped through the xMotor and yMotor
 * axes, which default in Start to right and up when left at zero. It does not use the base class
 * animation link.
 */
using UnityEngine;
using InControl;

public class VertWheelFollowJoystick : WidgetControlBase
{
    public Transform xfmRot;

    private bool spinning;
    private Vector3 prevDir;
    private Quaternion destRotation;

    [SerializeField]
    private float animLerp = 0.1f;

    public Vector3 xMotor = Vector3.zero;
    public Vector3 yMotor = Vector3.zero;
    public Vector3 upVector = Vector3.zero;
    public Vector3 startVector = Vector3.zero;

    private void MsgGrabbedWidget(GameObject obj)
    {
        if (obj == widget.colliderObject) Grab();
    }

    private void MsgReleasedWidget()
    {
        // Any release message clears spinning, whichever widget was grabbed.
        Release();
    }

    public override bool ConnectsToIca()
    {
        return false;
    }

    private void Grab()
    {
        spinning = true;
    }

    private void Release()
    {
        spinning = false;
    }

    private void UpdateSpin()
    {
        float x = InputManager.ActiveDevice.LeftStickX.Value;
        float y = InputManager.ActiveDevice.LeftStickY.Value;

        // The stick is projected onto the motor axes. With the defaults, (x, y) maps to (x, y, 0).
        Vector3 flatStick = x * xMotor + y * yMotor;

        // Vector3.Angle is unsigned (0 to 180 degrees), so stick positions mirrored about
        // startVector give the same rotation.
        destRotation = Quaternion.AngleAxis(Vector3.Angle(flatStick, startVector), upVector);
    }

    private void Awake()
    {
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtGrabbedWidget);
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtReleasedWidget);
    }

    private void Start()
    {
        // Overwrites any widget assigned in the inspector.
        widget = Gnog.Utility.GetComponentOnSelf<Widget>(this);

        if (null == xfmRot) xfmRot = this.transform;
        // The target starts at the current rotation, so nothing moves before the first grab.
        destRotation = xfmRot.localRotation;

        // assign default if no motor assigned.
        if (Vector3.zero == xMotor) xMotor = Vector3.right;
        if (Vector3.zero == yMotor) yMotor = Vector3.up;
        if (Vector3.zero == upVector) upVector = Vector3.up;
    }

    void Update()
    {
        if (spinning) UpdateSpin();

        // A step limit of 360 degrees reaches any target in one call. This also runs after
        // release, holding the last target.
        xfmRot.localRotation = Quaternion.RotateTowards(xfmRot.localRotation, destRotation, 360);
    }
}

// Stand-in for Oculus Utilities' OVRInput (a stand-in, not the library). No headset or Touch controller is
// present: a test plays the hands. Buttons read as up unless held with SetButton (their press and release last one
// frame); touches, the raw trigger and stick axes and the controller poses read what SetTouch, SetAxis and
// SetControllerPose last gave (else false, zero and the origin). The virtual axes read a Touch pair's raw ones:
// Primary is the left controller, Secondary the right (a Touch has no touchpad).
using System.Collections.Generic;
using UnityEngine;

public static class OVRInput
{
    static readonly HashSet<Button> held = new HashSet<Button>();
    static HashSet<Button> now = new HashSet<Button>(), prev = new HashSet<Button>();
    static readonly HashSet<RawTouch> touched = new HashSet<RawTouch>();
    static readonly Dictionary<RawAxis1D, float> axes1D = new Dictionary<RawAxis1D, float>();
    static readonly Dictionary<RawAxis2D, Vector2> axes2D = new Dictionary<RawAxis2D, Vector2>();
    static readonly Dictionary<Controller, KeyValuePair<Vector3, Quaternion>> poses = new Dictionary<Controller, KeyValuePair<Vector3, Quaternion>>();

    // Indexed by Axis1D: the Touch pair's raw trigger behind each virtual one.
    static readonly RawAxis1D[] touchAxis1D =
    {
        RawAxis1D.LIndexTrigger, RawAxis1D.LHandTrigger, RawAxis1D.RIndexTrigger, RawAxis1D.RHandTrigger
    };

    static OVRInput()
    {
        EngineLoop.FrameStarted += () =>
        {
            prev = now;
            now = new HashSet<Button>(held);
        };
        EngineLoop.Resetting += () =>
        {
            held.Clear();
            now.Clear();
            prev.Clear();
            touched.Clear();
            axes1D.Clear();
            axes2D.Clear();
            poses.Clear();
        };
    }

    /// <summary>Stand-in only: holds a controller button down, from the next frame.</summary>
    public static void SetButton(Button button, bool down)
    {
        if (down) held.Add(button);
        else held.Remove(button);
    }

    /// <summary>Stand-in only: a finger rests on that capacitive sensor, or leaves it.</summary>
    public static void SetTouch(RawTouch touch, bool touching)
    {
        if (touching) touched.Add(touch);
        else touched.Remove(touch);
    }

    /// <summary>Stand-in only: how far a trigger is pulled (0 to 1).</summary>
    public static void SetAxis(RawAxis1D axis, float value)
    {
        axes1D[axis] = value;
    }

    /// <summary>Stand-in only: where a thumbstick is pushed (-1 to 1 on each axis).</summary>
    public static void SetAxis(RawAxis2D axis, Vector2 value)
    {
        axes2D[axis] = value;
    }

    /// <summary>Stand-in only: a person moves the controller to that local pose.</summary>
    public static void SetControllerPose(Controller controller, Vector3 position, Quaternion rotation)
    {
        poses[controller] = new KeyValuePair<Vector3, Quaternion>(position, rotation);
    }

    public enum Controller
    {
        Active,
        LTouch,
        RTouch
    }

    public enum Button
    {
        One,
        Two,
        Three,
        Four,
        Start,
        PrimaryIndexTrigger,
        PrimaryHandTrigger,
        SecondaryIndexTrigger,
        SecondaryHandTrigger,
        PrimaryTouchpad,
        DpadLeft,
        DpadRight
    }

    public enum RawButton
    {
        A,
        B,
        X,
        Y
    }

    public enum RawTouch
    {
        Any,
        A,
        B,
        X,
        Y,
        LIndexTrigger,
        LThumbRest,
        LThumbstick,
        LTouchpad,
        RIndexTrigger,
        RThumbRest,
        RThumbstick,
        RTouchpad
    }

    public enum Axis1D
    {
        PrimaryIndexTrigger,
        PrimaryHandTrigger,
        SecondaryIndexTrigger,
        SecondaryHandTrigger
    }

    public enum RawAxis1D
    {
        None,
        LIndexTrigger,
        LHandTrigger,
        RIndexTrigger,
        RHandTrigger
    }

    public enum Axis2D
    {
        PrimaryThumbstick,
        SecondaryThumbstick,
        PrimaryTouchpad
    }

    public enum RawAxis2D
    {
        LThumbstick,
        RThumbstick
    }

    public static bool Get(Button virtualMask, Controller controllerMask = Controller.Active)
    {
        return now.Contains(virtualMask);
    }

    public static bool Get(RawTouch rawMask, Controller controllerMask = Controller.Active)
    {
        return RawTouch.Any == rawMask ? touched.Count > 0 : touched.Contains(rawMask);
    }

    public static float Get(Axis1D virtualMask, Controller controllerMask = Controller.Active)
    {
        return Get(touchAxis1D[(int)virtualMask], controllerMask);
    }

    public static float Get(RawAxis1D rawMask, Controller controllerMask = Controller.Active)
    {
        float value;
        return axes1D.TryGetValue(rawMask, out value) ? value : 0f;
    }

    public static Vector2 Get(Axis2D virtualMask, Controller controllerMask = Controller.Active)
    {
        switch (virtualMask)
        {
            case Axis2D.PrimaryThumbstick:
                return Get(RawAxis2D.LThumbstick, controllerMask);
            case Axis2D.SecondaryThumbstick:
                return Get(RawAxis2D.RThumbstick, controllerMask);
            default:
                return Vector2.zero;
        }
    }

    public static Vector2 Get(RawAxis2D rawMask, Controller controllerMask = Controller.Active)
    {
        Vector2 value;
        return axes2D.TryGetValue(rawMask, out value) ? value : Vector2.zero;
    }

    public static bool GetDown(Button virtualMask, Controller controllerMask = Controller.Active)
    {
        return now.Contains(virtualMask) && !prev.Contains(virtualMask);
    }

    public static bool GetDown(RawButton rawMask, Controller controllerMask = Controller.Active)
    {
        return false;
    }

    public static bool GetUp(Button virtualMask, Controller controllerMask = Controller.Active)
    {
        return !now.Contains(virtualMask) && prev.Contains(virtualMask);
    }

    public static Vector3 GetLocalControllerPosition(Controller controllerType)
    {
        KeyValuePair<Vector3, Quaternion> pose;
        return poses.TryGetValue(controllerType, out pose) ? pose.Key : Vector3.zero;
    }

    public static Quaternion GetLocalControllerRotation(Controller controllerType)
    {
        KeyValuePair<Vector3, Quaternion> pose;
        return poses.TryGetValue(controllerType, out pose) ? pose.Value : Quaternion.identity;
    }

    public static void SetControllerVibration(float frequency, float amplitude, Controller controllerMask = Controller.Active)
    {
    }

    public static void Update()
    {
    }

    public static void FixedUpdate()
    {
    }
}

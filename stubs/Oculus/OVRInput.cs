// Stand-in for Oculus Utilities' OVRInput (a stand-in, not the library). No headset or Touch controller is
// present, so every button reads as up (unless a test holds one with SetButton; its press and release last one
// frame), every axis as zero and every controller pose as the origin.
using System.Collections.Generic;
using UnityEngine;

public static class OVRInput
{
    static readonly HashSet<Button> held = new HashSet<Button>();
    static HashSet<Button> now = new HashSet<Button>(), prev = new HashSet<Button>();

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
        };
    }

    /// <summary>Stand-in only: holds a controller button down, from the next frame.</summary>
    public static void SetButton(Button button, bool down)
    {
        if (down) held.Add(button);
        else held.Remove(button);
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
        return false;
    }

    public static float Get(Axis1D virtualMask, Controller controllerMask = Controller.Active)
    {
        return 0f;
    }

    public static float Get(RawAxis1D rawMask, Controller controllerMask = Controller.Active)
    {
        return 0f;
    }

    public static Vector2 Get(Axis2D virtualMask, Controller controllerMask = Controller.Active)
    {
        return Vector2.zero;
    }

    public static Vector2 Get(RawAxis2D rawMask, Controller controllerMask = Controller.Active)
    {
        return Vector2.zero;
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
        return Vector3.zero;
    }

    public static Quaternion GetLocalControllerRotation(Controller controllerType)
    {
        return Quaternion.identity;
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

// Stand-in for Oculus Utilities' OVRManager, OVRDisplay and OVRTrackedRemote (a stand-in, not the library).
// A live manager raises HMDMounted/HMDUnmounted each time the wearer's presence (XRDevice.userPresence) changes
// while the Oculus device is loaded; a remote is inactive unless a test sets isActive.
using System;
using UnityEngine;
using UnityEngine.XR;

public class OVRManager : MonoBehaviour
{
    private static OVRDisplay theDisplay = new OVRDisplay();

    private bool wasUserPresent;

    public static event Action HMDMounted;
    public static event Action HMDUnmounted;

    // EngineLoop.Reset drops the handlers left by a previous run's objects.
    static OVRManager()
    {
        EngineLoop.Resetting += () =>
        {
            theDisplay = new OVRDisplay();
            HMDMounted = null;
            HMDUnmounted = null;
        };
    }

    public static OVRDisplay display
    {
        get { return theDisplay; }
    }

    private static bool IsUserPresent
    {
        get { return XRDevice.userPresence == UserPresenceState.Present; }
    }

    private void Awake()
    {
        wasUserPresent = IsUserPresent;
    }

    private void Update()
    {
        if ("Oculus" != XRSettings.loadedDeviceName || IsUserPresent == wasUserPresent)
        {
            return;
        }
        wasUserPresent = IsUserPresent;
        Action raised = wasUserPresent ? HMDMounted : HMDUnmounted;
        if (null != raised)
        {
            raised();
        }
    }

    public static void PlatformUIConfirmQuit()
    {
    }
}

public class OVRDisplay
{
    public event Action RecenteredPose;

    /// <summary>
    /// Nothing is tracked, so recentring only reports that it happened.
    /// </summary>
    public void RecenterPose()
    {
        if (null != RecenteredPose)
        {
            RecenteredPose();
        }
    }
}

public class OVRTrackedRemote : MonoBehaviour
{
    public OVRInput.Controller m_controller;

    // False with no remote connected; a test may set it.
    public bool isActive;
}

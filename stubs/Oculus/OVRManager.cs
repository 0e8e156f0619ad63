// Stand-in for Oculus Utilities' OVRManager, OVRDisplay and OVRTrackedRemote (a stand-in, not the library).
// No headset is present: the mount events are never raised by the stand-in, and a remote is inactive unless a
// test sets isActive.
using System;
using UnityEngine;

public class OVRManager : MonoBehaviour
{
    private static OVRDisplay theDisplay = new OVRDisplay();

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

// Stand-in for SteamVR (SteamVR_Render, SteamVR_Controller, SteamVR_TrackedObject) and Valve.VR (OpenVR, CVRSystem
// and the enums the game names); a stand-in, not the library. There is no OpenVR runtime: OpenVR.System is null
// until a test's headset has the OpenVR device loaded. The headset's proximity sensor reads as pressed while the
// OpenVR device is loaded and someone wears it (XRDevice.userPresence); no other button is ever pressed.
using UnityEngine;

public class SteamVR_Render : MonoBehaviour
{
    public Valve.VR.ETrackingUniverseOrigin trackingSpace;

    // The live renderer in the scene, or null when there is none.
    public static SteamVR_Render instance
    {
        get { return Object.FindObjectOfType<SteamVR_Render>(); }
    }
}

public class SteamVR_Controller
{
    public class Device
    {
        readonly int index;

        public Device(int i)
        {
            index = i;
        }

        public bool GetPress(Valve.VR.EVRButtonId buttonId)
        {
            return Valve.VR.EVRButtonId.k_EButton_ProximitySensor == buttonId &&
                (int)SteamVR_TrackedObject.EIndex.Hmd == index &&
                "OpenVR" == UnityEngine.XR.XRSettings.loadedDeviceName &&
                UnityEngine.XR.UserPresenceState.Present == UnityEngine.XR.XRDevice.userPresence;
        }
    }

    public static Device Input(int deviceIndex)
    {
        return new Device(deviceIndex);
    }
}

public class SteamVR_TrackedObject : MonoBehaviour
{
    public enum EIndex
    {
        Hmd
    }
}

namespace Valve.VR
{
    public enum ETrackingUniverseOrigin
    {
        TrackingUniverseSeated
    }

    public enum EVRButtonId
    {
        k_EButton_ProximitySensor
    }

    public class CVRSystem
    {
        public void ResetSeatedZeroPose()
        {
        }
    }

    public class OpenVR
    {
        static readonly CVRSystem system = new CVRSystem();

        // The runtime's system, once the OpenVR device is loaded (a headset present); null otherwise.
        public static CVRSystem System
        {
            get { return "OpenVR" == UnityEngine.XR.XRSettings.loadedDeviceName ? system : null; }
        }
    }
}

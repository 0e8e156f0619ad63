// Stand-in for UnityEngine.XR: no headset is present. XRSettings keeps what is set; loading a device succeeds
// only for a supported device while XRDevice.isPresent (both settable by a test, both empty/false by default),
// and XR turns on only with a device loaded. Tracking answers the origin unless a test puts a hand at a pose.
// Everything returns to "no headset" on EngineLoop.Reset.
namespace UnityEngine.XR
{
    public enum XRNode { LeftHand = 4, RightHand = 5 }

    public enum TrackingSpaceType { Stationary = 0, RoomScale = 1 }

    public enum UserPresenceState { NotPresent = 0, Present = 1 }

    public static class XRSettings
    {
        static XRSettings()
        {
            EngineLoop.Resetting += () =>
            {
                enabled = false;
                loadedDeviceName = "";
                supportedDevices = new string[0];
            };
        }

        static bool s_Enabled;

        /// <summary>XR turns on only while a device is loaded; with none, enabling has no effect.</summary>
        public static bool enabled
        {
            get { return s_Enabled; }
            set { s_Enabled = value && "" != loadedDeviceName; }
        }

        public static string loadedDeviceName { get; private set; } = "";

        /// <summary>Empty: the build has no VR SDK that finds hardware here. A test may set the list.</summary>
        public static string[] supportedDevices { get; set; } = new string[0];

        public static void LoadDeviceByName(string deviceName)
        {
            if (XRDevice.isPresent && System.Array.IndexOf(supportedDevices, deviceName) >= 0) loadedDeviceName = deviceName;
        }
    }

    public static class XRDevice
    {
        static XRDevice()
        {
            EngineLoop.Resetting += () =>
            {
                isPresent = false;
                model = "";
                userPresence = UserPresenceState.NotPresent;
            };
        }

        /// <summary>False: no headset. Settable by a test.</summary>
        public static bool isPresent { get; set; }

        /// <summary>The headset's model name; empty with no headset. Settable by a test.</summary>
        public static string model { get; set; } = "";

        /// <summary>Settable by a test.</summary>
        public static UserPresenceState userPresence { get; set; }

        public static bool SetTrackingSpaceType(TrackingSpaceType type)
        {
            return isPresent;
        }
    }

    public static class InputTracking
    {
        static readonly System.Collections.Generic.Dictionary<XRNode, (Vector3 position, Quaternion rotation)> poses =
            new System.Collections.Generic.Dictionary<XRNode, (Vector3 position, Quaternion rotation)>();

        static InputTracking() { EngineLoop.Resetting += () => poses.Clear(); }

        /// <summary>Stand-in only: a test moves a tracked hand (a person moving the controller).</summary>
        public static void SetLocalPose(XRNode node, Vector3 position, Quaternion rotation) { poses[node] = (position, rotation); }

        /// <summary>The poses here are set by a test and have no origin to re-centre.</summary>
        public static void Recenter() { }

        public static Vector3 GetLocalPosition(XRNode node) { return poses.TryGetValue(node, out var pose) ? pose.position : Vector3.zero; }

        public static Quaternion GetLocalRotation(XRNode node) { return poses.TryGetValue(node, out var pose) ? pose.rotation : Quaternion.identity; }
    }
}

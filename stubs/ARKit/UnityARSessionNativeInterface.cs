// Stand-in for the Unity ARKit plugin's session types in UnityEngine.XR.iOS (a stand-in, not the plugin):
// UnityARSessionNativeInterface, the anchor event delegates, ARKitWorldTrackingSessionConfiguration and the option
// enums. There is no AR device: world tracking reports unsupported unless a test switches it on, the session
// tracks nothing, and anchors arrive only when a test raises them.
using System;

namespace UnityEngine.XR.iOS
{
    public delegate void ARAnchorAdded(ARPlaneAnchor anchorData);
    public delegate void ARAnchorUpdated(ARPlaneAnchor anchorData);
    public delegate void ARAnchorRemoved(ARPlaneAnchor anchorData);

    public enum UnityARPlaneDetection
    {
        Horizontal = 1
    }

    public enum UnityARAlignment
    {
        UnityARAlignmentGravity
    }

    [Flags]
    public enum UnityARSessionRunOption
    {
        ARSessionRunOptionResetTracking = 1,
        ARSessionRunOptionRemoveExistingAnchors = 2
    }

    public struct ARKitWorldTrackingSessionConfiguration
    {
        /// <summary>
        /// Stand-in only: what IsSupported answers; false (no AR device) unless a test sets it.
        /// </summary>
        public static bool SimulateSupported;

        static ARKitWorldTrackingSessionConfiguration()
        {
            EngineLoop.Resetting += () => SimulateSupported = false;
        }

        public UnityARPlaneDetection planeDetection;
        public UnityARAlignment alignment;
        public bool getPointCloudData;
        public bool enableLightEstimation;

        public bool IsSupported
        {
            get { return SimulateSupported; }
        }
    }

    public class UnityARSessionNativeInterface
    {
        private static UnityARSessionNativeInterface session;

        public static event ARAnchorAdded ARAnchorAddedEvent;
        public static event ARAnchorUpdated ARAnchorUpdatedEvent;
        public static event ARAnchorRemoved ARAnchorRemovedEvent;

        static UnityARSessionNativeInterface()
        {
            // EngineLoop.Reset ends the session and drops handlers left by destroyed objects.
            EngineLoop.Resetting += () =>
            {
                session = null;
                ARAnchorAddedEvent = null;
                ARAnchorUpdatedEvent = null;
                ARAnchorRemovedEvent = null;
            };
        }

        /// <summary>
        /// Stand-in only: true once RunWithConfigAndOptions has run.
        /// </summary>
        public bool IsRunning { get; private set; }

        /// <summary>
        /// Stand-in only: what GetCameraPose and GetCameraProjection return; identity until a test sets them.
        /// </summary>
        public Matrix4x4 CameraPose { get; set; } = Matrix4x4.identity;
        public Matrix4x4 CameraProjection { get; set; } = Matrix4x4.identity;

        public static UnityARSessionNativeInterface GetARSessionNativeInterface()
        {
            if (null == session)
            {
                session = new UnityARSessionNativeInterface();
            }
            return session;
        }

        public void RunWithConfigAndOptions(ARKitWorldTrackingSessionConfiguration config, UnityARSessionRunOption runOptions)
        {
            IsRunning = true;
        }

        public Matrix4x4 GetCameraPose()
        {
            return CameraPose;
        }

        public Matrix4x4 GetCameraProjection()
        {
            return CameraProjection;
        }

        /// <summary>
        /// Stand-in only: raise the anchor events as the device would on detecting, refining or losing a plane.
        /// </summary>
        public static void SimulateAnchorAdded(ARPlaneAnchor anchor)
        {
            if (null != ARAnchorAddedEvent)
            {
                ARAnchorAddedEvent(anchor);
            }
        }

        public static void SimulateAnchorUpdated(ARPlaneAnchor anchor)
        {
            if (null != ARAnchorUpdatedEvent)
            {
                ARAnchorUpdatedEvent(anchor);
            }
        }

        public static void SimulateAnchorRemoved(ARPlaneAnchor anchor)
        {
            if (null != ARAnchorRemovedEvent)
            {
                ARAnchorRemovedEvent(anchor);
            }
        }
    }
}

/*
 * Detects at startup of a standalone build whether the command line asks for VR, loads an Oculus
 * or OpenVR XR device, and sorts the running VR service and headset model into a library and HMD
 * type. From the headset's mount state and the manager's allowDismountVr flag it decides whether
 * VR stays enabled, then starts the matching SDK setup coroutine. After a cursor-spawned message
 * it polls the joystick name list to spawn or remove a wand object per hand. Every frame it also
 * watches the command button for a long press that resets the view. When the build is not
 * standalone, no VR is requested, or detection fails, the component destroys itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.XR;
using System.Collections;
using System.Collections.Generic;

public class VrManagerStandalone : MonoBehaviour
{
    [SerializeField] private bool doWandControllers;
    /// <summary>
    /// Seconds between joystick-list scans in DoPollControllers; the same wait is used while
    /// controls are disabled.
    /// </summary>
    [SerializeField] private float controllerPollInterval = 0.50f;
    /// <summary>
    /// Filled in Start from this same GameObject; its allowDismountVr flag decides whether VR stays
    /// on when no headset is worn.
    /// </summary>
    private GnogVrManager vrManager;
    /// <summary>
    /// Looked up on the first reset-button press; its maxPressTime sets how long the button must be
    /// held before the view resets.
    /// </summary>
    private PauseMenuBase pauseBase;
    /// <summary>
    /// Looked up lazily in DoResetView, separately from vrManager, and used only for BlinkReset.
    /// </summary>
    private GnogVrManager vrBase;

    /// <summary>
    /// True from a command-button press until its release or the reset it triggers; startTime holds
    /// the time of that press.
    /// </summary>
    private bool waitingToCheck;
    private float startTime;
    private bool cursorSpawned;
    private bool controlsDisabled;
    /// <summary>
    /// Handle to the running DoPollControllers loop, kept so a new cursor spawn restarts the loop
    /// instead of adding a second one.
    /// </summary>
    private Coroutine controllerPoller;
    /// <summary>
    /// Current wand instances; null means that hand has no wand, and this is what the poller checks
    /// before spawning.
    /// </summary>
    private GameObject objWandRt;
    private GameObject objWandLt;

    /// <summary>
    /// Set only in Start from GetMountedStatus and not updated anywhere else in this class.
    /// </summary>
    private bool m_mounted = false;
    /// <summary>
    /// Stays OpenVr unless CheckWornHmdModel classifies the model string as Oculus.
    /// </summary>
    private StandaloneHmdType m_hmdType = StandaloneHmdType.OpenVr;
    /// <summary>
    /// Set when the headset model matched no known family and OpenVR was assumed.
    /// </summary>
    private bool m_possiblyWmr = false;
    /// <summary>
    /// Chosen by CheckRunningVrService and used at the end of Start to pick the setup coroutine.
    /// </summary>
    private StandaloneVrLibrary m_vrLibrary;

    public bool Mounted
    {
        get
        {
            return this.m_mounted;
        }
        private set
        {
            this.m_mounted = value;
        }
    }
    public StandaloneHmdType HmdType
    {
        get { return this.m_hmdType; }
        private set
        {
            this.m_hmdType = value;
        }
    }
    public bool PossiblyWMR
    {
        get { return this.m_possiblyWmr; }
        private set
        {
            this.m_possiblyWmr = value;
        }
    }
    public StandaloneVrLibrary VrLibrary
    {
        get { return this.m_vrLibrary; }
        private set
        {
            this.m_vrLibrary = value;
        }
    }

    /// <summary>
    /// Registered in Awake so the level-activated event has a receiver; the handler itself does
    /// nothing.
    /// </summary>
    private void MsgGnogLevelActivated(string levelName)
    {
    }

    /// <summary>
    /// Each new cursor stops any previous poller before starting a new one, so only one polling
    /// loop runs.
    /// </summary>
    private void MsgCursorSpawned()
    {
        this.cursorSpawned = true;
        if (null != this.controllerPoller)
        {
            this.StopCoroutine(this.controllerPoller);
        }
        this.controllerPoller = StartCoroutine(this.DoPollControllers());
    }

    /// <summary>
    /// The recentre argument is ignored; only the flag that makes DoPollControllers skip its scans
    /// changes.
    /// </summary>
    private void MsgControlsDisabled(bool recentre)
    {
        this.controlsDisabled = true;
    }

    private void MsgControlsEnabled()
    {
        this.controlsDisabled = false;
    }

    /// <summary>
    /// Stops the poller and removes both wands, so no wand remains without a cursor.
    /// </summary>
    private void MsgCursorDestroyed()
    {
        this.cursorSpawned = false;
        this.StopCoroutine(this.controllerPoller);
        GameObject.Destroy(this.objWandLt);
        GameObject.Destroy(this.objWandRt);
    }

    /// <summary>
    /// Hooked to the Oculus unmount event in DoOculusSetup; freezes game time while the headset is
    /// off, and CallbackMountHmd restores normal speed.
    /// </summary>
    private void CallbackDismountHmd()
    {
        Time.timeScale = 0f;
    }
    private void CallbackMountHmd()
    {
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Started from Start for the Oculus library. It creates the OVR manager and waits one frame
    /// before touching OVRManager.display, then recentres and subscribes to mount changes.
    /// </summary>
    IEnumerator DoOculusSetup()
    {
        // Grab the GnogVrManager and use it to instantiate prefabs.
        GnogVrManager vrManager = FindObjectOfType<GnogVrManager>();
        vrManager.InstantiateOvrManager();
        yield return null;

        // Set up our Rift HMD recenter function.
        if (null != OVRManager.display)
        {
            // The handler is attached before the recenter request, so this first recenter is also
            // logged.
            OVRManager.display.RecenteredPose += OculusRecentered;
            OVRManager.display.RecenterPose();
        }
        // Watch the HMD mount status to adjust time scale.
        OVRManager.HMDMounted += CallbackMountHmd;
        OVRManager.HMDUnmounted += CallbackDismountHmd;
    }

    /// <summary>
    /// Entitlement result handler: an error result quits the application, and a success only logs.
    /// </summary>
    void CallbackOculusGetEntitlement(Oculus.Platform.Message msg)
    {
        if (msg.IsError)
        {
            Debug.LogError("[Oculus] You are NOT entitled to use this app.");
            Application.Quit();
        }
        else
        {
            Debug.Log("[Oculus] You are entitled to use this app.");
        }
    }

    void OculusRecentered()
    {
        Debug.Log("[Oculus] Recenter.");
    }

    /// <summary>
    /// Waits one frame, then switches to seated tracking and makes the current head pose the seated
    /// origin.
    /// </summary>
    IEnumerator DoOpenVrSetup()
    {
        yield return null;
        SteamVR_Render.instance.trackingSpace = Valve.VR.ETrackingUniverseOrigin.TrackingUniverseSeated;
        Valve.VR.OpenVR.System.ResetSeatedZeroPose();
    }

    /// <summary>
    /// Oculus reads user presence through Unity's XRDevice, while OpenVR treats a pressed headset
    /// proximity sensor as worn; any other HMD type counts as not mounted.
    /// </summary>
    private bool GetMountedStatus()
    {
        bool rc = false;
        switch (this.HmdType)
        {
            case StandaloneHmdType.Oculus:
                rc = XRDevice.userPresence == UserPresenceState.Present;
                break;

            case StandaloneHmdType.OpenVr:
                rc = SteamVR_Controller.Input((int)SteamVR_TrackedObject.EIndex.Hmd).GetPress(Valve.VR.EVRButtonId.k_EButton_ProximitySensor);
                break;

            default:
                rc = false;
                break;
        }
        return rc;
    }

    /// <summary>
    /// Uses case-insensitive substring matching, and oculus or rift is checked before openvr, so
    /// "OpenVR (Oculus)" selects Oculus. Any other name returns false and leaves VrLibrary
    /// unchanged.
    /// </summary>
    private bool CheckRunningVrService(string serviceName)
    {
        bool rc = false;
        string serviceNameLower = serviceName.ToLower();
        if (serviceNameLower.Contains("oculus") || serviceNameLower.Contains("rift"))
        {
            Debug.Log("[GNOG] VR manager running Oculus service.");
            this.VrLibrary = StandaloneVrLibrary.Oculus;
            rc = true;
        }
        else if (serviceNameLower.Contains("openvr"))
        {
            Debug.Log("[GNOG] VR manager running OpenVR service.");
            this.VrLibrary = StandaloneVrLibrary.OpenVr;
            rc = true;
        }
        return rc;
    }

    /// <summary>
    /// Uses the same substring rules as the service check, with vive mapping to OpenVr. Any
    /// non-empty unmatched model also maps to OpenVr and sets PossiblyWMR, so only an empty name
    /// returns false.
    /// </summary>
    private bool CheckWornHmdModel(string modelName)
    {
        bool rc = false;
        string modelNameLower = modelName.ToLower();
        if (modelNameLower.Contains("oculus") || modelNameLower.Contains("rift"))
        {
            Debug.Log("[GNOG] VR manager connected to Oculus HMD.");
            this.HmdType = StandaloneHmdType.Oculus;
            rc = true;
        }
        else if (modelNameLower.Contains("vive"))
        {
            Debug.Log("[GNOG] VR manager connected to OpenVR HMD.");
            this.HmdType = StandaloneHmdType.OpenVr;
            rc = true;
        }

        // HACK: If we did not match the HMD, we may be connected to
        // a Windows Mixed Reality device. If we aren't running Oculus,
        // that means we are probably running WMR with SteamVR.
        else if (string.Empty != modelNameLower)
        {
            Debug.Log("[GNOG] VR manager connected to unknown HMD (" + modelName + "), attempting OpenVR setup.");
            this.HmdType = StandaloneHmdType.OpenVr;
            this.PossiblyWMR = true;
            rc = true;
        }
        return rc;
    }

    /// <summary>
    /// Needs a GnogVrManager on this same object to supply the wand prefab. The wand is created at
    /// (0,0,-1000), given its hand, and stored in the matching slot, which stops the poller from
    /// spawning another.
    /// </summary>
    private void SpawnWandPrefab(VrHand hand)
    {
        GnogVrManager manager = this.GetComponent<GnogVrManager>();
        if (manager)
        {
            if (StandaloneHmdType.Oculus == this.HmdType || StandaloneHmdType.OpenVr == this.HmdType)
            {
                GameObject wand = Object.Instantiate(manager.pfbVrWand, Vector3.back * 1000, Quaternion.identity);
                wand.GetComponent<TactileVrControls>().SetHand(hand);
                if (hand == VrHand.Left)
                {
                    this.objWandLt = wand;
                }
                else
                {
                    this.objWandRt = wand;
                }
            }
        }
    }

    /// <summary>
    /// Records when the press began; pauseBase is found here so PollVrResetButton can read its hold
    /// threshold.
    /// </summary>
    private void PressResetButton()
    {
        if (null == this.pauseBase)
        {
            this.pauseBase = (PauseMenuBase)GameObject.FindObjectOfType(typeof(PauseMenuBase));
        }
        this.startTime = Time.time;
        this.waitingToCheck = true;
    }

    private void ReleaseResetButton()
    {
        this.waitingToCheck = false;
    }

    /// <summary>
    /// Clears waitingToCheck first, so a button that is still held triggers only one reset rather
    /// than one per frame.
    /// </summary>
    private void DoResetView()
    {
        this.waitingToCheck = false;
        if (null == this.vrBase)
        {
            this.vrBase = (GnogVrManager)GameObject.FindObjectOfType(typeof(GnogVrManager));
        }
        this.vrBase.BlinkReset();
    }

    /// <summary>
    /// Runs every frame from Update. With maxPressTime 2, a press at time 10 held past 12 calls
    /// DoResetView once; a release at 11 cancels it.
    /// </summary>
    private void PollVrResetButton()
    {
        if (InControl.InputManager.ActiveDevice.CommandWasPressed)
        {
            this.PressResetButton();
        }
        if (InControl.InputManager.ActiveDevice.CommandWasReleased)
        {
            this.ReleaseResetButton();
        }
        if (this.waitingToCheck && (Time.time - this.startTime > this.pauseBase.maxPressTime))
        {
            this.DoResetView();
        }
    }

    /// <summary>
    /// At each interval it rescans the joystick names. A name counts when it contains this
    /// platform's label and not the other one, and "Left" or "Right" in it marks that hand present.
    /// A present hand without a wand gets one, and an absent hand loses its wand. While controls
    /// are disabled the scan is skipped and existing wands are left as they are.
    /// </summary>
    private IEnumerator DoPollControllers()
    {
        // HACK: Yes we abuse the string names of joysticks and their being in the array.

        string strPlatform = (StandaloneHmdType.OpenVr == this.HmdType) ? "OpenVR" : "Oculus";
        string strOtherPlatform = (StandaloneHmdType.OpenVr == this.HmdType) ? "Oculus" : "OpenVR";

        bool needRt = true;
        bool needLt = true;
        bool rtDetected = false;
        bool ltDetected = false;

        while (true)
        {
            // The flags are cleared on every pass, so a controller missing from this scan has its
            // wand removed.
            ltDetected = rtDetected = false;
            if (this.controlsDisabled)
            {
                yield return new WaitForSeconds(this.controllerPollInterval);
                continue;
            }
            string[] stickNames = Input.GetJoystickNames();
            foreach (string nm in stickNames)
            {
                // Under OpenVr, "OpenVR Controller - Left" marks the left hand, but a name that
                // also contains "Oculus" is ignored.
                if (nm.Contains(strPlatform) && (false == nm.Contains(strOtherPlatform)))
                {
                    if (nm.Contains("Left"))
                    {
                        ltDetected = true;
                    }
                    if (nm.Contains("Right"))
                    {
                        rtDetected = true;
                    }
                }
            }
            if (needRt)
            {
                if (rtDetected)
                {
                    if (null == this.objWandRt)
                    {
                        this.SpawnWandPrefab(VrHand.Right);
                    }
                }
                else
                {
                    GameObject.Destroy(this.objWandRt);
                }
            }
            else
            {
                GameObject.Destroy(this.objWandRt);
            }

            if (needLt)
            {
                if (ltDetected)
                {
                    if (null == this.objWandLt)
                    {
                        this.SpawnWandPrefab(VrHand.Left);
                    }
                }
                else
                {
                    GameObject.Destroy(this.objWandLt);
                }
            }
            else
            {
                GameObject.Destroy(this.objWandLt);
            }
            yield return new WaitForSeconds(this.controllerPollInterval);
        }
    }

    /// <summary>
    /// Registers for the level, cursor and controls messages in standalone builds; in any other
    /// build the component removes itself.
    /// </summary>
    void Awake()
    {
        if (Gnog.Utility.IsStandalone())
        {
            // Set up registrations.
            Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtGnogLevelActivated);
            Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtCursorSpawned);
            Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtControlsDisabled);
            Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtControlsEnabled);
            Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtCursorSpawned);
            Gnog.Utility.AddSendMessageComponent(this.gameObject, Events.EvtCursorDestroyed);
        }
        else
        {
            // If it isn't standalone, terminate.
            GameObject.Destroy(this);
            return;
        }
    }

    /// <summary>
    /// Runs as a coroutine so each XR device load can wait a frame before loadedDeviceName is
    /// checked.
    /// </summary>
    IEnumerator Start()
    {
        // First, detect supported devices and what device we are running with.
        // This enables us to run either Oculus or OpenVR HMDs (or nothing).
        string[] supported = XRSettings.supportedDevices;
        // Exact, case-sensitive matches against the device names in XRSettings.supportedDevices.
        bool oculusSupport = false;
        bool openVrSupport = false;
        foreach (string dev in supported)
        {
            if ("Oculus" == dev)
            {
                oculusSupport = true;
            }
            if ("OpenVR" == dev)
            {
                openVrSupport = true;
            }
        }

        string strSupportedDevices = "[GNOG] Supported standalone VR devices: ";
        // This indexes supported[0] only when the list is not empty.
        if (supported.Length == 1)
        {
            strSupportedDevices += supported[0];
        }
        else if (supported.Length > 1)
        {
            // ["Oculus","OpenVR"] logs "...: Oculus, OpenVR." A single entry gets no trailing
            // period, and an empty list logs only the prefix.
            strSupportedDevices += supported[0];
            for (int it = 1; it < supported.Length; it++)
            {
                strSupportedDevices = strSupportedDevices + ", " + supported[it];
            }
            strSupportedDevices += ".";
        }
        Debug.Log(strSupportedDevices);

        // Check if we need to run in VR mode.
        bool doVr = false;
        // Any argument that contains "launchvr" as a substring turns VR on; without one the
        // component destroys itself and the game runs in standard mode.
        string[] args = System.Environment.GetCommandLineArgs();
        foreach (string s in args)
        {
            if (s.Contains("launchvr"))
            {
                doVr = true;
                Debug.Log("[GNOG] Command-line requests VR.");
            }
        }

        // Oculus is tried first, and OpenVR only when Oculus did not load; each load waits one
        // frame before its result is checked.
        bool sdkFound = false;
        if (doVr)
        {
            // Attempt to load an SDK.
            // Oculus first.
            if (oculusSupport)
            {
                XRSettings.LoadDeviceByName("Oculus");
                yield return null;
                if ("Oculus" == XRSettings.loadedDeviceName)
                {
                    sdkFound = true;
                }
            }
            // OpenVR second.
            if (false == sdkFound && openVrSupport)
            {
                XRSettings.LoadDeviceByName("OpenVR");
                yield return null;
                if ("OpenVR" == XRSettings.loadedDeviceName)
                {
                    sdkFound = true;
                }
            }
            // XR is enabled even when neither device loaded; the service and model checks below
            // decide whether setup continues.
            XRSettings.enabled = true;

            // Get the device and HMD.
            string serviceName = Gnog.Utility.GetVrServiceName();
            // An unrecognised service name, or an empty model name, ends setup and removes this
            // component.
            if (false == CheckRunningVrService(serviceName))
            {
                Debug.LogError("[GNOG] Unknown VR service: " + serviceName + "!");
                GameObject.Destroy(this);
                yield break;
            }
            string modelName = Gnog.Utility.GetVrModel();
            if (false == this.CheckWornHmdModel(modelName))
            {
                Debug.LogError("[GNOG] Unknown VR HMD: " + modelName + "!");
                GameObject.Destroy(this);
                yield break;
            }
            this.Mounted = this.GetMountedStatus();
        }
        else
        {
            Debug.Log("[GNOG] No VR required, proceeding to standard mode.");
            GameObject.Destroy(this);
            yield break;
        }

        // Enable or disable VR based on whether an HMD is mounted.
        this.vrManager = this.GetComponent<GnogVrManager>();
        // With a headset worn, VR is made sure to be on. Without one, VR stays on only if
        // allowDismountVr is set; otherwise VR is turned off, the SteamVR renderer is destroyed
        // and setup stops.
        if (this.Mounted)
        {
            if (Gnog.Utility.GetVrEnabled())
            {
                Debug.Log("[GNOG] HMD mounted and enabled.");
            }
            else
            {
                Debug.Log("[GNOG] HMD mounted but not enabled... Enabling VR!");
                Gnog.Utility.SetVrEnabled(true);
            }
        }
        else
        {
            if (this.vrManager.allowDismountVr)
            {
                print("[GNOG] HMD not mounted but VR allowed regardless... Enabling VR!");
                Gnog.Utility.SetVrEnabled(true);
            }
            else
            {
                print("[GNOG] HMD not mounted... Disabling VR!");
                Gnog.Utility.SetVrEnabled(false);
                GameObject.Destroy(GameObject.FindObjectOfType<SteamVR_Render>());
                GameObject.Destroy(this);
                yield break; // return control to unity, do not setup controllers et cetera.
            }
        }

        // Unknown gets no SDK setup; for Oculus or OpenVR the setup coroutine is started and Start
        // ends without waiting for it.
        switch (this.VrLibrary)
        {
            case StandaloneVrLibrary.Oculus:
                this.StartCoroutine(this.DoOculusSetup());
                break;
            case StandaloneVrLibrary.Unknown:
                break;
            case StandaloneVrLibrary.OpenVr:
                this.StartCoroutine(this.DoOpenVrSetup());
                break;
        }
    }

    /// <summary>
    /// The reset button is polled every frame, independently of the controller poller.
    /// </summary>
    void Update()
    {
        this.PollVrResetButton();
    }
}

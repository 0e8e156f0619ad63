/*
 * VR: the desktop VR start and the headset's mount, the recenter and the VR presentation, and the wands.
 * No headset exists here: a test sets one present (XRDevice), its controllers' joystick
 * names and buttons, and the "launchvr" argument on this process's command line.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.XR;
using Xunit;
using Object = UnityEngine.Object;

public class VrTests : GameTest, IDisposable
{
    /// <summary>
    /// Captured when the instance is built; xUnit builds one per test, so each test restores the
    /// arguments it started with.
    /// </summary>
    readonly string[] commandLine = Environment.GetCommandLineArgs();

    void IDisposable.Dispose()
    {
        // The process arguments are put back before the base cleanup runs, so a later test never
        // sees "launchvr".
        CommandLine(commandLine);
        Dispose();
    }

    internal static void CommandLine(params string[] args)
    {
        // Writes Environment's private static field so GetCommandLineArgs returns args; if the
        // runtime lacks that field, GetField returns null and SetValue throws.
        typeof(Environment).GetField("s_commandLineArgs", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, args);
    }

    /// <summary>Boots with "launchvr" and a worn headset of that model; devices replaces the player settings' SDKs.</summary>
    internal static GameObject LaunchVr(string model, params string[] devices)
    {
        // The command line and headset state are set before Boot, because the start reads them
        // while it runs.
        CommandLine("game", "launchvr");
        XRDevice.isPresent = true;
        XRDevice.model = model;
        XRDevice.userPresence = UserPresenceState.Present;
        GameObject prefab = MetaPrefab.Boot();
        // An empty devices list keeps the player settings' SDKs; a given list replaces them after
        // Boot but before the run that carries the start forward.
        if (devices.Length > 0)
        {
            XRSettings.supportedDevices = devices;
        }
        prefab.GetComponentInChildren<GnogVrManager>().allowDismountVr = true;
        Run(0.5f);
        return prefab;
    }

    [Fact]
    public void LaunchVrWithoutAHeadsetLogsTheUnknownServiceAndRemovesItself()
    {
        // With the dash form and no headset the request is still recognised, but the service name
        // is empty, so the error ends in "!".
        CommandLine("game", "-launchvr");
        MetaPrefab.Boot();
        Run(0.5f);
        Assert.Contains("[GNOG] Command-line requests VR.", logs);
        Assert.Contains("Error: [GNOG] Unknown VR service: !", logs);
        // The standalone manager removes itself and VR stays off.
        Assert.Null(Object.FindObjectOfType<VrManagerStandalone>());
        Assert.False(Gnog.Utility.GetVrEnabled());
    }

    [Fact]
    public void WithNoVrSdkInThePlayerSettingsTheStartGoesOnWithoutVr()
    {
        MetaPrefab.Boot();
        // The SDK list is emptied after Boot, and the start logs the empty list and goes on in
        // standard mode.
        XRSettings.supportedDevices = new string[0];
        Run(0.5f);
        Assert.Contains("[GNOG] Supported standalone VR devices: ", logs);
        Assert.Contains("[GNOG] No VR required, proceeding to standard mode.", logs);
        Assert.Null(Object.FindObjectOfType<VrManagerStandalone>());
    }

    [Fact]
    public void LaunchVrWithARiftTurnsVrOnAndSpawnsAWandPerController()
    {
        // The Rift model makes the loaded device "Oculus", a mounted Oculus manager, an OVRManager
        // and one recenter at the start.
        LaunchVr("Oculus Rift CV1");
        Assert.Equal("Oculus", XRSettings.loadedDeviceName);
        Assert.True(XRSettings.enabled);
        VrManagerStandalone manager = Object.FindObjectOfType<VrManagerStandalone>();
        Assert.Equal(StandaloneHmdType.Oculus, manager.HmdType);
        Assert.True(manager.Mounted);
        Assert.NotNull(Object.FindObjectOfType<OVRManager>());
        Assert.Contains("[Oculus] Recenter.", logs);

        // The wands follow the controllers named in the joystick list, polled while a cursor exists.
        new GameObject("Cursor").AddComponent<CursorControls>();
        // Three names, but the result is exactly one Left and one Right wand: the OpenVR left name
        // adds no second left wand.
        EngineInput.SetJoystickNames("Oculus Touch - Left", "Oculus Touch - Right", "OpenVR Controller - Left");
        Run(0.6f);
        TactileVrControls[] wands = Object.FindObjectsOfType<TactileVrControls>();
        // Sorting makes the check independent of the order FindObjectsOfType returns.
        Assert.Equal(new[] { VrHand.Left, VrHand.Right }, wands.Select(w => w.Hand).OrderBy(h => h));
        // Once the left name leaves the list, its wand is gone within 0.6 seconds.
        EngineInput.SetJoystickNames("Oculus Touch - Right");
        Run(0.6f);
        Assert.Equal(VrHand.Right, Assert.Single(Object.FindObjectsOfType<TactileVrControls>()).Hand);
    }

    [Fact]
    public void TakingTheHeadsetOffStopsTimeAndPuttingItBackOnRestartsIt()
    {
        LaunchVr("Oculus Rift CV1");
        // Presence is read each frame: not present sets the time scale to 0 on the next frame, and
        // present sets it back to 1.
        XRDevice.userPresence = UserPresenceState.NotPresent;
        Frame();
        Assert.Equal(0f, Time.timeScale);
        XRDevice.userPresence = UserPresenceState.Present;
        Frame();
        Assert.Equal(1f, Time.timeScale);
    }

    static Camera MakeCamera(string name, Transform parent = null)
    {
        GameObject cam = new GameObject(name);
        cam.transform.SetParent(parent, false);
        return cam.AddComponent<Camera>();
    }

    [Fact]
    public void HoldingCommandFadesEveryCameraToBlackRecentersAndFadesBack()
    {
        LaunchVr("Oculus Rift CV1");
        Camera[] cams = { MakeCamera("Main Camera"), MakeCamera("UI Camera") };
        Frame();
        // The start already logged a recenter, so later counts are compared with this baseline.
        int recenters = logs.Count(l => l == "[Oculus] Recenter.");

        // While Escape is held: at 0.4 seconds no camera fades yet; at 0.8 each is partly dark
        // (alpha 0.1 to 0.9) with no recenter yet.
        EngineInput.SetKey(KeyCode.Escape, true);
        Run(0.4f);
        Assert.All(cams, c => Assert.Null(c.GetComponent<CameraFade>()));
        Run(0.4f);
        float[] alphas = cams.Select(c => c.GetComponent<CameraFade>().colour.a).ToArray();
        Assert.All(alphas, a => Assert.InRange(a, 0.1f, 0.9f));
        Assert.Equal(recenters, logs.Count(l => l == "[Oculus] Recenter."));
        // By 1.2 seconds exactly one recenter has happened and the cameras are fading back (alpha
        // below 1).
        Run(0.4f);
        Assert.Equal(recenters + 1, logs.Count(l => l == "[Oculus] Recenter."));
        Assert.All(cams, c => Assert.True(c.GetComponent<CameraFade>().colour.a < 1f));
        // Half a second after release the fades are removed, no further recenter has happened, and
        // the hold has not opened the pause menu.
        EngineInput.SetKey(KeyCode.Escape, false);
        Run(0.5f);
        Assert.All(cams, c => Assert.Null(c.GetComponent<CameraFade>()));
        Assert.Equal(recenters + 1, logs.Count(l => l == "[Oculus] Recenter."));
        Assert.False(Object.FindObjectOfType<PauseMenuBase>().IsPaused());
    }

    [Fact]
    public void TheRigMaterialsTrackerAndOffsetToolFollowVr()
    {
        // VR is switched on directly, with no boot, so only the components under test react.
        XRDevice.isPresent = true;
        XRSettings.supportedDevices = new[] { "OpenVR" };
        XRSettings.LoadDeviceByName("OpenVR");
        XRSettings.enabled = true;
        GameObject rig = new GameObject("Rig");
        rig.AddComponent<VrCameraOffsetPosition>().doVrOffset = true;
        Camera cam = MakeCamera("Main Camera", rig.transform);
        cam.tag = "MainCamera";
        // The head's 0.2 drift ahead of the rig: with VR on, the rig sits at -1.2, that is -1 for
        // the offset and -0.2 to cancel the drift.
        cam.transform.localPosition = new Vector3(0f, 0f, 0.2f);
        // The materials have no shader; only their identity is compared.
        Material normal = new Material((Shader)null), vr = new Material((Shader)null);
        GameObject screen = new GameObject("Screen");
        screen.AddComponent<MeshRenderer>();
        VrSwapMaterials swap = screen.AddComponent<VrSwapMaterials>();
        MetaPrefab.Set(swap, "nonVrMaterial", normal);
        MetaPrefab.Set(swap, "vrMaterial", vr);
        GameObject follower = new GameObject("Follower");
        follower.AddComponent<ObjectTrackCameraForVr>();
        GameObject tool = new GameObject("Offset tool");
        tool.AddComponent<DbgOffsetVrPositionSetting>();
        MetaPrefab.Child(tool, "Marker 1");
        MetaPrefab.Child(tool, "Marker 2");
        GameObject item = new GameObject("Offset item");
        DebugSettingVrOffsetResponse response = item.AddComponent<DebugSettingVrOffsetResponse>();
        GameObject yes = MetaPrefab.Child(item, "Yes"), no = MetaPrefab.Child(item, "No");
        MetaPrefab.Set(response, "yesObj", yes);
        MetaPrefab.Set(response, "noObj", no);
        Frame();
        Frame();

        // VR on: the rig steps back by the offset and cancels the head's drift from the rig.
        Assert.Equal(new Vector3(0f, 0f, -1.2f), rig.transform.localPosition);
        Assert.Same(vr, screen.GetComponent<Renderer>().sharedMaterial);
        Assert.Equal(cam.transform.position, follower.transform.position);
        // The debug item shows "Yes" and hides "No" while VR is on.
        Assert.True(yes.activeSelf && !no.activeSelf);

        // With VR off, both the rig and the camera go back to local zero and the screen takes the
        // normal material.
        EventManager.Push(Events.EvtVrDisabled.ToString(), null);
        Frame();
        Assert.Equal(Vector3.zero, rig.transform.localPosition);
        Assert.Equal(Vector3.zero, cam.transform.localPosition);
        Assert.Same(normal, screen.GetComponent<Renderer>().sharedMaterial);

        EventManager.Push(Events.EvtVrEnabled.ToString(), null);
        Frame();
        Frame();
        // The camera was zeroed while VR was off, so there is no drift left to cancel and the rig
        // sits at -1.
        Assert.Equal(new Vector3(0f, 0f, -1f), rig.transform.localPosition);
        Assert.Same(vr, screen.GetComponent<Renderer>().sharedMaterial);
        Assert.Equal(cam.transform.position, follower.transform.position);
    }

    /// <summary>A pausable level around the origin: the main camera, the cursor, a widget and a head.</summary>
    internal static GameObject MakeLevel(Vector3 widgetPosition)
    {
        GameObject level = new GameObject("Level");
        // The level stays inactive while the LevelMaster fields are set; Unity calls Awake only on
        // activation, so its startup sees them.
        level.SetActive(false);
        LevelMaster master = level.AddComponent<LevelMaster>();
        master.thisLevel = GameLevel.Candy;
        master.canPause = true;
        master.amxLevelMixer = new AudioMixer();
        master.amxLevelMixer.AddGroup("SfxRoot");
        master.masterVolParamName = "MasterVol";
        level.SetActive(true);
        MakeCamera("Main Camera").tag = "MainCamera";
        new GameObject("Cursor").AddComponent<CursorControls>();
        GameObject widget = new GameObject("Widget");
        // The interactive tag and box collider make the widget something the cursor and wands can
        // target.
        widget.tag = GlobalStrings.TAG_INTERACTIVE;
        widget.transform.position = widgetPosition;
        widget.AddComponent<BoxCollider>();
        widget.AddComponent<Widget>();
        GameObject head = new GameObject("Head");
        // The head's facing controls are the ones whose Flipping the tests read.
        head.tag = "Gnog";
        head.AddComponent<GenericFacingControls>();
        // Returns the widget, not the level.
        return widget;
    }

    /// <summary>
    /// Reads the first pause menu found in the scene.
    /// </summary>
    static bool Paused { get { return Object.FindObjectOfType<PauseMenuBase>().IsPaused(); } }

    [Fact]
    public void TouchingWandGrabsWithItsTriggerFlipsWithItsPadAndPauses()
    {
        // SteamVR_Render is kept across loads and exists before launch, so the start can set its
        // tracking space to seated.
        Object.DontDestroyOnLoad(new GameObject("SteamVR").AddComponent<SteamVR_Render>().gameObject);
        LaunchVr("Vive MV", "OpenVR");
        Assert.Equal(Valve.VR.ETrackingUniverseOrigin.TrackingUniverseSeated, SteamVR_Render.instance.trackingSpace);
        Assert.True(Object.FindObjectOfType<VrManagerStandalone>().Mounted);           // its proximity sensor is covered
        GameObject widget = MakeLevel(Vector3.zero);
        Frame();
        // A right OpenVR controller name gives a right wand, switches the cursor to Tactile mode
        // and tracks the widget at the origin.
        EngineInput.SetJoystickNames("OpenVR Controller - Right");
        Run(1.5f);
        TactileVrControls wand = Object.FindObjectOfType<TactileVrControls>();
        CursorControls cursor = Object.FindObjectOfType<CursorControls>();
        Assert.Equal(VrHand.Right, wand.Hand);
        Assert.Equal(CursorControls.InputMode.Tactile, cursor.Mode);
        Assert.Same(widget, wand.TrackedObject);

        // Two frames after the trigger axis goes to 1, the wand grabs and the widget is the
        // cursor's active object; releasing clears both.
        EngineInput.SetAxis("GnogVrTriggerR", 1f);
        Frame();
        Frame();
        Assert.Same(widget, cursor.GetActiveObject());
        Assert.True(wand.IsGrabbing);
        EngineInput.SetAxis("GnogVrTriggerR", 0f);
        Frame();
        Frame();
        Assert.Null(cursor.GetActiveObject());
        Assert.False(wand.IsGrabbing);

        // Pressing the pad flips the head; the pause button then pauses.
        EngineInput.SetButton("GnogVrThumbPressR", true);
        Frame();
        Assert.True(Object.FindObjectOfType<GenericFacingControls>().Flipping);
        EngineInput.SetButton("GnogVrThumbPressR", false);
        EngineInput.SetButton("GnogVrPauseR", true);
        Frame();
        Assert.True(Paused);
    }

    [Fact]
    public void TouchControllerWakesWhenTouchedGrabsWithItsTriggerAndFlipsWithItsStick()
    {
        LaunchVr("Oculus Rift CV1");
        Vector3 at = new Vector3(0.3f, -0.2f, 0.5f);
        GameObject widget = MakeLevel(at);
        Frame();
        EngineInput.SetJoystickNames("Oculus Touch - Right");
        Run(1.5f);
        TactileVrControls wand = Object.FindObjectOfType<TactileVrControls>();
        CursorControls cursor = Object.FindObjectOfType<CursorControls>();
        // A Touch wand starts idle.
        Assert.True(wand.IsIdle);

        // A finger on the trigger wakes the wand; the hand takes it to the widget and pulls the trigger.
        OVRInput.SetTouch(OVRInput.RawTouch.RIndexTrigger, true);
        OVRInput.SetControllerPose(OVRInput.Controller.RTouch, at, Quaternion.identity);
        Run(0.6f);
        Assert.False(wand.IsIdle);
        Assert.Same(widget, wand.TrackedObject);
        OVRInput.SetAxis(OVRInput.RawAxis1D.RIndexTrigger, 1f);
        Frame();
        Frame();
        Assert.True(wand.IsGrabbing);
        Assert.Same(widget, cursor.GetActiveObject());
        OVRInput.SetAxis(OVRInput.RawAxis1D.RIndexTrigger, 0f);
        Frame();
        Frame();
        Assert.False(wand.IsGrabbing);

        // Pushing the stick right flips.
        OVRInput.SetAxis(OVRInput.RawAxis2D.RThumbstick, new Vector2(1f, 0f));
        Frame();
        Assert.True(Object.FindObjectOfType<GenericFacingControls>().Flipping);
    }

    [Fact]
    public void ControlsTurnedOffWhileTheWandIsIdleStayOffWhenItWakes()
    {
        LaunchVr("Oculus Rift CV1");
        MakeLevel(Vector3.zero);
        Frame();
        EngineInput.SetJoystickNames("Oculus Touch - Right");
        Run(1.5f);
        TactileVrControls wand = Object.FindObjectOfType<TactileVrControls>();
        Assert.True(wand.IsIdle);
        // Controls are disabled while the wand is idle, with true as the event's argument.
        EventManager.Push(Events.EvtControlsDisabled.ToString(), new object[] { true });

        OVRInput.SetTouch(OVRInput.RawTouch.RIndexTrigger, true);           // wakes it
        Run(0.6f);
        Assert.False(wand.IsIdle);
        // Waking does not re-enable them, so the stick does nothing until the enable event
        // arrives.
        OVRInput.SetAxis(OVRInput.RawAxis2D.RThumbstick, new Vector2(1f, 0f));
        Frame();
        Assert.False(Object.FindObjectOfType<GenericFacingControls>().Flipping);

        EventManager.Push(Events.EvtControlsEnabled.ToString(), null);
        Frame();
        Assert.True(Object.FindObjectOfType<GenericFacingControls>().Flipping);
    }

    [Fact]
    public void PointingWandGrabsWhatItAimsAtFlipsWithItsTriggerAndPauses()
    {
        LaunchVr("Oculus Rift CV1");
        // The widget is 5 units ahead of the main camera at the origin.
        GameObject widget = MakeLevel(new Vector3(0f, 0f, 5f));
        GameObject remote = new GameObject("Remote");
        // An active tracked remote with these two components puts the cursor in Pointer mode.
        remote.AddComponent<OculusWandControls>();
        remote.AddComponent<GenericVrWandControls>();
        remote.AddComponent<OVRTrackedRemote>().isActive = true;
        Run(0.5f);
        CursorControls cursor = Object.FindObjectOfType<CursorControls>();
        Assert.Equal(CursorControls.InputMode.Pointer, cursor.Mode);

        // Button One grabs the widget, and releasing it clears the grab; each step gets two
        // frames.
        OVRInput.SetButton(OVRInput.Button.One, true);
        Frame();
        Frame();
        Assert.Same(widget, cursor.GetActiveObject());
        OVRInput.SetButton(OVRInput.Button.One, false);
        Frame();
        Frame();
        Assert.Null(cursor.GetActiveObject());

        // The index trigger flips, and Start pauses.
        OVRInput.SetButton(OVRInput.Button.PrimaryIndexTrigger, true);
        Frame();
        Frame();
        Assert.True(Object.FindObjectOfType<GenericFacingControls>().Flipping);
        OVRInput.SetButton(OVRInput.Button.Start, true);
        Frame();
        Frame();
        Assert.True(Paused);
    }
}

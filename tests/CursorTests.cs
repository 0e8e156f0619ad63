/*
 * The cursor and its input modes (mouse, pad and keys, touch, eye gaze), the cursor followers and the head
 * flip. A scene holds a main camera, the cursor (CursorControls), the input
 * controller, widgets (an Interactive collider with a Widget and a PlayAnimOnGrab that plays its clip while
 * grabbed) and heads (GenericFacingControls with GnogCursorFollow on the same object, as the look scripts need).
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

public class CursorTests : GameTest
{
    static CursorControls MakeCursor()
    {
        // The main camera sits at the origin looking along +z, so the screen-to-world ray casts
        // against the widgets below depend on this tag.
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        // The cursor is created after the camera so that it can find a tagged main camera when it
        // starts.
        return new GameObject("Cursor").AddComponent<CursorControls>();
    }

    /// <summary>A widget 2 units wide at position (the camera looks along +z from the origin).</summary>
    static Animation MakeWidget(Vector3 position)
    {
        GameObject obj = new GameObject("Widget");
        // The interactive tag and the collider together make the object a grab target; the 2×2
        // collider face is what the cursor ray has to hit.
        obj.tag = GlobalStrings.TAG_INTERACTIVE;
        obj.transform.position = position;
        obj.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 1f);
        obj.AddComponent<Widget>();
        Animation anim = obj.AddComponent<Animation>();
        AnimationClip clip = new AnimationClip { name = "held", wrapMode = WrapMode.Loop };
        anim.AddClip(clip, clip.name);
        // PlayAnimOnGrab is wired to the looping "held" clip, so whether that clip is playing
        // shows whether the widget is grabbed.
        PlayAnimOnGrab control = obj.AddComponent<PlayAnimOnGrab>();
        control.animClip = clip;
        // animComponent is set through MetaPrefab.Set, which the tests use for fields they cannot
        // assign directly.
        MetaPrefab.Set(control, "animComponent", anim);
        return anim;
    }

    /// <summary>
    /// A widget counts as grabbed exactly while its looping "held" clip is playing.
    /// </summary>
    static bool Held(Animation widget) { return widget.IsPlaying("held"); }

    static GenericFacingControls MakeHead()
    {
        GameObject head = new GameObject("Head");
        // Heads carry the "Gnog" tag and get GnogCursorFollow on the same object, since the look
        // scripts need both there.
        head.tag = "Gnog";
        GenericFacingControls facing = head.AddComponent<GenericFacingControls>();
        head.AddComponent<GnogCursorFollow>();
        return facing;
    }

    /// <summary>
    /// Registers one listener per event that appends the event's name, so a test can assert on the
    /// order in which the events were pushed.
    /// </summary>
    static List<string> Record(params Events[] events)
    {
        List<string> heard = new List<string>();
        foreach (Events e in events)
        {
            string name = e.ToString();
            // name is a fresh local on each pass, so each closure keeps its own event name.
            EventManager.Register(name, args => heard.Add(name));
        }
        return heard;
    }

    /// <summary>Moves the mouse there over 10 frames, then lets the cursor settle.</summary>
    static void MoveMouse(float x, float y)
    {
        // The mouse moves from its current position in ten even steps of one frame each, so the
        // cursor sees motion rather than a single jump.
        Vector3 from = EngineInput.mousePosition;
        for (int i = 1; i <= 10; i++)
        {
            EngineInput.mousePosition = Vector3.Lerp(from, new Vector3(x, y, 0f), i / 10f);
            Frame();
        }
        // The extra half second gives any smoothing on the cursor time to reach the target before
        // the asserts.
        Run(0.5f);
    }

    static void Click(int button, bool down)
    {
        EngineInput.SetMouseButton(button, down);
        Frame();
    }

    static void Finger(float x, float y, TouchPhase phase)
    {
        // Only finger 0 is used. Each call replaces the whole touch list for one frame.
        EngineInput.SetTouches(new Touch { fingerId = 0, position = new Vector2(x, y), phase = phase });
        Frame();
        if (TouchPhase.Ended == phase)
        {
            // The list is cleared after an Ended phase so the lifted finger is not seen again on
            // later frames.
            EngineInput.SetTouches();
        }
    }

    /// <summary>The pad's action button is chosen once a session, from the system language.</summary>
    static void NewSession(SystemLanguage language)
    {
        Application.systemLanguage = language;
        // Reflection resets the static "already determined" flag so that the next pad update picks
        // the action button again from the language set just above.
        typeof(JoystickControls).GetField("haveDeterminedActionButton", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
    }

    static JoystickControls MakePad()
    {
        JoystickControls pad = new GameObject("Pad").AddComponent<JoystickControls>();
        // The pad needs an acceleration interpolator and a response curve before it updates; the
        // linear 0→1 curve passes stick values through unchanged.
        pad.accelInterpolator = new GameObject("Accel").AddComponent<Interpolator>();
        pad.responseSteepExp = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        return pad;
    }

    [Fact]
    public void MouseMovesTheCursorClickGrabsTheWidgetUnderItAndRightClickFlips()
    {
        CursorControls cursor = MakeCursor();
        Animation widget = MakeWidget(new Vector3(-2.5f, 0f, 5f));
        GenericFacingControls head = MakeHead();
        new GameObject("Mouse").AddComponent<MouseControls>();
        Frame();

        // Screen is 1920×1080, so (480, 540) gives screen position (0.25, 0.5). With the default
        // 60° vertical field of view, the view at z = 5 is about ±5.13 wide, so x = 0.25 lands
        // near world x = −2.57, inside the widget's −3.5 to −1.5.
        MoveMouse(480f, 540f);
        Assert.Equal(CursorControls.InputMode.Discrete, cursor.Mode);
        Assert.Equal(0.25f, cursor.ScreenPos.x, 2);
        Assert.Equal(0.5f, cursor.ScreenPos.y, 2);

        Click(0, true);
        Assert.True(Held(widget));
        Assert.Same(widget.gameObject, cursor.GetActiveObject());
        Click(0, false);
        Assert.False(Held(widget));
        Assert.Null(cursor.GetActiveObject());

        // (1500, 900) gives x ≈ 0.78, on the right of the screen and clear of the widget, so the
        // click that follows grabs nothing.
        MoveMouse(1500f, 900f);
        Click(0, true);
        Assert.Null(cursor.GetActiveObject());
        Assert.False(Held(widget));
        Click(0, false);

        // Button 1 is the right button, and here it starts the head's flip.
        Click(1, true);
        Assert.True(head.Flipping);
    }

    [Fact]
    public void StickMovesTheCursorActionGrabsTriggersAndBumpersFlipAndJapaneseSwapsActionAndCancel()
    {
        NewSession(SystemLanguage.English);
        CursorControls cursor = MakeCursor();
        Animation widget = MakeWidget(new Vector3(2.5f, 0f, 5f));
        GenericFacingControls head = MakeHead();
        MakePad();
        InputDevice pad = InputManager.ActiveDevice;
        Frame();

        // The stick is pushed right for half a second and then released. The cursor should end
        // near screen x 0.74, over the widget at world x = 2.5 (2.5 / 5.13 of the half-width right
        // of centre).
        pad.LeftStickX.SetValue(1f);
        Run(0.5f);
        pad.LeftStickX.SetValue(0f);
        Run(0.5f);
        Assert.Equal(CursorControls.InputMode.Continuous, cursor.Mode);
        Assert.InRange(cursor.ScreenPos.x, 0.7f, 0.8f);

        pad.Action1.SetValue(1f);
        Frame();
        Assert.True(Held(widget));
        pad.Action1.SetValue(0f);
        Frame();
        Assert.False(Held(widget));

        // The left trigger starts the flip, and after half a second the head has finished turning
        // to face the background. The right bumper then flips it back toward the camera.
        pad.LeftTrigger.SetValue(1f);
        Frame();
        Assert.True(head.Flipping);
        Run(0.5f);
        Assert.True(head.FacingBackground);
        pad.RightBumper.SetValue(1f);
        Frame();
        Run(0.5f);
        Assert.True(head.FacingCamera);

        try
        {
            // With Japanese as the system language, Action2 becomes the grab button and Action1 no
            // longer grabs. The finally block restores English because the flag being reset is
            // static and would otherwise carry into other tests.
            NewSession(SystemLanguage.Japanese);
            pad.Action1.SetValue(1f);
            Frame();
            Assert.False(Held(widget));
            pad.Action1.SetValue(0f);
            pad.Action2.SetValue(1f);
            Frame();
            Assert.True(Held(widget));
        }
        finally
        {
            NewSession(SystemLanguage.English);
        }
    }

    [Fact]
    public void FingerDragsTheCursorTapPressesAndReleasesAndSwipeFlips()
    {
        CursorControls cursor = MakeCursor();
        Animation widget = MakeWidget(new Vector3(0f, 0f, 5f));
        GenericFacingControls head = MakeHead();
        // Touch input is set up with an AR meta object and an EventSystem present alongside
        // TouchControls.
        new GameObject("AR").AddComponent<IosArMeta>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("Touch").AddComponent<TouchControls>();
        Frame();

        // A drag from (200, 200) to (384, 270) puts the cursor at (384/1920, 270/1080) = (0.2,
        // 0.25). It ends away from the centred widget, so lifting the finger leaves nothing
        // grabbed.
        Finger(200f, 200f, TouchPhase.Began);
        Finger(384f, 270f, TouchPhase.Moved);
        Assert.Equal(CursorControls.InputMode.Touch, cursor.Mode);
        Assert.Equal(0.2f, cursor.ScreenPos.x, 3);
        Assert.Equal(0.25f, cursor.ScreenPos.y, 3);
        Finger(384f, 270f, TouchPhase.Ended);
        Assert.Null(cursor.GetActiveObject());

        // A tap on the screen centre lies over the widget at world x = 0. It grabs on touch-down
        // and releases on lift, and does not flip the head.
        Finger(960f, 540f, TouchPhase.Began);
        Assert.True(Held(widget));
        Finger(960f, 540f, TouchPhase.Ended);
        Assert.False(Held(widget));
        Assert.False(head.Flipping);

        // A horizontal drag of 400 pixels in one frame per step counts as a swipe, and the swipe
        // flips the head.
        Finger(500f, 300f, TouchPhase.Began);
        Finger(700f, 300f, TouchPhase.Moved);
        Finger(900f, 300f, TouchPhase.Ended);
        Assert.True(head.Flipping);
    }

    [Fact]
    public void EyegazeArgumentAddsEyeGazeManagerToDevices()
    {
        // The argument path as the host runs it: the start logs that SetupEyeGaze ran.
        ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
        // The host is the test assembly itself run through dotnet. Its stdout is read to the end
        // before WaitForExit, so a full pipe cannot block the child.
        start.ArgumentList.Add(typeof(Program).Assembly.Location);
        start.ArgumentList.Add("0.1");
        start.ArgumentList.Add("eyegaze");
        // The child gets the same persistent data path as this process through the environment.
        start.Environment["UNITY_PERSISTENT_DATA_PATH"] = dataPath;
        using (Process host = Process.Start(start))
        {
            string output = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            Assert.Contains("[GNOG] Command-line requests eye-gaze support.", output);
        }

        // This process has no such argument: Meta starts without eye gaze.
        GameObject meta = Object.Instantiate(MetaPrefab.Build());
        StandaloneMeta sm = meta.GetComponentInChildren<StandaloneMeta>();
        GameObject devices = meta.transform.Find("Devices").gameObject;
        Assert.Null(devices.GetComponent<EyeGazeManager>());
        Assert.False(sm.EyeGazeEnabled);

        // What the argument leads to, through the same method: the manager on Devices shows Meta's eye-gaze
        // overlay when the cursor spawns, and a click grabs until the next click.
        typeof(StandaloneMeta).GetMethod("SetupEyeGaze", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(sm, null);
        Assert.NotNull(devices.GetComponent<EyeGazeManager>());
        Assert.True(sm.EyeGazeEnabled);
        Frame();
        MakeCursor();
        Animation widget = MakeWidget(new Vector3(0f, 0f, 5f));
        new GameObject("Mouse").AddComponent<MouseControls>();
        Frame();
        // The overlay only appears once a cursor exists, which is why the cursor is made after the
        // manager is added.
        Assert.NotNull(GameObject.Find("EyeGazeUi(Clone)"));

        // In eye-gaze mode a full click (down then up) latches the grab, and only the next press
        // lets go.
        Click(0, true);
        Click(0, false);
        Assert.True(Held(widget));
        Click(0, true);
        Assert.False(Held(widget));
    }

    [Fact]
    public void FakeMouseClickPutsTheCursorThereAndAReleaseAtAnEdgeFlips()
    {
        CursorControls cursor = MakeCursor();
        GenericFacingControls head = MakeHead();
        new GameObject("FakeMouse").AddComponent<FakeMouseControls>();
        Frame();

        // FakeMouseControls moves the cursor only on a click. (480, 810) gives centred screen
        // coordinates (480/1920 − 0.5, 810/1080 − 0.5) = (−0.25, 0.25).
        EngineInput.mousePosition = new Vector3(480f, 810f, 0f);
        Click(0, true);
        Assert.Equal(new Vector2(-0.25f, 0.25f), cursor.GetScreenPosition());
        Click(0, false);
        Assert.False(head.Flipping);

        // x = 1800 is 0.44 right of centre, near the right edge, and a release there flips the
        // head.
        EngineInput.mousePosition = new Vector3(1800f, 540f, 0f);
        Click(0, true);
        Click(0, false);
        Assert.True(head.Flipping);
    }

    [Fact]
    public void FlipTurnsTheHeadAQuarterTurnPerUnitUnlessDisabledOrGrabbing()
    {
        GenericFacingControls head = MakeHead();
        // The names of the four flip events are recorded in the order they are pushed.
        List<string> heard = Record(Events.EvtGnogStartFlip, Events.EvtGnogStopFlip, Events.EvtGnogArrivesFace, Events.EvtGnogArrivesBack);
        Frame();

        head.Flip(true);
        Run(0.1f);
        // One tenth of a second in, the interpolator is strictly between its ends and the forward
        // z is neither ±1, so the turn is under way and not a snap.
        Assert.InRange(head.interpolator.Value, 0.2f, 1.8f);
        Assert.InRange(head.transform.forward.z, -0.99f, 0.99f);
        Run(0.5f);
        Assert.True(head.FacingBackground);
        // Facing the background means forward points along −z, away from the camera at the origin.
        Assert.Equal(-1f, head.transform.forward.z, 2);
        Assert.Equal(new[] { "EvtGnogStartFlip", "EvtGnogStopFlip", "EvtGnogArrivesBack" }, heard);

        heard.Clear();
        // A flip asked for while Disabled is dropped, not queued: after re-enabling, nothing is
        // flipping and no event was heard.
        head.Disabled = true;
        head.Flip(false);
        head.Disabled = false;
        // Pushing EvtGrabbedWidget with an object as its argument puts the head in the grabbing
        // state, which also blocks a flip.
        EventManager.Push(Events.EvtGrabbedWidget.ToString(), (object)new GameObject("Grabbed"));
        head.Flip(false);
        Assert.False(head.Flipping);
        Assert.Empty(heard);

        // Once EvtReleasedWidget is pushed the block is lifted, and a flip back to face the camera
        // runs through the same three events.
        EventManager.Push(Events.EvtReleasedWidget.ToString(), null);
        head.Flip(false);
        Run(0.6f);
        Assert.True(head.FacingCamera);
        Assert.Equal(1f, head.transform.forward.z, 2);
        Assert.Equal(new[] { "EvtGnogStartFlip", "EvtGnogStopFlip", "EvtGnogArrivesFace" }, heard);
    }

    /// <summary>
    /// Builds one scrubber component of type T next to an Animation, an empty clip and an
    /// Interpolator, and points it at the watched component. It returns the interpolator so the
    /// test can read how far the clip is scrubbed.
    /// </summary>
    static Interpolator Scrubber<T>(Component watched, float multiplier = 1f) where T : MonoBehaviour
    {
        GameObject obj = new GameObject(typeof(T).Name);
        Animation anim = obj.AddComponent<Animation>();
        T scrub = obj.AddComponent<T>();
        Interpolator interp = obj.AddComponent<Interpolator>();
        MetaPrefab.Set(scrub, "watchedHead", watched);
        MetaPrefab.Set(scrub, "animComp", anim);
        MetaPrefab.Set(scrub, "animClip", new AnimationClip());
        MetaPrefab.Set(scrub, "interpolator", interp);
        MetaPrefab.Set(scrub, "multiplier", multiplier);
        return interp;
    }

    /// <summary>
    /// The result is the full angle of the local rotation in degrees about any axis, not only yaw.
    /// </summary>
    static float Yaw(Transform axis) { return Quaternion.Angle(Quaternion.identity, axis.localRotation); }

    [Fact]
    public void HeadsAndClipsFollowTheCursorAndTheRightStick()
    {
        CursorControls cursor = MakeCursor();
        new GameObject("Mouse").AddComponent<MouseControls>();
        GenericFacingControls head = MakeHead();
        GnogJoystickWiggle wiggle = head.gameObject.AddComponent<GnogJoystickWiggle>();
        GnogLookTracking look = head.gameObject.AddComponent<GnogLookTracking>();
        // MetaPrefab.Child makes named children. GnogLookTracking turns the "horiz" one, and the
        // eyes' GnogFacing uses "Pupils" and the "vert axis/horiz axis" path read below.
        Transform lookHoriz = MetaPrefab.Child(head.gameObject, "horiz").transform;
        MetaPrefab.Set(look, "vertAxis", MetaPrefab.Child(head.gameObject, "vert").transform);
        MetaPrefab.Set(look, "horizAxis", lookHoriz);

        GameObject eyes = new GameObject("Eyes");
        MetaPrefab.Child(eyes, "Pupils");
        eyes.AddComponent<GnogCursorFollow>();
        GnogFacing facing = eyes.AddComponent<GnogFacing>();
        MetaPrefab.Set(facing, "interpolatorX", eyes.AddComponent<Interpolator>());
        MetaPrefab.Set(facing, "interpolatorY", eyes.AddComponent<Interpolator>());
        foreach (GnogCursorFollow follow in new[] { head.GetComponent<GnogCursorFollow>(), eyes.GetComponent<GnogCursorFollow>() })
        {
            // Both followers track the cursor's transform through the main camera.
            follow.cursorXfm = cursor.transform;
            follow.cursorCam = Camera.main;
        }
        Interpolator cursorScrub = Scrubber<ConnectAnimationToCursorMove>(head.GetComponent<GnogCursorFollow>());
        Interpolator wiggleScrub = Scrubber<ConnectAnimationToHeadWiggle>(wiggle, 0.5f);
        Frame();

        // The followers only act after EvtControlsEnabled has been pushed.
        EventManager.Push(Events.EvtControlsEnabled.ToString(), null);
        // x = 1728 is 0.9 of the 1920-pixel width, which is the value the cursor scrubber reaches.
        // At the same spot the head's horizontal look axis turns 4° and the eyes' 8°.
        MoveMouse(1728f, 540f);
        Run(1f);
        Assert.Equal(0.9f, cursorScrub.Value, 2);
        Assert.Equal(4f, Yaw(lookHoriz), 1);
        Assert.Equal(8f, Yaw(eyes.transform.Find("vert axis/horiz axis")), 1);

        // The right stick makes the head wiggle. The wiggle scrubber, with its multiplier of 0.5,
        // settles at 0.75, and the look axis swings to about 79°.
        InputManager.ActiveDevice.RightStickX.SetValue(1f);
        Run(2f);
        Assert.True(wiggle.IsWiggling);
        Assert.Equal(0.75f, wiggleScrub.Value, 2);
        Assert.Equal(79f, Yaw(lookHoriz), 0);
    }

    [Fact]
    public void StickDripsAndSoundsTheCursorAndCTogglesItsMesh()
    {
        Object.Instantiate(MetaPrefab.Build());
        new GameObject("Level").AddComponent<LevelMaster>().cursorSynthClip = AudioClip.Create("synth", 44100, 1, 44100, false);
        GameObject cursor = new GameObject("Cursor");
        // The cursor is kept inactive while its components are added and wired, so none of them
        // starts with empty fields. Setting it active then runs their startup together.
        cursor.SetActive(false);
        CursorSynth synth = cursor.AddComponent<CursorSynth>();
        synth.srcAudio = cursor.AddComponent<AudioSource>();
        synth.interpolator = cursor.AddComponent<Interpolator>();
        ParticleSystem drips = cursor.AddComponent<ParticleSystem>();
        drips.emissionRate = 0f;
        cursor.AddComponent<JoystickDrippyCursor>();
        MeshRenderer mesh = cursor.AddComponent<MeshRenderer>();
        MetaPrefab.Set(cursor.AddComponent<DebugHideCursor>(), "cursorRenderer", mesh);
        MouseInterpolator mouse = cursor.AddComponent<MouseInterpolator>();
        mouse.mouseX = cursor.AddComponent<Interpolator>();
        mouse.mouseY = cursor.AddComponent<Interpolator>();
        cursor.SetActive(true);
        Run(0.5f);
        // With no stick input, no drips are emitted and the synth stays silent.
        Assert.Equal(0, drips.particleCount);
        Assert.Equal(0f, synth.srcAudio.volume);

        InputManager.ActiveDevice.LeftStickX.SetValue(1f);
        // Stick input turns on the drips and the sound. The mouse interpolators follow (480/1920,
        // 810/1080) = (0.25, 0.75), counted from the bottom-left corner.
        EngineInput.mousePosition = new Vector3(480f, 810f, 0f);
        Run(1f);
        Assert.InRange(drips.particleCount, 4, 5);
        Assert.Equal(1f, synth.srcAudio.volume, 2);
        Assert.Equal(0.25f, mouse.mouseX.Value, 2);
        Assert.Equal(0.75f, mouse.mouseY.Value, 2);

        // Holding C hides the cursor mesh through DebugHideCursor.
        EngineInput.SetKey(KeyCode.C, true);
        Frame();
        Assert.False(mesh.enabled);
    }
}

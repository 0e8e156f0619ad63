/*
 * Control widgets: wheels, sliders and switches, the pump, steps and the mouth, grabbed through the cursor
 * (WidgetScene) and turned with the pad's stick or dragged with the mouse.
 */
using InControl;
using UnityEngine;
using UnityEngine.XR;
using Xunit;

/// <summary>
/// Widgets come from WidgetScene and are grabbed through its cursor. They are driven by the pad
/// stick, by mouse drags, by a touch, or by a simulated VR wand's pose and trigger.
/// </summary>
public class ControlWidgetTests : GameTest
{
    /// <summary>Turns the stick, pushed fully, through n frames of degrees each (negative: clockwise).</summary>
    static void Circle(InputDevice pad, ref float angle, float degrees, int n)
    {
        for (int i = 0; i < n; i++)
        {
            // The angle is passed by ref, so consecutive calls continue the circle. From 90 with
            // -10, the first frame sets the stick to (cos 80°, sin 80°).
            angle += degrees;
            // The stick stays on the unit circle, so it is always fully pushed.
            pad.LeftStickX.SetValue((float)System.Math.Cos(angle * System.Math.PI / 180));
            pad.LeftStickY.SetValue((float)System.Math.Sin(angle * System.Math.PI / 180));
            WidgetScene.Frames(1);
        }
    }

    [Fact]
    public void CirclingTheStickOnAGrabbedWheelTurnsItsValueWithinItsEnds()
    {
        WidgetScene.Cursor();
        InputDevice pad = WidgetScene.Pad();
        new GameObject("Vibration").AddComponent<Vibration>();
        Widget widget = WidgetScene.Make("Wheel");
        SimpleWheel wheel = widget.gameObject.AddComponent<SimpleWheel>();
        MetaPrefab.Set(wheel, "minResultVal", 0f);
        MetaPrefab.Set(wheel, "maxResultVal", 1f);
        MetaPrefab.Set(wheel, "wheelTopSpeed", 0.02f);
        MetaPrefab.Set(wheel, "slamWheel", true);
        MetaPrefab.Set(wheel, "slamVibrationType", VibrationType.LINEAR_DOWN_1SEC);
        widget.gameObject.SetActive(true);
        WidgetScene.Frames(2);
        pad.Action1.SetValue(1f);
        WidgetScene.Frames(1);

        float angle = 90f;
        // This is 60 frames of 10 degrees clockwise, 600 degrees in all from the top.
        Circle(pad, ref angle, -10f, 60);
        float turned = wheel.interpolator.Value;
        Assert.InRange(turned, 0.3f, 1f);
        // The turned value lies within 0.3 to 1, and no vibration has been felt yet.
        Assert.Equal(0f, pad.VibrationIntensity);

        // Back the other way: it slows, turns down and stops at its lower end with a knock.
        Circle(pad, ref angle, 10f, 40);
        Assert.True(wheel.interpolator.Value < turned);
        // The second sweep back takes the wheel to its lower end, 0. The slamWheel setting with
        // its vibration type gives a nonzero intensity there.
        Circle(pad, ref angle, 10f, 40);
        Assert.Equal(0f, wheel.interpolator.Value);
        Assert.True(0f < pad.VibrationIntensity);
    }

    [Fact]
    public void CirclingTheStickPastALoopingWheelsLowEndWrapsItToJustBelowCentre()
    {
        WidgetScene.Cursor();
        InputDevice pad = WidgetScene.Pad();
        Widget widget = WidgetScene.Make("Looping");
        LoopingWheelAnimator looping = widget.gameObject.AddComponent<LoopingWheelAnimator>();
        // The looping animator takes the interpolator made by WidgetScene.Interp.
        looping.interpolator = WidgetScene.Interp(widget.gameObject);
        MetaPrefab.Set(looping, "animLerp", 1f);
        widget.gameObject.SetActive(true);
        WidgetScene.Frames(2);
        pad.Action1.SetValue(1f);
        WidgetScene.Frames(1);

        // Anticlockwise 370 degrees passes -360 and wraps to -10: just below the centre 0.5, not above it.
        float angle = 0f;
        Circle(pad, ref angle, 10f, 38);
        // The expected value treats 720 degrees as the whole 0..1 range. 10 degrees below the
        // centre is 0.5 - 0.0139 = 0.486 to three places.
        Assert.Equal(0.5f - 10f / 720f, looping.interpolator.Value, 3);
    }

    [Fact]
    public void DraggingSlidersMovesThemWithinTheirEndsAndASwitchFlipsPastItsThreshold()
    {
        WidgetScene.Cursor();
        Widget leftRight = WidgetScene.Make("LeftRight", -2f);
        SimpleLeftRight slider = leftRight.gameObject.AddComponent<SimpleLeftRight>();
        MetaPrefab.Set(slider, "animLerp", 1f);
        leftRight.gameObject.SetActive(true);
        Widget upDown = WidgetScene.Make("UpDown", 0f);
        SimpleUpDown knob = upDown.gameObject.AddComponent<SimpleUpDown>();
        MetaPrefab.Set(knob, "animLerp", 1f);
        upDown.gameObject.SetActive(true);
        Widget vertical = WidgetScene.Make("Switch", 2f);
        VerticalOnOff onOff = vertical.gameObject.AddComponent<VerticalOnOff>();
        onOff.interpolator = WidgetScene.Interp(vertical.gameObject);
        MetaPrefab.Set(onOff, "affordanceObj", vertical.gameObject);
        MetaPrefab.Set(onOff, "offLerp", 1f);
        vertical.gameObject.SetActive(true);

        // 2/100 per pixel to the right, held to 0..1.
        WidgetScene.Point(leftRight);
        WidgetScene.Press();
        // Three frames of 10 px give 30 px, and 30 × 0.02 = 0.6, so the slider starts at 0.
        WidgetScene.Drag(10f, 0f, 3);
        Assert.Equal(0.6f, slider.interpolator.Value, 3);
        // A further 120 px would reach 3, so the value is held at 1.
        WidgetScene.Drag(40f, 0f, 3);
        WidgetScene.Release();
        Assert.Equal(1f, slider.interpolator.Value);

        // 1/100 per pixel upward, held to 0..1.
        WidgetScene.Point(upDown);
        WidgetScene.Press();
        // 30 px up × 0.01 gives 0.3; the later 120 px down is held at 0.
        WidgetScene.Drag(0f, 10f, 3);
        Assert.Equal(0.3f, knob.interpolator.Value, 3);
        WidgetScene.Drag(0f, -40f, 3);
        WidgetScene.Release();
        Assert.Equal(0f, knob.interpolator.Value);

        // Starting on, a slow downward drag leaves it on; a quick one switches it off.
        WidgetScene.Point(vertical);
        WidgetScene.Press();
        Assert.True(onOff.IsOn());
        // Ten frames of 0.4 px, 4 px in all, leave the switch on.
        WidgetScene.Drag(0f, -0.4f, 10);
        Assert.True(onOff.IsOn());
        // Two frames of 5 px switch it off. With offLerp 1 the value reaches 0 at once.
        WidgetScene.Drag(0f, -5f, 2);
        WidgetScene.Release();
        Assert.False(onOff.IsOn());
        Assert.Equal(0f, onOff.interpolator.Value);
    }

    [Fact]
    public void WithVrOnAndNoWandSlidersAndASwitchGrabWithoutAnErrorAndFollowTheMouse()
    {
        // XR is reported present and enabled with OpenVR, but no wand joystick is named.
        XRDevice.isPresent = true;
        XRSettings.supportedDevices = new[] { "OpenVR" };
        XRSettings.LoadDeviceByName("OpenVR");
        XRSettings.enabled = true;
        WidgetScene.Cursor();
        Widget leftRight = WidgetScene.Make("LeftRight", -2f);
        SimpleLeftRight slider = leftRight.gameObject.AddComponent<SimpleLeftRight>();
        MetaPrefab.Set(slider, "animLerp", 1f);
        leftRight.gameObject.SetActive(true);
        Widget upDown = WidgetScene.Make("UpDown", 0f);
        SimpleUpDown knob = upDown.gameObject.AddComponent<SimpleUpDown>();
        MetaPrefab.Set(knob, "animLerp", 1f);
        upDown.gameObject.SetActive(true);
        Widget horizontal = WidgetScene.Make("Switch", 2f);
        HorizontalOnOff onOff = horizontal.gameObject.AddComponent<HorizontalOnOff>();
        onOff.interpolator = WidgetScene.Interp(horizontal.gameObject);
        horizontal.gameObject.SetActive(true);

        WidgetScene.Point(leftRight);
        WidgetScene.Press();
        WidgetScene.Drag(10f, 0f, 3);
        WidgetScene.Release();
        // The drags give the same 0.6 and 0.3 as without VR, so the mouse path still applies.
        Assert.Equal(0.6f, slider.interpolator.Value, 3);
        WidgetScene.Point(upDown);
        WidgetScene.Press();
        WidgetScene.Drag(0f, 10f, 3);
        WidgetScene.Release();
        Assert.Equal(0.3f, knob.interpolator.Value, 3);
        WidgetScene.Point(horizontal);
        WidgetScene.Press();
        WidgetScene.Release();
        // The captured log has no exception lines.
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void PumpStrokesPushEvtPump1PastTheTopAndReArmOnlyBelowTheBottom()
    {
        WidgetScene.Cursor();
        Widget widget = WidgetScene.Make("Pump");
        VerticalPumpController pump = widget.gameObject.AddComponent<VerticalPumpController>();
        pump.interpolator = WidgetScene.Interp(widget.gameObject);
        MetaPrefab.Set(pump, "startValue", 0f);
        MetaPrefab.Set(pump, "mouseMult", 0.01f);
        MetaPrefab.Set(pump, "switchLerp", 1f);
        widget.gameObject.SetActive(true);
        int pumps = 0;
        // Only EvtPump1 pushes whose first argument is this widget's object are counted.
        EventManager.Register(Events.EvtPump1.ToString(), args => { if (widget.gameObject == (GameObject)args[0]) pumps++; });

        WidgetScene.Point(widget);
        WidgetScene.Press();
        // Five frames of 10 px take the pump to its top, 1, and push one pump.
        WidgetScene.Drag(0f, 10f, 5);
        Assert.Equal(1f, pump.interpolator.Value);
        Assert.Equal(1, pumps);
        // Half way down and up again is not a new stroke.
        WidgetScene.Drag(0f, -10f, 7);
        Assert.InRange(pump.interpolator.Value, 0.5f, 0.9f);
        WidgetScene.Drag(0f, 10f, 7);
        Assert.Equal(1, pumps);
        // Down to the bottom re-arms it; the next stroke up pumps again.
        WidgetScene.Drag(0f, -10f, 12);
        Assert.Equal(0f, pump.interpolator.Value);
        WidgetScene.Drag(0f, 10f, 12);
        Assert.Equal(2, pumps);

        WidgetScene.Release();
        Run(1f);
        // After release the value eases back to 0 within a second, to two places.
        Assert.Equal(0f, pump.interpolator.Value, 2);
    }

    [Fact]
    public void VerticalStepsMovesOneIndexPerDragPastItsThresholdAndStopsAtItsEnds()
    {
        WidgetScene.Cursor();
        Widget widget = WidgetScene.Make("Steps");
        VerticalSteps steps = widget.gameObject.AddComponent<VerticalSteps>();
        steps.steps = new[] { 0f, 0.25f, 0.5f, 1f };
        // Starting at index 1 shows 0.25 as soon as the widget is pointed at.
        steps.startStep = 1;
        steps.animLerp = 1f;
        widget.gameObject.SetActive(true);

        WidgetScene.Point(widget);
        Assert.Equal(0.25f, steps.interpolator.Value);
        WidgetScene.Press();
        // 12 pixels up is past the 10 pixel threshold: one step, whatever the speed.
        WidgetScene.Drag(0f, 4f, 3);
        Assert.Equal(0.5f, steps.interpolator.Value);
        // One frame of 30 px still moves just one step, from 0.5 to 1.
        WidgetScene.Drag(0f, 30f, 1);
        Assert.Equal(1f, steps.interpolator.Value);
        // At the last index, further drags leave it at 1.
        WidgetScene.Drag(0f, 30f, 2);
        Assert.Equal(1f, steps.interpolator.Value);
        // Turning back drops the travel so far: 8 up then 8 down is no step.
        WidgetScene.Drag(0f, 8f, 1);
        WidgetScene.Drag(0f, -8f, 1);
        Assert.Equal(1f, steps.interpolator.Value);
        // 150 px down moves three steps, from index 3 to 0, and then stops at the lower end.
        WidgetScene.Drag(0f, -30f, 5);
        Assert.Equal(0f, steps.interpolator.Value);
        WidgetScene.Release();
    }

    [Fact]
    public void AFingerDraggingTheStepsUpMovesThemOneIndexPastTheTouchThreshold()
    {
        // This test builds its own camera, cursor, AR meta, event system and touch controls in
        // place of WidgetScene.Cursor, so the touch path is used.
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        new GameObject("Cursor").AddComponent<CursorControls>();
        new GameObject("AR").AddComponent<IosArMeta>();
        new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
        new GameObject("Touch").AddComponent<TouchControls>();
        Widget widget = WidgetScene.Make("Steps");
        VerticalSteps steps = widget.gameObject.AddComponent<VerticalSteps>();
        steps.steps = new[] { 0f, 0.5f, 1f };
        steps.animLerp = 1f;
        widget.gameObject.SetActive(true);
        WidgetScene.Frames(1);

        // 3 frames of 100 pixels up pass the 240 pixel threshold once.
        Vector2 at = Camera.main.WorldToScreenPoint(widget.transform.position);
        EngineInput.SetTouches(new Touch { fingerId = 0, position = at, phase = TouchPhase.Began });
        WidgetScene.Frames(1);
        for (int i = 1; i <= 3; i++)
        {
            // Each frame moves the finger a further 100 px up. Three frames give 300 px, one step
            // from 0 to 0.5.
            EngineInput.SetTouches(new Touch { fingerId = 0, position = at + new Vector2(0f, 100f * i), deltaPosition = new Vector2(0f, 100f), phase = TouchPhase.Moved });
            WidgetScene.Frames(1);
        }
        Assert.Equal(0.5f, steps.interpolator.Value);
    }

    [Fact]
    public void HoveringTheMouthLiftsItAndDraggingUpOpensIt()
    {
        WidgetScene.Cursor();
        Widget widget = WidgetScene.Make("Mouth");
        SimpleMouth mouth = widget.gameObject.AddComponent<SimpleMouth>();
        MetaPrefab.Set(mouth, "hoverLerp", 1f);
        MetaPrefab.Set(mouth, "bumpLerp", 1f);
        MetaPrefab.Set(mouth, "switchLerp", 1f);
        widget.gameObject.SetActive(true);
        WidgetScene.Frames(1);

        WidgetScene.Point(widget);
        // Hovering lifts the mouth to 0.05 and pressing lifts it to 0.15, with the lerps at 1 so
        // each value is reached at once.
        Assert.Equal(0.05f, mouth.interpolator.Value, 3);
        WidgetScene.Press();
        Assert.Equal(0.15f, mouth.interpolator.Value, 3);
        // Down does not open it; 20 pixels a frame up opens it past 0.9 (mouse y is 1/10 of a pixel).
        WidgetScene.Drag(0f, -20f, 3);
        Assert.False(mouth.Opened);
        WidgetScene.Drag(0f, 20f, 6);
        Assert.True(mouth.Opened);
        WidgetScene.Release();
        Assert.True(0.9f < mouth.interpolator.Value);
        // Grabbing the opened mouth again leaves it open.
        WidgetScene.Press();
        WidgetScene.Frames(1);
        Assert.True(0.9f < mouth.interpolator.Value);
    }

    /// <summary>Holds or lets go of the right wand's trigger for two frames.</summary>
    static void Trigger(float value)
    {
        // Two frames let the trigger change register before the next pose.
        EngineInput.SetAxis("GnogVrTriggerR", value);
        WidgetScene.Frames(2);
    }

    [Fact]
    public void ATactileWandCirclingItsAimTurnsAGrabbedWheel()
    {
        // The arguments read here are handed back to VrTests.CommandLine in finally, so they are
        // handed back even when an assertion fails.
        string[] commandLine = System.Environment.GetCommandLineArgs();
        try
        {
            // The SteamVR_Render object is kept across scene loads.
            Object.DontDestroyOnLoad(new GameObject("SteamVR").AddComponent<SteamVR_Render>().gameObject);
            VrTests.LaunchVr("Vive MV", "OpenVR");
            SimpleWheel wheel = VrTests.MakeLevel(Vector3.zero).AddComponent<SimpleWheel>();
            WidgetScene.Frames(1);
            // Naming the right controller and running 1.5 s comes before the trigger is held.
            EngineInput.SetJoystickNames("OpenVR Controller - Right");
            Run(1.5f);

            // The wand aims a little up and sweeps its aim round a circle about the view axis.
            Trigger(1f);
            // There are 36 poses, every 10 degrees about the view axis, each pitched 30 degrees
            // up.
            for (int a = 10; a <= 360; a += 10)
            {
                InputTracking.SetLocalPose(XRNode.RightHand, Vector3.zero, Quaternion.Euler(0f, 0f, a) * Quaternion.Euler(-30f, 0f, 0f));
                WidgetScene.Frames(1);
            }
            // A magnitude above 1 shows this wheel's value is not held to 0..1.
            Assert.True(1f < Mathf.Abs(wheel.interpolator.Value));
            Trigger(0f);
        }
        finally
        {
            VrTests.CommandLine(commandLine);
        }
    }

    [Fact]
    public void ATactileWandRollingAGrabbedDialOrCirclingALogWheelTurnsIt()
    {
        string[] commandLine = System.Environment.GetCommandLineArgs();
        try
        {
            Object.DontDestroyOnLoad(new GameObject("SteamVR").AddComponent<SteamVR_Render>().gameObject);
            VrTests.LaunchVr("Vive MV", "OpenVR");
            TactileDial dial = VrTests.MakeLevel(Vector3.zero).AddComponent<TactileDial>();
            Widget log = WidgetScene.Make("LogWheel", 3f);
            TactileLogWheel wheel = log.gameObject.AddComponent<TactileLogWheel>();
            MetaPrefab.Set(wheel, "xfmCentrePoint", log.transform);
            log.gameObject.SetActive(true);
            WidgetScene.Frames(1);
            EngineInput.SetJoystickNames("OpenVR Controller - Right");
            Run(1.5f);

            // Rolling the wand anticlockwise about its pointing axis speeds the unbounded dial up; back, down.
            Trigger(1f);
            // The wand rolls to 300 degrees over 30 frames and then back down to -300 degrees over
            // 60.
            for (int i = 1; i <= 30; i++)
            {
                InputTracking.SetLocalPose(XRNode.RightHand, Vector3.zero, Quaternion.Euler(0f, 0f, 10f * i));
                WidgetScene.Frames(1);
            }
            float rolled = dial.interpolator.Value;
            Assert.True(0.1f < rolled);
            for (int i = 29; i >= -30; i--)
            {
                InputTracking.SetLocalPose(XRNode.RightHand, Vector3.zero, Quaternion.Euler(0f, 0f, 10f * i));
                WidgetScene.Frames(1);
            }
            Assert.True(dial.interpolator.Value < rolled);
            Trigger(0f);

            // Touching the log wheel above its centre and circling clockwise a quarter turn takes it to a quarter.
            Vector3 centre = log.transform.position;
            // The wand starts 0.4 above the centre. The circle (0.4 sin a, 0.4 cos a) is clockwise
            // and reaches (0.4, 0, 0) at 90 degrees.
            InputTracking.SetLocalPose(XRNode.RightHand, centre + new Vector3(0f, 0.4f, 0f), Quaternion.identity);
            WidgetScene.Frames(2);
            Trigger(1f);
            for (int a = 10; a <= 90; a += 10)
            {
                float rad = a * Mathf.Deg2Rad;
                InputTracking.SetLocalPose(XRNode.RightHand, centre + 0.4f * new Vector3(System.MathF.Sin(rad), System.MathF.Cos(rad), 0f), Quaternion.identity);
                WidgetScene.Frames(1);
            }
            Run(1f);
            Assert.Equal(0.25f, wheel.interpolator.Value, 2);
            Trigger(0f);

            // Taken again below its centre, far from where it was let go, and circled on to the left: three quarters.
            InputTracking.SetLocalPose(XRNode.RightHand, centre + new Vector3(0f, -2f, 0f), Quaternion.identity);
            WidgetScene.Frames(2);
            InputTracking.SetLocalPose(XRNode.RightHand, centre + new Vector3(0f, -0.4f, 0f), Quaternion.identity);
            WidgetScene.Frames(2);
            Trigger(1f);
            // 190 to 270 degrees continues the clockwise circle through the lower left.
            for (int a = 190; a <= 270; a += 10)
            {
                float rad = a * Mathf.Deg2Rad;
                InputTracking.SetLocalPose(XRNode.RightHand, centre + 0.4f * new Vector3(System.MathF.Sin(rad), System.MathF.Cos(rad), 0f), Quaternion.identity);
                WidgetScene.Frames(1);
            }
            Run(1f);
            Assert.Equal(0.75f, wheel.interpolator.Value, 2);
            Trigger(0f);
        }
        finally
        {
            VrTests.CommandLine(commandLine);
        }
    }

    [Fact]
    public void ATactileWandPumpsByLiftingAndLettingGoLeavesThePumpQuiet()
    {
        string[] commandLine = System.Environment.GetCommandLineArgs();
        try
        {
            Object.DontDestroyOnLoad(new GameObject("SteamVR").AddComponent<SteamVR_Render>().gameObject);
            VrTests.LaunchVr("Vive MV", "OpenVR");
            GameObject widget = VrTests.MakeLevel(Vector3.zero);
            // The object is inactive while the pump is added and its fields are set.
            widget.SetActive(false);
            VerticalPumpController pump = widget.AddComponent<VerticalPumpController>();
            pump.interpolator = WidgetScene.Interp(widget);
            MetaPrefab.Set(pump, "startValue", 0f);
            MetaPrefab.Set(pump, "switchLerp", 1f);
            widget.SetActive(true);
            int pumps = 0;
            EventManager.Register(Events.EvtPump1.ToString(), args => pumps++);
            WidgetScene.Frames(1);
            EngineInput.SetJoystickNames("OpenVR Controller - Right");
            Run(1.5f);

            // Lifting the held wand past the top pumps once; after letting go the pump eases down without an error.
            Trigger(1f);
            for (int i = 1; i <= 8; i++)
            {
                // Eight frames lift the held wand 0.2 a frame to a height of 1.6, which pushes
                // exactly one pump.
                InputTracking.SetLocalPose(XRNode.RightHand, new Vector3(0f, 0.2f * i, 0f), Quaternion.identity);
                WidgetScene.Frames(1);
            }
            Assert.Equal(1, pumps);
            Trigger(0f);
            Run(1f);
            // After the trigger is let go, the pump eases down to 0 within a second, and the log
            // has no exception lines.
            Assert.Equal(0f, pump.interpolator.Value, 2);
            Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
        }
        finally
        {
            VrTests.CommandLine(commandLine);
        }
    }
}

/*
 * The submarine, coin and whale puzzles. Widgets are grabbed and released by pushing the
 * cursor's events; listeners a scene holds in the inspector are SendMessageOnEvent components.
 */
using System;
using System.Collections.Generic;
using InControl;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds a submarine puzzle piece from bare GameObjects and fills its inspector fields
/// by reflection. It then drives the piece with grab and release events, stick values, pointer
/// positions and interpolator values.
/// </summary>
public class SubmarineTests : GameTest
{
    /// <summary>
    /// Records which dismount message reached it, in order. It also serves as a plain component
    /// that the periscope enables.
    /// </summary>
    class Receiver : MonoBehaviour
    {
        public readonly List<string> heard = new List<string>();
        void KidStartDismount() { heard.Add("start"); }
        void KidStopDismount() { heard.Add("stop"); }
    }

    /// <summary>
    /// An opaque red kept in one place so the button and light colours can be compared exactly.
    /// </summary>
    static readonly Color Red = new Color(1f, 0f, 0f, 1f);

    static GameObject WidgetObject(string name)
    {
        // The object is returned inactive so callers can add and fill components before Unity runs
        // their Awake and OnEnable. The Widget uses the object itself for hits and gets a new
        // Animation, and grab and release events reach the object as MsgGrabbedWidget and
        // MsgReleasedWidget.
        GameObject go = Inactive(name);
        Widget w = go.AddComponent<Widget>();
        w.colliderObject = go;
        w.animationCmp = go.AddComponent<Animation>();
        Listen(go, Events.EvtGrabbedWidget, "MsgGrabbedWidget");
        Listen(go, Events.EvtReleasedWidget, "MsgReleasedWidget");
        return go;
    }

    /// <summary>A private [Serializable] settings class of owner, as the inspector fills it.</summary>
    static object Settings(object owner, string type, params object[] fields)
    {
        // The nested non-public type is looked up by name on the owner's runtime type and created,
        // with a non-public constructor allowed. The remaining arguments are name and value pairs,
        // each passed to Set; an odd count makes fields[i + 1] run past the end.
        object o = Activator.CreateInstance(owner.GetType().GetNestedType(type, System.Reflection.BindingFlags.NonPublic), true);
        for (int i = 0; i < fields.Length; i += 2)
        {
            Set(o, (string)fields[i], fields[i + 1]);
        }
        return o;
    }

    /// <summary>
    /// The grabbed object travels as the event's argument, while Release sends null instead of an
    /// object.
    /// </summary>
    static void Grab(GameObject obj) { EventManager.Push(Events.EvtGrabbedWidget.ToString(), obj); }

    static void Release() { EventManager.Push(Events.EvtReleasedWidget.ToString(), null); }

    static void Stick(float x, float y)
    {
        // Axis values stay set until changed, so tests put the stick back to 0 after each push.
        InputManager.ActiveDevice.LeftStickX.SetValue(x);
        InputManager.ActiveDevice.LeftStickY.SetValue(y);
    }

    static CursorControls Cursor(CursorControls.InputMode mode)
    {
        CursorControls cursor = new GameObject("Cursor").AddComponent<CursorControls>();
        cursor.SetMode(mode);
        return cursor;
    }

    /// <summary>Water rising from y 0 (lerpAmount 0) to y 10 (lerpAmount 1).</summary>
    static SubWaterController Water(float minLerp, Interpolator intake = null, GameObject pump = null)
    {
        // Every field is set by reflection while the object is inactive. Only the final SetActive
        // lets its start-up code run with them.
        GameObject obj = Inactive("Water");
        obj.AddComponent<AudioSource>();
        SubWaterController water = obj.AddComponent<SubWaterController>();
        // Without a given intake valve, a new interpolator is used.
        Set(water, "intakeValveInterpolator", intake ?? Interp());
        Set(water, "pumpObj", pump);
        // The pump test passes -0.3 here and sees lerpAmount start at -0.3 and never drain below
        // it.
        Set(water, "minLerp", minLerp);
        Set(water, "maxLerp", 1f);
        Set(water, "floodSpeed", 0.01f);
        Set(water, "floodingParticles", new GameObject("Flood").AddComponent<ParticleSystem>());
        Set(water, "risingWaterXfm", new GameObject("Surface").transform);
        Set(water, "xfmBotPos", new GameObject("Bottom").transform);
        GameObject top = new GameObject("Top");
        top.transform.position = new Vector3(0f, 10f, 0f);
        Set(water, "xfmTopPos", top.transform);
        Set(water, "audioVolInterpolator", Interp());
        Set(water, "pumpInterpolator", Interp());
        Set(water, "pumpLerp", 0.5f);
        Set(water, "pumpDist", -0.05f);
        obj.SetActive(true);
        return water;
    }

    /// <summary>A buoy between markers at y 0, 0.8 and 2 (on target around 0.4), dragged by its handle.</summary>
    static SubBuoy Buoy(SubWaterController water, out GameObject handle, out Transform body)
    {
        GameObject obj = Inactive("Buoy");
        SubBuoy buoy = obj.AddComponent<SubBuoy>();
        handle = new GameObject("Buoy handle");
        body = new GameObject("Buoy body").transform;
        Transform[] markers = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            markers[i] = new GameObject("Marker " + i).transform;
            // Markers at y 0, 0.8 and 2 become the buoy's bottom, middle and top positions.
            markers[i].position = new Vector3(0f, new[] { 0f, 0.8f, 2f }[i], 0f);
        }
        Set(buoy, "affordanceObj", handle);
        Set(buoy, "buoyXfm", body);
        Set(buoy, "componentParts", new Transform[0]);
        Set(buoy, "waterController", water);
        Set(buoy, "botXfm", markers[0]);
        Set(buoy, "midXfm", markers[1]);
        Set(buoy, "topXfm", markers[2]);
        // The drag test moves the pointer 400 pixels up, from 100 to 500, to reach the on-target
        // spot the summary puts near 0.4. A move of 600 pixels overshoots it.
        Set(buoy, "mouseMult", 0.001f);
        buoy.onTargetInterpolator = Interp();
        obj.SetActive(true);
        return buoy;
    }

    [Fact]
    public void TheBuoyDraggedToTheMiddleMarkerIsInPositionAndOtherwiseFloatsOnTheWater()
    {
        Cursor(CursorControls.InputMode.Discrete);
        GameObject handle;
        Transform body;
        SubBuoy buoy = Buoy(Water(0f), out handle, out body);
        // With the water at lerpAmount 0, the ungrabbed buoy body settles at y 0.
        Run(0.5f);
        Assert.False(buoy.InPosition());
        Assert.Equal(0f, body.position.y, 2);

        // The pointer is placed and a frame is run before the grab, so the drag starts at y 100.
        EngineInput.mousePosition = new Vector3(0f, 100f, 0f);
        Frame();
        Grab(handle);
        EngineInput.mousePosition = new Vector3(0f, 500f, 0f);
        Run(0.1f);
        Assert.True(buoy.InPosition());
        Assert.Equal(1f, buoy.onTargetInterpolator.Value);
        // Moving on to 700 leaves the target band, and coming back to 500 enters it again, so the
        // position is checked while the buoy is held.
        EngineInput.mousePosition = new Vector3(0f, 700f, 0f);
        Run(0.1f);
        Assert.False(buoy.InPosition());
        EngineInput.mousePosition = new Vector3(0f, 500f, 0f);
        Run(0.1f);
        Assert.True(buoy.InPosition());

        Release();
        // Once released, the buoy drops back onto the water at y 0 and the on-target interpolator
        // returns to 0.
        Run(1f);
        Assert.False(buoy.InPosition());
        Assert.Equal(0f, buoy.onTargetInterpolator.Value);
        Assert.Equal(0f, body.position.y, 2);
    }

    [Fact]
    public void TheFrontWheelSpinsOnlyWhileTheEyesAreReadyAndTheBuoyIsInPosition()
    {
        Cursor(CursorControls.InputMode.Discrete);
        new GameObject("Vibration").AddComponent<Vibration>();
        new GameObject("2D SFX").AddComponent<AudioSource>();
        GameObject handle;
        Transform body;
        SubWaterController water = Water(0f);
        Buoy(water, out handle, out body);
        GameObject obj = WidgetObject("Front wheel");
        obj.AddComponent<AudioSource>();
        Animation anim = obj.GetComponent<Animation>();
        Interpolator spin = Interp();
        obj.AddComponent<SimpleWheel>().interpolator = spin;
        SubFrontWheel wheel = obj.AddComponent<SubFrontWheel>();
        wheel.wheelAnimComp = anim;
        wheel.wheelLockedClip = Clip("locked", 0.5f, anim);
        wheel.wheelUnlockClip = Clip("unlock", 0.5f, anim);
        wheel.wheelSpinClip = Clip("spin", 0.5f, anim);
        wheel.destroyedAfterComplete = new Component[0];
        Set(wheel, "wheelInterpolator", spin);
        Set(wheel, "lockInterpolator", Interp());
        Set(wheel, "audioInterpolator", Interp());
        obj.SetActive(true);
        Frame();

        Grab(obj);
        // Grabbing before the eyes are ready only plays the locked clip.
        Assert.True(anim.IsPlaying("locked"));
        Release();
        obj.SendMessage("EyesAreReady");
        // Eyes ready alone does not free SimpleWheel, because with the water at 0 the buoy is not
        // in position.
        Run(0.1f);
        Assert.False(obj.GetComponent<SimpleWheel>().enabled);

        // Raising the water to 0.5 enables SimpleWheel and dropping it to 0 disables it again. The
        // water is raised once more before the spin.
        water.lerpAmount = 0.5f;
        Run(0.1f);
        Assert.True(obj.GetComponent<SimpleWheel>().enabled);
        water.lerpAmount = 0f;
        Run(0.5f);
        Assert.False(obj.GetComponent<SimpleWheel>().enabled);
        water.lerpAmount = 0.5f;
        Run(0.1f);

        // The grab starts with the pointer at x 0. Moving 60 pixels to the right gives a spin of
        // 0.6, or 0.01 per pixel.
        EngineInput.mousePosition = Vector3.zero;
        Frame();
        Grab(obj);
        EngineInput.mousePosition = new Vector3(60f, 0f, 0f);
        Frame();
        Assert.Equal(0.6f, spin.Value, 3);
        EngineInput.mousePosition = new Vector3(120f, 0f, 0f);
        // At 120 pixels the spin reaches 2.5 within 0.1 seconds, the spin clip plays and
        // SimpleWheel is turned off.
        Run(0.1f);
        Assert.Equal(2.5f, spin.Value);
        Assert.True(anim.IsPlaying("spin"));
        Assert.False(obj.GetComponent<SimpleWheel>().enabled);
        // Any exception logged during the sequence fails the test.
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void TheUnlockedPeriscopeAimedAtATargetTellsTheScreenAndButtons()
    {
        new GameObject("Vibration").AddComponent<Vibration>();
        GameObject tvObj = Inactive("TV");
        GameObject screenObj = new GameObject("Screen");
        Renderer screen = screenObj.AddComponent<MeshRenderer>();
        screenObj.AddComponent<ScrollUVs>();
        SubTvScreen tv = tvObj.AddComponent<SubTvScreen>();
        // Each material is a separate object so Assert.Same can tell which one the screen shows.
        Material basic = new Material((Shader)null), whale = new Material((Shader)null), key = new Material((Shader)null);
        Set(tv, "screenObj", screenObj);
        Set(tv, "basicMat", basic);
        Set(tv, "keyMat", key);
        Set(tv, "whaleMat", whale);
        Set(tv, "squidMat", new Material((Shader)null));
        tvObj.SetActive(true);
        SubPushbutton[] buttons = new SubPushbutton[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject b = WidgetObject("Button " + i);
            buttons[i] = b.AddComponent<SubPushbutton>();
            // Buttons 0 and 1 get the first two ButtonType values, and only button 0 reacts to the
            // whale.
            buttons[i].buttonType = (SubPushbutton.ButtonType)i;
            Set(buttons[i], "buttonAnimComp", b.GetComponent<Animation>());
            Set(buttons[i], "findButtonClip", Clip("find", 1f, b.GetComponent<Animation>()));
            Set(buttons[i], "loseButtonClip", Clip("lose", 1f, b.GetComponent<Animation>()));
            b.SetActive(true);
        }

        GameObject peri = Inactive("Periscope");
        peri.AddComponent<Widget>().colliderObject = peri;
        peri.AddComponent<AudioSource>();
        Interpolator rot = Interp(), brows = Interp(), unlock = Interp(), onTarget = Interp();
        SubPeriscopeController ctrl = peri.AddComponent<SubPeriscopeController>();
        Set(ctrl, "affordanceObj", peri);
        Set(ctrl, "periscopeXfm", new GameObject("Stem").transform);
        Set(ctrl, "chimneyXfm", new GameObject("Chimney").transform);
        Set(ctrl, "interpolator", rot);
        Set(ctrl, "volInterpolator", Interp());
        Set(ctrl, "smoothLerp", 1f);
        // The grab listener starts disabled, and before the unlock a grab leaves the rotation at
        // 0.
        Listen(peri, Events.EvtGrabbedWidget, "MsgGrabbedWidget").enabled = false;
        Listen(peri, Events.EvtReleasedWidget, "MsgReleasedWidget");
        SubPeriscope sp = peri.AddComponent<SubPeriscope>();
        GameObject leftBrow = new GameObject("Left brow"), rightBrow = new GameObject("Right brow");
        InterpolatorControlledAnimation unlockAnim = peri.AddComponent<InterpolatorControlledAnimation>();
        unlockAnim.interpolator = unlock;
        // The bump component starts disabled, and the unlock turns it on.
        sp.bumpComponent = new GameObject("Bump").AddComponent<Receiver>();
        sp.bumpComponent.enabled = false;
        Set(sp, "periParticles", new ParticleSystem[0]);
        Set(sp, "periRotationInterpolator", rot);
        Set(sp, "unlockInterpControl", unlockAnim);
        Set(sp, "targetNotifiers", new[] { tvObj, buttons[0].gameObject, buttons[1].gameObject });
        // Settings builds the private nested Eyebrows, Targets and Audio instances with their
        // fields, as the inspector would.
        Set(sp, "eyebrows", Settings(sp, "Eyebrows", "ltController", leftBrow, "rtController", rightBrow, "boolInterpolator", brows));
        Set(sp, "targets", Settings(sp, "Targets", "onTargetInterpolator", onTarget, "onKeyInterpolator", Interp(), "targetAngleBuffer", 20f, "acquireLerp", 1f));
        Set(sp, "sounds", Settings(sp, "Audio", "srcAudio", peri.GetComponent<AudioSource>()));
        peri.SetActive(true);
        Frame();

        // Locked: grabbing and the stick do nothing.
        Grab(peri);
        Stick(0.5f, 0f);
        Run(0.1f);
        Assert.Equal(0f, rot.Value);
        Release();
        Stick(0f, 0f);

        // Setting the eyebrows to 1 destroys the left brow. Unity's overloaded == reports
        // destroyed objects as null, which a plain Assert.Null would not see.
        brows.Value = 1f;
        Run(0.1f);
        Assert.True(leftBrow == null);
        unlock.Value = 1f;
        Run(0.1f);
        Assert.True(sp.bumpComponent.enabled);
        // The texture offset is kept so the test can show later that the screen scrolls once a
        // target is found.
        Vector2 offset = screen.material.mainTextureOffset;

        // The whale lies at a sixth of a turn, the key at half a turn.
        Grab(peri);
        // Half stick for a twentieth of a second turns the periscope to the whale at a sixth of a
        // turn, and then the stick is let go.
        Stick(0.5f, 0f);
        Run(0.05f);
        Stick(0f, 0f);
        Run(0.1f);
        Assert.Same(whale, screen.sharedMaterial);
        Assert.True(buttons[0].GetComponent<Animation>().IsPlaying("find"));
        Assert.False(buttons[1].GetComponent<Animation>().IsPlaying("find"));
        Assert.Equal(1f, onTarget.Value);
        // The screen scrolled on finding the whale, and the offset then holds still over the next
        // 0.1 seconds.
        Assert.NotEqual(offset, screen.material.mainTextureOffset);
        offset = screen.material.mainTextureOffset;
        Run(0.1f);
        Assert.Equal(offset, screen.material.mainTextureOffset);

        // A further 7/60 of a second turns it on to the key at half a turn. Button 0 plays its
        // lose clip and the screen shows the key.
        Stick(0.5f, 0f);
        Run(7f / 60f);
        Stick(0f, 0f);
        Run(0.1f);
        Assert.True(buttons[0].GetComponent<Animation>().IsPlaying("lose"));
        Assert.Same(key, screen.sharedMaterial);
        Assert.Equal(1f, onTarget.Value);

        // Once released, the stick no longer turns it, so the screen keeps the key.
        Release();
        Stick(0.5f, 0f);
        Run(0.2f);
        Assert.Same(key, screen.sharedMaterial);
    }

    [Fact]
    public void AKeyEnablesTheIntakeSwitchAndTheActivatedButtonOpensAndClosesTheTrap()
    {
        GameObject switchObj = WidgetObject("Intake switch");
        VerticalOnOff vertSwitch = switchObj.AddComponent<VerticalOnOff>();
        vertSwitch.interpolator = Interp();
        switchObj.SetActive(true);
        GameObject intakeObj = WidgetObject("Intake");
        SubIntakeController intake = intakeObj.AddComponent<SubIntakeController>();
        Interpolator intakeLock = Interp();
        Set(intake, "vertSwitch", vertSwitch);
        Set(intake, "lockInterpolator", intakeLock);
        intake.animClip = Clip("intake lock");
        intakeObj.SetActive(true);
        Frame();
        // The switch stays disabled until the intake is sent MsgAcquireKey.
        Assert.False(vertSwitch.enabled);
        intakeObj.SendMessage("MsgAcquireKey");
        // Within a second the switch is enabled and the lock interpolator reaches 1.
        Run(1f);
        Assert.True(vertSwitch.enabled);
        Assert.Equal(1f, intakeLock.Value, 2);
        // MsgLoseTarget disables the switch at once, with no frame run.
        intakeObj.SendMessage("MsgLoseTarget");
        Assert.False(vertSwitch.enabled);

        GameObject trapObj = Inactive("Input trap");
        SubInputTrap trap = trapObj.AddComponent<SubInputTrap>();
        Interpolator trapInterp = Interp();
        Set(trap, "interpolator", trapInterp);
        Set(trap, "animLerp", 1f);
        trapObj.SetActive(true);
        GameObject buttonObj = WidgetObject("Fish button");
        Interpolator switchInterp = Interp(), colour = Interp();
        VerticalSwitchAnimator animator = buttonObj.AddComponent<VerticalSwitchAnimator>();
        animator.interpolator = switchInterp;
        Set(animator, "affordanceObj", buttonObj);
        Set(animator, "startValue", 0f);
        Set(animator, "animLerp", 1f);
        SubButtonController button = buttonObj.AddComponent<SubButtonController>();
        Renderer side = new GameObject("Side").AddComponent<MeshRenderer>(), front = new GameObject("Front").AddComponent<MeshRenderer>();
        Set(button, "affordanceObj", buttonObj);
        Set(button, "interpolator", switchInterp);
        Set(button, "colourInterpolator", colour);
        Set(button, "clrLerp", 1f);
        Set(button, "sideButton", new SubButtonController.ButtonColour { buttonSurface = side.gameObject, onColour = Red });
        Set(button, "frntButton", new SubButtonController.ButtonColour { buttonSurface = front.gameObject, onColour = Color.blue });
        Set(button, "inputPipeObj", trapObj);
        buttonObj.SetActive(true);
        Frame();

        // Locked, the switch does not move.
        Grab(buttonObj);
        Stick(0f, 1f);
        Run(0.1f);
        Assert.Equal(0f, switchInterp.Value);
        Release();

        // MsgActivate unlocks the button and colours its side red and its front blue.
        buttonObj.SendMessage("MsgActivate");
        Run(0.1f);
        Assert.Equal(Red, side.material.color);
        Assert.Equal(Color.blue, front.material.color);
        // Grabbing the unlocked button opens the trap to 1. Pushing the stick down then returns
        // the switch to 0, and a second later the trap has closed to 0.
        Grab(buttonObj);
        Run(0.1f);
        Assert.Equal(1f, trapInterp.Value);
        Stick(0f, -1f);
        Run(0.1f);
        Assert.Equal(0f, switchInterp.Value);
        Run(1f);
        Assert.Equal(0f, trapInterp.Value, 2);
    }

    [Fact]
    public void TheIntakeFloodsTheSubAndEachPumpStrokeDrainsIt()
    {
        Interpolator intake = Interp();
        GameObject pump = Inactive("Pump");
        AudioSource pumpAudio = pump.AddComponent<AudioSource>();
        SubPump subPump = pump.AddComponent<SubPump>();
        Set(subPump, "sfxStroke", new SoundEffectBasic { snd = AudioClip.Create("stroke", 4410, 1, 44100, false) });
        Set(subPump, "sfxEmptyStroke", new SoundEffectBasic { snd = AudioClip.Create("empty", 4410, 1, 44100, false) });
        // The pump listens to EvtPump1 like the water does, so a stroke reaches both.
        Listen(pump, Events.EvtPump1, "MsgPump");
        pump.SetActive(true);
        SubWaterController water = Water(-0.3f, intake, pump);
        Listen(water.gameObject, Events.EvtPump1, "MsgPump");
        // The probe is an object other than the pump, sent as the argument of a foreign stroke.
        Transform surface = new GameObject("Probe").transform;
        Run(0.1f);
        Assert.Equal(-0.3f, water.lerpAmount);

        // Opening the intake floods the sub past 0.2 within a second, and once the intake is
        // closed the level holds.
        intake.Value = 1f;
        Run(1f);
        Assert.True(water.lerpAmount > 0.2f);
        intake.Value = 0f;
        Run(0.1f);
        float level = water.lerpAmount;
        Run(0.5f);
        Assert.Equal(level, water.lerpAmount);

        // A stroke of another pump is not this one's.
        EventManager.Push(Events.EvtPump1.ToString(), new object[] { surface.gameObject });
        Run(0.5f);
        Assert.Equal(level, water.lerpAmount);
        Assert.Equal(0, pumpAudio.oneShotCount);
        // A stroke carrying this pump's object drains more than 0.04 and plays one stroke sound.
        EventManager.Push(Events.EvtPump1.ToString(), new object[] { pump });
        Run(0.5f);
        Assert.True(water.lerpAmount < level - 0.04f);
        Assert.Equal(1, pumpAudio.oneShotCount);                        // the stroke's sound
        // Fifteen more strokes drain the water to minLerp, -0.3, where it stops.
        for (int i = 0; i < 15; i++)
        {
            EventManager.Push(Events.EvtPump1.ToString(), new object[] { pump });
            Run(0.2f);
        }
        Assert.Equal(-0.3f, water.lerpAmount);
    }

    [Fact]
    public void TheCoinFishPumpsOnTheStickAndItsFirstPumpOpensTheMouth()
    {
        GameObject obj = WidgetObject("Coin fish");
        Animation anim = obj.GetComponent<Animation>();
        BoxCollider mouth = new GameObject("Coin mouth").AddComponent<BoxCollider>();
        SubCoinFish fish = obj.AddComponent<SubCoinFish>();
        Interpolator pumped = Interp();
        Set(fish, "interpolator", pumped);
        Set(fish, "animComp", anim);
        Set(fish, "animClip", Clip("pump", 1f, anim));
        Set(fish, "doneLoopClip", Clip("done loop", 1f, anim));
        Set(fish, "coinMouthCollider", mouth);
        Set(fish, "animLerp", 1f);
        obj.SetActive(true);
        Frame();
        // The coin mouth collider starts disabled.
        Assert.False(mouth.enabled);

        // Stick input before the grab is ignored.
        Stick(0f, -0.7f);
        Run(0.1f);
        Assert.Equal(0f, pumped.Value);
        // With the stick already down, grabbing pumps fully at once. This first pump enables the
        // mouth collider and starts the done loop.
        Grab(obj);
        Run(0.1f);
        Assert.Equal(1f, pumped.Value);
        Assert.True(mouth.enabled);
        Assert.True(anim.IsPlaying("done loop"));
        // A neutral stick keeps the pump at 1, and only pushing up returns it to 0.
        Stick(0f, 0f);
        Run(0.1f);
        Assert.Equal(1f, pumped.Value);
        Stick(0f, 0.7f);
        Run(0.1f);
        Assert.Equal(0f, pumped.Value);
    }

    [Fact]
    public void TheMouthUnlocksInThreeSteps()
    {
        GameObject obj = Inactive("Sub mouth");
        Widget w = obj.AddComponent<Widget>();
        // The Widget's collider object is a separate inactive object that unlocking switches on.
        GameObject opening = new GameObject("Opening");
        opening.SetActive(false);
        w.colliderObject = opening;
        Animation anim = w.animationCmp = obj.AddComponent<Animation>();
        obj.AddComponent<SimpleMouth>();
        SubMouth mouth = obj.AddComponent<SubMouth>();
        Interpolator open = Interp();
        mouth.mouthCollider = obj.AddComponent<BoxCollider>();
        Set(mouth, "clipUnlockMouth", Clip("unlock", 0.5f, anim));
        Set(mouth, "mouthInterpolator", open);
        obj.SetActive(true);
        Frame();
        Assert.True(mouth.Locked);

        // UnlockMouth acts at once: the mouth is unlocked, the collider is off, the unlock clip
        // plays and the opening is shown.
        mouth.UnlockMouth();
        Assert.False(mouth.Locked);
        Assert.False(mouth.mouthCollider.enabled);
        Assert.True(anim.IsPlaying("unlock"));
        Assert.True(opening.activeSelf);
        // After the 0.5-second unlock clip the mouth interpolator sits at 0.25, and one frame
        // later the collider is back on.
        Run(0.55f);
        Assert.Equal(0.25f, open.Value);
        Frame();
        Assert.True(mouth.mouthCollider.enabled);
    }

    [Fact]
    public void TheLightsFollowTheBuoyAndTurnBlueOnceCoinAndGemAreDone()
    {
        new GameObject("Vibration").AddComponent<Vibration>();
        GameObject handle;
        Transform body;
        SubWaterController water = Water(0f);
        SubBuoy buoy = Buoy(water, out handle, out body);
        GameObject lamp = new GameObject("Back light");
        Material shared = lamp.AddComponent<MeshRenderer>().sharedMaterial;
        AnimateSharedMaterialColour colour = lamp.AddComponent<AnimateSharedMaterialColour>();
        GameObject obj = Inactive("Lights");
        Animation anim = obj.AddComponent<Animation>();
        SubLights lights = obj.AddComponent<SubLights>();
        Interpolator coin = Interp(), gem = Interp();
        lights.animComp = anim;
        lights.frontRedToBlue = Clip("red to blue", 1f, anim);
        lights.frontBlueToRed = Clip("blue to red", 1f, anim);
        lights.buoy = buoy;
        Set(lights, "clrBlank", Color.black);
        Set(lights, "clrRed", Red);
        Set(lights, "clrBlue", Color.blue);
        Set(lights, "backLightInterpolator", Interp());
        Set(lights, "clrThing", colour);
        Set(lights, "coinFinished", coin);
        Set(lights, "gemFinished", gem);
        obj.SetActive(true);
        // With the water at 0 the back light stays black.
        Run(0.5f);
        Assert.Equal(Color.black, shared.color);

        // Raising the water to 0.5 turns the light red within two seconds. With coin and gem both
        // at 1, it is blue the next frame.
        water.lerpAmount = 0.5f;
        Run(2f);
        Assert.Equal(Red, shared.color);
        coin.Value = gem.Value = 1f;
        Frame();
        Assert.Equal(Color.blue, shared.color);
        // Lowering the water and raising it again plays the front red-to-blue clip within two
        // frames.
        water.lerpAmount = 0f;
        Run(1f);
        water.lerpAmount = 0.5f;
        Frame();
        Frame();
        Assert.True(anim.IsPlaying("red to blue"));
    }

    [Fact]
    public void TheSquidLampOpensTheJarAndTheSwitchFlipsOncePerGrab()
    {
        GameObject lampObj = WidgetObject("Squid lamp");
        SubSquidLamp lamp = lampObj.AddComponent<SubSquidLamp>();
        Interpolator jar = Interp();
        Set(lamp, "interpolator", Interp());
        Set(lamp, "jarInterpolator", jar);
        Set(lamp, "animLerp", 1f);
        Set(lamp, "onLerp", 1f);
        Set(lamp, "offLerp", 1f);
        lamp.lampRotationClip = Clip("turn");
        lamp.jarOpenClip = Clip("jar");
        lampObj.SetActive(true);
        GameObject switchObj = WidgetObject("Squid switch");
        SubSquidSwitch squidSwitch = switchObj.AddComponent<SubSquidSwitch>();
        squidSwitch.interpolator = Interp();
        Set(squidSwitch, "switchLerp", 1f);
        switchObj.SetActive(true);
        Frame();

        Grab(lampObj);
        // With the stick right on the grabbed lamp, the jar is still closed after 0.05 seconds and
        // open after 0.15. Stick left for 0.15 seconds closes it again.
        Stick(1f, 0f);
        Run(0.05f);
        Assert.Equal(0f, jar.Value);
        Run(0.1f);
        Assert.Equal(1f, jar.Value);
        Stick(-1f, 0f);
        Run(0.15f);
        Assert.Equal(0f, jar.Value);
        Release();

        // The stick is already down when the switch is grabbed, which flips it to 1. Stick up
        // during the same grab does not flip it back, but a new grab does, to 0.
        Stick(0f, -1f);
        Grab(switchObj);
        Run(0.1f);
        Assert.Equal(1f, squidSwitch.interpolator.Value);
        Stick(0f, 1f);
        Run(0.1f);
        Assert.Equal(1f, squidSwitch.interpolator.Value);
        Grab(switchObj);
        Run(0.1f);
        Assert.Equal(0f, squidSwitch.interpolator.Value);
    }

    [Fact]
    public void EachQuarterCrossingOfTheTailRepaintsAndTheKeyOpensTheChest()
    {
        new GameObject("2D SFX").AddComponent<AudioSource>();
        GameObject obj = Inactive("Whale tail");
        obj.AddComponent<Widget>().animationCmp = obj.AddComponent<Animation>();
        Renderer painting = new GameObject("Painting").AddComponent<MeshRenderer>();
        SubWhaleTail tail = obj.AddComponent<SubWhaleTail>();
        Texture2D a = new Texture2D(1, 1), b = new Texture2D(1, 1), key = new Texture2D(1, 1);
        tail.paintingSurfaces = new[] { painting.gameObject };
        tail.otherTextures = new Texture[] { a, b };
        tail.keyTexture = key;
        tail.tailInterpolator = Interp();
        tail.chestInterpolator = Interp();
        tail.chestOnLerp = tail.chestOffLerp = 1f;
        tail.chestOpenClip = Clip("chest");
        tail.sndChestClosed = new SoundEffectBasic { snd = AudioClip.Create("closed", 100, 1, 44100, false) };
        obj.SetActive(true);
        Frame();
        // The first painting is one of the two other textures.
        Texture first = painting.material.mainTexture;
        Assert.Contains(first, new[] { a, b });

        // Each step is chosen to cross one more multiple of 0.25, or none. A value of 0.1 crosses
        // none and keeps the texture, while 0.3 crosses 0.25 and repaints with the other texture.
        tail.tailInterpolator.Value = 0.1f;
        Frame();
        Assert.Same(first, painting.material.mainTexture);
        tail.tailInterpolator.Value = 0.3f;
        Frame();
        Texture second = painting.material.mainTexture;
        Assert.NotSame(first, second);
        Assert.Contains(second, new[] { a, b });
        // Going to 0.7 and then 0.8 crosses 0.5 and 0.75. After that the painting shows the key
        // and the chest opens to 1.
        tail.tailInterpolator.Value = 0.7f;
        Frame();
        tail.tailInterpolator.Value = 0.8f;
        Run(0.1f);
        Assert.Same(key, painting.material.mainTexture);
        Assert.Equal(1f, tail.chestInterpolator.Value);
        // Going to 1.1 and then 1.3 crosses 1.0 and 1.25. The chest closes to 0, and the 2D sound
        // source has played exactly one sound.
        tail.tailInterpolator.Value = 1.1f;
        Frame();
        tail.tailInterpolator.Value = 1.3f;
        Run(0.1f);
        Assert.Equal(0f, tail.chestInterpolator.Value);
        Assert.Equal(1, GameObject.Find("2D SFX").GetComponent<AudioSource>().oneShotCount);
    }

    [Fact]
    public void TheBoidsLayersKidAndArReactAsTheSceneCallsThem()
    {
        GameObject boids = new GameObject("Boids");
        Animation swim = boids.AddComponent<Animation>();
        swim.playAutomatically = false;
        swim.clip = Clip("swim", 0.5f);
        boids.AddComponent<SubBoids>();
        // Holding Space for one frame starts the 0.5-second swim clip, which has stopped by 0.6
        // seconds.
        EngineInput.SetKey(KeyCode.Space, true);
        Frame();
        EngineInput.SetKey(KeyCode.Space, false);
        Assert.True(swim.isPlaying);
        Run(0.6f);
        Assert.False(swim.isPlaying);

        GameObject jar = new GameObject("Jar");
        GameObject lid = MetaPrefab.Child(jar, "Lid"), dist = MetaPrefab.Child(jar, "CursorDist");
        SubJarChestLayerChanger layers = new GameObject("Layers").AddComponent<SubJarChestLayerChanger>();
        Set(layers, "jarObj", jar);
        GameObject chest = new GameObject("Chest");
        Set(layers, "chestObj", chest);
        // Bit 9 of the mask is layer 9.
        Set(layers, "layerMask", (LayerMask)(1 << 9));
        layers.SendMessage("ChangeJarMask");
        // Changing the jar mask moves the jar and its Lid child to layer 9 but leaves the
        // CursorDist child on layer 0. The chest mask then moves the chest.
        Assert.Equal(9, jar.layer);
        Assert.Equal(9, lid.layer);
        Assert.Equal(0, dist.layer);
        layers.SendMessage("ChangeChestMask");
        Assert.Equal(9, chest.layer);

        Receiver gnah = new GameObject("Gnah").AddComponent<Receiver>();
        GameObject kid = new GameObject("Kid");
        kid.AddComponent<SubmariaKid>().gnahObj = gnah.gameObject;
        // The kid forwards StartDismount and StopDismount to the gnah object as KidStartDismount
        // and KidStopDismount, in that order.
        kid.SendMessage("StartDismount", 1);
        kid.SendMessage("StopDismount", 1);
        Assert.Equal(new[] { "start", "stop" }, gnah.heard);

        // With ARKit reported as running, the level start sets the diver camera's near clip to
        // 0.087 and removes SubmarineAr.
        new GameObject("AR meta").AddComponent<IosArMeta>().IsArKitRunning = true;
        Camera diver = new GameObject("Diver camera").AddComponent<Camera>();
        GameObject level = Inactive("Level");
        Set(level.AddComponent<SubmarineAr>(), "xfmDiverCam", diver.transform);
        level.SetActive(true);
        Frame();
        EventManager.Push(Events.EvtGnogLevelStarts.ToString(), null);
        Frame();
        Assert.Equal(0.087f, diver.nearClipPlane);
        Assert.Null(level.GetComponent<SubmarineAr>());
    }
}

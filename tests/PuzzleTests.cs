/*
 * The bedroom, synth, elevator, log, deer and telescope puzzles and the demo and test content.
 * Widgets are grabbed and released by pushing the cursor's
 * events; listeners a scene holds in the inspector are SendMessageOnEvent components.
 */
using System.Collections.Generic;
using InControl;
using UnityEngine;
using Xunit;

public class PuzzleTests : GameTest
{
    /// <summary>
    /// Records each zit message as it arrives, so the zit test can check both which messages came
    /// and in what order.
    /// </summary>
    class Receiver : MonoBehaviour
    {
        public readonly List<string> heard = new List<string>();
        void MsgClickZit() { heard.Add("click"); }
        void MsgDenyClickZit() { heard.Add("deny"); }
    }

    /// <summary>An inactive widget object: its own collider and Animation, listening to grabs and releases.</summary>
    static GameObject WidgetObject(string name)
    {
        // The object is returned inactive so the caller can add and configure its puzzle component
        // first. The caller must call SetActive(true) itself.
        GameObject go = Inactive(name);
        Widget w = go.AddComponent<Widget>();
        w.colliderObject = go;
        w.animationCmp = go.AddComponent<Animation>();
        go.AddComponent<BoxCollider>();
        Listen(go, Events.EvtGrabbedWidget, "MsgGrabbedWidget");
        Listen(go, Events.EvtReleasedWidget, "MsgReleasedWidget");
        return go;
    }

    /// <summary>
    /// Grab pushes the grabbed object as the event's argument, while Release carries no object at
    /// all.
    /// </summary>
    static void Grab(GameObject obj) { EventManager.Push(Events.EvtGrabbedWidget.ToString(), obj); }

    static void Release() { EventManager.Push(Events.EvtReleasedWidget.ToString(), null); }

    /// <summary>
    /// Sets both left-stick axes of InControl's active device. The values stay in place until the
    /// next call.
    /// </summary>
    static void Stick(float x, float y)
    {
        InputManager.ActiveDevice.LeftStickX.SetValue(x);
        InputManager.ActiveDevice.LeftStickY.SetValue(y);
    }

    // ---- bedroom ----

    [Fact]
    public void TheBedroomLampsFollowTheMouseAndSnapWhenLetGo()
    {
        // Both lamps are built inactive with every lerp factor at 1, then activated together, so
        // the test can read their snap values shortly after each release.
        GameObject dresser = WidgetObject("Dresser lamp");
        dresser.AddComponent<AudioSource>();
        BedroomDresserLamp dl = dresser.AddComponent<BedroomDresserLamp>();
        Interpolator dresserInterp = Interp();
        Set(dl, "affordanceObj", dresser);
        Set(dl, "interpolator", dresserInterp);
        Set(dl, "dresserOnInterpolator", Interp());
        Set(dl, "volInterpolator", Interp());
        Set(dl, "moveLerp", 1f);
        Set(dl, "snapLerp", 1f);
        dl.animClip = Clip("drag");
        dl.dresserOnAnimClip = Clip("on");
        GameObject hanging = WidgetObject("Hanging lamp");
        hanging.AddComponent<AudioSource>();
        BedroomHangingLamp hl = hanging.AddComponent<BedroomHangingLamp>();
        Interpolator hangingInterp = Interp();
        Set(hl, "affordanceObj", hanging);
        Set(hl, "interpolator", hangingInterp);
        Set(hl, "volInterpolator", Interp());
        Set(hl, "moveLerp", 1f);
        Set(hl, "onRewindLerp", 1f);
        Set(hl, "offRewindLerp", 1f);
        hl.lampOnInterpolator = Interp();
        hl.animClip = Clip("swing");
        hl.lampOnAnimClip = Clip("lit");
        dresser.SetActive(true);
        hanging.SetActive(true);
        Frame();

        // A short drag of the dresser lamp falls back off; a long one leaves it on.
        EngineInput.SetAxis("mouse x", 0.1f);
        // The mouse x axis stays at 0.1 for both drags, so only the drag length differs. A 0.1 s
        // drag snaps back to 0, and a 0.5 s drag snaps to 1.
        Grab(dresser);
        Run(0.1f);
        Release();
        Run(0.05f);
        Assert.Equal(0f, dresserInterp.Value);
        Grab(dresser);
        Run(0.5f);
        Release();
        Run(0.05f);
        Assert.Equal(1f, dresserInterp.Value);

        // The hanging lamp starts on and goes off only when swung past its off threshold.
        EngineInput.SetAxis("mouse x", -0.1f);
        // The axis is reversed for the hanging lamp. A 0.05 s swing leaves it at 1, and a 0.5 s
        // swing takes it to 0.
        Grab(hanging);
        Run(0.05f);
        Release();
        Run(0.05f);
        Assert.Equal(1f, hangingInterp.Value);
        Grab(hanging);
        Run(0.5f);
        Release();
        Run(0.05f);
        Assert.Equal(0f, hangingInterp.Value);
    }

    [Fact]
    public void TheRaisedCarpetHidesTheLampAndAStickPushSnapsIt()
    {
        // Only the grab event is wired to the carpet; its colliders and interpolators are separate
        // objects assigned by field name.
        GameObject carpet = Inactive("Carpet");
        Listen(carpet, Events.EvtGrabbedWidget, "MsgGrabbedWidget");
        BedroomCarpet bc = carpet.AddComponent<BedroomCarpet>();
        GameObject corner = new GameObject("Corner");
        BoxCollider raised = new GameObject("Raised").AddComponent<BoxCollider>();
        BoxCollider lowered = new GameObject("Lowered").AddComponent<BoxCollider>();
        BoxCollider lamp = new GameObject("Lamp").AddComponent<BoxCollider>();
        Interpolator carpetInterp = Interp(), lampInterp = Interp();
        Set(bc, "affordanceObject", corner);
        Set(bc, "carpetInterpolator", carpetInterp);
        Set(bc, "raisedCollider", raised);
        Set(bc, "lowerdCollider", lowered);
        Set(bc, "lampCollider", lamp);
        Set(bc, "lampInterpolator", lampInterp);
        carpet.SetActive(true);
        Frame();
        // With the carpet down at start, the raised collider is off.
        Assert.False(raised.enabled);

        // Fully raised, the raised collider is on and both the lowered and the lamp colliders are
        // off. Lowering the carpet again turns the lamp collider back on.
        carpetInterp.Value = 1f;
        Frame();
        Assert.True(raised.enabled);
        Assert.False(lowered.enabled);
        Assert.False(lamp.enabled);
        carpetInterp.Value = 0f;
        Frame();
        Assert.True(lamp.enabled);

        // Starting from 2.7, grabbing the corner and holding the stick up for one second must
        // bring the lamp interpolator to 3, checked to two decimal places.
        lampInterp.Value = 2.7f;
        Grab(corner);
        Stick(0f, 0.5f);
        Run(1f);
        Assert.Equal(3f, lampInterp.Value, 2);
    }

    [Fact]
    public void TheWartSpinsWithTheStickAndTheUnlockedMouthSingsOnce()
    {
        // The face listens to both grab and release. Its wart collider is off until the face turns
        // it on.
        GameObject face = Inactive("Face");
        Listen(face, Events.EvtGrabbedWidget, "MsgGrabbedWidget");
        Listen(face, Events.EvtReleasedWidget, "MsgReleasedWidget");
        BedroomFace bf = face.AddComponent<BedroomFace>();
        BoxCollider wart = new GameObject("Wart").AddComponent<BoxCollider>();
        Interpolator swish = Interp(), faceInterp = Interp();
        InterpolatorControlledAnimation flourish = face.AddComponent<InterpolatorControlledAnimation>();
        InterpolatorControlledAnimation control = face.AddComponent<InterpolatorControlledAnimation>();
        Set(bf, "wartCollider", wart);
        Set(bf, "interpolator", faceInterp);
        Set(bf, "flourishAnimControl", flourish);
        Set(bf, "controlAnimControl", control);
        Set(bf, "wartSwishInterpolator", swish);
        Set(bf, "wartSwishLerp", 1f);
        face.SetActive(true);
        Frame();
        Assert.False(wart.enabled);

        // One turn of the stick, clockwise from the top, spins the wart once.
        Grab(wart.gameObject);
        // The flourish stays disabled while the wart is only held.
        Assert.False(flourish.enabled);
        // Five stick directions, 0.05 s each, trace one full clockwise turn that ends where it
        // began. With wartSwishLerp at 1, this leaves the swish interpolator at 1 to three
        // decimals.
        foreach (Vector3 v in new[] { Vector3.up, Vector3.right, Vector3.down, Vector3.left, Vector3.up })
        {
            Stick(v.x, v.y);
            Run(0.05f);
        }
        Assert.Equal(1f, swish.Value, 3);
        // On release, the flourish animation is enabled and the face interpolator reaches 1 within
        // one frame.
        Release();
        Frame();
        Assert.True(flourish.enabled);
        Assert.Equal(1f, faceInterp.Value);

        new GameObject("Vibration").AddComponent<Vibration>();
        GameObject mouth = Inactive("Mouth");
        Widget w = mouth.AddComponent<Widget>();
        w.colliderObject = mouth;
        Animation anim = w.animationCmp = mouth.AddComponent<Animation>();
        BoxCollider mouthCollider = mouth.AddComponent<BoxCollider>();
        mouth.AddComponent<AudioSource>();
        mouth.AddComponent<SimpleMouth>();
        mouth.AddComponent<WidgetHoverOneShot>().hoverClip = Clip("hover", 1f, anim);
        BedroomMouth bm = mouth.AddComponent<BedroomMouth>();
        GameObject tooth = new GameObject("Tooth");
        Set(bm, "mouthInterpolator", Interp());
        Set(bm, "animationComponent", anim);
        Set(bm, "startSingingClip", Clip("sing", 1f, anim));
        Set(bm, "unlockedHoverClip", Clip("hover open", 1f, anim));
        Set(bm, "toothThings", new List<GameObject> { tooth });
        mouth.SetActive(true);
        Frame();
        // The mouth starts locked, with its collider off.
        Assert.False(mouthCollider.enabled);

        // Arriving at the mouth while it is locked plays nothing.
        mouth.SendMessage("MsgArriveAtGnoggin", null);
        Assert.False(anim.IsPlaying("sing"));
        // Unlock turns the collider on and tags the mouth as Interactive.
        mouth.SendMessage("Unlock");
        Assert.True(mouthCollider.enabled);
        Assert.Equal("Interactive", mouth.tag);
        // Once unlocked, arriving plays the sing clip and hides the tooth object.
        mouth.SendMessage("MsgArriveAtGnoggin", null);
        Assert.True(anim.IsPlaying("sing"));
        Assert.False(tooth.activeSelf);
    }

    [Fact]
    public void TheFirstFlipRaisesTheGhostWithControlsOffAndOpensTheDesk()
    {
        // The head carries the Gnog tag, and its Flip call drives the flip that the ghost and the
        // desk listen for.
        GameObject head = new GameObject("Head");
        head.tag = "Gnog";
        GenericFacingControls facing = head.AddComponent<GenericFacingControls>();
        GameObject ghost = Inactive("Ghost");
        Listen(ghost, Events.EvtGnogStartFlip, "MsgGnogStartFlip");
        Animation ghostAnim = new GameObject("Ghost body").AddComponent<Animation>();
        ghostAnim.playAutomatically = false;
        ghostAnim.clip = Clip("boo", 1f);
        Set(ghost.AddComponent<BedroomGhost>(), "ghostAnimation", ghostAnim);
        GameObject desk = Inactive("Desk");
        Listen(desk, Events.EvtGnogStartFlip, "MsgGnogStartFlip");
        Animation deskAnim = desk.AddComponent<Animation>();
        BedroomDesk bd = desk.AddComponent<BedroomDesk>();
        Set(bd, "animationComponent", deskAnim);
        Set(bd, "animClip", Clip("drawer", 1f, deskAnim));
        ghost.SetActive(true);
        desk.SetActive(true);
        // controlsOff follows whichever of the two control events was pushed last.
        bool controlsOff = false;
        EventManager.Register(Events.EvtControlsDisabled.ToString(), args => controlsOff = true);
        EventManager.Register(Events.EvtControlsEnabled.ToString(), args => controlsOff = false);
        Frame();

        // One frame after the first flip, the controls are off and the drawer clip is playing.
        facing.Flip();
        Frame();
        Assert.True(controlsOff);
        Assert.True(deskAnim.IsPlaying("drawer"));
        // At 0.8 s the ghost's animation is playing and the controls are still off. By 2.0 s the
        // controls are back on, and both the ghost and its body have been destroyed (== null is
        // Unity's destroyed check).
        Run(0.8f);
        Assert.True(ghostAnim.isPlaying);
        Assert.True(controlsOff);
        Run(1.2f);
        Assert.False(controlsOff);
        Assert.True(ghost == null);
        Assert.True(ghostAnim == null);
    }

    [Fact]
    public void TheNoseSniffsWhileHeldAndTheZitLightsWhenFacing()
    {
        // The camera sits at z = -10 facing +z, so a ray through the screen centre reaches the
        // nose at the origin. The mask ~0 accepts every layer.
        Camera cam = new GameObject("Gnah camera").AddComponent<Camera>();
        cam.transform.position = new Vector3(0f, 0f, -10f);
        GameObject nose = Inactive("Nose");
        nose.AddComponent<BoxCollider>();
        nose.AddComponent<AudioSource>();
        BedroomNose bn = nose.AddComponent<BedroomNose>();
        bn.gnahCam = cam;
        bn.noseClickMask = ~0;
        nose.SetActive(true);
        Frame();

        // While the button is held over the nose, its x scale is 1.5 and InputMutex.Any is false.
        // One second after release the scale is back to 1 and the mutex is taken again.
        EngineInput.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        EngineInput.SetMouseButton(0, true);
        Frame();
        Assert.Equal(1.5f, nose.transform.localScale.x, 3);
        Assert.False(InputMutex.Any);
        EngineInput.SetMouseButton(0, false);
        Run(1f);
        Assert.Equal(1f, nose.transform.localScale.x, 3);
        Assert.True(InputMutex.Any);

        GameObject zit = Inactive("Zit");
        Listen(zit, Events.EvtGrabbedWidget, "MsgGrabbedWidget");
        SphereCollider zitCollider = zit.AddComponent<SphereCollider>();
        Renderer face = zit.AddComponent<MeshRenderer>();
        Renderer side = MetaPrefab.Child(zit, "side").AddComponent<MeshRenderer>();
        Receiver constellations = new GameObject("Constellations").AddComponent<Receiver>();
        BedroomZit bz = zit.AddComponent<BedroomZit>();
        Interpolator headFacing = Interp();
        Set(bz, "gnahFacingInterpolator", headFacing);
        bz.constellations = constellations.gameObject;
        // The four materials are only compared by reference with Assert.Same, so each one needs to
        // be a distinct instance.
        bz.offFaceMaterial = new Material((Shader)null);
        bz.offSideMaterial = new Material((Shader)null);
        bz.onFaceMaterial = new Material((Shader)null);
        bz.onSideMaterial = new Material((Shader)null);
        zit.SetActive(true);
        Frame();
        // At start, the side renderer shows the off material.
        Assert.Same(bz.offSideMaterial, side.sharedMaterial);

        // This first grab comes before MsgEnableZit, and with head facing still 0 the face keeps
        // its off material after 1.6 s.
        Grab(zit);
        zit.SendMessage("MsgEnableZit");
        Run(1.6f);
        Assert.Same(bz.offFaceMaterial, face.sharedMaterial);
        // Head facing at 2 switches both the face and the side to their on materials.
        headFacing.Value = 2f;
        Run(1.6f);
        Assert.Same(bz.onFaceMaterial, face.sharedMaterial);
        Assert.Same(bz.onSideMaterial, side.sharedMaterial);
        // A grab on the lit zit turns its collider off briefly; it is back on within 0.2 s.
        Grab(zit);
        Assert.False(zitCollider.enabled);
        Run(0.2f);
        Assert.True(zitCollider.enabled);
        // The receiver heard a deny and then a click, one for each of the two grabs in turn.
        Assert.Equal(new[] { "deny", "click" }, constellations.heard);
    }

    // ---- synth ----

    static SynthSequencerButtonResponse Pad(string name, bool on)
    {
        // Each pad gets a one-second mono clip at 44100 Hz. playOnAwake is off, so only the
        // sequencer starts it, and the pad interpolator's value of 1 or 0 marks it switched on or
        // off.
        GameObject pad = Inactive(name);
        AudioSource src = pad.AddComponent<AudioSource>();
        src.playOnAwake = false;
        src.clip = AudioClip.Create(name, 44100, 1, 44100, false);
        SynthSequencerButtonResponse response = pad.AddComponent<SynthSequencerButtonResponse>();
        response.synthParticles = pad.AddComponent<ParticleSystem>();
        pad.AddComponent<Interpolator>().Value = on ? 1f : 0f;
        pad.SetActive(true);
        return response;
    }

    [Fact]
    public void TheSequencerSoundsTheSwitchedOnPadsOfItsActiveWiresOnEachNote()
    {
        SynthSequencerButtonResponse[] pads = { Pad("Pad 1", true), Pad("Pad 2", false), Pad("Pad 3", true) };
        GameObject obj = new GameObject("Sequencer");
        SynthSequencer seq = obj.AddComponent<SynthSequencer>();
        seq.sequencerButtons = pads;
        // Going by the assertions below, the first entry of an ordering picks the pad for Note1: 1
        // gives pads[0] and 3 gives pads[2]. Every later entry is 2, the switched-off pad.
        // seqOrdering3 is all zeros and its wire stays off.
        seq.seqOrdering1 = new[] { 1, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 };
        seq.seqOrdering2 = new[] { 3, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 };
        seq.seqOrdering3 = new int[12];
        seq.onWires1 = Interp();
        seq.onWires2 = Interp();
        seq.onWires3 = Interp();
        seq.onWires1.Value = 1f;
        obj.AddComponent<FireMessageFromAnimation>();
        AnimationClip loop = Clip("Sequence", 1f);                      // the looping clip's events push the notes
        loop.wrapMode = WrapMode.Loop;
        // Note1 fires at 0.1 s and Note2 at 0.6 s of each one-second loop.
        loop.AddEvent(At(0.1f, "FireCustomMessage", "Note1"));
        loop.AddEvent(At(0.6f, "FireCustomMessage", "Note2"));
        obj.AddComponent<Animation>().clip = loop;

        Run(0.2f);
        // By 0.2 s, Note1 on wire 1 has sounded pads[0] and given it exactly one more particle
        // than the switched-off pad.
        Assert.True(pads[0].GetComponent<AudioSource>().isPlaying);
        Assert.Equal(pads[1].synthParticles.particleCount + 1, pads[0].synthParticles.particleCount);
        Assert.False(pads[1].GetComponent<AudioSource>().isPlaying);
        Assert.False(pads[2].GetComponent<AudioSource>().isPlaying);
        // By 0.7 s, Note2 has fired, and the third pad is still silent.
        Run(0.5f);
        Assert.False(pads[2].GetComponent<AudioSource>().isPlaying);

        // Only wire 2 is active now, so Note1 in the next loop, at 1.1 s, sounds pads[2].
        seq.onWires1.Value = 0f;
        seq.onWires2.Value = 1f;
        Run(0.5f);                                                      // Note1 again on the next loop
        Assert.True(pads[2].GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void AClipsFireMessageEventPushesTheEventItNames()
    {
        List<string> pushed = new List<string>();
        // Every event name is registered, so any wrong event pushed would also show up in the
        // list.
        foreach (string name in System.Enum.GetNames(typeof(Events)))
        {
            EventManager.Register(name, args => pushed.Add(name));
        }
        GameObject obj = new GameObject("Clip");
        obj.AddComponent<FireMessageFromAnimation>();
        AnimationClip clip = Clip("Pause", 1f);
        // intParameter carries the enum value, and the pushed name shows that FireMessage turns it
        // back into the event's name.
        clip.AddEvent(new AnimationEvent { time = 0.5f, functionName = "FireMessage", intParameter = (int)Events.EvtPause });
        obj.AddComponent<Animation>().clip = clip;

        Run(0.7f);
        Assert.Equal(new[] { "EvtPause" }, pushed);
    }

    [Fact]
    public void AnEffectWaitsForTheBeatAndTheButtonsAllTurnOff()
    {
        // The looping four-second beat clip at 60 bpm gives one beat per second.
        GameObject obj = new GameObject("Beat");
        AudioSource beat = obj.AddComponent<AudioSource>();
        beat.clip = AudioClip.Create("beat", 4 * 44100, 1, 44100, false);
        beat.loop = true;
        AudioSource sfx = obj.AddComponent<AudioSource>();
        sfx.playOnAwake = false;
        sfx.clip = AudioClip.Create("sfx", 44100, 1, 44100, false);
        SynthWaitToPlayOnBeat wait = obj.AddComponent<SynthWaitToPlayOnBeat>();
        wait.watchedInterpolator = Interp();
        wait.musicBpm = 60;
        wait.beatSrcAudio = beat;
        wait.sfxAudio = sfx;
        beat.Play();
        Run(0.3f);
        // The trigger comes at 0.3 s. At 0.9 s the effect has not played, and by 1.1 s it has, so
        // it waited for the beat at 1.0 s.
        wait.watchedInterpolator.Value = 1f;
        Run(0.6f);
        Assert.False(sfx.isPlaying);
        Run(0.2f);
        Assert.True(sfx.isPlaying);

        GameObject button = WidgetObject("Synth button");
        AnimationClip press = Clip("press", 0.2f, button.GetComponent<Animation>());
        SimpleButton sb = button.AddComponent<SimpleButton>();
        Set(sb, "pressOnClip", press);
        Set(sb, "releaseOffClip", Clip("release", 0.2f, button.GetComponent<Animation>()));
        // The button starts pressed, so after half a second its interpolator sits at 1.
        Set(sb, "startsPressed", true);
        Set(sb, "onLerp", 1f);
        Set(sb, "offLerp", 1f);
        button.SetActive(true);
        SynthAnimationButtonControl control = obj.AddComponent<SynthAnimationButtonControl>();
        control.buttons = new[] { sb };
        Run(0.5f);
        Assert.Equal(1f, sb.interpolator.Value);
        // The message goes to the object holding SynthAnimationButtonControl. One frame later the
        // button is no longer tapped and its interpolator is 0.
        obj.SendMessage("TurnOffAllButtons");
        Frame();
        Assert.False(sb.Tapped);
        Assert.Equal(0f, sb.interpolator.Value);
    }

    [Fact]
    public void SpacePulsesTheSurfaceAndBSendsOneWobble()
    {
        GameObject surfaceObj = new GameObject("Surface");
        Material surface = surfaceObj.AddComponent<MeshRenderer>().material;
        surfaceObj.AddComponent<SynthSurface>();
        GameObject camObj = Inactive("Camera");
        camObj.AddComponent<Camera>();
        SynthScreenWobble wobble = camObj.AddComponent<SynthScreenWobble>();
        wobble.centrePoint = new GameObject("Centre").transform;
        wobble.waveSpeedCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        camObj.SetActive(true);
        Frame();
        // The surface's _Ampl is 0 before any input.
        Assert.Equal(0f, surface.GetFloat("_Ampl"));

        // A Space press of one frame sets _Ampl to 14.4, and within a second it decays below 0.1.
        EngineInput.SetKey(KeyCode.Space, true);
        Frame();
        EngineInput.SetKey(KeyCode.Space, false);
        Assert.Equal(14.4f, surface.GetFloat("_Ampl"), 3);
        Run(1f);
        Assert.True(surface.GetFloat("_Ampl") < 0.1f);

        // The engine renders the camera through OnRenderImage: the crest follows the curve while the wave runs and
        // stays where the last rendered frame left it.
        Material mat = (Material)typeof(UnityStandardAssets.ImageEffects.ImageEffectBase)
            .GetProperty("material", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(wobble);
        // The wobble's material is read by reflection because ImageEffectBase keeps that property
        // non-public.
        EngineInput.SetKey(KeyCode.B, true);
        Frame();
        EngineInput.SetKey(KeyCode.B, false);
        Run(0.5f);
        // With the linear curve, the crest is at 0.5 half a second into the wave. At 1.1 s it
        // holds at 1, the end of the curve.
        Assert.Equal(0.5f, mat.GetFloat("_CrestDist"), 1);
        Run(0.6f);
        Assert.Equal(1f, mat.GetFloat("_CrestDist"), 1);
    }

    // ---- elevator ----

    static SimpleTap Key(string name, float timeBeforeReturn)
    {
        // Each key is a widget that is tapped by a grab. Whether and when it returns depends on
        // timeBeforeReturn, and releaseImmediately is turned off.
        GameObject obj = WidgetObject(name);
        SimpleTap tap = obj.AddComponent<SimpleTap>();
        tap.interpolator = Interp();
        Set(tap, "timeBeforeReturn", timeBeforeReturn);
        Set(tap, "releaseImmediately", false);
        obj.SetActive(true);
        return tap;
    }

    [Fact]
    public void WhenAllFourArePaidTheCarouselReturnsToTheLandladyAndTheLevelEnds()
    {
        CarouselControlsAdvanced carousel = new GameObject("Carousel").AddComponent<CarouselControlsAdvanced>();
        // The floor button starts down, so the test can check that finishing the level puts it
        // back to 0.
        SimpleTap button = Key("Floor button", -1f);
        button.interpolator.Value = 1f;
        GameObject obj = Inactive("Elevator");
        ElevatorMaster em = obj.AddComponent<ElevatorMaster>();
        Interpolator lady = Interp(), bath = Interp(), screens = Interp(), bedroom = Interp(), end = Interp();
        Set(em, "allElevatorButtons", new[] { button });
        Set(em, "landladyInterp", lady);
        Set(em, "bathroomInterp", bath);
        Set(em, "screensInterp", screens);
        Set(em, "bedroomInterp", bedroom);
        Set(em, "endBurglarInterp", end);
        foreach (string field in new[] { "bathroomToLandlady", "screensToLandlady", "bedroomToLandlady" })
        {
            Set(em, field, new GameObject(field).AddComponent<CarouselAnimation>());
        }
        obj.SetActive(true);
        // With three of the four interpolators at 1, the carousel does not move.
        lady.Value = screens.Value = bedroom.Value = 1f;
        Run(0.1f);
        Assert.False(carousel.Rotating);

        // Setting the fourth interpolator starts the carousel. At 0.5 s it is turning and the end
        // interpolator is still 0.
        bath.Value = 1f;
        Run(0.5f);
        Assert.True(carousel.Rotating);
        Assert.Equal(0f, end.Value);
        // By 1.1 s the rotation has stopped, the end interpolator is at 1 and the floor button is
        // back up.
        Run(0.6f);
        Assert.False(carousel.Rotating);
        Assert.Equal(1f, end.Value);
        Assert.Equal(0f, button.interpolator.Value);
    }

    [Fact]
    public void ThePasswordPadCountsKeysOnlyWhenPoweredAndOpensOnTheRightCode()
    {
        SimpleTap[] keys = { Key("Key 1", 0.1f), Key("Key 2", 0.1f), Key("Key 3", 0.1f) };
        Animator[] lights = { new GameObject("Light 1").AddComponent<Animator>(), new GameObject("Light 2").AddComponent<Animator>(), new GameObject("Light 3").AddComponent<Animator>() };
        Interpolator electricity = Interp(), pc = Interp(), solved = Interp();
        GameObject obj = Inactive("Password");
        ElevatorPasswordWatcher watcher = obj.AddComponent<ElevatorPasswordWatcher>();
        Set(watcher, "electricityOnInterpolator", electricity);
        Set(watcher, "pcPoweredInterpolator", pc);
        Set(watcher, "passwordSolvedInterpolator", solved);
        Set(watcher, "pwLightAnimComps", lights);
        Set(watcher, "clipLightFailed", Clip("failed", 0.5f));
        Set(watcher, "buttonsLeftToRight", keys);
        // The correct code is keys[2], keys[0], keys[1]. Each light counts one entered key: after
        // two keys, lights[1] is pressed.
        Set(watcher, "correctPassword", new[] { keys[2], keys[0], keys[1] });
        obj.SetActive(true);
        Frame();

        // Grabs each listed key in turn with 0.2 s between them, so each tap is counted
        // separately.
        System.Action<int[]> press = order =>
        {
            foreach (int i in order)
            {
                Grab(keys[i].gameObject);
                Run(0.2f);
            }
        };
        // A key pressed while the power is off lights nothing.
        press(new[] { 2 });
        Assert.False(lights[0].GetBool("isPressed"));

        electricity.Value = pc.Value = 1f;
        Frame();
        Assert.True(lights[0].GetBool("isPowered"));
        press(new[] { 0, 1 });
        Assert.True(lights[1].GetBool("isPressed"));
        // Completing 0, 1, 2 is the wrong order. After 1.2 s the lights are cleared and the pad is
        // still unsolved.
        press(new[] { 2 });
        Run(1.2f);
        Assert.False(lights[0].GetBool("isPressed"));
        Assert.Equal(0f, solved.Value);

        // A tap made before the power dropped does not count once it is back.
        press(new[] { 2 });
        // Cutting and restoring the power between the first key and the rest means 2, 0, 1 does
        // not open the pad. The extra 2 and the wait that follow clear the wrong entry again.
        electricity.Value = 0f;
        Frame();
        electricity.Value = 1f;
        Frame();
        press(new[] { 0, 1 });
        Run(0.5f);
        Assert.Equal(0f, solved.Value);
        press(new[] { 2 });
        Run(1.2f);

        // Entered in one powered run, 2, 0, 1 solves the pad, and the third light shows it has
        // won.
        press(new[] { 2, 0, 1 });
        Run(0.5f);
        Assert.Equal(1f, solved.Value);
        Assert.True(lights[2].GetBool("hasWon"));
    }

    [Fact]
    public void TheSequencerWinsOnTheRightOrderAndFailsOnAWrongGrab()
    {
        Widget[] widgets = new Widget[3];
        for (int i = 0; i < widgets.Length; i++)
        {
            widgets[i] = new GameObject("Widget " + i).AddComponent<Widget>();
            widgets[i].colliderObject = widgets[i].gameObject;
        }
        GameObject obj = Inactive("Sequence");
        PasswordSequencer seq = obj.AddComponent<PasswordSequencer>();
        // The widgets must be grabbed in the order 1, 0, 2.
        seq.widgetPressOrder = new[] { widgets[1], widgets[0], widgets[2] };
        obj.SetActive(true);
        Frame();

        Grab(widgets[1].gameObject);
        // Grabbing an unrelated object in the middle does not break the sequence: the win
        // interpolator still reaches 1 and the fail interpolator stays 0.
        Grab(new GameObject("Elsewhere"));
        Grab(widgets[0].gameObject);
        Grab(widgets[2].gameObject);
        Run(0.1f);
        Assert.Equal(1f, seq.winInterpolator.Value);
        Assert.Equal(0f, seq.failInterpolator.Value);

        // A wrong second grab, widget 2 instead of widget 0, sets fail to 1 and win back to 0.
        Grab(widgets[1].gameObject);
        Grab(widgets[2].gameObject);
        Run(0.1f);
        Assert.Equal(0f, seq.winInterpolator.Value);
        Assert.Equal(1f, seq.failInterpolator.Value);
    }

    // ---- log ----

    [Fact]
    public void ATapOnABranchWhileTheWormIsOutFeedsTheBirdAndAMissResets()
    {
        Animation bird = new GameObject("Bird").AddComponent<Animation>();
        LogBirdWormController.BranchAndWorm[] branches = new LogBirdWormController.BranchAndWorm[5];
        TapOneShot[] taps = new TapOneShot[5];
        for (int i = 0; i < branches.Length; i++)
        {
            // Each branch is a tappable widget. Its worm object stays inactive and only holds the
            // components the controller may destroy. Every clip plays on the bird's Animation.
            GameObject branch = WidgetObject("Branch " + i);
            taps[i] = branch.AddComponent<TapOneShot>();
            taps[i].animClip = Clip("tap", 0.1f, branch.GetComponent<Animation>());
            Set(taps[i], "releaseImmediately", false);
            branch.SetActive(true);
            GameObject worm = Inactive("Worm " + i);
            branches[i] = new LogBirdWormController.BranchAndWorm
            {
                branch = branch,
                fireFailAnimComp = worm.AddComponent<FireAnimationOnInterpolator>(),
                fireSuccessAnimComp = worm.AddComponent<FireAnimationOnInterpolator>(),
                wormIdle = worm.AddComponent<IdleAnimation>(),
                wormIdleAnim = Clip("worm idle", 1f, bird),
                wormIsOut = Interp(),
                animFail = Clip("miss", 0.5f, bird),
                animSuccess = Clip("eat", 0.5f, bird),
            };
        }
        GameObject obj = Inactive("Log");
        Set(obj.AddComponent<LogBirdWormController>(), "animComp", bird);
        Set(obj.GetComponent<LogBirdWormController>(), "branchesAndWorms", branches);
        obj.SetActive(true);
        Frame();

        // A tap while no worm is out comes back up within 0.1 s, and that branch's worm components
        // are left as they are.
        Grab(branches[0].branch);
        Frame();
        Assert.Equal(1f, taps[0].interpolator.Value);
        Run(0.1f);
        Assert.Equal(0f, taps[0].interpolator.Value);
        Assert.True(branches[0].wormIdle != null);

        // With branch 3's worm out, a tap destroys that worm's idle and its fail component, and
        // leaves branch 0 as it was.
        branches[3].wormIsOut.Value = 1f;
        Grab(branches[3].branch);
        Run(0.1f);
        Assert.True(branches[3].wormIdle == null);
        Assert.True(branches[3].fireFailAnimComp == null);
        Assert.Equal(0f, taps[3].interpolator.Value);
        Assert.True(branches[0].wormIdle != null);
    }

    // ---- deer ----

    [Fact]
    public void TheDeerSegmentsUnlockInOrder()
    {
        List<MooseMamaDeerMovement.MamaSegment> segments = new List<MooseMamaDeerMovement.MamaSegment>();
        for (int i = 0; i < 3; i++)
        {
            // Each segment is a widget with its own collider; the controller turns these colliders
            // on and off to lock and unlock segments.
            Widget w = new GameObject("Segment " + i).AddComponent<Widget>();
            w.colliderObject = w.gameObject;
            w.gameObject.AddComponent<BoxCollider>();
            segments.Add(new MooseMamaDeerMovement.MamaSegment
            {
                segmentWidget = w,
                segmentInterpolator = Interp(),
                unlockPrev = new MooseMamaDeerMovement.LockInterps(),
                unlockNext = new MooseMamaDeerMovement.LockInterps(),
            });
        }
        GameObject obj = Inactive("Mama deer");
        Set(obj.AddComponent<MooseMamaDeerMovement>(), "mamaSegments", segments);
        obj.SetActive(true);
        Frame();
        // Only the first segment can be grabbed at start.
        Assert.True(segments[0].segmentWidget.GetComponent<Collider>().enabled);
        Assert.False(segments[1].segmentWidget.GetComponent<Collider>().enabled);

        // At 0.97 the first segment unlocks the second segment but not the third.
        segments[0].segmentInterpolator.Value = 0.97f;
        Frame();
        Assert.True(segments[1].segmentWidget.GetComponent<Collider>().enabled);
        Assert.False(segments[2].segmentWidget.GetComponent<Collider>().enabled);
        // Setting the second segment to 1 unlocks the third and logs a line starting with
        // "Unlocking 1".
        segments[1].segmentInterpolator.Value = 1f;
        Frame();
        Assert.True(segments[2].segmentWidget.GetComponent<Collider>().enabled);
        Assert.Contains(logs, l => l.StartsWith("Unlocking 1"));
        // Dropping the first segment back to 0.5 locks the second segment again.
        segments[0].segmentInterpolator.Value = 0.5f;
        Frame();
        Assert.False(segments[1].segmentWidget.GetComponent<Collider>().enabled);
    }

    [Fact]
    public void TheAntlerValvesAllWithinTenDegreesSetThePuzzle()
    {
        Transform reference = new GameObject("Reference").transform;
        Transform[] valves = { new GameObject("Valve 1").transform, new GameObject("Valve 2").transform };
        // With the reference at identity, a valve at 40 degrees of yaw keeps the result at 0.
        valves[1].rotation = Quaternion.Euler(0f, 40f, 0f);
        GameObject obj = Inactive("Antlers");
        AntlerValveOrientationPuzzle puzzle = obj.AddComponent<AntlerValveOrientationPuzzle>();
        Interpolator result = Interp();
        Set(puzzle, "rotatingObjects", valves);
        Set(puzzle, "referenceObject", reference);
        Set(puzzle, "resultInterpolator", result);
        obj.SetActive(true);
        Run(0.1f);
        Assert.Equal(0f, result.Value);

        // At 8 degrees, both valves are within range and the result is 1. Pitching the other valve
        // by 12 degrees drops it back to 0, so every valve is checked, not just one.
        valves[1].rotation = Quaternion.Euler(0f, 8f, 0f);
        Run(0.1f);
        Assert.Equal(1f, result.Value);
        valves[0].rotation = Quaternion.Euler(12f, 0f, 0f);
        Run(0.1f);
        Assert.Equal(0f, result.Value);
    }

    // ---- telescope ----

    [Fact]
    public void UpAndDownCycleTheTelescopeCamerasAndTheTrackballDrivesXAndY()
    {
        CursorControls cursor = new GameObject("Cursor").AddComponent<CursorControls>();
        // The cursor is switched to continuous mode before the trackball is grabbed.
        cursor.SetMode(CursorControls.InputMode.Continuous);
        GameObject ball = Inactive("Trackball");
        ball.AddComponent<Widget>().colliderObject = ball;
        TelescopeTrackball trackball = ball.AddComponent<TelescopeTrackball>();
        trackball.xInterpolator = Interp();
        trackball.yInterpolator = Interp();
        Set(trackball, "movementInterpolator", Interp());
        Set(trackball, "xLerp", 1f);
        Set(trackball, "yLerp", 1f);
        Set(trackball, "releaseLerp", 1f);
        ball.SetActive(true);

        TelescopeSceneCamera[] cams = new TelescopeSceneCamera[3];
        for (int i = 0; i < cams.Length; i++)
        {
            GameObject c = Inactive("Scene camera " + i);
            c.AddComponent<Camera>();
            cams[i] = c.AddComponent<TelescopeSceneCamera>();
            // Every scene camera shares the trackball's interpolators: x drives the camera's x,
            // and the trackball's y drives its z.
            Set(cams[i], "xinterpolator", trackball.xInterpolator);
            Set(cams[i], "zinterpolator", trackball.yInterpolator);
            c.SetActive(true);
        }
        GameObject obj = Inactive("Telescope");
        TelescopeMaster master = obj.AddComponent<TelescopeMaster>();
        Renderer screen = obj.AddComponent<MeshRenderer>();
        Material good = new Material((Shader)null), bad = new Material((Shader)null);
        Set(master, "telescopeScreenRenderer", screen);
        Set(master, "sceneCameras", cams);
        Set(master, "tvGoodMaterial", good);
        Set(master, "tvBadMaterial", bad);
        obj.SetActive(true);
        Frame();
        // At start, the screen shows the bad material.
        Assert.Same(bad, screen.sharedMaterial);

        // Presses and releases a key over two frames, so each call counts as one press.
        System.Action<KeyCode> key = k =>
        {
            EngineInput.SetKey(k, true);
            Frame();
            EngineInput.SetKey(k, false);
            Frame();
        };
        // Up switches the screen to the good material and enables camera 0 alone.
        key(KeyCode.UpArrow);
        Assert.Same(good, screen.sharedMaterial);
        Assert.True(cams[0].GetComponent<Camera>().enabled);
        Assert.False(cams[1].GetComponent<Camera>().enabled);
        // Down switches back to the bad material. A second Down leaves cameraState at 2, with only
        // camera 2 enabled among those checked.
        key(KeyCode.DownArrow);
        Assert.Same(bad, screen.sharedMaterial);
        key(KeyCode.DownArrow);
        Assert.Equal(2, master.cameraState);
        Assert.True(cams[2].GetComponent<Camera>().enabled);
        Assert.False(cams[0].GetComponent<Camera>().enabled);

        Vector3 start = cams[2].transform.position;
        // While the ball is held, the stick values pass straight to the x and y interpolators,
        // because all the lerps are 1. Camera 2 then moves to +x and -z, and the ball turns.
        Grab(ball);
        Stick(0.5f, -0.25f);
        Run(0.1f);
        Assert.Equal(0.5f, trackball.xInterpolator.Value, 3);
        Assert.Equal(-0.25f, trackball.yInterpolator.Value, 3);
        Assert.True(cams[2].transform.position.x > start.x);
        Assert.True(cams[2].transform.position.z < start.z);
        Assert.NotEqual(Quaternion.identity, ball.transform.rotation);
        // After release, the x interpolator is back at 0 within 0.1 s.
        Release();
        Run(0.1f);
        Assert.Equal(0f, trackball.xInterpolator.Value);
    }

    // ---- demo and test content ----

    [Fact]
    public void TheDemoCarouselSpawnsRisingHeadsAndTheKidTestFiresItsTriggers()
    {
        GameObject head = EngineLoop.CreatePrefab("Demo head");
        PsvrDemoCarousel carousel = new GameObject("Carousel").AddComponent<PsvrDemoCarousel>();
        carousel.headBucket.Add(head);
        carousel.riseSpeed = 5f;
        // The flip time is fixed at 0.5 s by setting the minimum equal to the maximum.
        carousel.minFlipTime = carousel.maxFlipTime = 0.5f;
        carousel.flipLerp = 1f;
        Run(2.1f);
        // After 2.1 s, exactly one head has been spawned. Its active child sits 3 units from the
        // head's root.
        Transform root = Assert.Single(carousel.GetComponentsInChildren<PsvrDemoCarouselHead>()).transform;
        Assert.True(root.GetChild(0).gameObject.activeSelf);
        Assert.Equal(3f, root.GetChild(0).localPosition.magnitude, 2);
        // 0.6 s later, the root has risen above y = -3 and the child has flipped 180 degrees.
        // After another 1.6 s, the head has been destroyed.
        Run(0.6f);
        Assert.True(root.position.y > -3f);
        Assert.Equal(180f, Quaternion.Angle(Quaternion.identity, root.GetChild(0).localRotation), 1);
        Run(1.6f);
        Assert.True(root == null);

        Animator kid = new GameObject("Kid").AddComponent<Animator>();
        new GameObject("Test").AddComponent<KidAnimationTest>().kidAnimator = kid;
        // Holding the left arrow sets the kid's "lt 90" parameter and leaves "rt 90" unset.
        EngineInput.SetKey(KeyCode.LeftArrow, true);
        Frame();
        Assert.True(kid.GetBool("lt 90"));
        Assert.False(kid.GetBool("rt 90"));
    }
}

/*
 * What reacts to the head's facing. The head is a GenericFacingControls tagged "Gnog"; a
 * flip is its Flip(), as the controls call it. Listeners a scene holds in the inspector are
 * SendMessageOnEvent components with their event and message set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

/// <summary>
/// Each test builds one or more heads and the reacting components on inactive objects, activates
/// them, then drives flips with Frame and Run and checks what each component did.
/// </summary>
public class FacingTests : GameTest
{
    /// <summary>
    /// Records, in order, every argument that reaches the two messages tests route to it, so
    /// assertions can check both what was heard and in which order.
    /// </summary>
    class Listener : MonoBehaviour
    {
        public readonly List<string> heard = new List<string>();
        void MsgHeard(string arg) { heard.Add(arg); }
        void MsgControlsDisabled(bool recentre) { heard.Add("disabled " + recentre); }
    }

    /// <summary>A listener that stops listening when it hears its event.</summary>
    class OnceListener : MonoBehaviour
    {
        /// <summary>
        /// Deregisters its own SendMessageOnEvent while that event is being delivered; the last
        /// test checks that the next listener still hears the event.
        /// </summary>
        void MsgHeard(string arg) { GetComponent<SendMessageOnEvent>().Deregister(); }
    }

    /// <summary>
    /// Puts a fresh head on an active object tagged "Gnog"; tests call it twice when a second head
    /// is needed whose flips must be ignored.
    /// </summary>
    static GenericFacingControls Head()
    {
        GameObject head = new GameObject("Head");
        head.tag = "Gnog";
        return head.AddComponent<GenericFacingControls>();
    }

    /// <summary>What the inspector sets up: an event forwarded as a message to obj.</summary>
    /// <summary>An inactive object, so components get their fields before Awake, as a scene loads them.</summary>
    [Fact]
    public void AFlipFiresTheEventMessageAnimationAndInterpolatorOfItsHead()
    {
        GenericFacingControls head = Head();
        GenericFacingControls otherHead = Head();
        int paused = 0;
        // Counts EvtPause pushes, the event FireEventOnFlip is set to send when this head flips.
        EventManager.Register(Events.EvtPause.ToString(), args => paused++);

        GameObject obj = Inactive("Reactions");
        FireEventOnFlip fireEvent = obj.AddComponent<FireEventOnFlip>();
        fireEvent.watchedHead = head;
        // StartFromFace fires as the flip begins, so one frame after Flip the pause count is
        // already 1 while the StopAtBack message has not arrived.
        fireEvent.flipType = FireEventOnFlip.FlipType.StartFromFace;
        fireEvent.eventType = Events.EvtPause;
        FireMessageOnFlip fireMessage = obj.AddComponent<FireMessageOnFlip>();
        fireMessage.watchedHead = head;
        // StopAtBack delivers only after the flip has ended facing the background, which the test
        // checks after a further half second.
        fireMessage.flipType = FireMessageOnFlip.FlipType.StopAtBack;
        fireMessage.msgName = "MsgHeard";
        fireMessage.msgArg = "back";
        Listener listener = obj.AddComponent<Listener>();
        Animation anim = obj.AddComponent<Animation>();
        AnimationClip clip = new AnimationClip { name = "turn" };
        // The single linear curve gives the clip a length of one second.
        clip.SetCurve("", typeof(Transform), "x", AnimationCurve.Linear(0f, 0f, 1f, 1f));
        anim.AddClip(clip, clip.name);
        FireAnimationOnFlip fireAnim = obj.AddComponent<FireAnimationOnFlip>();
        fireAnim.watchedHead = head;
        fireAnim.animationComponent = anim;
        fireAnim.animClip = clip;
        fireAnim.fireInfo = new FireAnimationOnFlip.FireAnimInfo { flipType = FireAnimationOnFlip.FlipType.StopAtBack, stopAnimClips = new AnimationClip[0] };
        FireInterpolatorOnFlip fireInterp = obj.AddComponent<FireInterpolatorOnFlip>();
        fireInterp.interpolator = Interp();
        // Activating and then stepping one frame lets every component start before any head flips.
        obj.SetActive(true);
        Frame();

        // Another head's flip starts nothing here but FireInterpolatorOnFlip, which listens to any head.
        otherHead.Flip();
        // Half a second after the other head's flip, nothing bound to head may have responded.
        Run(0.5f);
        Assert.Equal(0, paused);
        Assert.Empty(listener.heard);
        Assert.False(anim.IsPlaying("turn"));
        // Interp() starts the interpolator at 0, so a value above 0.9 shows the other head's flip
        // drove it.
        Assert.True(0.9f < fireInterp.interpolator.Value);

        head.Flip();
        Frame();
        Assert.Equal(1, paused);
        Assert.Empty(listener.heard);
        Run(0.5f);
        // By now the flip has finished facing the background, so the StopAtBack message and
        // animation must both have fired.
        Assert.True(head.FacingBackground);
        Assert.Equal(new[] { "back" }, listener.heard);
        Assert.True(anim.IsPlaying("turn"));
    }

    [Fact]
    public void AFlipEventCarriesTheArgumentSetOnItsComponent()
    {
        GenericFacingControls head = Head();
        GameObject obj = Inactive("Reactions");
        Listener listener = obj.AddComponent<Listener>();
        // Both routes are added before the FireEventOnFlip components, so each event they push
        // reaches Listener as a message.
        Listen(obj, Events.EvtGnogLevelActivated, "MsgHeard");
        Listen(obj, Events.EvtControlsDisabled, "MsgControlsDisabled");
        FireEventOnFlip withArg = obj.AddComponent<FireEventOnFlip>();
        withArg.watchedHead = head;
        withArg.eventType = Events.EvtGnogLevelActivated;
        withArg.eventArg = "synth";
        FireEventOnFlip withoutArg = obj.AddComponent<FireEventOnFlip>();
        withoutArg.watchedHead = head;
        withoutArg.eventType = Events.EvtControlsDisabled;
        withoutArg.eventArg = "";                                       // an unset string field, as the inspector keeps it
        obj.SetActive(true);
        Frame();

        head.Flip();
        Frame();
        // The expected order matches the order the two FireEventOnFlip components were added; the
        // second entry shows the event without an argument arriving at MsgControlsDisabled as
        // false.
        Assert.Equal(new[] { "synth", "disabled False" }, listener.heard);
    }

    [Fact]
    public void AQueuedAnimationWaitsForItsOwnHeadToArrive()
    {
        WidgetScene.Cursor();
        GenericFacingControls head = Head();
        GenericFacingControls otherHead = Head();
        int locked = 0;
        // The test expects exactly one EvtControlsDisabled push, and only after the watched head
        // flips.
        EventManager.Register(Events.EvtControlsDisabled.ToString(), args => locked++);
        GameObject obj = Inactive("Queued");
        Animation anim = obj.AddComponent<Animation>();
        FireQueuedAnimation queued = obj.AddComponent<FireQueuedAnimation>();
        queued.watchedHead = head;
        queued.animationComponent = anim;
        queued.animClip = Clip("nod", 1f, anim);
        obj.SetActive(true);
        Frame();

        // A full second after the other head's flip, the controls are still on and the clip has
        // not started.
        otherHead.Flip();
        Run(1f);
        Assert.Equal(0, locked);
        Assert.False(anim.IsPlaying("nod"));
        head.Flip();
        // One second after its own head flips, the controls have been disabled once and the queued
        // clip is playing.
        Run(1f);
        Assert.Equal(1, locked);
        Assert.True(anim.IsPlaying("nod"));
    }

    [Fact]
    public void TurningBackMidFlipEndsTheFlipFacingTheCamera()
    {
        GenericFacingControls head = Head();
        Frame();
        head.Flip();
        Frame();
        // Flip(false), called one frame into the flip, turns it back; after a second the head must
        // be at rest and facing the camera.
        head.Flip(false);
        Run(1f);
        Assert.False(head.Flipping);
        Assert.True(head.FacingCamera);
    }

    [Fact]
    public void ObserversFollowTheSideNowFacing()
    {
        GenericFacingControls head = Head();
        GameObject obj = Inactive("Observers");
        FireInterpolatorOnHeadFacing onBack = obj.AddComponent<FireInterpolatorOnHeadFacing>();
        // MetaPrefab.Set writes a field by its name, for fields the test sets that way rather than
        // by member access.
        MetaPrefab.Set(onBack, "watchedHead", head);
        MetaPrefab.Set(onBack, "desiredDirection", FacingDirection.Back);
        onBack.interpolator = Interp();
        HeadIsFacingCamera facing = obj.AddComponent<HeadIsFacingCamera>();
        facing.watchedHead = head;
        facing.interpolator = Interp();

        BoxCollider frontCollider = obj.AddComponent<BoxCollider>();
        EnableColliderOnFacing onFront = obj.AddComponent<EnableColliderOnFacing>();
        MetaPrefab.Set(onFront, "facingObserver", head);
        MetaPrefab.Set(onFront, "enabledDirection", FacingDirection.Front);
        // This route delivers EvtGnogStopFlip to the object as MsgGnogStopFlip, as a scene would
        // wire it for EnableColliderOnFacing.
        Listen(obj, Events.EvtGnogStopFlip, "MsgGnogStopFlip");
        // This collider sits on its own object and is reached only through the colliders array.
        BoxCollider backCollider = new GameObject("Back").AddComponent<BoxCollider>();
        EnableCollidersOnFacing collidersOnBack = obj.AddComponent<EnableCollidersOnFacing>();
        MetaPrefab.Set(collidersOnBack, "facingObserver", head);
        MetaPrefab.Set(collidersOnBack, "enabledDirection", FacingDirection.Back);
        MetaPrefab.Set(collidersOnBack, "colliders", new Collider[] { backCollider });

        Listener backScript = new GameObject("Back script").AddComponent<Listener>();
        // Starts disabled; EnableComponentsOnHead is expected to enable it only while the watched
        // side, Back, is facing.
        backScript.enabled = false;
        EnableComponentsOnHead components = obj.AddComponent<EnableComponentsOnHead>();
        components.watchedHead = head;
        components.watchedSide = FacingDirection.Back;
        components.components.Add(backScript);

        obj.AddComponent<MeshRenderer>();
        MetaPrefab.Set(obj.AddComponent<BackgroundFromFacing>(), "gnogFacing", head.transform);
        AudioSource src = obj.AddComponent<AudioSource>();
        obj.AddComponent<AudioLowPassFilter>();
        AudioFacingObserver audio = obj.AddComponent<AudioFacingObserver>();
        audio.watchedHead = head;
        // 0.2 is the source volume expected while the head faces the background; while it faces
        // the camera the volume stays at 1.
        MetaPrefab.Set(audio, "insideVolume", 0.2f);
        obj.SetActive(true);
        Run(0.1f);

        // At the start the head faces the camera, so the front-side observers are on and the
        // back-side ones are off.
        Assert.Equal(0f, onBack.interpolator.Value);
        Assert.True(frontCollider.enabled);
        Assert.False(backCollider.enabled);
        Assert.False(backScript.enabled);
        // The material's _Value reads 1 while the head faces the camera and 0 while it faces the
        // background.
        Assert.Equal(1f, obj.GetComponent<Renderer>().material.GetFloat("_Value"), 2);
        Assert.Equal(1f, src.volume, 2);

        head.Flip();
        Run(1f);
        Assert.True(head.FacingBackground);
        Assert.Equal(1f, onBack.interpolator.Value, 2);
        Assert.False(frontCollider.enabled);
        Assert.True(backCollider.enabled);
        Assert.True(backScript.enabled);
        Assert.Equal(0f, obj.GetComponent<Renderer>().material.GetFloat("_Value"), 2);
        Assert.Equal(0.2f, src.volume, 2);

        // A second flip brings the head back to the camera, and every observer must return to its
        // front-side state.
        head.Flip();
        Run(1f);
        Assert.Equal(0f, onBack.interpolator.Value, 2);
        Assert.Equal(1f, facing.interpolator.Value, 2);
        Assert.True(frontCollider.enabled);
        Assert.False(backScript.enabled);
    }

    [Fact]
    public void FocusDrivesTheHeadActiveInterpolatorAndTheCarouselVolume()
    {
        GenericFacingControls head = Head();
        GameObject obj = Inactive("Focus");
        SetInterpolatorWhenHeadActive active = obj.AddComponent<SetInterpolatorWhenHeadActive>();
        active.watchedHead = head;
        active.resultInterpolator = Interp();
        AudioMixer mixer = new AudioMixer();
        CarouselHeadVolumeControl volume = obj.AddComponent<CarouselHeadVolumeControl>();
        volume.watchedHead = head;
        volume.amxMixer = mixer;
        volume.volumeName = "HeadVol";
        // With offLerp at 1, the volume is expected to reach -80 dB within 0.1 s of the head
        // losing focus.
        volume.offLerp = 1f;
        obj.SetActive(true);
        Run(0.1f);
        float db;
        Assert.Equal(1f, active.resultInterpolator.Value);
        // While the head is in focus, the mixer parameter must be readable and at 0 dB.
        Assert.True(mixer.GetFloat("HeadVol", out db));
        Assert.Equal(0f, db);

        // Clearing focus is the only change; both the interpolator and the mixer volume must
        // follow it.
        head.IsInFocus = false;
        Run(0.1f);
        Assert.Equal(0f, active.resultInterpolator.Value);
        mixer.GetFloat("HeadVol", out db);
        Assert.Equal(-80f, db);
    }

    [Fact]
    public void CarouselVolumeWithoutAHeadRemovesItself()
    {
        // The object is active but no watched head is set, so after one frame the component logs
        // an error and is gone.
        GameObject obj = new GameObject("Volume");
        obj.AddComponent<CarouselHeadVolumeControl>();
        Frame();
        // OnLog prefixes non-Log entries with their type, hence the "Error: " in the expected
        // text.
        Assert.Contains("Error: Component needs watched head!", logs);
        Assert.Null(obj.GetComponent<CarouselHeadVolumeControl>());
    }

    [Fact]
    public void AnInterpolatorGatesFlipsAndAnotherStartsOne()
    {
        GenericFacingControls head = Head();
        Interpolator gate = Interp();
        GameObject obj = Inactive("Gate");
        EnableHeadFlipOnInterpolator enable = obj.AddComponent<EnableHeadFlipOnInterpolator>();
        enable.watchedHead = head;
        enable.watchedInterpolator = gate;
        obj.SetActive(true);
        Frame();
        // The gate is at 0, so this flip is blocked and the head still faces the camera.
        head.Flip();
        Run(0.5f);
        Assert.True(head.FacingCamera);

        // Raising the gate to 1 and stepping one frame lets the next Flip through.
        gate.Value = 1f;
        Frame();
        head.Flip();
        Run(0.5f);
        Assert.True(head.FacingBackground);

        // FireHeadFlipOnInterpolator turns the head back by itself, with the controls off meanwhile.
        Interpolator trigger = Interp();
        bool controlsOff = false;
        EventManager.Register(Events.EvtControlsDisabled.ToString(), args => controlsOff = true);
        EventManager.Register(Events.EvtControlsEnabled.ToString(), args => controlsOff = false);
        GameObject auto = Inactive("Auto flip");
        FireHeadFlipOnInterpolator fire = auto.AddComponent<FireHeadFlipOnInterpolator>();
        MetaPrefab.Set(fire, "headToFlip", head);
        MetaPrefab.Set(fire, "interpolator", trigger);
        // The head already faces the background here, the side that allows this component to flip
        // it.
        MetaPrefab.Set(fire, "sideAllowingFlip", FacingDirection.Back);
        MetaPrefab.Set(fire, "flipDirection", FireHeadFlipOnInterpolator.FlipDirection.CW);
        // Empty arrays are passed where the component expects arrays of extra clips and
        // components.
        MetaPrefab.Set(fire, "otherBeforeFlipAnimClips", new AnimationClip[0]);
        MetaPrefab.Set(fire, "blendedBeforeAnims", new BlendedAnimation[0]);
        MetaPrefab.Set(fire, "otherAfterFlipAnimClips", new AnimationClip[0]);
        MetaPrefab.Set(fire, "enableComponentsOnFire", new MonoBehaviour[0]);
        auto.SetActive(true);
        // Before the trigger rises, the component leaves the head where it is.
        Run(0.5f);
        Assert.True(head.FacingBackground);

        trigger.Value = 1f;
        Run(0.5f);
        // Half a second after the trigger rises, the controls are off and the head has not yet
        // come round.
        Assert.True(controlsOff);
        Assert.True(head.FacingBackground);
        Run(1.5f);
        // After another 1.5 s, the head faces the camera again and EvtControlsEnabled has turned
        // the controls back on.
        Assert.True(head.FacingCamera);
        Assert.False(controlsOff);
    }

    [Fact]
    public void AListenerThatStopsListeningOnAnEventLetsTheNextOneHearIt()
    {
        // This listener registers before next, and it deregisters on the first event it hears.
        GameObject once = new GameObject("Once");
        once.AddComponent<OnceListener>();
        Listen(once, Events.EvtPause, "MsgHeard");
        Listener next = new GameObject("Next").AddComponent<Listener>();
        Listen(next.gameObject, Events.EvtPause, "MsgHeard");
        EventManager.Push(Events.EvtPause.ToString(), "pause");
        EventManager.Push(Events.EvtPause.ToString(), "again");
        // Next must hear both pushes, so removing the first listener during delivery must not skip
        // next.
        Assert.Equal(new[] { "pause", "again" }, next.heard);
    }
}

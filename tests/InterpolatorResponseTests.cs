/*
 * Animation responses and visual and audio responses to an interpolator.
 */
using UnityEngine;
using UnityEngine.U2D;
using Xunit;
using static InterpolatorLogicTests;

public class InterpolatorResponseTests : GameTest
{
    [Fact]
    public void AnimationsAndAnimatorsFollowTheInterpolator()
    {
        Interpolator i = Interp(0);
        Animation anim = new GameObject("Anim").AddComponent<Animation>();
        AnimationClip on = Clip("on", 1, anim), off = Clip("off", 1, anim), scrub = Clip("scrub", 2, anim);
        // The on clip plays when i rises past the on threshold and the off clip below the off
        // threshold, both with no crossfade.
        Make<FireAnimationOnInterpolator>("interpolator", i,
            "allClips", new[] { new AnimCompAndClip { animationComp = anim, animationClip = on, fadeLength = 0 } },
            "allClipsOff", new[] { new AnimCompAndClip { animationComp = anim, animationClip = off, fadeLength = 0 } });
        // Scrubs the scrub clip so that its normalized time equals i, as the 0.95 and 0.05 checks
        // show.
        Make<ConnectAnimationToInterpolator>("animComp", anim, "animClip", scrub, "interpolator", i);
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        controller.AddState("Idle");
        controller.AddState("Wave");
        // Idle and Wave states, with the trigger wave moving Idle to Wave.
        controller.AddTransition("Idle", "wave", "Wave");
        Animator animator = new GameObject("Animator").AddComponent<Animator>();
        animator.runtimeAnimatorController = controller;
        // The bool open is set while i is above 0.5 and cleared below it.
        Make<FireAnimatorBooleanOnInterpolator>("anim", animator, "animBoolName", "open", "watchedInterpolator", i, "threshold", 0.5f);
        Make<FireAnimatorTriggerOnInterpolator>("anim", animator, "animTriggerName", "wave", "watchedInterpolator", i);
        Frame();

        i.Value = 0.95f;
        Frame();
        Assert.True(anim.IsPlaying("on"));
        Assert.Equal(0.95f, anim["scrub"].normalizedTime, 4);
        Assert.True(animator.GetBool("open"));
        // The Wave state is checked one frame after the trigger fires.
        Frame();
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Wave"));

        // Between the thresholds nothing changes; below offThresh the off clip takes over.
        i.Value = 0.3f;
        Frame();
        Assert.True(anim.IsPlaying("on"));
        // 0.3 leaves the on clip playing but is below the bool's 0.5 threshold, so open is
        // cleared.
        Assert.False(animator.GetBool("open"));
        i.Value = 0.05f;
        Frame();
        Assert.False(anim.IsPlaying("on"));
        Assert.True(anim.IsPlaying("off"));
        Assert.Equal(0.05f, anim["scrub"].normalizedTime, 4);
    }

    [Fact]
    public void FrozenClipsThatTookTheControlsHandThemBackBeforeTheirResponseGoes()
    {
        Interpolator i = Interp(0);
        Animation anim = new GameObject("Anim").AddComponent<Animation>();
        AnimationClip clip = Clip("idle", 1, anim);
        int handedBack = 0;
        // Counts EvtControlsEnabled events, the signal that the controls have been handed back.
        EventManager.Register(Events.EvtControlsEnabled.ToString(), args => handedBack++);
        // disableCursorWhileAnimating takes the controls while the clip plays, and
        // destroyWhenActivated removes the component once it is done.
        StopAnimationsOnInterpolator stop = Make<StopAnimationsOnInterpolator>("interpolator", i,
            "clipsToStop", new[] { new StopAnimationsOnInterpolator.StopAnim { animationComp = anim, animationClip = clip } },
            "destroyWhenActivated", true, "disableCursorWhileAnimating", true);

        i.Value = 0.95f;
        Frame();
        Assert.True(anim.IsPlaying("idle"));
        // Stopping the clip by hand ends the animation the component is waiting on.
        anim.Stop("idle");
        Frame();
        Frame();
        // Exactly one hand-back is expected. The destroyed component then converts to false
        // through Unity's bool operator.
        Assert.Equal(1, handedBack);
        Assert.False(stop);
    }

    [Fact]
    public void ClipEventValuesSwitchObjectsOnWhileAtTheirTarget()
    {
        Animation anim = new GameObject("Anim").AddComponent<Animation>();
        SetAnimationEventValue value = anim.gameObject.AddComponent<SetAnimationEventValue>();
        anim.clip = Clip("frames", 1, anim);                            // its events set the value, then move it on
        // The value becomes 1 at 0.25 s and 2 at 0.75 s.
        anim.clip.AddEvent(new AnimationEvent { time = 0.25f, functionName = "SetValue", intParameter = 1 });
        anim.clip.AddEvent(new AnimationEvent { time = 0.75f, functionName = "SetValue", intParameter = 2 });
        GameObject lamp = Inactive("Lamp");
        Make<EnableGameObjectsOnAnimationValues>("gameObjects", new[] { lamp }, "animatorFrames",
            new[] { new EnableGameObjectsOnAnimationValues.AnimationEventThing { watchedComponent = value, targetValue = 1 } });

        // At 0.5 s the value is 1, the lamp's target, so the lamp is on; at 1 s it is 2 and the
        // lamp is off again.
        Run(0.5f);
        Assert.True(lamp.activeSelf);
        Run(0.5f);
        Assert.False(lamp.activeSelf);
    }

    [Fact]
    public void VisualAndAudioResponsesFollowTheInterpolator()
    {
        Interpolator i = Interp(0);
        GameObject body = new GameObject("Body");
        // body stays inactive until all its components have their fields set, so they wake fully
        // filled in.
        body.SetActive(false);
        Renderer renderer = body.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = new Material(Shader.Find("Unlit")) { color = new Color(1, 1, 1, 0.8f) };
        MetaPrefab.Set(body.AddComponent<AlphaFromInterpolator>(), "interpolator", i);
        ParticleSystem particles = body.AddComponent<ParticleSystem>();
        ParticleSystemEmissionOnInterpolator emission = body.AddComponent<ParticleSystemEmissionOnInterpolator>();
        emission.interpolator = i;
        emission.maxRate = 20;
        SpinObserver spin = body.AddComponent<SpinObserver>();
        spin.interpolator = i;
        spin.spinMult = 360;
        body.SetActive(true);
        Material scrolling = new Material(Shader.Find("Unlit"));
        Make<UvScrollObserver>("interpolator", i, "scrollMult", new Vector2(2, 0), "scrollingMaterial", scrolling);
        AudioSource source = new GameObject("Audio").AddComponent<AudioSource>();
        Make<DriveAudioVolumeWithInterpolator>("srcAudio", source, "interpolator", i, "minVol", 0.2f);
        PitchedAudioOnInterpolatorBeat beats = Make<PitchedAudioOnInterpolatorBeat>("interpolator", i, "srcAudio", source,
            "audioClip", AudioClip.Create("tick", 4410, 1, 44100, false), "beatFrequency", 0.25f);
        Interpolator wheel = Interp(0.55f);
        AudioBucketOnInterpolatorBeat bucket = new GameObject("Bucket").AddComponent<AudioBucketOnInterpolatorBeat>();
        bucket.interpolator = wheel;
        bucket.srcAudio = source;
        bucket.sfxBucket = new[] { new SoundEffectBasic { snd = AudioClip.Create("clack", 4410, 1, 44100, false) } };
        SpriteAtlas atlas = new SpriteAtlas();
        // Sprites f000, f001 and f002; ToString("000") pads k to three digits.
        for (int k = 0; k < 3; k++) atlas.Add(new Sprite { name = "f" + k.ToString("000") });
        SpriteRenderer sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>();
        Make<SpriteAtlasAnimator>("atlas", atlas, "spriteBaseStr", "f", "spriteRenderer", sprite, "frameRate", 0.8f);
        Frame();
        // The atlas hands back copies whose names end in (Clone).
        Assert.Equal("f000(Clone)", sprite.sprite.name);

        // Eased from 0 to 0.5, the value passes two beats of 0.25.
        i.GoTo(new SmoothingData(0.5f, 0.2f), Smoothing.LowPass);
        wheel.GoTo(new SmoothingData(0.75f, 0.2f), Smoothing.LowPass);
        Run(1f);
        Assert.Equal(0.5f, i.Value);
        // Expected values at i = 0.5: alpha 0.8 × 0.5 = 0.4 on renderer.material, the renderer's
        // own instance; emission 20 × 0.5 = 10; spin 360 × 0.5 = 180°; UV offset 2 × 0.5 = 1 on x.
        Assert.Equal(0.4f, renderer.material.color.a, 4);
        Assert.Equal(10f, particles.emissionRate, 4);
        Assert.Equal(180f, Quaternion.Angle(Quaternion.identity, body.transform.localRotation), 1);
        Assert.Equal(new Vector2(1, 0), scrolling.mainTextureOffset);
        // Volume runs up from minVol: 0.2 + (1 − 0.2) × 0.5 = 0.6.
        Assert.Equal(0.6f, source.volume, 4);
        int shots = 0;
        // The beat component's one-shots are counted on its own object's AudioSources. They stay
        // apart from source's count below, which holds only the bucket's two.
        foreach (AudioSource s in beats.GetComponents<AudioSource>()) shots += s.oneShotCount;
        Assert.Equal(2, shots);
        // From 0.55 to 0.75 in beats of 0.1: 0.6 and 0.7.
        Assert.Equal(2, source.oneShotCount);
        // At frameRate 0.8, one second moves the sprite on by a single frame, to f001.
        Assert.Equal("f001(Clone)", sprite.sprite.name);
    }

    [Fact]
    public void ATextureSwapStartsPartwayWithThreeWrongTextures()
    {
        Renderer painting = new GameObject("Painting").AddComponent<MeshRenderer>();
        Texture[] wrong = { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
        // driveInterpolator starts at 2, above 1, and resultInterpolator at its default. The first
        // frame must show one of the three wrong textures without logging an exception.
        Make<FlippingTextureSwap>("paintingSurfaces", new[] { painting.gameObject }, "correctTexture", new Texture2D(1, 1),
            "incorrectTextures", wrong, "driveInterpolator", Interp(2), "resultInterpolator", Interp());
        Frame();
        Assert.Contains(painting.material.mainTexture, wrong);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void ASoundBucketWithoutTimeCodesRunsQuietly()
    {
        // The bucket's sound effect has no time codes set; 0.1 s of running must log no exception.
        Make<PlayAudioBucketOnInterpolator>("interpolator", Interp(), "srcAudio", new GameObject("Audio").AddComponent<AudioSource>(),
            "sfxBucket", new[] { new SoundEffectBasic { snd = AudioClip.Create("clack", 4410, 1, 44100, false) } });
        Run(0.1f);
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }
}

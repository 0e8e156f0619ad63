/*
 * The level select carousel (its intro, rotating, entering a level, the return from one, the game's
 * ending), the other level selects and the input hints. The carousel scene holds the
 * LevelSelectCarousel with its Animation and LevelMaster, a level root of boxes (each LevelSelectBox with its
 * clips, highlight interpolator and a head that looks around) and a widget root whose widgets open the boxes.
 */
using System.Collections.Generic;
using InControl;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using Xunit;
using Object = UnityEngine.Object;

public class LevelSelectTests : GameTest
{
    /// <summary>
    /// The name under which AddCarousel registers the scene and OpenCarousel loads it.
    /// </summary>
    internal const string Scene = "levelSelect-carousel";
    /// <summary>
    /// Box order around the carousel; AddCarousel gives each one a LevelSelectBox, a widget and a
    /// head.
    /// </summary>
    internal static readonly GameLevel[] Boxes = { GameLevel.NightBedroom, GameLevel.Synth, GameLevel.Candy, GameLevel.Elevator };

    /// <summary>
    /// Builds a head child tagged Gnog whose look tracking turns its Pitch and Yaw children.
    /// </summary>
    static GameObject Head(GameObject parent)
    {
        GameObject head = MetaPrefab.Child(parent, "Head");
        head.tag = "Gnog";
        head.AddComponent<GenericFacingControls>();
        head.AddComponent<GnogCursorFollow>();
        head.AddComponent<GnogJoystickWiggle>();
        GnogLookTracking look = head.AddComponent<GnogLookTracking>();
        MetaPrefab.Set(look, "vertAxis", MetaPrefab.Child(head, "Pitch").transform);
        MetaPrefab.Set(look, "horizAxis", MetaPrefab.Child(head, "Yaw").transform);
        return head;
    }

    /// <summary>Registers the carousel scene; setup may add to its root before it wakes.</summary>
    internal static void AddCarousel(System.Action<GameObject> setup = null, bool stayOnLast = false)
    {
        // The factory runs when the scene loads, not here, so setup and stayOnLast take effect at
        // load time.
        EngineLoop.RegisterScene(Scene, () =>
        {
            GameObject root = new GameObject("LevelSelect");
            // Kept inactive until every field and setup have run, so the carousel and the boxes
            // wake fully configured.
            root.SetActive(false);
            Animation anim = root.AddComponent<Animation>();
            // intro lasts 1 s and plays on the first visit; nth lasts 0.5 s and plays on later
            // ones.
            foreach (AnimationClip c in new[] { Clip("intro", 1f), Clip("nth", 0.5f) }) anim.AddClip(c, c.name);
            root.AddComponent<LevelMaster>().thisLevel = GameLevel.LevelSelectCarousel;
            LevelSelectCarousel carousel = root.AddComponent<LevelSelectCarousel>();
            GameObject levels = MetaPrefab.Child(root, "Levels"), widgets = MetaPrefab.Child(root, "Widgets");
            foreach (GameLevel level in Boxes)
            {
                GameObject box = MetaPrefab.Child(levels, "Box " + level);
                LevelSelectBox b = box.AddComponent<LevelSelectBox>();
                b.level = level;
                Animation banim = box.AddComponent<Animation>();
                foreach (string clip in new[] { "startUnlocked", "unlock", "select", "win" })
                {
                    // startUnlocked is 0.1 s and the rest 0.5 s. The select clip's event at its
                    // end calls LevelSelectedAnimEnded.
                    AnimationClip c = Clip(clip, clip == "startUnlocked" ? 0.1f : 0.5f);
                    if (clip == "select") c.AddEvent(At(0.5f, "LevelSelectedAnimEnded"));
                    banim.AddClip(c, clip);
                    // win goes to the public levelReturnWinClip. select maps to levelSelectClip,
                    // and the others to their name plus Clip, e.g. unlock becomes unlockClip.
                    if (clip == "win") b.levelReturnWinClip = c;
                    else MetaPrefab.Set(b, clip == "select" ? "levelSelectClip" : clip + "Clip", c);
                }
                MetaPrefab.Set(b, "animComp", banim);
                // This is the box's only Interpolator, which
                // Box(level).GetComponent<Interpolator>() reads as its highlight.
                MetaPrefab.Set(b, "highlightedInterpolator", box.AddComponent<Interpolator>());
                Head(box);
                GameObject widget = MetaPrefab.Child(widgets, "Widget " + level);
                // The widget is grabbed through the box's Lid. Its Interpolator becomes the box's
                // boxOpenInterpolator, so setting the widget's value to 1 opens that box.
                widget.AddComponent<Widget>().colliderObject = MetaPrefab.Child(box, "Lid");
                MetaPrefab.Set(b, "boxOpenInterpolator", widget.AddComponent<Interpolator>());
            }
            GameObject wipe = MetaPrefab.Child(root, "Wipe");
            wipe.AddComponent<MeshRenderer>();
            MetaPrefab.Set(carousel, "xfmLevelRoot", levels.transform);
            MetaPrefab.Set(carousel, "xfmWidgetRoot", widgets.transform);
            MetaPrefab.Set(carousel, "transitionSphereObj", wipe);
            MetaPrefab.Set(carousel, "introAnimClip", anim["intro"].clip);
            MetaPrefab.Set(carousel, "nthIntroAnimClip", anim["nth"].clip);
            MetaPrefab.Set(carousel, "srcSwoosh", root.AddComponent<AudioSource>());
            MetaPrefab.Set(carousel, "swooshHeadClips", new[] { AudioClip.Create("swoosh", 4410, 1, 44100, false) });
            MetaPrefab.Set(carousel, "srcsToFadeOut", new AudioSource[0]);
            // Both curves run linearly from 0 to 1.
            MetaPrefab.Set(carousel, "transitionCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
            MetaPrefab.Set(carousel, "returnWipeCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f));
            MetaPrefab.Set(carousel, "stayOnLastLevelUnlocked", stayOnLast);
            if (setup != null) setup(root);
            root.SetActive(true);
        });
    }

    /// <summary>Loads the carousel additively and activates it, as the title's Continue and the level end do.</summary>
    internal static void OpenCarousel()
    {
        // Frames run until the additive load is done; only then is the scene activated.
        AsyncOperation op = Gnog.Utility.LoadSceneAsync(Scene);
        while (!op.isDone) Frame();
        Gnog.Utility.ActivateNextScene(Scene);
    }

    static LevelSelectBox Box(GameLevel level) { return GameObject.Find("Box " + level).GetComponent<LevelSelectBox>(); }

    /// <summary>
    /// Carousel rotation, read as the Levels root's local yaw; with four boxes each turn is 90°.
    /// </summary>
    static float Yaw { get { return GameObject.Find("Levels").transform.localEulerAngles.y; } }

    /// <summary>
    /// Progress reported to the Unity social API, keyed by achievement ID; the active provider is
    /// cast to Local.
    /// </summary>
    internal static Dictionary<string, double> Reported { get { return ((Local)Social.Active).reportedProgress; } }

    /// <summary>A live Meta and the carousel opened past its nth-time intro.</summary>
    static void ReadyCarousel()
    {
        LevelTests.StartMeta();
        // Marking the intro as played makes the carousel open with the 0.5 s nth clip, which
        // Run(1f) lets finish.
        SaveGameSystem.Instance.SetBool("DATA_PLAYED_LVLSEL_INTRO", true);
        AddCarousel();
        OpenCarousel();
        Run(1f);
    }

    [Fact]
    public void TheFirstVisitPlaysTheIntroAndUnlocksTheFacingBoxThenLaterVisitsPlayTheShortOne()
    {
        LevelTests.StartMeta();
        AddCarousel();
        bool enabled = false;
        EventManager.Register(Events.EvtControlsEnabled.ToString(), args => enabled = true);
        OpenCarousel();
        // At 0.2 s the 1 s intro is playing.
        Run(0.2f);
        Animation anim = GameObject.Find("LevelSelect").GetComponent<Animation>();
        Assert.True(anim.IsPlaying("intro"));
        // At 1.4 s the intro flag is still unset and the controls are not yet enabled; both are
        // expected by 2.4 s.
        Run(1.2f);
        Assert.False(SaveGameSystem.Instance.GetBool("DATA_PLAYED_LVLSEL_INTRO"));
        Assert.False(enabled);
        Run(1f);
        Assert.True(SaveGameSystem.Instance.GetBool("DATA_PLAYED_LVLSEL_INTRO"));
        Assert.True(enabled);
        // The first visit unlocks NightBedroom, first in Boxes, and makes the carousel the current
        // level.
        Assert.Contains(GameLevel.NightBedroom, Object.FindObjectOfType<LevelProgression>().unlockedLevels);
        Assert.Equal(GameLevel.LevelSelectCarousel, GameLevelObserver.Instance.CurrentLevel);

        SceneManager.UnloadSceneAsync(Scene);
        Frame();
        OpenCarousel();
        Run(0.2f);
        // The unloaded scene's Animation is destroyed, so it compares equal to null; the reopened
        // scene has a new one, playing nth.
        Assert.True(anim == null);
        anim = GameObject.Find("LevelSelect").GetComponent<Animation>();
        Assert.True(anim.IsPlaying("nth"));
        Assert.False(anim.IsPlaying("intro"));
    }

    [Fact]
    public void AnUnknownReturnReasonLogsTheError()
    {
        GameObject meta = LevelTests.StartMeta();
        // A leaving token naming Synth, with no return reason set, is placed on the level
        // observer's object before the carousel opens.
        meta.GetComponentInChildren<GameLevelObserver>().gameObject.AddComponent<GameLevelLeavingToken>().level = GameLevel.Synth;
        AddCarousel();
        OpenCarousel();
        Frame();
        Assert.Contains("Error: [GNOG ERROR] LevelSelectCarousel starts with Unknown return-from-level reason.", logs);
    }

    [Fact]
    public void ArrowsPadAndWheelTurnTheCarouselOneBox()
    {
        ReadyCarousel();
        int turns = 0;
        EventManager.Register(Events.EvtLvlSelCarouselStartsRotating.ToString(), args => turns++);

        // The key is held for one frame only, and a single press turns one box.
        EngineInput.SetKey(KeyCode.RightArrow, true);
        Frame();
        EngineInput.SetKey(KeyCode.RightArrow, false);
        Run(1f);
        // Right turns to 270° (−90°), bringing Synth to the front: its highlight is 1 and
        // NightBedroom's is 0.
        Assert.Equal(270f, Yaw, 1);
        Assert.Equal(1f, Box(GameLevel.Synth).GetComponent<Interpolator>().Value, 2);
        Assert.Equal(0f, Box(GameLevel.NightBedroom).GetComponent<Interpolator>().Value, 2);

        InputManager.ActiveDevice.DPadRight.SetValue(1f);
        Frame();
        InputManager.ActiveDevice.DPadRight.SetValue(0f);
        Run(1f);
        // Pad right turns another 90°, to 180°.
        Assert.Equal(180f, Yaw, 1);

        EngineInput.SetAxis("Mouse ScrollWheel", 0.1f);
        Frame();
        EngineInput.SetAxis("Mouse ScrollWheel", 0f);
        Run(1f);
        // A positive wheel value turns the other way, back to 270°; the three turns have raised
        // three rotation events.
        Assert.Equal(270f, Yaw, 1);
        Assert.Equal(3, turns);

        // An Oculus remote's stick pushed aside turns it once until it comes back to the centre.
        UnityEngine.XR.XRDevice.isPresent = true;
        GameObject remote = new GameObject("Remote");
        remote.AddComponent<OculusWandControls>();
        remote.AddComponent<OVRTrackedRemote>().isActive = true;
        Frame();
        OVRInput.SetAxis(OVRInput.RawAxis2D.LThumbstick, new Vector2(-1f, 0f));
        Run(1f);
        OVRInput.SetAxis(OVRInput.RawAxis2D.LThumbstick, Vector2.zero);
        // The stick at −1 turns once, from 270° to 0°, and raises just one more event although
        // held for a second.
        Assert.Equal(0f, Yaw, 1);
        Assert.Equal(4, turns);
    }

    [Fact]
    public void AUiArrowPressedDuringTheIntroTurnsTheCarouselOneBoxAfterIt()
    {
        LevelTests.StartMeta();
        SaveGameSystem.Instance.SetBool("DATA_PLAYED_LVLSEL_INTRO", true);
        AddCarousel();
        OpenCarousel();
        Frame();
        // Called one frame after opening, while the nth intro still plays. The turn comes after
        // the intro and ends at 270°, where the right arrow also ends.
        Object.FindObjectOfType<LevelSelectCarousel>().UiButtonCarouselRotation(false);
        Run(2f);
        Assert.Equal(270f, Yaw, 1);
    }

    [Fact]
    public void OpeningABoxFliesIntoItsLevelAndUnloadsTheLevelSelect()
    {
        ReadyCarousel();
        LevelTests.LevelScene("synth", GameLevel.Synth);
        // A Burst child with a particle system and its renderer is added to the Synth box before
        // it opens.
        GameObject burst = MetaPrefab.Child(Box(GameLevel.Synth).gameObject, "Burst");
        burst.AddComponent<ParticleSystem>();
        burst.AddComponent<ParticleSystemRenderer>();

        // Setting this widget's interpolator opens Synth's box through its boxOpenInterpolator.
        GameObject.Find("Widget Synth").GetComponent<Interpolator>().Value = 1f;
        Run(1f);
        // One second in, the carousel is still active; by four seconds synth is active and the
        // carousel is unloaded.
        Assert.Equal(Scene, SceneManager.GetActiveScene().name);
        Run(3f);
        Assert.Equal("synth", SceneManager.GetActiveScene().name);
        Assert.False(SceneManager.GetSceneByName(Scene).isLoaded);
        Assert.Equal(GameLevel.Synth, GameLevelObserver.Instance.CurrentLevel);
    }

    [Fact]
    public void FinishingALevelMarksItAwardsItAndUnlocksItsSequelsOneByOne()
    {
        ReadyCarousel();
        // The carousel is unloaded while the level end is pushed, then reopened as if returning
        // from a level.
        SceneManager.UnloadSceneAsync(Scene);
        LevelProgression progress = Object.FindObjectOfType<LevelProgression>();
        // Synth's sequels are Candy, then Elevator.
        progress.levelSequels.Add(new LevelProgression.LevelSequels
        {
            finishedLevel = GameLevel.Synth,
            subsequentLevels = new[] { GameLevel.Candy, GameLevel.Elevator },
        });
        EventManager.Push(Events.EvtLevelReachedEndState.ToString(), new object[] { GameLevel.Synth });
        Frame();
        OpenCarousel();

        List<GameLevel> unlockOrder = new List<GameLevel>();
        // Polls for 600 frames and notes each box on the first frame its unlock clip plays, so
        // unlockOrder records the order in which unlocks start.
        for (int i = 0; i < 600; i++)
        {
            Frame();
            foreach (GameLevel level in Boxes)
                if (Box(level).GetComponent<Animation>().IsPlaying("unlock") && !unlockOrder.Contains(level)) unlockOrder.Add(level);
        }
        Assert.Contains(GameLevel.Synth, progress.completedLevels);
        Assert.Equal(100.0, Reported["ACHIEVEMENT_ID_FINISHED_SYNTH"]);
        Assert.Equal(new[] { GameLevel.Candy, GameLevel.Elevator }, unlockOrder);
        // The carousel ends at 270°, the yaw that faces Synth, and the leaving token has been
        // removed.
        Assert.Equal(270f, Yaw, 1);
        Assert.Null(Object.FindObjectOfType<GameLevelLeavingToken>());
    }

    static GameOutroMaster.Anim Ending(Animation anim, string clip)
    {
        // Each ending clip is 0.5 s long and is added to the given Animation under its own name.
        AnimationClip c = Clip(clip, 0.5f);
        anim.AddClip(c, clip);
        return new GameOutroMaster.Anim { animComp = anim, animClip = c };
    }

    /// <summary>The garage outro prefab the carousel loads from Resources: the animations the outro tiers use,
    /// the credits interpolators and the credit blocks. Its button and credit automation is left switched off:
    /// the test plays the credits through their interpolators.</summary>
    static void RegisterGarageOutro(List<GameOutroMaster.Anim> endings, int buttonClips)
    {
        GameObject pfb = EngineLoop.CreatePrefab("GarageOutro");
        GarageOutro go = pfb.AddComponent<GarageOutro>();
        go.animIntroGnog = MetaPrefab.Child(pfb, "Gnog").AddComponent<Animation>();
        go.animBgGnogs = MetaPrefab.Child(pfb, "BgGnogs").AddComponent<Animation>();
        go.animGarageHead = MetaPrefab.Child(pfb, "GarageHead").AddComponent<Animation>();
        // Five ending entries in play order across the three animations; gnog clips come both
        // first and last.
        endings.Add(Ending(go.animIntroGnog, "gnog1"));
        endings.Add(Ending(go.animIntroGnog, "gnog2"));
        endings.Add(Ending(go.animBgGnogs, "bg"));
        endings.Add(Ending(go.animGarageHead, "head"));
        endings.Add(Ending(go.animIntroGnog, "gnog3"));
        GameObject credits = MetaPrefab.Child(pfb, "Credits");
        go.startCreditsInterp = MetaPrefab.Child(credits, "Start").AddComponent<Interpolator>();
        go.creditsFadeAudio = MetaPrefab.Child(credits, "Fade").AddComponent<Interpolator>();
        go.creditsComplete = MetaPrefab.Child(credits, "Complete").AddComponent<Interpolator>();
        go.xfmSam = MetaPrefab.Child(credits, "Sam").transform;
        go.xfmEvvidor = MetaPrefab.Child(credits, "Evvidor").transform;
        MetaPrefab.Set(go, "xfmSonyPosition", MetaPrefab.Child(credits, "Sony").transform);
        MetaPrefab.Set(go, "xfmAfterSonyCredits", MetaPrefab.Child(credits, "AfterSony").transform);
        AnimationClip nonSony = Clip("creditsNoSony", 1f);
        MetaPrefab.Set(go, "nonSonyClip", nonSony);
        FireAnimationOnInterpolator fire = credits.AddComponent<FireAnimationOnInterpolator>();
        // buttonClips empty entries: 1 or 4 in the theory below.
        fire.allClips = new AnimCompAndClip[buttonClips];
        for (int i = 0; i < buttonClips; i++) fire.allClips[i] = new AnimCompAndClip();
        go.buttonFireAnims = new[] { fire };
        go.allButtonFireAnim = fire;
        MetaPrefab.Set(go, "fireAnim", fire);
        FireInterpolatorOnAnimationComp onComp = credits.AddComponent<FireInterpolatorOnAnimationComp>();
        onComp.animations = new[] { new AnimationComponentFrame() };
        go.animComp = onComp;
        MetaPrefab.Set(go, "creditMusicFade", onComp);
        FireInterpolatorOnAnimationComplete complete = credits.AddComponent<FireInterpolatorOnAnimationComplete>();
        MetaPrefab.Set(go, "creditComplete", complete);
        fire.enabled = onComp.enabled = complete.enabled = false;
        // Registered under the path that strGameOutroObjPath names in the test below.
        EngineLoop.RegisterResource("GarageOutro", pfb);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(4)]
    public void FinishingTheLastLevelRunsTheOutroCreditsAndReturnsToTheLogos(int buttonClips)
    {
        LevelTests.StartMeta();
        LevelProgression progress = Object.FindObjectOfType<LevelProgression>();
        // Every other listed level is already complete, so reaching Synth's goal counts as
        // finishing the last level.
        progress.completedLevels.AddRange(new[] { GameLevel.Candy, GameLevel.Elevator, GameLevel.ForestCabin,
            GameLevel.ForestLog, GameLevel.NightBedroom, GameLevel.Science, GameLevel.Shuttle, GameLevel.WaterSub });
        List<GameOutroMaster.Anim> endings = new List<GameOutroMaster.Anim>();
        RegisterGarageOutro(endings, buttonClips);
        AddCarousel(root =>
        {
            GameOutroMaster outro = root.AddComponent<GameOutroMaster>();
            // The carousel's own carouselEnd clip comes first, then the garage endings.
            outro.endingAnims1.Add(Ending(root.GetComponent<Animation>(), "carouselEnd"));
            outro.endingAnims1.AddRange(endings);
            MetaPrefab.Set(outro, "xfmLevelRoot", root.transform.Find("Levels"));
            MetaPrefab.Set(outro, "mobileMitarixCreditsPos", new Vector3(1f, 2f, 3f));
            // A mixer with a LevelSelect snapshot and a Faded one, which serves as the ending's
            // fade-out.
            AudioMixer mixer = new AudioMixer();
            mixer.AddSnapshot("LevelSelect");
            MetaPrefab.Set(outro, "snpEndingFadedOut", mixer.AddSnapshot("Faded"));
            LevelSelectCarousel carousel = root.GetComponent<LevelSelectCarousel>();
            // strGameOutroObjPath names the resource registered above; objUiHint is a Hint child
            // that must be gone by the ending.
            MetaPrefab.Set(carousel, "strGameOutroObjPath", "GarageOutro");
            MetaPrefab.Set(carousel, "objUiHint", MetaPrefab.Child(root, "Hint"));
        });
        LevelTests.AddLevel("synth", GameLevel.Synth);
        EngineLoop.RegisterScene("companyLogos", () => new GameObject("Logos"));
        LevelTests.SwapTo("synth");

        Screen.SetResolution(1024, 768, true);
        LevelTests.ReachGoal();
        Run(7f);
        // Seven seconds after the goal, the finished-game flag is saved, Synth is complete and
        // awarded, the hint is gone and the outro is in its furbelow phase. The finish-game
        // achievement waits for the credits.
        Assert.True(SaveGameSystem.Instance.GetBool("DATA_FINISHED_GAME_ONCE"));
        Assert.Contains(GameLevel.Synth, progress.completedLevels);
        Assert.Equal(100.0, Reported["ACHIEVEMENT_ID_FINISHED_SYNTH"]);
        Assert.Null(GameObject.Find("Hint"));
        GarageOutro garage = Object.FindObjectOfType<GarageOutro>();
        Assert.Null(GameObject.Find("Sony"));
        Assert.True(Object.FindObjectOfType<GameOutroMaster>().DoingFurbelow);
        Assert.False(Reported.ContainsKey("ACHIEVEMENT_ID_FINISHED_GAME"));

        // Starting the credits through their interpolator awards the finish-game achievement and
        // moves one credits transform to mobileMitarixCreditsPos, (1, 2, 3).
        garage.startCreditsInterp.Value = 1f;
        Run(1f);
        Assert.Equal(100.0, Reported["ACHIEVEMENT_ID_FINISHED_GAME"]);
        Assert.Equal(new Vector3(1f, 2f, 3f), garage.xfmSam.localPosition);
        Assert.Equal(LevelSelectTests.Scene, SceneManager.GetActiveScene().name);
        // Completing the credits makes companyLogos the active scene within 0.2 s.
        garage.creditsComplete.Value = 1f;
        Run(0.2f);
        Assert.Equal("companyLogos", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheWaitingRoomPlacesTheBuiltLevelsAndFliesIntoTheGrabbedOne()
    {
        GameObject meta = LevelTests.StartMeta();
        BuiltLevels built = meta.GetComponentInChildren<BuiltLevels>();
        // Only synth and candy are built, so Elevator's person must end up inactive.
        built.synth = built.candy = true;
        LevelTests.LevelScene("candy", GameLevel.Candy);
        AudioMixer mixer = new AudioMixer();
        mixer.AddSnapshot("Room");
        // The Silent snapshot must be current 2 s after Candy is grabbed.
        AudioMixerSnapshot silent = mixer.AddSnapshot("Silent");
        EngineLoop.RegisterScene("levelSelect-waitingRoom", () =>
        {
            GameObject root = new GameObject("Waiting room");
            root.SetActive(false);
            root.AddComponent<LevelMaster>().thisLevel = GameLevel.LevelSelectWaiting;
            GameObject room = MetaPrefab.Child(root, "Room");
            List<WaitingRoomLevelSelect.LevelPerson> people = new List<WaitingRoomLevelSelect.LevelPerson>();
            // Each level gets a person with a grab widget whose collider object is the widget
            // itself.
            foreach (GameLevel level in new[] { GameLevel.Synth, GameLevel.Elevator, GameLevel.Candy })
            {
                GameObject person = MetaPrefab.Child(room, "Person " + level);
                Widget widget = MetaPrefab.Child(person, "Grab " + level).AddComponent<Widget>();
                widget.colliderObject = widget.gameObject;
                people.Add(new WaitingRoomLevelSelect.LevelPerson { characterObj = person, personWidget = widget, xfmTarget = person.transform, gameLevel = level });
            }
            GameObject rt = MetaPrefab.Child(root, "Right"), lt = MetaPrefab.Child(root, "Left");
            // The left bound sits at x = 8 and the right bound at the origin.
            lt.transform.position = new Vector3(8f, 0f, 0f);
            Animation anim = root.AddComponent<Animation>();
            AnimationClip intro = Clip("roomIntro", 0.5f);
            // ClampForever holds the intro on its last frame.
            intro.wrapMode = WrapMode.ClampForever;
            anim.clip = intro;
            GameObject cam = MetaPrefab.Child(root, "Camera");
            cam.transform.position = new Vector3(0f, 0f, -10f);
            MetaPrefab.Child(root, "Head").AddComponent<GenericFacingControls>();
            MetaPrefab.Child(root, "Cursor").AddComponent<CursorControls>();
            WaitingRoomLevelSelect w = root.AddComponent<WaitingRoomLevelSelect>();
            // Name and value pairs, set by the loop below the same way Make does; swoopCurve is
            // flat at 0.
            object[] fields = { "carousel", room.AddComponent<CarouselControlsAdvanced>(), "xfmWaitingRoom", room.transform,
                "xfmCamera", cam.transform, "people", people.ToArray(), "xfmFurthestLt", lt.transform, "xfmFurthestRt", rt.transform,
                "animComp", anim, "introAnim", intro, "slideCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f),
                "swoopCurve", AnimationCurve.Linear(0f, 0f, 1f, 0f), "swoopTime", 1f, "srcAudio", root.AddComponent<AudioSource>(),
                "srcMusic", root.AddComponent<AudioSource>(), "musicCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f), "amxSilent", silent };
            for (int i = 0; i < fields.Length; i += 2) MetaPrefab.Set(w, (string)fields[i], fields[i + 1]);
            root.SetActive(true);
        });
        // Loaded and activated the same way as in OpenCarousel.
        AsyncOperation op = Gnog.Utility.LoadSceneAsync("levelSelect-waitingRoom");
        while (!op.isDone) Frame();
        Gnog.Utility.ActivateNextScene("levelSelect-waitingRoom");
        Run(1f);
        Assert.False(GameObject.Find("Room").transform.Find("Person Elevator").gameObject.activeSelf);
        // After one second Person Candy sits at x = 1, and the room's carousel is set to play its
        // intro.
        Assert.Equal(1f, GameObject.Find("Person Candy").transform.position.x, 3);
        Assert.True(GameObject.Find("Room").GetComponent<CarouselControlsAdvanced>().doIntroAnim);

        // Grabbing Candy's widget starts the flight: the room slides to x −0.5 by 0.55 s and −1 by
        // 2 s, and by 3 s candy is active and the waiting room unloaded.
        EventManager.Push(Events.EvtGrabbedWidget.ToString(), (object)GameObject.Find("Grab Candy"));
        Run(0.55f);
        Assert.Equal(-0.5f, GameObject.Find("Room").transform.position.x, 1);
        Run(1.45f);
        Assert.Same(silent, mixer.currentSnapshot);
        Assert.Equal(-1f, GameObject.Find("Room").transform.position.x, 3);
        Run(1f);
        Assert.Equal("candy", SceneManager.GetActiveScene().name);
        Assert.False(SceneManager.GetSceneByName("levelSelect-waitingRoom").isLoaded);
    }

    [Fact]
    public void ThePrototypeLevelSelectsSlideWithThePadAndPanAtTheScreenEdge()
    {
        // Both prototype scenes are appended to the build list so they can be loaded.
        List<string> build = new List<string>(MetaPrefab.BuildList) { "levelSelect", "levelSelect-surroundConveyor" };
        EngineLoop.SetBuildList(build.ToArray());
        LevelTests.EmptyScene("levelSelect");
        // A LevelSelectMaster must leave levelSelect as the active scene.
        new GameObject("Master").AddComponent<LevelSelectMaster>();
        Run(0.1f);
        Assert.Equal("levelSelect", SceneManager.GetActiveScene().name);

        GameObject[] strip = new GameObject[4];
        for (int i = 0; i < strip.Length; i++)
        {
            // Levels sit at x = 0, 1, 2 and 3. The UI's first frame wraps the last one to −1,
            // giving 0, 1, 2, −1.
            strip[i] = new GameObject("Level " + i);
            strip[i].transform.position = new Vector3(i, 0f, 0f);
        }
        LevelSelectComputerUi ui = new GameObject("Computer").AddComponent<LevelSelectComputerUi>();
        MetaPrefab.Set(ui, "orderedLevels", strip);
        Frame();
        Assert.Equal(-1f, strip[3].transform.position.x);
        InputManager.ActiveDevice.DPadLeft.SetValue(1f);
        Frame();
        InputManager.ActiveDevice.DPadLeft.SetValue(0f);
        Run(3f);
        // One step left subtracts 1 from each and wraps within −2..1: 0, 1, 2, −1 becomes −1, 0,
        // 1, −2.
        Assert.Equal(new[] { -1f, 0f, 1f, -2f }, System.Array.ConvertAll(strip, s => s.transform.position.x));
        InputManager.ActiveDevice.DPadLeft.SetValue(1f);                // left and right in one frame: one step left
        EngineInput.SetKey(KeyCode.RightArrow, true);
        Frame();
        InputManager.ActiveDevice.DPadLeft.SetValue(0f);
        EngineInput.SetKey(KeyCode.RightArrow, false);
        Run(3f);
        // Another step gives −2, −1, 0, 1, with −2 − 1 = −3 wrapping round to 1.
        Assert.Equal(new[] { -2f, -1f, 0f, 1f }, System.Array.ConvertAll(strip, s => s.transform.position.x));

        CursorControls cursor = new GameObject("Cursor").AddComponent<CursorControls>();
        GameObject world = new GameObject("World");
        LevelSelectCameraScreenPush push = MetaPrefab.Child(world, "Pusher").AddComponent<LevelSelectCameraScreenPush>();
        // maxX bounds the push. The cursor at screen x 0.3 must move the pusher past −0.3 within a
        // second.
        push.maxX = 5f;
        Frame();
        cursor.ForceScreenPosition(new Vector3(0.3f, 0f, 0f));
        Run(1f);
        Assert.True(push.transform.position.x < -0.3f);

        LevelTests.EmptyScene("levelSelect-surroundConveyor");
        // The Command button moves on to the surroundConveyor scene.
        InputManager.ActiveDevice.Command.SetValue(1f);
        Run(0.1f);
        Assert.Equal("levelSelect-surroundConveyor", SceneManager.GetActiveScene().name);
    }

    static Animator HintAnimator(GameObject obj)
    {
        Animator a = obj.AddComponent<Animator>();
        // Each hint object gets an Animator with an empty controller, whose bools the test reads
        // back.
        a.runtimeAnimatorController = new RuntimeAnimatorController();
        return a;
    }

    [Fact]
    public void TheDesktopKeepsTheMouseAndPadHintsAndFollowsTheLastInput()
    {
        LevelTests.StartMeta();
        GameObject hints = new GameObject("Hints");
        // Inactive while its fields are set, as in Make.
        hints.SetActive(false);
        LvlSelHintUi ui = hints.AddComponent<LvlSelHintUi>();
        Animator anim = HintAnimator(hints);
        GameObject mouse = new GameObject("Mouse hint"), pad = new GameObject("Pad hint"), pad3d = new GameObject("3D pad hint");
        MetaPrefab.Set(ui, "objMouseHints", new[] { mouse });
        MetaPrefab.Set(ui, "objJoystickHints", new[] { pad });
        MetaPrefab.Set(ui, "obj3dJoystickHints", new[] { pad3d });
        MetaPrefab.Set(ui, "animComp", anim);
        hints.SetActive(true);
        GameObject headset = new GameObject("Headset");
        headset.SetActive(false);
        VrManagerStandalone vrManager = headset.AddComponent<VrManagerStandalone>();
        // The manager is disabled; its m_vrLibrary still decides which of the two VR hint objects
        // survives.
        vrManager.enabled = false;
        MetaPrefab.Set(vrManager, "m_vrLibrary", StandaloneVrLibrary.Oculus);
        headset.SetActive(true);
        GameObject vr = new GameObject("VR hints");
        vr.SetActive(false);
        LvlSelVrHintUi vrUi = vr.AddComponent<LvlSelVrHintUi>();
        Animator vrAnim = HintAnimator(vr);
        GameObject oculusHints = new GameObject("Oculus hints"), viveHints = new GameObject("Vive hints");
        // With initialAppearDelay 0.5, the VR UI is not shown on the first frame after controls
        // are enabled, but is shown 0.6 s later.
        object[] vrFields = { "animComp", vrAnim, "objOculusHints", oculusHints, "objViveHints", viveHints, "initialAppearDelay", 0.5f };
        for (int i = 0; i < vrFields.Length; i += 2) MetaPrefab.Set(vrUi, (string)vrFields[i], vrFields[i + 1]);
        vr.SetActive(true);
        GameObject go = new GameObject("Go hints");
        HintAnimator(go);
        go.AddComponent<LvlSelOculusGoHintUi>();
        GameObject mobile = new GameObject("Mobile hints");
        mobile.AddComponent<LvlSelMobileUi>();

        GameObject intro = new GameObject("Intro hints");
        IntroUiHint introUi = intro.AddComponent<IntroUiHint>();
        GameObject introMouse = new GameObject("Intro mouse"), introPad = new GameObject("Intro pad"), introTouch = new GameObject("Intro touch");
        MetaPrefab.Set(introUi, "objMouse", new List<GameObject> { introMouse });
        MetaPrefab.Set(introUi, "objJoysticks", new List<GameObject> { introPad });
        MetaPrefab.Set(introUi, "objTouch", new List<GameObject> { introTouch });
        GameObject flaps = new GameObject("Flaps");
        IntroFlipFlapPlatformResolver resolver = flaps.AddComponent<IntroFlipFlapPlatformResolver>();
        Animator flap = HintAnimator(flaps);
        GameObject vive = new GameObject("Vive flap"), mouseFlap = new GameObject("Mouse flap");
        MetaPrefab.Set(resolver, "animFlap", flap);
        MetaPrefab.Set(resolver, "viveFlaps", new List<GameObject> { vive });
        MetaPrefab.Set(resolver, "mouseFlaps", new List<GameObject> { mouseFlap });
        // After 1.2 s the desktop setup must have destroyed the other platforms' hints and kept
        // the mouse and pad ones.
        Run(1.2f);

        Assert.True(pad3d == null);
        Assert.True(mobile == null);
        Assert.True(go == null);
        // Only the hint object matching the chosen VR library is kept.
        Assert.True(viveHints == null && oculusHints != null);
        Assert.True(intro == null);
        Assert.True(mouse != null && pad != null && introMouse != null);
        Assert.True(introPad == null && introTouch == null && vive == null && mouseFlap != null);
        // The flap starts on joystick.
        Assert.True(flap.GetBool("joystick"));

        // Mouse movement plus the controls-enabled event switch the desktop hints and the flap to
        // mouse.
        EngineInput.SetAxis("mouse x", 0.5f);
        EventManager.Push(Events.EvtControlsEnabled.ToString(), null);
        EngineInput.mousePosition = new Vector3(100f, 0f, 0f);
        Frame();
        EngineInput.SetAxis("mouse x", 0f);
        Assert.True(anim.GetBool("showMouse") && flap.GetBool("mouse"));
        Assert.False(vrAnim.GetBool("showUi"));
        Run(0.6f);
        Assert.True(vrAnim.GetBool("showUi"));
        // One pad press switches the hints back to the joystick.
        InputManager.ActiveDevice.DPadRight.SetValue(1f);
        Frame();
        InputManager.ActiveDevice.DPadRight.SetValue(0f);
        Assert.True(anim.GetBool("showJoystick"));
        Assert.False(anim.GetBool("showMouse"));
        // GoingToLevel clears the hints, and the component is gone after the next frame.
        ui.GoingToLevel();
        Frame();
        Assert.True(ui == null);
        Assert.False(anim.GetBool("showJoystick"));
    }
}

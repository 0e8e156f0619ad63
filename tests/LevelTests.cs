/*
 * The logos, a level's bootstrap, the garage intro, the level end and its routing, and the demo endings.
 * A level scene holds a LevelMaster and the level-end component on
 * an interpolator; the host's Meta prefab is live, and the next scenes are registered builders.
 */
using System.Collections.Generic;
using InControl;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Tests drive level scenes and their neighbours through a simulated engine loop and check what
/// each one leaves behind: logos, level start, level end and its routing, demo endings, the garage
/// intro and the later intro. The static helpers either register scene builders (LevelScene,
/// EmptyScene, AddLevel, AddGarage) or build a live Meta (StartMeta), and each test calls StartMeta
/// before it loads anything, except the logos test, which sets only the build list. Scenes are then
/// loaded with SceneManager.LoadScene or SwapTo, and time moves only through Frame and Run. The
/// endMixer field is shared state: AddLevel's builder replaces it each time a level scene is built,
/// so assertions see the most recently built level's mixer. ReachGoal drives the first Interpolator
/// it finds, which in AddLevel scenes is the one the level end watches.
/// </summary>
public class LevelTests : GameTest
{
    /// <summary>The build list and a live Meta, past its first frames.</summary>
    internal static GameObject StartMeta(System.Action<GameObject> setup = null)
    {
        // The build list goes in first, and setup runs on the prefab before Instantiate, so any
        // field it sets is already on the copy when that copy's components start.
        EngineLoop.SetBuildList(MetaPrefab.BuildList);
        GameObject prefab = MetaPrefab.Build();
        if (setup != null) setup(prefab);
        GameObject meta = Object.Instantiate(prefab);
        // Later assertions take Meta's startup as finished, and a tenth of a second of simulated
        // frames is allowed for it.
        Run(0.1f);
        return meta;
    }

    /// <summary>A level scene holding only its LevelMaster.</summary>
    internal static void LevelScene(string name, GameLevel level)
    {
        // The builder runs on every load, so each load gets a fresh root whose LevelMaster has
        // thisLevel set right after AddComponent.
        EngineLoop.RegisterScene(name, () => new GameObject(name + " root").AddComponent<LevelMaster>().thisLevel = level);
    }

    /// <summary>A scene whose builder makes one root object named after it.</summary>
    internal static void EmptyScene(string name)
    {
        EngineLoop.RegisterScene(name, () => new GameObject(name + " root"));
    }

    /// <summary>
    /// Read fresh on each access, so it always reflects the scene active after the latest frame.
    /// </summary>
    static string Active { get { return SceneManager.GetActiveScene().name; } }

    internal static void SwapTo(string scene)
    {
        // Frames are pumped until the async load reports done, then the scene is activated by
        // name. The extra frame lets the activated scene's components start before the caller
        // checks Active.
        AsyncOperation op = Gnog.Utility.LoadSceneAsync(scene);
        while (!op.isDone) Frame();
        Gnog.Utility.ActivateNextScene(scene);
        Frame();
    }

    [Fact]
    public void LogosLoadTheNextSceneAndTheMoviePlayerKeepsItsOwnClock()
    {
        // The logos scene holds only a LaunchGame component. It stays active for two frames and
        // gives way to the standard title screen on the third.
        EngineLoop.SetBuildList(MetaPrefab.BuildList);
        EngineLoop.RegisterScene("companyLogos", () => new GameObject("Logos").AddComponent<LaunchGame>());
        SceneManager.LoadScene("companyLogos");
        Frame();
        Frame();
        Assert.Equal("companyLogos", Active);
        Frame();
        Assert.Equal("titleScreen-standard", Active);

        GameObject screen = new GameObject("Screen");
        screen.AddComponent<MeshRenderer>();
        AudioSource audio = screen.AddComponent<AudioSource>();
        // 441000 samples at 44100 Hz is a 10-second clip, matching the 10-second movie texture
        // below.
        audio.clip = AudioClip.Create("movie", 441000, 1, 44100, false);
        CrossPlatformMoviePlayer player = screen.AddComponent<CrossPlatformMoviePlayer>();
        MovieTexture movie = new MovieTexture(10f);
        player.unityMovieTexture = movie;
        Frame();
        player.Play();
        Run(1f);
        player.Pause();
        Assert.False(movie.isPlaying || audio.isPlaying);
        Run(1f);
        player.Resume();
        Assert.True(movie.isPlaying && audio.isPlaying);
        Run(1.5f);
        // Worked: 1 s played, 1 s paused, then 1.5 s after resume gives 2.5 s of 10, which is
        // 0.25. The paused second adds nothing, and that is the player's own clock the test name
        // refers to.
        Assert.Equal(0.25f, player.NormalisedTime, 2);
        player.Stop();
        // Stop rewinds to zero as well as halting both the movie and the audio.
        Assert.Equal(0f, player.CurrentTime);
        Assert.False(movie.isPlaying || audio.isPlaying);
    }

    /// <summary>
    /// Runs with and without an SfxRoot group. The assertions are identical in both cases, so
    /// SfxRootVol must be written either way.
    /// </summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ALevelSilencesThenRestoresItsMixerAndBecomesTheCurrentLevel(bool sfxRoot)
    {
        // forceBackPanels is set on the prefab, so the live Meta carries it; the level's hidden
        // back panel is expected to be shown on enable.
        GameObject meta = StartMeta(p => p.GetComponent<Meta>().forceBackPanels = true);
        GameSettings settings = meta.GetComponentInChildren<GameSettings>();
        // These settings feed the volumes asserted below: music 0.5 reads back as -20 and sfx 0.75
        // as -10.
        settings.settingMusicVolLevel = 0.5f;
        settings.settingSfxVolLevel = 0.75f;
        Screen.SetResolution(1024, 768, true);

        AudioMixer mixer = new AudioMixer();
        if (sfxRoot) mixer.AddGroup("SfxRoot");                         // a mixer may have no such group
        AudioMixerSnapshot silent = mixer.AddSnapshot("Silent"), normal = mixer.AddSnapshot("Normal");
        // Normal is current before the level starts, so finding Silent right after activation
        // shows that the level switched it.
        normal.TransitionTo(0f);
        GameObject root = new GameObject("Level");
        GameObject panel = new GameObject("BackPanel");
        panel.SetActive(false);
        GameObject content = MetaPrefab.Child(root, "Content");
        Camera cam = new GameObject("Camera").AddComponent<Camera>();
        cam.fieldOfView = 60f;
        // The root stays inactive while every component is added and wired, then is activated
        // once, so enable-time code sees all fields already set.
        root.SetActive(false);
        LevelMaster lm = root.AddComponent<LevelMaster>();
        lm.thisLevel = GameLevel.Synth;
        lm.amxLevelMixer = mixer;
        lm.amxSnapSilent = silent;
        lm.amxSnapNormal = normal;
        lm.backPanelObjs.Add(panel);
        lm.levelCamera = cam;
        root.AddComponent<WorldEater>().thisLevel = GameLevel.Synth;
        root.AddComponent<SceneCameraSettings>();
        SceneRenderSettings fog = root.AddComponent<SceneRenderSettings>();
        fog.fog = true;
        AnimateFog animFog = root.AddComponent<AnimateFog>();
        animFog.fogEndDistance = 42f;
        root.SetActive(true);

        // Right on activation the snapshot is silent, the panel is shown, the content is hidden,
        // the field of view has moved from 60 to 34 and fog is on. The fade back to normal, the
        // volumes and the fog end distance appear only after one frame.
        Assert.Same(silent, mixer.currentSnapshot);
        Assert.True(panel.activeSelf);
        Assert.False(content.activeSelf);
        Assert.Equal(34f, cam.fieldOfView);
        Assert.True(RenderSettings.fog);
        Frame();
        Assert.Same(normal, mixer.currentSnapshot);
        Assert.Equal(lm.startAudioFadeInTime, mixer.lastTransitionTime);
        float vol;
        Assert.True(mixer.GetFloat("MusicRootVol", out vol));
        Assert.Equal(-20f, vol);
        Assert.True(mixer.GetFloat("SfxRootVol", out vol));
        Assert.Equal(-10f, vol);
        Assert.Equal(42f, RenderSettings.fogEndDistance);

        // The event carries the level's lowercase name, and the observer maps it back to Synth.
        EventManager.Push(Events.EvtGnogLevelActivated.ToString(), "synth");
        Assert.Equal(GameLevel.Synth, GameLevelObserver.Instance.CurrentLevel);
    }

    /// <summary>
    /// Replaced on each build of an AddLevel scene; tests read it after SwapTo to follow the
    /// end-of-level snapshots.
    /// </summary>
    static AudioMixer endMixer;

    /// <summary>A level scene: LevelMaster, the goal interpolator with the level end, and an end-of-level object.</summary>
    internal static void AddLevel(string scene, GameLevel level, System.Action<GameObject> extra = null, bool mobile = false)
    {
        EngineLoop.RegisterScene(scene, () =>
        {
            GameObject root = new GameObject(scene + " root");
            // The content child starts inactive, like the content hidden at level start in the
            // mixer test.
            MetaPrefab.Child(root, scene + " content").SetActive(false);
            root.AddComponent<LevelMaster>().thisLevel = level;
            GameObject goal = MetaPrefab.Child(root, "Goal");
            Interpolator interp = goal.AddComponent<Interpolator>();
            Animation anim = goal.AddComponent<Animation>();
            // The mobile variant has its fields set by name through MetaPrefab.Set, while the
            // other variant's are assigned directly. Both get the same interpolator, the same
            // animation and a 1-second outro clip.
            if (mobile)
            {
                FireLevelEndingOnInterpolatorMobile end = goal.AddComponent<FireLevelEndingOnInterpolatorMobile>();
                end.interpolator = interp;
                MetaPrefab.Set(end, "finalAnimComp", anim);
                MetaPrefab.Set(end, "finalAnimClip", Clip("outro", 1f));
            }
            else
            {
                FireLevelEndingOnInterpolator end = goal.AddComponent<FireLevelEndingOnInterpolator>();
                end.interpolator = interp;
                end.finalAnimComp = anim;
                end.finalAnimClip = Clip("outro", 1f);
            }
            EndOfLevel eol = root.AddComponent<EndOfLevel>();
            // Prop is the one object listed for destruction, and the finish test checks that it is
            // gone 0.1 s after the goal.
            eol.objsDestroyedAtEnd = new[] { MetaPrefab.Child(root, "Prop") };
            eol.compsDestroyedAtEnd = new Component[0];
            // The snapshots are Level, Song and Faded in that order. The finish test sees Song 0.1
            // s after the goal and Faded 1.1 s after, with the 0.5 s delay and 1 s transition set
            // here.
            endMixer = new AudioMixer();
            endMixer.AddSnapshot("Level");
            MetaPrefab.Set(eol, "amxSnapshotDuringSong", endMixer.AddSnapshot("Song"));
            MetaPrefab.Set(eol, "amxSnapshotTotalFade", endMixer.AddSnapshot("Faded"));
            MetaPrefab.Set(eol, "transitionToTotalFadeAmx", 1f);
            MetaPrefab.Set(eol, "delayBeforeTransitionToTotalFade", 0.5f);
            MetaPrefab.Set(eol, "srcsToHandoff", new AudioSource[0]);
            // extra runs last, so it can add components such as a resolver to the fully built
            // root.
            if (extra != null) extra(root);
        });
    }

    internal static void ReachGoal()
    {
        // FindObjectOfType returns the first Interpolator found, so this is only meaningful in
        // scenes with a single one, as AddLevel builds.
        Object.FindObjectOfType<Interpolator>().GoTo(new SmoothingData(1f, 0.5f), Smoothing.LowPass);
    }

    [Fact]
    public void FinishingALevelSavesItAndSwapsToTheLevelSelectAfterTheOutro()
    {
        StartMeta();
        AddLevel("synth", GameLevel.Synth);
        EmptyScene("levelSelect-carousel");
        SwapTo("synth");
        List<object> ends = new List<object>();
        // Recording each event's first argument shows which level ended as well as how many times.
        EventManager.Register(Events.EvtLevelReachedEndState.ToString(), args => ends.Add(args[0]));

        // The end state is reported at 0.1 s, but the level scene is still active until the outro
        // and fade run.
        ReachGoal();
        Run(0.1f);
        Assert.Equal(new object[] { GameLevel.Synth }, ends);
        Assert.Null(GameObject.Find("Prop"));
        Assert.Equal("Song", endMixer.currentSnapshot.name);
        Assert.True(SaveGameSystem.Instance.GetFinishedLevel(GameLevel.Synth));
        GameLevelLeavingToken token = Object.FindObjectOfType<GameLevelLeavingToken>();
        Assert.Equal(GameLevelLeavingToken.LeavingReason.Finish, token.reason);
        Assert.Equal(GameLevel.Synth, token.level);
        Assert.Equal("synth", Active);

        // By 1.1 s the mixer is at Faded, level select is active and synth is unloaded, with still
        // only one end event.
        Run(1f);
        Assert.Equal("Faded", endMixer.currentSnapshot.name);
        Assert.Equal("levelSelect-carousel", Active);
        Assert.False(SceneManager.GetSceneByName("synth").isLoaded);
        Assert.Single(ends);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ALogicTriggerDuringTheEndingStartsNoSecondOne(bool mobile)
    {
        // Runs for both level-end variants. The ending is already under way 0.1 s after the goal,
        // and a direct TriggerOn on the same component must not raise a second end event.
        StartMeta();
        AddLevel("synth", GameLevel.Synth, null, mobile);
        EmptyScene("levelSelect-carousel");
        SwapTo("synth");
        int ends = 0;
        EventManager.Register(Events.EvtLevelReachedEndState.ToString(), args => ends++);

        ReachGoal();
        Run(0.1f);
        // Both variants are held as LogicResponse, which is where TriggerOn comes from.
        LogicResponse end = mobile ? Object.FindObjectOfType<FireLevelEndingOnInterpolatorMobile>() : Object.FindObjectOfType<FireLevelEndingOnInterpolator>();
        end.TriggerOn();
        Assert.Equal(1, ends);
    }

    [Fact]
    public void TheMobileLevelEndDisablesControlsAndSendsTheDemoBackToTheTitle()
    {
        // isDemoApp is set on the prefab's DemoMeta, so the live Meta runs as the demo build.
        StartMeta(p => p.GetComponentInChildren<DemoMeta>().isDemoApp = true);
        AddLevel("synth", GameLevel.Synth, null, true);
        EmptyScene("titleScreen-mobile");
        SwapTo("synth");
        bool disabled = false;
        EventManager.Register(Events.EvtControlsDisabled.ToString(), args => disabled = true);

        ReachGoal();
        Run(0.5f);
        Assert.True(disabled);
        // At 0.5 s the controls are already disabled but the mobile title scene is not even
        // loaded. By 1.5 s it is active and synth is unloaded.
        Assert.False(SceneManager.GetSceneByName("titleScreen-mobile").IsValid());
        Run(1f);
        Assert.Equal("titleScreen-mobile", Active);
        Assert.False(SceneManager.GetSceneByName("synth").isLoaded);
    }

    [Fact]
    public void TheResolversPickTheNextScenes()
    {
        StartMeta();
        GameObject routing = new GameObject("Routing");
        // All four resolvers sit on one object, and the single Frame lets each one start before it
        // is queried.
        NextLevelResolverGeneric generic = routing.AddComponent<NextLevelResolverGeneric>();
        MetaPrefab.Set(generic, "srcLevel", GameLevel.Synth);
        MetaPrefab.Set(generic, "destLevel", GameLevel.Candy);
        NextLevelResolverE32016 e3 = routing.AddComponent<NextLevelResolverE32016>();
        NextLevelResolverDemoDisc disc = routing.AddComponent<NextLevelResolverDemoDisc>();
        NextLevelResolverDemoPsx2016 psx = routing.AddComponent<NextLevelResolverDemoPsx2016>();
        Frame();

        // The generic resolver maps only srcLevel, to the scene name of destLevel, and returns an
        // empty string for any other level.
        Assert.Equal("candy", generic.GetNextLevelName(GameLevel.Synth));
        Assert.Equal("", generic.GetNextLevelName(GameLevel.Elevator));
        Assert.Equal("PsvrDemoDiscEnding", disc.GetNextLevelName(GameLevel.NightBedroom));
        Assert.Equal("nightBedroom", disc.GetNextLevelName(GameLevel.IntroCharacter));
        Assert.Equal("ThanksForPlaying-PSX", psx.GetNextLevelName(GameLevel.Shuttle));
        Assert.Equal("", psx.GetNextLevelName(GameLevel.Synth));

        // Each of the three levels first resolves to the waiting room, and its end event is pushed
        // afterwards. Once all three have ended, Candy resolves to ThanksForPlaying instead.
        foreach (GameLevel level in new[] { GameLevel.NightBedroom, GameLevel.Shuttle, GameLevel.Candy })
        {
            Assert.Equal("levelSelect-waitingRoom", e3.GetNextLevelName(level));
            EventManager.Push(Events.EvtLevelReachedEndState.ToString(), new object[] { level });
        }
        Assert.Equal("ThanksForPlaying", e3.GetNextLevelName(GameLevel.Candy));
    }

    [Fact]
    public void ALevelEndGoesWhereItsResolverSays()
    {
        StartMeta();
        // extra adds the generic resolver to the level root, so the level end routes Synth to
        // candy.
        AddLevel("synth", GameLevel.Synth, root =>
        {
            NextLevelResolverGeneric generic = root.AddComponent<NextLevelResolverGeneric>();
            MetaPrefab.Set(generic, "srcLevel", GameLevel.Synth);
            MetaPrefab.Set(generic, "destLevel", GameLevel.Candy);
        });
        EmptyScene("candy");
        SwapTo("synth");
        ReachGoal();
        // The finish test reached level select 1.1 s after the goal, so 1.2 s covers the outro and
        // fade here too.
        Run(1.2f);
        Assert.Equal("candy", Active);
    }

    [Fact]
    public void TheThanksScreenWipesPrefsAndRestartsOnConfirm()
    {
        GameObject meta = StartMeta();
        // This key exists before the screen starts and is gone after its first frame, which shows
        // that the prefs were wiped.
        PlayerPrefs.SetInt("anything", 1);
        GameObject logo = new GameObject("Logo");
        logo.AddComponent<MeshRenderer>();
        ThanksForPlayingDemo thanks = new GameObject("Thanks").AddComponent<ThanksForPlayingDemo>();
        MetaPrefab.Set(thanks, "logoQuad", logo);
        MetaPrefab.Set(thanks, "trailerQuad", new GameObject("Trailer"));
        Frame();
        Assert.False(PlayerPrefs.HasKey("anything"));
        Run(2.1f);
        // Alpha is compared to one decimal after 2.1 s.
        Assert.Equal(1f, logo.GetComponent<Renderer>().material.color.a, 1);

        // Return is held for exactly one frame. 2.2 s later Meta has restarted with FullWipe and
        // the boot scene is active.
        EngineInput.SetKey(KeyCode.Return, true);
        Frame();
        EngineInput.SetKey(KeyCode.Return, false);
        Run(2.2f);
        Assert.Equal(Meta.RestartReason.FullWipe, meta.GetComponent<Meta>().restartReason);
        Assert.Equal(MetaPrefab.BootScene, Active);
    }

    [Theory]
    [InlineData(true, true, false)]
    [InlineData(true, false, true)]
    public void TheDemoEndingWaitsForBuyOrQuit(bool allowBuying, bool buy, bool reset)
    {
        StartMeta();
        // The finished flag is set up front so the reset case can show it cleared.
        SaveGameSystem.Instance.SetFinishedLevel(GameLevel.Synth, true);
        RuntimeAnimatorController ctl = new RuntimeAnimatorController();
        AnimationClip tunnel = Clip("psvrDemoTunnelToText", 1f);      // its end event opens the choice
        tunnel.AddEvent(At(1f, "AnimTunnelToTextEnds"));
        ctl.AddState("psvrDemoTunnelToText", tunnel);
        // The tunnel leads to idle without a parameter; buy and quit are reachable only from idle.
        ctl.AddTransition("psvrDemoTunnelToText", null, "psvrDemoIdle");
        ctl.AddState("psvrDemoIdle");
        ctl.AddState("psvrDemoBuy", 1f);
        ctl.AddState("psvrDemoQuit", 1f);
        ctl.AddTransition("psvrDemoIdle", "doBuy", "psvrDemoBuy");
        ctl.AddTransition("psvrDemoIdle", "doQuit", "psvrDemoQuit");
        GameObject obj = new GameObject("Ending");
        Animator animator = obj.AddComponent<Animator>();
        animator.runtimeAnimatorController = ctl;
        DemoEndingMaster ending = obj.AddComponent<DemoEndingMaster>();
        MetaPrefab.Set(ending, "animComp", animator);
        MetaPrefab.Set(ending, "allowBuyingGame", allowBuying);
        MetaPrefab.Set(ending, "doResetGame", reset);
        Frame();

        // Action1 chooses buy and Action2 chooses quit.
        InputControl button = buy ? InputManager.ActiveDevice.Action1 : InputManager.ActiveDevice.Action2;
        button.SetValue(1f);
        Frame();
        button.SetValue(0f);
        Run(1.5f);                                                      // pressed during the tunnel: ignored
        // The first press changed nothing: the animator went from the tunnel to idle, not to buy
        // or quit.
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("psvrDemoIdle"));

        button.SetValue(1f);
        Frame();
        button.SetValue(0f);
        Run(1.5f);
        if (reset)
        {
            Assert.Equal(MetaPrefab.BootScene, Active);
            Assert.False(SaveGameSystem.Instance.GetFinishedLevel(GameLevel.Synth));
        }
        else
        {
            // Without a reset, the buy path only logs this fallback message.
            Assert.Contains("GNOG FALLBACK: Exit and purchase game.", logs);
        }
    }

    static Animation AnimWith(GameObject obj, params AnimationClip[] clips)
    {
        Animation anim = obj.AddComponent<Animation>();
        // Each clip is stored under its own name, so it can be fetched by name later, as
        // anim["nth"] does.
        foreach (AnimationClip clip in clips) anim.AddClip(clip, clip.name);
        return anim;
    }

    /// <summary>The garage intro scene: IntroGarageMaster beside its LevelMaster, the cursor spawner, the door
    /// interpolator (its handle clip scrubbed by it, as the scene wires it) and the intro song.</summary>
    static void AddGarage()
    {
        // The cursor prefab is made once per AddGarage call, outside the builder, so every build
        // of the scene spawns from the same prefab.
        GameObject cursorPfb = EngineLoop.CreatePrefab("Cursor");
        cursorPfb.AddComponent<CursorControls>();
        EngineLoop.RegisterScene("introGarage-final", () =>
        {
            GameObject root = new GameObject("Garage");
            // The root is inactive while it is wired, as in the level test, so IntroGarageMaster
            // and LevelMaster start with everything set.
            root.SetActive(false);
            LevelMaster lm = root.AddComponent<LevelMaster>();
            lm.thisLevel = GameLevel.IntroCharacter;
            lm.nextLevel = GameLevel.NightBedroom;
            IntroGarageMaster intro = root.AddComponent<IntroGarageMaster>();
            MetaPrefab.Set(intro, "mainCam", new GameObject("Main").AddComponent<Camera>());
            MetaPrefab.Set(intro, "cursorOnlyCam", new GameObject("CursorCam").AddComponent<Camera>());
            IntroGarageMaster.Watched w = new IntroGarageMaster.Watched();
            w.initialCameraMotion = Clip("camIntro", 1f);
            w.joystickWiggleFadeIn = Clip("wiggleFade", 0.5f);
            w.cameraEndClip = Clip("camEnd", 2f);
            w.handleClip = Clip("handle", 1f);
            w.headExplodeClip = Clip("explode", 1f);
            w.particleSequenceClip = Clip("particles", 1f);
            w.cameraAnimComp = AnimWith(MetaPrefab.Child(root, "Camera rig"), w.initialCameraMotion, w.joystickWiggleFadeIn, w.cameraEndClip);
            GameObject garage = MetaPrefab.Child(root, "Garage model");
            w.garageAnimComp = AnimWith(garage, w.handleClip, w.headExplodeClip, w.particleSequenceClip);
            w.garageDoorInterpolator = MetaPrefab.Child(root, "Door").AddComponent<Interpolator>();
            // The handle clip is tied to the door interpolator, so moving the door scrubs the
            // handle animation.
            Gnog.Utility.ConnectAnimationToInterpolator(w.garageAnimComp, w.handleClip, w.garageDoorInterpolator);
            w.srcIntroSong = root.AddComponent<AudioSource>();
            // 44100 * 30 samples is a 30-second song at 44100 Hz.
            w.srcIntroSong.clip = AudioClip.Create("song", 44100 * 30, 1, 44100, false);
            intro.watched = w;
            // The arrays are empty, so no extra fades or clips run when the cursor is ready or the
            // handle finishes.
            MetaPrefab.Set(intro, "onCursorReadyFadeComps", new Animation[0]);
            MetaPrefab.Set(intro, "onCursorReadyFadeClips", new AnimationClip[0]);
            MetaPrefab.Set(intro, "onHandleFinishedClips", new AnimCompAndClip[0]);
            MetaPrefab.Set(intro, "cursorIntroClickwall", MetaPrefab.Child(root, "Clickwall"));
            AudioMixer mixer = new AudioMixer();
            mixer.AddSnapshot("Intro");
            MetaPrefab.Set(intro, "audSongSnapshot", mixer.AddSnapshot("Song"));
            MetaPrefab.Set(intro, "audFadedOutSnapshot", mixer.AddSnapshot("Faded"));
            MetaPrefab.Child(root, "Spawner").AddComponent<CursorSpawner>().pfbCursor = cursorPfb;
            root.SetActive(true);
            // The song starts only after the root is active.
            w.srcIntroSong.Play();
        });
    }

    [Fact]
    public void TheGarageIntroWaitsForAWiggleAndTheHandleThenOpensTheFirstLevel()
    {
        StartMeta();
        AddGarage();
        EmptyScene("nightBedroom");
        SceneManager.LoadScene("introGarage-final");
        // After 3 s the cursor has been spawned and the clickwall is still present, waiting for
        // input.
        Run(3f);
        Assert.NotNull(Object.FindObjectOfType<CursorControls>());
        Assert.NotNull(GameObject.Find("Clickwall"));

        // A 0.2 s stick wiggle at half deflection removes the clickwall, but the scene still stays
        // put a second later.
        InputManager.ActiveDevice.LeftStickX.SetValue(0.5f);
        Run(0.2f);
        InputManager.ActiveDevice.LeftStickX.SetValue(0f);
        Assert.Null(GameObject.Find("Clickwall"));
        Run(1f);
        Assert.Equal("introGarage-final", Active);

        Interpolator door = GameObject.Find("Door").GetComponent<Interpolator>();
        // Moving the door to 0.8 stands in for pulling the handle. 3 s later the cursor is gone
        // and the current level is already NightBedroom.
        door.GoTo(new SmoothingData(0.8f, 0.05f), Smoothing.LowPass);
        Run(3f);
        Assert.Null(Object.FindObjectOfType<CursorControls>());
        Assert.Equal(GameLevel.NightBedroom, GameLevelObserver.Instance.CurrentLevel);
        // The played flag is still unset here and is set only once the swap to nightBedroom has
        // finished, 8 s later.
        Assert.False(SaveGameSystem.Instance.GetBool("DATA_PLAYED_GARAGE_INTRO"));

        Run(8f);
        Assert.Equal("nightBedroom", Active);
        Assert.False(SceneManager.GetSceneByName("introGarage-final").isLoaded);
        Assert.True(SaveGameSystem.Instance.GetBool("DATA_PLAYED_GARAGE_INTRO"));
    }

    [Fact]
    public void TheLaterIntroPlaysItsClipThenSwapsToTheNextLevel()
    {
        StartMeta();
        LevelScene("nightBedroom", GameLevel.NightBedroom);
        EngineLoop.RegisterScene("introGarage-final", () =>
        {
            GameObject root = new GameObject("Garage");
            root.SetActive(false);
            LevelMaster lm = root.AddComponent<LevelMaster>();
            lm.thisLevel = GameLevel.IntroCharacter;
            lm.nextLevel = GameLevel.NightBedroom;
            Animation anim = AnimWith(root, Clip("nth", 1f));
            // The default clip is "hello", but IntroNthTime is handed the 1-second "nth" clip. The
            // scene is still active at 1 s and has swapped by 2 s.
            anim.clip = Clip("hello", 0.5f);
            IntroNthTime nth = root.AddComponent<IntroNthTime>();
            MetaPrefab.Set(nth, "animComp", anim);
            MetaPrefab.Set(nth, "animClip", anim["nth"].clip);
            root.SetActive(true);
        });
        SceneManager.LoadScene("introGarage-final");
        Run(1f);
        Assert.Equal("introGarage-final", Active);
        Run(1f);
        Assert.Equal("nightBedroom", Active);
        Assert.Equal(GameLevel.NightBedroom, GameLevelObserver.Instance.CurrentLevel);
    }
}

/*
 * AR: the ARKit meta, its plane anchors and camera rig, the AR button's flows and the AR level
 * select. No AR device exists here: a test switches world tracking on (SimulateSupported), raises the plane
 * anchors the device would report, and answers the camera-permission callback.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR.iOS;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Every test here builds its own scenes in code and advances time with Frame and Run. Where AR has
/// to be available, the test sets SimulateSupported before it starts the meta.
/// </summary>
public class ArTests : GameTest
{
    /// <summary>
    /// Every test that reads the meta through its singleton calls StartMeta first.
    /// </summary>
    static IosArMeta ArMeta { get { return SingletonMonoBehaviour<IosArMeta>.Instance; } }

    /// <summary>
    /// Flows are checked by the name of the scene they end in: the standard select, the AR select
    /// or a level.
    /// </summary>
    static string Active { get { return SceneManager.GetActiveScene().name; } }

    static GameObject StartMeta()
    {
        // The build list is set before the meta prefab is instantiated. The tenth of a second run
        // afterwards lets the meta's start-up frames pass before a test inspects it.
        EngineLoop.SetBuildList(MetaPrefab.BuildList);
        GameObject meta = Object.Instantiate(MetaPrefab.Build());
        Run(0.1f);
        return meta;
    }

    /// <summary>A camera rig (the rig object, then the main camera) as the AR scenes hold it.</summary>
    static Camera MakeRig()
    {
        GameObject rig = new GameObject("AR Rig");
        // The camera is a child of the rig. Tests reach the rig as cam.transform.parent and
        // subtract this one child when they count the plane objects under it.
        GameObject cam = MetaPrefab.Child(rig, "Main Camera");
        // The MainCamera tag lets Camera.main find this camera, which StartAr reads.
        cam.tag = "MainCamera";
        return cam.AddComponent<Camera>();
    }

    /// <summary>A horizontal plane of the given half size around that point, as ARKit reports it.</summary>
    static ARPlaneAnchor Plane(string id, Vector3 position, float extent)
    {
        // The transform carries only a position, with no rotation or scale. The extent's y is
        // zero, so Plane("table", (1,0,2), 0.5f) reports a flat square with extent (0.5, 0, 0.5).
        return new ARPlaneAnchor
        {
            identifier = id,
            transform = Matrix4x4.TRS(position, Quaternion.identity, Vector3.one),
            extent = new Vector3(extent, 0f, extent),
        };
    }

    [Fact]
    public void WithoutArKitTheMetaStaysOffAndTheArButtonAndCameraManagerGo()
    {
        // The meta starts without SimulateSupported, so the meta reports that ARKit is
        // unsupported.
        StartMeta();
        GameObject button = new GameObject("AR Button");
        new GameObject("Level select").AddComponent<LevelSelectArAccess>();
        // The level select's button field is wired by name through MetaPrefab.Set.
        MetaPrefab.Set(Object.FindObjectOfType<LevelSelectArAccess>(), "uiArButton", button);
        Camera cam = MakeRig();
        cam.transform.parent.gameObject.AddComponent<GnogArCameraManager>().m_camera = cam;
        // Two frames pass so the components' start-up runs before the checks.
        Frame();
        Frame();
        Assert.False(ArMeta.IsArKitSupported);
        Assert.False(ArMeta.IsStarted);
        Assert.Null(ArMeta.Session);
        Assert.Null(ArMeta.AnchorManager);
        // Unity's overloaded == is true for a destroyed object. Assert.Null would still see the
        // managed reference, so that check could not show that the button went.
        Assert.True(button == null);
        Assert.Null(Object.FindObjectOfType<GnogArCameraManager>());
    }

    [Fact]
    public void AnchorManagerKeepsOnePlaneObjectPerAnchorUntilTheAnchorIsApproved()
    {
        // Tracking is switched on before the meta starts, so the session can run.
        ARKitWorldTrackingSessionConfiguration.SimulateSupported = true;
        StartMeta();
        Camera cam = MakeRig();
        Transform rig = cam.transform.parent;
        ArMeta.StartArSession();
        Assert.True(ArMeta.Session.IsRunning && ArMeta.IsArKitRunning);

        UnityARSessionNativeInterface.SimulateAnchorAdded(Plane("table", new Vector3(1f, 0f, 2f), 0.5f));
        UnityARSessionNativeInterface.SimulateAnchorAdded(Plane("floor", new Vector3(0f, -1f, 0f), 2f));
        // Each reported anchor gets one child under the rig. Two anchors give a child count of 3,
        // which is 2 after removing the camera.
        Assert.Equal(2, rig.childCount - 1);
        Assert.True(ArMeta.AnchorManager.HasAnchored);
        // An update for an existing identifier changes that anchor's object instead of adding one.
        // Its scale becomes (extent.x, 1, extent.z), so 0.8 gives (0.8, 1, 0.8).
        UnityARSessionNativeInterface.SimulateAnchorUpdated(Plane("table", new Vector3(1f, 0f, 3f), 0.8f));
        Assert.Equal(2, rig.childCount - 1);
        // The table's object is found by its updated local position, because plane objects are
        // reachable here only as children of the rig.
        Transform table = rig.Cast<Transform>().First(t => t.localPosition == new Vector3(1f, 0f, 3f));
        Assert.Equal(new Vector3(0.8f, 1f, 0.8f), table.localScale);
        Assert.Equal(10, table.gameObject.layer);

        // Removal is matched by identifier alone: this anchor's position and extent differ from
        // the floor's, yet the floor goes. The frame lets the removal take effect before counting.
        UnityARSessionNativeInterface.SimulateAnchorRemoved(Plane("floor", Vector3.zero, 0f));
        Frame();
        Assert.Equal(1, rig.childCount - 1);

        // Once the player approves an anchor the planes stay as they are.
        ArMeta.IsUserAnchorApproved = true;
        UnityARSessionNativeInterface.SimulateAnchorAdded(Plane("shelf", Vector3.up, 0.3f));
        UnityARSessionNativeInterface.SimulateAnchorUpdated(Plane("table", Vector3.zero, 1f));
        // After approval, neither the new shelf nor the table update changes the rig: the count
        // stays 1 and the table stays at (1, 0, 3).
        Assert.Equal(1, rig.childCount - 1);
        Assert.Equal(new Vector3(1f, 0f, 3f), table.localPosition);

        ArMeta.FinishArSession();
        Frame();
        // Finishing the session clears every plane object once a frame has passed.
        Assert.Equal(0, rig.childCount - 1);
        Assert.False(ArMeta.IsStarted || ArMeta.IsArKitRunning);
        // With the session finished, anchor events add no plane objects.
        UnityARSessionNativeInterface.SimulateAnchorAdded(Plane("table", Vector3.zero, 1f));
        Assert.Equal(0, rig.childCount - 1);
    }

    /// <summary>
    /// These are filled by StartAr, BuildArLevelSelect and Box, so a test can reach the objects
    /// built inside a scene load.
    /// </summary>
    MobileArLaunchListener listener;
    LevelSelectCarouselAr carousel;
    GameObject levelRoot, candyStick, synthStick;

    /// <summary>A level's master (thisLevel, pausable, with its mixer) on a new object.</summary>
    static GameObject Level(string name, GameLevel level)
    {
        GameObject go = new GameObject(name);
        // The object is inactive before LevelMaster is added, so the level, mixer and parameter
        // name are set before the component's Awake runs. Unity does not run Awake on an inactive
        // object until it is activated.
        go.SetActive(false);
        LevelMaster master = go.AddComponent<LevelMaster>();
        master.thisLevel = level;
        master.amxLevelMixer = new UnityEngine.Audio.AudioMixer();
        // The mixer gets an SfxRoot group.
        master.amxLevelMixer.AddGroup("SfxRoot");
        master.masterVolParamName = "MasterVol";
        return go;
    }

    /// <summary>A level box and its hold bar, named alike, with the mounting stick of the AR boxes.</summary>
    GameObject Box(string name, GameLevel level, Transform widgets, out GameObject stick)
    {
        GameObject box = MetaPrefab.Child(levelRoot, name);
        box.AddComponent<LevelSelectBox>().level = level;
        Animation anim = box.AddComponent<Animation>();
        // The clip name matches the check IsPlaying("unlocked") in the fly-in test.
        AnimationClip unlocked = new AnimationClip { name = "unlocked" };
        anim.AddClip(unlocked, unlocked.name);
        MetaPrefab.Set(box.GetComponent<LevelSelectBox>(), "startUnlockedClip", unlocked);
        // The test asserts that Candy's stick is kept and Synth's is destroyed, so the stick's
        // fate follows whether the box's level is unlocked.
        stick = MetaPrefab.Child(box, "Stick");
        MetaPrefab.Set(box.AddComponent<LevelSelectBoxAr>(), "objStickRoot", stick);
        // The hold bar sits under the widget root with the box's name, and it carries the Widget
        // and Interpolator that the carousel's levels hold.
        GameObject bar = MetaPrefab.Child(widgets.gameObject, name);
        bar.AddComponent<Widget>();
        bar.AddComponent<Interpolator>();
        return box;
    }

    /// <summary>The AR level select: the AR set-up with its camera manager, the rig, and the carousel with its
    /// master, the Candy (unlocked) and Synth boxes and their hold bars.</summary>
    void BuildArLevelSelect()
    {
        // The rig is made first, so the camera manager can be given its camera.
        Camera cam = MakeRig();
        GameObject setup = new GameObject("AR Setup");
        setup.AddComponent<ArSceneSetup>();
        setup.AddComponent<GnogArCameraManager>().m_camera = cam;
        GameObject go = Level("AR Carousel", GameLevel.ArLvlSelCarousel);
        carousel = go.AddComponent<LevelSelectCarouselAr>();
        Animation anim = go.AddComponent<Animation>();
        AnimationClip intro = Clip("nth intro", 0.5f, anim);           // it shows the boxes, then tells the carousel
        // The event fires at the clip's end, 0.5 s. The fly-in test runs exactly 0.5 s after
        // showing the boxes to reach it.
        intro.AddEvent(At(0.5f, "NotifyLvlSelIntroAnimFinished"));
        MetaPrefab.Set(carousel, "nthIntroAnimClip", intro);
        AnimationClip fade = Clip("fly to level", 0.3f, anim);          // the fade over the boxes, then the same
        // The one fly-to-level clip ends at 0.3 s. The carousel stays animating until this event.
        fade.AddEvent(At(0.3f, "FadeToLevelFinished"));
        MetaPrefab.Set(carousel, "clipsFlyToLevel", new System.Collections.Generic.List<AnimationClip> { fade });
        MetaPrefab.Set(carousel, "srcSwoosh", go.AddComponent<AudioSource>());
        // The array is empty, so there are no sources to fade.
        MetaPrefab.Set(carousel, "srcsToFadeOut", new AudioSource[0]);
        levelRoot = MetaPrefab.Child(go, "Levels");
        Transform widgets = MetaPrefab.Child(go, "Widgets").transform;
        MetaPrefab.Set(carousel, "xfmLevelRoot", levelRoot.transform);
        MetaPrefab.Set(carousel, "xfmWidgetRoot", widgets);
        // Only Candy is unlocked by StartAr, which is what decides the two boxes' different sticks
        // and animations.
        Box("Candy", GameLevel.Candy, widgets, out candyStick);
        Box("Synth", GameLevel.Synth, widgets, out synthStick);
        go.SetActive(true);
    }

    /// <summary>The AR button's listener, kept across scenes as the menu base that holds it is.</summary>
    static MobileArLaunchListener MakeListener()
    {
        GameObject ui = new GameObject("AR UI");
        // The UI is kept across scene loads, so the listener field stays valid after the AR select
        // and the standard select load.
        Object.DontDestroyOnLoad(ui);
        MobileArLaunchListener l = ui.AddComponent<MobileArLaunchListener>();
        MetaPrefab.Set(l, "animComp", ui.AddComponent<Animator>());
        // These are the listener's Animator parameter and trigger name fields.
        foreach (string field in new[] { "strIsVisible", "strEnabled", "strStartPause", "strEndPause", "strPromptStartAr",
            "strFindAnchor", "strHavePotentialAnchor", "strTrgCancelAnchor", "strTrgFinishAnchor", "strTrgCancelAr",
            "strTrgLeaveAr", "strTrgLeaveArEnd", "strShowHelpButton", "strShowHelpPage" })
        {
            // Each field is given its own name with "str" dropped, so "strFindAnchor" becomes
            // "FindAnchor", the name that Param reads.
            MetaPrefab.Set(l, field, field.Substring(3));
        }
        MetaPrefab.Set(l, "firstPromptText", MetaPrefab.Child(ui, "Prompt").AddComponent<Text>());
        MetaPrefab.Set(l, "secondPromptText", MetaPrefab.Child(ui, "Second prompt").AddComponent<Text>());
        MetaPrefab.Set(l, "xfmArSetupAnimParent", ui.transform);
        l.arButtonSpriteSwap = MetaPrefab.Child(ui, "AR Button").AddComponent<ToggleSpriteSwap>();
        // The prefab names make their clones findable as "ArSetupAnimation(Clone)" and
        // "GnogArPlacement(Clone)".
        l.pfbArSetupAnim = EngineLoop.CreatePrefab("ArSetupAnimation");
        l.pfbArSetupAnim.AddComponent<Image>();
        l.pfbArShowPos = EngineLoop.CreatePrefab("GnogArPlacement");
        MetaPrefab.Child(l.pfbArShowPos, "Ring").AddComponent<MeshRenderer>();
        return l;
    }

    /// <summary>
    /// This reads a bool parameter, named as MakeListener set it, from the listener's Animator.
    /// </summary>
    bool Param(string name) { return listener.GetComponent<Animator>().GetBool(name); }

    /// <summary>From the standard level select, the AR button, yes, and the AR level select with the phone a metre
    /// over a table, looking down; EnterAr then finds the table, shows the marker on it and confirms the anchor.</summary>
    void StartAr()
    {
        ARKitWorldTrackingSessionConfiguration.SimulateSupported = true;
        StartMeta();
        Object.FindObjectOfType<LevelProgression>().unlockedLevels.Add(GameLevel.Candy);
        // Both level selects are registered as builders. Loading one by name runs its builder,
        // which makes the scene's objects.
        EngineLoop.RegisterScene("levelSelect-carousel", () =>
        {
            Level("Carousel", GameLevel.LevelSelectCarousel).SetActive(true);
            MakeRig();
        });
        EngineLoop.RegisterScene("levelSelect-carousel-ar", BuildArLevelSelect);
        SceneManager.LoadScene("levelSelect-carousel");
        // The listener is made after the load call, and the tenth of a second run lets the
        // standard select come up before the button is pressed.
        listener = MakeListener();
        Run(0.1f);

        listener.SignalPressArButton();
        Frame();
        // One frame after the press, the listener is prompting to start AR. Answering yes loads
        // the AR select with ARKit running and an anchor search under way.
        Assert.True(Param("PromptStartAr"));
        listener.SignalSwitchToArYes();
        Run(0.1f);
        Assert.Equal("levelSelect-carousel-ar", Active);
        Assert.True(ArMeta.IsArKitRunning && Param("FindAnchor"));

        // The camera follows the device; its rig scales the room up by the AR scale.
        ArMeta.Session.CameraPose = Matrix4x4.TRS(Vector3.up, Quaternion.Euler(90f, 0f, 0f), Vector3.one);
        ArMeta.Session.CameraProjection = Matrix4x4.Perspective(60f, 16f / 9f, 0.1f, 100f);
        Frame();
        Transform cam = Camera.main.transform;
        Assert.Equal(Vector3.up, cam.localPosition);
        Assert.Equal(Vector3.one * 3f, cam.parent.localScale);
        Assert.Equal(new Vector3(0f, 3f, 0f), cam.position);
    }

    void EnterAr()
    {
        StartAr();
        // 1.1 s pass before the table anchor is raised.
        Run(1.1f);
        // The table is reported at the origin with a half size of 0.5.
        UnityARSessionNativeInterface.SimulateAnchorAdded(Plane("table", Vector3.zero, 0.5f));
        Run(0.1f);
        // A plane under search makes a potential anchor: the animator shows it, the placement
        // marker is active and the meta holds an AR transform.
        Assert.True(Param("HavePotentialAnchor"));
        Assert.True(GameObject.Find("GnogArPlacement(Clone)").activeSelf);
        Assert.True(ArMeta.HaveArTransform);
        listener.SignalConfirmAnchor();
        Frame();
        Assert.True(ArMeta.IsUserAnchorApproved);
        // Confirming stores the camera position from StartAr's pose, (0,1,0), ends the search and
        // removes the marker.
        Assert.Equal(Vector3.up, ArMeta.ArCamPos);
        Assert.False(Param("FindAnchor"));
        Assert.Null(GameObject.Find("GnogArPlacement(Clone)"));
    }

    [Fact]
    public void ArButtonFindsAPlaneThenTheArLevelSelectFliesIntoAHeldBox()
    {
        EnterAr();
        Frame();
        // The carousel's levels keep the order of their boxes under the level root, and each one
        // got the hold bar's interpolator.
        Assert.Equal(new[] { "Candy", "Synth" }, carousel.levels.Select(l => l.description));
        Assert.All(carousel.levels, l => Assert.NotNull(l.boxOpenInterpolator));
        Assert.True(candyStick != null && synthStick == null);
        // Candy, the only unlocked level, plays its unlocked clip.
        Assert.True(levelRoot.transform.Find("Candy").GetComponent<Animation>().IsPlaying("unlocked"));

        // The intro clip shows the boxes and tells the carousel it has ended.
        levelRoot.SetActive(true);
        Run(0.5f);
        EngineLoop.RegisterScene("candy", () => new GameObject("candy root"));
        int flights = 0;
        // Each push of EvtControlsDisabled is counted as one flight into a level.
        EventManager.Register(Events.EvtControlsDisabled.ToString(), args => flights++);
        // This drives Candy's hold bar interpolator toward 1, which starts the flight.
        carousel.levels[0].boxOpenInterpolator.GoTo(new SmoothingData(1f, 0.3f), Smoothing.LowPass);
        Run(0.2f);
        EventManager.Push(Events.EvtPause.ToString(), null);            // a pause on the way leaves the one flight
        EventManager.Push(Events.EvtUnpause.ToString(), null);
        // After 0.5 s in all, one flight has been counted despite the pause and unpause.
        Run(0.3f);
        Assert.Equal(1, flights);
        Assert.True(carousel.animating);                               // until the fade's clip ends
        // The further 0.5 s lets the fade's 0.3 s clip end and the candy scene replace the AR
        // select.
        Run(0.5f);
        Assert.Equal("candy", Active);
        Assert.False(SceneManager.GetSceneByName("levelSelect-carousel-ar").isLoaded);
    }

    [Fact]
    public void ReturningToTheArLevelSelectFromALevelRemovesOnlyTheToken()
    {
        ARKitWorldTrackingSessionConfiguration.SimulateSupported = true;
        StartMeta();
        GameLevelObserver observer = Object.FindObjectOfType<GameLevelObserver>();
        // The token stands for a quit from Candy, held on the observer's object.
        GameLevelLeavingToken token = observer.gameObject.AddComponent<GameLevelLeavingToken>();
        token.level = GameLevel.Candy;
        token.reason = GameLevelLeavingToken.LeavingReason.Quit;
        EngineLoop.RegisterScene("levelSelect-carousel-ar", BuildArLevelSelect);
        SceneManager.LoadScene("levelSelect-carousel-ar");
        Run(0.1f);
        // Loading the AR select destroys the token; the == null check uses Unity's
        // destroyed-object equality. The observer object that held it survives.
        Assert.True(token == null);
        Assert.True(observer != null);
    }

    [Fact]
    public void LeavingArFinishesTheSessionAndReturnsToTheStandardLevelSelect()
    {
        EnterAr();
        // Pressing the AR button while in AR prompts again, and yes now leaves AR.
        listener.SignalPressArButton();
        Frame();
        Assert.True(Param("PromptStartAr"));
        listener.SignalSwitchToArYes();
        Run(0.2f);
        Assert.Equal("levelSelect-carousel", Active);
        Assert.False(SceneManager.GetSceneByName("levelSelect-carousel-ar").isLoaded);
        // Leaving clears both the running session and the approval, and removes the anchor
        // manager.
        Assert.False(ArMeta.IsArKitRunning || ArMeta.IsUserAnchorApproved);
        Assert.Null(ArMeta.AnchorManager);
        GameLevelLeavingToken token = Object.FindObjectOfType<GameLevelLeavingToken>();
        // Arriving back in the standard select leaves a leaving token whose reason is Quit.
        Assert.Equal(GameLevelLeavingToken.LeavingReason.Quit, token.reason);
    }

    [Fact]
    public void CancellingBeforeTheSearchBeginsLeavesNoArObjects()
    {
        // StartAr returns while the search is running and before EnterAr's 1.1 s wait. Pressing
        // the button here and running 1.5 s returns without a marker or setup animation.
        StartAr();
        listener.SignalPressArButton();
        Run(1.5f);
        Assert.Equal("levelSelect-carousel", Active);
        Assert.Null(GameObject.Find("GnogArPlacement(Clone)"));
        Assert.Null(GameObject.Find("ArSetupAnimation(Clone)"));
    }

    [Fact]
    public void ARefusedCameraAbortsArAndReturnsToTheStandardLevelSelect()
    {
        StartAr();
        // The camera-permission callback takes its answer as a string, and "false" is recorded as
        // Denied.
        ArMeta.OnIosCameraPermission("false");
        Run(0.3f);
        Assert.Equal(IosArMeta.CameraPermission.Denied, ArMeta.IsCameraPermissionGranted);
        Assert.Equal("levelSelect-carousel", Active);
        Assert.False(SceneManager.GetSceneByName("levelSelect-carousel-ar").isLoaded);
        Assert.False(ArMeta.IsArKitRunning);
        // After the refusal the animator is enabled again and no longer searching for an anchor.
        Assert.True(Param("Enabled") && !Param("FindAnchor"));
        // The setup animation is gone once a further 1.5 s have passed.
        Run(1.5f);
        Assert.Null(GameObject.Find("ArSetupAnimation(Clone)"));
    }
}

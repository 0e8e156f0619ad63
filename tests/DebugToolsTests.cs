/*
 * The inactivity restart, kiosk mode, the debug tools, the dev tools, fades and stencils and the camera and
 * screen helpers. Meta is built as the host builds it; the helpers sit on the objects a scene would hold them on.
 */
using System.Collections.Generic;
using System.Linq;
using InControl;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class DebugToolsTests : GameTest
{
    /// <summary>
    /// The name of the currently loaded scene, which the tests compare after a reload or a level
    /// change.
    /// </summary>
    static string Active { get { return SceneManager.GetActiveScene().name; } }

    static GameObject StartMeta(System.Action<GameObject> setup = null)
    {
        // The build list is set before Meta is instantiated, so scene loads by name or index can
        // resolve.
        EngineLoop.SetBuildList(MetaPrefab.BuildList);
        GameObject prefab = MetaPrefab.Build();
        // setup edits the prefab before it is instantiated, so its changes are in place when
        // Meta's components first run.
        if (setup != null) setup(prefab);
        GameObject meta = Object.Instantiate(prefab);
        // A tenth of a second lets Meta's components finish starting before the test acts.
        Run(0.1f);
        return meta;
    }

    static void Press(KeyCode key)
    {
        // The key is down for exactly one frame and up on the next, so scripts that react to a
        // press see it once.
        EngineInput.SetKey(key, true);
        Frame();
        EngineInput.SetKey(key, false);
        Frame();
    }

    /// <summary>Idles for that long, in steps of a quarter second.</summary>
    static void Idle(float seconds) { EngineLoop.Run(seconds, 0.25f); }

    [Fact]
    public void AfterTheFirstInputAMinuteIdleReloadsTheBootScene()
    {
        List<string> loaded = new List<string>();
        SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
        // SceneManager.sceneLoaded is subscribed before Boot, so the boot scene's own first load
        // is counted too.
        MetaPrefab.Boot();
        Run(0.5f);
        // Ninety idle seconds before any input cause no reload: the restart timer only runs after
        // the first input.
        Idle(90f);
        Assert.Single(loaded, MetaPrefab.BootScene);

        // The timeline after the first input: Space, then 50 s idle, then a mouse move that resets
        // the timer, then 50 s idle with no reload yet. Another 15 s makes 65 s since the last
        // input, past the minute, and the boot scene loads a second time.
        Press(KeyCode.Space);
        Idle(50f);
        EngineInput.mousePosition = new Vector3(300f, 200f, 0f);
        Frame();
        Idle(50f);
        Assert.Single(loaded, MetaPrefab.BootScene);
        Idle(15f);
        Assert.Equal(2, loaded.Count(n => n == MetaPrefab.BootScene));
    }

    [Fact]
    public void KioskModeReloadsItsLevelAfterFiveIdleMinutesAndIsOffOtherwise()
    {
        StartMeta();
        // Meta has no FestivalMode of its own, so kiosk mode is off unless a scene adds one.
        Assert.Null(Object.FindObjectOfType<FestivalMode>());

        FestivalMode kiosk = new GameObject("Kiosk").AddComponent<FestivalMode>();
        kiosk.doFestivalMode = true;
        // The kiosk reloads the level set in levelToReset, which here is the carousel level
        // select.
        kiosk.levelToReset = GameLevel.LevelSelectCarousel;
        Frame();
        EventManager.Push(Events.EvtControlsEnabled.ToString(), null);
        // After 200 idle seconds, a pad press held for two frames resets the timer. Then 250 s
        // pass with no reload (under five minutes), and 60 s more makes 310 s, which triggers the
        // reload.
        Idle(200f);
        InputManager.ActiveDevice.Action1.SetValue(1f);
        Frame();
        Frame();
        InputManager.ActiveDevice.Action1.SetValue(0f);
        Idle(250f);
        Assert.NotEqual("levelSelect-carousel", Active);
        Idle(60f);
        Assert.Equal("levelSelect-carousel", Active);
    }

    [Fact]
    public void InADebugBuildSpaceWinsTheLevelAndThePlaytimeIsLogged()
    {
        GameObject meta = StartMeta();
        GnogDebug debug = meta.GetComponentInChildren<GnogDebug>();
        // The triangle flag is set, but Space still does nothing until the debug-build flag is
        // also set.
        debug.DEBUG_TRIANGLE_WINS_LEVELS = true;
        // The next level's scene is registered by name so that winning can load "synth".
        EngineLoop.RegisterScene("synth", () => new GameObject("synth root"));
        GameObject level = new GameObject("Level");
        // The level stays inactive while its LevelMaster and ending are filled in, so neither
        // starts with empty fields.
        level.SetActive(false);
        LevelMaster master = level.AddComponent<LevelMaster>();
        master.thisLevel = GameLevel.Candy;
        master.thisLevelName = "candy";
        master.nextLevel = GameLevel.Synth;
        GameObject ending = MetaPrefab.Child(level, "Ending");
        FireLevelEndingOnInterpolator fire = ending.AddComponent<FireLevelEndingOnInterpolator>();
        fire.interpolator = ending.AddComponent<Interpolator>();
        fire.finalAnimComp = ending.AddComponent<Animation>();
        fire.finalAnimClip = new AnimationClip { name = "win" };
        fire.finalAnimComp.AddClip(fire.finalAnimClip, "win");
        level.SetActive(true);
        Frame();
        // Pushing EvtGnogLevelStarts starts the playtime clock. About 2 s of Run plus the half
        // second after Space give the ≈2.5 s logged under the level's name.
        EventManager.Push(Events.EvtGnogLevelStarts.ToString(), null);
        Run(2f);

        // Not a debug build: Space does nothing.
        Press(KeyCode.Space);
        Run(0.5f);
        // Analytics.sentEvents holds what was sent; it stays empty while the build is not flagged
        // as a debug build.
        Assert.Empty(Analytics.sentEvents);
        debug.DEBUG_IS_DEBUG_BUILD = true;
        Press(KeyCode.Space);
        Run(0.5f);
        Assert.Equal("synth", Active);
        // Winning sends one "levelFinished" event whose data is keyed by thisLevelName.
        KeyValuePair<string, IDictionary<string, object>> sent = Assert.Single(Analytics.sentEvents);
        Assert.Equal("levelFinished", sent.Key);
        Assert.InRange((float)sent.Value["candy"], 2.4f, 2.6f);
    }

    [Fact]
    public void DebugHelpersKeepLinesDriveGammaAndPrefixLogs()
    {
        StartMeta();

        GlLineServer server = new GameObject("Lines").AddComponent<GlLineServer>();
        GlLine a = new GlLine { P0 = Vector3.zero, P1 = Vector3.one, clr = new Color(1f, 0f, 0f, 1f) }, b = new GlLine();
        // Two lines are added and one removed, and the singleton instance holds only the remaining
        // line.
        server.AddLine(a);
        server.AddLine(b);
        server.RemoveLine(b);
        Assert.Same(a, Assert.Single(SingletonMonoBehaviour<GlLineServer>.Instance.Lines));
        new GameObject("Camera").AddComponent<Camera>().gameObject.AddComponent<GlLineRenderer>();
        Frame();
        Assert.Equal(new[] { a.P0, a.P1 }, GL.lastShape);                 // drawn after the camera renders
        Assert.Equal(a.clr, GL.color);

        Logging.LogError("no camera");
        // LogError prefixes the message with "Error: " and the active scene's name.
        Assert.Equal("Error: " + Active + ": no camera", logs.Last());

        // The debug page's gamma slider, moved with the stick once the page is shown, drives the brightness.
        GameObject cam = new GameObject("Camera");
        GammaControl gamma = cam.AddComponent<GammaControl>();
        GameObject pageObj = new GameObject("Debug page");
        // The page is kept inactive until its item, slider and debug page are wired, then
        // activated.
        pageObj.SetActive(false);
        PauseMenuPage page = pageObj.AddComponent<PauseMenuPage>();
        MetaPrefab.Set(page, "doVerticalSpacing", false);
        GameObject itemObj = MetaPrefab.Child(pageObj, "Gamma");
        PauseMenuItem item = itemObj.AddComponent<PauseMenuItem>();
        item.animComp = itemObj.AddComponent<Animator>();
        PauseMenuItemSlider slider = itemObj.AddComponent<PauseMenuItemSlider>();
        MetaPrefab.Set(slider, "mode", PauseMenuItemSlider.SliderMode.Continuous);
        // stickMult scales how far the slider moves for the held input.
        MetaPrefab.Set(slider, "continuousOptions", new PauseMenuItemSlider.ContinuousOptions { stickMult = 0.1f });
        MetaPrefab.Set(slider, "cam", cam.AddComponent<Camera>());
        MetaPrefab.Set(slider, "xfmMarker", MetaPrefab.Child(itemObj, "Marker").transform);
        MetaPrefab.Set(slider, "xfmMinPos", MetaPrefab.Child(itemObj, "Min").transform);
        MetaPrefab.Set(slider, "xfmMaxPos", MetaPrefab.Child(itemObj, "Max").transform);
        page.items.Add(item);
        MetaPrefab.Set(page, "defaultItem", item);
        MetaPrefab.Set(pageObj.AddComponent<DebugMenuPage>(), "gammaSlider", slider);
        pageObj.SetActive(true);
        Frame();
        // IntroFinished lets the page accept input. Holding RightArrow for 0.05 s then moves the
        // slider to 0.3, and DebugMenuPage copies that value to the camera's GammaControl.
        page.IntroFinished();
        EngineInput.SetKey(KeyCode.RightArrow, true);
        Run(0.05f);
        EngineInput.SetKey(KeyCode.RightArrow, false);
        Frame();
        Assert.Equal(0.3f, slider.currentValue, 3);
        Assert.Equal(0.3f, gamma.brightnessAmount, 3);

        // The alpha banner's GUI box fits its text, centred 20 pixels under the top.
        GameObject bannerObj = new GameObject("Banner");
        bannerObj.SetActive(false);
        UnfinishedLevel banner = bannerObj.AddComponent<UnfinishedLevel>();
        // The banner's box size comes from dbgStyle.CalcSize of its text, which is why the test
        // measures the same string with the same style.
        banner.dbgStyle = new GUIStyle();
        bannerObj.SetActive(true);
        Frame();
        Vector2 size = banner.dbgStyle.CalcSize(new GUIContent { text = "Alpha Build (Space to advance)" });
        Assert.Equal("Alpha Build (Space to advance)", GUI.lastBoxText);
        // x = Screen.width / 2 − width / 2 centres the box horizontally; y is fixed at 20.
        Assert.Equal(new Rect(Screen.width / 2 - size.x / 2f, 20f, size.x, size.y), GUI.lastBoxPosition);
    }

    static Camera MainCamera()
    {
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        return cam.AddComponent<Camera>();
    }

    /// <summary>
    /// A plain Standard material, used as the starting material that the stencil and swap helpers
    /// act on.
    /// </summary>
    static Material Mat() { return new Material(Shader.Find("Standard")); }

    [Fact]
    public void FeelPlaygroundCyclesItsItemsAndTheTrailerCameraFliesWithTheKeys()
    {
        GameObject[] things = { new GameObject("Spring"), new GameObject("Bounce"), new GameObject("Wobble") };
        // An item with a FeelPlaygroundItem shows its Note; the others show their object's name.
        things[1].AddComponent<FeelPlaygroundItem>().Note = "bouncy";
        GameObject playground = new GameObject("Playground");
        playground.SetActive(false);
        FeelPlayground feel = playground.AddComponent<FeelPlayground>();
        UnityEngine.UI.Text note = playground.AddComponent<UnityEngine.UI.Text>();
        // The playground is set up while inactive, so it shows its first item as soon as it
        // activates.
        MetaPrefab.Set(feel, "feelThings", things);
        MetaPrefab.Set(feel, "noteText", note);
        playground.SetActive(true);
        Frame();
        Assert.Equal(new[] { true, false, false }, things.Select(t => t.activeSelf));
        Assert.Equal("Spring", note.text);
        // UpArrow moves from item 0 to item 1. DownArrow twice moves from 1 to 0 and then wraps to
        // 2, so the two keys step in opposite directions and wrap at the ends.
        Press(KeyCode.UpArrow);
        Assert.Equal(new[] { false, true, false }, things.Select(t => t.activeSelf));
        Assert.Equal("bouncy", note.text);
        Press(KeyCode.DownArrow);
        Press(KeyCode.DownArrow);
        Assert.Equal(new[] { false, false, true }, things.Select(t => t.activeSelf));
        Assert.Equal("Wobble", note.text);
        // The playground is destroyed so its arrow-key handling does not also react to the camera
        // keys below.
        Object.Destroy(playground);

        Transform cam = MainCamera().transform;
        cam.gameObject.AddComponent<TrailerCameraMovement>();
        Frame();
        EngineInput.SetKey(KeyCode.UpArrow, true);
        // Two seconds of UpArrow move the trailer camera forward along z by 0.1 to 0.2.
        Run(2f);
        EngineInput.SetKey(KeyCode.UpArrow, false);
        Frame();
        float z = cam.position.z;
        Assert.InRange(z, 0.1f, 0.2f);
        // PageUp raises the camera and LeftArrow moves it left, while z stays exactly where the
        // forward move left it.
        EngineInput.SetKey(KeyCode.PageUp, true);
        EngineInput.SetKey(KeyCode.LeftArrow, true);
        Run(1f);
        Assert.True(cam.position.y > 0.05f && cam.position.x < -0.05f);
        Assert.Equal(z, cam.position.z);
    }

    [Fact]
    public void NearestFaceIsHighlightedTheParticleVelocityIsSetAndTheEmptyToolsDoNothing()
    {
        MainCamera();
        GameObject probe = new GameObject("Probe");
        probe.AddComponent<HighlightNearestFace>();
        ParticleSystem particles = new GameObject("Particles").AddComponent<ParticleSystem>();
        particles.gameObject.AddComponent<ParticleSystemAnimTest>().pSys = particles;
        GameObject empties = new GameObject("Empties");
        empties.AddComponent<HealthAndSafety>();
        empties.AddComponent<PreventScreenSleeping>();
        empties.AddComponent<FA2015>();
        empties.AddComponent<SortingLayerExposed>();
        empties.AddComponent<GnahMouseController>();
        empties.AddComponent<TestVr>();
        empties.AddComponent<Test>();
        Run(3f);
        // Three seconds at 60 frames per second is 180 frames. One of the added components logs
        // "update " once per frame, and none of them logs "start done".
        Assert.Equal(180, logs.Count(l => l.StartsWith("update ")));
        Assert.DoesNotContain("start done", logs);

        ProBuilder2.Common.pb_Object plane = Object.FindObjectOfType<ProBuilder2.Common.pb_Object>();
        // HighlightNearestFace makes a 26×26-face plane and colours the four vertices of the face
        // nearest the probe blue.
        Assert.Equal(26 * 26, plane.faces.Length);
        int[] blue = Enumerable.Range(0, plane.colors.Length).Where(i => plane.colors[i].Equals(new Color(0f, 0f, 1f, 1f))).ToArray();
        Vector3 local = plane.transform.InverseTransformPoint(probe.transform.position);
        // The four blue vertices average to the face's centre, which must lie within 25/26 of the
        // probe's local position on x and z.
        Vector3 centre = blue.Aggregate(Vector3.zero, (sum, i) => sum + plane.vertices[i]) / 4f;
        Assert.Equal(4, blue.Length);
        Assert.True(System.Math.Abs(local.x - centre.x) <= 25f / 26f && System.Math.Abs(local.z - centre.z) <= 25f / 26f);
        Assert.True(particles.velocityOverLifetime.enabled);
        Assert.Equal(ParticleSystemSimulationSpace.Local, particles.velocityOverLifetime.space);
        // None of the empty tools logs an error or exception over the run.
        Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
    }

    [Fact]
    public void FadesKeepTheirColourAndMasksAndObjectsTheirStencilValues()
    {
        Camera cam = MainCamera();
        CameraFade fade = cam.gameObject.AddComponent<CameraFade>();
        fade.colour = new Color(0f, 0f, 0f, 1f);
        Color forced = new Color(0.2f, 0.3f, 0.4f, 0.5f);
        // MenuForceCameraFade pushes its forced colour onto the camera's CameraFade, replacing the
        // black set just above.
        MetaPrefab.Set(new GameObject("Menu").AddComponent<MenuForceCameraFade>(), "forcedColour", forced);
        CameraFadeFromScript scripted = cam.gameObject.AddComponent<CameraFadeFromScript>();
        // The scripted fade gets its shader explicitly and the same forced colour, so both fades
        // render the same colour.
        scripted.SetShader(Shader.Find("Oculus/Unlit Transparent Color"));
        scripted.colour = forced;

        Material wall = Mat();
        GameObject mask = new GameObject("Mask");
        // The mask and the masked object are built inactive with a child each, so their stencil
        // components see the children's renderers when they start.
        mask.SetActive(false);
        mask.AddComponent<MeshRenderer>().sharedMaterial = wall;
        MetaPrefab.Child(mask, "Inner").AddComponent<MeshRenderer>().sharedMaterial = Mat();
        StencilMask stencil = mask.AddComponent<StencilMask>();
        stencil.maskNumber = 3;
        GameObject obj = new GameObject("Masked");
        obj.SetActive(false);
        obj.AddComponent<MeshRenderer>().sharedMaterial = Mat();
        MetaPrefab.Child(obj, "Part").AddComponent<MeshRenderer>().sharedMaterial = Mat();
        StencilObject so = obj.AddComponent<StencilObject>();
        so.maskingObject = stencil;
        so.showOrHide = StencilObject.ShowOrHide.Hide;
        mask.SetActive(true);
        obj.SetActive(true);
        Run(0.1f);

        // Each render of the camera colours the fades' material and draws their quad in that colour.
        Assert.Equal(forced, fade.colour);
        // fadeMaterial is private and is read through reflection to check its shader and colour.
        Material fadeMaterial = (Material)typeof(CameraFade).GetField("fadeMaterial", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(fade);
        Assert.Equal("Oculus/Unlit Transparent Color", fadeMaterial.shader.name);
        Assert.Equal(forced, fadeMaterial.color);
        Assert.Equal(forced, scripted.colour);
        Assert.Equal(forced, GL.color);
        Material m = mask.GetComponent<Renderer>().sharedMaterial;
        // The mask swaps in its own material instead of editing the shared one, which is why wall
        // still has stencil ref 0 below.
        Assert.NotSame(wall, m);
        Assert.Equal("Custom/Stencil/Mask", m.shader.name);
        Assert.Equal(3, m.GetInt("_StencilRef"));
        Assert.Equal((int)UnityEngine.Rendering.StencilOp.Replace, m.GetInt("_StencilOp"));
        // The mask writes its number into the stencil (Replace) at queue 1990, before the masked
        // object at 2000 draws only where the stencil is not 3 (NotEqual), so the object is hidden
        // behind the mask.
        Assert.Equal(1990, m.renderQueue);
        // Each child renderer gets a copy of the parent's stencil component with the same
        // settings.
        Assert.Equal(3, mask.transform.Find("Inner").GetComponent<StencilMask>().maskNumber);
        m = obj.GetComponent<Renderer>().sharedMaterial;
        Assert.Equal(3, m.GetInt("_StencilRef"));
        Assert.Equal((int)UnityEngine.Rendering.CompareFunction.NotEqual, m.GetInt("_StencilComp"));
        Assert.Equal(2000, m.renderQueue);
        StencilObject part = obj.transform.Find("Part").GetComponent<StencilObject>();
        Assert.True(part.maskingObject == stencil && StencilObject.ShowOrHide.Hide == part.showOrHide);
        Assert.Equal(0f, wall.GetInt("_StencilRef"));

        // Removing the mask gives the renderer its own material back and removes the masks below it.
        Object.Destroy(stencil);
        Frame();
        // Destroying the StencilMask restores the original shared material and removes the child
        // masks it created.
        Assert.Same(wall, mask.GetComponent<Renderer>().sharedMaterial);
        Assert.Empty(mask.GetComponentsInChildren<StencilMask>());
    }

    [Fact]
    public void CameraAndScreenHelpersSizeTheirQuadsAndSetTheirCameras()
    {
        Camera cam = MainCamera();
        GameObject quad = new GameObject("Background");
        quad.transform.position = new Vector3(1f, 2f, 10f);
        quad.AddComponent<ScaleQuadToCameraExtents>();
        Camera ortho = new GameObject("Ortho").AddComponent<Camera>();
        ortho.orthographic = true;
        StretchQuadToScreenSize stretch = ortho.gameObject.AddComponent<StretchQuadToScreenSize>();
        stretch.bkgdCamera = ortho;
        stretch.bkgdQuad = new GameObject("Screen quad");
        // CameraEnableDepthTexture sets Depth and then removes itself. EnableCameraDepthInForward
        // leaves a camera that already has DepthNormals as it is, and gives a plain camera Depth.
        cam.gameObject.AddComponent<CameraEnableDepthTexture>();
        ortho.depthTextureMode = DepthTextureMode.DepthNormals;
        ortho.gameObject.AddComponent<EnableCameraDepthInForward>();
        Camera plain = new GameObject("Plain").AddComponent<Camera>();
        plain.gameObject.AddComponent<EnableCameraDepthInForward>();
        plain.gameObject.AddComponent<ContrastFilter>();
        // Both fog components remove themselves in this setup, and MobileSwapMaterials removes
        // itself without swapping the material.
        new GameObject("Fog").AddComponent<GlobalFog>();
        new GameObject("Ps4").AddComponent<Ps4GlobalFog>();
        MeshRenderer swapped = new GameObject("Swap").AddComponent<MeshRenderer>();
        Material normal = Mat();
        swapped.sharedMaterial = normal;
        swapped.gameObject.AddComponent<MobileSwapMaterials>();

        GameObject source = new GameObject("Source");
        Transform copy = new GameObject("Copy").transform, late1 = new GameObject("Late 1").transform, late2 = new GameObject("Late 2").transform;
        MirrorLocalTransforms mirror = source.AddComponent<MirrorLocalTransforms>();
        MetaPrefab.Set(mirror, "otherObjects", new[] { copy });
        // A second mirror on the same source copies its pose to two objects with a 0.5 s delay.
        MirrorLocalTransforms delayed = source.AddComponent<MirrorLocalTransforms>();
        MetaPrefab.Set(delayed, "otherObjects", new[] { late1, late2 });
        MetaPrefab.Set(delayed, "doDelay", true);
        MetaPrefab.Set(delayed, "timeDelay", 0.5f);
        GameObject pivot = new GameObject("Pivot");
        pivot.transform.position = new Vector3(5f, 0f, 0f);
        GameObject part = new GameObject("Part");
        part.transform.position = new Vector3(1f, 1f, 1f);
        pivot.SetActive(false);
        // MultiPivot is added while the pivot is inactive with the part already assigned. On
        // activation it parents the part to the pivot and keeps the part's world position.
        pivot.AddComponent<MultiPivot>().objects = new[] { part };
        pivot.SetActive(true);
        Frame();

        // At distance 10 with the default 60° vertical field of view, the visible height is h =
        // 2·10·tan 30° ≈ 11.55. The quad adds 4 to each side: height ≈ 15.55 and width h·16/9 + 4
        // ≈ 24.53.
        float h = 2f * 10f * (float)System.Math.Tan(System.Math.PI / 6);
        Assert.Same(cam.transform, quad.transform.parent);
        Assert.Equal(new Vector3(0f, 0f, 10f), quad.transform.localPosition);
        Assert.Equal(h + 4f, quad.transform.localScale.y, 3);
        Assert.Equal(h * 16f / 9f + 4f, quad.transform.localScale.x, 3);
        // The orthographic camera's default size of 5 gives a height of 10, and the 1920/1080
        // aspect gives a width of about 17.78.
        Assert.Equal(new Vector3(10f * 1920f / 1080f, 10f, 1f), stretch.bkgdQuad.transform.localScale);
        Assert.Equal(DepthTextureMode.Depth, cam.depthTextureMode);
        Assert.Null(cam.GetComponent<CameraEnableDepthTexture>());
        Assert.Equal(DepthTextureMode.DepthNormals, ortho.depthTextureMode);
        Assert.Equal(DepthTextureMode.Depth, plain.depthTextureMode);
        Assert.Null(Object.FindObjectOfType<GlobalFog>());
        Assert.Null(Object.FindObjectOfType<Ps4GlobalFog>());
        Assert.Null(Object.FindObjectOfType<MobileSwapMaterials>());
        Assert.Same(normal, swapped.sharedMaterial);
        Assert.Same(pivot.transform, part.transform.parent);
        Assert.Equal(new Vector3(1f, 1f, 1f), part.transform.position);

        // The copy follows at once; the late ones show where the source was half a second and a second ago.
        mirror.enabled = false;
        source.transform.localPosition = new Vector3(1f, 0f, 0f);
        Run(0.5f);
        source.transform.localPosition = new Vector3(2f, 0f, 0f);
        Run(0.5f);
        source.transform.localPosition = new Vector3(3f, 0f, 0f);
        mirror.enabled = true;
        Run(0.02f);
        Assert.Equal(new Vector3(3f, 0f, 0f), copy.localPosition);
        Assert.Equal(2f, late1.localPosition.x);
        Assert.Equal(1f, late2.localPosition.x);

        // A frame longer than both delays gives both late ones the newest pose.
        MetaPrefab.Set(delayed, "timeDelay", 0.1f);
        source.transform.localPosition = new Vector3(4f, 0f, 0f);
        EngineLoop.Step(0.3f);
        Assert.Equal(4f, late1.localPosition.x);
        Assert.Equal(4f, late2.localPosition.x);
    }
}

/*
 * The pause menu: a level scene with its LevelMaster and mixer, the pauseMenu-standard scene built
 * by the menu base, and Meta booted as the host boots it.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Xunit;

public class PauseMenuTests : MenuTest
{
    AudioMixer levelMixer;

    static SaveGameSystem Save { get { return SingletonMonoBehaviour<SaveGameSystem>.Instance; } }

    /// <summary>Boots, then loads the "candy" level: a LevelMaster with its mixer, and the main camera.</summary>
    void BootToLevel(bool canPause = true, bool resetOnMain = false)
    {
        // Both scene builders are registered before Boot and LoadScene, so loading either name
        // finds its builder. The closures capture this call's canPause and resetOnMain, so each
        // test gets the level and pause menu it asked for.
        EngineLoop.RegisterScene("pauseMenu-standard", () => BuildMenu(true, resetOnMain));
        EngineLoop.RegisterScene("candy", () =>
        {
            // The level object stays inactive while its components are added and filled in, and is
            // only activated at the end. LevelMaster's Awake and OnEnable therefore run with the
            // mixer, level, pause flag and camera already set.
            GameObject go = new GameObject("Level");
            go.SetActive(false);
            // A new mixer is made on every load of "candy" and the field is overwritten, so
            // LevelVolume reads the mixer of the level loaded last.
            levelMixer = new AudioMixer();
            levelMixer.AddGroup("SfxRoot");
            LevelMaster level = go.AddComponent<LevelMaster>();
            level.thisLevel = GameLevel.Candy;
            level.canPause = canPause;
            level.amxLevelMixer = levelMixer;
            level.masterVolParamName = "MasterVol";
            // The MainCamera tag makes this child the camera that Camera.main returns while the
            // level is loaded.
            GameObject cam = MetaPrefab.Child(go, "Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            go.SetActive(true);
        });
        Boot();
        SceneManager.LoadScene("candy");
        // Half a second of simulated time lets the level finish starting before the first key
        // press.
        Run(0.5f);
    }

    /// <summary>
    /// Reads the level mixer's MasterVol parameter, the value the pause code ducks and restores. It
    /// means nothing until BootToLevel has loaded the level.
    /// </summary>
    float LevelVolume()
    {
        float db;
        levelMixer.GetFloat("MasterVol", out db);
        return db;
    }

    /// <summary>
    /// True only while the additive pause scene is loaded: Escape loads it, and Resume or leaving
    /// the level unloads it.
    /// </summary>
    static bool PauseLoaded { get { return SceneManager.GetSceneByName("pauseMenu-standard").isLoaded; } }

    [Fact]
    public void EscapeInAPausableLevelOpensThePauseMenu()
    {
        BootToLevel();
        // Recording starts only after booting, so pushed holds just the events raised by the
        // Escape press, in the order they were pushed.
        Listen(Events.EvtPause, Events.EvtControlsDisabled);
        Press(KeyCode.Escape, 1f);
        Assert.True(PauseLoaded);
        Assert.True(Find<PauseMenuBase>().IsPaused());
        // The order is part of the expectation: EvtPause comes before the controls are disabled.
        Assert.Equal(new[] { "EvtPause", "EvtControlsDisabled" }, pushed);
        Assert.InRange(LevelVolume(), -10.01f, -9f);                   // the level is ducked
        Assert.True(Selected("Resume"));
        Assert.True(MenuItem("Level select").gameObject.activeSelf);
    }

    [Fact]
    public void AResetItemOnTheMainPageIsListedWithTheOthers()
    {
        // resetOnMain adds a Reset item to the main page. The test checks that the item joins the
        // keyboard wrap-around as the last entry.
        BootToLevel(resetOnMain: true);
        Press(KeyCode.Escape, 1f);
        Assert.True(Selected("Resume"));
        Press(KeyCode.UpArrow);                                         // wraps to the last item
        Assert.True(Selected("Reset"));
        Press(KeyCode.DownArrow);
        Assert.True(Selected("Resume"));
        // An exception during navigation would show up in logs with this prefix.
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void PauseIsRefusedWhenTheLevelCannotPause()
    {
        BootToLevel(canPause: false);
        Listen(Events.EvtPause);
        Press(KeyCode.Escape, 1f);
        // With canPause false, Escape must load no pause scene, leave the base unpaused and push
        // no EvtPause.
        Assert.False(PauseLoaded);
        Assert.False(Find<PauseMenuBase>().IsPaused());
        Assert.Empty(pushed);
    }

    [Fact]
    public void ResumeUnloadsThePauseMenuAndGivesBackControl()
    {
        BootToLevel();
        Press(KeyCode.Escape, 1f);
        // Listening starts after the menu is open, so only the resume events are recorded.
        Listen(Events.EvtControlsEnabled, Events.EvtUnpause);
        Press(KeyCode.Return, 1f);                                      // Resume
        Assert.False(PauseLoaded);
        Assert.False(Find<PauseMenuBase>().IsPaused());
        // The resume order is the reverse of the pause order: controls come back before
        // EvtUnpause.
        Assert.Equal(new[] { "EvtControlsEnabled", "EvtUnpause" }, pushed);
        Assert.InRange(LevelVolume(), -1f, 0f);
    }

    [Fact]
    public void QuitToLevelSelectLeavesATokenAndSwapsTheLevelForTheCarousel()
    {
        BootToLevel();
        Press(KeyCode.Escape, 1f);
        // One step down from Resume reaches Level select. Return opens a confirm page instead of
        // leaving at once.
        Press(KeyCode.DownArrow);
        Press(KeyCode.Return, 0.5f);                                    // Level select: confirm
        Assert.Equal(SettingsConfirmMenuPage.ConfirmReason.LevelSelect, Find<SettingsConfirmMenuPage>().reason);
        Listen(Events.EvtUnpause);
        // On the confirm page, Return alone chooses No (see the quit test), so Up first moves to
        // Yes.
        Press(KeyCode.UpArrow);
        Press(KeyCode.Return, 1.5f);                                    // Yes
        // Leaving the level loads the carousel and unloads both the level and the pause scene.
        // EvtUnpause must be the only event pushed.
        Assert.Equal("levelSelect-carousel", SceneManager.GetActiveScene().name);
        Assert.False(SceneManager.GetSceneByName("candy").isLoaded);
        Assert.False(PauseLoaded);
        Assert.Equal(new[] { "EvtUnpause" }, pushed);
        // The leaving token records which level was left and why, and Meta's restartReason records
        // where to go next.
        GameLevelLeavingToken token = Find<GameLevelLeavingToken>();
        Assert.Equal(GameLevel.Candy, token.level);
        Assert.Equal(GameLevelLeavingToken.LeavingReason.Quit, token.reason);
        Assert.Equal(Meta.RestartReason.GoToLevelSelect, Meta.Instance.restartReason);
    }

    [Fact]
    public void KeysPressedWhileTheLevelSelectConfirmOpensAreIgnored()
    {
        BootToLevel();
        Press(KeyCode.Escape, 1f);
        Press(KeyCode.DownArrow);
        // Return is held for a single frame instead of going through Press, so the DownArrow below
        // lands while the confirm page is still coming in.
        EngineInput.SetKey(KeyCode.Return, true);                      // Level select
        Frame();
        EngineInput.SetKey(KeyCode.Return, false);
        Press(KeyCode.DownArrow, 0.5f);                                 // during the page change
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
        // The input sent during the page change must throw nothing and must still leave the
        // confirm page current.
        Assert.True(Find<SettingsConfirmMenuPage>().GetComponent<PauseMenuPage>().IsOnThisPage());
    }

    [Fact]
    public void ResetGameFromTheSettingsWipesProgressAndRestartsFromSceneZero()
    {
        BootToLevel();
        // The flag is planted so the test can see the reset wipe it.
        Save.SetBool("DATA_PLAYED_GARAGE_INTRO", true);
        Press(KeyCode.Escape, 1f);
        Press(KeyCode.DownArrow);
        Press(KeyCode.DownArrow);
        // Two steps down from Resume reach Settings.
        Press(KeyCode.Return, 0.5f);                                    // Settings
        Press(KeyCode.UpArrow);
        // On the settings page, Reset game sits two steps up from the item selected on opening.
        Press(KeyCode.UpArrow);                                         // Reset game
        Press(KeyCode.Return, 0.5f);
        Assert.Equal(SettingsConfirmMenuPage.ConfirmReason.ResetGame, Find<SettingsConfirmMenuPage>().reason);
        string loaded = null;
        // The ?? keeps only the first scene loaded after this point, which must be the boot scene.
        SceneManager.sceneLoaded += (scene, mode) => loaded = loaded ?? scene.name;
        Press(KeyCode.UpArrow);
        Press(KeyCode.Return, 1f);                                      // Yes
        Assert.Equal(MetaPrefab.BootScene, loaded);
        // HasData turning false shows the saved progress was wiped, not just the scene restarted.
        Assert.False(Save.HasData("DATA_PLAYED_GARAGE_INTRO"));
    }

    [Fact]
    public void ClickingResetGameInTheSettingsAsksFirst()
    {
        BootToLevel();
        Save.SetBool("DATA_PLAYED_GARAGE_INTRO", true);
        Press(KeyCode.Escape, 1f);
        Press(KeyCode.DownArrow);
        Press(KeyCode.DownArrow);
        Press(KeyCode.Return, 0.5f);                                    // Settings
        Camera cam = Find<PauseMenu>().GetComponentInChildren<Camera>();
        // The mouse is placed over Reset game through the pause menu's own camera, held for one
        // frame and released. The half second after that covers the page change.
        EngineInput.mousePosition = cam.WorldToScreenPoint(MenuItem("Reset game").transform.position);
        Run(0.3f);
        EngineInput.SetMouseButton(0, true);
        Frame();
        EngineInput.SetMouseButton(0, false);
        Run(0.5f);
        Assert.True(Find<SettingsConfirmMenuPage>().GetComponent<PauseMenuPage>().IsOnThisPage());
        Assert.Equal(SettingsConfirmMenuPage.ConfirmReason.ResetGame, Find<SettingsConfirmMenuPage>().reason);
        // The flag is still saved: a click only opens the confirm page and resets nothing.
        Assert.True(Save.HasData("DATA_PLAYED_GARAGE_INTRO"));
    }

    [Fact]
    public void SettingsItemWithItsResponseOpensTheSettingsPage()
    {
        BootToLevel();
        Press(KeyCode.Escape, 1f);
        // The settings response is added after the menu has opened. With it in place, Return must
        // open SettingsMenuPage with Music selected.
        MenuItem("Settings").gameObject.AddComponent<PauseMenuSettings>();
        Press(KeyCode.DownArrow);
        Press(KeyCode.DownArrow);
        Press(KeyCode.Return, 0.5f);
        Assert.True(Find<SettingsMenuPage>().GetComponent<PauseMenuPage>().IsOnThisPage());
        Assert.True(Selected("Music"));
    }

    [Fact]
    public void KeysTakeOverFromTheMouseAndKeepTheirSelection()
    {
        BootToLevel();
        Press(KeyCode.Escape, 1f);
        Camera cam = Find<PauseMenu>().GetComponentInChildren<Camera>();
        // Hovering the mouse over Settings selects it, and moving the mouse to the screen origin,
        // away from every item, clears the highlight.
        EngineInput.mousePosition = cam.WorldToScreenPoint(MenuItem("Settings").transform.position);
        Run(0.3f);
        Assert.True(Selected("Settings"));
        EngineInput.mousePosition = Vector3.zero;                      // off the items: nothing highlighted
        Run(0.3f);
        Assert.False(Selected("Settings"));
        // One key press continues from the last mouse selection, Settings, and goes down to Quit,
        // even though nothing was highlighted.
        Press(KeyCode.DownArrow, 0.5f);
        Assert.True(Selected("Quit"));
        Press(KeyCode.Return, 0.5f);
        Assert.Equal(SettingsConfirmMenuPage.ConfirmReason.QuitGame, Find<SettingsConfirmMenuPage>().reason);
    }

    [Fact]
    public void QuitFromPauseQuitsTheApplication()
    {
        BootToLevel();
        Press(KeyCode.Escape, 1f);
        Press(KeyCode.UpArrow);                                         // wraps to Quit
        Press(KeyCode.Return, 0.5f);
        Assert.Equal(SettingsConfirmMenuPage.ConfirmReason.QuitGame, Find<SettingsConfirmMenuPage>().reason);
        PauseMenuPage confirm = Find<SettingsConfirmMenuPage>().GetComponent<PauseMenuPage>();
        // No returns to the main page with Quit still selected, so the next Return opens the same
        // confirm page again.
        Press(KeyCode.Return, 1f);                                      // No
        Assert.False(confirm.IsOnThisPage());
        Press(KeyCode.Return, 0.5f);                                    // Quit again: asks again
        Assert.True(confirm.IsOnThisPage());
        Press(KeyCode.UpArrow);
        Press(KeyCode.Return, 1f);
        // Choosing Yes on the quit confirm shows up as EngineLoop.QuitRequested.
        Assert.True(EngineLoop.QuitRequested);
    }

    /// <summary>The mobile pause canvas (PauseMenuMobile with its canvases) and the pause listener, in the level.</summary>
    PauseMenuMobile BuildMobilePause(out MobilePauseMenuListener listener)
    {
        // The object stays inactive while MetaPrefab.Set assigns the mobile menu's fields by name,
        // and is activated once they are all filled in.
        GameObject go = new GameObject("Pause Mobile");
        go.SetActive(false);
        PauseMenuMobile mobile = go.AddComponent<PauseMenuMobile>();
        Animator anim = Anim(go, "Idle");                               // its quit and resume clips end in events
        // Each trigger gets a 0.5 s clip whose end event calls the matching callback, plus a
        // transition from Idle fired by that trigger. Quit and resume therefore take effect 0.5 s
        // after the button press, and the tests wait across that point.
        foreach (string trigger in new[] { "quitToMain", "resumeGame" })
        {
            AnimationClip clip = Clip(trigger, 0.5f);
            clip.AddEvent(At(0.5f, trigger == "quitToMain" ? "AnimQuitToMainFinished" : "AnimResumeGameFinished"));
            anim.runtimeAnimatorController.AddState(trigger, clip);
            anim.runtimeAnimatorController.AddTransition("Idle", trigger, trigger);
        }
        // Each of the three canvases gets its own Animator and a CanvasGroup, which is assigned to
        // the field of the same name.
        foreach (string canvas in new[] { "pauseCanvas", "mainCanvas", "confirmCanvas" })
        {
            GameObject c = MetaPrefab.Child(go, canvas);
            Anim(c);
            MetaPrefab.Set(mobile, canvas, c.AddComponent<CanvasGroup>());
        }
        MetaPrefab.Set(mobile, "versionText", MetaPrefab.Child(go, "Version").AddComponent<UnityEngine.UI.Text>());
        MetaPrefab.Set(mobile, "audioToggle", MetaPrefab.Child(go, "Audio").AddComponent<ToggleSpriteSwap>());
        MetaPrefab.Set(mobile, "batteryToggle", MetaPrefab.Child(go, "Battery").AddComponent<ToggleSpriteSwap>());
        // These are the app link and the web link that the test later reads back from
        // Application.lastOpenedUrl.
        MetaPrefab.Set(mobile, "fbAppString", "fb://page/1");
        MetaPrefab.Set(mobile, "fbUrlString", "https://facebook.example/page");
        go.SetActive(true);

        GameObject lgo = new GameObject("Pause Listener");            // with the pause base, kept across levels
        // DontDestroyOnLoad keeps the listener alive when the level is unloaded, so its endPause
        // flag and toggle can still be checked on the level select.
        Object.DontDestroyOnLoad(lgo);
        lgo.SetActive(false);
        listener = lgo.AddComponent<MobilePauseMenuListener>();
        MetaPrefab.Set(listener, "animComp", Anim(lgo));
        // These are the Animator parameter names the listener sets. The test reads endPause back
        // by the same name.
        MetaPrefab.Set(listener, "strEnabled", "enabled");
        MetaPrefab.Set(listener, "strEndPause", "endPause");
        listener.pauseToggle = MetaPrefab.Child(lgo, "Pause Toggle").AddComponent<ToggleSpriteSwap>();
        lgo.SetActive(true);
        return mobile;
    }

    [Fact]
    public void MobilePauseOpensItsLinksAndReturnsToTheLevelSelect()
    {
        BootToLevel();
        MobilePauseMenuListener listener;
        PauseMenuMobile mobile = BuildMobilePause(out listener);
        Run(0.5f);

        mobile.PressFacebook();                                         // the app link first,
        Frame();
        Assert.Equal("fb://page/1", Application.lastOpenedUrl);
        Run(1.1f);                                                      // then the web page when the app did not open
        Assert.Equal("https://facebook.example/page", Application.lastOpenedUrl);
        mobile.PressFacebook();                                         // the app opens this time and pauses the game
        Frame();
        // The app pausing within the wait counts as the app having opened, so after 1.1 s the last
        // URL is still the app link, not the web fallback.
        EngineInput.SetPause(true);
        Run(1.1f);
        Assert.Equal("fb://page/1", Application.lastOpenedUrl);

        mobile.PressReturnButton();
        Run(0.2f);
        Listen(Events.EvtUnpause);
        // Yes starts the 0.5 s quit clip, and nothing leaves the level until its end event fires.
        mobile.PressYes();
        Run(0.4f);
        Assert.Equal("candy", SceneManager.GetActiveScene().name);     // until the quit clip ends
        Run(0.5f);
        Assert.Equal("levelSelect-carousel", SceneManager.GetActiveScene().name);
        Assert.False(SceneManager.GetSceneByName("candy").isLoaded);
        // The listener marks the end of the pause on its animator and turns its pause toggle off.
        Assert.True(listener.GetComponent<Animator>().GetBool("endPause"));
        Assert.False(listener.pauseToggle.IsOn);
        Assert.Equal(GameLevelLeavingToken.LeavingReason.Quit, Find<GameLevelLeavingToken>().reason);
        Assert.Empty(pushed);                                           // held until the level select starts
        // Pushing EvtGnogLevelStarts by hand stands for the level select starting and releases the
        // held EvtUnpause.
        EventManager.Push(Events.EvtGnogLevelStarts.ToString(), null);
        Run(0.1f);
        Assert.Equal(new[] { "EvtUnpause" }, pushed);
        // Unity's overloaded == reports a destroyed object as null, so this shows the mobile pause
        // canvas was destroyed.
        Assert.True(mobile == null);
    }

    [Fact]
    public void MobilePauseResumesAndReloads()
    {
        BootToLevel();
        MobilePauseMenuListener listener;
        PauseMenuMobile mobile = BuildMobilePause(out listener);
        Run(0.5f);
        Listen(Events.EvtControlsEnabled, Events.EvtUnpause);
        mobile.PressResume();
        // The resume clip ends at 0.5 s: nothing is pushed at 0.4 s, and by 0.6 s both events are
        // pushed in order and the canvas is destroyed.
        Run(0.4f);
        Assert.Empty(pushed);                                           // until the resume clip ends
        Run(0.2f);
        Assert.Equal(new[] { "EvtControlsEnabled", "EvtUnpause" }, pushed);
        Assert.True(mobile == null);

        // A second canvas and a second listener are built, because the first canvas was destroyed
        // on resume.
        mobile = BuildMobilePause(out listener);
        Save.SetBool("DATA_PLAYED_GARAGE_INTRO", true);
        string loaded = null;
        SceneManager.sceneLoaded += (scene, mode) => loaded = loaded ?? scene.name;
        // Reloading does not wait for a clip: within 0.1 s the save is wiped and the boot scene is
        // the first scene loaded.
        mobile.BtnPressReloadGame();
        Run(0.1f);
        Assert.False(Save.HasData("DATA_PLAYED_GARAGE_INTRO"));
        Assert.Equal(MetaPrefab.BootScene, loaded);
    }
}

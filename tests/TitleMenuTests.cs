/*
 * The title screen, and the base the menu tests share: it builds the objects the title and
 * pause scenes hold from the game's own classes (pages, items, confirm and settings pages, animators with
 * the states the code waits for) and presses keys as a person would.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Abstract base for the menu tests. It builds the title or pause menu scene out of the game's own
/// components, presses keys through EngineInput, and records pushed events. menuMixer is static and
/// is replaced on each BuildMenu call, while pushed belongs to each test instance.
/// </summary>
public abstract class MenuTest : GameTest
{
    /// <summary>The mixer of the last menu scene built (the pause or title mixer).</summary>
    protected static AudioMixer menuMixer;
    /// <summary>
    /// Filled only by the handlers that Listen registers. It holds one event name per push, in push
    /// order, and repeats a name each time that event is pushed.
    /// </summary>
    protected readonly List<string> pushed = new List<string>();

    /// <summary>
    /// Holds the key down for exactly one frame and then lets it go, so code reading the key on
    /// that frame sees a single press rather than a held key. Run(after) then lets the menu
    /// animate; tests pass 0.5 or 1 second when the press opens a page or loads a scene.
    /// </summary>
    protected static void Press(KeyCode key, float after = 0.1f)
    {
        EngineInput.SetKey(key, true);
        Frame();
        // Without this reset the key would stay down for every later frame and would read as held.
        EngineInput.SetKey(key, false);
        Run(after);
    }

    /// <summary>
    /// Object.FindObjectOfType returns the first active loaded object of that type, or null when
    /// there is none. The tests use it where the scene holds only one such object.
    /// </summary>
    protected static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

    /// <summary>Records the events pushed from now on.</summary>
    protected void Listen(params Events[] evts)
    {
        foreach (Events e in evts)
        {
            // The name is taken once per event, before the handler is built. Each handler
            // therefore adds that event's enum name whenever the event is pushed.
            string name = e.ToString();
            EventManager.Register(name, args => pushed.Add(name));
        }
    }

    /// <summary>Boots as the host does (boot scene, staging, logos, title), with the given languages supported,
    /// English and Russian when none are given.</summary>
    protected static void Boot(params GnogLanguages[] languages)
    {
        // The languages are replaced on the boot prefab before any time runs, so the boot sequence
        // that follows reads the new list.
        GameObject prefab = MetaPrefab.Boot();
        GnogLocalisation loc = prefab.GetComponentInChildren<GnogLocalisation>();
        loc.SupportedLanguages.Clear();
        // An empty params array falls back to English and Russian. Otherwise the given list
        // replaces whatever the prefab held.
        loc.SupportedLanguages.AddRange(languages.Length > 0 ? languages : new[] { GnogLanguages.English, GnogLanguages.Russian });
        // The boot sequence gets 1.5 seconds to get through staging and the logos and reach the
        // title.
        Run(1.5f);
    }

    /// <summary>Boots up to the built title, its intro played.</summary>
    protected static void BootToTitle(params GnogLanguages[] languages)
    {
        // Registered before Boot so that, when the boot sequence loads this scene name, the test's
        // title menu (inGame false) is built. Registering after Boot would come after the 1.5
        // seconds in which the title is loaded.
        EngineLoop.RegisterScene("titleScreen-standard", () => BuildMenu(false));
        Boot(languages);
    }

    /// <summary>
    /// With no states the Animator gets no controller at all; Item uses it that way. Otherwise
    /// every named state is added with 0.25 to one new controller.
    /// </summary>
    protected static Animator Anim(GameObject go, params string[] states)
    {
        Animator a = go.AddComponent<Animator>();
        if (states.Length > 0)
        {
            RuntimeAnimatorController c = new RuntimeAnimatorController();
            foreach (string s in states) c.AddState(s, 0.25f);
            a.runtimeAnimatorController = c;
        }
        return a;
    }

    /// <summary>
    /// Each page sits at its own x offset (0, 10, 20 and 30 in BuildMenu), so pages never share a
    /// position. A Main page gets only an idle state. A Secondary page gets a hidden and an idle
    /// state, joined both ways on the "onThisPage" name.
    /// </summary>
    static PauseMenuPage Page(GameObject menu, string name, PauseMenuPage.PageType type, float x)
    {
        GameObject go = MetaPrefab.Child(menu, name);
        go.transform.position = new Vector3(x, 0f, 0f);
        PauseMenuPage page = go.AddComponent<PauseMenuPage>();
        MetaPrefab.Set(page, "pageType", type);
        MetaPrefab.Set(page, "doVerticalSpacing", false);
        if (type == PauseMenuPage.PageType.Main)
        {
            page.animComp = Anim(go, "PageMainIdle");
        }
        else
        {
            // A nested page plays its intro once it is put on screen, then idles until it is left.
            page.animComp = Anim(go, "PageSecondaryHidden", "PageSecondaryIdle");
            page.animComp.runtimeAnimatorController.AddTransition("PageSecondaryHidden", "onThisPage", "PageSecondaryIdle");
            page.animComp.runtimeAnimatorController.AddTransition("PageSecondaryIdle", "onThisPage", "PageSecondaryHidden", false);
        }
        return page;
    }

    /// <summary>An item under its page, on the GUI layer with a collider, one unit below the last.</summary>
    protected static PauseMenuItem Item(PauseMenuPage page, string name, PauseMenuItem.Type type)
    {
        GameObject go = MetaPrefab.Child(page.gameObject, name);
        // The y offset is the item count before this item is added. The first item sits at 0, the
        // second at -1 and so on, so list order is also screen order from top to bottom.
        go.transform.localPosition = new Vector3(0f, -page.items.Count, 10f);
        // The GUI layer and the BoxCollider give the item something the mouse can hover; the mouse
        // test in TitleMenuTests points at an item this way.
        go.layer = LayerMask.NameToLayer("GUI");
        go.AddComponent<BoxCollider>();
        PauseMenuItem item = go.AddComponent<PauseMenuItem>();
        MetaPrefab.Set(item, "itemType", type);
        item.animComp = Anim(go);
        page.items.Add(item);
        // The first item added becomes the page's default. ConfirmPage overrides this afterwards.
        if (page.items.Count == 1) MetaPrefab.Set(page, "defaultItem", item);
        return item;
    }

    static TextMesh Text(GameObject parent)
    {
        // The MeshRenderer is added before the TextMesh, on a child named "Text".
        GameObject go = MetaPrefab.Child(parent, "Text");
        go.AddComponent<MeshRenderer>();
        return go.AddComponent<TextMesh>();
    }

    /// <summary>
    /// Yes is added before No, so Yes sits at y 0 and No at y -1. No is then made the default, so
    /// the page opens with No highlighted, and one UpArrow reaches Yes (as in the New game and Quit
    /// tests).
    /// </summary>
    static PauseMenuPage ConfirmPage(GameObject menu)
    {
        PauseMenuPage page = Page(menu, "Confirm", PauseMenuPage.PageType.Secondary, 10f);
        SettingsConfirmMenuPage conf = page.gameObject.AddComponent<SettingsConfirmMenuPage>();
        MetaPrefab.Set(conf, "confirmText", Text(page.gameObject).gameObject.AddComponent<GnogTextLanguage>());
        MetaPrefab.Set(conf, "yesItem", Item(page, "Yes", PauseMenuItem.Type.ConfirmYes));
        PauseMenuItem no = Item(page, "No", PauseMenuItem.Type.ConfirmNo);
        MetaPrefab.Set(conf, "noItem", no);
        MetaPrefab.Set(page, "defaultItem", no);
        return page;
    }

    static PauseMenuItemSlider Slider(PauseMenuPage page, string name, PauseMenuItem.Type type, AbstractMenuBase menu, Camera cam)
    {
        PauseMenuItem item = Item(page, name, type);
        PauseMenuItemSlider slider = item.gameObject.AddComponent<PauseMenuItemSlider>();
        // The menu's runtime type picks which of the slider's two menu fields is set: "pauseMenu"
        // for a PauseMenu, "titleMenu" otherwise.
        MetaPrefab.Set(slider, menu is PauseMenu ? "pauseMenu" : "titleMenu", menu);
        MetaPrefab.Set(slider, "cam", cam);
        MetaPrefab.Set(slider, "discreteOptions", new PauseMenuItemSlider.DiscreteOptions { numSettings = 5 });
        MetaPrefab.Set(slider, "xfmMarker", MetaPrefab.Child(item.gameObject, "Marker").transform);
        MetaPrefab.Set(slider, "xfmMinPos", MetaPrefab.Child(item.gameObject, "Min").transform);
        GameObject max = MetaPrefab.Child(item.gameObject, "Max");
        // Max is placed 2 local units to the right of the item, and Min keeps the position
        // MetaPrefab.Child gives it. The slider is set up with five discrete settings.
        max.transform.localPosition = new Vector3(2f, 0f, 0f);
        MetaPrefab.Set(slider, "xfmMaxPos", max.transform);
        return slider;
    }

    /// <summary>The PC settings page: volumes, language, resolution, fullscreen, apply, defaults, (reset game), back.</summary>
    static PauseMenuPage SettingsPage(GameObject menu, AbstractMenuBase menuBase, PauseMenuPage confirm, Camera cam, bool inGame)
    {
        // Item order here is also navigation order, so Music is the first item and the default
        // selection (the settings test asserts Music is selected). The page reads menuMixer, so
        // BuildMenu must assign the mixer before it calls this.
        PauseMenuPage page = Page(menu, "Settings PC", PauseMenuPage.PageType.Secondary, 20f);
        SettingsMenuPage s = page.gameObject.AddComponent<SettingsMenuPage>();
        MetaPrefab.Set(s, "confirmPage", confirm);
        MetaPrefab.Set(s, "amxPauseAudio", menuMixer);
        MetaPrefab.Set(s, "volMusicSlider", Slider(page, "Music", PauseMenuItem.Type.MusicVol, menuBase, cam));
        MetaPrefab.Set(s, "volSfxSlider", Slider(page, "Sfx", PauseMenuItem.Type.SfxVol, menuBase, cam));
        PauseMenuItem lang = Item(page, "Language", PauseMenuItem.Type.Language);
        MetaPrefab.Set(lang.gameObject.AddComponent<SettingsLanguageResponse>(), "langText", Text(lang.gameObject));
        MetaPrefab.Set(s, "languageItem", lang);
        PauseMenuItem res = Item(page, "Resolution", PauseMenuItem.Type.Resolution);
        MetaPrefab.Set(res.gameObject.AddComponent<SettingsResolutionResponse>(), "resText", Text(res.gameObject));
        MetaPrefab.Set(s, "resolutionItem", res);
        PauseMenuItem full = Item(page, "Fullscreen", PauseMenuItem.Type.Fullscreen);
        TextMesh fullText = Text(full.gameObject);
        fullText.gameObject.AddComponent<GnogTextLanguage>();
        MetaPrefab.Set(full.gameObject.AddComponent<SettingsFullscreenResponse>(), "menuText", fullText);
        MetaPrefab.Set(s, "fullscreenItem", full);
        PauseMenuItem apply = Item(page, "Apply", PauseMenuItem.Type.ResolutionApply);
        MetaPrefab.Set(s, "applyResolutionItem", apply);
        MetaPrefab.Set(s, "applyAnimator", apply.animComp);
        MetaPrefab.Set(s, "defaultSettingsItem", Item(page, "Defaults", PauseMenuItem.Type.ResetSettings));
        // Only the in-game page gets a Reset game item, so the title's settings page has one item
        // fewer.
        if (inGame) MetaPrefab.Set(s, "resetGameItem", Item(page, "Reset game", PauseMenuItem.Type.Reset));
        PauseMenuItem back = Item(page, "Back", PauseMenuItem.Type.SettingsBack);
        MetaPrefab.Set(s, "backItem", back);
        // The same Back item is set on both the settings component and the page.
        MetaPrefab.Set(page, "backItem", back);
        return page;
    }

    static MenuSounds Sounds(GameObject root)
    {
        MenuSounds sounds = new MenuSounds { srcAudio = root.AddComponent<AudioSource>() };
        // One mono clip of 4410 samples at 44100 Hz, which is 0.1 second, in the up/down sound
        // bucket.
        sounds.sndBucketUpDown.Add(AudioClip.Create("click", 4410, 1, 44100, false));
        return sounds;
    }

    /// <summary>The title scene (inGame false) or the pauseMenu-standard scene (inGame true): the menu with its
    /// animator, camera and mixer, the main page, the confirm page and both settings pages.</summary>
    protected static void BuildMenu(bool inGame, bool resetOnMain = false)
    {
        GameObject root = new GameObject(inGame ? "Pause Menu" : "Title Menu");
        // The root stays inactive while its components are added and wired. Unity defers Awake and
        // OnEnable on an inactive object until activation at the end of this method, so those
        // callbacks see every field already set.
        root.SetActive(false);
        // Each build makes a new mixer and overwrites the static field, which SettingsPage reads
        // further down.
        menuMixer = new AudioMixer();
        Camera cam = MetaPrefab.Child(root, "Menu Camera").AddComponent<Camera>();
        AbstractMenuBase menu;
        Animator anim;
        PauseMenuPage main = Page(root, "Main", PauseMenuPage.PageType.Main, 0f);
        if (inGame)
        {
            PauseMenu pause = root.AddComponent<PauseMenu>();
            anim = pause.animComp = Anim(root, "PauseMenuIntro", "Menu Base", "Confirm", "PauseResumeGame", "PauseLeavingScene", "TitleOutroNewGame");
            // The transition with no parameter name takes the intro to Menu Base. The others
            // switch states on the named parameters, and Confirm returns to Menu Base on
            // "gotoConfirm" with false.
            anim.runtimeAnimatorController.AddTransition("PauseMenuIntro", null, "Menu Base");
            anim.runtimeAnimatorController.AddTransition("Menu Base", "pauseResumeGame", "PauseResumeGame");
            anim.runtimeAnimatorController.AddTransition("Menu Base", "gotoConfirm", "Confirm");
            anim.runtimeAnimatorController.AddTransition("Confirm", "gotoConfirm", "Menu Base", false);
            anim.runtimeAnimatorController.AddTransition("Confirm", "pauseSceneOutro", "PauseLeavingScene");
            anim.runtimeAnimatorController.AddTransition("Menu Base", "pauseSceneOutro", "TitleOutroNewGame");
            pause.pauseSounds = Sounds(root);
            MetaPrefab.Set(pause, "mouseEnabled", true);
            MetaPrefab.Set(pause, "uiObj", MetaPrefab.Child(root, "UI"));
            MetaPrefab.Set(pause, "versionText", MetaPrefab.Child(root, "Version").AddComponent<UnityEngine.UI.Text>());
            Item(main, "Resume", PauseMenuItem.Type.Resume).gameObject.AddComponent<PauseMenuResume>();
            Item(main, "Level select", PauseMenuItem.Type.LvlSelect);
            Item(main, "Settings", PauseMenuItem.Type.Settings);
            Item(main, "Quit", PauseMenuItem.Type.QuitGame);
            // The optional Reset item goes after Quit, at the bottom of the main page.
            if (resetOnMain) Item(main, "Reset", PauseMenuItem.Type.Reset);
            menu = pause;
        }
        else
        {
            TitleScreenMenu title = root.AddComponent<TitleScreenMenu>();
            anim = title.animComp = Anim(root, "TitleScreenIntro", "Menu Base", "TitleOutroNewGame", "TitleOutroContinue");
            anim.runtimeAnimatorController.AddTransition("TitleScreenIntro", null, "Menu Base");
            anim.runtimeAnimatorController.AddTransition("Menu Base", "titleOutroNewGame", "TitleOutroNewGame");
            anim.runtimeAnimatorController.AddTransition("Menu Base", "titleOutroContinue", "TitleOutroContinue");
            title.menuSounds = Sounds(root);
            // The title order is New game, Continue, Settings, Credits, Quit. From New game,
            // DownArrow selects Continue. From Continue, two UpArrows go to New game and then wrap
            // to Quit. With Credits inactive on desktop, two DownArrows from New game reach
            // Settings.
            Item(main, "New game", PauseMenuItem.Type.NewGame).gameObject.AddComponent<TitleMenuNewGame>();
            Item(main, "Continue", PauseMenuItem.Type.ContinueGame).gameObject.AddComponent<TitleMenuContinueGame>();
            Item(main, "Settings", PauseMenuItem.Type.Settings).gameObject.AddComponent<TitleMenuSettings>();
            Item(main, "Credits", PauseMenuItem.Type.Credits);
            Item(main, "Quit", PauseMenuItem.Type.QuitGame).gameObject.AddComponent<TitleMenuQuitGame>();
            menu = title;
        }
        // The confirm page is built before the PC settings page because SettingsPage takes it as
        // an argument.
        PauseMenuPage confirm = ConfirmPage(root);
        MetaPrefab.Set(menu, "pauseCam", cam);
        MetaPrefab.Set(menu, "amxPauseMixer", menuMixer);
        MetaPrefab.Set(menu, "mainPage", main);
        MetaPrefab.Set(menu, "confirmPage", confirm);
        // The console settings page is an empty secondary page at x 30.
        MetaPrefab.Set(menu, "settingsPage", Page(root, "Settings console", PauseMenuPage.PageType.Secondary, 30f));
        MetaPrefab.Set(menu, "settingsPagePc", SettingsPage(root, menu, confirm, cam, inGame));
        root.SetActive(true);
    }

    protected static PauseMenuItem MenuItem(string name)
    {
        // Passing true includes inactive items, so the deactivated Credits item is still found.
        // The first item with a matching name wins. If no AbstractMenuBase exists, Find returns
        // null and this line throws.
        foreach (PauseMenuItem item in Find<AbstractMenuBase>().GetComponentsInChildren<PauseMenuItem>(true))
            if (item.name == name) return item;
        return null;
    }

    /// <summary>
    /// Throws a NullReferenceException when no item has that name, because MenuItem then returns
    /// null.
    /// </summary>
    protected static bool Selected(string name) { return MenuItem(name).IsSelected(); }
}

public class TitleMenuTests : MenuTest
{
    /// <summary>
    /// Counts MsgClicked messages sent to its object, so a test can see a click that no response
    /// component handled.
    /// </summary>
    sealed class ClickRecorder : MonoBehaviour
    {
        public int clicks;
        void MsgClicked(Collider collider) { clicks++; }
    }

    /// <summary>
    /// Looks up the SaveGameSystem singleton on every access instead of keeping a reference.
    /// </summary>
    static SaveGameSystem Save { get { return SingletonMonoBehaviour<SaveGameSystem>.Instance; } }

    [Fact]
    public void TitleMenuMovesWithKeysAndMouseAndPressesTheItemsResponse()
    {
        BootToTitle();
        Assert.Equal("titleScreen-standard", SceneManager.GetActiveScene().name);
        Assert.True(Selected("New game"));
        Assert.False(MenuItem("Credits").gameObject.activeSelf);       // no credits on desktop

        Press(KeyCode.DownArrow);
        Assert.True(Selected("Continue"));
        Assert.False(Selected("New game"));
        Press(KeyCode.UpArrow);
        Press(KeyCode.UpArrow);                                         // wraps to the last item
        Assert.True(Selected("Quit"));

        // The mouse moves over the settings item and selects it; a click presses it through TitleMenuSettings.
        Camera cam = Find<TitleScreenMenu>().GetComponentInChildren<Camera>();
        // The mouse is placed on the screen point where the menu camera projects the Settings
        // item.
        EngineInput.mousePosition = cam.WorldToScreenPoint(MenuItem("Settings").transform.position);
        // Time for the hover to be picked up; no key is pressed here.
        Run(0.3f);
        Assert.True(Selected("Settings"));
        Assert.False(Selected("Quit"));
        // The button is held down and never released; the half second that follows is enough for
        // the press to open the settings page.
        EngineInput.SetMouseButton(0, true);
        Run(0.5f);
        Assert.True(Find<SettingsMenuPage>().GetComponent<PauseMenuPage>().IsOnThisPage());
    }

    [Fact]
    public void ItemWithoutAResponseIsSentMsgClicked()
    {
        BootToTitle();
        GameObject newGame = MenuItem("New game").gameObject;
        // DestroyImmediate removes the response at once, whereas Destroy would wait for the end of
        // the frame. The Return press on the next frame therefore finds no TitleMenuNewGame on the
        // item.
        Object.DestroyImmediate(newGame.GetComponent<TitleMenuNewGame>());
        ClickRecorder recorder = newGame.AddComponent<ClickRecorder>();
        Press(KeyCode.Return, 0.5f);
        Assert.Equal(1, recorder.clicks);
        // The confirm page staying closed shows that the new-game response did not run.
        Assert.False(Find<SettingsConfirmMenuPage>().GetComponent<PauseMenuPage>().IsOnThisPage());
    }

    [Fact]
    public void NewGameConfirmedWipesProgressAndLoadsTheIntro()
    {
        BootToTitle();
        // Progress is written first so that the wipe after Yes can be observed.
        Save.SetBool("DATA_PLAYED_GARAGE_INTRO", true);
        Save.SetFinishedLevel(GameLevel.Candy);
        Press(KeyCode.Return, 0.5f);                                    // New game: the confirm page, No highlighted
        Assert.Equal(SettingsConfirmMenuPage.ConfirmReason.NewGame, Find<SettingsConfirmMenuPage>().reason);
        Press(KeyCode.UpArrow);                                         // Yes
        Press(KeyCode.Return, 1f);
        Assert.Equal("introGarage-final", SceneManager.GetActiveScene().name);
        // Both the played-intro flag and the finished Candy level are gone after the new game.
        Assert.False(Save.HasData("DATA_PLAYED_GARAGE_INTRO"));
        Assert.False(Save.GetFinishedLevel(GameLevel.Candy));
        Assert.Equal(Meta.RestartReason.Simple, Meta.Instance.restartReason);
    }

    [Fact]
    public void NewGameRefusedReturnsToTheMainPage()
    {
        BootToTitle();
        Save.SetBool("DATA_PLAYED_GARAGE_INTRO", true);
        // The first Return opens the confirm page with No as default, and the second Return
        // chooses No.
        Press(KeyCode.Return, 0.5f);
        Press(KeyCode.Return, 1f);                                      // No
        PauseMenuPage confirm = Find<SettingsConfirmMenuPage>().GetComponent<PauseMenuPage>();
        Assert.False(confirm.IsOnThisPage());
        Press(KeyCode.Return, 0.5f);                                    // New game again: asks again
        Assert.True(confirm.IsOnThisPage());
        Press(KeyCode.Return, 1f);                                      // No
        Press(KeyCode.DownArrow);
        Assert.True(Selected("Continue"));
        Assert.Equal("titleScreen-standard", SceneManager.GetActiveScene().name);
        // Refusing twice leaves the saved progress untouched.
        Assert.True(Save.GetBool("DATA_PLAYED_GARAGE_INTRO"));
    }

    [Fact]
    public void ContinueLoadsTheLevelSelectAndUnloadsTheTitle()
    {
        BootToTitle();
        // One DownArrow from New game selects Continue.
        Press(KeyCode.DownArrow);
        Press(KeyCode.Return, 1f);
        Assert.Equal("levelSelect-carousel", SceneManager.GetActiveScene().name);
        Assert.False(SceneManager.GetSceneByName("titleScreen-standard").isLoaded);
    }

    [Fact]
    public void SettingsFromTheTitleOpensTheSettingsPageAndBackReturns()
    {
        BootToTitle();
        Press(KeyCode.DownArrow);
        // The second DownArrow reaches Settings, because the inactive Credits item comes after it.
        Press(KeyCode.DownArrow);
        Press(KeyCode.Return, 0.5f);
        PauseMenuPage settings = Find<SettingsMenuPage>().GetComponent<PauseMenuPage>();
        Assert.True(settings.IsOnThisPage());
        Assert.True(Selected("Music"));
        // Escape leaves the settings page, the same as its Back item.
        Press(KeyCode.Escape, 0.5f);
        Assert.False(settings.IsOnThisPage());
        // DownArrow reaching Quit means the selection came back on Settings, since Credits is
        // skipped.
        Press(KeyCode.DownArrow);
        Assert.True(Selected("Quit"));
    }

    [Fact]
    public void QuitConfirmedQuitsTheApplication()
    {
        BootToTitle();
        // A single UpArrow from New game wraps to Quit.
        Press(KeyCode.UpArrow);                                         // wraps to Quit
        Press(KeyCode.Return, 0.5f);
        Assert.Equal(SettingsConfirmMenuPage.ConfirmReason.QuitGame, Find<SettingsConfirmMenuPage>().reason);
        // Checked before Yes, so that opening the confirm page alone is shown not to request a
        // quit.
        Assert.False(EngineLoop.QuitRequested);
        Press(KeyCode.UpArrow);
        Press(KeyCode.Return, 1f);
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void FirstTitleScreenStartsItsTransitionOnAnyButtonAndLoadsTheNextLevel()
    {
        // This test never calls Boot, so it sets the build list itself before loading a scene.
        EngineLoop.SetBuildList(MetaPrefab.BuildList);
        AudioMixer mixer = new AudioMixer();
        mixer.AddSnapshot("Title");
        AudioMixerSnapshot end = mixer.AddSnapshot("End");
        // The scene builder assigns this captured variable when the scene loads, which lets the
        // test inspect the fade later.
        FadeOutAudio fade = null;
        EngineLoop.RegisterScene("titleScreen-standard", () =>
        {
            GameObject go = new GameObject("First Title");
            AnimationClip clip = new AnimationClip { name = "TitleOut" };
            // The TitleOut clip runs for one second, moving local x from 0 to 1.
            clip.SetCurve("", typeof(Transform), "localPosition.x", AnimationCurve.Linear(0f, 0f, 1f, 1f));
            Animation anim = go.AddComponent<Animation>();
            anim.AddClip(clip, clip.name);
            FirstTitleScreenMaster master = go.AddComponent<FirstTitleScreenMaster>();
            master.nextLevel = GameLevel.LevelSelectCarousel;
            master.animComp = anim;
            master.animClip = clip;
            master.clips = new AnimCompAndClip[0];
            master.amxEndSnapshot = end;
            GameObject ambient = new GameObject("Ambient");
            ambient.AddComponent<AudioSource>();
            fade = ambient.AddComponent<FadeOutAudio>();
            // The fade starts disabled so that its enabling after the button press can be
            // asserted.
            fade.enabled = false;
            master.fadeAmbient = fade;
            TitleScreenLabels labels = go.AddComponent<TitleScreenLabels>();
            // This label is the text the UI is expected to show in its version text.
            labels.titleScreenLabel = "v0.9";
            TitleScreenUi ui = go.AddComponent<TitleScreenUi>();
            MetaPrefab.Set(ui, "versionText", MetaPrefab.Child(go, "Version").AddComponent<UnityEngine.UI.Text>());
            MetaPrefab.Set(ui, "inDevText", MetaPrefab.Child(go, "In dev").AddComponent<UnityEngine.UI.Text>());
        });
        SceneManager.LoadScene("titleScreen-standard");
        Run(0.5f);
        Assert.Equal("v0.9", Find<TitleScreenUi>().GetComponentInChildren<UnityEngine.UI.Text>().text);

        // Return serves as the "any button" that starts the transition.
        Press(KeyCode.Return, 0.5f);
        Assert.Same(end, mixer.currentSnapshot);
        Assert.True(fade.enabled);
        Assert.Equal("titleScreen-standard", SceneManager.GetActiveScene().name);
        // This lands 0.5 + 0.6 = 1.1 seconds after the press, past the one-second TitleOut clip.
        // At 0.5 seconds the title was still the active scene.
        Run(0.6f);
        Assert.Equal("levelSelect-carousel", SceneManager.GetActiveScene().name);
        // Unity's overloaded == reports a destroyed object as null, so this asserts that the fade
        // component was not destroyed with the title scene.
        Assert.True(fade != null);                                      // the ambient fade outlives the title
    }

    [Fact]
    public void MobileTitleStartButtonGoesToTheLevelSelectOnceTheIntroWasPlayed()
    {
        EngineLoop.RegisterScene("titleScreen-mobile", () =>
        {
            GameObject go = new GameObject("Mobile Title");
            TitleScreenMobile title = go.AddComponent<TitleScreenMobile>();
            Animator anim = Anim(go, "Idle");                           // its start clip ends in an event
            AnimationClip start = Clip("StartGame", 0.5f);
            start.AddEvent(At(0.5f, "AnimStartGameFinished"));
            anim.runtimeAnimatorController.AddState("StartGame", start);
            anim.runtimeAnimatorController.AddTransition("Idle", "start", "StartGame");
            MetaPrefab.Set(title, "animComp", anim);
            MetaPrefab.Set(title, "strAnimStartButton", "start");
            MetaPrefab.Set(title, "objDemoUiText", MetaPrefab.Child(go, "Demo Text"));
        });
        Boot();
        // The played-intro flag is set before the scene loads; per the test's name, the Start
        // button goes to the level select only once the intro was played.
        Save.SetBool("DATA_PLAYED_GARAGE_INTRO", true);
        SceneManager.LoadScene("titleScreen-mobile");
        Run(0.5f);
        TitleScreenMobile mobile = Find<TitleScreenMobile>();
        // GameObject.Find only returns active objects, so null means the demo text is inactive or
        // gone.
        Assert.Null(GameObject.Find("Demo Text"));
        Assert.Equal(GameLevel.TitleScreenMobile, GameLevelObserver.Instance.CurrentLevel);

        mobile.PressStartButton();                                      // the Start button's click
        // At 0.4 seconds the 0.5-second start clip has not reached its event, so the title is
        // still the active scene. By 0.6 seconds the event has passed and the level select has
        // loaded.
        Run(0.4f);
        Assert.Equal("titleScreen-mobile", SceneManager.GetActiveScene().name);
        Run(0.2f);
        Assert.Equal("levelSelect-carousel", SceneManager.GetActiveScene().name);
        // The mobile title scene is unloaded, not just left behind.
        Assert.False(SceneManager.GetSceneByName("titleScreen-mobile").isLoaded);
    }
}

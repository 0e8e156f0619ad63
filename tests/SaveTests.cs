/*
 * The save system, progression and stored settings: the Meta prefab booted as the host does, the
 * save keys read back after a restart on the same data folder, the progression worked out from them,
 * the wipe, the save icon, the saved volumes, gamma and the battery saver.
 */
using System;
using System.Reflection;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class SaveTests : GameTest
{
    /// <summary>
    /// Each test begins with the static backend cleared, so a backend that an earlier test left in
    /// this process does not carry over.
    /// </summary>
    public SaveTests() { ClearBackend(); }

    /// <summary>A new process starts without the backend SaveGameSystem keeps in a static.</summary>
    static void ClearBackend()
    {
        // Reflection sets the private static field saveSystem to null. The field name must match
        // exactly: if it is renamed, GetField returns null and this line throws a
        // NullReferenceException.
        typeof(SaveGameSystem).GetField("saveSystem", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    /// <summary>
    /// Resolves the singleton on each access, so after a restart and a second Boot it yields the
    /// new instance, not the one from before.
    /// </summary>
    static SaveGameSystem Save { get { return SingletonMonoBehaviour<SaveGameSystem>.Instance; } }

    /// <summary>Boots the host with the Meta prefab (setup may change the prefab first) and runs the first frames.</summary>
    static void Boot(Action<GameObject> setup = null, bool saveSystemEnabled = true)
    {
        GameObject prefab = MetaPrefab.Boot(saveSystemEnabled);
        // The setup callback changes the prefab after MetaPrefab.Boot returns it and before any
        // frame is run, so the booted objects start with those changes in place.
        if (setup != null) setup(prefab);
        // Tests read Save, LevelProgression, GameSettings and the mixer only after these 0.2 s of
        // frames.
        Run(0.2f);
    }

    static void Press(InputControl control)
    {
        // The control is held at 1 for one frame and then released to 0 for one frame, so each
        // call is one full press and release taking two frames.
        control.SetValue(1f);
        Frame();
        control.SetValue(0f);
        Frame();
    }

    [Theory]
    [InlineData(StandaloneMeta.PcBuildType.Standalone, typeof(SaveSystemImplDefaultLocal))]
    [InlineData(StandaloneMeta.PcBuildType.Steam, typeof(SaveSystemImplSteam))]
    public void SavedLevelAndSettingSurviveARestart(StandaloneMeta.PcBuildType build, Type backend)
    {
        // Both boots use the same setup, so the restarted host gets the same backend type that
        // wrote the data.
        Action<GameObject> setup = p => p.GetComponentInChildren<StandaloneMeta>().pcBuildType = build;
        Boot(setup);
        Assert.NotNull(Save.GetComponent(backend));
        Save.SetFinishedLevel(GameLevel.Synth);
        Save.SetFloat(SaveGameSystem.DATA_SAVED_MUSIC_VOL_SETTING, 0.25f);

        // The reset keeps the same dataPath, and ClearBackend then drops the static backend. The
        // values asserted below can therefore only come from what the backend stored in that
        // folder.
        EngineLoop.Reset(dataPath);
        ClearBackend();
        Boot(setup);

        Assert.True(Save.GetFinishedLevel(GameLevel.Synth));
        // Only Synth was finished, so Candy must read false; this shows the read-back is not
        // simply true for every level.
        Assert.False(Save.GetFinishedLevel(GameLevel.Candy));
        Assert.Equal(0.25f, Save.GetFloat(SaveGameSystem.DATA_SAVED_MUSIC_VOL_SETTING));
    }

    [Fact]
    public void SwitchedOffSavesDropWritesAndNoStandaloneMetaLeavesNoBackend()
    {
        // With the save system switched off, the writes below are dropped, and HasData reports
        // neither key afterwards.
        Boot(saveSystemEnabled: false);
        Save.SetFloat(SaveGameSystem.DATA_SAVED_SFX_VOL_SETTING, 0.5f);
        Save.SetString(SaveGameSystem.DATA_SAVED_LANGUAGE_SETTING, "French");
        Assert.False(Save.HasData(SaveGameSystem.DATA_SAVED_SFX_VOL_SETTING));
        Assert.False(Save.HasData(SaveGameSystem.DATA_SAVED_LANGUAGE_SETTING));

        EngineLoop.Reset(dataPath);
        ClearBackend();
        // This SaveGameSystem is built by hand under a bare "Meta" object with no StandaloneMeta.
        // Even with saveSystemEnabled set, the bool written is not read back, and reads fall to
        // defaults: -1 for float and int, and an empty string.
        SaveGameSystem orphan = MetaPrefab.Child(new GameObject("Meta"), "SaveGameSystem").AddComponent<SaveGameSystem>();
        orphan.saveSystemEnabled = true;
        orphan.SetBool(SaveGameSystem.DATA_FINISHED_GAME_ONCE, true);
        Assert.False(orphan.GetBool(SaveGameSystem.DATA_FINISHED_GAME_ONCE));
        Assert.Equal(-1f, orphan.GetFloat(SaveGameSystem.DATA_SAVED_SFX_VOL_SETTING));
        Assert.Equal(-1, orphan.GetInt(SaveGameSystem.DATA_SAVED_SFX_VOL_SETTING));
        Assert.Equal("", orphan.GetString(SaveGameSystem.DATA_SAVED_LANGUAGE_SETTING));
    }

    [Fact]
    public void ProgressionUnlocksTheSequelsOfFinishedLevels()
    {
        // The key is written straight to PlayerPrefs before the boot, so the progression must pick
        // it up from stored data when it starts.
        PlayerPrefs.SetInt(SaveGameSystem.DATA_LEVEL_COMPLETE_CANDY, 1);
        // Adds a sequel rule: finishing Candy unlocks Elevator and Synth. Science is not in the
        // rule, so it is expected to stay locked.
        Boot(p => p.GetComponentInChildren<LevelProgression>().levelSequels.Add(new LevelProgression.LevelSequels
        {
            finishedLevel = GameLevel.Candy,
            subsequentLevels = new[] { GameLevel.Elevator, GameLevel.Synth },
        }));

        LevelProgression progression = Object.FindObjectOfType<LevelProgression>();
        Assert.Equal(new[] { GameLevel.Candy }, progression.completedLevels);
        Assert.True(progression.LevelIsUnlocked(GameLevel.Synth));
        Assert.False(progression.LevelIsUnlocked(GameLevel.Science));
    }

    [Fact]
    public void AllLevelsUnlockedOpensEveryLevel()
    {
        // The flag is set on the prefab before the boot. Science has no stored key, yet both
        // LevelIsUnlocked and GetFinishedLevel are expected to report it.
        Boot(p => p.GetComponentInChildren<SaveGameSystem>().allLevelsUnlocked = true);

        LevelProgression progression = Object.FindObjectOfType<LevelProgression>();
        Assert.True(progression.LevelIsUnlocked(GameLevel.Science));
        Assert.True(Save.GetFinishedLevel(GameLevel.Science));
    }

    [Fact]
    public void FinishingTheLastUnfinishedLevelFinishesTheGameOnce()
    {
        // Eight completion keys are stored; Synth is not among them. Finishing Synth is expected
        // to finish the game, while Candy, which is already finished, is not.
        foreach (string key in new[] { SaveGameSystem.DATA_LEVEL_COMPLETE_BEDROOM, SaveGameSystem.DATA_LEVEL_COMPLETE_CABIN,
            SaveGameSystem.DATA_LEVEL_COMPLETE_CANDY, SaveGameSystem.DATA_LEVEL_COMPLETE_ELEVATOR, SaveGameSystem.DATA_LEVEL_COMPLETE_LAB,
            SaveGameSystem.DATA_LEVEL_COMPLETE_LOG, SaveGameSystem.DATA_LEVEL_COMPLETE_SHUTTLE, SaveGameSystem.DATA_LEVEL_COMPLETE_SUBMARINE })
        {
            PlayerPrefs.SetInt(key, 1);
        }
        Boot();

        LevelProgression progression = Object.FindObjectOfType<LevelProgression>();
        Assert.True(progression.FinishingLevelFinishesGame(GameLevel.Synth));
        Assert.False(progression.FinishingLevelFinishesGame(GameLevel.Candy));
        // Once DATA_FINISHED_GAME_ONCE is set, finishing Synth no longer counts as finishing the
        // game, so that happens a single time.
        Save.SetBool(SaveGameSystem.DATA_FINISHED_GAME_ONCE, true);
        Assert.False(progression.FinishingLevelFinishesGame(GameLevel.Synth));
    }

    [Fact]
    public void DeletingGameDataKeepsTheSettings()
    {
        Boot();
        Save.SetFinishedLevel(GameLevel.Candy);
        Save.SetBool(SaveGameSystem.DATA_PLAYED_GARAGE_INTRO, true);
        Save.SetFloat(SaveGameSystem.DATA_SAVED_MUSIC_VOL_SETTING, 0.5f);

        // The wipe is expected to remove progress keys, here a level completion and the garage
        // intro flag, while the saved music volume survives.
        Save.DeleteGameData();

        Assert.False(Save.HasData(SaveGameSystem.DATA_LEVEL_COMPLETE_CANDY));
        Assert.False(Save.HasData(SaveGameSystem.DATA_PLAYED_GARAGE_INTRO));
        Assert.True(Save.HasData(SaveGameSystem.DATA_SAVED_MUSIC_VOL_SETTING));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void BackspaceClearsEveryPrefOnlyInADebugBuild(bool debugBuild)
    {
        Boot(p => p.GetComponentInChildren<GnogDebug>().DEBUG_IS_DEBUG_BUILD = debugBuild);
        Save.SetFloat(SaveGameSystem.DATA_SAVED_MUSIC_VOL_SETTING, 0.5f);
        BackspaceToClearData clear = new GameObject("Debug").AddComponent<BackspaceToClearData>();
        // The component gets one frame before the key goes down.
        Frame();

        EngineInput.SetKey(KeyCode.Backspace, true);
        Frame();

        // The cast uses Unity's object check, which is true while the component still exists. It
        // is expected to survive in a debug build and be destroyed otherwise.
        Assert.Equal(debugBuild, (bool)clear);
        Assert.Equal(!debugBuild, Save.HasData(SaveGameSystem.DATA_SAVED_MUSIC_VOL_SETTING));
        // The warning is expected in the log only when the prefs were actually wiped.
        Assert.Equal(debugBuild, logs.Contains("Warning: All PlayerPrefs cleared!"));
    }

    [Fact]
    public void SaveIconLoopsUntilEndedThenUnloadsItsScene()
    {
        SaveLoadInstantaneous icon = null;
        EngineLoop.SetBuildList(MetaPrefab.BuildList);
        // The scene is registered as a builder that creates the icon object when the scene is
        // loaded additively.
        EngineLoop.RegisterScene("SaveLoadIcon", () =>
        {
            // A 2 s clip with markers at 0.5 s and 1.5 s, so after 3 s of frames the animation
            // must still be playing.
            AnimationClip clip = Clip("SaveIcon", 2f);                 // its two events loop its middle
            clip.AddEvent(At(0.5f, "FirstMarker"));
            clip.AddEvent(At(1.5f, "SecondMarker"));
            GameObject go = new GameObject("SaveIcon");
            go.AddComponent<Animation>().clip = clip;
            icon = go.AddComponent<SaveLoadInstantaneous>();
            MetaPrefab.Set(icon, "animClip", clip);
        });
        SceneManager.LoadScene("SaveLoadIcon", LoadSceneMode.Additive);

        Run(3f);
        Assert.True(icon.GetComponent<Animation>().isPlaying);
        icon.ended = true;                                              // about 1 s into the clip: it plays out to 2 s
        // After 0.75 s more the clip is near 1.75 s and the scene is still loaded. After another
        // 0.5 s it has passed 2 s, and the scene must be gone.
        Run(0.75f);
        Assert.True(SceneManager.GetSceneByName("SaveLoadIcon").isLoaded);
        Run(0.5f);
        Assert.False(SceneManager.GetSceneByName("SaveLoadIcon").isLoaded);
    }

    [Theory]
    [InlineData(true, true)]
    [InlineData(true, false)]
    [InlineData(false, false)]
    public void SettingsStartWithEachSavedVolumeElseItsDefault(bool musicSaved, bool sfxSaved)
    {
        // Volumes are written before the boot so GameSettings loads them when it starts.
        if (musicSaved)
        {
            PlayerPrefs.SetFloat(SaveGameSystem.DATA_SAVED_MUSIC_VOL_SETTING, 0.5f);
        }
        if (sfxSaved)
        {
            PlayerPrefs.SetFloat(SaveGameSystem.DATA_SAVED_SFX_VOL_SETTING, 0.75f);
        }
        Boot();

        GameSettings settings = Object.FindObjectOfType<GameSettings>();
        float musicDb;
        // mixerSet records whether the mixer gives back MusicRootVol; with no saved music volume
        // the test expects false.
        bool mixerSet = Object.FindObjectOfType<GlobalMixerLevels>().amxGlobalMixer.GetFloat("MusicRootVol", out musicDb);
        if (musicSaved)
        {
            // With music saved but SFX not, SFX falls back to 1, and the log prints "1" for it.
            Assert.Equal(sfxSaved ? 0.75f : 1f, settings.settingSfxVolLevel);
            Assert.Contains("[GNOG] Loading saved audio levels (MUS: 0.5, SFX: " + (sfxSaved ? "0.75" : "1") + ")...", logs);
            // A saved music level of 0.5 is expected to reach the mixer as -20 dB.
            Assert.Equal(-20f, musicDb);
        }
        else
        {
            Assert.Equal(1f, settings.settingSfxVolLevel);
            Assert.Contains("[GNOG] Setting default audio levels (MUS: 1, SFX: 1)...", logs);
            Assert.False(mixerSet);
        }
    }

    [Fact]
    public void AVeryLowSavedVolumeStaysQuiet()
    {
        PlayerPrefs.SetFloat(SaveGameSystem.DATA_SAVED_MUSIC_VOL_SETTING, 0.1f);
        Boot();
        float musicDb;
        Assert.True(Object.FindObjectOfType<GlobalMixerLevels>().amxGlobalMixer.GetFloat("MusicRootVol", out musicDb));
        // A saved level of 0.1 is expected at -36 dB, to three decimals, quieter than the -20 dB
        // for 0.5.
        Assert.Equal(-36f, musicDb, 3);
    }

    [Fact]
    public void GammaDpadStepsBrightnessAndSaturationClampedIntoItsMaterial()
    {
        GameObject cam = new GameObject("Camera");
        cam.AddComponent<Camera>();
        GammaControl gamma = cam.AddComponent<GammaControl>();
        // There is no Boot here: only this camera and its GammaControl exist, with the shader
        // found by name.
        gamma.curShader = Shader.Find("Gamma");
        // Six up presses followed by one left press are expected to give brightness 1.5 and
        // saturation 0.9, to four decimals.
        for (int i = 0; i < 6; i++)
        {
            Press(InputManager.ActiveDevice.DPadUp);
        }
        Press(InputManager.ActiveDevice.DPadLeft);
        Assert.Equal(1.5f, gamma.brightnessAmount);
        Assert.Equal(0.9f, gamma.saturationAmount, 4);

        // Each frame the camera's render hands its image through the effect.
        Material material = (Material)typeof(GammaControl).GetField("curMaterial", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gamma);
        // The private material read by reflection must hold the same values, while contrast stays
        // at 1.
        Assert.Equal(1.5f, material.GetFloat("_BrightnessAmount"));
        Assert.Equal(0.9f, material.GetFloat("_SaturationAmount"), 4);
        Assert.Equal(1f, material.GetFloat("_ContrastAmount"));
    }

    [Fact]
    public void BatterySaverSavesItsChoiceAndRunsAt30Fps()
    {
        Boot();
        // The IosMeta is added after the boot, so the save system already exists when the toggle
        // writes its flag.
        IosMeta ios = new GameObject("Platform iOS").AddComponent<IosMeta>();

        // Each call flips the choice: the first sets 30 fps and stores true, and the second
        // restores 60 fps and stores false.
        ios.ToggleBatterySaver();
        Assert.Equal(30, Application.targetFrameRate);
        Assert.True(Save.GetBool(SaveGameSystem.DATA_SAVED_BATTERY_SAVING_ENABLED));

        ios.ToggleBatterySaver();
        Assert.Equal(60, Application.targetFrameRate);
        Assert.False(Save.GetBool(SaveGameSystem.DATA_SAVED_BATTERY_SAVING_ENABLED));
    }
}

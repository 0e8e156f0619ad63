/*
 * The settings page, opened from the built title screen with the keys a person would press.
 */
using UnityEngine;
using Xunit;

public class SettingsTests : MenuTest, System.IDisposable
{
    /// <summary>
    /// xUnit disposes the test object after each test. The system language is set back to English
    /// first because the reset test changes it to Portuguese. The bare Dispose() call cannot reach
    /// this explicit interface implementation, so it runs the class's other Dispose rather than
    /// calling itself.
    /// </summary>
    void System.IDisposable.Dispose()
    {
        Application.systemLanguage = SystemLanguage.English;
        Dispose();
    }

    /// <summary>
    /// The settings page writes its values to this singleton, and the tests read them back through
    /// it.
    /// </summary>
    static SaveGameSystem Save { get { return SingletonMonoBehaviour<SaveGameSystem>.Instance; } }

    /// <summary>
    /// The languages are passed on to BootToTitle. Two Down presses then move from the first title
    /// item to the settings entry, and Return opens it. Return gets the extra 0.5f that every
    /// page-changing press in these tests uses.
    /// </summary>
    static void OpenSettings(params GnogLanguages[] languages)
    {
        BootToTitle(languages);
        Press(KeyCode.DownArrow);
        Press(KeyCode.DownArrow);
        Press(KeyCode.Return, 0.5f);
    }

    static float MixerValue(string param)
    {
        float v;
        // AudioMixer.GetFloat returns false when the parameter isn't exposed. The assert then
        // fails the test, so an unread 0 cannot pass as a value.
        Assert.True(menuMixer.GetFloat(param, out v));
        return v;
    }

    [Fact]
    public void VolumeSliderSetsTheMixerAndLeavingSavesOnlyTheChangedVolume()
    {
        OpenSettings();
        Assert.True(Selected("Music"));
        Press(KeyCode.LeftArrow);                                       // one step of five down
        GameSettings settings = Find<GameSettings>();
        // With five settings 0.25 apart, one step down from the top leaves 0.75.
        Assert.Equal(0.75f, settings.settingMusicVolLevel);
        // The mixer gets the level after MapVolToDecibels, not the raw 0 to 1 value, while the
        // untouched SFX group stays at 0.
        Assert.Equal(GameSettings.MapVolToDecibels(0.75f), MixerValue("MusicRootVol"));
        Assert.Equal(0f, MixerValue("SfxRootVol"));
        Assert.False(Save.HasData("DATA_SAVED_MUSIC_VOL_SETTING"));    // not before leaving the page

        // Leaving the page is what writes the volume, and only the key whose setting changed is
        // written.
        Press(KeyCode.Escape, 0.5f);
        Assert.Equal(0.75f, Save.GetFloat("DATA_SAVED_MUSIC_VOL_SETTING"));
        Assert.False(Save.HasData("DATA_SAVED_SFX_VOL_SETTING"));
    }

    [Fact]
    public void DraggingTheVolumeMarkerStopsAtTheSettingUnderThePointer()
    {
        OpenSettings();
        PauseMenuItemSlider slider = MenuItem("Music").GetComponent<PauseMenuItemSlider>();
        Transform marker = slider.transform.Find("Marker");
        // The marker gets the GUI layer, the Interactive tag and a 0.2 cube collider so the
        // pointer can pick and drag it.
        marker.gameObject.layer = LayerMask.NameToLayer("GUI");
        marker.gameObject.tag = "Interactive";
        marker.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
        Transform min = slider.transform.Find("Min"), max = slider.transform.Find("Max");
        min.localPosition = new Vector3(0f, 0f, -1f);                  // the bar in front of the item's collider
        // Min at x 0 and Max at x 2 make the bar two units long.
        max.localPosition = new Vector3(2f, 0f, -1f);
        Press(KeyCode.LeftArrow);
        Press(KeyCode.LeftArrow, 0.5f);                                 // 0.5, the marker halfway along
        Camera cam = Find<TitleScreenMenu>().GetComponentInChildren<Camera>();
        Vector3 point = cam.WorldToScreenPoint(marker.position);
        // The pointer rests on the marker for a frame before the button goes down. Another frame
        // then passes so the grab registers before the pointer moves.
        EngineInput.mousePosition = new Vector3(point.x, point.y, 0f);
        Frame();
        EngineInput.SetMouseButton(0, true);
        Frame();
        // Three quarters of the way from Min to Max is x 1.5 locally. The drag is released there,
        // and the value must be the 0.75 setting, not some point between settings.
        point = cam.WorldToScreenPoint(Vector3.Lerp(min.position, max.position, 0.75f));
        EngineInput.mousePosition = new Vector3(point.x, point.y, 0f);   // three quarters along
        Run(0.5f);
        EngineInput.SetMouseButton(0, false);
        Frame();
        Assert.Equal(0.75f, slider.currentValue);
    }

    [Fact]
    public void LanguageCyclesAppliesAtOnceAndIsSavedOnLeaving()
    {
        OpenSettings();
        Press(KeyCode.DownArrow);
        Press(KeyCode.DownArrow);
        Assert.True(Selected("Language"));
        // Listen records pushed event names in pushed, which is checked right after the first
        // change.
        Listen(Events.EvtChangeLanguage);
        // One Right press loads Russian at once. Exactly one EvtChangeLanguage goes out, every
        // GnogTextLanguage mesh switches to the Russian font, and the item shows the language's
        // own name.
        Press(KeyCode.RightArrow);
        Assert.Equal("ru", SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
        Assert.Equal(new[] { "EvtChangeLanguage" }, pushed);
        Font russian = Find<GnogLocalisation>().fntRussian;
        foreach (GnogTextLanguage text in Object.FindObjectsOfType<GnogTextLanguage>())
            Assert.Same(russian, text.textMesh.font);
        Assert.Equal("Русский", MenuItem("Language").GetComponentInChildren<TextMesh>().text);
        Press(KeyCode.RightArrow);                                      // wraps back to English
        Assert.Equal("en", SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
        // The third press lands on Russian again, and the choice is still not saved while the page
        // is open.
        Press(KeyCode.RightArrow);
        Assert.False(Save.HasData("DATA_SAVED_LANGUAGE_SETTING"));

        Press(KeyCode.Escape, 0.5f);
        // The saved value is the language name, not the culture code "ru".
        Assert.Equal("Russian", Save.GetString("DATA_SAVED_LANGUAGE_SETTING"));
    }

    [Fact]
    public void ApplyingAResolutionAsksAndPutsTheOldOneBackOnNoOrAfterFifteenSeconds()
    {
        OpenSettings();
        for (int i = 0; i < 3; i++) Press(KeyCode.DownArrow);
        Assert.True(Selected("Resolution"));
        Press(KeyCode.LeftArrow);                                       // 1600x900
        Press(KeyCode.DownArrow);
        Press(KeyCode.LeftArrow);                                       // windowed
        Press(KeyCode.DownArrow);
        // Apply opens the confirm page. The new mode, 1600 wide and windowed, already applies
        // while the question is shown.
        Press(KeyCode.Return, 0.5f);                                    // Apply
        Assert.Equal(SettingsConfirmMenuPage.ConfirmReason.ApplyResolution, Find<SettingsConfirmMenuPage>().reason);
        Assert.Equal(1600, Screen.width);
        Assert.False(Screen.fullScreen);
        // The confirm page opens on No, so Return here answers No and the previous 1920-wide
        // fullscreen mode is restored.
        Press(KeyCode.Return, 0.5f);                                    // No
        Assert.Equal(1920, Screen.width);
        Assert.True(Screen.fullScreen);

        // The 1600x900 windowed choice is still pending on the page, so applying again sets the
        // height to 900.
        Press(KeyCode.DownArrow);
        Press(KeyCode.Return, 0.5f);                                    // Apply again, then no answer
        Assert.Equal(900, Screen.height);
        // Fourteen seconds without an answer keep the new mode. One more second passes the
        // fifteen-second limit, and the old 1080-high fullscreen mode returns.
        Run(14f);
        Assert.Equal(900, Screen.height);
        Run(1f);
        Assert.Equal(1080, Screen.height);
        Assert.True(Screen.fullScreen);
    }

    [Fact]
    public void ConfirmedResolutionIsKept()
    {
        OpenSettings();
        for (int i = 0; i < 3; i++) Press(KeyCode.DownArrow);
        Press(KeyCode.LeftArrow);                                       // 1600x900
        // The two Downs pass the fullscreen row without changing it, so only the resolution
        // changes.
        Press(KeyCode.DownArrow);
        Press(KeyCode.DownArrow);
        Press(KeyCode.Return, 0.5f);                                    // Apply
        // Up moves the confirm page from No to Yes.
        Press(KeyCode.UpArrow);
        Press(KeyCode.Return, 0.5f);                                    // Yes
        Assert.False(Find<SettingsConfirmMenuPage>().GetComponent<PauseMenuPage>().IsOnThisPage());
        // Running past the fifteen-second limit shows that a confirmed mode is not reverted, and
        // the settings page is open again.
        Run(16f);
        Assert.Equal(1600, Screen.width);
        Assert.True(Find<SettingsMenuPage>().GetComponent<PauseMenuPage>().IsOnThisPage());
    }

    [Fact]
    public void ResetSettingsRestoresAndSavesTheDefaultsWithTheSystemLanguage()
    {
        // This sets non-default saved volumes and language, a windowed 1280x720 screen and a
        // Portuguese system language, all of which the reset must replace.
        PlayerPrefs.SetFloat("DATA_SAVED_MUSIC_VOL_SETTING", 0.5f);
        PlayerPrefs.SetFloat("DATA_SAVED_SFX_VOL_SETTING", 0.25f);
        PlayerPrefs.SetString("DATA_SAVED_LANGUAGE_SETTING", "Russian");
        Screen.SetResolution(1280, 720, false);
        Application.systemLanguage = SystemLanguage.Portuguese;
        OpenSettings(GnogLanguages.English, GnogLanguages.Russian, GnogLanguages.PortugueseEuro);
        // The saved "Russian" is loaded at boot.
        Assert.Equal("ru", SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
        // Two Up presses from Music reach Defaults.
        Press(KeyCode.UpArrow);
        Press(KeyCode.UpArrow);
        Assert.True(Selected("Defaults"));
        Press(KeyCode.Return, 0.5f);
        Assert.Equal(SettingsConfirmMenuPage.ConfirmReason.ResetSettings, Find<SettingsConfirmMenuPage>().reason);
        // Up moves the confirm page from No to Yes.
        Press(KeyCode.UpArrow);
        Press(KeyCode.Return, 0.5f);                                    // Yes

        // Both volumes are saved at 1. The saved language is the boot language that matches the
        // system language: Portuguese picks PortugueseEuro, loaded as pt-PT.
        Assert.Equal(1f, Save.GetFloat("DATA_SAVED_MUSIC_VOL_SETTING"));
        Assert.Equal(1f, Save.GetFloat("DATA_SAVED_SFX_VOL_SETTING"));
        Assert.Equal("PortugueseEuro", Save.GetString("DATA_SAVED_LANGUAGE_SETTING"));
        Assert.Equal("pt-PT", SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
        Assert.Equal("Português (Portugal)", MenuItem("Language").GetComponentInChildren<TextMesh>().text);
        Assert.Equal(1f, Find<GameSettings>().settingSfxVolLevel);
        // The screen goes back to 1920x1080 fullscreen.
        Assert.Equal(1920, Screen.width);
        Assert.Equal(1080, Screen.height);
        Assert.True(Screen.fullScreen);
    }
}

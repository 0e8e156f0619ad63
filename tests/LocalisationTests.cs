/*
 * Localisation: the start language picked from the saved name or the system language, and texts that
 * take their key's string, font and material in the current language, again on each change.
 */
using System;
using SmartLocalization;
using UnityEngine;
using Xunit;

public class LocalisationTests : GameTest, IDisposable
{
    void IDisposable.Dispose()
    {
        Application.systemLanguage = SystemLanguage.English;
        Dispose();
    }

    /// <summary>Boots the host with English, French, German, Japanese, Russian and Arabic supported, each font with its own material.</summary>
    static void Boot()
    {
        GnogLocalisation loc = MetaPrefab.Boot().GetComponentInChildren<GnogLocalisation>();
        loc.SupportedLanguages.Clear();
        loc.SupportedLanguages.AddRange(new[] { GnogLanguages.English, GnogLanguages.French, GnogLanguages.German,
            GnogLanguages.Japanese, GnogLanguages.Russian, GnogLanguages.Arabic });
        foreach (Font font in new[] { loc.fntArabic, loc.fntBariolRegular, loc.fntJapanese, loc.fntRussian })
        {
            font.material = new Material(Shader.Find("GUI/Text Shader")) { name = font.name };
        }
        Run(0.2f);
    }

    static TextMesh Text(string key)
    {
        GameObject go = new GameObject("Text " + key);
        TextMesh text = go.AddComponent<TextMesh>();
        text.text = "7";
        go.AddComponent<GnogTextLanguage>().localisationString = key;
        return text;
    }

    [Theory]
    [InlineData("French", SystemLanguage.German, "fr")]
    [InlineData(null, SystemLanguage.German, "de")]
    [InlineData(null, SystemLanguage.Korean, "en")]
    [InlineData("Klingon", SystemLanguage.German, "en")]
    public void LanguageStartsFromTheSavedNameElseTheSystemLanguageElseEnglish(string saved, SystemLanguage system, string code)
    {
        if (saved != null)
        {
            PlayerPrefs.SetString(SaveGameSystem.DATA_SAVED_LANGUAGE_SETTING, saved);
        }
        Application.systemLanguage = system;
        Boot();

        Assert.Equal(code, LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
    }

    [Theory]
    [InlineData("de", "Deutsch", "Bariol Regular")]
    [InlineData("ja", "日本語", "Japanese")]
    [InlineData("ru", "Русский", "Russian")]
    [InlineData("ar", "ةيبرعلا", "Arabic")]
    public void TextsTakeTheirStringAndFontInTheLanguageAgainOnEachChange(string code, string shown, string font)
    {
        Boot();
        TextMesh title = Text("MenuLangName"), blank = Text(string.Empty);
        Frame();
        Assert.Equal("English", title.text);

        // As the settings page does: change the language, then tell everyone.
        LanguageManager.Instance.ChangeLanguage(code);
        EventManager.Push(Events.EvtChangeLanguage.ToString(), null);

        Assert.Equal(shown, title.text);
        Assert.Equal(font, title.font.name);
        Assert.Equal(font, title.GetComponent<Renderer>().sharedMaterial.name);
        Assert.Equal(font, blank.font.name);
        Assert.Equal("7", blank.text);
    }
}

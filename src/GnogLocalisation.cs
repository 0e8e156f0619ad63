/*
 * Maps between Unity's system language, the game's GnogLanguages values, their display names and
 * the culture codes SmartLocalization loads, and holds the per-script fonts that text components
 * switch to. The static converters are the shared path: LanguageInitialisation turns a saved name
 * or the system language into a code, and GnogTextLanguage turns the loaded culture's code back
 * into a GnogLanguages value to pick a font. Start copies each font's material into the hidden
 * material fields, which GnogTextLanguage then assigns alongside the font, so those fields stay
 * null until Start has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class GnogLocalisation : MonoBehaviour {
	/// <summary>
	/// Font for Arabic text; Start reads the material of this and the other three font fields, so
	/// all four must be assigned or Start throws on the first empty one.
	/// </summary>
	public Font fntArabic;
    /// <summary>
    /// Font for every language without its own field here, paired with matDynamicMulti.
    /// </summary>
    public Font fntBariolRegular;
	public Font fntJapanese;
    public Font fntRussian;

    /// <summary>
    /// Filled from the fonts in Start rather than from the inspector; any value set there would be
    /// overwritten.
    /// </summary>
    [HideInInspector] public Material matDynamicMulti;
    [HideInInspector] public Material matDynamicArabic;
    [HideInInspector] public Material matDynamicJapanese;
    [HideInInspector] public Material matDynamicRussian;

    public enum FontClass
    {
        Multinational,
        Japanese
    }

    /// <summary>
    /// Static, so the font class is shared by every instance and persists across scene loads; it is
    /// read and written only through CurrentClass.
    /// </summary>
    private static FontClass m_fontClass = FontClass.Multinational;

    public static FontClass CurrentClass
    {
        get { return m_fontClass; }
        set { m_fontClass = value; }
    }

    /// <summary>
    /// Languages the game may switch to; LanguageInitialisation falls back to English for any
    /// detected language not in this list.
    /// </summary>
    public List<GnogLanguages> SupportedLanguages = new List<GnogLanguages>();

    private static Dictionary<string, int> wh;

    /// <summary>
    /// Currently a straight pass-through to the standalone mapping.
    /// </summary>
    public static GnogLanguages GetSystemLanguage() {
        return GetSystemLanguageStandalone();
	}

    private static GnogLanguages GetSystemLanguageStandalone() {
        // Unity's SystemLanguage has no regional variants here, so FrenchCanadian,
        // PortugueseBrazil and SpanishLatinAmerica are never returned; Portuguese becomes
        // PortugueseEuro and any unlisted language, such as Greek, becomes Unknown.
        switch (Application.systemLanguage) {
            case SystemLanguage.Arabic:
                return GnogLanguages.Arabic;
            case SystemLanguage.ChineseSimplified:
                return GnogLanguages.ChineseSimplified;
            case SystemLanguage.ChineseTraditional:
                return GnogLanguages.ChineseTraditional;
            case SystemLanguage.Danish:
                return GnogLanguages.Danish;
            case SystemLanguage.Dutch:
                return GnogLanguages.Dutch;
            case SystemLanguage.English:
                return GnogLanguages.English;
            case SystemLanguage.Finnish:
                return GnogLanguages.Finnish;
            case SystemLanguage.French:
                return GnogLanguages.French;
            case SystemLanguage.German:
                return GnogLanguages.German;
            case SystemLanguage.Italian:
                return GnogLanguages.Italian;
            case SystemLanguage.Japanese:
                return GnogLanguages.Japanese;
            case SystemLanguage.Korean:
                return GnogLanguages.Korean;
            case SystemLanguage.Norwegian:
                return GnogLanguages.Norwegian;
            case SystemLanguage.Polish:
                return GnogLanguages.Polish;
            case SystemLanguage.Portuguese:
                return GnogLanguages.PortugueseEuro;
            case SystemLanguage.Russian:
                return GnogLanguages.Russian;
            case SystemLanguage.Spanish:
                return GnogLanguages.Spanish;
            case SystemLanguage.Swedish:
                return GnogLanguages.Swedish;
            case SystemLanguage.Turkish:
                return GnogLanguages.Turkish;
            default:
                return GnogLanguages.Unknown;
        }
    }

	public static GnogLanguages GetCurrentGnogLanguage() {

		// Reads the code of the culture SmartLocalization has loaded, for example "pt-BR", which
		// converts to PortugueseBrazil; a code missing from the table below yields Unknown.
		SmartLocalization.SmartCultureInfo smartCul = SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture;
		return ConvertLanguageCodeToGnogLanguage( smartCul.languageCode );

    }

	public static GnogLanguages GnogLanguageFromString(string langStr)
	{
		// Matches the exact, case-sensitive enum member name, so "english" or " English" return
		// Unknown; it accepts the same names as GetLocalisationCode(string).
		if(langStr == "Arabic"){
			return GnogLanguages.Arabic;
		}else if(langStr == "ChineseSimplified"){
			return GnogLanguages.ChineseSimplified;
		}else if(langStr == "ChineseTraditional"){
			return GnogLanguages.ChineseTraditional;
		}else if(langStr == "English"){
			return GnogLanguages.English;
		}else if(langStr == "Danish"){
			return GnogLanguages.Danish;
		}else if(langStr == "Dutch"){
			return GnogLanguages.Dutch;
		}else if(langStr == "Finnish"){
			return GnogLanguages.Finnish;
		}else if(langStr == "French"){
			return GnogLanguages.French;
		}else if(langStr == "FrenchCanadian"){
			return GnogLanguages.FrenchCanadian;
		}else if(langStr == "German"){
			return GnogLanguages.German;
		}else if(langStr == "Italian"){
			return GnogLanguages.Italian;
		}else if(langStr == "Japanese"){
			return GnogLanguages.Japanese;
		}else if(langStr == "Korean"){
			return GnogLanguages.Korean;
		}else if(langStr == "Norwegian"){
			return GnogLanguages.Norwegian;
		}else if(langStr == "Polish"){
			return GnogLanguages.Polish;
		}else if(langStr == "PortugueseBrazil"){
			return GnogLanguages.PortugueseBrazil;
		}else if(langStr == "PortugueseEuro"){
			return GnogLanguages.PortugueseEuro;
		}else if(langStr == "Russian"){
			return GnogLanguages.Russian;
		}else if(langStr == "Spanish"){
			return GnogLanguages.Spanish;
		}else if(langStr == "SpanishLatinAmerica"){
			return GnogLanguages.SpanishLatinAmerica;
		}else if(langStr == "Swedish"){
			return GnogLanguages.Swedish;
		}else if(langStr == "Turkish"){
			return GnogLanguages.Turkish;
		}else
			return GnogLanguages.Unknown;		
	}

	//
	// Many functions depend on the expectation that unknown, research, and WIP languages
	// are excluded when building the game. You can change this conversion so localisation
	// looks for a real language, but this conversion to tell the game it's being excluded
	// MUST be left as GnogLanguages.Unknown.
	//

	public static GnogLanguages ConvertLanguageCodeToGnogLanguage(string code) {

		// Inverse of GetLocalisationCode(GnogLanguages): each code that method returns maps back
		// to the same language, e.g. FrenchCanadian gives "fr-CA" and "fr-CA" gives FrenchCanadian
		// again. Codes are compared exactly, so "FR" or "fr-FR" fall to Unknown.
		switch( code ) {
			
		case "ar":	return GnogLanguages.Arabic;          
		case "zh-CHS":  return GnogLanguages.ChineseSimplified; 
		case "zh-CHT":  return GnogLanguages.ChineseTraditional;
		case "en":		return GnogLanguages.English;
		case "da":		return GnogLanguages.Danish;      
		case "nl":		return GnogLanguages.Dutch;   
		case "fi":		return GnogLanguages.Finnish; 
		case "fr":		return GnogLanguages.French;           
		case "fr-CA":  	return GnogLanguages.FrenchCanadian;        
		case "de":		return GnogLanguages.German;       
		case "it":		return GnogLanguages.Italian;   
		case "ja":		return GnogLanguages.Japanese;   
		case "ko":		return GnogLanguages.Korean; 
		case "no":		return GnogLanguages.Norwegian; 
		case "pl":		return GnogLanguages.Polish;
		case "pt-BR":   return GnogLanguages.PortugueseBrazil;  
		case "pt-PT":   return GnogLanguages.PortugueseEuro;          
		case "ru":		return GnogLanguages.Russian; 
		case "es":		return GnogLanguages.Spanish;
		// Latin American Spanish is keyed on "es-EC", the same string GetLocalisationCode returns,
		// so the two tables must change together.
		case "es-EC":   return GnogLanguages.SpanishLatinAmerica;
		case "sv":		return GnogLanguages.Swedish;  
		case "tr":		return GnogLanguages.Turkish;   
   
		default: return GnogLanguages.Unknown;
		}
	}

	public static string GetLocalisationCode(GnogLanguages language) {
		//
		// This is a mapping of GnogLanguage to localisation code found
		// in SmartCultureInfo.cs in Smart Internationalization
		//
	
		switch (language) {
			
		case GnogLanguages.Arabic:               return "ar";
		case GnogLanguages.ChineseSimplified:    return "zh-CHS";
		case GnogLanguages.ChineseTraditional:   return "zh-CHT";
		case GnogLanguages.English:              return "en";
		case GnogLanguages.Danish:               return "da";
		case GnogLanguages.Dutch:                return "nl";
		case GnogLanguages.Finnish:              return "fi";
		case GnogLanguages.French:               return "fr";
		case GnogLanguages.FrenchCanadian:       return "fr-CA";
		case GnogLanguages.German:               return "de";
		case GnogLanguages.Italian:              return "it";
		case GnogLanguages.Japanese:             return "ja";
		case GnogLanguages.Korean:               return "ko";
		case GnogLanguages.Norwegian:            return "no";
		case GnogLanguages.Polish:               return "pl";
		case GnogLanguages.PortugueseBrazil:     return "pt-BR";
		case GnogLanguages.PortugueseEuro:       return "pt-PT";
		case GnogLanguages.Russian:              return "ru";
		case GnogLanguages.Spanish:              return "es";
		case GnogLanguages.SpanishLatinAmerica:  return "es-EC";
		case GnogLanguages.Swedish:              return "sv";  
		case GnogLanguages.Turkish:              return "tr";   
			
		// Unknown and any value without a case give an empty string; passing that to
		// ConvertLanguageCodeToGnogLanguage yields Unknown again.
		default: return string.Empty;
		}                                                                    
	}

	/// <summary>
	/// Gives the same result as GetLocalisationCode(GnogLanguageFromString(langStr)) without the
	/// intermediate enum; LanguageInitialisation feeds it the saved language name, so "German"
	/// yields "de" and an unrecognised name yields string.Empty.
	/// </summary>
	public static string GetLocalisationCode(string langStr)
	{
		if(langStr == "Arabic"){
			return "ar";
		}else if(langStr == "ChineseSimplified"){
			return "zh-CHS";
		}else if(langStr == "ChineseTraditional"){
			return "zh-CHT";
		}else if(langStr == "English"){
			return "en";
		}else if(langStr == "Danish"){
			return "da";
		}else if(langStr == "Dutch"){
			return "nl";
		}else if(langStr == "Finnish"){
			return "fi";
		}else if(langStr == "French"){
			return "fr";
		}else if(langStr == "FrenchCanadian"){
			return "fr-CA";
		}else if(langStr == "German"){
			return "de";
		}else if(langStr == "Italian"){
			return "it";
		}else if(langStr == "Japanese"){
			return "ja";
		}else if(langStr == "Korean"){
			return "ko";
		}else if(langStr == "Norwegian"){
			return "no";
		}else if(langStr == "Polish"){
			return "pl";
		}else if(langStr == "PortugueseBrazil"){
			return "pt-BR";
		}else if(langStr == "PortugueseEuro"){
			return "pt-PT";
		}else if(langStr == "Russian"){
			return "ru";
		}else if(langStr == "Spanish"){
			return "es";
		}else if(langStr == "SpanishLatinAmerica"){
			return "es-EC";
		}else if(langStr == "Swedish"){
			return "sv";
		}else if(langStr == "Turkish"){
			return "tr";
		}else
			return string.Empty;		
	}

    public static string GetLocalisationCodeFromSystemLanguage() {

		// Unlike the other converters this defaults to "en" instead of an empty code, so an
		// unlisted system language starts the game in English; Portuguese maps to "pt-PT" to match
		// GetSystemLanguageStandalone.
		switch( Application.systemLanguage ) {

		case SystemLanguage.Arabic:           return "ar";
		case SystemLanguage.ChineseSimplified:    return "zh-CHS";
		case SystemLanguage.ChineseTraditional:   return "zh-CHT";
		case SystemLanguage.English:              return "en";
		case SystemLanguage.Danish:               return "da";
		case SystemLanguage.Dutch:                return "nl";
		case SystemLanguage.Finnish:              return "fi";
		case SystemLanguage.French:               return "fr";
		case SystemLanguage.German:               return "de";
		case SystemLanguage.Italian:              return "it";
		case SystemLanguage.Japanese:             return "ja";
		case SystemLanguage.Korean:               return "ko";
		case SystemLanguage.Norwegian:            return "no";
		case SystemLanguage.Polish:               return "pl";
		case SystemLanguage.Portuguese:           return "pt-PT";
		case SystemLanguage.Russian:              return "ru";
		case SystemLanguage.Spanish:              return "es";
		case SystemLanguage.Swedish:              return "sv";
		case SystemLanguage.Turkish:              return "tr";
		default: return "en";

		}
	}

	/// <summary>
	/// GnogTextLanguage assigns these material fields along with the fonts, so they are null for
	/// any text that sets itself before this Start runs.
	/// </summary>
	void Start() {
        matDynamicArabic = fntArabic.material;
        matDynamicJapanese = fntJapanese.material;
        matDynamicMulti = fntBariolRegular.material;
        matDynamicRussian = fntRussian.material;
    }
}

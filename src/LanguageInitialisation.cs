/*
 * Picks the startup language: the saved language name, or else the system language, becomes a
 * culture code, which falls back to "en" unless its language is in the sibling GnogLocalisation's
 * SupportedLanguages, and is then loaded into SmartLocalization.
 */
using UnityEngine;
using SmartLocalization;

public class LanguageInitialisation : MonoBehaviour {

	void OnLanguageChanged(LanguageManager mgr) {
	}

	void Start() {
		SmartLocalization.LanguageManager.Instance.OnChangeLanguage += this.OnLanguageChanged;
		SmartLocalization.LanguageManager.SetDontDestroyOnLoad();

		string strCode = string.Empty;
		GnogLanguages gnogLanguage = GnogLanguages.Unknown;

		//
		// Get the localisation code from language string stored. Or,
		// if nothing has been stored yet, use the system language.
		//
		if( SingletonMonoBehaviour<SaveGameSystem>.Instance.HasData("DATA_SAVED_LANGUAGE_SETTING") ) {
			strCode = GnogLocalisation.GetLocalisationCode( SingletonMonoBehaviour<SaveGameSystem>.Instance.GetString("DATA_SAVED_LANGUAGE_SETTING") );
		}
		else {
			strCode = GnogLocalisation.GetLocalisationCodeFromSystemLanguage();
		}
				
		gnogLanguage = GnogLocalisation.ConvertLanguageCodeToGnogLanguage(strCode);
			
		GnogLocalisation gnogLocalisation = GetComponent<GnogLocalisation>();

		// Example: a saved "PortugueseBrazil" gives "pt-BR" and then PortugueseBrazil, which is
		// kept only if listed; a missing GnogLocalisation on this object also forces English.
		if( !gnogLocalisation || !gnogLocalisation.SupportedLanguages.Contains(gnogLanguage) ) {
			// default to English
			strCode = "en";
		}
			
		SmartLocalization.LanguageManager.Instance.ChangeLanguage( strCode );
	}
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Settings page controller that mirrors sliders, language and resolution into GameSettings each
/// frame and persists them to SaveGameSystem on leaving the page or on reset.
/// </summary>
public class SettingsMenuPage : MonoBehaviour
{
	/// <summary>
	/// Persistence happens here rather than per change, so values only reach storage when the page
	/// is left.
	/// </summary>
	private void MsgLeavingPage()
	{
		TryLocalSaves();
	}

	private void MsgDoDefaultSettings()
	{
		StartCoroutine(ForceDefaultValues());
	}

	/// <summary>
	/// Returns the saved name for the system language; an unlisted language yields "Unknown",
	/// which ResolveStartingLanguage then turns into English unless that name parses to a supported
	/// language.
	/// </summary>
	string GetHumanLanguageStringFromSystemLanguage()
	{
		string retVal = "English";

		GnogLanguages lang = GnogLocalisation.GetSystemLanguage();
		switch(lang)
		{
		case GnogLanguages.Arabic:
			retVal = "Arabic";
			break;
		case GnogLanguages.English:
			break;
		case GnogLanguages.Danish:
			retVal = "Danish";
			break;
		case GnogLanguages.Dutch:
			retVal = "Dutch";
			break;
		case GnogLanguages.Finnish:
			retVal = "Finnish";
			break;
		case GnogLanguages.French:
			retVal = "French";
			break;
		case GnogLanguages.FrenchCanadian:
			retVal = "FrenchCanadian";
			break;
		case GnogLanguages.German:
			retVal = "German";
			break;
		case GnogLanguages.Italian:
			retVal = "Italian";
			break;
		case GnogLanguages.Japanese:
			retVal = "Japanese";
			break;
		case GnogLanguages.Norwegian:
			retVal = "Norwegian";
			break;
		case GnogLanguages.Polish:
			retVal = "Polish";
			break;
		case GnogLanguages.PortugueseBrazil:
			retVal = "PortugueseBrazil";
			break;
		case GnogLanguages.PortugueseEuro:
			retVal = "PortugueseEuro";
			break;
		case GnogLanguages.Russian:
			retVal = "Russian";
			break;
		case GnogLanguages.Spanish:
			retVal = "Spanish";
			break;
		case GnogLanguages.SpanishLatinAmerica:
			retVal = "SpanishLatinAmerica";
			break;
		case GnogLanguages.Swedish:
			retVal = "Swedish";
			break;
		case GnogLanguages.Turkish:
			retVal = "Turkish";
			break;
		default:
			retVal = "Unknown";
			break;
		}

		return retVal;
	}

	/// <summary>
	/// Falls back to English when no GnogLocalisation exists or the parsed language is not
	/// supported, and records the result as the baseline that TryLocalSaves compares against.
	/// </summary>
	void ResolveStartingLanguage(string langStr)
	{
		GnogLanguages finalLang = GnogLocalisation.GnogLanguageFromString(langStr);

		GnogLocalisation gnogLoc = FindObjectOfType<GnogLocalisation>();
		if(!gnogLoc || gnogLoc.SupportedLanguages.Contains(finalLang) == false)
		{
			finalLang = GnogLanguages.English;
			langStr = "English";
		}

		initialLanguageSetting = settings.settingLanguage = finalLang;
		languageResponse.SelectStartingLanguageText(langStr);
	}

	void InitSettingsMenuItems()
	{
		volMusicRootObj = volMusicSlider.gameObject;
		volSfxRootObj = volSfxSlider.gameObject;
		resolutionRootObj = resolutionItem.gameObject;
		languageRootObj = languageItem.gameObject;
		defaultSettingsRootObj = defaultSettingsItem.gameObject;
		backRootObj = backItem.gameObject;

		// Music volume, effects volume, language, defaults and back are always present; resolution
		// and reset game are added below.
		int itemCount = 5;//Default - volMusic, volSfx, language, default, back

		//resolution
		bool canDoResolution = Gnog.Utility.IsStandalone() && !Gnog.Utility.GetVrEnabled();
		resolutionRootObj.SetActive(canDoResolution);
		if(!canDoResolution)
		{
			settingsMenuPage.RemoveItem(resolutionItem);
		}

		//test if in-game, in which case add reset game
		bool inGame = false;
		TitleScreenMenu title = GameObject.FindObjectOfType<TitleScreenMenu>();
		// No title screen in the scene means the page is open from in-game, so reset game is
		// offered only when its item is assigned.
		if(null == title)
		{
			if(null != resetGameItem)
			{
				inGame = true;
				resetGameObj = resetGameItem.gameObject;
				++itemCount;
			}
		}

		// Example: in-game standalone gives 6 + 1 = 7 slots; on the title screen without
		// resolution support it is 5. The fill order below must match this count or the arrays
		// overflow.
		numChoices = itemCount + (canDoResolution ? 1 : 0);

		menuItemObjs = new GameObject[numChoices];
		settingsMenuItems = new PauseMenuItem[numChoices];

		int loopCount = 0;
		menuItemObjs[loopCount] = volMusicRootObj;
		settingsMenuItems[loopCount] = volMusicRootObj.GetComponent<PauseMenuItem>();
		++loopCount;

		menuItemObjs[loopCount] = volSfxRootObj;
		settingsMenuItems[loopCount] = volSfxRootObj.GetComponent<PauseMenuItem>();
		++loopCount;

		//Add resolution after volume items for convenience
		if(canDoResolution)
		{
			menuItemObjs[loopCount] = resolutionRootObj;
			settingsMenuItems[loopCount] = resolutionRootObj.GetComponent<PauseMenuItem>();
			++loopCount;
		}

		menuItemObjs[loopCount] = languageRootObj;
		settingsMenuItems[loopCount] = languageRootObj.GetComponent<PauseMenuItem>();
		++loopCount;

		menuItemObjs[loopCount] = defaultSettingsRootObj;
		settingsMenuItems[loopCount] = defaultSettingsRootObj.GetComponent<PauseMenuItem>();
		++loopCount;

		if(inGame)
		{
			menuItemObjs[loopCount] = resetGameObj;
			settingsMenuItems[loopCount] = resetGameObj.GetComponent<PauseMenuItem>();
			++loopCount;
		}

		menuItemObjs[loopCount] = backRootObj;
		settingsMenuItems[loopCount] = backRootObj.GetComponent<PauseMenuItem>();
		++loopCount;

		for(int i = 0; i < settingsMenuItems.Length; ++i)
		{
			// Every item starts in the off-page animation state until the page is entered.
			settingsMenuItems[i].GetComponent<Animator>().SetBool("onThisPage", false);
		}

		settingsMenuPage.DistributeMenuItemsVertically();
	}

	void LoadStartingSettingValues()
	{
		float soundValue = 0f;

		//music vol
		if(SingletonMonoBehaviour<SaveGameSystem>.Instance.HasData("DATA_SAVED_MUSIC_VOL_SETTING"))
		{
			soundValue = SingletonMonoBehaviour<SaveGameSystem>.Instance.GetFloat("DATA_SAVED_MUSIC_VOL_SETTING");
		}
		else
		{
			//default to max
			soundValue = 1f;
		}

		initialMusicVolSetting = soundValue;
		volMusicSlider.SetCurrentValue(soundValue);

		//sfx vol
		if(SingletonMonoBehaviour<SaveGameSystem>.Instance.HasData("DATA_SAVED_SFX_VOL_SETTING"))
		{
			soundValue = SingletonMonoBehaviour<SaveGameSystem>.Instance.GetFloat("DATA_SAVED_SFX_VOL_SETTING");
		}
		else
		{
			//default to max
			soundValue = 1f;
		}

		initialSfxVolSetting = soundValue;
		volSfxSlider.SetCurrentValue(soundValue);

		string gameLang = string.Empty;
		if(SingletonMonoBehaviour<SaveGameSystem>.Instance.HasData("DATA_SAVED_LANGUAGE_SETTING"))
		{
			gameLang = SingletonMonoBehaviour<SaveGameSystem>.Instance.GetString("DATA_SAVED_LANGUAGE_SETTING");
		}
		else
		{
			gameLang = GetHumanLanguageStringFromSystemLanguage();
		}
		ResolveStartingLanguage(gameLang);

		// The editor reports the desktop size, so a fixed 640x480 baseline is used there instead.
		initResolution = Screen.currentResolution;
		if(Application.isEditor)
		{
			initResolution.width = 640;
			initResolution.height = 480;
		}
		prevResolution = initResolution;

		initFullscreen = Screen.fullScreen;
		prevFullscreen = initFullscreen;
	}

	/// <summary>
	/// Coroutine because the resolution change only takes effect on a later frame, and the response
	/// texts must be refreshed after it.
	/// </summary>
	System.Collections.IEnumerator ForceDefaultValues()
	{
		//music vol
		float defValue = 1f;
		initialMusicVolSetting = settings.settingMusicVolLevel = defValue;
		volMusicSlider.SetCurrentValue(initialMusicVolSetting);
		SingletonMonoBehaviour<SaveGameSystem>.Instance.SetFloat("DATA_SAVED_MUSIC_VOL_SETTING", settings.settingMusicVolLevel);

		//sfx vol
		initialSfxVolSetting = settings.settingSfxVolLevel = defValue;
		volSfxSlider.SetCurrentValue(initialSfxVolSetting);
		SingletonMonoBehaviour<SaveGameSystem>.Instance.SetFloat("DATA_SAVED_SFX_VOL_SETTING", settings.settingSfxVolLevel);

		//language
		string sysLang = GetHumanLanguageStringFromSystemLanguage();
		ResolveStartingLanguage(sysLang);
		languageResponse.ChangeLanguage();
		SingletonMonoBehaviour<SaveGameSystem>.Instance.SetString("DATA_SAVED_LANGUAGE_SETTING", settings.settingLanguage.ToString());

		//resolution - set best possible and record for windowed
		int maxH = 0;
		int maxW = 0;
		Resolution [] resArr = Screen.resolutions;
		// Picks the tallest listed resolution; among equal heights the first one listed wins.
		for ( int i = 0; i < resArr.Length; ++i )
		{
			Resolution res = resArr[ i ];
			if ( res.height > maxH )
			{
				maxH = res.height;
				maxW = res.width;
			}
		}

		Screen.SetResolution(maxW, maxH, true);

		// Waits one frame so Screen reflects the new resolution before it is read back.
		yield return null;

		//fullscreen - fetch actual
		SettingsResolutionResponse resResp = FindObjectOfType<SettingsResolutionResponse>();
		if(resResp)
		{
			resResp.FillResolutions();
			resResp.SetResolutionText();
		}

		SettingsFullscreenResponse fullResp = FindObjectOfType<SettingsFullscreenResponse>();
		if(fullResp)
		{
			fullResp.CheckInitialStatus();
			fullResp.SetFullscreenText();
		}

		//do this AFTER retrieving new settings to remove dirty values
		if(fullscreenResponse)
		{
			fullscreenResponse.ClearDirty();
		}
		if(resolutionResponse)
		{
			resolutionResponse.ClearDirty();
		}

		prevFullscreen = true;
		// The actual fullscreen state becomes the baseline.
		initFullscreen = Screen.fullScreen;

		initResolution.width = Screen.width;
		initResolution.height = Screen.height;

		if(resolutionResponse)
		{
			prevResolution = resolutionResponse.GetChosenResolution();
		}
		// The new state becomes the baseline, so Apply has nothing to confirm.
		applyAnimator.SetBool("isDisabled", true);
	}

	/// <summary>
	/// Copies changed control values into GameSettings each frame; audio is applied immediately for
	/// preview, language and resolution only update settings here.
	/// </summary>
	void CheckForDirtyValues()
	{
		if(null == settings)
		{
			return;
		}

		bool audioDirty = false;

		if(volMusicSlider.IsDirty())
		{
			settings.settingMusicVolLevel = volMusicSlider.currentValue;

			volMusicSlider.ClearDirty();

			audioDirty = true;
		}

		if(volSfxSlider.IsDirty())
		{
			settings.settingSfxVolLevel = volSfxSlider.currentValue;

			volSfxSlider.ClearDirty();

			audioDirty = true;
		}

		if(audioDirty)
		{
			AdjustAudioLevelsImmediate();
		}

		if(languageResponse.IsDirty())
		{
			settings.settingLanguage = languageResponse.GetCurrentLanguage();

			languageResponse.ClearDirty();
		}

		if(Gnog.Utility.IsStandalone() && !Gnog.Utility.GetVrEnabled())
		{
			Resolution reso = resolutionResponse.GetChosenResolution();
			// prevResolution tracks the last frame's choice, so this only fires on the frame the
			// choice changes.
			if(reso.width != prevResolution.width || reso.height != prevResolution.height)
			{
				//settingResolution: 1024x768
				settings.settingResolution = reso.width + "x" + reso.height;

				resolutionResponse.ClearDirty();
			}

			prevResolution = reso;

			bool full = fullscreenResponse.GetCurrentSetting();
			if(full != prevFullscreen)
			{
				fullscreenResponse.ClearDirty();
			}
			prevFullscreen = full;

			// Apply is enabled only while the chosen resolution or fullscreen differs from the
			// last confirmed baseline.
			bool changeResolution = reso.width != initResolution.width || reso.height != initResolution.height;
			bool changeFullscreen = full != initFullscreen;
			applyAnimator.SetBool("isDisabled", !changeResolution && !changeFullscreen);
		}

		//no gamma because of terrible affect on vaporwave music
	}

	/// <summary>
	/// Lookups are cached after first success; either target may be absent, as on the title screen.
	/// </summary>
	void AdjustAudioLevelsImmediate()
	{
		if(null == lvlMaster)
		{
			lvlMaster = FindObjectOfType<LevelMaster>();
		}
		if(lvlMaster)
		{
			lvlMaster.AdjustAudioLevels();
		}

		if(null == globalMixer)
		{
			globalMixer = FindObjectOfType<GlobalMixerLevels>();
		}
		if(globalMixer)
		{
			globalMixer.AdjustAudioLevels();
		}

		//check current set state
		float audioLevel = 0f;
		// The pause mixer is set too so slider changes are audible while the game is paused.
		audioLevel = GameSettings.MapVolToDecibels(settings.settingMusicVolLevel);
		amxPauseAudio.SetFloat("MusicRootVol", audioLevel);

		audioLevel = GameSettings.MapVolToDecibels(settings.settingSfxVolLevel);
		amxPauseAudio.SetFloat("SfxRootVol", audioLevel);
	}

	void TryLocalSaves()
	{
		//only save local initial settings, which is on menu load, then BACK button saves
		if(initialMusicVolSetting != settings.settingMusicVolLevel)
		{
			SingletonMonoBehaviour<SaveGameSystem>.Instance.SetFloat("DATA_SAVED_MUSIC_VOL_SETTING", settings.settingMusicVolLevel);
		}

		if(initialSfxVolSetting != settings.settingSfxVolLevel)
		{
			SingletonMonoBehaviour<SaveGameSystem>.Instance.SetFloat("DATA_SAVED_SFX_VOL_SETTING", settings.settingSfxVolLevel);
		}

		if(initialGammaSetting != settings.settingGammaLevel)
		{
			SingletonMonoBehaviour<SaveGameSystem>.Instance.SetFloat("DATA_SAVED_GAMMA_SETTING", settings.settingGammaLevel);
		}

		if(initialLanguageSetting != settings.settingLanguage)
		{
			SingletonMonoBehaviour<SaveGameSystem>.Instance.SetString("DATA_SAVED_LANGUAGE_SETTING", settings.settingLanguage.ToString());
		}
	}

	public void PressMenuItem(PauseMenuItem item)
	{
		// Presses are ignored while a confirm sub-page is open or when this page is not current.
		if ( settingsMenuPage.IsOnThisPage() )
		{
			if(!waitingForSubPage)
			{
				switch(item.GetItemType())
				{
				case PauseMenuItem.Type.Reset:
					StartCoroutine(DoConfirmResetGame());
					break;
				case PauseMenuItem.Type.ResetSettings:
					StartCoroutine(DoConfirmResetSettings());
					break;
				case PauseMenuItem.Type.ResolutionApply:
					StartCoroutine(DoConfirmResolutionChange());
					break;
				case PauseMenuItem.Type.SettingsBack:
					settingsMenuPage.GoBackNestedPage();
					break;
				default:
					break;
				}
			}
		}
		else
		{
			return;
		}
	}

	public void FinishAdvanceMenu()
	{
		waitingForSubPage = false;
	}

	IEnumerator DoAccessibility()
	{
		waitingForSubPage = true;

		settingsMenuPage.GoToNestedPage(advancedSettingsPage);

		yield return null;
	}

	/// <summary>
	/// Waits for the confirm page intro animation to reach idle before enabling input;
	/// FinishAdvanceMenu clears waitingForSubPage when the player answers.
	/// </summary>
	IEnumerator DoConfirmResetSettings()
	{
		waitingForSubPage = true;

		if(null == menuBase)
		{
			menuBase = FindObjectOfType<AbstractMenuBase>();
		}

		//grab current values
		confirmMenu.reason = SettingsConfirmMenuPage.ConfirmReason.ResetSettings;
		//set text values
		confirmMenu.SetConfirmMessage();
		//go to page
		settingsMenuPage.GoToNestedPage(confirmPage);
		//wait for intro to be done
		while(!confirmPage.animComp.GetCurrentAnimatorStateInfo(0).IsName("PageSecondaryIdle"))
		{
			yield return null;
		}
		confirmPage.IntroFinished(true);

		while(waitingForSubPage)
		{
			yield return null;
		}

		if(confirmMenu.GetAnswer())
		{
			StartCoroutine(ForceDefaultValues());
		}

		menuBase.SetCurrPage(settingsMenuPage);
	}

	/// <summary>
	/// Applies the new resolution at once, then reverts unless confirmed within 15 seconds.
	/// </summary>
	IEnumerator DoConfirmResolutionChange()
	{
		waitingForSubPage = true;

		if(null == menuBase)
		{
			menuBase = FindObjectOfType<AbstractMenuBase>();
		}

		//old
		Resolution oldRes = Screen.currentResolution;
		//new
		Resolution res = resolutionResponse.GetChosenResolution();
		bool full = fullscreenResponse.GetCurrentSetting();

		//do the change
		Screen.SetResolution(res.width, res.height, full);

		confirmMenu.reason = SettingsConfirmMenuPage.ConfirmReason.ApplyResolution;
		confirmMenu.SetConfirmMessage();
		settingsMenuPage.GoToNestedPage(confirmPage);
		while(!confirmPage.animComp.GetCurrentAnimatorStateInfo(0).IsName("PageSecondaryIdle"))
		{
			yield return null;
		}
		confirmPage.IntroFinished(true);

		float startTime = Time.unscaledTime;
		bool quickOut = false;
		bool resetResolution = false;
		// Unscaled time is used, so this timeout also runs while time is frozen.
		while(15f > (Time.unscaledTime - startTime))
		{
			yield return null;

			if(!waitingForSubPage)
			{
				quickOut = true;
				break;
			}
		}

		if(quickOut)
		{
			if(confirmMenu.GetAnswer())
			{
				//record original
				initResolution.width = res.width;
				initResolution.height = res.height;
				initFullscreen = full;
				applyAnimator.SetBool("isDisabled", true);

				//reset page to avoid incorrect item choice issue
				settingsMenuPage.SetCurrentItem(settingsMenuPage.GetCurrentItemIndex() - 1);
			}
			else
			{
				resetResolution = true;
			}
		}
		else
		{
			resetResolution = true;

			//time out
			waitingForSubPage = false;
			confirmPage.GoBackNestedPage();
		}

		if(resetResolution)
		{
			// Restores the previous size but with the last confirmed fullscreen flag.
			Screen.SetResolution(oldRes.width, oldRes.height, initFullscreen);
			applyAnimator.SetBool("isDisabled", true);

			//reset page to avoid incorrect item choice issue
			settingsMenuPage.SetCurrentItem(settingsMenuPage.GetCurrentItemIndex() - 1);
		}

		menuBase.SetCurrPage(settingsMenuPage);
	}

	IEnumerator DoConfirmResetGame()
	{
		waitingForSubPage = true;

		if(null == menuBase)
		{
			menuBase = FindObjectOfType<AbstractMenuBase>();
		}

		//grab current values
		confirmMenu.reason = SettingsConfirmMenuPage.ConfirmReason.ResetGame;
		//set text values
		confirmMenu.SetConfirmMessage();
		//go to page
		settingsMenuPage.GoToNestedPage(confirmPage);
		//wait for intro to be done
		while(!confirmPage.animComp.GetCurrentAnimatorStateInfo(0).IsName("PageSecondaryIdle"))
		{
			yield return null;
		}
		confirmPage.IntroFinished(true);

		//grab objects to clean up if yes
		Meta meta = FindObjectOfType<Meta>();
		PauseMenuBase pause = FindObjectOfType<PauseMenuBase>();
		LevelProgression progress = FindObjectOfType<LevelProgression>();

		float startTime = Time.time;
		while(waitingForSubPage)
		{
			yield return null;
		}
		
		if(confirmMenu.GetAnswer())
		{
			if(pause)
			{
				//if not game over, will have frozen time during pause, unpause to allow for restart
				pause.Unpause();
			}

			PauseMenu pauseMenu = transform.parent.GetComponent<PauseMenu>();
			pauseMenu.FireResetGame();

			//remove from hunt
			if (meta)
			{
				meta.restartReason = Meta.RestartReason.Simple;
			}
			//reset collectibles and persistent power ups
			if (progress)
			{
				progress.ResetProgressionToDefault();
			}
			//remove anyone who can save checkpoint
			GameLevelLeavingToken[] leavers = FindObjectsOfType<GameLevelLeavingToken>();
			for(int i = 0; i < leavers.Length; ++i)
			{
				// Delayed destroy of the components so none can write a checkpoint during the
				// reset.
				Destroy(leavers[i], .1f);
			}

			//do not set back to anything, whole thing will be restart
			yield break;//exit since restart will be focus
		}

		menuBase.SetCurrPage(settingsMenuPage);
	}

	IEnumerator Start()
	{
		settingsMenuPage = GetComponent<PauseMenuPage>();

		languageResponse = languageItem.GetComponent<SettingsLanguageResponse>();
		confirmMenu = confirmPage.GetComponent<SettingsConfirmMenuPage>();
		if(resolutionItem)
		{
			resolutionResponse = resolutionItem.GetComponent<SettingsResolutionResponse>();
		}
		if(fullscreenItem)
		{
			fullscreenResponse = fullscreenItem.GetComponent<SettingsFullscreenResponse>();

		}

		// Polls every 0.1 s until GameSettings exists; menu setup waits on it because later code
		// reads settings.
		while(null == settings)
		{
			settings = FindObjectOfType<GameSettings>();
			yield return new WaitForSeconds(0.1f);
		}

		InitSettingsMenuItems();
		LoadStartingSettingValues();
	}

	void Update()
	{
		// Controls are not sampled while a confirm page is open.
		if(waitingForSubPage)
		{
		}
		else
		{
			CheckForDirtyValues();
		}
	}

	private GameObject[] menuItemObjs = null;
	private PauseMenuPage settingsMenuPage = null;
	private PauseMenuItem[] settingsMenuItems = null;
	private int numChoices;

	private GameObject volMusicRootObj = null; // volume of music
	private GameObject volSfxRootObj = null; // volume of sound effects
	private GameObject resolutionRootObj = null; //screen resolution
	private GameObject languageRootObj = null; // change project's language
	private GameObject accessibilityRootObj = null; // advanced settings, higher level of nesting than here
	private GameObject defaultSettingsRootObj = null; // set back to default values
	private GameObject resetGameObj = null; // only in game, remove the level progression, but otherwise let the game be
	private GameObject backRootObj = null; //go back to pause menu

	private SettingsResolutionResponse resolutionResponse = null; //potential of new resolution to apply
	private SettingsFullscreenResponse fullscreenResponse = null;
	private SettingsLanguageResponse languageResponse = null;

	private bool prevWasDirty = false; // auto-check for changes

	private GameSettings settings = null;
	private LevelMaster lvlMaster = null;
	private GlobalMixerLevels globalMixer = null;
	private float initialMusicVolSetting = 0f;
	private float initialSfxVolSetting = 0f;
	private float initialGammaSetting = 0f;
	private GnogLanguages initialLanguageSetting = GnogLanguages.English;

	[SerializeField]
	private AudioMixer amxPauseAudio = null; //control for slider preview

	[SerializeField]
	private PauseMenuItemSlider volMusicSlider = null; //music volume and saved settings

	[SerializeField]
	private PauseMenuItemSlider volSfxSlider = null; //sound effects volume and saved settings

	[SerializeField]
	private PauseMenuItem resolutionItem = null; //calls methods for updating resolution and saved settings

	[SerializeField]
	private PauseMenuItem applyResolutionItem = null; //calls methods for confirming updating resolution

	[SerializeField]
	private PauseMenuItem fullscreenItem = null; //calls methods for updating resolution and saved settings

	[SerializeField]
	private PauseMenuItem languageItem = null; //calls methods for updating language and saved settings

	[SerializeField]
	private PauseMenuItem accessibilityItem = null; //link to page

	[SerializeField]
	private PauseMenuItem defaultSettingsItem = null; //resets settings to defaults, needs answer via sub menu

	[SerializeField]
	private PauseMenuItem resetGameItem = null; //calls methods for resetting level alerts and collectibles

	[SerializeField]
	private PauseMenuItem backItem = null; //link to page

	[SerializeField]
	private PauseMenuPage advancedSettingsPage = null; //might have a couple others

	[SerializeField]
	private PauseMenuPage confirmPage = null;
	private SettingsConfirmMenuPage confirmMenu = null;

	private bool waitingForSubPage = false;

	[SerializeField]
	private Animator applyAnimator = null;

	private AbstractMenuBase menuBase = null;

	private Resolution initResolution;
	private Resolution prevResolution;
	private bool initFullscreen;
	private bool prevFullscreen;
}

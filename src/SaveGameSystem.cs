/*
 * Picks one platform-specific storage backend when the component wakes and keeps it in a static
 * field. It forwards save, load, level-completion and cloud calls to that backend. Every
 * forwarding method first checks that a backend exists and otherwise returns a fixed fallback or
 * does nothing. Awake must run before any call, since the backend is created there.
 */
using Gnog;
using UnityEngine;
using UnityEngine.SceneManagement;


public class SaveGameSystem : SingletonMonoBehaviour<SaveGameSystem>
{
	public enum SaveLocation
	{
		Unknown = 0,
		All = 1,
		Local = 2,
		Cloud = 4
	}


	/// <summary>
	/// Keys shared by all backends. The DeleteGameData implementations remove these four and the
	/// nine level keys below, but keep the settings keys.
	/// </summary>
	public const string DATA_LAST_SAVE_TIME = "DATA_LAST_SAVE_TIME";
	public const string DATA_PLAYED_GARAGE_INTRO = "DATA_PLAYED_GARAGE_INTRO";
	public const string DATA_PLAYED_LVLSEL_INTRO = "DATA_PLAYED_LVLSEL_INTRO";
	public const string DATA_FINISHED_GAME_ONCE = "DATA_FINISHED_GAME_ONCE";

	public const string DATA_LEVEL_COMPLETE_BEDROOM = "DATA_LEVEL_COMPLETE_BEDROOM";
	public const string DATA_LEVEL_COMPLETE_CABIN = "DATA_LEVEL_COMPLETE_CABIN";
	public const string DATA_LEVEL_COMPLETE_CANDY = "DATA_LEVEL_COMPLETE_CANDY";
	public const string DATA_LEVEL_COMPLETE_ELEVATOR = "DATA_LEVEL_COMPLETE_ELEVATOR";
	public const string DATA_LEVEL_COMPLETE_LAB = "DATA_LEVEL_COMPLETE_LAB";
	public const string DATA_LEVEL_COMPLETE_LOG = "DATA_LEVEL_COMPLETE_LOG";
	public const string DATA_LEVEL_COMPLETE_SHUTTLE = "DATA_LEVEL_COMPLETE_SHUTTLE";
	public const string DATA_LEVEL_COMPLETE_SUBMARINE = "DATA_LEVEL_COMPLETE_SUBMARINE";
	public const string DATA_LEVEL_COMPLETE_SYNTH = "DATA_LEVEL_COMPLETE_SYNTH";

	public const string DATA_SAVED_MUSIC_VOL_SETTING = "DATA_SAVED_MUSIC_VOL_SETTING";
	public const string DATA_SAVED_SFX_VOL_SETTING = "DATA_SAVED_SFX_VOL_SETTING";
	public const string DATA_SAVED_GAMMA_SETTING = "DATA_SAVED_GAMMA_SETTING";
	public const string DATA_SAVED_LANGUAGE_SETTING = "DATA_SAVED_LANGUAGE_SETTING";
	public const string DATA_SAVED_BATTERY_SAVING_ENABLED = "DATA_SAVED_BATTERY_SAVING_ENABLED";


	/// <summary>
	/// When false, GetBool returns false and SetBool, SetFloat, SetInt and SetString do nothing.
	/// Float, int and string reads, HasData, DeleteKey, SetFinishedLevel and cloud calls still
	/// reach the backend.
	/// </summary>
	public bool saveSystemEnabled = false;
	/// <summary>
	/// Takes effect only together with saveSystemEnabled, and then GetFinishedLevel reports every
	/// level as finished.
	/// </summary>
	public bool allLevelsUnlocked = false;
	/// <summary>
	/// Static, so it is shared by every instance, and Awake assigns it whenever one of its branches
	/// matches.
	/// </summary>
	private static ISaveSystemImpl saveSystem;	// Individual classes for each platform supporting save systems - one class per different platform save mechanism


	public void Initialise()
	{
	}

	//---------------

	public bool IsInitialised()
	{
		return false;
	}

	public bool HasData(string key)
	{
		// Awake can leave the backend null, for example in a standalone build with no
		// StandaloneMeta, so each method starts with this check.
		if (saveSystem == null) {
			return false;
		}

		return saveSystem.HasData(key);
	}

	public void DeleteKey(string key)
	{
		if (saveSystem == null) {
			return;
		}

		saveSystem.DeleteKey(key);
	}


	//---------------

	public bool GetBool(string key)
	{
		if (saveSystem == null) {
			return false;
		}

		// A disabled system reads every flag as false, even ones saved while it was enabled.
		if (!saveSystemEnabled) {
			return false;
		}

		return saveSystem.GetBool(key);
	}

	public void SetBool(string key, bool b)
	{
		if (saveSystem == null) {
			return;
		}

		if (!saveSystemEnabled) {
			return;
		}

		saveSystem.SetBool(key, b);
	}

	//---------------

	public float GetFloat(string key)
	{
		// -1f marks "no backend". The PlayerPrefs backends return 0f for a missing key, so -1f
		// alone does not mean the key is absent.
		if (saveSystem == null) {
			return -1f;
		}

		return saveSystem.GetFloat(key);
	}

	public void SetFloat(string key, float val)
	{
		if (saveSystem == null) {
			return;
		}

		if (!saveSystemEnabled) {
			return;
		}

		saveSystem.SetFloat(key, val);
	}

	//---------------

	public int GetInt(string key)
	{
		// Same convention as GetFloat: -1 without a backend.
		if (saveSystem == null) {
			return -1;
		}

		return saveSystem.GetInt(key);
	}

	public void SetInt(string key, int val)
	{
		if (saveSystem == null) {
			return;
		}

		if (!saveSystemEnabled) {
			return;
		}

		saveSystem.SetInt(key, val);
	}

	//---------------

	public string GetString(string key)
	{
		if (saveSystem == null) {
			return string.Empty;
		}

		return saveSystem.GetString(key);
	}

	public void SetString(string key, string val)
	{
		if (saveSystem == null) {
			return;
		}

		if (!saveSystemEnabled) {
			return;
		}

		saveSystem.SetString(key, val);
	}

	//---------------

	public bool GetFinishedLevel(GameLevel level)
	{
		if (saveSystem == null) {
			return false;
		}

		// Unlocking everything short-circuits before any stored flag is read.
		if (saveSystemEnabled && allLevelsUnlocked) {
			return true;
		}

		// Level names map to differently named keys, e.g. Science to DATA_LEVEL_COMPLETE_LAB and
		// WaterSub to DATA_LEVEL_COMPLETE_SUBMARINE. Levels not listed count as unfinished. Reads
		// call the backend directly, so stored flags are returned even while saveSystemEnabled is
		// false.
		switch(level) {
			case GameLevel.Candy:
				return saveSystem.GetBool(DATA_LEVEL_COMPLETE_CANDY);
			case GameLevel.Elevator:
				return saveSystem.GetBool(DATA_LEVEL_COMPLETE_ELEVATOR);
			case GameLevel.ForestCabin:
				return saveSystem.GetBool(DATA_LEVEL_COMPLETE_CABIN);
			case GameLevel.ForestLog:
				return saveSystem.GetBool(DATA_LEVEL_COMPLETE_LOG);
			case GameLevel.NightBedroom:
				return saveSystem.GetBool(DATA_LEVEL_COMPLETE_BEDROOM);
			case GameLevel.Science:
				return saveSystem.GetBool(DATA_LEVEL_COMPLETE_LAB);
			case GameLevel.Shuttle:
				return saveSystem.GetBool(DATA_LEVEL_COMPLETE_SHUTTLE);
			case GameLevel.Synth:
				return saveSystem.GetBool(DATA_LEVEL_COMPLETE_SYNTH);
			case GameLevel.WaterSub:
				return saveSystem.GetBool(DATA_LEVEL_COMPLETE_SUBMARINE);
			default:
				return false;
		}
	}

	public void SetFinishedLevel(GameLevel level, bool finished = true)
	{
		// Writes go straight to the backend without the saveSystemEnabled check. Passing false
		// clears a level, and levels not listed are ignored.
		if (saveSystem == null) {
			return;
		}

		// Each case must use the same key as GetFinishedLevel, or a finished level reads back as
		// unfinished.
		switch(level) {
			case GameLevel.Candy:
				saveSystem.SetBool(DATA_LEVEL_COMPLETE_CANDY, finished);
				break;
			case GameLevel.Elevator:
				saveSystem.SetBool(DATA_LEVEL_COMPLETE_ELEVATOR, finished);
				break;
			case GameLevel.ForestCabin:
				saveSystem.SetBool(DATA_LEVEL_COMPLETE_CABIN, finished);
				break;
			case GameLevel.ForestLog:
				saveSystem.SetBool(DATA_LEVEL_COMPLETE_LOG, finished);
				break;
			case GameLevel.NightBedroom:
				saveSystem.SetBool(DATA_LEVEL_COMPLETE_BEDROOM, finished);
				break;
			case GameLevel.Science:
				saveSystem.SetBool(DATA_LEVEL_COMPLETE_LAB, finished);
				break;
			case GameLevel.Shuttle:
				saveSystem.SetBool(DATA_LEVEL_COMPLETE_SHUTTLE, finished);
				break;
			case GameLevel.Synth:
				saveSystem.SetBool(DATA_LEVEL_COMPLETE_SYNTH, finished);
				break;
			case GameLevel.WaterSub:
				saveSystem.SetBool(DATA_LEVEL_COMPLETE_SUBMARINE, finished);
				break;
			default:
				break;
		}
	}

	//---------------

	public void AttemptCloudSave()
	{
		if (saveSystem == null) {
			return;
		}

		// The DefaultLocal, iOS, GOG and Oculus backends do nothing here, and the PS4 backend
		// starts a one-frame coroutine.
		saveSystem.AttemptCloudSave();
	}

	public void DeleteGameData()
	{
		if (saveSystem == null) {
			return;
		}

		saveSystem.DeleteGameData();
	}


	void Awake()
	{
		// Create the correct save system on a platform basis, stored in saveSystem interface for use when needed.
		
		// UNITY EDITOR: use the default implementation

		if (Application.isEditor) {
			// In the editor the PlayerPrefs backend is used whatever the target platform. The
			// backend is attached as a component on this object, so it lives and dies with it.
			saveSystem = gameObject.AddComponent<SaveSystemImplDefaultLocal>();
		} else {
			// BUILDS: Each platform has their own way of saving data
			
			switch (Gnog.Utility.GetPlatformType()) {
				case PlatformType.Mobile:
					// Mobile builds other than iOS use the PlayerPrefs backend.
					if (Gnog.Utility.IsIos())
						saveSystem = gameObject.AddComponent<SaveSystemImplIos>();
					else
						saveSystem = gameObject.AddComponent<SaveSystemImplDefaultLocal>();
					break;
					
				case PlatformType.PlayStation:
					saveSystem = gameObject.AddComponent<SaveSystemImplPs4>();
					break;
					
				case PlatformType.Standalone:
					// Requires this object to have a parent. The search covers the parent and its
					// active descendants, including this object's siblings.
					var standaloneMeta = gameObject.transform.parent.gameObject.GetComponentInChildren<StandaloneMeta>();
	                if (standaloneMeta) {
	                    switch(standaloneMeta.pcBuildType) {
	                        case StandaloneMeta.PcBuildType.Gog:
				                saveSystem = gameObject.AddComponent<SaveSystemImplGog>();
	                            break;
	                        case StandaloneMeta.PcBuildType.Oculus:
				                saveSystem = gameObject.AddComponent<SaveSystemImplOculus>();
	                            break;
	                        case StandaloneMeta.PcBuildType.Standalone:
				                saveSystem = gameObject.AddComponent<SaveSystemImplDefaultLocal>();
	                            break;
	                        case StandaloneMeta.PcBuildType.Steam:
	                        // Steam and CloudSave builds share the Steam backend.
	                        case StandaloneMeta.PcBuildType.CloudSave:
								saveSystem = gameObject.AddComponent<SaveSystemImplSteam>();
	                            break;
	                        default:
	                            saveSystem = gameObject.AddComponent<SaveSystemImplDefaultLocal>();
	                            break;
	                    }
	                }
					// If no StandaloneMeta is found, nothing is assigned and the static field
					// keeps its previous value, which is null on the first wake.
					break;
			}
		}
		
		// Platform types without a case also arrive here with no backend. Initialise is then
		// skipped and every forwarding method takes its fallback.
		if (saveSystem == null) {
			return;
		}

		// SAVE SYSTEMS START INITIALISING

		saveSystem.Initialise();
	}
} // class SaveGameSystem

/*
 * Backs the save interface with Unity PlayerPrefs. Each setter writes the value and then calls
 * PlayerPrefs.Save, so it is flushed at once, and each getter falls back on PlayerPrefs defaults.
 * Booleans are stored as the ints 1 and 0. Cloud calls do nothing and report Unknown.
 */
using UnityEngine;

public class SaveSystemImplDefaultLocal : MonoBehaviour, ISaveSystemImpl
{
	private bool initialised = false;
	private bool useNpData = false;
	

	// ISaveSystemImpl Member functions
	public void Initialise()
	{
		// Only sets the flag reported by SaveSystemInitialised, and no storage is opened.
		initialised = true;
		print("[GNOG] Start default save system.");
	}

	//---------------

	public bool SaveSystemInitialised()
	{
		return initialised;
	}

	public bool HasData(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(key);
	}

	//---------------

	public bool GetBool(string key)
	{
		// Any nonzero int reads as true, and a missing key reads as 0 and so as false.
		return (0 == PlayerPrefs.GetInt(key)) ? false : true;
	}

	public void SetBool(string key, bool val) 
	{
		int intVal = val ? 1 : 0;
		PlayerPrefs.SetInt (key, intVal);
		PlayerPrefs.Save();
	}

	//---------------

	public float GetFloat(string key)
	{
		// A missing key returns 0f, not the -1f that SaveGameSystem returns when it has no
		// backend.
		return PlayerPrefs.GetFloat (key);
	}

	public void SetFloat(string key, float val)
	{
		PlayerPrefs.SetFloat (key, val);
		PlayerPrefs.Save();
	}

	//---------------

	public int GetInt(string key)
	{
		return PlayerPrefs.GetInt (key);
	}

	public void SetInt(string key, int val)
	{
		PlayerPrefs.SetInt (key, val);
		PlayerPrefs.Save();
	}

	//---------------

	public string GetString(string key)
	{
		return PlayerPrefs.GetString (key);
	}

	public void SetString(string key, string val)
	{
		PlayerPrefs.SetString (key, val);
		PlayerPrefs.Save();
	}

	//---------------

	public void AttemptCloudSave()
	{
	}


	public gnog.CloudSaveResult CloudSaveResult()
	{
		return gnog.CloudSaveResult.Unknown;
	}

	//---------------

	public void DeleteGameData()
	{
		// Removes the thirteen progress keys only, so settings such as volume, gamma, language and
		// battery saving are kept. No Save follows, so the deletions reach disk at the next
		// setter's Save call or when Unity saves PlayerPrefs on quit.
		PlayerPrefs.DeleteKey (SaveGameSystem.DATA_LAST_SAVE_TIME);
		PlayerPrefs.DeleteKey (SaveGameSystem.DATA_PLAYED_GARAGE_INTRO);
		PlayerPrefs.DeleteKey (SaveGameSystem.DATA_PLAYED_LVLSEL_INTRO);
		PlayerPrefs.DeleteKey (SaveGameSystem.DATA_FINISHED_GAME_ONCE);
		PlayerPrefs.DeleteKey (SaveGameSystem.DATA_LEVEL_COMPLETE_BEDROOM);
		PlayerPrefs.DeleteKey (SaveGameSystem.DATA_LEVEL_COMPLETE_CABIN);
		PlayerPrefs.DeleteKey (SaveGameSystem.DATA_LEVEL_COMPLETE_CANDY);
		PlayerPrefs.DeleteKey (SaveGameSystem.DATA_LEVEL_COMPLETE_ELEVATOR);
		PlayerPrefs.DeleteKey (SaveGameSystem.DATA_LEVEL_COMPLETE_LAB);
		PlayerPrefs.DeleteKey (SaveGameSystem.DATA_LEVEL_COMPLETE_LOG);
		PlayerPrefs.DeleteKey (SaveGameSystem.DATA_LEVEL_COMPLETE_SHUTTLE);
		PlayerPrefs.DeleteKey (SaveGameSystem.DATA_LEVEL_COMPLETE_SUBMARINE);
		PlayerPrefs.DeleteKey (SaveGameSystem.DATA_LEVEL_COMPLETE_SYNTH);
	}


	public void Shutdown()
	{
	}


	void Start () {
	}

	void Update () {
	}
}

/*
 * Backs the save interface with Unity PlayerPrefs and calls PlayerPrefs.Save after every setter,
 * so each write is flushed immediately. Booleans are stored as 1 and 0, and getters fall back on
 * PlayerPrefs defaults for missing keys. Cloud calls and Shutdown do nothing, and CloudSaveResult
 * always reports Unknown.
 */
using UnityEngine;

public class SaveSystemImplOculus : MonoBehaviour, ISaveSystemImpl
{
	private const string OCULUS_SAVE_FILE_NAME = "idspispopd.gnog";
	private const string OCULUS_SAVE_PWD = "SAVE_PASSWORD_PLACEHOLDER";
	
	private bool initialised = false;

	
	// ISaveSystemImpl Member functions
	public void Initialise()
	{
		// Sets the initialised flag and logs a start message, and no storage setup happens.
		initialised = true;
		print("[GNOG] Start Steam save system.");
	}

	//---------------

	public bool SaveSystemInitialised()
	{
		return false;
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
		// Nonzero reads as true, so a missing key, which reads as 0, gives false.
		return (0 == PlayerPrefs.GetInt(key)) ? false : true;
	}

	public void SetBool(string key, bool val) 
	{
		int intVal = val ? 1 : 0;
		PlayerPrefs.SetInt (key, intVal);
		// Flushing on each set means several consecutive sets each write PlayerPrefs to disk.
		PlayerPrefs.Save();
	}

	//---------------

	public float GetFloat(string key)
	{
		// Returns 0f for a missing key rather than the -1f SaveGameSystem uses without a backend.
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
		// A missing key returns 0, so callers cannot tell it apart from a stored zero without
		// HasData.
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
		// Removes the thirteen progress keys and keeps the settings keys. The deletions are
		// flushed by the next setter's Save call or when Unity saves PlayerPrefs.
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
		// Nothing to shutdown if we're local
	}


	void OnEnable() {
	}
}

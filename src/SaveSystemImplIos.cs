/*
 * Backs the save interface with Unity PlayerPrefs, like the default local system, but its setters
 * do not call PlayerPrefs.Save. Writes reach disk only when PlayerPrefs is saved elsewhere or
 * Unity saves it on a normal quit. Booleans are stored as 1 and 0, missing keys read as
 * PlayerPrefs defaults, and cloud calls do nothing.
 */
using UnityEngine;

public class SaveSystemImplIos : MonoBehaviour, ISaveSystemImpl
{
	private bool initialised = false;
	private bool useNpData = false;
	
	// ISaveSystemImpl Member functions
	public void Initialise()
	{
		// Sets the flag read by SaveSystemInitialised, and no further setup happens.
		initialised = true;
		print("[GNOG]: Start default standalone save system.");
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
		// Nonzero reads as true, so a missing key, which gives 0, reads as false.
		return (0 == PlayerPrefs.GetInt(key)) ? false : true;
	}
	
	public void SetBool(string key, bool val) 
	{
		// With no Save call here, a crash before PlayerPrefs is next flushed loses this value.
		PlayerPrefs.SetInt (key, val ? 1 : 0);
	}
	
	//---------------

	public float GetFloat(string key)
	{
		// A missing key returns 0f rather than -1f.
		return PlayerPrefs.GetFloat (key);
	}
	
	public void SetFloat(string key, float val)
	{
		PlayerPrefs.SetFloat (key, val);
	}
	
	//---------------

	public int GetInt(string key)
	{
		return PlayerPrefs.GetInt (key);
	}
	
	public void SetInt(string key, int val)
	{
		PlayerPrefs.SetInt (key, val);
	}
	
	//---------------

	public string GetString(string key)
	{
		return PlayerPrefs.GetString (key);
	}
	
	public void SetString(string key, string val)
	{
		PlayerPrefs.SetString (key, val);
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
		// Deletes the same thirteen progress keys as the other backends and keeps the settings
		// keys. Nothing is flushed afterwards.
		PlayerPrefs.DeleteKey(SaveGameSystem.DATA_LAST_SAVE_TIME);
		PlayerPrefs.DeleteKey(SaveGameSystem.DATA_PLAYED_GARAGE_INTRO);
		PlayerPrefs.DeleteKey(SaveGameSystem.DATA_PLAYED_LVLSEL_INTRO);
		PlayerPrefs.DeleteKey(SaveGameSystem.DATA_FINISHED_GAME_ONCE);
		PlayerPrefs.DeleteKey(SaveGameSystem.DATA_LEVEL_COMPLETE_BEDROOM);
		PlayerPrefs.DeleteKey(SaveGameSystem.DATA_LEVEL_COMPLETE_CABIN);
		PlayerPrefs.DeleteKey(SaveGameSystem.DATA_LEVEL_COMPLETE_CANDY);
		PlayerPrefs.DeleteKey(SaveGameSystem.DATA_LEVEL_COMPLETE_ELEVATOR);
		PlayerPrefs.DeleteKey(SaveGameSystem.DATA_LEVEL_COMPLETE_LAB);
		PlayerPrefs.DeleteKey(SaveGameSystem.DATA_LEVEL_COMPLETE_LOG);
		PlayerPrefs.DeleteKey(SaveGameSystem.DATA_LEVEL_COMPLETE_SHUTTLE);
		PlayerPrefs.DeleteKey(SaveGameSystem.DATA_LEVEL_COMPLETE_SUBMARINE);
		PlayerPrefs.DeleteKey(SaveGameSystem.DATA_LEVEL_COMPLETE_SYNTH);
	}


	public void Shutdown()
	{
		// Nothing to shutdown if we're local
	}

	
	void Start () {
	}
	
	void Update () {
	}
}

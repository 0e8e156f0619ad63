/*
 * Backs the save interface with Unity PlayerPrefs, flushing with PlayerPrefs.Save after every
 * setter and storing booleans as 1 and 0. AttemptCloudSave starts a coroutine on this component
 * that yields one frame and finishes, and CloudSaveResult always reports Unknown. DeleteGameData
 * logs the garage-intro flag before and after removing the progress keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SaveSystemImplPs4 : MonoBehaviour, ISaveSystemImpl
{
	private bool initialised = false;
	private bool useNpData = false;
	private string m_VirtualUserOnlineID = "_ERGVirtualUser1";
	private MenuLayout m_MenuTus;
	private TUSDataRequestType m_TUSDataRequestType;
	private const int kTUS_DataSlot_RawData = 1;
	private const int kTUS_DataSlot_PlayerPrefs = 3;
	
	private enum TUSDataRequestType
	{
		None, 
		SaveRawData, 
		LoadRawData, 
		SavePlayerPrefs, 
		LoadPlayerPrefs
	}

	// ISaveSystemImpl Member functions
	public void Initialise()
	{
		// Only sets the flag returned by SaveSystemInitialised.
		initialised = true;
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
		// A missing key reads as 0 and therefore as false.
		int val = PlayerPrefs.GetInt (key);
		return (0 == val) ? false : true;
	}
	
	public void SetBool(string key, bool val) 
	{
		int intVal = val ? 1 : 0;
		PlayerPrefs.SetInt (key, intVal);
		PlayerPrefs.Save ();
	}
	
	//---------------
	
	public float GetFloat(string key)
	{
		// A missing key returns 0f.
		return PlayerPrefs.GetFloat (key);
	}
	
	public void SetFloat(string key, float val)
	{
		PlayerPrefs.SetFloat (key, val);
		PlayerPrefs.Save ();
	}
	
	//---------------
	
	public int GetInt(string key)
	{
		// A missing key returns 0, and only HasData can tell it apart from a stored zero.
		return PlayerPrefs.GetInt (key);
	}
	
	public void SetInt(string key, int val)
	{
		PlayerPrefs.SetInt (key, val);
		PlayerPrefs.Save ();
	}
	
	//---------------
	
	public string GetString(string key)
	{
		return PlayerPrefs.GetString (key);
	}
	
	public void SetString(string key, string val)
	{
		PlayerPrefs.SetString (key, val);
		PlayerPrefs.Save ();
	}
	
	//---------------
	
	public void AttemptCloudSave()
	{	
		// StartCoroutine needs this object to be active in the hierarchy, or Unity will not start
		// the coroutine.
		StartCoroutine(DoAttemptCloudSave());
	}

	public gnog.CloudSaveResult CloudSaveResult()
	{
		return gnog.CloudSaveResult.Unknown;
	}
	
	//---------------
	
	public void DeleteGameData()
	{
		// The first log shows the stored flag. The second log, after the deletes, shows false
		// because the key is gone and reads as 0. The deletions are not flushed with Save here.
		Debug.Log("Start PS4 DeleteGameData(), played garage is " + GetBool(SaveGameSystem.DATA_PLAYED_GARAGE_INTRO));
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
		Debug.Log("End PS4 DeleteGameData(), played garage is " + GetBool(SaveGameSystem.DATA_PLAYED_GARAGE_INTRO));
	}


	public void Shutdown()
	{
		// Not needed for Ps4
	}


	/// <summary>
	/// Yields once, so the coroutine ends on the next frame without writing anything.
	/// </summary>
	IEnumerator DoAttemptCloudSave() {
		yield return null;
	}


	void Start () {
	}

	void Update () {
	}
}

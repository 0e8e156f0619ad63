/*
 * Backs the save interface with the ES2 API and routes every key through GetEsId into one composed
 * identifier carrying encryption options. Getters check ES2.Exists first and return false, -1f, -1
 * or an empty string for a missing key. These match the values SaveGameSystem returns when it has
 * no backend. Cloud calls and Shutdown do nothing.
 */
using UnityEngine;

public class SaveSystemImplGog : MonoBehaviour, ISaveSystemImpl
{
	private const string GOG_SAVE_FILE_NAME = "idspispopd.gnog";
	private const string GOG_SAVE_PWD = "SAVE_PASSWORD_PLACEHOLDER";

	private string saveFilePathAndName;
	
	private bool initialised = false;

	
	// ISaveSystemImpl Member functions
	public void Initialise()
	{
		initialised = true;
		print("[GNOG] Start GOG save system.");
	}

	//---------------

	public bool SaveSystemInitialised()
	{
		return false;
	}


	public bool HasData(string key)
	{
		return ES2.Exists(GetEsId(key));
	}

	public void DeleteKey(string key)
	{
		ES2.Delete(GetEsId(key));
	}

	//---------------

	public bool GetBool(string key)
	{
		// The existence check keeps ES2.Load from being called on a tag that was never saved, at
		// the cost of a second lookup per read.
		if (ES2.Exists(GetEsId(key)) == false) {
			return false;
		}

		return ES2.Load<bool>(GetEsId(key));
	}

	public void SetBool(string key, bool val) 
	{
		// Setters write through ES2.Save alone, with no separate flush step.
		ES2.Save<bool>(val, GetEsId(key));
	}

	//---------------

	public float GetFloat(string key)
	{
		if (ES2.Exists(GetEsId(key)) == false) {
			return -1f;
		}

		return ES2.Load<float>( GetEsId(key) );
	}

	public void SetFloat(string key, float val)
	{
		ES2.Save<float>(val, GetEsId(key));
	}

	//---------------

	public int GetInt(string key)
	{
		if (ES2.Exists(GetEsId(key)) == false) {
			return -1;
		}

		return ES2.Load<int>( GetEsId(key) );
	}

	public void SetInt(string key, int val)
	{
		ES2.Save<int>(val, GetEsId(key));
	}

	//---------------

	public string GetString(string key)
	{
		if (ES2.Exists(GetEsId(key)) == false) {
			return string.Empty;
		}

		return ES2.Load<string>( GetEsId(key) );
	}
	

	public void SetString(string key, string val)
	{
		ES2.Save<string>(val, GetEsId(key));
	}

	//---------------

	public void AttemptCloudSave()
	{
		// We're local now. No clouds here.
	}


	public gnog.CloudSaveResult CloudSaveResult()
	{
		return gnog.CloudSaveResult.Unknown;
	}

	//---------------

	public void DeleteGameData()
	{
		// Goes through DeleteKey so each removal uses the same identifier as the setters. The
		// settings keys are left in place.
		DeleteKey(SaveGameSystem.DATA_LAST_SAVE_TIME);
		DeleteKey(SaveGameSystem.DATA_PLAYED_GARAGE_INTRO);
		DeleteKey(SaveGameSystem.DATA_PLAYED_LVLSEL_INTRO);
		DeleteKey(SaveGameSystem.DATA_FINISHED_GAME_ONCE);
		DeleteKey(SaveGameSystem.DATA_LEVEL_COMPLETE_BEDROOM);
		DeleteKey(SaveGameSystem.DATA_LEVEL_COMPLETE_CABIN);
		DeleteKey(SaveGameSystem.DATA_LEVEL_COMPLETE_CANDY);
		DeleteKey(SaveGameSystem.DATA_LEVEL_COMPLETE_ELEVATOR);
		DeleteKey(SaveGameSystem.DATA_LEVEL_COMPLETE_LAB);
		DeleteKey(SaveGameSystem.DATA_LEVEL_COMPLETE_LOG);
		DeleteKey(SaveGameSystem.DATA_LEVEL_COMPLETE_SHUTTLE);
		DeleteKey(SaveGameSystem.DATA_LEVEL_COMPLETE_SUBMARINE);
		DeleteKey(SaveGameSystem.DATA_LEVEL_COMPLETE_SYNTH);
	}


	public void Shutdown()
	{
		// Nothing to shutdown if we're local
	}

	//===============

	private string GetEsId(string key)
	{
		// Joins saveFilePathAndName, the encryption options with the password constant, and
		// "&tag=" plus the key. The key is appended unescaped, so a key containing '&' or '?'
		// changes the composed string.
		return saveFilePathAndName +
			"?encrypt=true&encryptiontype=obfuscate&password=" + GOG_SAVE_PWD +
			"&tag=" + key;
	}


	void OnEnable() {
	}
}

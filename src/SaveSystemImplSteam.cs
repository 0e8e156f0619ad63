/*
 * Stores game data as tagged entries in one Easy Save 2 file under Application.persistentDataPath,
 * implementing ISaveSystemImpl. Every public call passes its key through GetEsId, which builds the
 * ES2 path from the file path set in OnEnable. The component must therefore be enabled before any
 * read or write. Getters check that a key exists first and fall back to fixed defaults. The
 * cloud-related calls do nothing.
 */
using grumpwagon;
using gnog;

using UnityEngine;

// Class that handles saving game data to a local file for Steam builds.

public class SaveSystemImplSteam : MonoBehaviour, ISaveSystemImpl {

    private const string STEAM_SAVE_FILE_NAME = "idspispopd.gnog";
    private const string STEAM_SAVE_PWD = "SAVE_PASSWORD_PLACEHOLDER";
    /// <summary>
    /// Null until OnEnable runs; before that, GetEsId yields a path that starts directly with the
    /// query string.
    /// </summary>
    string saveFilePathAndName;

    bool initialised = false;

    /// <summary>
    /// Example: key "DATA_FINISHED_GAME_ONCE" becomes the save file path, then the encryption
    /// settings, then "&amp;tag=DATA_FINISHED_GAME_ONCE". All keys share one file and differ only
    /// by tag.
    /// </summary>
    string GetEsId( string key )
    {
        return saveFilePathAndName + "?encrypt=true&encryptiontype=obfuscate&password=" + STEAM_SAVE_PWD + "&tag=" + key;
    }

    public void Initialise()
    {
        initialised = true;
        print("[GNOG] Start cloud save system.");
    }

    public bool SaveSystemInitialised()
    {
        // Reports true whether or not Initialise has been called.
        return true;
    }

    public bool HasData( string key )
    {
        return ES2.Exists( GetEsId(key) );
    }

    public void DeleteKey( string key )
    {
        ES2.Delete( GetEsId( key ) );
    }

    public bool GetBool( string key )
    {
        // A missing key returns false here, -1 from GetFloat and GetInt, and an empty string from
        // GetString, so a stored -1 cannot be told apart from no value.
        if( ES2.Exists( GetEsId( key ) ) )
        {
            return ES2.Load<bool>( GetEsId(key) );
        }

        return false;
    }

    public void SetBool( string key, bool val )
    {
        ES2.Save<bool>( val, GetEsId(key) );
    }

    public float GetFloat( string key )
    {
        if( ES2.Exists( GetEsId( key ) ) )
        {
            return ES2.Load<float>( GetEsId(key) );
        }

        return -1.0f;
    }

    public void SetFloat( string key, float val )
    {
        ES2.Save<float>( val, GetEsId(key) );
    }

    public int GetInt( string key )
    {
        if( ES2.Exists( GetEsId( key ) ) )
        {
            return ES2.Load<int>( GetEsId(key) );
        }

        return -1;
    }

    public void SetInt( string key, int val )
    {
        ES2.Save<int>( val, GetEsId(key) );
    }

    public string GetString( string key )
    {
        if( ES2.Exists( GetEsId( key ) ) )
        {
            return ES2.Load<string>( GetEsId(key) );
        }

        return string.Empty;
    }

    public void SetString( string key, string val )
    {
        ES2.Save<string>( val, GetEsId(key) );
    }

    public void AttemptCloudSave()
    {
        // Steam doesn't require any additional save functionality.
    }

    public CloudSaveResult CloudSaveResult()
    {
        return gnog.CloudSaveResult.Unknown;
    }

    public void DeleteGameData()
    {
        // Removes only these listed keys; any other key saved through this class stays in the
        // file.
        DeleteKey( "DATA_LAST_SAVE_TIME" );
        DeleteKey( "DATA_PLAYED_GARAGE_INTRO" );
        DeleteKey( "DATA_PLAYED_LVLSEL_INTRO" );
        DeleteKey( "DATA_FINISHED_GAME_ONCE" );
        DeleteKey( "DATA_LEVEL_COMPLETE_BEDROOM" );
        DeleteKey( "DATA_LEVEL_COMPLETE_CABIN" );
        DeleteKey( "DATA_LEVEL_COMPLETE_CANDY" );
        DeleteKey( "DATA_LEVEL_COMPLETE_ELEVATOR" );
        DeleteKey( "DATA_LEVEL_COMPLETE_LAB" );
        DeleteKey( "DATA_LEVEL_COMPLETE_LOG" );
        DeleteKey( "DATA_LEVEL_COMPLETE_SHUTTLE" );
        DeleteKey( "DATA_LEVEL_COMPLETE_SUBMARINE" );
        DeleteKey( "DATA_LEVEL_COMPLETE_SYNTH" );
    }

    public void Shutdown()
    {
        // Steam doesn't require any additional save functionality.
    }

    private void OnEnable()
    {
        saveFilePathAndName = Application.persistentDataPath + "/" + STEAM_SAVE_FILE_NAME;
    }
}

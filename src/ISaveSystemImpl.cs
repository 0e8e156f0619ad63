/*
 * A platform's save backend. SaveGameSystem picks one per platform in Awake, initialises it and
 * forwards its key/value calls to it.
 */
public interface ISaveSystemImpl
{
    void Initialise();
    bool HasData(string key);
    void DeleteKey(string key);
    bool GetBool(string key);
    void SetBool(string key, bool val);
    float GetFloat(string key);
    void SetFloat(string key, float val);
    int GetInt(string key);
    void SetInt(string key, int val);
    string GetString(string key);
    void SetString(string key, string val);
    void AttemptCloudSave();
    void DeleteGameData();
}

/*
 * Parses the assigned JSON text in Awake and returns its starting-level entry as the starting
 * level name.
 */
using UnityEngine;

using SimpleJSON;

public class GameStructure : MonoBehaviour {
    public TextAsset jsonStructureFile;
    JSONNode gameStructure;

    public string GetStartingLevelName() {
        return gameStructure["starting-level"];
    }

    void Awake() {
        gameStructure = JSON.Parse(jsonStructureFile.text);
    }
}

/*
 * Creates the eye-gaze UI from the StandaloneMeta prefab whenever a cursor spawns, except in the
 * standard title screen scene, and destroys that instance when the cursor is destroyed. Start
 * registers this object for both events.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EyeGazeManager : SingletonMonoBehaviour<EyeGazeManager>
{
    StandaloneMeta sMeta = null;
    GameObject objEyeGazeui = null;

    void MsgCursorSpawned()
    {
        if (SceneManager.GetSceneByName("titleScreen-standard") == SceneManager.GetActiveScene())
            return;

        objEyeGazeui = Instantiate(sMeta.GetEyeGazePrefab());
    }

    void MsgCursorDestroyed()
    {
        Destroy(objEyeGazeui);
    }

    // Use this for initialization
    void Start()
    {
        sMeta = FindObjectOfType<StandaloneMeta>();

        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtCursorSpawned);
        Gnog.Utility.AddSendMessageComponent(gameObject, Events.EvtCursorDestroyed);
    }
}

/*
 * Keeps the demo level setting only in a demo app; when isDemoApp is false the component removes
 * itself in Awake.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using InControl;

public class DemoMeta : MonoBehaviour {
    public bool isDemoApp;
    public GameLevel demoLevel = GameLevel.Synth;



    void Awake() {
        if(isDemoApp) {
        } else {
            Destroy(this);
            return;
        }
    }
}

/*
 * In debug builds only, pressing Backspace deletes every PlayerPrefs entry; in other builds the
 * component removes itself on Start.
 */
using UnityEngine;

public class BackspaceToClearData : MonoBehaviour {
    void Start() {
        if (GnogDebug.Instance.DEBUG_IS_DEBUG_BUILD) {
        }
        else {
            Destroy(this);
        }
    }

    void Update () {
        if (Input.GetKeyDown(KeyCode.Backspace)) {
            PlayerPrefs.DeleteAll();
            Debug.LogWarning("All PlayerPrefs cleared!");
        }
    }
}

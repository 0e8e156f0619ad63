/*
 * Removes the AR level-select button and this component unless the game runs on iOS with ARKit
 * supported; on other platforms DBG_forceArLevels keeps them, but on iOS without ARKit the flag is
 * ignored.
 */
using UnityEngine;
using SmartLocalization;

public class LevelSelectArAccess : MonoBehaviour {

    [SerializeField] GameObject uiArButton;

    [SerializeField] bool DBG_forceArLevels = false;

    private void DestroyArKitStuff () {
        Debug.Log("GNOG iOS: Destroying ARKit objects...");

        Destroy( uiArButton );
        // Destroys only this component, not its GameObject; Unity carries out both destructions at
        // the end of the current frame.
        Destroy( this );
    }

	void Start () {
        if (Gnog.Utility.IsIos ()) {
            if (SingletonMonoBehaviour<IosArMeta>.Instance.IsArKitSupported) {
                Debug.Log("GNOG iOS: ARKit supported!");
            }
            else {
                Debug.Log("GNOG iOS: ARKit is not supported!");
                DestroyArKitStuff();
            }
        }
        else if(!DBG_forceArLevels) {
            DestroyArKitStuff();
        }
	}
}

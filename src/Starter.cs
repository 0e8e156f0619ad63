/*
 * Starts the game. It reuses an existing Meta or instantiates the Meta prefab, then waits until
 * that object's InControlManager is active and enabled. It then loads the scene whose build index
 * follows this one, so the current scene must not be last in the build list.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Starter : MonoBehaviour {

    [SerializeField] GameObject pfbMeta;

    GameObject objMeta;
    
    IEnumerator Start()
    {
        // Check for an existing Meta.
        Meta meta = FindObjectOfType<Meta>();
        if( null != meta )
        {
            objMeta = meta.gameObject;
        }
        else
        {
            objMeta = GameObject.Instantiate(pfbMeta, Vector3.zero, Quaternion.identity) as GameObject;
        }
        
        // Wait until InControl is up and running before continuing.
        InControl.InControlManager inControl = objMeta.GetComponentInChildren<InControl.InControlManager>();
        if( null != inControl )
        {
            // Checks once per frame; if no InControlManager exists, the wait is skipped.
            while( false == inControl.isActiveAndEnabled )
            {
                yield return null;
            }

        }

        // Get the current scene build index.
        Scene currentScene = this.gameObject.scene;
        // Load the next scene.
        SceneManager.LoadScene(currentScene.buildIndex + 1);
        
    }
	
}

/*
 * Waits one frame, then loads the scene after this one in build order.
 */
using UnityEngine;
using System.Collections;

public class LaunchGame : MonoBehaviour {
	
	IEnumerator Start () {
		yield return null;
		Application.LoadLevel(Application.loadedLevel+1);		
	}
}

/*
 * A component whose Start hook has an empty body, so it runs no code.
 */
using UnityEngine;

public class PreventScreenSleeping : MonoBehaviour {

	void Start () {
	}
}

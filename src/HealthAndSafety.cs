/*
 * A component whose Update runs each frame but does nothing.
 */
using UnityEngine;

public class HealthAndSafety : MonoBehaviour {

	void Update () {
    }
}

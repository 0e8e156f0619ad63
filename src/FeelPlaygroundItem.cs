/*
 * Holds the note text that FeelPlayground displays while this object is the one shown.
 */
using UnityEngine;

public class FeelPlaygroundItem : MonoBehaviour {

	public string Note = string.Empty;

}

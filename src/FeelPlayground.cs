/*
 * Shows one object at a time from a list and cycles through it with up and down on the d-pad or
 * keyboard or with the mouse wheel, showing a note for the current item. Start needs at least one
 * entry and activates only the first.
 */
using UnityEngine.UI;
using UnityEngine;

public class FeelPlayground : MonoBehaviour {

	[SerializeField]
	private GameObject[] feelThings;

	[SerializeField]
	private Text noteText;

	private int currIndex;

	private void SwitchThing (int dir)
	{
		this.feelThings [this.currIndex].SetActive (false);
		// Wraps at both ends: with three items, index 2 plus 1 becomes 0 and index 0 minus 1
		// becomes 2.
		this.currIndex += dir;
		if (0 > this.currIndex) {
			this.currIndex = this.feelThings.Length - 1;
		}
		else if (this.feelThings.Length <= this.currIndex) {
			this.currIndex = 0;
		}
		this.feelThings [this.currIndex].SetActive (true);
		this.SetNoteText ();
	}

	void SetNoteText ()
	{
		// Uses the item's FeelPlaygroundItem note when the component is present, and the object's
		// name otherwise.
		var comp = this.feelThings [this.currIndex].GetComponent<FeelPlaygroundItem> ();
		if (null != comp) {
			this.noteText.text = comp.Note;
		}
		else {
			this.noteText.text = this.feelThings [this.currIndex].name;
		}
	}

	// Use this for initialization
	void Start ()
	{
		this.feelThings [0].SetActive (true);
		for (int i = 1; i < this.feelThings.Length; i++) {
			this.feelThings [i].SetActive (false);
		}
		this.SetNoteText ();
	}
	
	// Update is called once per frame
	void Update () {
		var mouseScrollWheel = Input.GetAxis ("Mouse ScrollWheel");
		// Both checks run on every frame, so up and down on the same frame step forward and then
		// back.
		if (InControl.InputManager.ActiveDevice.DPadUp.WasPressed || Input.GetKeyDown (KeyCode.UpArrow) ||
			0f < mouseScrollWheel
		) {
			this.SwitchThing (+1);
		}
		if (InControl.InputManager.ActiveDevice.DPadDown.WasPressed || Input.GetKeyDown (KeyCode.DownArrow) ||
			0f > mouseScrollWheel
		) {
			this.SwitchThing (-1);
		}
	}
}

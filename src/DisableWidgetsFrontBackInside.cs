/*
 * Switches which groups of widgets can be interacted with by retagging their collider objects
 * between "Interactive" and "Untagged", depending on which side of the head faces the player.
 * Start gathers every Widget under the three serialized object arrays into lists and leaves only
 * the front group interactive. The back-arrival handler then enables either the back panel or the
 * inside, and the face-arrival handler restores the front. Update watches an interpolator and,
 * once it passes 0.5, latches the back panel as finished so that later back arrivals open the
 * inside instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class DisableWidgetsFrontBackInside : MonoBehaviour {

	// hook these up

	[SerializeField]
	private GameObject[] frontWidgets;

	[SerializeField]
	private GameObject[] backpanelWidgets;

	[SerializeField]
	private GameObject[] insideWidgets;

	[SerializeField]
	private Interpolator backpanelFinishedInterpolator;
	
	//
	// vars
	//

	private List<Widget> frontWidgetList = new List<Widget> ();
	private List<Widget> backpanelWidgetList = new List<Widget> ();
	private List<Widget> insideWidgetList = new List<Widget> ();

	//
	// methods
	//

	void MsgGnogArrivesBack (GenericFacingControls sender)
	{
		// The front is always untagged first; on the back only one of the two rear groups is made
		// interactive, chosen by the latch that Update sets.
		this.SetFront (false);

		if (this.isBackpanelFinished) {
			this.SetInside (true);
		}
		else {
			this.SetBackpanel (true);
		}
	}

	void MsgGnogArrivesFace (GenericFacingControls sender)
	{
		this.SetInside (false);
		this.SetBackpanel (false);
		
		this.SetFront (true);
	}

	void MsgControlsDisabled ()
	{
	}
	
	private void SetInside (bool isEnabled)
	{
		// These are the same strings as GlobalStrings.TAG_INTERACTIVE and TAG_DEFAULT; null
		// widgets and widgets without a collider object are skipped.
		var val = (isEnabled) ? "Interactive" : "Untagged";
		foreach (var w in this.insideWidgetList) {
			if ((null != w) && (null != w.colliderObject)) {
				w.colliderObject.tag = val;
			}
		}
	}

	private void SetBackpanel (bool isEnabled)
	{
		var val = (isEnabled) ? "Interactive" : "Untagged";
		foreach (var w in this.backpanelWidgetList) {
			if ((null != w) && (null != w.colliderObject)) {
				w.colliderObject.tag = val;
			}
		}
	}

	private void SetFront (bool isEnabled)
	{
		var val = (isEnabled) ? "Interactive" : "Untagged";
		foreach (var w in this.frontWidgetList) {
			if ((null != w) && (null != w.colliderObject)) {
				w.colliderObject.tag = val;
			}
		}
	}

	void Awake ()
	{
		// A message that arrives before Start finds the widget lists still empty and changes no
		// tags.
		Gnog.Utility.AddSendMessageComponent (this.gameObject, Events.EvtGnogArrivesBack);
		Gnog.Utility.AddSendMessageComponent (this.gameObject, Events.EvtGnogArrivesFace);
		Gnog.Utility.AddSendMessageComponent (this.gameObject, Events.EvtControlsDisabled);
	}

	void Start () {
		foreach (var fw in this.frontWidgets) {
			// GetComponentsInChildren includes a Widget on the listed object itself and, by
			// default, skips inactive children.
			var ws = fw.GetComponentsInChildren<Widget> ();
			foreach (var w in ws) {
				this.frontWidgetList.Add (w);
			}
		}
		foreach (var bw in this.backpanelWidgets) {
			var ws = bw.GetComponentsInChildren<Widget> ();
			foreach (var w in ws) {
				this.backpanelWidgetList.Add (w);
			}
		}
		foreach (var inw in this.insideWidgets) {
			var ws = inw.GetComponentsInChildren<Widget> ();
			foreach (var w in ws) {
				this.insideWidgetList.Add (w);
			}
		}
		
		this.SetInside (false);
		this.SetBackpanel (false);
		this.SetFront (true);
	}

	private bool isBackpanelFinished = false;

	void Update ()
	{
		if (this.isBackpanelFinished) {
			return;
		}

		// Once the latch is set the check stops for good, so the interpolator falling back below
		// 0.5 does not undo it.
		if (0.5f < this.backpanelFinishedInterpolator.Value) {
			this.isBackpanelFinished = true;
			this.SetInside (true);
		}
	}

}

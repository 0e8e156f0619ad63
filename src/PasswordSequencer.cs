/*
 * Checks that widgets are grabbed in the order listed in widgetPressOrder, and shows the outcome
 * through a fail Interpolator and a win Interpolator. Awake calls
 * Gnog.Utility.AddSendMessageComponent with the grabbed-widget event, and MsgGrabbedWidget handles
 * each grabbed object. It ignores objects that are no listed widget's collider, advances on the
 * expected widget and calls Lose on any other, and Win runs on the last correct grab. After a win
 * with timeBeforeReturn of 0 or more, Update waits that many seconds and FireReturn sends both
 * interpolators back to 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class PasswordSequencer : MonoBehaviour {
	public Widget[] widgetPressOrder;
	public Interpolator failInterpolator;
	public Interpolator winInterpolator;
	public float returnValue;

	public bool autoReturnOnEnable;

	/// <summary>
	/// Holds the distinct widgets of widgetPressOrder, filled in Awake. A widget listed twice is
	/// stored once here, but it must still be grabbed at each of its places in the order.
	/// </summary>
	List<Widget> allUsedWidgets = new List<Widget>();

	public float timeBeforeReturn = -1;
	public float returnLerp = 0.1f;

	int indexInSequence = -1;

	void MsgGrabbedWidget( GameObject obj ) {

		if( TappedUsableWidget( obj ) ) {
			// indexInSequence+1 stays in range because Win resets the index as soon as it reaches
			// the last slot: with three widgets it goes -1, 0, 1, 2, then back to -1.
			if( widgetPressOrder.Length > indexInSequence && obj == widgetPressOrder[indexInSequence+1].colliderObject ) {
				indexInSequence++;
				// The first correct grab clears both interpolators. With a one-widget order, Win
				// follows in the same call and sends the win interpolator back to 1.
				if( 0 == indexInSequence ) {
					failInterpolator.GoTo( new SmoothingData( 0.0f, 1, 0 ), Smoothing.LowPass );
					winInterpolator.GoTo( new SmoothingData( 0.0f, 1, 0 ), Smoothing.LowPass );
				}

				if( widgetPressOrder.Length-1 <= indexInSequence ) {
					Win();
				}
			} else {
				Lose();
			}
		}
	}

	bool TappedUsableWidget( GameObject tappedObj ) {
		foreach( Widget wid in allUsedWidgets ) {
			if( wid.colliderObject == tappedObj ) {
				return true;
			}
		}

		return false;
	}

	void Win() {
		indexInSequence = -1;
		winInterpolator.GoTo( new SmoothingData( 1.0f, 1, 0 ), Smoothing.LowPass );
		if( 0 <= timeBeforeReturn ) {
			checkForReturn = true;
			releaseTime = Time.time;
		}
	}

	void Lose() {
		indexInSequence = -1;
		failInterpolator.GoTo( new SmoothingData( 1.0f, 1, 0 ), Smoothing.LowPass );
		winInterpolator.GoTo( new SmoothingData( 0.0f, 1, 0 ), Smoothing.LowPass );
	}

	void FireReturn() {
		checkForReturn = false;
		indexInSequence = -1;
		failInterpolator.GoTo( new SmoothingData( 0.0f, 1, 0 ), Smoothing.LowPass );
		winInterpolator.GoTo( new SmoothingData( 0.0f, 1, 0 ), Smoothing.LowPass );
	}

	void Reset() {
		if( null == failInterpolator ) {
			failInterpolator = gameObject.AddComponent<Interpolator>();
			failInterpolator.description = "Fail password sequence";
		}

		if( null == winInterpolator ) {
			winInterpolator = gameObject.AddComponent<Interpolator>();
			winInterpolator.description = "Win password sequence";
		}
	}

	// Use this for initialization
	void Awake () {
		foreach( Widget wid in widgetPressOrder ) {
			if( !allUsedWidgets.Contains( wid) ) {
				allUsedWidgets.Add( wid );
			}
		}

		Gnog.Utility.AddSendMessageComponent( gameObject, Events.EvtGrabbedWidget );
	}

	void Start() {
		if( null == failInterpolator ) {
			failInterpolator = gameObject.AddComponent<Interpolator>();
			failInterpolator.description = "Password fail";
		}

		if( null == winInterpolator ) {
			winInterpolator = gameObject.AddComponent<Interpolator>();
			winInterpolator.description = "Password win";
		}
	}

	bool checkForReturn = false;
	float releaseTime;
	
	// Update is called once per frame
	void Update () {
		if( checkForReturn && (Time.time-releaseTime) > timeBeforeReturn ) {
			FireReturn();
		}
	}
}

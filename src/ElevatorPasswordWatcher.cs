/*
 * Runs a button password puzzle. While power is on, each newly tapped button is appended to a
 * sequence and lights one more indicator, and once the sequence is as long as the password it is
 * compared in order. A match puts the lights in a win state and sets the solved interpolator to 1,
 * after which input stops for good. A mismatch plays a failure pulse and blocks input until the
 * failure clip has had time to play. Losing power clears the sequence and darkens the lights, and
 * Update reads taps only while powered, not animating and not yet won.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ElevatorPasswordWatcher : MonoBehaviour {

	// DEBUG

	[SerializeField]
	private string DBG_status = "Unknown";

	//
	// consts
	//

	const string PARAM_IS_POWERED = "isPowered";
	const string PARAM_IS_PRESSED = "isPressed";
	const string PARAM_HAS_WON = "hasWon";
	const string PARAM_HAS_LOST = "hasLost";

	//
	// exposed
	//

	[SerializeField]
	private Interpolator electricityOnInterpolator;

	[SerializeField]
	private Interpolator pcPoweredInterpolator;

	[SerializeField]
	private Interpolator passwordSolvedInterpolator;

	[SerializeField]
	private Animator[] pwLightAnimComps;

	[SerializeField]
	private AnimationClip clipLightFailed;

	[SerializeField]
	private SimpleTap[] buttonsLeftToRight;

	[SerializeField]
	private SimpleTap[] correctPassword;
	
	//
	// vars
	//

	private List<SimpleTap> pressedButtons = new List<SimpleTap> ();
	private bool[] prevWasTapped;
	private bool powered = false;
	private bool hasWon = false;
	private bool animating = false;

	//
	// methods
	//

	private void CheckPowered ()
	{
		if (this.powered) {
			// Power needs the electricity interpolator at a full 1 and the PC interpolator at 0.95
			// or more; dropping either one below its threshold powers off.
			if ((1.0f > this.electricityOnInterpolator.Value) || (0.95f > this.pcPoweredInterpolator.Value)) {
				this.PowerOff ();
			}
		}
		else {
			if ((1.0f <= this.electricityOnInterpolator.Value) && (0.95f <= this.pcPoweredInterpolator.Value)) {
				this.PowerOn ();
			}
		}
	}

	private void PowerOn ()
	{
		this.powered = true;
		this.DBG_status = "powerd on";
		foreach (var a in this.pwLightAnimComps) {
			a.SetBool (PARAM_IS_POWERED, true);
		}
		foreach (var b in this.buttonsLeftToRight) {
			// Zeroes every button so that a tap left on before power came up does not register as
			// new.
			b.interpolator.Value = 0;
		}
	}

	private void PowerOff ()
	{
		this.powered = false;
		this.DBG_status = "powerd off";
		this.pressedButtons.Clear ();
		foreach (var a in this.pwLightAnimComps) {
			a.SetBool (PARAM_IS_POWERED, false);
			a.SetBool (PARAM_IS_PRESSED, false);
		}
	}

	private void CheckTaps ()
	{
		for (int i = 0; i < this.buttonsLeftToRight.Length; i++) {
			// This is a rising edge: a button counts only on the frame its interpolator becomes
			// exactly 1 after not being 1 when last read. The previous states are updated in a
			// separate pass after all buttons have been checked.
			if ((1.0f == this.buttonsLeftToRight [i].interpolator.Value) && (false == this.prevWasTapped [i])) {
				this.StartCoroutine (this.TapButton (i));
			}
		}
		for (int i = 0; i < this.buttonsLeftToRight.Length; i++) {
			this.prevWasTapped [i] = (1.0f == this.buttonsLeftToRight [i].interpolator.Value);
		}
	}

	private IEnumerator TapButton (int ind)
	{
		this.pressedButtons.Add (this.buttonsLeftToRight [ind]);
		for (int i = 0; i < this.pressedButtons.Count; i++) {
			// Lights indicators 0 to Count-1, so pwLightAnimComps needs at least as many entries
			// as the password is long.
			this.pwLightAnimComps [i].SetBool (PARAM_IS_PRESSED, true);
		}
		// Example: with a three-button password the third tap triggers the check, and the sequence
		// is then cleared so the next attempt starts empty.
		if (this.pressedButtons.Count >= this.correctPassword.Length) {
			this.CheckPasswordResult ();
		}

		yield return null;
	}

	private void CheckPasswordResult ()
	{
		bool winrar = true;

		for (int i = 0; i < this.pressedButtons.Count; i++) {
			// Compares button references position by position, so pressing the right buttons in
			// another order fails.
			if (this.pressedButtons [i] != this.correctPassword [i]) {
				winrar = false; 
				break;
			}
		}

		if (winrar) {
			this.StartCoroutine (this.PasswordSucceed ());
		}
		else {
			this.StartCoroutine (this.PasswordFail ());
		}

		// The result coroutine has already run up to its first wait and set the animating flag, so
		// no taps are read during its delay.
		this.pressedButtons.Clear ();
	}

	private IEnumerator PasswordFail ()
	{
		this.animating = true;

		yield return new WaitForSeconds (0.5f);

		foreach (var a in this.pwLightAnimComps) {
			a.SetBool (PARAM_HAS_LOST, true);
			a.SetBool (PARAM_IS_PRESSED, false);
		}

		// hasLost stays raised for one frame only, so the animators see a short pulse rather than
		// a held flag.
		yield return null;

		foreach (var a in this.pwLightAnimComps) {
			a.SetBool (PARAM_HAS_LOST, false);;
		}

		// Input stays blocked for the failure clip's length after the pulse, on top of the first
		// half second.
		yield return new WaitForSeconds (this.clipLightFailed.length);

		this.animating = false;
	}

	private IEnumerator PasswordSucceed ()
	{
		this.animating = true;
		// Set before the wait so that no tap is read during the win animation, and it is never
		// cleared.
		this.hasWon = true;

		yield return new WaitForSeconds (0.5f);

		foreach (var a in this.pwLightAnimComps) {
			a.SetBool (PARAM_HAS_WON, true);
		}

		this.passwordSolvedInterpolator.Value = 1.0f;

		this.animating = false;
	}

	//
	// Unity methods
	//

	void Start () {
		// One entry per button, all starting false; PowerOff then puts the lights into the
		// unpowered state.
		this.prevWasTapped = new bool [this.buttonsLeftToRight.Length];
		for (int i = 0; i < this.prevWasTapped.Length; i++) {
			this.prevWasTapped [i] = false;
		}
		this.PowerOff ();
	}
	
	void Update () {
		this.CheckPowered ();

		if (!this.hasWon && !this.animating && this.powered) {
			this.CheckTaps ();
		}
	}

}

/*
 * Holds a pause-menu reference and two empty fade callbacks.
 */
using UnityEngine;

public class MobileMenuPage : MonoBehaviour {
	[SerializeField] PauseMenuMobile mobilePauseBase = null;

	public void FinishedFadingIn() {
	}

	public void FinishedFadingOut() {
	}
}

using UnityEngine;
using System.Collections;

/// <summary>
/// Watches four payment interpolators and, when all of them reach 1, plays a carousel animation
/// back to the landlady and then drives the end interpolator to 1. On each frame before that it
/// records which payments were done, so the coroutine can tell which one was completed last. It
/// also resets every elevator button whose interpolator is fully on whenever the carousel stops
/// rotating.
/// </summary>
public class ElevatorMaster : MonoBehaviour {

	[SerializeField]
	private SimpleTap[] allElevatorButtons;

	[SerializeField]
	private Interpolator landladyInterp, bathroomInterp, screensInterp, bedroomInterp;

	[SerializeField]
	private Interpolator endBurglarInterp;

	[SerializeField]
	private CarouselAnimation bathroomToLandlady;

	[SerializeField]
	private CarouselAnimation screensToLandlady;

	[SerializeField]
	private CarouselAnimation bedroomToLandlady;

	// winning

	private bool allPaid = false;
	private bool ladyPrev = false;
	private bool bathPrev = false;
	private bool scrnPrev = false;
	private bool bedrPrev = false;

	//
	// messages
	//

	void MsgCarouselStopsRotating (CarouselCycleInfo info)
	{
		foreach (var sb in this.allElevatorButtons) {
			// This is an exact comparison, so a button at 0.999 is not reset.
			if (1.0f == sb.interpolator.Value) {
				sb.SendMessage ("MsgResetAfterCycle");
			}
		}
	}

	void MsgLevelReachedEndState ()
	{
		// nothing - probably not necessary, but it's nice to know
	}

	//
	// work
	//

	void CheckAllPaid ()
	{
		// Mathf.Approximately tolerates float rounding, so a value within a tiny epsilon of 1
		// counts as paid.
		bool l, b, s, r;
		
		l = Mathf.Approximately (1.0f, this.landladyInterp.Value);
		b = Mathf.Approximately (1.0f, this.bathroomInterp.Value);
		s = Mathf.Approximately (1.0f, this.screensInterp.Value);
		r = Mathf.Approximately (1.0f, this.bedroomInterp.Value);
		if (l && b && s && r) {
			this.allPaid = true;
			// Passes the previous frame's flags, not the current all-true ones. Example: landlady,
			// bathroom and screens were already 1 and bedroom has just become 1, so the flags are
			// true, true, true, false and the bedroom-to-landlady animation plays.
			this.StartCoroutine (this.DoReturnToLandlady (this.ladyPrev, this.bathPrev, this.scrnPrev, this.bedrPrev));
		}
		else {
			this.ladyPrev = l;
			this.bathPrev = b;
			this.scrnPrev = s;
			this.bedrPrev = r;
		}
	}

	IEnumerator DoReturnToLandlady (bool lady, bool bath, bool screen, bool bedroom)
	{
		var carousel = FindObjectOfType<CarouselControlsAdvanced> ();

		// Flags are tested in the order landlady, bathroom, screens, bedroom, so if several became
		// 1 on the same frame the first false one picks the branch. A false landlady plays no
		// animation but still goes on to the wait and the end interpolator.
		if (!lady) {
		}
		else if (!bath) {
			carousel.DoSpecialAnimation (this.bathroomToLandlady, true);
		}
		else if (!screen) {
			carousel.DoSpecialAnimation (this.screensToLandlady, true);
		}
		else if (!bedroom) {
			carousel.DoSpecialAnimation (this.bedroomToLandlady, true);
		}
		else {
			Debug.LogError ("DoReturnToLandlady() has bad arguments!");
			yield break;
		}
		
		// Waits one frame at a time until the carousel stops rotating.
		while (carousel.Rotating) {
			yield return null;
		}
		this.endBurglarInterp.GoTo (new SmoothingData (1.0f, 1.0f, 0.0f), Smoothing.LowPass);
	}
	
	//
	// Unity methods
	//

	void Start () {
		Gnog.Utility.AddSendMessageComponent (this.gameObject, Events.EvtCarouselStopsRotating);
		Gnog.Utility.AddSendMessageComponent (this.gameObject, Events.EvtLevelReachedEndState);
	}

	void Update () {
		if (false == this.allPaid) {
			this.CheckAllPaid ();
		}
	}
}

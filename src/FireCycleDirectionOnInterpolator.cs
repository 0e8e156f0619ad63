using UnityEngine;
using System.Collections;

/// <summary>
/// Script for controlling the carousel in x direction when the interpolator reachs the threshold.
/// </summary>
public class FireCycleDirectionOnInterpolator : MonoBehaviour {
    /// <summary>
    /// interpolator set for the script, when this script is used by expalining script, it will set automatically.
    /// </summary>
    public Interpolator interpolator;
    
    /// <summary>
    /// carousel
    /// </summary>
    public CarouselControlsAdvanced carousel;

    //private bool fired, if value is true, it means already fired.
    private bool fired;

    /// <summary>
    /// the threshold that causes the cycle direction decided
    /// </summary>
    public float threshold = 0.9f;

    /// <summary>
    /// flag indecting which direction should be cycled. 
    /// If it's left, the carousel will cycle to right.
    /// If it's right, the carousel will cycle to left.
    /// </summary>
    public CarouselAnimation.CauseType buttonPressed = CarouselAnimation.CauseType.Left;

    /// <summary>
    /// Restore to inital value
    /// </summary>
    public bool resetAfterCycle = true;

    /// <summary>
    /// After cycle, the script will Destroy.
    /// </summary>
    public bool destroyWhenFired = true;

    /// <summary>
    /// This routine will cycle the specify direction of carousel.
    /// If triggered, it will set a flag, from now the routine will not work when trggered unless \
    /// the interpolator reach the threshold again.
    /// If reset is needed, the Get Interpolator will be init to the inital value.
    /// If cycle completed, it will destroyed
    /// </summary>
    /// <returns>IEnumerator</returns>
    private IEnumerator Fire() {
        // Set before cycling so Update stops starting new coroutines while this one waits for the
        // carousel.
        fired = true;

        // The carousel gets true only when buttonPressed is Left.
        carousel.Cycle(CarouselAnimation.CauseType.Left == buttonPressed);
        // Waits one frame before polling Rotating, so a rotation that only reports as started on
        // the next frame is not missed.
        yield return null;
        while (carousel.Rotating) {
            yield return null;
        }

        if (resetAfterCycle) {
            // SendMessage requires a receiver on the interpolator's object by default; without a
            // MsgResetAfterCycle handler Unity logs an error.
            interpolator.gameObject.SendMessage("MsgResetAfterCycle");
        }

        if (destroyWhenFired) {
            // Removes only this component; the interpolator and carousel stay.
            Destroy(this);
        }

        yield return null;
    }

    /// <summary>
    /// Routine Start for init the interpolator and carousel.
    /// If there's no interpolator could bbe found, the script will destroyed.
    /// If there's no carousel assigned, the carousel will search in scene.
    /// </summary>
    private void Start() {
        if (null == interpolator) {
            Debug.LogError("Could not find interpolator!");
            Destroy(this);
            return;
        }

        if (null == carousel) {
            carousel = FindObjectOfType<CarouselControlsAdvanced>();
        }
    }

    /// <summary>
    /// Update routine, if already fired, it will wait the condition that the interpolator's value 
    /// drop below threshold and set a rotate direction.
    /// </summary>
    private void Update() {
        if (fired) {
            // Strict comparisons leave a dead zone at the threshold itself: a value equal to it
            // neither fires nor re-arms.
            if (threshold > interpolator.Value) {
                fired = false;
            }
            return;
        }

        // Fires when the value is strictly above the threshold, for example 0.91 against 0.9, but
        // not at exactly 0.9.
        if (threshold < interpolator.Value) { //If in now state, just fire! and keep the direction hang in.
            StartCoroutine(Fire());
        }
    }
}

using UnityEngine;

/// <summary>
/// Trigger an animator's event once an interpolator passes a threshold, as well as sending a response when it's turned back off.
/// </summary>
public class FireAnimatorTriggerOnInterpolator : MonoBehaviour {
    /// <summary>
    /// the animator that we're going to affect
    /// </summary>
    [SerializeField]
    private Animator anim;

    /// <summary>
    /// the name of the trigger we're going to send to the animator
    /// </summary>
    [SerializeField]
    private string animTriggerName = string.Empty;

    /// <summary>
    /// the interpolator that we're going to be tracking
    /// </summary>
    [SerializeField]
    private Interpolator watchedInterpolator;

    /// <summary>
    /// the value that causes us to transition between states
    /// </summary>
    [SerializeField]
    private float threshold = 0.9f;

    /// <summary>
    /// whether we're doing things while the interpolator is above threshold, or below threshold
    /// </summary>
    [SerializeField]
    private bool doWhileAbove = true;

    /// <summary>
    /// whether everything destroys itself once it's finished firing
    /// </summary>
    [SerializeField]
    private Destroyables destroyWhenFired;

    //internal variable
    private bool currentlyActive;
    /// <summary>
    /// Written every Update but never read here.
    /// </summary>
    private float prevVal;

    /// <summary>
    /// fire the trigger
    /// </summary>
    private void TurnOn() {
        currentlyActive = true;

        // Fires only on the transition into the active state, so the trigger is sent once per
        // crossing, not every frame the value stays past the threshold.
        anim.SetTrigger(animTriggerName);
    }

    /// <summary>
    /// note that we're no longer active
    /// </summary>
    private void TurnOff() {
        currentlyActive = false;
    }

    //make sure we're initialized correctly
    private void Start() {
        if (doWhileAbove) {
            // Seeding from the current value means a value already past the threshold at start
            // does not fire; the watched value must leave and re-cross first.
            currentlyActive = (watchedInterpolator.Value > threshold);
        } else {
            currentlyActive = (watchedInterpolator.Value < threshold);
        }
    }

    /// <summary>
    /// the standard tracking of the interpolator. Calls TurnOn and TurnOff when it crosses the threshold.
    /// </summary>
    private void Update() {
        //get the result value from the watched interpolator
        float newVal = watchedInterpolator.Value;
        // Comparisons are strict, so a value exactly equal to the threshold counts as inactive in
        // both modes.
        bool shouldBeActive = (doWhileAbove ? newVal > threshold : newVal < threshold);

        //if we're active currently
        if (currentlyActive) {
            //but we shouldn't be
            if (!shouldBeActive) {
                TurnOff();
            }
        } else {
            //or the other way round
            if (shouldBeActive) {
                TurnOn();
            }
        }

        //remember the current value
        this.prevVal = newVal;
    }
}

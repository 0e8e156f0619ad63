using UnityEngine;

/// <summary>
/// Script for triggering an animation when an interpolator reaches the threshold,
/// currently implemented for the carousel's turning.
/// </summary>
public class FireCycleOnInterpolator : MonoBehaviour {
    /// <summary>
    /// interpolator set for checking script
    /// </summary>
    public Interpolator interpolator;

    /// <summary>
    /// carousel
    /// </summary>
    public CarouselControlsAdvanced carousel;

    /// <summary>
    /// carousel animation to be fired
    /// </summary>
    public CarouselAnimation cycleAnimation;

    //private
    private bool fired;

    /// <summary>
    /// the threshold that causes the cycle direction decided
    /// </summary>
    public float threshold = 0.9f;

    /// <summary>
    /// After cycle, the script will Destroy.
    /// </summary>
    public bool destroyWhenFired = true;

    /// <summary>
    /// This routine plays the cycle animation on the carousel and sets the fired flag,
    /// so it will not fire again until the interpolator drops below the threshold.
    /// If destroyWhenFired is set, the script will be destroyed.
    /// </summary>
    private void Fire() {
        fired = true;

        // Fired is set first so that a kept component will not fire again until the value drops
        // below the threshold.
        carousel.DoSpecialAnimation(cycleAnimation, true);
        if (destroyWhenFired) {
            // Destroy takes effect at the end of the frame, so the rest of this frame still runs.
            Destroy(this);
        }

    }

    /// <summary>
    /// Routine Start for init the interpolator and carousel.
    /// If there's no interpolator could bbe found, the script will destroyed.
    /// If there's no carousel assigned, the carousel will search in scene.
    /// If there's no cycle animation assigned, the script will be destroyed.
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

        // The carousel is not checked here; if none is assigned and none exists in the scene, Fire
        // will fail when it is called.
        if (null == cycleAnimation) {
            Debug.LogError("Could not find cycle animation!");
            Destroy(this);
            return;
        }
    }

    /// <summary>
    /// Update routine, if already fired, it will wait the condition that the interpolator's 
    /// value drop below threshold before it can fire again.
    /// </summary>
    private void Update() {
        if (fired) {
            if (threshold > interpolator.Value) {
                fired = false;
            }
            return;
        }

        // Strict comparison: a value equal to the threshold neither fires nor re-arms.
        if (threshold < interpolator.Value) {
            Fire();
        }
    }
}

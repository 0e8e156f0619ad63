using UnityEngine;

/// <summary>
/// Script for triggering an animation when a mouth opens,
/// currently implemented for the carousel's turning.
/// </summary>
public class FireCycleOnMouthOpen : MonoBehaviour {

    /// <summary>
    /// mouth watched by this script
    /// </summary>
    public SimpleMouth mouth;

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
    /// After cycle, the script will Destroy.
    /// </summary>
    public bool destroyWhenFired = true;

    /// <summary>
    /// This routine plays the cycle animation on the carousel and sets the fired flag,
    /// so it will not fire again until the mouth has closed.
    /// If destroyWhenFired is set, the script will be destroyed.
    /// </summary>
    private void Fire() {
        fired = true;

        // Fired is set first so a kept component waits for the mouth to close before it can fire
        // again.
        carousel.DoSpecialAnimation(cycleAnimation, true);
        if (destroyWhenFired) {
            Destroy(this);
        }

    }

    /// <summary>
    /// Routine Start for init the mouth and carousel.
    /// If there's no mouth assigned, the script will destroyed.
    /// If there's no carousel assigned, the carousel will search in scene.
    /// If there's no cycle animation assigned, the script will be destroyed.
    /// </summary>
    private void Start() {
        if (null == mouth) {
            Debug.LogError("Could not find mouth!");
            Destroy(this);
            return;
        }

        if (null == carousel) {
            carousel = FindObjectOfType<CarouselControlsAdvanced>();
        }

        // The carousel is not checked; if none is found in the scene, Fire will fail when it is
        // called.
        if (null == cycleAnimation) {
            Debug.LogError("Could not find cycle animation!");
            Destroy(this);
            return;
        }
    }

    /// <summary>
    /// Update routine, if already fired, it will wait for the mouth to close
    /// before it can fire again.
    /// </summary>
    private void Update() {
        if (fired) {
            // Re-arms only after the mouth reports closed, so one long opening gives one
            // animation.
            if (mouth.Opened) {
                return;
            }
            fired = false;
            return;
        }

        if (mouth.Opened) {
            Fire();
        }
    }
}

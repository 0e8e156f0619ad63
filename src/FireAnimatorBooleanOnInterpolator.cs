/*
 * Drives one Animator bool from an Interpolator. The bool goes true when the value passes the
 * threshold in the chosen direction and false when it falls back, and it changes only on those
 * crossings.
 */
using UnityEngine;

public class FireAnimatorBooleanOnInterpolator : MonoBehaviour
{
    [SerializeField]
    private Animator anim;
    [SerializeField]
    private string animBoolName = string.Empty;
    [SerializeField]
    private Interpolator watchedInterpolator;
    [SerializeField]
    private float threshold = 0.9f;
    [SerializeField]
    private bool doWhileAbove = true;

    [SerializeField]
    private Destroyables destroyWhenFired;

    bool currentlyActive;
    float prevVal;

    void TurnOn()
    {
        currentlyActive = true;
        anim.SetBool(animBoolName, true);
        // Destroying here stops the polling, so the bool stays true and is never reset.
        switch (destroyWhenFired)
        {
            case Destroyables.Component:
                Destroy(this);
                break;
            case Destroyables.GameObject:
                Destroy(this.gameObject);
                break;
        }
    }

    void TurnOff()
    {
        currentlyActive = false;
        anim.SetBool(animBoolName, false);
    }

	// Use this for initialization
	void Start () 
	{
        // Seeds the state from the current value without touching the Animator. A value already
        // past the threshold at start sets no bool until it leaves and crosses again.
        if (doWhileAbove)
        {
            currentlyActive = watchedInterpolator.Value > threshold;
        }
        else
        {
            currentlyActive = watchedInterpolator.Value < threshold;
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
        float val = watchedInterpolator.Value;
        // Comparisons are strict: with threshold 0.9 and doWhileAbove, 0.95 passes but exactly 0.9
        // does not.
        bool valTest = doWhileAbove ? val > threshold : val < threshold;

        // turn bools on or off based on current state
        if (currentlyActive)
        {
            if (!valTest)
            {
                TurnOff();
            }
        }
        else
        {
            if (valTest)
            {
                TurnOn();
            }
        }



        prevVal = val;
	}
}

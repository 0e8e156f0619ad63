/*
 * Enables or disables one MonoBehaviour from an interpolator's value with on and off thresholds,
 * or on TriggerOn and TriggerOff. currentlyOn records the last state set and picks which threshold
 * Test checks. Start runs Test once and Update repeats it each frame. The component removes itself
 * once its target is gone.
 */
using UnityEngine;

public class EnableComponentOnInterpolator : LogicResponse {
    public bool currentlyOn = true;

    [SerializeField]
    private MonoBehaviour component;
    [SerializeField]
    private Interpolator interpolator;
    [SerializeField]
    private Destroyables destroyWhenFired;
    [SerializeField]
    private bool destroyWhenTurnedOff;
    [SerializeField]
    private float onThresh = 0.9f;
    [SerializeField]
    private float offThresh = 0.9f;
    [SerializeField]
    private bool doWhenAbove = true;

    public override void TriggerOn() {
        TurnOn();
    }

    public override void TriggerOff() {
        TurnOff();
    }

    /// <summary>
    /// With doWhenAbove and currentlyOn true, a value under offThresh turns the target off; from
    /// off, a value over onThresh turns it on. Clearing doWhenAbove swaps both comparisons.
    /// </summary>
    void Test() {
        if (currentlyOn) {
            if (doWhenAbove) {
                if (offThresh > interpolator.Value) {
                    TurnOff();
                }
            }
            else {
                if (offThresh < interpolator.Value) {
                    TurnOff();
                }
            }
        }
        else {
            if (doWhenAbove) {
                if (onThresh < interpolator.Value) {
                    TurnOn();
                }
            }
            else {
                if (onThresh > interpolator.Value) {
                    TurnOn();
                }
            }
        }
    }

    void TurnOn() {
        currentlyOn = true;
        component.enabled = true;
        CheckForDestroy();
    }

    void TurnOff() {
        currentlyOn = false;
        component.enabled = false;
        // Turning on always consults destroyWhenFired; turning off does so only when this flag is
        // set.
        if (destroyWhenTurnedOff) {
            CheckForDestroy();
        }

    }

    void CheckForDestroy() {
        switch (destroyWhenFired) {
            case Destroyables.Component:
                Destroy(this);
                break;
            case Destroyables.GameObject:
                Destroy(gameObject);
                break;
            case Destroyables.None:
                break;
        }
    }

    void Start() {
        Test();
    }

    void Update() {
        if (interpolator) {
            Test();
        }
        if (null == component) {
            Destroy(this);
        }
    }
}

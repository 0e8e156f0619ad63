/*
 * Enables or disables a set of colliders from an interpolator's value using on and off thresholds,
 * or directly via TriggerOn and TriggerOff. Start puts every collider in the off state before
 * Update begins polling.
 */
using UnityEngine;

public class EnableCollidersOnInterpolator : LogicResponse {
    public Collider[] colliders;
    public float onThresh = 0.9f;
    public float offThresh = 0.9f;
    public bool trueWhenAbove = true;
    public Interpolator interpolator;
    public bool destroyWhenFired;
    bool isOn = false;

    public override void TriggerOn() {
        TurnOn();
    }

    public override void TriggerOff() {
        TurnOff();
    }

    /// <summary>
    /// The current state chooses the threshold. With the defaults both are 0.9, so with
    /// trueWhenAbove the colliders turn on above 0.9 and off below it, and exactly 0.9 changes
    /// nothing.
    /// </summary>
    void DoInterpolatorUpdate() {
        if (isOn) {
            if (trueWhenAbove) {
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
            if (trueWhenAbove) {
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
        isOn = true;
        foreach (Collider c in colliders) {
            c.enabled = true;
        }
        if (destroyWhenFired) {
            Destroy(this);
            return;
        }
    }

    void TurnOff() {
        isOn = false;
        foreach (Collider c in colliders) {
            c.enabled = false;
        }
    }

    void Start() {
        TurnOff();
    }

    void Update() {
        if (interpolator) {
            DoInterpolatorUpdate();
        }
    }
}

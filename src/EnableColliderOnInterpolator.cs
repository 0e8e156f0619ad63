/*
 * Switches a collider on and off from an interpolator's value with separate on and off thresholds,
 * or directly through TriggerOn and TriggerOff. Start finds a collider on the same object if none
 * is set and begins in the off state. Update then polls the interpolator each frame while one is
 * assigned.
 */
using Gnog;
using UnityEngine;

public class EnableColliderOnInterpolator : LogicResponse {
    [SerializeField]
    private Collider mainCollider;
    [SerializeField]
    private float onThresh = 0.9f;
    [SerializeField]
    private float offThresh = 0.9f;
    [SerializeField]
    private bool trueWhenAbove = true;
    [SerializeField]
    private Interpolator interpolator;
    [SerializeField]
    private bool destroyWhenActivated;

    bool isOn = false;
    
    public override void TriggerOn() {
        TurnOn();
    }

    public override void TriggerOff() {
        TurnOff();
    }

    /// <summary>
    /// isOn picks which threshold applies, which gives hysteresis when the two differ. With
    /// trueWhenAbove, onThresh 0.9 and offThresh 0.5, the collider turns on above 0.9 and stays on
    /// until the value drops under 0.5.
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
        mainCollider.enabled = true;
        if (destroyWhenActivated) {
            Destroy(this);
            return;
        }
    }

    void TurnOff() {
        isOn = false;
        mainCollider.enabled = false;
    }

    void Start() {
        if (null == mainCollider) {
            mainCollider = GetComponent<Collider>();
            if (null == mainCollider) {
                Debug.LogError(gameObject.name + " has no collider! Destroying...");
                Destroy(this);
                return;
            }
        }

        TurnOff();
    }

    void Update() {
        if (interpolator) {
            DoInterpolatorUpdate();
        }
    }
}

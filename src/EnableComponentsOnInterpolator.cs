/*
 * Enables or disables several MonoBehaviours from an interpolator's value with on and off
 * thresholds, or on TriggerOn and TriggerOff. currentlyOn starts true, so the first Test in Start
 * compares against offThresh. Update repeats the test each frame while an interpolator is
 * assigned. Turning on can also destroy this component or its GameObject.
 */
using UnityEngine;

public class EnableComponentsOnInterpolator : LogicResponse {
    public MonoBehaviour[] components;
    public Interpolator interpolator;
    public bool currentlyOn = true;
    public float onThresh = 0.9f;
    public float offThresh = 0.9f;
    public bool doWhenAbove = true;
    [SerializeField]
    private Destroyables destroyType;

    public override void TriggerOn() {
        TurnOn();
    }

    public override void TriggerOff() {
        TurnOff();
    }

    void DoInterpolatorUpdate() {
        Test();
    }

    /// <summary>
    /// With doWhenAbove and the default 0.9 thresholds, a value of 0.5 while on turns the list off,
    /// and a later 0.95 turns it back on. A value of exactly 0.9 leaves the state as it is.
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
        foreach (MonoBehaviour m in components) {
            m.enabled = true;
        }
        switch (destroyType) {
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

    void TurnOff() {
        currentlyOn = false;
        foreach (MonoBehaviour m in components) {
            m.enabled = false;
        }
    }

    void Start() {
        Test();
    }

    void Update() {
        if (interpolator) {
            DoInterpolatorUpdate();
        }
    }
}

/*
 * Activates or deactivates a set of GameObjects from an interpolator's value with on and off
 * thresholds, or on TriggerOn and TriggerOff. Start runs the check once, and Update repeats it
 * each frame while an interpolator is assigned. Separate flags let activation, deactivation or
 * both end with destroyType removing this component, its GameObject or nothing.
 */
using UnityEngine;

public class EnableGameObjectsOnInterpolator : LogicResponse {
    [SerializeField]
    private GameObject[] gameObjects;
    [SerializeField]
    private Interpolator interpolator;
    public bool currentlyOn = false;
    public bool destroyAfterActivated = false;
    public bool destroyAfterDeactivated = false;
    [SerializeField]
    private float onThresh = 0.9f;
    [SerializeField]
    private float offThresh = 0.9f;
    [SerializeField]
    private bool enabledWhenAbove = true;
    /// <summary>
    /// This is used only when one of the destroyAfter flags fires.
    /// </summary>
    [SerializeField]
    private Destroyables destroyType = Destroyables.Component;

    public override void TriggerOn() {
        TurnOn();
    }

    public override void TriggerOff() {
        TurnOff();
    }

    /// <summary>
    /// currentlyOn picks the threshold to test. While on, enabledWhenAbove turns the objects off
    /// below offThresh; while off, it turns them on above onThresh. Equal values cause no change.
    /// </summary>
    void DoInterpolatorUpdate() {
        if (currentlyOn) {
            if (enabledWhenAbove) {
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
            if (enabledWhenAbove) {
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
        // Null entries are skipped, so destroyed objects in the list do not stop the loop.
        foreach (GameObject g in gameObjects) {
            if (g) {
                g.SetActive(true);
            }
        }
        if (destroyAfterActivated) {
            DestroyThing();
            return;
        }
    }

    void TurnOff() {
        currentlyOn = false;
        foreach (GameObject g in gameObjects) {
            if (g) {
                g.SetActive(false);
            }
        }
        if (destroyAfterDeactivated) {
            DestroyThing();
            return;
        }
    }

    void DestroyThing() {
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

    void Start() {
        DoInterpolatorUpdate();
    }

    void Update() {
        if (interpolator) {
            DoInterpolatorUpdate();
        }
    }
}

/*
 * Destroys a list of GameObjects, and optionally itself or its own GameObject, when triggered on
 * or when a watched interpolator passes onThresh. The check runs every frame from Update while an
 * interpolator is assigned, and TriggerOff is empty.
 */
using UnityEngine;

public class DestroyGameObjectsOnInterpolator : LogicResponse {
    [SerializeField]
    private GameObject[] gameObjects;
    [SerializeField]
    private Interpolator interpolator;
    [SerializeField]
    private Destroyables destroyWhenDone;
    [SerializeField]
    private float onThresh = 0.9f;
    [SerializeField]
    private float offThresh = 0.1f;
    [SerializeField]
    private bool enabledWhenAbove = true;

    public override void TriggerOn() {
        DestroyThings();
    }

    public override void TriggerOff() {
    }

    /// <summary>
    /// Both directions compare against onThresh. With enabledWhenAbove a Value over 0.9 fires;
    /// otherwise a Value under 0.9 fires. Equal values do not fire.
    /// </summary>
    void DoInterpolatorUpdate() {
        if (enabledWhenAbove) {
            if (onThresh < interpolator.Value) {
                DestroyThings();
            }
        }
        else {
            if (onThresh > interpolator.Value) {
                DestroyThings();
            }
        }
    }

    void DestroyThings() {
        foreach (GameObject g in gameObjects) {
            Destroy(g);
        }

        switch (destroyWhenDone) {
            case Destroyables.None:
                break;
            case Destroyables.Component:
                Destroy(this);
                break;
            case Destroyables.GameObject:
                Destroy(gameObject);
                break;
        }
    }

    void Update() {
        if (interpolator) {
            DoInterpolatorUpdate();
        }
    }
}

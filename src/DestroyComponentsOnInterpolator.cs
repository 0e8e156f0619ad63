/*
 * Destroys a set of components, and optionally itself or its GameObject, when triggered on or when
 * a watched interpolator crosses a threshold. Update polls the interpolator each frame while one
 * is assigned, and TriggerOff does nothing.
 */
using UnityEngine;

public class DestroyComponentsOnInterpolator : LogicResponse {
    [SerializeField]
    private Component[] components;
    [SerializeField]
    private Interpolator interpolator;
    [SerializeField]
    private Destroyables destroySelfWhenDone;
    [SerializeField]
    private float threshold = 0.5f;
    [SerializeField]
    private bool doWhenAbove = true;

    public override void TriggerOn() {
        KillEmAll();
    }

    public override void TriggerOff() {
    }

    /// <summary>
    /// With doWhenAbove, a Value of 0.6 against the default 0.5 fires; with it off, a value below
    /// 0.5 fires. A value equal to threshold never fires.
    /// </summary>
    void DoInterpolatorUpdate() {
        if (doWhenAbove) {
            if (threshold < interpolator.Value) {
                KillEmAll();
            }
        }
        else {
            if (threshold > interpolator.Value) {
                KillEmAll();
            }
        }
    }

    void KillEmAll() {
        foreach (Component c in components) {
            Destroy(c);
        }

        switch (destroySelfWhenDone) {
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

/*
 * Enables a list of MonoBehaviours while a watched head is in focus and shows the chosen side, and
 * disables them otherwise. isEnabled tracks the last state set, so the components are touched only
 * when the answer changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnableComponentsOnHead : MonoBehaviour {
    public GenericFacingControls watchedHead;
    public FacingDirection watchedSide;

    private bool isEnabled = false;

    public List<MonoBehaviour> components = new List<MonoBehaviour>();

    private bool IsOnCorrectSide() {
        if (watchedHead.IsInFocus) {
            switch (watchedSide) {
                case FacingDirection.Back:
                    return watchedHead.FacingBackground;
                case FacingDirection.Both:
                    return true;
                case FacingDirection.Front:
                    return watchedHead.FacingCamera;
                default:
                    return false;
            }
        }
        return false;
    }

    void SetComponents(bool v) {
        isEnabled = v;
        foreach (MonoBehaviour m in components) {
            m.enabled = v;
        }
    }

    void Update() {
        // isEnabled starts false, so the list is first switched when the head reaches the correct
        // side; until then the components keep whatever state they had.
        if (isEnabled) {
            if (!IsOnCorrectSide()) {
                SetComponents(false);
            }
        }
        else {
            if (IsOnCorrectSide()) {
                SetComponents(true);
            }
        }
    }
}

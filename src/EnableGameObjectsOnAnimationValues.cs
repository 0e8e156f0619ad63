/*
 * Activates a set of GameObjects while every watched SetAnimationEventValue holds its target
 * value, and deactivates them otherwise. A result interpolator moves toward 1 when the set turns
 * on and toward 0 when it turns off. Awake creates that interpolator when none is assigned, so
 * Start can use it. Start settles the initial state, and Update re-checks every frame, acting only
 * when the combined result differs from currentlyOn.
 */
using UnityEngine;

public class EnableGameObjectsOnAnimationValues : MonoBehaviour {
    [SerializeField]
    private GameObject[] gameObjects;
    [SerializeField]
    private AnimationEventThing[] animatorFrames;
    [SerializeField]
    private Interpolator resultInterpolator;
    [SerializeField]
    private bool destroyAfterActivated;
    [SerializeField]
    bool currentlyOn = false;
    bool hasSwitchedOn = false;

    public string onAudioTag = "and switch on";
    public string offAudioTag = "and switch off";

    [System.Serializable]
    public class AnimationEventThing {
        public SetAnimationEventValue watchedComponent;
        public int targetValue;
    }

    bool CheckAllAnimations() {
        // Values are compared with ==. An empty list yields true, so the objects turn on at Start.
        bool allHitFrames = true;
        foreach (AnimationEventThing aE in animatorFrames) {
            allHitFrames &= (aE.watchedComponent.value == aE.targetValue);
        }
        return allHitFrames;
    }

    void TurnOn() {
        currentlyOn = true;
        foreach (GameObject g in gameObjects) {
            if (g) {
                g.SetActive(true);
            }
        }
        resultInterpolator.GoTo(new SmoothingData(1, 1.0f, 0.0f), Smoothing.LowPass);

        if (destroyAfterActivated) {
            Destroy(this);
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
        resultInterpolator.GoTo(new SmoothingData(0, 1.0f, 0.0f), Smoothing.LowPass);
    }

    void Awake() {
        if (null == resultInterpolator) {
            resultInterpolator = gameObject.AddComponent<Interpolator>();
            resultInterpolator.description = "All animations fired";
        }
    }

    void Start() {
        // The value is reset to 0 before Start picks a side, so the output begins from off even
        // when all targets are already met.
        resultInterpolator.Value = 0;
        resultInterpolator.GoTo(new SmoothingData(0, 1.0f, 0.0f), Smoothing.LowPass);

        bool allHitFrames = CheckAllAnimations();

        if (allHitFrames) {
            TurnOn();
            return;
        }
        else {
            TurnOff();
            return;
        }
    }

    void Update() {
        bool allHitFrames = CheckAllAnimations();
        if (currentlyOn) {
            if (!allHitFrames) {
                TurnOff();
            }
        }
        else {
            if (allHitFrames) {
                TurnOn();
            }
        }
    }
}

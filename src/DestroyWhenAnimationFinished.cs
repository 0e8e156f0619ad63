/*
 * Waits for an animation clip to finish playing on an Animation component, then destroys itself,
 * its GameObject or nothing, as destroyType chooses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyWhenAnimationFinished : MonoBehaviour {
    [SerializeField]
    private Animation animComp = null;
    [SerializeField]
    private AnimationClip animClip = null;
    [SerializeField]
    private Destroyables destroyType;
    [SerializeField]
    private bool waitUntilAnimStarted = true;

    private void FinishThem() {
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

    IEnumerator Start() {
        // Without this wait, a clip that has not started yet counts as finished, and the destroy
        // happens on the first frame.
        if (waitUntilAnimStarted) {
            while (!animComp.IsPlaying(animClip.name)) {
                yield return null;
            }
        }
        while (animComp.IsPlaying(animClip.name)) {
            yield return null;
        }
        FinishThem();
    }
}

/*
 * Sets an audio source's volume from the fastest playback speed among a set of animation clips
 * that are currently playing.
 */
using UnityEngine;

public class DriveAudioVolumeWithSomeAnimations : MonoBehaviour {
    public Animation animComp;
    public AnimationClip[] clips;
    public AudioSource srcAudio;
    public float minVol;
    public float maxVol = 1;

    AnimationState[] states;

    void Start() {
        if (null == srcAudio) {
            Debug.LogError("Need audio source!");
            Destroy(this);
            return;
        }

        // The states are looked up once here by clip name and reused every frame.
        states = new AnimationState[clips.Length];
        for (int i = 0; i < states.Length; ++i) {
            states[i] = animComp[clips[i].name];
        }
    }

    void Update() {
        // With nothing playing, the volume falls to minVol; a speed of 1 gives maxVol.
        float maxSpeed = 0;
        for (int i = 0; i < states.Length; ++i) {
            if (animComp.IsPlaying(states[i].name)) {
                maxSpeed = Mathf.Max(states[i].speed, maxSpeed);
            }
        }
        srcAudio.volume = minVol + (maxSpeed * (maxVol - minVol));
    }
}

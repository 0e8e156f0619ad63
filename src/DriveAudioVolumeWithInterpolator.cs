/*
 * Sets an audio source's volume each frame by mapping an interpolator's value linearly onto minVol
 * to maxVol.
 */
using UnityEngine;

public class DriveAudioVolumeWithInterpolator : MonoBehaviour {
    public AudioSource srcAudio;
    public Interpolator interpolator;
    public float minVol;
    public float maxVol = 1;

    void Start() {
        if (null == srcAudio) {
            Debug.LogError("Need audio source!");
            Destroy(this);
            return;
        }
        if (null == interpolator) {
            Debug.LogError("Need interpolator!");
            Destroy(this);
            return;
        }
    }

    void Update() {
        // A Value of 0.5 with minVol 0 and maxVol 1 gives 0.5.
        srcAudio.volume = minVol + (interpolator.Value * (maxVol - minVol));
    }
}

/*
 * Destroys itself or its GameObject half a second after an audio clip's length has passed, counted
 * from Start without checking whether the sound is playing.
 */
using System.Collections;
using UnityEngine;

public class DestroyWhenAudioFinished : MonoBehaviour {
    [SerializeField]
    private AudioSource srcAudio = null;
    [SerializeField]
    private AudioClip clip = null;
    [SerializeField]
    private Destroyables destroyType = Destroyables.GameObject;

    void Awake() {
        // With neither field set, both come from the AudioSource on this object; a clip given
        // without a source still leads to the error below.
        if (null == srcAudio && null == clip) {
            srcAudio = GetComponent<AudioSource>();
            if (null != srcAudio) {
                clip = srcAudio.clip;
            }
        }
        if (null == srcAudio) {
            Debug.LogError("No audio source on " + name + "!");
            Destroy(this);
            return;
        }
        if (null == clip) {
            clip = srcAudio.clip;
        }
    }

    IEnumerator Start() {
        yield return new WaitForSeconds(clip.length + 0.5f);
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
}

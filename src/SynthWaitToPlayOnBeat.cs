/*
 * Once the watched interpolator passes interpThresh, waits for the next beat boundary in
 * beatSrcAudio and starts sfxAudio aligned to it, then removes this component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SynthWaitToPlayOnBeat : MonoBehaviour
{
    public Interpolator watchedInterpolator;
    public float interpThresh = 0.9f;
    public int musicBpm = 160;
    public AudioSource beatSrcAudio;
    public AudioSource sfxAudio;
    float samplesPerBeat;

    bool fired;
    int startBeat;

    IEnumerator WaitToFire()
    {
        int currentBeat = startBeat;
        while (startBeat == currentBeat) //so the 1st iteration will happen immediately
        {
            // Yielding before the first read lets the beat be checked again on the next frame.
            yield return null;
            currentBeat = (int)(beatSrcAudio.timeSamples / samplesPerBeat);
        }
        sfxAudio.Play();
        // The sound is offset by how far the music already is past the start of the new beat, so
        // it lines up with that beat.
        sfxAudio.timeSamples = (int)(beatSrcAudio.timeSamples - currentBeat * samplesPerBeat);
        Destroy(this);
    }

    // Use this for initialization
    void Start()
    {
        // This is the clip's total samples divided by its number of beats. For example, a 60 s
        // clip at 44100 Hz has 2,646,000 samples and 160 beats at 160 bpm, giving 16537.5 samples
        // per beat.
        samplesPerBeat = beatSrcAudio.clip.samples / (beatSrcAudio.clip.length * musicBpm / 60);
    }

    // Update is called once per frame
    void Update()
    {
        if (!fired)
        {
            if (interpThresh < watchedInterpolator.Value)
            {
                fired = true;
                startBeat = (int)(beatSrcAudio.timeSamples / samplesPerBeat);
                StartCoroutine(WaitToFire());
            }
        }
    }
}

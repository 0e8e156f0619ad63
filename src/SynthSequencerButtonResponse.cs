/*
 * Makes a pad emit one particle and play its audio when told to respond, but only while its
 * on-interpolator is above buttonThresh. Start takes the AudioSource from this object and uses a
 * local Interpolator when none is assigned.
 */
using UnityEngine;

public class SynthSequencerButtonResponse : MonoBehaviour
{
    public ParticleSystem synthParticles;
    public AudioSource padAudio;
    public Interpolator buttonOnInterpolator;
    public float buttonThresh = 0.1f;

    public void DoResponse()
    {
        if (buttonThresh < buttonOnInterpolator.Value)
        {
            synthParticles.Emit(1);
            padAudio.Play();
        }
    }
    // Use this for initialization
    void Start()
    {
        padAudio = GetComponent<AudioSource>();
        if (!buttonOnInterpolator)
        {
            buttonOnInterpolator = GetComponent<Interpolator>();
        }
    }
}

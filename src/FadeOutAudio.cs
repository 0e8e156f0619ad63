/*
 * Fades the AudioSource on this object from its current volume to silence over fadeTime seconds,
 * starting when the component is enabled, then stops the source and disables itself.
 */
using UnityEngine;

public class FadeOutAudio : MonoBehaviour
{
    public AudioSource srcAudio;
    public float fadeTime = 2.0f;

    private float startVolume;
    private float startTime;

    private void OnEnable()
    {
        if (null == srcAudio)
        {
            srcAudio = GetComponent<AudioSource>();
        }
        if (srcAudio)
        {
            startVolume = srcAudio.volume;
        }
        startTime = Time.time;
    }

    private void Update()
    {
        if (null == srcAudio)
        {
            enabled = false;
            return;
        }

        float along = (0 < fadeTime) ? Mathf.Clamp01((Time.time - startTime) / fadeTime) : 1.0f;
        srcAudio.volume = startVolume * (1.0f - along);
        if (1.0f <= along)
        {
            srcAudio.Stop();
            enabled = false;
        }
    }
}

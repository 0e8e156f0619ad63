/*
 * Serializable pairing of an audio clip with its playback volume, default 1.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundEffectBasic
{
    public AudioClip snd;
    public float vol = 1.0f;
}

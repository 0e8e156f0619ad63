// Stand-in for UnityEngine.AudioSource, AudioListener and AudioLowPassFilter. Nothing reaches a sound device:
// a source keeps its settings and a play position that runs with real (unscaled) time and pitch while it plays,
// so isPlaying ends at the clip's end unless it loops. One-shots are counted and the last one is kept.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        static readonly List<AudioSource> s_All = new List<AudioSource>();

        static AudioSource()
        {
            EngineLoop.Advance += Tick;
            EngineLoop.Resetting += () => s_All.Clear();
        }

        bool m_Playing;
        bool m_Paused;
        float m_Time;

        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public AudioMixerGroup outputAudioMixerGroup;

        AudioSource() { s_All.Add(this); }

        public bool isPlaying { get { return m_Playing && !m_Paused; } }

        /// <summary>Seconds into the clip.</summary>
        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        public int timeSamples
        {
            get { return clip != null ? (int)(m_Time * clip.frequency) : 0; }
            set { m_Time = clip != null && clip.frequency > 0 ? (float)value / clip.frequency : 0f; }
        }

        /// <summary>Stand-in: how many PlayOneShot calls this source had.</summary>
        public int oneShotCount { get; private set; }

        public void Play()
        {
            if (clip == null) return;
            if (m_Playing && !m_Paused) m_Time = 0f;
            m_Playing = true;
            m_Paused = false;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_Time = 0f;
        }

        public void Pause()
        {
            if (m_Playing) m_Paused = true;
        }

        public void UnPause() { m_Paused = false; }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            oneShotCount++;
        }

        void OnEnable()
        {
            if (playOnAwake && clip != null && !m_Playing) Play();
        }

        void Advance(float dt)
        {
            if (!m_Playing || m_Paused) return;
            float len = clip != null ? clip.length : 0f;
            m_Time += dt * pitch;
            if (m_Time >= len || m_Time < 0f)
            {
                if (loop && len > 0f) m_Time = ((m_Time % len) + len) % len;
                else Stop();
            }
        }

        static void Tick(float scaledDt)
        {
            s_All.RemoveAll(a => a.m_Destroyed);
            foreach (AudioSource a in s_All.ToArray())
                if (EngineLoop.IsLiveAndEnabled(a)) a.Advance(Time.unscaledDeltaTime);
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public sealed class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency = 5000f;
    }
}

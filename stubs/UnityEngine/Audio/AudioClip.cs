// Stand-in for UnityEngine.AudioClip: a sound asset with a length in samples and a frequency; no sample data.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        int m_Samples;
        int m_Frequency;

        AudioClip() { }

        public int samples { get { return m_Samples; } }
        public int frequency { get { return m_Frequency; } }

        /// <summary>Seconds: samples / frequency.</summary>
        public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_Samples = lengthSamples, m_Frequency = frequency };
        }
    }
}

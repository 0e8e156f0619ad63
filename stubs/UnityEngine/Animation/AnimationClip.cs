// Stand-in for UnityEngine.AnimationClip and WrapMode: a clip asset whose length comes from its curves
// (SetCurve; the last key's time). Nothing is animated on objects; SampleAnimation only records the call.
using System;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public class AnimationClip : Object
    {
        float m_Length;

        public float frameRate = 60f;
        public WrapMode wrapMode;

        public AnimationClip() { }

        /// <summary>The end of the clip: the latest key of any curve set on it.</summary>
        public float length { get { return m_Length; } }

        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            if (curve == null) return;
            foreach (Keyframe k in curve.keys) m_Length = Math.Max(m_Length, k.time);
        }

        /// <summary>Stand-in: the object and time of the last SampleAnimation call.</summary>
        public GameObject lastSampledObject { get; private set; }
        public float lastSampledTime { get; private set; }

        public void SampleAnimation(GameObject go, float time)
        {
            lastSampledObject = go;
            lastSampledTime = time;
        }
    }
}

// Stand-in for UnityEngine.AnimationClip, AnimationEvent and WrapMode: a clip asset whose length comes from its
// curves (SetCurve; the last key's time) and that holds its events in time order. Animation and Animator send an
// event's function to their GameObject when the playing clip passes its time. Nothing is animated on objects.
using System;
using System.Collections.Generic;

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

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;

        /// <summary>Calls the function on every component of the object that has it, with the parameter its type
        /// takes (float, int, string, AnimationEvent, else the object reference), as the engine does.</summary>
        internal void Send(GameObject go, AnimationClip clip)
        {
            if (!Messages.SendEvent(go, this))
                Debug.LogError("AnimationEvent '" + functionName + "' on animation '" + clip.name + "' has no receiver! Are you missing a component?");
        }
    }

    public class AnimationClip : Object
    {
        float m_Length;
        List<AnimationEvent> m_Events = new List<AnimationEvent>();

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

        /// <summary>Adds the event in time order.</summary>
        public void AddEvent(AnimationEvent evt)
        {
            int i = 0;
            while (i < m_Events.Count && m_Events[i].time <= evt.time) i++;
            m_Events.Insert(i, evt);
        }

        /// <summary>The events a play from one time (after it; at it when it is the start) up to another passes, in
        /// order; a looping clip's on every pass.</summary>
        internal IEnumerable<AnimationEvent> Passed(float from, float to, bool loop)
        {
            AnimationEvent[] evts = m_Events.ToArray();
            bool wraps = loop && m_Length > 0f;
            for (int k = wraps ? (int)(from / m_Length) : 0; k <= (wraps ? (int)(to / m_Length) : 0); k++)
                foreach (AnimationEvent e in evts)
                {
                    float t = e.time + k * m_Length;
                    if ((t > from || (t == 0f && from == 0f)) && t <= to) yield return e;
                }
        }

        /// <summary>Poses the object at that time of the clip; clips carry no sampled values here.</summary>
        public void SampleAnimation(GameObject go, float time)
        {
        }
    }
}

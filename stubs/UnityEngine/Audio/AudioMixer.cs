// Stand-in for UnityEngine.Audio: AudioMixer, AudioMixerGroup and AudioMixerSnapshot. A mixer keeps the exposed
// parameter values set on it, a tree of named groups under "Master" and its snapshots; TransitionTo makes a
// snapshot the mixer's current one. No sound is mixed. AddGroup/AddSnapshot build a mixer as the editor would.
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly List<AudioMixerGroup> m_Groups = new List<AudioMixerGroup>();
        readonly List<AudioMixerSnapshot> m_Snapshots = new List<AudioMixerSnapshot>();

        public AudioMixer()
        {
            m_Groups.Add(new AudioMixerGroup(this, "Master", "Master"));
        }

        /// <summary>Stand-in: adds a group under parent (under Master when null).</summary>
        public AudioMixerGroup AddGroup(string name, AudioMixerGroup parent = null)
        {
            string path = (parent != null ? parent.m_Path : "Master") + "/" + name;
            AudioMixerGroup g = new AudioMixerGroup(this, name, path);
            m_Groups.Add(g);
            return g;
        }

        /// <summary>Stand-in: adds a snapshot; the first one added is the current one.</summary>
        public AudioMixerSnapshot AddSnapshot(string name)
        {
            AudioMixerSnapshot s = new AudioMixerSnapshot(this, name);
            m_Snapshots.Add(s);
            if (currentSnapshot == null) currentSnapshot = s;
            return s;
        }

        /// <summary>Stand-in: the snapshot last transitioned to, and that transition's time in seconds.</summary>
        public AudioMixerSnapshot currentSnapshot { get; internal set; }
        public float lastTransitionTime { get; internal set; }

        public bool SetFloat(string name, float value)
        {
            m_Floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return m_Floats.TryGetValue(name, out value);
        }

        /// <summary>Groups whose path contains subPath ("/" or "" gives them all).</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            List<AudioMixerGroup> res = new List<AudioMixerGroup>();
            foreach (AudioMixerGroup g in m_Groups)
                if (string.IsNullOrEmpty(subPath) || subPath == "/" || g.m_Path.IndexOf(subPath, StringComparison.OrdinalIgnoreCase) >= 0)
                    res.Add(g);
            return res.ToArray();
        }
    }

    public class AudioMixerGroup : Object
    {
        internal readonly string m_Path;

        internal AudioMixerGroup(AudioMixer mixer, string name, string path)
        {
            audioMixer = mixer;
            this.name = name;
            m_Path = path;
        }

        public AudioMixer audioMixer { get; private set; }
    }

    public class AudioMixerSnapshot : Object
    {
        internal AudioMixerSnapshot(AudioMixer mixer, string name)
        {
            audioMixer = mixer;
            this.name = name;
        }

        public AudioMixer audioMixer { get; private set; }

        public void TransitionTo(float timeToReach)
        {
            audioMixer.currentSnapshot = this;
            audioMixer.lastTransitionTime = timeToReach;
        }
    }
}

// Stand-in for the legacy UnityEngine.Animation component and AnimationState: clips held by name, each with a
// state whose time advances with speed every frame while it is enabled. A Once clip stops (and rewinds) at its
// end; Loop, PingPong and ClampForever keep playing, their time running on past the length as in the engine.
// Blend fades a state's weight over time. A playing state sends its clip's events (AnimationClip) to the
// GameObject as its time passes them, on every pass of a looping clip. Nothing moves on the objects: clips carry
// no sampled values here.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationState
    {
        internal string m_Name;
        internal AnimationClip m_Clip;
        internal WrapMode m_WrapMode;
        internal float m_TargetWeight;
        internal float m_FadeRate;

        public bool enabled;
        public float time;
        public float speed = 1f;
        public float weight;

        AnimationState() { }

        internal AnimationState(AnimationClip clip, string name)
        {
            m_Clip = clip;
            m_Name = name;
        }

        public static implicit operator bool(AnimationState state) { return !ReferenceEquals(state, null); }

        public string name { get { return m_Name; } }
        public AnimationClip clip { get { return m_Clip; } }

        public float length { get { return m_Clip != null ? m_Clip.length : 0f; } }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        public float normalizedSpeed
        {
            get { return length > 0f ? speed / length : 0f; }
            set { speed = value * length; }
        }

        /// <summary>The state's own mode, else the clip's, else Once.</summary>
        public WrapMode wrapMode
        {
            get
            {
                if (m_WrapMode != WrapMode.Default) return m_WrapMode;
                if (m_Clip != null && m_Clip.wrapMode != WrapMode.Default) return m_Clip.wrapMode;
                return WrapMode.Once;
            }
            set { m_WrapMode = value; }
        }

        /// <summary>Moves the time on, sending the clip's events it passes to the object until a receiver moves or
        /// stops the play.</summary>
        internal void Advance(float dt, GameObject go)
        {
            if (m_FadeRate > 0f)
            {
                float step = m_FadeRate * dt;
                if (Mathf.Abs(m_TargetWeight - weight) <= step)
                {
                    weight = m_TargetWeight;
                    m_FadeRate = 0f;
                }
                else weight += weight < m_TargetWeight ? step : -step;
            }
            float from = time;
            time += speed * dt;
            float to = time;
            if (m_Clip != null)
                foreach (AnimationEvent e in m_Clip.Passed(from, to, wrapMode == WrapMode.Loop))
                {
                    e.Send(go, m_Clip);
                    if (time != to || !enabled) break;
                }
            if (wrapMode == WrapMode.Once && ((speed > 0f && time >= length) || (speed < 0f && time <= 0f)))
            {
                enabled = false;
                time = 0f;
            }
        }
    }

    public sealed class Animation : Behaviour
    {
        static readonly List<Animation> s_All = new List<Animation>();

        static Animation()
        {
            EngineLoop.Advance += Tick;
            EngineLoop.Resetting += () => s_All.Clear();
        }

        List<AnimationState> m_States = new List<AnimationState>();
        AnimationClip m_Clip;

        public bool playAutomatically = true;

        Animation() { s_All.Add(this); }

        /// <summary>The default clip; setting it also adds it as a state when it is not held yet.</summary>
        public AnimationClip clip
        {
            get { return m_Clip; }
            set
            {
                m_Clip = value;
                if (value != null && this[value.name] == null) AddClip(value, value.name);
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in m_States)
                    if (s.m_Name == name) return s;
                return null;
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in m_States)
                    if (s.enabled) return true;
                return false;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            m_States.RemoveAll(s => s.m_Name == newName);
            m_States.Add(new AnimationState(clip, newName));
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.enabled;
        }

        public bool Play()
        {
            return m_Clip != null && Play(m_Clip.name);
        }

        /// <summary>Plays the state at full weight and stops all others; a state already playing is not rewound.</summary>
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null) return false;
            foreach (AnimationState s in m_States)
                if (s != state) StopState(s);
            state.enabled = true;
            state.weight = 1f;
            state.m_FadeRate = 0f;
            return true;
        }

        public void Blend(string animation) { Blend(animation, 1f, 0.3f); }

        public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }

        /// <summary>Plays the state and fades its weight to targetWeight over fadeLength seconds; other states go on.</summary>
        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            AnimationState state = this[animation];
            if (state == null) return;
            state.enabled = true;
            state.m_TargetWeight = targetWeight;
            if (fadeLength <= 0f)
            {
                state.weight = targetWeight;
                state.m_FadeRate = 0f;
            }
            else state.m_FadeRate = Mathf.Abs(targetWeight - state.weight) / fadeLength;
        }

        public void Stop()
        {
            foreach (AnimationState s in m_States) StopState(s);
        }

        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s != null) StopState(s);
        }

        static void StopState(AnimationState s)
        {
            s.enabled = false;
            s.time = 0f;
            s.m_FadeRate = 0f;
        }

        void Start()
        {
            if (playAutomatically) Play();
        }

        static void Tick(float dt)
        {
            s_All.RemoveAll(a => a.m_Destroyed);
            foreach (Animation a in s_All.ToArray())
            {
                if (!EngineLoop.IsLiveAndEnabled(a)) continue;
                foreach (AnimationState s in a.m_States.ToArray())
                    if (s.enabled) s.Advance(dt, a.gameObject);
            }
        }
    }
}

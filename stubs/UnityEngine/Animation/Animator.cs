// Stand-in for UnityEngine.Animator, AnimatorStateInfo and RuntimeAnimatorController. The controller is a plain
// state list with transitions that a host or test fills (AddState/AddTransition are stand-in members, the real
// asset comes from the editor). The Animator keeps its parameters, its current state and the time spent in it;
// each frame it takes the first transition whose condition holds (a true bool or a set trigger, which is
// consumed; a false bool; or the end of the state when no parameter is named). A state may play a clip, whose
// events it sends to its GameObject.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal sealed class State
        {
            internal string name;
            internal float length;
            internal AnimationClip clip;
        }

        internal sealed class Transition
        {
            internal string from;
            internal string parameter;
            internal bool whenSet;
            internal string to;
        }

        internal readonly List<State> m_States = new List<State>();
        internal readonly List<Transition> m_Transitions = new List<Transition>();

        /// <summary>Stand-in: adds a state of the given length in seconds; the first one added is the default state.</summary>
        public void AddState(string name, float length = 1f)
        {
            m_States.Add(new State { name = name, length = length });
        }

        /// <summary>Stand-in: adds a state that plays the clip: it lasts the clip's length, and the clip's events go to
        /// the Animator's object as the state's time passes them (on every pass when the clip loops).</summary>
        public void AddState(string name, AnimationClip clip)
        {
            m_States.Add(new State { name = name, length = clip.length, clip = clip });
        }

        /// <summary>Stand-in: from the state (null: any state) to another when the bool or trigger parameter is set
        /// (when whenSet is false: when the bool is false, the engine's IfNot), or at the end of the state when
        /// parameter is null.</summary>
        public void AddTransition(string from, string parameter, string to, bool whenSet = true)
        {
            m_Transitions.Add(new Transition { from = from, parameter = parameter, to = to, whenSet = whenSet });
        }

        internal State Find(string name)
        {
            foreach (State s in m_States)
                if (s.name == name || "Base Layer." + s.name == name) return s;
            return null;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_NormalizedTime;
        internal float m_Length;

        public bool IsName(string name)
        {
            return m_Name != null && (name == m_Name || name == "Base Layer." + m_Name);
        }

        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public int fullPathHash { get { return m_Name != null ? Animator.StringToHash("Base Layer." + m_Name) : 0; } }
        public int shortNameHash { get { return m_Name != null ? Animator.StringToHash(m_Name) : 0; } }
    }

    public class Animator : Behaviour
    {
        sealed class Parameter
        {
            internal string name;
            internal float value;
            internal bool trigger;
        }

        static readonly List<Animator> s_All = new List<Animator>();

        static Animator()
        {
            EngineLoop.Advance += Tick;
            EngineLoop.Resetting += () => s_All.Clear();
        }

        RuntimeAnimatorController m_Controller;
        List<Parameter> m_Parameters = new List<Parameter>();
        string m_State;
        float m_StateTime;

        Animator() { s_All.Add(this); }

        /// <summary>Assigning a controller puts the Animator in its default (first) state.</summary>
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                m_Controller = value;
                m_State = value != null && value.m_States.Count > 0 ? value.m_States[0].name : null;
                m_StateTime = 0f;
            }
        }

        Parameter Param(string name)
        {
            foreach (Parameter p in m_Parameters)
                if (p.name == name) return p;
            Parameter np = new Parameter { name = name };
            m_Parameters.Add(np);
            return np;
        }

        public void SetBool(string name, bool value)
        {
            Parameter p = Param(name);
            p.value = value ? 1f : 0f;
            p.trigger = false;
        }

        public bool GetBool(string name) { return Param(name).value != 0f; }

        public void SetFloat(string name, float value) { Param(name).value = value; }

        public void SetTrigger(string name)
        {
            Parameter p = Param(name);
            p.value = 1f;
            p.trigger = true;
        }

        public void ResetTrigger(string name) { Param(name).value = 0f; }

        /// <summary>Goes straight to the state, from its start.</summary>
        public void Play(string stateName)
        {
            RuntimeAnimatorController.State s = m_Controller != null ? m_Controller.Find(stateName) : null;
            if (s == null)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found");
                return;
            }
            m_State = s.name;
            m_StateTime = 0f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            RuntimeAnimatorController.State s = m_State != null && m_Controller != null ? m_Controller.Find(m_State) : null;
            if (s == null) return new AnimatorStateInfo();
            return new AnimatorStateInfo
            {
                m_Name = s.name,
                m_Length = s.length,
                m_NormalizedTime = s.length > 0f ? m_StateTime / s.length : 1f
            };
        }

        /// <summary>CRC-32 of the name, as the engine hashes state and parameter names.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return unchecked((int)~crc);
        }

        void Advance(float dt)
        {
            if (m_Controller == null || m_State == null) return;
            float from = m_StateTime, to = m_StateTime += dt;
            RuntimeAnimatorController.State state = m_Controller.Find(m_State);
            if (state != null && state.clip != null)
                foreach (AnimationEvent e in state.clip.Passed(from, to, state.clip.wrapMode == WrapMode.Loop))
                {
                    e.Send(gameObject, state.clip);
                    if (m_State != state.name || m_StateTime != to) break;
                }
            foreach (RuntimeAnimatorController.Transition t in m_Controller.m_Transitions)
            {
                if (t.from != null && t.from != m_State) continue;
                if (t.from == null && t.to == m_State) continue;
                if (t.parameter == null)
                {
                    if (GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) continue;
                }
                else
                {
                    Parameter p = Param(t.parameter);
                    if ((p.value != 0f) != t.whenSet) continue;
                    if (p.trigger) p.value = 0f;
                }
                m_State = t.to;
                m_StateTime = 0f;
                return;
            }
        }

        static void Tick(float dt)
        {
            s_All.RemoveAll(a => a.m_Destroyed);
            foreach (Animator a in s_All.ToArray())
                if (EngineLoop.IsLiveAndEnabled(a)) a.Advance(dt);
        }
    }
}

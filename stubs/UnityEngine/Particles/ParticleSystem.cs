// Stand-in for UnityEngine.ParticleSystem and its modules. Nothing is drawn, but the particle count is kept:
// a playing system emits rateOverTime particles a second while emission is enabled, Emit adds particles at
// once, and each particle lives 5 seconds (the engine's default start lifetime). Stop halts emission and lets
// the particles live out. A system plays on awake, as by default in the engine. The module structs write
// through to their system, as the engine's do.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }

    public sealed class ParticleSystem : Component
    {
        const float Lifetime = 5f;

        static readonly List<ParticleSystem> s_All = new List<ParticleSystem>();

        static ParticleSystem()
        {
            EngineLoop.Advance += Tick;
            EngineLoop.Resetting += () => s_All.Clear();
        }

        List<float> m_Ages = new List<float>();
        float m_EmitDebt;
        bool m_Playing;
        bool m_EmissionEnabled = true;
        MinMaxCurve m_Rate = new MinMaxCurve(10f);
        bool m_VelocityEnabled;
        ParticleSystemSimulationSpace m_VelocitySpace;
        MinMaxCurve m_VelX, m_VelY, m_VelZ;
        bool m_RotationEnabled;
        bool m_RotationSeparateAxes;
        MinMaxCurve m_RotX, m_RotY, m_RotZ;

        ParticleSystem() { s_All.Add(this); }

        public bool isPlaying { get { return m_Playing; } }
        public int particleCount { get { return m_Ages.Count; } }

        public EmissionModule emission { get { return new EmissionModule(this); } }
        public VelocityOverLifetimeModule velocityOverLifetime { get { return new VelocityOverLifetimeModule(this); } }
        public RotationOverLifetimeModule rotationOverLifetime { get { return new RotationOverLifetimeModule(this); } }

        /// <summary>The legacy emission rate: the constant of rateOverTime.</summary>
        public float emissionRate
        {
            get { return m_Rate.constantMax; }
            set { m_Rate = new MinMaxCurve(value); }
        }

        /// <summary>
        /// Play and Stop act on this system alone, whereas Unity's Play() and Stop() also reach
        /// child systems by default.
        /// </summary>
        public void Play() { m_Playing = true; }

        public void Stop() { m_Playing = false; }

        public void Emit(int count)
        {
            // No cap applies to the count here, whereas Unity stops adding particles at
            // maxParticles, which is 1000 by default.
            for (int i = 0; i < count; i++) m_Ages.Add(0f);
        }

        /// <summary>Whether it has live particles or, playing, will emit more.</summary>
        public bool IsAlive(bool withChildren)
        {
            if (m_Ages.Count > 0 || (m_Playing && m_EmissionEnabled && m_Rate.constantMax > 0f)) return true;
            if (withChildren)
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
                    if (child != this && child.IsAlive(false)) return true;
            return false;
        }

        void Awake() { Play(); }

        static void Tick(float dt)
        {
            s_All.RemoveAll(p => p.m_Destroyed);
            foreach (ParticleSystem p in s_All.ToArray())
            {
                if (!EngineLoop.IsLiveAndEnabled(p)) continue;
                for (int i = p.m_Ages.Count - 1; i >= 0; i--)
                {
                    p.m_Ages[i] += dt;
                    if (p.m_Ages[i] >= Lifetime) p.m_Ages.RemoveAt(i);
                }
                if (!p.m_Playing || !p.m_EmissionEnabled) continue;
                // Only constantMax sets the rate here, so constantMin and curve modes have no
                // effect. In Unity, a two-constant rate picks a random value between constantMin
                // and constantMax.
                p.m_EmitDebt += Mathf.Max(0f, p.m_Rate.constantMax) * dt;
                int n = (int)p.m_EmitDebt;
                p.m_EmitDebt -= n;
                p.Emit(n);
            }
        }

        public struct MinMaxCurve
        {
            float m_Min;
            float m_Max;

            public MinMaxCurve(float constant) : this()
            {
                m_Max = constant;
            }

            /// <summary>Two curves and a multiplier; nothing reads the curves here.</summary>
            public MinMaxCurve(float multiplier, AnimationCurve min, AnimationCurve max) : this()
            {
            }

            public float constant
            {
                get { return m_Max; }
                set { m_Max = value; }
            }

            public float constantMin
            {
                get { return m_Min; }
                set { m_Min = value; }
            }

            public float constantMax
            {
                get { return m_Max; }
                set { m_Max = value; }
            }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system) { m_System = system; }

            public bool enabled
            {
                get { return m_System.m_EmissionEnabled; }
                set { m_System.m_EmissionEnabled = value; }
            }

            public MinMaxCurve rateOverTime
            {
                get { return m_System.m_Rate; }
                set { m_System.m_Rate = value; }
            }

            /// <summary>The legacy name of rateOverTime.</summary>
            public MinMaxCurve rate
            {
                get { return m_System.m_Rate; }
                set { m_System.m_Rate = value; }
            }
        }

        public struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem m_System;

            internal VelocityOverLifetimeModule(ParticleSystem system) { m_System = system; }

            public bool enabled
            {
                get { return m_System.m_VelocityEnabled; }
                set { m_System.m_VelocityEnabled = value; }
            }

            public ParticleSystemSimulationSpace space
            {
                get { return m_System.m_VelocitySpace; }
                set { m_System.m_VelocitySpace = value; }
            }

            public MinMaxCurve x { get { return m_System.m_VelX; } set { m_System.m_VelX = value; } }
            public MinMaxCurve y { get { return m_System.m_VelY; } set { m_System.m_VelY = value; } }
            public MinMaxCurve z { get { return m_System.m_VelZ; } set { m_System.m_VelZ = value; } }
        }

        public struct RotationOverLifetimeModule
        {
            readonly ParticleSystem m_System;

            internal RotationOverLifetimeModule(ParticleSystem system) { m_System = system; }

            public bool enabled
            {
                get { return m_System.m_RotationEnabled; }
                set { m_System.m_RotationEnabled = value; }
            }

            public bool separateAxes
            {
                get { return m_System.m_RotationSeparateAxes; }
                set { m_System.m_RotationSeparateAxes = value; }
            }

            public MinMaxCurve x { get { return m_System.m_RotX; } set { m_System.m_RotX = value; } }
            public MinMaxCurve y { get { return m_System.m_RotY; } set { m_System.m_RotY = value; } }
            public MinMaxCurve z { get { return m_System.m_RotZ; } set { m_System.m_RotZ = value; } }
        }
    }
}

// Stand-in for UnityEngine.ParticleSystem: play state timed on scaled Time.time, live particles that age and expire (computed on access), main/emission/colorOverLifetime modules.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode
    {
        Constant = 0,
        Curve = 1,
        TwoCurves = 2,
        TwoConstants = 3
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
            public Vector3 velocity;
            public float remainingLifetime;
        }

        [System.Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constantMin;
            public float constantMax;
            public AnimationCurve curve;
            public float curveMultiplier;

            public MinMaxCurve(float constant)
            {
                mode = ParticleSystemCurveMode.Constant;
                constantMin = 0f;
                constantMax = constant;
                curve = null;
                curveMultiplier = 1f;
            }

            /// <summary>
            /// Only one curve is kept, and two constants give their midpoint. Unity's MinMaxCurve
            /// has separate curveMin and curveMax, and its Evaluate also takes a lerp factor
            /// between minimum and maximum.
            /// </summary>
            public float Evaluate(float time)
            {
                switch (mode)
                {
                    case ParticleSystemCurveMode.Curve:
                    case ParticleSystemCurveMode.TwoCurves:
                        return curve != null ? curve.Evaluate(time) * curveMultiplier : 0f;
                    case ParticleSystemCurveMode.TwoConstants:
                        return (constantMin + constantMax) * 0.5f;
                    default:
                        return constantMax;
                }
            }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        [System.Serializable]
        public struct MinMaxGradient
        {
            /// <summary>
            /// The gradient is dropped, while Unity's MinMaxGradient keeps it in its gradient
            /// property.
            /// </summary>
            public MinMaxGradient(Gradient gradient)
            {
            }

            public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
        }

        [System.Serializable]
        public struct Burst
        {
            public float time;
            public short maxCount;

            public Burst(float time, short count) : this(time, count, count) { }

            /// <summary>
            /// minCount is dropped, so both constructors store only the maximum. Unity's Burst
            /// keeps minCount, cycleCount and repeatInterval.
            /// </summary>
            public Burst(float time, short minCount, short maxCount)
            {
                this.time = time;
                this.maxCount = maxCount;
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public MinMaxCurve startSpeed { get { return m_System.m_StartSpeed; } set { m_System.m_StartSpeed = value; } }
        }

        public struct ColorOverLifetimeModule
        {
            private readonly ParticleSystem m_System;
            internal ColorOverLifetimeModule(ParticleSystem system) { m_System = system; }
            public MinMaxGradient color { get { return m_System.m_ColorOverLifetime; } set { m_System.m_ColorOverLifetime = value; } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem system) { m_System = system; }

            public Burst GetBurst(int index) { return m_System.m_Bursts[index]; }
            public void SetBursts(Burst[] bursts) { SetBursts(bursts, bursts.Length); }

            public void SetBursts(Burst[] bursts, int size)
            {
                m_System.m_Bursts.Clear();
                for (int i = 0; i < size; i++) m_System.m_Bursts.Add(bursts[i]);
            }
        }

        private struct Live
        {
            public Particle particle;
            public float setTime;
        }

        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Loop = true;
        [SerializeField] private MinMaxCurve m_StartSpeed = 5f;
        [SerializeField] private MinMaxCurve m_StartLifetime = 1f;
        [SerializeField] private MinMaxGradient m_ColorOverLifetime = new Gradient();
        [SerializeField] private bool m_EmissionEnabled = true;
        [SerializeField] private List<Burst> m_Bursts = new List<Burst>();

        private List<Live> m_Particles = new List<Live>();
        private bool m_Playing;
        private bool m_Paused;
        private float m_PlayStart;
        private float m_PausedTime;

        // Host-visible: how many times Play() started this system.
        public int playCount;

        public MainModule main => new MainModule(this);
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);
        public EmissionModule emission => new EmissionModule(this);

        private static float Now => Time.time;

        public bool isPlaying => m_Playing && !m_Paused && (m_Loop || Now - m_PlayStart < m_Duration);

        public float time
        {
            get
            {
                if (m_Paused) return m_PausedTime;
                if (!m_Playing) return 0f;
                float t = Now - m_PlayStart;
                return m_Loop && m_Duration > 0f ? t % m_Duration : Mathf.Min(t, m_Duration);
            }
            set
            {
                if (m_Paused) m_PausedTime = value;
                else m_PlayStart = Now - value;
            }
        }

        public int particleCount
        {
            get
            {
                Prune();
                return m_Particles.Count;
            }
        }

        private List<ParticleSystem> Targets(bool withChildren)
        {
            List<ParticleSystem> list = new List<ParticleSystem>();
            if (withChildren)
            {
                list.AddRange(GetComponentsInChildren<ParticleSystem>(true));
                if (!list.Contains(this)) list.Insert(0, this);
            }
            else
            {
                list.Add(this);
            }
            return list;
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Targets(withChildren)) ps.PlaySelf();
        }

        private void PlaySelf()
        {
            if (m_Paused)
            {
                m_Paused = false;
                m_PlayStart = Now - m_PausedTime;
                return;
            }
            if (isPlaying) return;
            playCount++;
            m_Playing = true;
            m_PlayStart = Now;
            if (m_EmissionEnabled)
            {
                foreach (Burst b in m_Bursts)
                {
                    // Only bursts at time 0 or earlier fire, once per start, and there is no
                    // rate-over-time emission. Unity fires each burst at its own time within each
                    // loop of the system.
                    if (b.time <= 0f) Emit(b.maxCount);
                }
            }
        }

        /// <summary>
        /// Unity's parameterless Stop uses ParticleSystemStopBehavior.StopEmitting, which lets live
        /// particles finish. This one clears them.
        /// </summary>
        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear); }

        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmittingAndClear); }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                ps.m_Playing = false;
                ps.m_Paused = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) ps.m_Particles.Clear();
            }
        }

        public void Emit(int count)
        {
            Prune();
            float lifetime = m_StartLifetime.Evaluate(0f);
            // Every particle starts at the transform's position and moves along its forward axis
            // at one speed. Unity spreads the start position and direction through the shape
            // module.
            Vector3 velocity = transform.forward * m_StartSpeed.Evaluate(0f);
            for (int i = 0; i < count; i++)
            {
                Particle p = new Particle
                {
                    position = transform.position,
                    velocity = velocity,
                    remainingLifetime = lifetime
                };
                m_Particles.Add(new Live { particle = p, setTime = Now });
            }
        }

        private Particle Current(Live live)
        {
            float elapsed = Now - live.setTime;
            Particle p = live.particle;
            p.position += p.velocity * elapsed;
            p.remainingLifetime -= elapsed;
            return p;
        }

        private void Prune()
        {
            m_Particles.RemoveAll(l => l.particle.remainingLifetime - (Now - l.setTime) <= 0f);
        }

        public int GetParticles(Particle[] particles)
        {
            Prune();
            int n = System.Math.Min(particles.Length, m_Particles.Count);
            for (int i = 0; i < n; i++) particles[i] = Current(m_Particles[i]);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            m_Particles.Clear();
            float now = Now;
            for (int i = 0; i < size && i < particles.Length; i++)
            {
                if (particles[i].remainingLifetime > 0f) m_Particles.Add(new Live { particle = particles[i], setTime = now });
            }
        }
    }
}

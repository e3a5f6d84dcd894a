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

    public enum ParticleSystemGradientMode
    {
        Color = 0,
        Gradient = 1,
        TwoColors = 2,
        TwoGradients = 3,
        RandomColor = 4
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
            public Vector3 velocity;
            public float remainingLifetime;
            public float startLifetime;
            public float startSize;
            public Color32 startColor;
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

            public MinMaxCurve(float min, float max)
            {
                mode = ParticleSystemCurveMode.TwoConstants;
                constantMin = min;
                constantMax = max;
                curve = null;
                curveMultiplier = 1f;
            }

            public float constant
            {
                get { return constantMax; }
                set { constantMax = value; }
            }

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
            public ParticleSystemGradientMode mode;
            public Color color;
            public Gradient gradient;

            public MinMaxGradient(Color color)
            {
                mode = ParticleSystemGradientMode.Color;
                this.color = color;
                gradient = null;
            }

            public MinMaxGradient(Gradient gradient)
            {
                mode = ParticleSystemGradientMode.Gradient;
                color = Color.white;
                this.gradient = gradient;
            }

            public Color Evaluate(float time)
            {
                return mode == ParticleSystemGradientMode.Gradient && gradient != null ? gradient.Evaluate(time) : color;
            }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
            public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
        }

        [System.Serializable]
        public struct Burst
        {
            public float time;
            public short minCount;
            public short maxCount;
            public int cycleCount;
            public float repetitionInterval;

            public Burst(float time, short count) : this(time, count, count) { }

            public Burst(float time, short minCount, short maxCount)
            {
                this.time = time;
                this.minCount = minCount;
                this.maxCount = maxCount;
                cycleCount = 1;
                repetitionInterval = 0.01f;
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }

            public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = value; } }
            public bool loop { get { return m_System.m_Loop; } set { m_System.m_Loop = value; } }
            public bool playOnAwake { get { return m_System.m_PlayOnAwake; } set { m_System.m_PlayOnAwake = value; } }
            public MinMaxCurve startSpeed { get { return m_System.m_StartSpeed; } set { m_System.m_StartSpeed = value; } }
            public MinMaxCurve startLifetime { get { return m_System.m_StartLifetime; } set { m_System.m_StartLifetime = value; } }
            public MinMaxCurve startSize { get { return m_System.m_StartSize; } set { m_System.m_StartSize = value; } }
            public MinMaxGradient startColor { get { return m_System.m_StartColor; } set { m_System.m_StartColor = value; } }
            public float simulationSpeed { get { return m_System.m_SimulationSpeed; } set { m_System.m_SimulationSpeed = value; } }
        }

        public struct ColorOverLifetimeModule
        {
            private readonly ParticleSystem m_System;
            internal ColorOverLifetimeModule(ParticleSystem system) { m_System = system; }

            public bool enabled { get { return m_System.m_ColorOverLifetimeEnabled; } set { m_System.m_ColorOverLifetimeEnabled = value; } }
            public MinMaxGradient color { get { return m_System.m_ColorOverLifetime; } set { m_System.m_ColorOverLifetime = value; } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem system) { m_System = system; }

            public bool enabled { get { return m_System.m_EmissionEnabled; } set { m_System.m_EmissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return m_System.m_RateOverTime; } set { m_System.m_RateOverTime = value; } }
            public int burstCount => m_System.m_Bursts.Count;

            public Burst GetBurst(int index) { return m_System.m_Bursts[index]; }
            public void SetBurst(int index, Burst burst) { m_System.m_Bursts[index] = burst; }
            public void SetBursts(Burst[] bursts) { SetBursts(bursts, bursts.Length); }

            public void SetBursts(Burst[] bursts, int size)
            {
                m_System.m_Bursts.Clear();
                for (int i = 0; i < size; i++) m_System.m_Bursts.Add(bursts[i]);
            }

            public int GetBursts(Burst[] bursts)
            {
                int n = System.Math.Min(bursts.Length, m_System.m_Bursts.Count);
                for (int i = 0; i < n; i++) bursts[i] = m_System.m_Bursts[i];
                return n;
            }
        }

        private struct Live
        {
            public Particle particle;
            public float setTime;
        }

        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Loop = true;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private MinMaxCurve m_StartSpeed = 5f;
        [SerializeField] private MinMaxCurve m_StartLifetime = 1f;
        [SerializeField] private MinMaxCurve m_StartSize = 1f;
        [SerializeField] private MinMaxGradient m_StartColor = Color.white;
        [SerializeField] private float m_SimulationSpeed = 1f;
        [SerializeField] private bool m_ColorOverLifetimeEnabled;
        [SerializeField] private MinMaxGradient m_ColorOverLifetime = new Gradient();
        [SerializeField] private bool m_EmissionEnabled = true;
        [SerializeField] private MinMaxCurve m_RateOverTime = 10f;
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
        public bool isPaused => m_Paused;
        public bool isStopped => !isPlaying && !m_Paused && particleCount == 0;
        public bool isEmitting => isPlaying;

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

        public void Play() { Play(true); }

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
                    if (b.time <= 0f) Emit(b.maxCount);
                }
            }
        }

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

        public void Pause() { Pause(true); }

        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                if (!ps.isPlaying) continue;
                ps.m_PausedTime = ps.time;
                ps.m_Paused = true;
            }
        }

        public void Clear() { Clear(true); }

        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem ps in Targets(withChildren)) ps.m_Particles.Clear();
        }

        public void Emit(int count)
        {
            Prune();
            float lifetime = m_StartLifetime.Evaluate(0f);
            Vector3 velocity = transform.forward * m_StartSpeed.Evaluate(0f);
            Color32 color = m_StartColor.Evaluate(0f);
            for (int i = 0; i < count; i++)
            {
                Particle p = new Particle
                {
                    position = transform.position,
                    velocity = velocity,
                    remainingLifetime = lifetime,
                    startLifetime = lifetime,
                    startSize = m_StartSize.Evaluate(0f),
                    startColor = color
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

        public void SetParticles(Particle[] particles) { SetParticles(particles, particles.Length); }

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

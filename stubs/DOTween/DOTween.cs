// Stand-in for DOTween (Demigiant): tweens of float, int and Vector3 values, punch and shake, advanced each frame
// in scaled time by a hidden runner on the engine stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    /// <summary>
    /// Only Restart and Yoyo exist here; DOTween's LoopType also has Incremental.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    /// <summary>
    /// A subset of DOTween's Ease: the Quart, Quint, Expo, Circ, Bounce and Flash eases are
    /// missing, so from InElastic on the numeric values differ from DOTween's.
    /// </summary>
    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InElastic,
        OutElastic,
        InOutElastic,
        InBack,
        OutBack,
        InOutBack
    }

    public abstract class Tween
    {
        internal float duration;
        internal float delayLeft;
        internal float elapsed;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true;
        internal bool playing = true;
        internal bool started;
        internal TweenCallback onComplete;
        internal UnityEngine.Object target;

        internal abstract void Startup();
        internal abstract void Apply(float t);

        internal void Advance(float dt)
        {
            if (delayLeft > 0f)
            {
                delayLeft -= dt;
                if (delayLeft > 0f) return;
                dt = -delayLeft;
                delayLeft = 0f;
            }
            elapsed += dt;
            Render();
        }

        internal void Render()
        {
            if (!active) return;
            if (!ReferenceEquals(target, null) && target == null)
            {
                active = false;
                return;
            }
            bool finished = false;
            int loopIndex;
            float frac;
            if (loops >= 0 && (duration <= 0f || elapsed >= duration * loops))
            {
                finished = true;
                loopIndex = loops - 1;
                frac = 1f;
            }
            else if (duration <= 0f)
            {
                loopIndex = 0;
                frac = 1f;
            }
            else
            {
                if (loops < 0 && elapsed >= 2f * duration) elapsed %= 2f * duration;
                loopIndex = (int)(elapsed / duration);
                frac = (elapsed - loopIndex * duration) / duration;
            }
            if (loopType == LoopType.Yoyo && loopIndex % 2 == 1) frac = 1f - frac;
            try
            {
                if (!started)
                {
                    started = true;
                    Startup();
                }
                Apply(Easing.Evaluate(ease, frac));
            }
            catch (Exception e)
            {
                active = false;
                playing = false;
                Debug.LogException(e);
                return;
            }
            if (finished)
            {
                active = false;
                playing = false;
                if (onComplete != null)
                {
                    try { onComplete(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }

        internal void CompleteNow()
        {
            if (!active || loops < 0) return;
            delayLeft = 0f;
            elapsed = duration * loops;
            Render();
        }

        internal virtual void ChangeEnd(object newEndValue) { }
    }

    public abstract class Tweener : Tween
    {
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        internal T start;
        internal T end;

        public ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override void Startup() { start = getter(); }
        internal override void Apply(float t) { setter(lerp(start, end, t)); }

        internal override void ChangeEnd(object newEndValue)
        {
            end = newEndValue is T v ? v : (T)Convert.ChangeType(newEndValue, typeof(T));
        }
    }

    // Punch and shake: a path of waypoint offsets around the start value, ending back at it.
    internal sealed class PathTweener : Tweener
    {
        readonly DOGetter<Vector3> getter;
        readonly DOSetter<Vector3> setter;
        readonly Func<Vector3[]> makePath;
        Vector3 start;
        Vector3[] path;

        public PathTweener(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, Func<Vector3[]> makePath)
        {
            this.getter = getter;
            this.setter = setter;
            this.duration = duration;
            this.makePath = makePath;
            ease = Ease.Linear;
        }

        internal override void Startup()
        {
            start = getter();
            path = makePath();
        }

        internal override void Apply(float t)
        {
            int n = path.Length - 1;
            float seg = Mathf.Clamp01(t) * n;
            int i = Math.Min((int)seg, n - 1);
            float local = seg - i;
            float s = 0.5f - 0.5f * (float)Math.Cos(Math.PI * local);
            setter(start + path[i] + (path[i + 1] - path[i]) * s);
        }

        internal static Vector3[] Punch(Vector3 punch, float duration, int vibrato, float elasticity)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            var path = new Vector3[n + 1];
            for (int i = 1; i < n; i++)
            {
                float decay = (n - i + 1) / (float)n;
                path[i] = punch * (decay * (i % 2 == 1 ? 1f : -Mathf.Clamp01(elasticity)));
            }
            return path;
        }

        internal static Vector3[] Shake(float duration, float strength, int vibrato, float randomness, bool ignoreZAxis, bool fadeOut)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            var path = new Vector3[n + 1];
            Vector3 dir = RandomDirection(ignoreZAxis);
            float jitter = Mathf.Clamp(randomness, 0f, 180f) / 90f;
            for (int i = 1; i < n; i++)
            {
                float amp = strength * (fadeOut ? (n - i) / (float)n : 1f);
                path[i] = dir * amp;
                dir = (-dir + RandomDirection(ignoreZAxis) * jitter).normalized;
                if (dir.sqrMagnitude < 0.5f) dir = RandomDirection(ignoreZAxis);
            }
            return path;
        }

        static Vector3 RandomDirection(bool flat)
        {
            var v = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), flat ? 0f : UnityEngine.Random.Range(-1f, 1f));
            return v.sqrMagnitude < 1e-4f ? Vector3.right : v.normalized;
        }
    }

    internal static class Easing
    {
        internal static float Evaluate(Ease ease, float t)
        {
            const float pi = (float)Math.PI;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * pi / 2f);
                case Ease.OutSine: return (float)Math.Sin(t * pi / 2f);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(pi * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
                case Ease.InElastic: return 1f - OutElastic(1f - t);
                case Ease.OutElastic: return OutElastic(t);
                case Ease.InOutElastic: return t < 0.5f ? 0.5f * (1f - OutElastic(1f - 2f * t)) : 0.5f + 0.5f * OutElastic(2f * t - 1f);
                case Ease.InBack: return t * t * (2.70158f * t - 1.70158f);
                case Ease.OutBack: return 1f - Evaluate(Ease.InBack, 1f - t);
                case Ease.InOutBack: return t < 0.5f ? 0.5f * Evaluate(Ease.InBack, 2f * t) : 0.5f + 0.5f * Evaluate(Ease.OutBack, 2f * t - 1f);
                default: return 1f - (1f - t) * (1f - t); // OutQuad, DOTween's default
            }
        }

        static float OutElastic(float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            const float period = 0.3f;
            return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - period / 4f) * (2 * Math.PI) / period) + 1);
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new ValueTweener<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Add(new ValueTweener<int>(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * (double)t)));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new ValueTweener<Vector3>(getter, setter, endValue, duration, Vector3.LerpUnclamped));
        }

        public static Tweener Shake(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, float strength = 3f,
            int vibrato = 10, float randomness = 90f, bool ignoreZAxis = true, bool fadeOut = true)
        {
            return Add(new PathTweener(getter, setter, duration,
                () => PathTweener.Shake(duration, strength, vibrato, randomness, ignoreZAxis, fadeOut)));
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            TweenRunner.Instance.tweens.Add(tween);
            return tween;
        }
    }

    internal class TweenRunner : MonoBehaviour
    {
        static TweenRunner instance;
        internal readonly List<Tween> tweens = new List<Tween>();

        internal static TweenRunner Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("[DOTween]");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<TweenRunner>();
                }
                return instance;
            }
        }

        void Update()
        {
            float dt = Time.deltaTime;
            foreach (var t in tweens.ToArray())
            {
                if (t.active && t.playing) t.Advance(dt);
            }
            tweens.RemoveAll(t => !t.active);
        }

        void OnDestroy()
        {
            if (!ReferenceEquals(instance, this)) return;
            instance = null;
            foreach (var t in tweens) t.active = false;
            tweens.Clear();
        }
    }
}

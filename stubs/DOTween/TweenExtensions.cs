// Stand-in for DOTween (Demigiant): tween settings and control (null-safe extension methods) and the Transform
// shortcuts DOMove, DOMoveZ, DOScale, DOPunchScale.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t != null)
            {
                t.loops = loops == 0 ? 1 : loops;
                t.loopType = loopType;
            }
            return t;
        }

        public static Tweener ChangeEndValue(this Tweener t, object newEndValue, float newDuration = -1f, bool snapStartValue = false)
        {
            if (t == null || !t.active) return t;
            t.ChangeEnd(newEndValue);
            if (newDuration > 0f) t.duration = newDuration;
            if (snapStartValue) t.Startup();
            t.started = true;
            t.elapsed = 0f;
            t.delayLeft = 0f;
            t.Render();
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null) return;
            if (complete) t.CompleteNow();
            t.active = false;
            t.playing = false;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active) t.playing = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active) t.playing = true;
            return t;
        }

        public static void Complete(this Tween t)
        {
            if (t != null) t.CompleteNow();
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.playing;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored here, whereas in DOTween true makes the tweened values snap to
        /// integers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Targeted(DOTween.To(() => target.position, v => target.position = v, endValue, duration), target);
        }

        /// <summary>
        /// snapping is ignored here, as in DOMove.
        /// </summary>
        public static Tweener DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Targeted(DOTween.To(() => target.position.z, z =>
            {
                var p = target.position;
                p.z = z;
                target.position = p;
            }, endValue, duration), target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Targeted(DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration), target);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            var t = new PathTweener(() => target.localScale, v => target.localScale = v, duration,
                () => PathTweener.Punch(punch, duration, vibrato, elasticity));
            return Targeted(DOTween.Add(t), target);
        }

        static Tweener Targeted(Tweener t, Object target)
        {
            t.target = target;
            return t;
        }
    }
}

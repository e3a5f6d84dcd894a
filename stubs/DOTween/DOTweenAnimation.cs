// Stand-in for DOTween Pro's DOTweenAnimation component: an inspector-made tween of `duration` after `delay`
// that raises onComplete; DORewind / DOPlay. It animates no property.
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public float delay;
        public float duration = 1f;
        public UnityEvent onComplete = new UnityEvent();

        Tweener tween;
        float progress;

        public void DORewind()
        {
            tween.Kill();
            tween = null;
            progress = 0f;
        }

        public void DOPlay()
        {
            if (tween != null)
            {
                tween.Play();
                return;
            }
            progress = 0f;
            tween = DOTween.To(() => progress, p => progress = p, 1f, duration).SetEase(Ease.Linear);
            tween.delayLeft = delay;
            tween.target = this;
            tween.OnComplete(() => onComplete.Invoke());
        }
    }
}

// Stand-in for DOTween (not rebuilt): float tweens run as coroutines of the stand-in frame loop.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum LoopType
    {
        Yoyo
    }

    public class Tween
    {
        private int mLoops = 1;
        private Action mOnComplete;

        internal Tween(Action<float> setter, float from, float to, float duration)
        {
            Engine.Run(null, Play(setter, from, to, duration));
        }

        // -1 loops forever. Yoyo, the only loop type, plays every second loop backwards.
        public Tween SetLoops(int loops, LoopType loopType)
        {
            mLoops = loops;
            return this;
        }

        public Tween OnComplete(Action action)
        {
            mOnComplete = action;
            return this;
        }

        private IEnumerator Play(Action<float> setter, float from, float to, float duration)
        {
            for (int loop = 0; mLoops < 0 || loop < mLoops; loop++)
            {
                for (float t = 0; t < duration; t += Time.deltaTime)
                {
                    setter(loop % 2 == 0 ? Mathf.Lerp(from, to, t / duration) : Mathf.Lerp(to, from, t / duration));
                    yield return null;
                }
                setter(loop % 2 == 0 ? to : from);
            }
            mOnComplete?.Invoke();
        }
    }

    public static class DOTween
    {
        public static Tween To(Action<float> setter, float startValue, float endValue, float duration)
        {
            return new Tween(setter, startValue, endValue, duration);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOFade(this Image target, float endValue, float duration)
        {
            return DOTween.To(a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), target.color.a, endValue, duration);
        }
    }
}

// Stand-in for the DOTween package (DG.Tweening): the tweens the game's scripts start, moved frame by frame
// over their duration in engine time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InSine }
    public delegate void TweenCallback();

    public class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal Func<Action<float>> begin;
        internal Action<float> apply;
        internal TweenCallback onComplete;
        internal Ease ease;

        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }
        /// <summary>
        /// A tween whose ease is never set runs linearly here, where DOTween eases by OutQuad
        /// unless told otherwise.
        /// </summary>
        public Tween SetEase(Ease e) { ease = e; return this; }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        /// <summary>begin takes the start value on the first step and gives what applies each share of the way.</summary>
        internal static Tween Start(object target, float duration, Func<Action<float>> begin)
        {
            var t = new Tween { target = target, duration = duration, begin = begin };
            tweens.Add(t);
            return t;
        }

        internal static void Step(float dt)
        {
            foreach (var t in tweens.ToList())
            {
                if (t.target is UnityEngine.Object o && !o) { tweens.Remove(t); continue; }
                t.apply ??= t.begin();
                t.elapsed += dt;
                float k = t.duration <= 0 ? 1 : Math.Min(1, t.elapsed / t.duration);
                t.apply(t.ease == Ease.InSine ? 1 - MathF.Cos(k * Mathf.PI / 2) : k);
                if (k < 1) continue;
                tweens.Remove(t);
                t.onComplete?.Invoke();
            }
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored here and in DOJump, where DOTween rounds the tweened values to whole
        /// numbers.
        /// </summary>
        public static Tween DOMove(this Transform t, Vector3 end, float duration, bool snapping = false)
        {
            return DOTween.Start(t, duration, () => { var s = t.position; return k => t.position = Vector3.Lerp(s, end, k); });
        }
        public static Tween DOScale(this Transform t, Vector3 end, float duration)
        {
            return DOTween.Start(t, duration, () => { var s = t.localScale; return k => t.localScale = Vector3.Lerp(s, end, k); });
        }
        public static Tween DOJump(this Transform t, Vector3 end, float jumpPower, int numJumps, float duration, bool snapping)
        {
            return DOTween.Start(t, duration, () =>
            {
                var s = t.position;
                return k => t.position = Vector3.Lerp(s, end, k) + Vector3.up * jumpPower * Math.Abs(MathF.Sin(Mathf.PI * k * numJumps));
            });
        }
        /// <summary>Shakes the scale back and forth vibrato times, fading out, and ends where it began.</summary>
        public static Tween DOShakeScale(this Transform t, float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut)
        {
            // randomness is ignored: every shake follows one sine along strength, where DOTween
            // shakes in randomised directions.
            return DOTween.Start(t, duration, () =>
            {
                var s = t.localScale;
                return k => t.localScale = s + strength * (MathF.Sin(Mathf.PI * 2 * vibrato * k) * (fadeOut ? 1 - k : 1));
            });
        }
        public static int DOKill(this Component target)
        {
            return DOTween.tweens.RemoveAll(t => t.target == (object)target);
        }
        public static Tween DOFade(this Material m, float alpha, float duration)
        {
            return DOTween.Start(m, duration, () => { var s = m.color.a; return k => m.color.a = s + (alpha - s) * k; });
        }
        public static Tween DOColor(this Material m, Color end, float duration)
        {
            return DOTween.Start(m, duration, () => { var s = m.color; return k => m.color = Color.Lerp(s, end, k); });
        }
    }
}

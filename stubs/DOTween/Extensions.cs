// Stand-in for DOTween's extension methods (DG.Tweening.ShortcutExtensions, TweenExtensions,
// TweenSettingsExtensions) that the game calls: fade, local jump, scale shake, kill, sequence building
// and loops.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float start = 0f;
            return DOTween.Play(new Tweener(target, duration, () => start = target.alpha,
                t => target.alpha = start + (endValue - start) * OutQuad(t)));
        }

        /// <summary>Jumps numJumps times, jumpPower high, on the way to the local position endValue.</summary>
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            Vector3 start = Vector3.zero;
            var jump = new Tweener(target, duration, () => start = target.localPosition, t =>
            {
                float part = t * numJumps - (float)Math.Floor(t * numJumps);
                target.localPosition = Vector3.Lerp(start, endValue, t) + Vector3.up * (jumpPower * 4f * part * (1f - part));
            });
            Sequence sequence = DOTween.Sequence();
            sequence.target = target;
            sequence.Add(jump);
            return sequence;
        }

        /// <summary>
        /// Shakes the local scale vibrato times a second, strength far, each shake turned up to randomness
        /// degrees from the opposite of the last, weaker and weaker if fadeOut; it ends at the start scale.
        /// </summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            Vector3 start = Vector3.one;
            Vector3[] shakes = null;
            return DOTween.Play(new Tweener(target, duration, () =>
            {
                start = target.localScale;
                shakes = new Vector3[Math.Max(1, (int)(vibrato * duration))];
                Vector3 direction = UnityEngine.Random.onUnitSphere;
                for (int i = 0; i < shakes.Length; i++)
                {
                    direction = Quaternion.Euler(UnityEngine.Random.Range(-randomness, randomness),
                        UnityEngine.Random.Range(-randomness, randomness), 0f) * -direction;
                    shakes[i] = direction * (strength * (fadeOut ? 1f - (float)i / shakes.Length : 1f));
                }
            }, t => target.localScale = t >= 1f ? start : start + shakes[(int)(t * shakes.Length)]));
        }

        /// <summary>Kills the tweens of the target, first sending them to their end if complete; how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            var killed = DOTween.Of(target);
            foreach (Tween tween in killed)
                tween.Kill(complete);
            return killed.Count;
        }

        private static float OutQuad(float t) => t * (2f - t);
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (complete && DOTween.IsPlaying(t))
                t.Goto(t.duration);
            DOTween.Remove(t);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.AddInterval(interval);
            return s;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }
    }
}

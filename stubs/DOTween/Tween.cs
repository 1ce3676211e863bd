// Stand-in for DOTween's tweens (DG.Tweening.Tween, Tweener, Sequence): a change of values over a
// duration, played by the host loop (see DOTween), looped as many times as set (-1: for ever).
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal int loops = 1;
        private float elapsed;
        private int loopsDone;
        private bool started;

        /// <summary>Where the tween stands in the current loop, in seconds from its start.</summary>
        internal void Goto(float time)
        {
            if (!started)
            {
                started = true;
                Begin();
            }
            Apply(duration <= 0f ? 1f : Math.Min(Math.Max(time / duration, 0f), 1f));
        }

        /// <summary>Plays deltaTime seconds on; false once it has played all its loops.</summary>
        internal bool Advance(float deltaTime)
        {
            elapsed += deltaTime;
            while (elapsed >= duration)
            {
                Goto(duration);
                loopsDone++;
                if (duration <= 0f || (loops >= 0 && loopsDone >= loops))
                    return false;
                elapsed -= duration;
            }
            Goto(elapsed);
            return true;
        }

        /// <summary>Reads the start values, when the tween first plays.</summary>
        protected virtual void Begin()
        {
        }

        /// <summary>Sets the values for the part t (0 to 1) of the duration.</summary>
        protected abstract void Apply(float t);
    }

    public class Tweener : Tween
    {
        private readonly System.Action begin;
        private readonly Action<float> apply;

        internal Tweener(object target, float duration, System.Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
        }

        protected override void Begin() => begin();

        protected override void Apply(float t) => apply(t);
    }

    public class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> children = new List<KeyValuePair<float, Tween>>();

        /// <summary>Puts the tween at the end of the sequence; it plays as part of the sequence.</summary>
        internal void Add(Tween tween)
        {
            DOTween.Remove(tween);
            children.Add(new KeyValuePair<float, Tween>(duration, tween));
            duration += tween.duration * Math.Max(tween.loops, 1);
        }

        internal void AddInterval(float interval) => duration += interval;

        protected override void Apply(float t)
        {
            float time = t * duration;
            foreach (KeyValuePair<float, Tween> child in children)
            {
                float local = Math.Min(time - child.Key, child.Value.duration);
                child.Value.Goto(local);
            }
        }
    }
}

// Stand-in for DOTween's tweens (DG.Tweening): Tween, Tweener and Sequence, advanced on the stand-in player's
// clock by a hidden runner object, with loops (restart, yoyo, endless), eases and completion callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InCubic, OutCubic, OutQuad, OutQuart, InCirc, OutCirc, InOutCirc, InBack, OutBack, OutBounce }

    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled, relative, complete, killed;
        internal object target;
        internal TweenCallback onComplete;
        internal float start;           // where it sits on its sequence's timeline
        internal float position = -1f;  // total time rendered; -1 before it has started

        internal Tween() { TweenRunner.Add(this); }

        internal float Full { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        int LoopAt(float t) { return duration <= 0 ? 0 : Math.Min((int)(t / duration), loops < 0 ? int.MaxValue : loops - 1); }

        // Renders the tween at total time t. Going forward it runs loop by loop (a fresh loop starts from -1, or
        // from duration + 1 when a yoyo plays it back); going back (a yoyo sequence replaying its children) it
        // stays within the loop. OnComplete fires when the end is reached, not when a yoyo leaves it.
        internal void Goto(float t)
        {
            t = Math.Min(t, Full);
            if (t == position) return;
            bool wasEnd = position >= Full;
            if (t >= position)
            {
                int l0 = position < 0 ? 0 : LoopAt(position), l1 = LoopAt(t);
                for (int l = l0; l <= l1; l++)
                {
                    float from = l == l0 && position >= 0 ? position - l * duration : -1f;
                    float to = l == l1 ? t - l * duration : duration;
                    if (loopType == LoopType.Yoyo && l % 2 == 1) Render(duration - from, duration - to);
                    else Render(from, to);
                }
            }
            else
            {
                int l = LoopAt(position);
                bool back = loopType == LoopType.Yoyo && l % 2 == 1;
                float from = position - l * duration, to = Math.Max(t - l * duration, 0);
                Render(back ? duration - from : from, back ? duration - to : to);
            }
            position = t;
            complete = t >= Full;
            if (complete && !wasEnd && onComplete != null) onComplete();
        }

        // From and to are times within one loop; from lies outside 0..duration when the loop starts afresh.
        internal abstract void Render(float from, float to);
    }

    public sealed class Tweener : Tween
    {
        readonly Func<Tweener, Action<float>> setup;
        Action<float> apply;

        // Setup runs when the tween first renders, taking its start values then, and gives the setter of a
        // progress (0 at the start, 1 at the end, beyond either for eases that overshoot).
        internal Tweener(object target, float duration, Func<Tweener, Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
        }

        internal override void Render(float from, float to)
        {
            if (apply == null) apply = setup(this);
            apply(duration <= 0 ? 1f : Eased(ease, Mathf.Clamp01(to / duration)));
        }

        static float Eased(Ease e, float x)
        {
            const float c1 = 1.70158f, c3 = c1 + 1f;
            float y = 1f - x;
            switch (e)
            {
                case Ease.Linear: return x;
                case Ease.InCubic: return x * x * x;
                case Ease.OutCubic: return 1f - y * y * y;
                case Ease.OutQuart: return 1f - y * y * y * y;
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1f - x * x);
                case Ease.OutCirc: return (float)Math.Sqrt(1f - y * y);
                case Ease.InOutCirc:
                    return x < 0.5f ? (1f - (float)Math.Sqrt(1f - 4f * x * x)) / 2f
                                    : ((float)Math.Sqrt(1f - 4f * y * y) + 1f) / 2f;
                case Ease.InBack: return c3 * x * x * x - c1 * x * x;
                case Ease.OutBack: return 1f - c3 * y * y * y + c1 * y * y;
                case Ease.OutBounce:
                    const float n = 7.5625f, d = 2.75f;
                    if (x < 1f / d) return n * x * x;
                    if (x < 2f / d) { x -= 1.5f / d; return n * x * x + 0.75f; }
                    if (x < 2.5f / d) { x -= 2.25f / d; return n * x * x + 0.9375f; }
                    x -= 2.625f / d;
                    return n * x * x + 0.984375f;
                default: return 1f - y * y;
            }
        }
    }

    // A timeline of tweens and callbacks; the tweens placed on it are played by it and not by the runner. A
    // yoyo playing it back fires the callbacks that it passes again.
    public sealed class Sequence : Tween
    {
        readonly List<Tween> children = new List<Tween>();
        internal float lastStart;

        // Join places a tween where the last one added starts.
        internal Sequence Add(Tween t, float at)
        {
            TweenRunner.Remove(t);
            t.start = lastStart = at;
            children.Add(t);
            duration = Math.Max(duration, at + t.Full);
            return this;
        }

        internal override void Render(float from, float to)
        {
            bool forward = to >= from;
            for (int i = 0; i < children.Count; i++)
            {
                var c = children[forward ? i : children.Count - 1 - i];
                if (from < 0) c.position = -1f;
                if (!forward && c.duration <= 0) { if (to <= c.start && c.start < from && c.onComplete != null) c.onComplete(); }
                else if (forward ? to >= c.start : c.position >= 0) c.Goto(Math.Max(to - c.start, 0));
            }
        }
    }

    // The hidden object whose Update moves every running tween on by the frame's time (unscaled for those set
    // to independent update). A new player destroys it; the next tween makes a new one and forgets the old.
    sealed class TweenRunner : MonoBehaviour
    {
        static TweenRunner instance;
        internal static readonly List<Tween> running = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (instance == null)
            {
                running.Clear();
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenRunner>();
            }
            running.Add(t);
        }

        internal static void Remove(Tween t) { running.Remove(t); }

        void Update()
        {
            foreach (var t in running.ToArray())
            {
                if (t.killed) continue;
                t.Goto(Math.Max(t.position, 0) + (t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime));
                if (t.complete) t.killed = true;
            }
            running.RemoveAll(t => t.killed);
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate void DOSetter<in T>(T pNewValue);
}

// Stand-in for DOTween's entry points and extension classes (DG.Tweening): DOTween.To/Sequence/IsTweening,
// DOVirtual.DelayedCall, the settings (TweenSettingsExtensions), control (TweenExtensions) and the shortcuts
// on transforms, rigidbodies and audio sources (ShortcutExtensions) that the game calls.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return new Tweener(null, duration, t => f => setter(startValue + (endValue - startValue) * f));
        }

        public static Sequence Sequence() { return new Sequence(); }

        public static bool IsTweening(object target)
        {
            return TweenRunner.running.Exists(t => !t.killed && t.target == target);
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return new Tweener(null, delay, t => f => { }) { onComplete = callback, unscaled = ignoreTimeScale };
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        // True: the tween runs on unscaled time.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }

        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween { t.relative = isRelative; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) { return s.Add(t, s.duration); }

        public static Sequence Join(this Sequence s, Tween t) { return s.Add(t, s.lastStart); }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { return s.Add(t, atPosition); }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            return s.Add(DOVirtual.DelayedCall(0, callback), s.duration);
        }

        public static Sequence AppendInterval(this Sequence s, float interval) { s.duration += interval; return s; }
    }

    public static class TweenExtensions
    {
        // Stops the tween; with complete it first jumps to the end, which fires OnComplete.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (complete && !t.killed && t.loops >= 0) t.Goto(t.Full);
            t.killed = true;
        }

        public static bool IsComplete(this Tween t) { return t.complete; }

        public static bool IsPlaying(this Tween t) { return !t.killed && !t.complete; }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(Component target, Func<float> get, Action<float> set, float end, float duration)
        {
            return new Tweener(target, duration, t =>
            {
                float from = get(), to = t.relative ? from + end : end;
                return f => set(from + (to - from) * f);
            });
        }

        static Tweener To(Component target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            return new Tweener(target, duration, t =>
            {
                Vector3 from = get(), to = t.relative ? from + end : end;
                return f => set(from + (to - from) * f);
            });
        }

        // A shake that fades out: vibrato steps over the tween, each pointing about the opposite way of the one
        // before (turned 180 degrees less half the randomness), back at the start at the end.
        static Tweener Shake(Transform target, Func<Vector3> get, Action<Vector3> set, float duration, float strength, int vibrato, float randomness)
        {
            return new Tweener(target, duration, t =>
            {
                Vector3 from = get();
                return f =>
                {
                    // DOTween picks each shake step's direction at random, but this stub uses no
                    // random numbers. Here randomness only sets a fixed turn between steps, so
                    // every shake with the same arguments follows the same path.
                    int k = Mathf.FloorToInt(f * Math.Max(vibrato, 1));
                    float a = k * (180f - randomness * 0.5f) * Mathf.Deg2Rad;
                    set(f >= 1f ? from : from + new Vector3((float)Math.Cos(a), (float)Math.Sin(a), 0) * (strength * (1f - f)));
                };
            }) { ease = Ease.Linear };
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.localScale, v => target.localScale = v, Vector3.one * endValue, duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.localScale.x, x => target.localScale = new Vector3(x, target.localScale.y, target.localScale.z), endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        // On a transform or a rigidbody: both move the object's transform.
        public static Tweener DOMoveX(this Component target, float endValue, float duration)
        {
            var tr = target.transform;
            return To(target, () => tr.position.x, x => tr.position = new Vector3(x, tr.position.y, tr.position.z), endValue, duration);
        }

        public static Tweener DOMoveY(this Component target, float endValue, float duration)
        {
            var tr = target.transform;
            return To(target, () => tr.position.y, y => tr.position = new Vector3(tr.position.x, y, tr.position.z), endValue, duration);
        }

        public static Tweener DOMoveZ(this Component target, float endValue, float duration)
        {
            var tr = target.transform;
            return To(target, () => tr.position.z, z => tr.position = new Vector3(tr.position.x, tr.position.y, z), endValue, duration);
        }

        // The shortest turn to the rotation that the euler angles name.
        public static Tweener DORotate(this Component target, Vector3 endValue, float duration)
        {
            var tr = target.transform;
            return new Tweener(target, duration, t =>
            {
                Quaternion from = tr.rotation, to = Quaternion.Euler(endValue);
                return f => tr.rotation = Quaternion.Slerp(from, to, f);
            });
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping)
        {
            return Shake(target, () => target.localPosition, v => target.localPosition = snapping
                ? new Vector3(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y), Mathf.RoundToInt(v.z)) : v, duration, strength, vibrato, randomness);
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, float strength, int vibrato, float randomness)
        {
            return Shake(target, () => target.localEulerAngles, v => target.localEulerAngles = v, duration, strength, vibrato, randomness);
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return To(target, () => target.volume, v => target.volume = v, endValue, duration);
        }

        // Kills the running tweens made on this target; returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            var found = TweenRunner.running.FindAll(t => !t.killed && t.target == (object)target);
            foreach (var t in found) t.Kill(complete);
            return found.Count;
        }
    }
}

// Stand-in for the Unity player loop: frames on a fixed frame time (Step), the life cycle called by name in
// Unity's order (Awake and OnEnable on add or activation, Start before the first Update, FixedUpdate and the
// physics step, Update, coroutines, the Animators, LateUpdate, end of frame, OnDisable, OnDestroy), Destroy
// at the end of the frame, the scene load, and Time on the player's own clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Player
    {
        public static float frameTime = 0.02f;
        public static bool quit;
        internal static int building;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static float fixedTimeLeft;

        public static void Step(float seconds)
        {
            for (float t = 0; t < seconds - frameTime * 0.5f && !quit; t += frameTime) Frame();
        }

        public static void Frame()
        {
            // What was destroyed between frames (by a typed command or a test) goes first, as at the end of the last frame.
            DestroyDue();
            Time.frameCount++;
            // unscaledDeltaTime is always frameTime here, whereas in Unity it is the real duration
            // of the last frame.
            Time.unscaledDeltaTime = frameTime;
            Time.unscaledTime += frameTime;
            float deltaTime = frameTime * Time.timeScale;
            Time.time += deltaTime;
            // Inside FixedUpdate, as in Unity, deltaTime is the fixed step.
            Time.deltaTime = Time.fixedDeltaTime;
            for (fixedTimeLeft += deltaTime; fixedTimeLeft >= Time.fixedDeltaTime; fixedTimeLeft -= Time.fixedDeltaTime)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                // While FixedUpdate runs, Time.time already holds the whole frame's advanced time
                // in this stub, unlike Unity, where Time.time read inside FixedUpdate gives
                // Time.fixedTime.
                ForEachStarted("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = deltaTime;
            foreach (var b in behaviours.ToArray())
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            ForEachStarted("Update");
            RunCoroutines(false);
            Animator.UpdateAll(Time.deltaTime);
            ForEachStarted("LateUpdate");
            RunCoroutines(true);
            DestroyDue();
            SceneManagement.SceneManager.LoadPending();
        }

        static void DestroyDue()
        {
            var now = destroys.FindAll(d => d.Value <= Time.time);
            destroys.RemoveAll(d => d.Value <= Time.time);
            foreach (var d in now) DestroyNow(d.Key);
        }

        static void ForEachStarted(string method)
        {
            foreach (var b in behaviours.ToArray())
                if (b.started && b.isActiveAndEnabled) Call(b, method);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.lastFrame != Time.frameCount && c.Ready(endOfFrame)) c.Advance();
            coroutines.RemoveAll(c => c.done);
        }

        // Runs Awake, OnEnable and OnDisable as the active state of go and everything under it now asks.
        internal static void Activate(GameObject go)
        {
            if (go.destroyed || building > 0) return;
            bool active = go.activeInHierarchy;
            foreach (var c in go.components.ToArray())
            {
                if (c is Animator an && !(active && an.enabledSelf)) an.Rebind();
                var b = c as MonoBehaviour;
                if (b == null || b.destroyed) continue;
                if (active && !b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
                bool enable = active && b.enabledSelf && !b.destroyed;
                if (enable && !b.onEnabled)
                {
                    b.onEnabled = true;
                    Call(b, "OnEnable");
                }
                else if (!enable && b.onEnabled)
                {
                    b.onEnabled = false;
                    Call(b, "OnDisable");
                }
                if (!go.activeInHierarchy) StopCoroutines(b);
            }
            foreach (Transform child in go.transform) Activate(child.gameObject);
        }

        static void StopCoroutines(MonoBehaviour b)
        {
            foreach (var c in coroutines)
                if (c.owner == b) c.done = true;
        }

        internal static void ScheduleDestroy(Object obj, float at)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, at));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            var go = obj as GameObject;
            if (go == null)
            {
                // Destroying a Transform is silently ignored in this stub, while Unity refuses it
                // and logs an error.
                if (obj is Transform) return;
                var c = (Component)obj;
                Teardown(c);
                c.gameObject.components.Remove(c);
                return;
            }
            go.transform.Detach();
            DestroyTree(go);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.components.ToArray()) Teardown(c);
            foreach (Transform child in go.transform) DestroyTree(child.gameObject);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void Teardown(Component c)
        {
            var b = c as MonoBehaviour;
            if (b != null)
            {
                if (b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); }
                if (b.awoken) Call(b, "OnDestroy");
                StopCoroutines(b);
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }

        public static void Quit()
        {
            foreach (var b in behaviours.ToArray()) Call(b, "OnApplicationQuit");
            PlayerPrefs.Save();
            quit = true;
        }

        // A new player: every object destroyed without its callbacks, the clock at zero, the prefs read again.
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroys.Clear();
            Input.downFrames.Clear();
            Animator.all.Clear();
            Physics.Reset();
            Time.Reset();
            fixedTimeLeft = 0;
            quit = false;
            PlayerPrefs.Reload();
            SceneManagement.SceneManager.Reset();
        }

        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            var key = type.FullName + ":" + name + ":" + (arg == null ? "" : arg.GetType().FullName);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0 || (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))))
                    {
                        found = m;
                        if (ps.Length == 1 || arg == null) break;
                    }
                }
            methods[key] = found;
            return found;
        }

        static void Call(MonoBehaviour b, string name)
        {
            var m = FindMethod(b.GetType(), name, null);
            if (m != null && m.GetParameters().Length == 0) Call(b, m, null);
        }

        // As the engine does: an exception in a callback is logged and the frame goes on.
        internal static void Call(Component target, MethodInfo m, object[] args)
        {
            try
            {
                var result = m.Invoke(target, args);
                if (result is IEnumerator e) ((MonoBehaviour)target).StartCoroutine(e);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int lastFrame = -1;
        object waitingFor;
        float waitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (waitingFor is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (waitingFor is WaitForSeconds) return Time.time >= waitUntil;
            if (waitingFor is CustomYieldInstruction y) return !y.keepWaiting;
            if (waitingFor is Coroutine c) return c.done;
            if (waitingFor is AsyncOperation op) return op.isDone;
            return true;
        }

        // Runs the routine to its next yield; a yielded IEnumerator runs nested, at once.
        internal void Advance()
        {
            lastFrame = Time.frameCount;
            waitingFor = null;
            try
            {
                while (stack.Count > 0 && !done)
                {
                    var top = stack.Peek();
                    if (!top.MoveNext()) { stack.Pop(); continue; }
                    var y = top.Current;
                    if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
                    if (y is Coroutine c && c.done) continue;
                    waitingFor = y;
                    if (y is WaitForSeconds w) waitUntil = Time.time + w.seconds;
                    if (y is CustomYieldInstruction cy && !cy.keepWaiting) continue;
                    return;
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
            done = true;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        /// <summary>
        /// realtimeSinceStartup is the unscaled player clock, which moves by frameTime each frame,
        /// unlike Unity, where it is wall-clock time since startup; so WaitForSecondsRealtime here
        /// also counts frames rather than real seconds.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}

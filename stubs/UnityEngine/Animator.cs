// Stand-in for the Unity engine's Animator and its controller asset: a RuntimeAnimatorController that the host
// builds in code (states by name with a length and whether they loop, transitions on trigger, bool, int and
// float parameters, from any state or on exit time, each state's StateMachineBehaviours), the parameters,
// Play and CrossFade, the current state's info, and OnStateEnter/Update/Exit, evaluated once a frame after
// Update. No pose is computed: a bone is the child named after it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only a few of Unity's human bones are here, kept at Unity's numbers.
    /// </summary>
    public enum HumanBodyBones { Hips = 0, Spine = 7, Chest = 8, Neck = 9, Head = 10, LeftHand = 17, RightHand = 18 }

    public enum AnimatorConditionMode { If = 1, IfNot = 2, Greater = 3, Less = 4, Equals = 6, NotEqual = 7 }

    public class ScriptableObject : Object { }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

        internal StateMachineBehaviour Copy() { return (StateMachineBehaviour)MemberwiseClone(); }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool loop { get; internal set; }

        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == fullPathHash || h == shortNameHash; }
    }

    // The host's controller: c.AddState("Idle", 1f, true) (the first state added is the default one),
    // idle.AddTransition(walk).AddCondition(AnimatorConditionMode.If, 0, "TriggerWalk"),
    // c.AddAnyStateTransition(hit), attack.AddTransition(idle, true) (on exit time),
    // state.AddStateMachineBehaviour<T>(). Each Animator that gets the controller has its own behaviours.
    public class RuntimeAnimatorController : Object
    {
        internal readonly List<AnimatorState> states = new List<AnimatorState>();
        internal readonly List<AnimatorStateTransition> anyState = new List<AnimatorStateTransition>();

        public RuntimeAnimatorController(string name = "AnimatorController") { this.name = name; }

        public AnimatorState AddState(string name, float length = 1f, bool loop = true)
        {
            var s = new AnimatorState(name, length, loop);
            states.Add(s);
            return s;
        }

        public AnimatorStateTransition AddAnyStateTransition(AnimatorState destinationState)
        {
            var t = new AnimatorStateTransition(destinationState);
            anyState.Add(t);
            return t;
        }

        internal AnimatorState Find(int hash) { return states.Find(s => s.fullPathHash == hash || s.nameHash == hash); }
    }

    public class AnimatorState
    {
        public readonly string name;
        public float length;
        public bool loop;
        internal readonly int nameHash, fullPathHash;
        internal readonly List<AnimatorStateTransition> transitions = new List<AnimatorStateTransition>();
        internal readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

        internal AnimatorState(string name, float length, bool loop)
        {
            this.name = name;
            this.length = length;
            this.loop = loop;
            nameHash = Animator.StringToHash(name);
            fullPathHash = Animator.StringToHash("Base Layer." + name);
        }

        // With defaultExitTime the transition waits for the end of the state (exitTime 1).
        public AnimatorStateTransition AddTransition(AnimatorState destinationState, bool defaultExitTime = false)
        {
            var t = new AnimatorStateTransition(destinationState) { hasExitTime = defaultExitTime };
            transitions.Add(t);
            return t;
        }

        // The behaviour given is the template that each Animator copies.
        internal readonly List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();

        // An animation event: at normalizedTime of the state the method of that name is called on the
        // Animator's object, as a clip's event is.
        public AnimatorState AddEvent(float normalizedTime, string functionName)
        {
            events.Add(new KeyValuePair<float, string>(normalizedTime, functionName));
            return this;
        }

        public T AddStateMachineBehaviour<T>() where T : StateMachineBehaviour
        {
            var b = (T)Activator.CreateInstance(typeof(T), true);
            behaviours.Add(b);
            return b;
        }
    }

    /// <summary>
    /// Unlike Unity's transitions, these have no duration or offset, so the destination state is
    /// entered at time 0 in the very evaluation where the conditions hold, with no blend.
    /// </summary>
    public class AnimatorStateTransition
    {
        public readonly AnimatorState destinationState;
        public bool hasExitTime;
        public float exitTime = 1f;
        public bool canTransitionToSelf = true;
        internal readonly List<(AnimatorConditionMode mode, float threshold, int parameter)> conditions = new List<(AnimatorConditionMode, float, int)>();

        internal AnimatorStateTransition(AnimatorState destinationState) { this.destinationState = destinationState; }

        public AnimatorStateTransition AddCondition(AnimatorConditionMode mode, float threshold, string parameter)
        {
            conditions.Add((mode, threshold, Animator.StringToHash(parameter)));
            return this;
        }
    }

    public class Animator : Behaviour
    {
        internal static readonly List<Animator> all = new List<Animator>();

        [SerializeField] RuntimeAnimatorController controller;
        /// <summary>
        /// Stored only: no root motion is ever applied in this stub, unlike Unity, which moves the
        /// object by the animation when this is set.
        /// </summary>
        public bool applyRootMotion = true;

        RuntimeAnimatorController bound;
        readonly Dictionary<AnimatorState, StateMachineBehaviour[]> behaviours = new Dictionary<AnimatorState, StateMachineBehaviour[]>();
        readonly Dictionary<int, float> values = new Dictionary<int, float>();
        readonly HashSet<int> triggers = new HashSet<int>();
        AnimatorState state;
        float time;
        int playedFull, playedShort;
        bool pending;
        float pendingTime;

        public Animator() { all.Add(this); }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set { controller = value; Bind(); }
        }

        // A stable hash of the name (CRC-32); a state's full path is "Base Layer.Name".
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var ch in System.Text.Encoding.UTF8.GetBytes(name))
            {
                crc ^= ch;
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (0u - (crc & 1u)));
            }
            return (int)~crc;
        }

        /// <summary>
        /// A parameter of any name is accepted and stored here, whereas Unity warns and ignores a
        /// name that its controller does not define; a parameter never set reads as false, 0 or 0f.
        /// </summary>
        public void SetTrigger(int id) { triggers.Add(id); }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { triggers.Remove(id); }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void SetBool(int id, bool value) { values[id] = value ? 1f : 0f; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetInteger(int id, int value) { values[id] = value; }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetFloat(int id, float value) { values[id] = value; }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public bool GetBool(int id) { return Value(id) != 0f; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public int GetInteger(int id) { return (int)Value(id); }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public float GetFloat(int id) { return Value(id); }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }

        float Value(int id) { float v; return values.TryGetValue(id, out v) ? v : 0f; }

        // Played at the next evaluation, as Unity's; the same state goes on unless a time is given.
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // The layer argument is ignored: this stub has only the base layer, while Unity plays
            // the state on the layer given.
            playedFull = playedShort = stateNameHash;
            pending = true;
            pendingTime = normalizedTime;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
            if (!stateName.Contains(".")) playedFull = StringToHash("Base Layer." + stateName);
        }

        // No blending: the state changes at once.
        public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(stateNameHash, layer, normalizedTime); }
        public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(stateName, layer, normalizedTime); }

        /// <summary>
        /// layerIndex is ignored here, where Unity reads the state of the layer given.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (state == null) return new AnimatorStateInfo { fullPathHash = playedFull, shortNameHash = playedShort };
            return Info(state);
        }

        AnimatorStateInfo Info(AnimatorState s)
        {
            return new AnimatorStateInfo { fullPathHash = s.fullPathHash, shortNameHash = s.nameHash, length = s.length, loop = s.loop, normalizedTime = s.length > 0f ? time / s.length : 1f };
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            if (bound != controller) Bind();
            if (controller == null) return null;
            foreach (var s in controller.states)
                foreach (var b in Behaviours(s))
                    if (b is T t) return t;
            return null;
        }

        StateMachineBehaviour[] Behaviours(AnimatorState s)
        {
            StateMachineBehaviour[] list;
            return behaviours.TryGetValue(s, out list) ? list : new StateMachineBehaviour[0];
        }

        /// <summary>
        /// A bone is found by child name rather than through an avatar, and a bone with no such
        /// child gives the Animator's own transform, where Unity gives null.
        /// </summary>
        public Transform GetBoneTransform(HumanBodyBones humanBoneId) { return Find(transform, humanBoneId.ToString()) ?? transform; }

        static Transform Find(Transform t, string name)
        {
            foreach (Transform child in t)
            {
                var found = child.name == name ? child : Find(child, name);
                if (found != null) return found;
            }
            return null;
        }

        void Bind()
        {
            bound = controller;
            behaviours.Clear();
            if (controller != null)
                foreach (var s in controller.states) behaviours[s] = s.behaviours.ConvertAll(b => b.Copy()).ToArray();
            Rebind();
        }

        // As when Unity's Animator is turned off: back to the default state with no parameters set.
        internal void Rebind()
        {
            state = null;
            time = 0f;
            values.Clear();
            triggers.Clear();
        }

        internal static void UpdateAll(float deltaTime)
        {
            all.RemoveAll(a => a.destroyed);
            foreach (var a in all.ToArray())
                if (a.isActiveAndEnabled) a.Evaluate(deltaTime);
        }

        // One evaluation: a pending Play, else the default state on the first one, else time runs on and the
        // first transition whose conditions hold (from any state first) is taken.
        void Evaluate(float deltaTime)
        {
            if (bound != controller) Bind();
            if (controller == null || controller.states.Count == 0) { pending = false; return; }
            if (pending)
            {
                pending = false;
                var to = controller.Find(playedFull) ?? controller.Find(playedShort);
                if (to != null && (to != state || !float.IsNegativeInfinity(pendingTime))) { Enter(to, pendingTime); return; }
            }
            if (state == null) { Enter(controller.states[0], 0f); return; }
            float before = Info(state).normalizedTime;
            time += deltaTime;
            float now = Info(state).normalizedTime;
            foreach (var e in state.events)
                if (before < e.Key && now >= e.Key) SendMessage(e.Value, null, SendMessageOptions.DontRequireReceiver);
            foreach (var t in controller.anyState)
                if ((t.canTransitionToSelf || t.destinationState != state) && Holds(t, before, now)) { Take(t); return; }
            foreach (var t in state.transitions)
                if (Holds(t, before, now)) { Take(t); return; }
            Call(state, 1);
        }

        bool Holds(AnimatorStateTransition t, float before, float now)
        {
            if (t.conditions.Count == 0 && !t.hasExitTime) return false;
            if (t.hasExitTime)
            {
                bool reached = state.loop && t.exitTime < 1f
                    ? Mathf.FloorToInt(now - t.exitTime) > Mathf.FloorToInt(before - t.exitTime)
                    : now >= t.exitTime;
                if (!reached) return false;
            }
            foreach (var c in t.conditions)
            {
                float v = Value(c.parameter);
                bool set = triggers.Contains(c.parameter) || v != 0f;
                bool ok = c.mode == AnimatorConditionMode.If ? set
                    : c.mode == AnimatorConditionMode.IfNot ? !set
                    : c.mode == AnimatorConditionMode.Greater ? v > c.threshold
                    : c.mode == AnimatorConditionMode.Less ? v < c.threshold
                    : c.mode == AnimatorConditionMode.Equals ? v == c.threshold
                    : v != c.threshold;
                if (!ok) return false;
            }
            return true;
        }

        // The triggers a transition reads are used up by it.
        void Take(AnimatorStateTransition t)
        {
            foreach (var c in t.conditions) triggers.Remove(c.parameter);
            Enter(t.destinationState, 0f);
        }

        void Enter(AnimatorState to, float normalizedTime)
        {
            if (state != null) Call(state, 2);
            state = to;
            time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * to.length;
            Call(to, 0);
        }

        void Call(AnimatorState s, int which)
        {
            foreach (var b in Behaviours(s))
            {
                try
                {
                    if (which == 0) b.OnStateEnter(this, Info(s), 0);
                    else if (which == 1) b.OnStateUpdate(this, Info(s), 0);
                    else b.OnStateExit(this, Info(s), 0);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }
    }
}

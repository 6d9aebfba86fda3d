// Stand-in for the Unity engine's GameObject, Component, Behaviour and MonoBehaviour: components (found by
// class or interface), active state, tags and layers, SendMessage, Find, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;

        public Transform transform { get; private set; }
        public bool activeSelf { get; internal set; }
        /// <summary>
        /// Any string is stored here, unlike Unity, which reports an error when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; }
        /// <summary>
        /// Any int is kept here, unlike Unity, which accepts only layers 0 to 31 and reports an
        /// error for any other value.
        /// </summary>
        public int layer { get; set; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            tag = "Untagged";
            transform = new Transform();
            Attach(transform);
            Player.objects.Add(this);
        }

        internal static IEnumerable<GameObject> Roots()
        {
            foreach (var go in Player.objects.ToArray())
                if (!go.destroyed && go.transform.parent == null) yield return go;
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Player.Activate(this);
        }

        /// <summary>
        /// A plain string comparison, so a tag that is not defined just gives false here, unlike
        /// Unity, which also reports an error for it.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b) Player.behaviours.Add(b);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Player.Activate(this);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components)
                if (!c.destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            var c = GetComponent(type);
            if (c != null) return c;
            foreach (Transform child in transform)
            {
                c = child.gameObject.GetComponentInChildren(type, includeInactive);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            list.AddRange(GetComponents<T>());
            foreach (Transform child in transform) child.gameObject.CollectInChildren(list, includeInactive);
        }

        // As Unity's: only components on active GameObjects are returned.
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (var c in components.ToArray())
                {
                    if (!(c is MonoBehaviour) || c.destroyed) continue;
                    var m = Player.FindMethod(c.GetType(), methodName, value);
                    if (m == null) continue;
                    received = true;
                    Player.Call(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
                }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // SendMessage to this object and each active one under it.
        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            SendMessage(methodName, null, options);
            foreach (Transform child in transform) child.gameObject.BroadcastMessage(methodName, options);
        }

        public static GameObject Find(string name)
        {
            var path = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var root in Roots())
            {
                var found = FindActive(root, path[0], path.Length > 1 ? path[1] : null);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject FindActive(GameObject go, string first, string rest)
        {
            if (!go.activeInHierarchy) return null;
            if (go.name == first)
            {
                var t = rest == null ? go.transform : go.transform.Find(rest);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            foreach (Transform child in go.transform)
            {
                var found = FindActive(child.gameObject, first, rest);
                if (found != null) return found;
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            gameObject.SendMessage(methodName, value, options);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, options); }
    }

    public class Behaviour : Component
    {
        internal bool enabledSelf = true;

        public bool enabled
        {
            get { return enabledSelf; }
            set
            {
                if (enabledSelf == value) return;
                enabledSelf = value;
                Player.Activate(gameObject);
            }
        }

        public bool isActiveAndEnabled { get { return enabledSelf && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnabled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            Player.coroutines.Add(c);
            c.Advance();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in Player.coroutines)
                if (c.owner == this && c.routine == routine) c.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in Player.coroutines)
                if (c.owner == this) c.done = true;
        }

        public static void print(object message) { Debug.Log(message); }
    }
}

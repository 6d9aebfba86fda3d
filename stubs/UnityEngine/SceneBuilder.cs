// Stand-in for what the Unity editor's scenes hold: a GameObject with a component whose serialized fields
// (public, or [SerializeField]) of a GameObject or Component type are filled as a scene would wire them,
// each with a child object named after the field carrying that component (filled in turn), or, for the
// game's own parts (one of each per scene or prefab), with the one already there. The life cycle starts
// once the whole tree is wired, as when a scene loads; a prefab is built the same way among the assets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class SceneBuilder
    {
        static Transform top;

        // setup runs first, for what the host sets itself: prefabs, arrays, values.
        public static T Make<T>(string name, Transform parent = null, Action<T> setup = null) where T : Component
        {
            T made;
            var outer = top;
            Player.building++;
            try
            {
                made = (T)Make(typeof(T), name, parent, c => { if (top == null) top = c.transform; if (setup != null) setup((T)c); });
            }
            finally
            {
                Player.building--;
                top = outer;
            }
            Player.Activate(made.gameObject);
            return made;
        }

        // A prefab registered under its Resources path.
        public static T Prefab<T>(string path, Action<T> setup = null) where T : Component
        {
            var made = Make<T>(System.IO.Path.GetFileName(path), Resources.AssetRoot(), setup);
            Resources.Asset(path, made.gameObject);
            return made;
        }

        static Component Make(Type type, string name, Transform parent, Action<Component> setup)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            var c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
            setup(c);
            foreach (var part in go.GetComponents<Component>()) Fill(part);
            return c;
        }

        static void Fill(Component c)
        {
            foreach (var f in Object.SerializedFields(c.GetType()))
            {
                var t = f.FieldType;
                if (!(t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) || t.IsAbstract || (Object)f.GetValue(c) != null) continue;
                if (t == typeof(GameObject))
                {
                    var go = new GameObject(f.Name);
                    go.transform.SetParent(c.transform, false);
                    f.SetValue(c, go);
                    continue;
                }
                f.SetValue(c, (OnePerScene(t) ? Existing(t) : null) ?? Make(t, f.Name, c.transform, x => { }));
            }
        }

        // The engine's and NGUI's widgets belong to their field.
        static readonly HashSet<Type> widgets = new HashSet<Type> { typeof(UIButton), typeof(UIGrid), typeof(UIScrollView),
            typeof(UIPanel), typeof(UIProgressBar), typeof(UIEventTrigger), typeof(UIToggle), typeof(UITweener) };

        static bool OnePerScene(Type t)
        {
            return t.Namespace == null && !typeof(UIWidget).IsAssignableFrom(t) && !widgets.Contains(t);
        }

        // The one in the tree being built, else, in a scene, the one in the scene.
        static Component Existing(Type type)
        {
            var found = top.gameObject.GetComponentInChildren(type, true);
            if (found != null || top.root.name == "Assets") return found;
            foreach (var root in GameObject.Roots())
                if (root.name != "Assets" && (found = root.GetComponentInChildren(type, true)) != null) return found;
            return null;
        }
    }
}

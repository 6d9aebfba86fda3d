// Stand-in for what the Unity editor's scenes hold: a GameObject with a component whose serialized fields
// (public, or [SerializeField]) of a GameObject or Component type are filled as a scene would wire them,
// each with a child object named after the field carrying that component (filled in turn), or, for the
// game's own parts (one of each per scene), with the one already in the scene. The life cycle starts once the whole tree is wired, as
// when a scene loads.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class SceneBuilder
    {
        // setup runs first, for what the host sets itself: prefabs, arrays, values.
        public static T Make<T>(string name, Transform parent = null, Action<T> setup = null) where T : Component
        {
            T made;
            Player.building++;
            try
            {
                made = (T)Make(typeof(T), name, parent, c => { if (setup != null) setup((T)c); });
            }
            finally
            {
                Player.building--;
            }
            Player.Activate(made.gameObject);
            return made;
        }

        static Component Make(Type type, string name, Transform parent, Action<Component> setup)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            var c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
            setup(c);
            Fill(c);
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
                f.SetValue(c, (OnePerScene(t) ? InScene(t) : null) ?? Make(t, f.Name, c.transform, x => { }));
            }
        }

        // The engine's and NGUI's widgets belong to their field.
        static readonly HashSet<Type> widgets = new HashSet<Type> { typeof(UIButton), typeof(UIGrid), typeof(UIScrollView),
            typeof(UIPanel), typeof(UIProgressBar), typeof(UIEventTrigger), typeof(UIToggle), typeof(UITweener) };

        static bool OnePerScene(Type t)
        {
            return t.Namespace == null && !typeof(UIWidget).IsAssignableFrom(t) && !widgets.Contains(t);
        }

        static Component InScene(Type type)
        {
            foreach (var root in GameObject.Roots())
                if (root.name != "Assets")
                {
                    var found = root.GetComponentInChildren(type, true);
                    if (found != null) return found;
                }
            return null;
        }
    }
}

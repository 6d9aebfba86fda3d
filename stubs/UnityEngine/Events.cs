// Stand-in for the Unity engine's UnityEngine.Events namespace, which a file names in a using line: its
// plain callback, UnityAction.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

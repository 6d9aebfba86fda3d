// Stand-in for the Unity engine's physics: Rigidbody (so far its settings).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
    }
}

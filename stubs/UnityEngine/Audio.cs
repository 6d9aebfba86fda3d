// Stand-in for the Unity engine's AudioSource, as far as the DOTween stand-in reaches it: its volume.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public float volume = 1f;
    }
}

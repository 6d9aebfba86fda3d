// Stand-in for the Unity engine's audio: AudioClip (a name and a length) and AudioSource (its clip, volume and
// loop, playing from Play until Stop or the clip's end); no sound is made.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length = 1f;

        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        float playedAt = -1f;

        public bool isPlaying { get { return playedAt >= 0 && (loop || clip == null || Time.time < playedAt + clip.length); } }

        public void Play() { playedAt = Time.time; }

        public void Stop() { playedAt = -1f; }
    }
}

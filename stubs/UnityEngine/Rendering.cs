// Stand-in for the Unity engine's rendering and effects, holding their values and drawing nothing: Renderer
// (MeshRenderer, SkinnedMeshRenderer), Material, Camera, ParticleSystem (playing from Play until Stop or the
// end of its duration), and the Profiler's samples, which do nothing.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = new Color(1f, 1f, 1f);

        public Material(string name) { this.name = name; }

        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public bool useLightProbes = true;
        public Material sharedMaterial;
        bool own;

        // As Unity's: the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!own && sharedMaterial != null) sharedMaterial = new Material(sharedMaterial);
                own = true;
                return sharedMaterial;
            }
            set { sharedMaterial = value; own = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop;
        float playedAt = -1f;

        public bool isPlaying { get { return playedAt >= 0f && (loop || Time.time < playedAt + duration); } }

        public void Play(bool withChildren = true)
        {
            foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) p.playedAt = Time.time;
        }

        public void Stop(bool withChildren = true)
        {
            foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) p.playedAt = -1f;
        }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static void BeginSample(string name) { }
        public static void EndSample() { }
    }
}

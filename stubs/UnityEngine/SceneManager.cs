// Stand-in for the Unity engine's SceneManager: a load destroys the objects of the current scene (not those
// kept with DontDestroyOnLoad) and builds the named scene with the builder that the host registered for it,
// at the end of the frame; an unknown name fails as Unity's does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get { return isDone ? 1f : 0.9f; } }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string activeScene;
        static string pendingScene;
        static AsyncOperation pendingOperation;

        // The host's part: what each scene holds.
        public static void Register(string sceneName, Action build) { builders[sceneName] = build; }

        public static Scene GetActiveScene() { return new Scene { name = activeScene }; }

        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            pendingScene = sceneName;
            return pendingOperation = new AsyncOperation();
        }

        internal static void LoadPending()
        {
            if (pendingScene == null || !pendingOperation.allowSceneActivation) return;
            var name = pendingScene;
            var op = pendingOperation;
            pendingScene = null;
            foreach (var root in GameObject.Roots())
                if (!root.keptOnLoad) Player.DestroyNow(root);
            activeScene = name;
            builders[name]();
            op.isDone = true;
        }

        internal static void Reset()
        {
            activeScene = pendingScene = null;
            pendingOperation = null;
        }
    }
}

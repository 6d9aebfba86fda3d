// Stand-in for the Unity engine's Debug (to the console), Application, Screen, PlayerPrefs (kept in a file
// under persistentDataPath), Resources and TextAsset (text from the Resources folder beside the build, and
// prefabs that the host registers; anything else is a blank placeholder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    public static class Application
    {
        /// <summary>
        /// A writable field in this stub, where Unity's persistentDataPath is a read-only property
        /// that the platform sets.
        /// </summary>
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-player");
        /// <summary>
        /// These are fixed values in this stub; Unity takes them from the build's player settings.
        /// </summary>
        public static string version = "1.0.0";
        public static string productName = "ZombieShooter";
        public static string bundleIdentifier = "com.game.zombieshooter";

        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }

        public static void Quit() { Player.Quit(); }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; private set; } = true;
        /// <summary>
        /// refreshRate is always 60 and the size is the window's own here, whereas Unity reports
        /// the display's current mode.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The new size takes effect at once in this stub; Unity applies it only when the
            // current frame ends.
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(loadedFrom)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(loadedFrom))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        internal static void Reload() { values = null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static string GetString(string key, string defaultValue = "") { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static void DeleteKey(string key) { Values.Remove(key); }

        public static void Save()
        {
            if (values == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(values));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }

        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static GameObject assets;

        public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        // The host's prefabs: kept under an inactive root, as assets are outside the scene.
        internal static Transform AssetRoot()
        {
            if (assets == null || assets.destroyed)
            {
                assets = new GameObject("Assets");
                assets.SetActive(false);
                Object.DontDestroyOnLoad(assets);
            }
            return assets.transform;
        }

        public static GameObject Asset(string path, GameObject prefab = null)
        {
            if (prefab == null) prefab = new GameObject(Path.GetFileName(path));
            prefab.transform.SetParent(AssetRoot(), false);
            registered[path] = prefab;
            return prefab;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            Object found;
            if (registered.TryGetValue(path, out found) && type.IsInstanceOfType(found)) return found;
            if (type == typeof(TextAsset))
            {
                var dir = Path.Combine(folder, Path.GetDirectoryName(path));
                var file = Directory.Exists(dir) ? Array.Find(Directory.GetFiles(dir), f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)) : null;
                return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            // An unknown GameObject path gives a new blank prefab here, registered under that path
            // so later loads return the same object, where Unity gives null.
            if (type == typeof(GameObject)) return Asset(path);
            return null;
        }
    }
}

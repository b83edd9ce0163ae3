// Stand-in for Unity's runtime services (the engine is not here): simulated Time, Input set by the host, Application
// (scene loading through the host's builders, platform, data path), Debug through Host.Log, Screen, PlayerPrefs in one
// file of the data folder, Resources read from `Resources/` beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static bool inFixed;
        static float _deltaTime;
        public static float time { get; internal set; }
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : _deltaTime; } internal set { _deltaTime = value; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32, L = 108, W = 119, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), next = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>(),
            down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), release = new HashSet<KeyCode>();
        internal static void BeginFrame()
        {
            down = next; up = nextUp;
            next = new HashSet<KeyCode>(); nextUp = new HashSet<KeyCode>();
        }
        internal static void EndFrame()
        {
            foreach (KeyCode k in release.Where(down.Contains).ToList()) { release.Remove(k); Host.KeyUp(k); }
        }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        /// <summary>
        /// Gives exactly -1, 0 or 1 from the arrow keys alone, unlike Unity's default axes, which
        /// ramp toward the value over several frames and also read A/D and W/S.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            if (axisName == "Horizontal") return (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
            if (axisName == "Vertical") return (GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.DownArrow) ? 1 : 0);
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, IPhonePlayer = 8, Android = 11 }

    public sealed class AsyncOperation : YieldInstruction
    {
        internal string level; internal int frames;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        public static string persistentDataPath { get { return Host.DataPath; } }
        public static RuntimePlatform platform { get { return Host.Platform; } }
        public static bool isWebPlayer { get { return platform == RuntimePlatform.WindowsWebPlayer || platform == RuntimePlatform.OSXWebPlayer; } }
        /// <summary>
        /// Always true here; Unity gives false in the editor outside Play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static string absoluteURL { get { return ""; } }

        public static void LoadLevel(string name) { if (Engine.CanLoad(name)) Engine.pendingLevel = name; }
        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation { level = name };
            if (Engine.CanLoad(name)) Engine.pendingAsync = op; else op.isDone = true;
            return op;
        }
        /// <summary>
        /// Only logs the URL; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        public static void Quit() { Debug.Log("Application.Quit"); Host.Quit(); }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }
        static void Write(string prefix, object message) { Host.Log(prefix + (message == null ? "Null" : message.ToString().Replace("\r", "").Replace("\n", " "))); }
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> cache;
        static string FilePath { get { return Path.Combine(Host.DataPath, "PlayerPrefs.txt"); } }

        // one line a key: key \t type (i, s) \t value, with \\, \t and \n escaped
        static Dictionary<string, object> Prefs
        {
            get
            {
                if (cache != null) return cache;
                cache = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string k = Unescape(p[0]), v = Unescape(p[2]);
                        cache[k] = p[1] == "i" ? int.Parse(v) : (object)v;
                    }
                return cache;
            }
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
                if (s[i] == '\\' && i + 1 < s.Length) { char c = s[++i]; sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c); }
                else sb.Append(s[i]);
            return sb.ToString();
        }
        /// <summary>
        /// Every change rewrites the whole file at once, unlike Unity, which writes prefs to disk
        /// on Save or at quit.
        /// </summary>
        static void Set(string key, object value) { Prefs[key] = value; Save(); }
        static T Get<T>(string key, T defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is T t ? t : defaultValue; }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Host.DataPath);
            File.WriteAllLines(FilePath, Prefs.Select(p => Escape(p.Key) + "\t" + (p.Value is int ? "i" : "s") + "\t" + Escape(p.Value.ToString())));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>
        /// Takes the first file in the folder with the given name and any extension, and always
        /// returns its text as a TextAsset, unlike Unity, which loads built assets of their own
        /// types; Load&lt;T&gt; therefore gives null for any T that a TextAsset is not.
        /// </summary>
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }
}

// InterfaceContainer names this namespace and uses none of its types; a namespace is only seen with a type in it
namespace UnityEngine.SocialPlatforms
{
    interface ISocialPlatform { }
}

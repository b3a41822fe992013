// Stand-in for the Unity engine's runtime services (UnityEngine, UnityEngine.SceneManagement): Time,
// Input, PlayerPrefs, Debug, Application, Resources, scenes, the Social sign-in service and the
// script attributes. A plain stand-in: the host feeds the input, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        /// <summary>
        /// Fixed at 0.02 and read-only here, while Unity lets fixedDeltaTime be set; every frame
        /// here also lasts exactly one such step, so deltaTime is always 0.02 times timeScale.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get { return fixedDeltaTime; } }
        public static float time { get { return (float)timeAsDouble; } }
        public static double timeAsDouble { get; private set; }
        public static double unscaledTimeAsDouble { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            timeScale = 1;
            deltaTime = 0;
            timeAsDouble = unscaledTimeAsDouble = 0;
            frameCount = 0;
        }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = fixedDeltaTime * timeScale;
            timeAsDouble += deltaTime;
            unscaledTimeAsDouble += fixedDeltaTime;
        }
    }

    public enum KeyCode { None, Escape, F1, F2, F3, F4, F5, F6 }

    public static class Input
    {
        static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
        static bool fingerDown;

        public static Vector3 mousePosition { get; private set; }

        /// <summary>True during the one frame after the host released the key.</summary>
        public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }
        /// <summary>
        /// Only button 0 can be down here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && fingerDown; }

        /// <summary>The host's side: a key released, read by the next frame.</summary>
        public static void ReleaseKey(KeyCode key) { released.Add(key); }

        /// <summary>The host's side: the finger (or mouse button 0) down or up at a screen point.</summary>
        public static void SetFinger(Vector2 position, bool down)
        {
            mousePosition = position;
            fingerDown = down;
        }

        internal static void EndFrame()
        {
            released.Clear();
        }

        internal static void Reset()
        {
            released.Clear();
            fingerDown = false;
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>Kept in one text file, a "type key value" line each, escaped.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        /// <summary>The file is read on the first use in a process, and again after Host.Reset.</summary>
        internal static bool loaded;

        static Dictionary<string, object> Values
        {
            get
            {
                if (!loaded)
                    Load();
                return values;
            }
        }

        static string Path
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYERPREFS");
                if (!string.IsNullOrEmpty(path))
                    return path;
                return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "towerball-playerprefs.txt");
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        public static void Save()
        {
            var text = new StringBuilder();
            foreach (var pair in Values)
            {
                string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
                string value = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                text.Append(type).Append(' ').Append(Escape(pair.Key)).Append(' ').Append(Escape(value)).Append('\n');
            }
            string dir = System.IO.Path.GetDirectoryName(Path);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllText(Path, text.ToString());
        }

        static void Load()
        {
            loaded = true;
            values.Clear();
            if (!File.Exists(Path))
                return;
            foreach (string line in File.ReadAllLines(Path).Where(l => l.Length > 0))
            {
                string[] parts = line.Split(' ');
                string key = Unescape(parts[1]), value = Unescape(parts[2]);
                if (parts[0] == "int")
                    values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                else if (parts[0] == "float")
                    values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                else
                    values[key] = value;
            }
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace(" ", "\\s").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            var text = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length)
                {
                    text.Append(s[i]);
                    continue;
                }
                char c = s[++i];
                text.Append(c == 's' ? ' ' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return text.ToString();
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("[log] " + message); }
        public static void LogError(object message) { Console.WriteLine("[log error] " + message); }
    }

    public static class Application
    {
        /// <summary>
        /// A fixed value here; Unity's identifier comes from the project's build settings.
        /// </summary>
        public static string identifier = "com.example.towerball";

        public static void Quit() { Host.RequestQuit(); }
        /// <summary>
        /// Only prints the address here; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[url] " + url); }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Host.LoadResource(path); }
    }

    public sealed class AsyncOperation : YieldInstruction
    {
        internal int frame;
        /// <summary>Done from the frame after the request on.</summary>
        public bool isDone { get { return Time.frameCount > frame; } }
    }

    public interface ILocalUser
    {
        void Authenticate(Action<bool, string> callback);
    }

    /// <summary>The sign-in service: nobody is signed in here, so every call answers false.</summary>
    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool, string> callback)
            {
                Console.WriteLine("[social] sign-in: not signed in");
                callback(false, "not signed in");
            }
        }

        public static readonly ILocalUser localUser = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("[social] score " + score + " to " + board + ": not signed in");
            callback(false);
        }

        public static void ReportProgress(string achievement, double progress, Action<bool> callback)
        {
            Console.WriteLine("[social] achievement " + achievement + " " + progress + ": not signed in");
            callback(false);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored here, so nothing adds the required component, which Unity does when
        /// a script with this attribute is added.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are dropped here; Unity's RangeAttribute keeps them in its min and max fields
        /// for the inspector.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        /// <summary>The scene's builder runs at the end of this frame, as Unity loads next frame.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Host.RequestLoad(sceneName, mode);
        }

        /// <summary>The scene's objects go at the end of this frame; done from the next frame on.</summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            Host.RequestUnload(sceneName);
            return new AsyncOperation { frame = Time.frameCount };
        }

        internal static void RaiseLoaded(string name, LoadSceneMode mode)
        {
            if (sceneLoaded != null)
                sceneLoaded(new Scene { name = name }, mode);
        }

        internal static void RaiseUnloaded(string name)
        {
            Console.WriteLine("[scene] unloaded " + name);
            if (sceneUnloaded != null)
                sceneUnloaded(new Scene { name = name });
        }

        internal static void Clear()
        {
            sceneLoaded = null;
            sceneUnloaded = null;
        }
    }
}

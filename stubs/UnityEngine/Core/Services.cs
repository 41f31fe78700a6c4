// Stand-in for the Unity engine's Time, Random, Application, Debug, Input and Resources.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
    public enum KeyCode { None = 0, Escape = 27, Space = 32 }

    public static class Time
    {
        internal const double Frame = 1.0 / 60.0;
        internal static double s_time, s_unscaled, s_real, s_fixedTime;
        internal static float s_delta, s_timeScale = 1;
        internal static int s_frame;
        internal static bool s_inFixed;
        public static float deltaTime => s_inFixed ? fixedDeltaTime : s_delta;
        /// <summary>
        /// This is a fixed sixtieth of a second, where Unity measures the real time the last frame
        /// took.
        /// </summary>
        public static float unscaledDeltaTime => (float)Frame;
        public static float time => (float)(s_inFixed ? s_fixedTime : s_time);
        public static float unscaledTime => (float)s_unscaled;
        public static float realtimeSinceStartup => (float)s_real;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount => s_frame;
        public static float timeScale { get => s_timeScale; set { if (value < 0) throw new ArgumentException("Time.timeScale is out of range. Needs to be between 0 and 100."); s_timeScale = value; } }
        internal static void Reset() { s_time = s_unscaled = s_real = s_fixedTime = 0; s_delta = 0; s_timeScale = 1; s_frame = 0; s_inFixed = false; fixedDeltaTime = 0.02f; }
    }

    public static class Random
    {
        static uint s_x, s_y, s_z, s_w;
        /// <summary>
        /// The generator starts from seed 0, so sequences repeat on every run, unlike Unity, which
        /// seeds its state differently at startup.
        /// </summary>
        static Random() { InitState(0); }

        public static void InitState(int seed)
        {
            // Xorshift128 state from the seed (splitmix32 steps).
            uint s = (uint)seed;
            s_x = Mix(ref s); s_y = Mix(ref s); s_z = Mix(ref s); s_w = Mix(ref s);
            if ((s_x | s_y | s_z | s_w) == 0) s_w = 1;
        }
        static uint Mix(ref uint s) { uint z = s += 0x9E3779B9u; z = (z ^ (z >> 16)) * 0x85EBCA6Bu; z = (z ^ (z >> 13)) * 0xC2B2AE35u; return z ^ (z >> 16); }
        static uint Next() { uint t = s_x ^ (s_x << 11); s_x = s_y; s_y = s_z; s_z = s_w; return s_w = s_w ^ (s_w >> 19) ^ t ^ (t >> 8); }

        public static float value => (Next() & 0x7FFFFF) / (float)0x7FFFFF;
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max) => max <= min ? min : min + (int)(Next() % (uint)(max - min));
    }

    public static class Application
    {
        public static string persistentDataPath => Engine.DataPath;
        public static string dataPath => System.IO.Path.Combine(Engine.DataPath, "Data");
        public static bool isPlaying => true;
        public static bool isEditor => false;
        /// <summary>
        /// This is always Android in this stub, where Unity reports the platform the player runs
        /// on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static SystemLanguage systemLanguage => Engine.Language;
        public static string version => "1.0";
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Only a log line is written, and nothing is opened as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Engine.Write("OpenURL " + url);
        public static void Quit() { Engine.Write("Application.Quit"); Engine.QuitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Write(Str(message));
        public static void LogWarning(object message) => Engine.Write("Warning: " + Str(message));
        public static void LogError(object message) => Engine.Write("Error: " + Str(message));
        public static void LogException(Exception e) => Engine.LogException(e);
        /// <summary>
        /// Both DrawRay overloads do nothing here, where Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0, bool depthTest = true) { }
        static string Str(object m) => m == null ? "Null" : m.ToString();
    }

    public static class Input
    {
        internal static Vector3 s_mouse;
        internal static bool s_held, s_pendingHeld, s_pressEvent, s_releaseEvent, s_down, s_up;
        internal static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_pendingKeys = new HashSet<KeyCode>(), s_keysDown = new HashSet<KeyCode>(), s_keysUp = new HashSet<KeyCode>(), s_keyPress = new HashSet<KeyCode>(), s_keyRelease = new HashSet<KeyCode>();
        public static Vector3 mousePosition => s_mouse;
        /// <summary>
        /// Only the left button (0) is tracked, so buttons 1 and 2 always read false, unlike in
        /// Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && s_held;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_down;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_up;
        public static bool GetKey(KeyCode key) => s_keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_keysUp.Contains(key);
        public static bool anyKey => s_keys.Count > 0 || s_held;

        // Called at the start of each frame: the edges since the last frame.
        internal static void NextFrame()
        {
            s_down = s_pressEvent; s_up = s_releaseEvent; s_held = s_pendingHeld; s_pressEvent = s_releaseEvent = false;
            s_keysDown.Clear(); s_keysDown.UnionWith(s_keyPress); s_keysUp.Clear(); s_keysUp.UnionWith(s_keyRelease);
            s_keys.Clear(); s_keys.UnionWith(s_pendingKeys); s_keyPress.Clear(); s_keyRelease.Clear();
        }
        internal static void Reset() { s_mouse = Vector3.zero; s_held = s_pendingHeld = s_pressEvent = s_releaseEvent = s_down = s_up = false; foreach (HashSet<KeyCode> h in new[] { s_keys, s_pendingKeys, s_keysDown, s_keysUp, s_keyPress, s_keyRelease }) h.Clear(); }
    }

    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            Object o = Engine.PrefabProvider?.Invoke(path);
            if (o != null) return type.IsInstanceOfType(o) ? o : (o is GameObject g && typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : null);
            return Engine.Placeholder(path, type);
        }
    }
}

// Stand-in for Unity's Time, Input, Application, Screen, Debug, Gizmos, PlayerPrefs and SceneManagement.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static float s_Delta, s_Unscaled, s_Time, s_Realtime;

        public static float deltaTime { get { return s_Delta; } }
        public static float unscaledDeltaTime { get { return s_Unscaled; } }
        public static float time { get { return s_Time; } }
        public static float realtimeSinceStartup { get { return s_Realtime; } }
        /// <summary>One fixed step runs each frame, so the fixed step is the frame's step.</summary>
        public static float fixedDeltaTime { get { return s_Delta; } }
        public static float timeScale { get; set; } = 1f;

        internal static void Reset() { s_Delta = s_Unscaled = s_Time = s_Realtime = 0; timeScale = 1; }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Members number 0, 1, 2 and on in the order listed, unlike Unity, where a key's value
        /// follows its character code (Backspace 8, Space 32, A 97), so a KeyCode cast to or from
        /// int differs here.
        /// </summary>
        None, Backspace, Tab, Return, Escape, Space,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        internal static int s_PointersHeld;

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
        /// <summary>"Fire1" is held while any pointer is down, as a touch is on a phone.</summary>
        public static bool GetButton(string buttonName) { return buttonName == "Fire1" && s_PointersHeld > 0; }
        /// <summary>
        /// An axis the host never set reads 0 here, unlike Unity, which throws an ArgumentException
        /// for an axis not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) { return s_Axes.TryGetValue(axisName, out float v) ? v : 0f; }

        internal static void SetKey(KeyCode key, bool down)
        {
            if (down && s_Held.Add(key)) s_Down.Add(key);
            if (!down && s_Held.Remove(key)) s_Up.Add(key);
        }

        internal static void EndFrame() { s_Down.Clear(); s_Up.Clear(); }
        internal static void Reset() { s_Held.Clear(); EndFrame(); s_Axes.Clear(); s_PointersHeld = 0; }
    }

    public static class Application
    {
        internal static readonly List<string> s_OpenedUrls = new List<string>();
        internal static bool s_QuitRequested;

        public static string loadedLevelName { get { return Runtime.s_ActiveScene; } }
        /// <summary>
        /// Only records the URL for the host to read, while Unity opens it in the device's browser
        /// or handler.
        /// </summary>
        public static void OpenURL(string url) { s_OpenedUrls.Add(url); }
        /// <summary>
        /// Only raises a flag the host reads, while a Unity player closes the application.
        /// </summary>
        public static void Quit() { s_QuitRequested = true; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen { public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting; }

    public static class Debug
    {
        internal static readonly List<string> s_Log = new List<string>();
        internal static string s_LogFile;

        /// <summary>Goes to the log the host names (kept in memory too), never to the console.</summary>
        public static void Log(object message)
        {
            string line = message == null ? "Null" : message.ToString();
            s_Log.Add(line);
            if (s_Log.Count > 5000) s_Log.RemoveRange(0, 1000);
            if (s_LogFile != null) File.AppendAllText(s_LogFile, line + Environment.NewLine);
        }

        /// <summary>
        /// Both draw nothing here, while in Unity they draw a line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    /// <summary>
    /// Kept in the file the host names, written through on every change; in memory when none is named.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
        static string s_File;

        internal static void UseFile(string path)
        {
            s_File = path;
            s_Values.Clear();
            if (path == null || !File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] p = line.Split('\t');
                if (p.Length < 3) continue;
                s_Values[p[1]] = p[0] == "i" ? int.Parse(p[2], CultureInfo.InvariantCulture)
                    : p[0] == "f" ? (object)float.Parse(p[2], CultureInfo.InvariantCulture) : p[2];
            }
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return s_Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return s_Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return s_Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { s_Values[key] = value; Save(); }
        public static void SetFloat(string key, float value) { s_Values[key] = value; Save(); }
        public static void SetString(string key, string value) { s_Values[key] = value; Save(); }
        public static bool HasKey(string key) { return s_Values.ContainsKey(key); }
        public static void DeleteKey(string key) { s_Values.Remove(key); Save(); }
        public static void DeleteAll() { s_Values.Clear(); Save(); }

        public static void Save()
        {
            if (s_File == null) return;
            var lines = new List<string>();
            foreach (var kv in s_Values)
                lines.Add((kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + kv.Key + "\t"
                    + Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
            File.WriteAllLines(s_File, lines);
        }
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
        public static void LoadScene(string sceneName) { Runtime.RequestScene(sceneName); }
        public static Scene GetActiveScene() { return new Scene { name = Runtime.s_ActiveScene }; }
    }
}

namespace UnityEngine.Advertisements
{
    /// <summary>Named by the game's using directive only.</summary>
    public static class Advertisement { }
}

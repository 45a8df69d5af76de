// Stand-in for UnityEngine's static services: Time, PlayerPrefs, Application, Screen, Debug (Unity is not available here).
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        static float s_Time, s_Delta, s_Unscaled, s_UnscaledDelta;
        static int s_Frame;

        public static float time { get { return s_Time; } }
        public static float deltaTime { get { return s_Delta; } }
        public static float unscaledTime { get { return s_Unscaled; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDelta; } }
        public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
        public static int frameCount { get { return s_Frame; } }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            s_Frame++;
            s_UnscaledDelta = dt;
            s_Unscaled += dt;
            s_Delta = dt * timeScale;
            s_Time += s_Delta;
        }
        internal static void Reset()
        {
            s_Time = s_Delta = s_Unscaled = s_UnscaledDelta = 0f;
            s_Frame = 0;
            timeScale = 1f;
        }
    }

    /// <summary>Kept in memory for the life of the process.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

        public static void SetInt(string key, int value) { s_Values[key] = value; }
        public static void SetString(string key, string value) { s_Values[key] = value ?? ""; }
        public static int GetInt(string key, int defaultValue = 0) { return s_Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return s_Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return s_Values.ContainsKey(key); }
        public static void DeleteAll() { s_Values.Clear(); }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, PS3 = 9, XBOX360 = 10, Android = 11, NaCl = 12, LinuxPlayer = 13, FlashPlayer = 15,
        MetroPlayerX86 = 18, MetroPlayerX64 = 19, MetroPlayerARM = 20, WP8Player = 21, BB10Player = 22, TizenPlayer = 23
    }

    public static class Application
    {
        internal static string s_LoadedLevelName = "";
        internal static bool s_QuitRequested;

        /// <summary>
        /// Both answers are fixed, whatever the host is. Unity reports the platform actually
        /// running and whether that is the editor.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        public static bool isEditor { get { return false; } }

        public static string loadedLevelName { get { return s_LoadedLevelName; } }

        public static void LoadLevel(string name) { AssetStore.QueueLoad(name, false); }
        /// <summary>Builds the scene at once (LoadLevel and the Async forms wait for the next frame).</summary>
        public static void LoadLevelAdditive(string name) { Engine.LoadLevelNow(name, true); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return AssetStore.QueueLoad(name, true); }

        public static void Quit()
        {
            s_QuitRequested = true;
            foreach (GameObject go in Engine.LiveObjects())
                foreach (Component c in go.m_Components.ToArray())
                    if (c is MonoBehaviour b && b.m_Awoken) Engine.CallMessage(b, "OnApplicationQuit");
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Both sizes start at 960 by 640 and change only through the internal setters. Unity
        /// reports the real window or display size.
        /// </summary>
        public static int width { get; internal set; } = 960;
        public static int height { get; internal set; } = 640;
    }

    public static class Debug
    {
        static void Write(string tag, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine("[" + tag + "] " + text);
        }
        public static void Log(object message) { Write("Log", message); }
        /// <summary>
        /// The context is dropped and only the message is written. Unity uses the context to link
        /// the entry to that object in the editor.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogException(Exception exception)
        {
            Console.Out.WriteLine("[Error] " + exception);
        }
    }
}

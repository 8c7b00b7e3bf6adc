// Stand-in for the Unity engine (Application, Screen, SystemInfo and their enums): a Linux player of a portrait phone-sized screen.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string condition, string stack, LogType type)
        {
            var h = logMessageReceived;
            if (h == null) return;
            logMessageReceived = null; // a handler that logs must not loop
            try { h(condition, stack, type); } catch (Exception) { }
            finally { logMessageReceived = h + logMessageReceived; }
        }

        /// Settable by the host and tests (the engine's is read-only); GAME_PLATFORM (Android...) names the start's.
        public static RuntimePlatform platform { get; set; } = StartPlatform;
        static RuntimePlatform StartPlatform =>
            Enum.TryParse(Environment.GetEnvironmentVariable("GAME_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.LinuxPlayer;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        /// Set by Quit; the host stops when it sees it.
        public static bool QuitRequested { get; private set; }
        public static string LastOpenedURL { get; private set; }
        /// The host's hook: each address the program opens.
        public static event Action<string> urlOpened;

        public static string persistentDataPath
        {
            get
            {
                var env = Environment.GetEnvironmentVariable("GAME_PREFS_DIR");
                return !string.IsNullOrEmpty(env) ? env
                    : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "Game");
            }
        }
        public static string dataPath => Engine.DataRoot;

        public static void OpenURL(string url) { LastOpenedURL = url; urlOpened?.Invoke(url); }
        public static void Quit() { QuitRequested = true; }
        internal static void Reset() { logMessageReceived = null; QuitRequested = false; LastOpenedURL = null; platform = StartPlatform; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        public static int width => 720;
        public static int height => 1280;
        public static float dpi => 320f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Linux PC";
        public static string operatingSystem => RuntimeInformation.OSDescription;
    }
}

// Stand-in for the Unity engine (UnityEngine.Debug, LogType, Application.logMessageReceived's feed): quiet unless GAME_LOG=1.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static readonly bool verbose = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
        public static int ErrorCount { get; private set; }
        public static string LastError { get; private set; }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert) { ErrorCount++; LastError = text; }
            if (verbose) Console.Error.WriteLine("[" + type + "] " + text);
            // Only exceptions pass a stack trace here, while Unity also gives one for other
            // messages.
            Application.RaiseLog(text, type == LogType.Exception && message is Exception e ? e.StackTrace ?? "" : "", type);
        }
        internal static void Reset() { ErrorCount = 0; LastError = null; }

        public static void Log(object message) => Write(LogType.Log, message);
        /// <summary>
        /// The context object is ignored here, while Unity links it to the console entry.
        /// </summary>
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
    }
}

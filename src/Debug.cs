using System;

/// <summary>
/// The program's own log front: the engine's Debug calls, plus Info and LogInfo for plain information
/// lines. Being in the global namespace, it is the Debug that the files reach beside `using UnityEngine`.
/// </summary>
public static class Debug
{
    public static void Log(object message) { UnityEngine.Debug.Log(message); }
    public static void LogWarning(object message) { UnityEngine.Debug.LogWarning(message); }
    public static void LogWarning(object message, UnityEngine.Object context) { UnityEngine.Debug.LogWarning(message); }
    public static void LogError(object message) { UnityEngine.Debug.LogError(message); }
    public static void LogException(Exception exception) { UnityEngine.Debug.LogException(exception); }
    public static void Info(object message) { UnityEngine.Debug.Log(message); }
    public static void LogInfo(object message) { UnityEngine.Debug.Log(message); }
}

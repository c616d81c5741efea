using System;
using UnityEngine;

/// <summary>
/// Hides UnityEngine.Debug in this project; every log call and DrawLine does nothing and
/// isDebugBuild is always false.
/// </summary>
public static class Debug {
  public static void Break() {}
  public static void Log(object message) {}
  public static void Log(object message, UnityEngine.Object context) {}
  public static void LogWarning(object message) {}
  public static void LogWarning(object message, UnityEngine.Object context) {}
  public static void LogError(object message) {}
  public static void LogError(object message, UnityEngine.Object context) {}
  public static bool isDebugBuild { get { return false; } }
  public static void DrawLine(Vector3 start, Vector3 end, Color color) {}
  public static void LogException(Exception exception, UnityEngine.Object context) {}
  public static void LogException(Exception exception) {}
}

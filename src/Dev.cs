/*
 * Wraps Unity's Debug logging so that messages, warnings and errors are written only in debug
 * builds and are dropped in release builds.
 */
using UnityEngine;

public class Dev : MonoBehaviour {
    public static void Log(object message) {
        if (Debug.isDebugBuild)
            Debug.Log(message);
    }

    public static void LogError(object message) {
        if (Debug.isDebugBuild)
            Debug.LogError(message);
    }
    public static void LogWarning(object message) {
        if (Debug.isDebugBuild)
            Debug.LogWarning(message);
    }
}

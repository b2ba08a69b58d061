/*
 * The framework's log: passes messages on to Unity's Debug.
 */
using UnityEngine;

namespace FennoLix
{
    public static class PDebug
    {
        public static void Log(object message) => Debug.Log(message);
        public static void LogWarning(object message) => Debug.LogWarning(message);
        public static void LogError(object message) => Debug.LogError(message);
    }
}

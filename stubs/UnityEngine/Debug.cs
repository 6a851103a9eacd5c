// Stand-in for the Unity engine (UnityEngine): Debug, logging to standard error; drawing does nothing.
using System;
namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string kind, object m) => Console.Error.WriteLine($"[{kind}] {m}");
        public static void Log(object message) => Write("Log", message);
        /// <summary>
        /// The context object is dropped here, while Unity's Console uses it to select that object
        /// when the message is clicked.
        /// </summary>
        public static void Log(object message, Object context) => Write("Log", message);
        public static void LogFormat(string format, params object[] args) => Write("Log", string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogWarning(object message, Object context) => Write("Warning", message);
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning", string.Format(format, args));
        public static void LogError(object message) => Write("Error", message);
        public static void LogError(object message, Object context) => Write("Error", message);
        public static void LogErrorFormat(string format, params object[] args) => Write("Error", string.Format(format, args));
        public static void LogException(Exception exception) => Write("Exception", exception);
        public static void LogException(Exception exception, Object context) => Write("Exception", exception);
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0) { }
    }
}

// Stand-in for Unity's Debug: log lines go to the host's sink; DrawRay draws nothing.
namespace UnityEngine {
    public static class Debug {
        public static void Log(object message) { Host.Print("log: " + message); }
        public static void LogWarning(object message) { Host.Print("warning: " + message); }
        /// <summary>
        /// The context is dropped here, while Unity links the message to it.
        /// </summary>
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Host.Print("error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}

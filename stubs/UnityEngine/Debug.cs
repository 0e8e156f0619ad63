// Stand-in for UnityEngine.Debug: writes to standard output and raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.RaiseLog(text, "", type);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

        /// <summary>
        /// The context argument is ignored, and this call always stays in the build, unlike
        /// Unity's, which is compiled out unless UNITY_ASSERTIONS is defined.
        /// </summary>
        public static void AssertFormat(bool condition, Object context, string format, params object[] args)
        {
            if (!condition) Write(LogType.Assert, string.Format(format, args));
        }

        /// <summary>Pauses the editor; there is none here.</summary>
        public static void Break() { }
    }
}

// Stand-in for UnityEngine.Debug (Unity engine): log lines written to standard error.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Writes to standard error instead of Unity's console and player log.
    /// </summary>
    public static class Debug
    {
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Console.Error.WriteLine("[Unity] " + Text(message)); }
        public static void LogWarning(object message) { Console.Error.WriteLine("[Unity warning] " + Text(message)); }
        public static void LogError(object message) { Console.Error.WriteLine("[Unity error] " + Text(message)); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("[Unity exception] " + Text(exception)); }
    }
}

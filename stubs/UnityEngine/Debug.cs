// Stand-in for UnityEngine's Debug and its logger (the engine is not on this machine): every
// message goes to Application.logMessageReceived (the player prints them).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Declares only three of the members Unity's ILogger has; Unity's interface also covers
    /// errors, formatted messages, exceptions and log filtering.
    /// </summary>
    public interface ILogger
    {
        void Log(object message);
        void Log(string tag, object message);
        void LogWarning(string tag, object message);
    }

    public class Logger : ILogger
    {
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        public void Log(object message) { Write(LogType.Log, Text(message)); }
        public void Log(string tag, object message) { Write(LogType.Log, tag + ": " + Text(message)); }
        public void Log(LogType logType, object message) { Write(logType, Text(message)); }
        public void LogWarning(string tag, object message) { Write(LogType.Warning, tag + ": " + Text(message)); }
        /// <summary>As the engine's console: the innermost exception, then each outer one as "Rethrow as".</summary>
        public void LogException(Exception exception)
        {
            var inner = exception;
            var stack = "";
            for (var e = exception; e != null; inner = e, e = e.InnerException)
            {
                stack = (e.InnerException == null ? "" : "\nRethrow as " + Name(e) + "\n") + (e.StackTrace ?? "") + stack;
            }
            Application.RaiseLog(Name(inner), stack, LogType.Exception);
        }

        static string Name(Exception e) { return e.GetType().Name + ": " + e.Message; }

        void Write(LogType type, string text)
        {
            Application.RaiseLog(text, type == LogType.Log ? "" : Environment.StackTrace, type);
        }
    }

    public static class Debug
    {
        static readonly Logger logger = new Logger();

        public static ILogger unityLogger { get { return logger; } }

        public static void Log(object message) { logger.Log(message); }
        public static void LogError(object message) { logger.Log(LogType.Error, message); }
        public static void LogException(Exception exception) { logger.LogException(exception); }
    }
}

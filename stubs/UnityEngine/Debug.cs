// Stand-in for UnityEngine's Debug and its logger (the engine is not on this machine): every
// message goes to Application.logMessageReceived (the player prints them; tests read
// StandIn.Engine.Errors).
using System;

namespace UnityEngine
{
    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }

    public interface ILogger : ILogHandler
    {
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        void Log(object message);
        void Log(string tag, object message);
        void Log(LogType logType, object message);
        void Log(LogType logType, string tag, object message);
        void LogWarning(string tag, object message);
        void LogError(string tag, object message);
        void LogException(Exception exception);
        void LogFormat(LogType logType, string format, params object[] args);
    }

    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
        public LogType filterLogType { get; set; } = LogType.Log;
        public ILogHandler logHandler { get; set; }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        public void Log(object message) { Write(LogType.Log, Text(message)); }
        public void Log(string tag, object message) { Write(LogType.Log, tag + ": " + Text(message)); }
        public void Log(LogType logType, object message) { Write(logType, Text(message)); }
        public void Log(LogType logType, string tag, object message) { Write(logType, tag + ": " + Text(message)); }
        public void LogWarning(string tag, object message) { Write(LogType.Warning, tag + ": " + Text(message)); }
        public void LogError(string tag, object message) { Write(LogType.Error, tag + ": " + Text(message)); }
        public void LogException(Exception exception) { LogException(exception, null); }
        public void LogException(Exception exception, Object context)
        {
            if (logEnabled) Debug.Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }
        public void LogFormat(LogType logType, string format, params object[] args) { Write(logType, string.Format(format, args)); }
        public void LogFormat(LogType logType, Object context, string format, params object[] args) { Write(logType, string.Format(format, args)); }

        void Write(LogType type, string text)
        {
            if (logEnabled) Debug.Write(type, text, type == LogType.Log ? "" : Environment.StackTrace);
        }
    }

    public static class Debug
    {
        static readonly Logger logger = new Logger();

        public static ILogger unityLogger { get { return logger; } }

        internal static void Write(LogType type, string text, string stackTrace)
        {
            if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
                StandIn.Engine.Errors.Add(text);
            Application.RaiseLog(text, stackTrace, type);
        }

        public static void Log(object message) { logger.Log(message); }
        public static void Log(object message, Object context) { logger.Log(message); }
        public static void LogFormat(string format, params object[] args) { logger.LogFormat(LogType.Log, format, args); }
        public static void LogWarning(object message) { logger.Log(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { logger.Log(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { logger.LogFormat(LogType.Warning, format, args); }
        public static void LogError(object message) { logger.Log(LogType.Error, message); }
        public static void LogError(object message, Object context) { logger.Log(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { logger.LogFormat(LogType.Error, format, args); }
        public static void LogException(Exception exception) { logger.LogException(exception); }
        public static void LogException(Exception exception, Object context) { logger.LogException(exception); }
        public static void Assert(bool condition) { if (!condition) logger.Log(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) logger.Log(LogType.Assert, message); }
        public static bool isDebugBuild { get { return true; } }
    }
}

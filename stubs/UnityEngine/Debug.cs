// Stand-in for the Unity engine's UnityEngine.Debug and UnityEngine.LogType (not the real engine):
// log lines go to the console (errors and exceptions to standard error; an exception already shown is
// not shown again, as the Unity console's Collapse does) and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        private static readonly System.Collections.Generic.HashSet<string> exceptionsShown = new System.Collections.Generic.HashSet<string>();

        public static bool isDebugBuild
        {
            get { return Environment.GetEnvironmentVariable("GAME_DEBUG_BUILD") == "1"; }
        }

        public static void Log(object message)
        {
            Write(message, LogType.Log);
        }

        public static void LogWarning(object message)
        {
            Write(message, LogType.Warning);
        }

        public static void LogError(object message)
        {
            Write(message, LogType.Error);
        }

        internal static void LogException(Exception exception)
        {
            Write(exception, LogType.Exception);
        }

        private static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            string stackTrace = message is Exception ? ((Exception)message).StackTrace ?? string.Empty : Environment.StackTrace;
            if (type == LogType.Log)
            {
                Console.Out.WriteLine(text);
            }
            else if (type != LogType.Exception || exceptionsShown.Add(text))
            {
                Console.Error.WriteLine(type + ": " + text);
            }
            Application.RaiseLogMessage(text, stackTrace, type);
        }
    }
}

// Stand-in for UnityEngine.Debug: writes to the console and hands each entry to
// Application.logMessageReceived, as Unity's log does.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Write(Convert.ToString(message), string.Empty, LogType.Log);
        }

        public static void LogException(Exception exception)
        {
            Write(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty, LogType.Exception);
        }

        private static void Write(string condition, string stackTrace, LogType type)
        {
            Console.WriteLine(condition);
            Application.RaiseLogMessage(condition, stackTrace, type);
        }
    }
}

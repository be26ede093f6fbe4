using System;

namespace Launcher.Core.Log
{
    /// <summary>
    /// Writes the log lines of the updating process to the console. File, line and member, when
    /// given, say where the line was written from.
    /// </summary>
    public class Logger
    {
        public void Info(string message, string file = null, long line = 0, string member = null)
        {
            Write("INFO", message, file, line, member);
        }

        public void Warning(string message, string file = null, long line = 0, string member = null)
        {
            Write("WARNING", message, file, line, member);
        }

        public void Log(string message, string file = null, long line = 0, string member = null)
        {
            Write("LOG", message, file, line, member);
        }

        public void Error(Exception exception, string message, string file = null, long line = 0, string member = null)
        {
            Write("ERROR", exception == null ? message : message + " " + exception.Message, file, line, member);
        }

        private static void Write(string level, string message, string file, long line, string member)
        {
            Console.WriteLine(file == null ? $"[{level}] {message}" : $"[{level}] {message} ({file}:{line} {member})");
        }
    }
}

using System;
using System.Diagnostics;

namespace AgendaLib.Logging
{
    internal enum LogLevel
    {
        Info,
        Error
    }

    /// <summary>
    /// A named logger: Log writes the message of the level, with the exception when there is one.
    /// </summary>
    internal interface ILog
    {
        bool Log(LogLevel logLevel, Func<string> messageFunc, Exception exception = null);
    }

    internal static class LogExtensions
    {
        public static void Info(this ILog logger, string message)
        {
            logger.Log(LogLevel.Info, () => message);
        }

        public static void Error(this ILog logger, string message)
        {
            logger.Log(LogLevel.Error, () => message);
        }

        public static void ErrorException(this ILog logger, string message, Exception exception)
        {
            logger.Log(LogLevel.Error, () => message, exception);
        }
    }

    /// <summary>
    /// Hands out loggers named after their class; they write to the trace listeners of the
    /// process.
    /// </summary>
    internal static class LogProvider
    {
        public static ILog GetCurrentClassLogger()
        {
            return new TraceLogger(new StackFrame(1, false).GetMethod().DeclaringType.FullName);
        }

        private class TraceLogger : ILog
        {
            private readonly string _name;

            public TraceLogger(string name)
            {
                _name = name;
            }

            public bool Log(LogLevel logLevel, Func<string> messageFunc, Exception exception = null)
            {
                string line = string.Format("{0:u} {1} {2}: {3}", DateTime.Now, logLevel, _name, messageFunc());
                if (exception != null)
                    line += Environment.NewLine + exception;
                Trace.WriteLine(line);
                return true;
            }
        }
    }
}

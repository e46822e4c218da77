/*
 * Gives loggers that turn a message, its optional format arguments and an optional exception into
 * one line with the time, level and logger name, and write it through System.Diagnostics.Trace.
 * Error and Fatal go out as trace errors and lower levels as information. GetCurrentClassLogger
 * names the logger after its caller's class, and the extension methods log at Error level.
 */
using System;
using System.Diagnostics;

namespace SuiviTPLib.Logging
{
    public enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }

    public interface ILog
    {
        bool Log(LogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters);
    }

    /// <summary>
    /// Hands out loggers named after their class; they write to the trace listeners of the
    /// process.
    /// </summary>
    public static class LogProvider
    {
        public static ILog GetCurrentClassLogger()
        {
            // Frame 1 is the method that called this one, so the name is the full name of that
            // method's declaring type.
            return GetLogger(new StackFrame(1, false).GetMethod().DeclaringType.FullName);
        }

        public static ILog GetLogger(string name)
        {
            return new TraceLogger(name);
        }

        private class TraceLogger : ILog
        {
            private readonly string _name;

            public TraceLogger(string name)
            {
                _name = name;
            }

            public bool Log(LogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters)
            {
                // A null message function writes nothing, yet the call still reports success, as
                // every path here does.
                if (messageFunc == null)
                    return true;
                var message = messageFunc();
                // The message goes through string.Format only when arguments are given, so braces
                // in a message logged without arguments are left as they are.
                if (formatParameters != null && formatParameters.Length > 0)
                    message = string.Format(message, formatParameters);
                var line = string.Format("{0:u} [{1}] {2}: {3}", DateTime.Now, logLevel, _name, message);
                if (exception != null)
                    line += Environment.NewLine + exception;
                // This relies on the enum order: Error and Fatal are the only levels at or above
                // Error.
                if (logLevel >= LogLevel.Error)
                    Trace.TraceError(line);
                else
                    Trace.TraceInformation(line);
                return true;
            }
        }
    }

    public static class LogExtensions
    {
        public static void Error(this ILog logger, string message, params object[] formatParameters)
        {
            logger.Log(LogLevel.Error, () => message, null, formatParameters);
        }

        public static void ErrorException(this ILog logger, string message, Exception exception, params object[] formatParameters)
        {
            logger.Log(LogLevel.Error, () => message, exception, formatParameters);
        }
    }
}

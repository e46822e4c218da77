using System;

namespace BeldaZo.Manager.Logging
{
    /// <summary>
    /// Represents the method that will be called whenever a log message is written to.
    /// </summary>
    /// <param name="logLevel">the log level</param>
    /// <param name="messageFunc">the message to log</param>
    /// <param name="exception">an optional exception</param>
    /// <param name="formatParameters">optional parameters if the message is a format string</param>
    /// <returns>true if the message has been successfully logged</returns>
    public delegate bool Logger(LogLevel logLevel, Func<string> messageFunc, Exception exception = null,
        params object[] formatParameters);
}

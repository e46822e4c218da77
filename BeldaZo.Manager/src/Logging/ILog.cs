using System;

namespace BeldaZo.Manager.Logging
{
    /// <summary>
    /// A single Log method serves both as a level check and as the write call.
    /// </summary>
    interface ILog 
    { 
        /// <summary>Log a message the specified log level.</summary>
        /// <param name="logLevel">The log level.</param>
        /// <param name="messageFunc">The message function. Delegate

        ///  returns string.</param>

        /// <param name="exception">An optional exception.</param>
        /// <param name="formatParameters">Optional format parameters for the message</param>
        /// <returns>true if the message was logged. Otherwise false.</returns>
        /// <remarks>
        /// Note to implementers: the message func should not be called if the loglevel is not enabled
        /// so as not to incur performance penalties.
        /// 
        /// To check IsEnabled call Log with only LogLevel and check the return value, no message will be logged.
        /// </remarks>
        bool Log(LogLevel logLevel, Func<string> messageFunc, Exception exception = null,
                    params object[] formatParameters);
    }
}

/*
 * Logging contract: messages are written at an ELogLevel, either through the generic Write
 * overloads or through per-level shortcuts that may add a header. Subscribers are notified through
 * the OnNewLogMessage event. An Exception can be attached, and the stack trace is optional and off
 * by default.
 */
using System;

namespace CalbeVo.Diagnostic
{
    public delegate void DelegateNewLogMessageHandler(object sender, LogMessageEventArgs e);

    public interface ILogManager
    {
        /// <summary>
        /// Threshold holds an ELogLevel, whose numeric values order DEBUG below INFO, WARNING,
        /// ERROR and FATAL.
        /// </summary>
        ELogLevel Threshold { get; set; }

        void Write(ELogLevel level, String message);
        void Write(ELogLevel level, String message, Exception ex, bool stackTrace = false);

        void Fatal(String message);
        void Fatal(String header, string message);
        void Fatal(String message, Exception ex, bool stackTrace = false);
        void Fatal(String header, string message, Exception ex, bool stackTrace = false);

        void Error(String message);
        void Error(String header, string message);
        void Error(String message, Exception ex, bool stackTrace = false);
        void Error(String header, string message, Exception ex, bool stackTrace = false);

        void Warning(String message);
        void Warning(String header, string message);
        void Warning(String message, Exception ex, bool stackTrace = false);
        void Warning(String header, string message, Exception ex, bool stackTrace = false);

        /// <summary>
        /// Info and Debug have no overloads taking an Exception, unlike the three higher levels.
        /// </summary>
        void Info(String message);
        void Info(String header, string message);

        void Debug(String message);
        void Debug(String header, string message);

        event DelegateNewLogMessageHandler OnNewLogMessage;
    }
}

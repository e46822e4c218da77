/*
 * Base logger that funnels every level helper into one virtual Write. That Write hands formatting
 * and output to the subclass's DoWrite and then raises OnNewLogMessage. Header overloads join
 * their two strings as "header => message". The public Write methods raise the event, but calls
 * made through the ILogManager interface go straight to DoWrite and raise nothing.
 */
using System;

namespace CalbeVo.Diagnostic
{
    public abstract class LogManagerRoot : ILogManager
    {
        protected abstract void DoWrite(ELogLevel level, string message, Exception ex, bool stackTrace);

        #region Events

        public event DelegateNewLogMessageHandler OnNewLogMessage;

        #endregion Events

        /// <summary>
        /// The event fires after DoWrite at any level, even when the subclass drops the message for
        /// being under Threshold, and it carries no stack trace flag; if DoWrite throws, no event
        /// is raised.
        /// </summary>
        public virtual void Write(ELogLevel level, string message, Exception ex, bool stackTrace = false)
        {
            DoWrite(level, message, ex, stackTrace);

            OnNewLogMessage?.Invoke(this, new LogMessageEventArgs { LogLevel = level, Message = message, Exception = ex });
        }

        public virtual ELogLevel Threshold { get; set; }

        /// <summary>
        /// Resolves to the virtual four-argument Write with no exception and the stack trace flag
        /// left at false.
        /// </summary>
        public void Write(ELogLevel level, string message)
        {
            Write(level, message, null);
        }

        public void Fatal(string message)
        {
            Write(ELogLevel.FATAL, message, null, false);
        }

        /// <summary>
        /// For example, header "Init" and message "failed" are logged as "Init =&gt; failed".
        /// </summary>
        public void Fatal(string header, string message)
        {
            Write(ELogLevel.FATAL, header + " => " + message);
        }

        public void Fatal(string message, Exception ex, bool stackTrace = false)
        {
            Write(ELogLevel.FATAL, message, ex, stackTrace);
        }

        public void Fatal(string header, string message, Exception ex, bool stackTrace = false)
        {
            Write(ELogLevel.FATAL, header + " => " + message, ex, stackTrace);
        }

        public void Error(string message)
        {
            Write(ELogLevel.ERROR, message, null, false);
        }

        public void Error(string header, string message)
        {
            Write(ELogLevel.ERROR, header + " => " + message, null);
        }

        public void Error(string message, Exception ex, bool stackTrace = false)
        {
            Write(ELogLevel.ERROR, message, ex, stackTrace);
        }

        public void Error(string header, string message, Exception ex, bool stackTrace = false)
        {
            Write(ELogLevel.ERROR, header + " => " + message, ex, stackTrace);
        }

        public void Warning(string message)
        {
            Write(ELogLevel.WARNING, message, null, false);
        }

        public void Warning(string header, string message)
        {
            Write(ELogLevel.WARNING, header + " => " + message, null, false);
        }

        public void Warning(string message, Exception ex, bool stackTrace = false)
        {
            Write(ELogLevel.WARNING, message, ex, stackTrace);
        }

        public void Warning(string header, string message, Exception ex, bool stackTrace = false)
        {
            Write(ELogLevel.WARNING, header + " => " + message, ex, stackTrace);
        }

        /// <summary>
        /// Info and Debug have no exception overloads; they go through the two-argument Write.
        /// </summary>
        public void Info(string message)
        {
            Write(ELogLevel.INFO, message);
        }

        public void Info(string header, string message)
        {
            Write(ELogLevel.INFO, header + " => " + message);
        }

        public void Debug(string message)
        {
            Write(ELogLevel.DEBUG, message);
        }

        public void Debug(string header, string message)
        {
            Write(ELogLevel.DEBUG, header + " => " + message);
        }

        /// <summary>
        /// Calls through the interface skip the virtual Write, so overrides of it and
        /// OnNewLogMessage subscribers never see them.
        /// </summary>
        void ILogManager.Write(ELogLevel level, string message, Exception ex, bool stackTrace)
        {
            DoWrite(level, message, ex, stackTrace);
        }
    }
}

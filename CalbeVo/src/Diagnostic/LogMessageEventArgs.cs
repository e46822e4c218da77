/*
 * Level, message and exception of a logged entry, set within this assembly and read by event
 * handlers.
 */
using System;

namespace CalbeVo.Diagnostic
{
    public class LogMessageEventArgs : EventArgs
    {
        public ELogLevel LogLevel { get; internal set; }

        public string Message { get; internal set; }

        public Exception Exception { get; internal set; }
    }
}

/*
 * Formats one log line from the local time, a level label and the message. When an exception is
 * given, it appends that exception's message, its direct inner exception's message and, on
 * request, stack traces.
 */
using System;

namespace CalbeVo.Diagnostic
{
    public class LogMessageBuilder
    {
        public static string Write(ELogLevel level, string message, Exception ex, bool showStackTrace = false)
        {
            // Build des messages
            var content = DateTime.Now.ToString("yyyy-MM-dd H:mm:ss:ffff") + " -- " + LevelToString(level) + " : " + message;
            // The H pattern gives hours without a leading zero, and four fraction digits follow a
            // colon, as in 9:05:07:1234; without an exception the line ends at the message.
            if (ex != null)
            {
                content += " ** EXCEPTION : " + ex.Message + (showStackTrace ? Environment.NewLine + ex.StackTrace : "");
                // Only the direct inner exception is reported; deeper ones in the chain are not
                // walked.
                if (ex.InnerException != null) content += " ** INNER EX : " + ex.InnerException.Message + (showStackTrace ? Environment.NewLine + ex.InnerException.StackTrace : "");
                if (showStackTrace && !string.IsNullOrWhiteSpace(ex.StackTrace))
                {
                    content += Environment.NewLine + "-------------BEGIN STACK TRACE ------------------";
                    content += ex.StackTrace;
                    content += Environment.NewLine + "------------- END STACK TRACE   -----------------";
                }
            }
            return content;
        }

        private static string LevelToString(ELogLevel level)
        {
            // The DEBUG, INFO and WARN labels carry a trailing space, and any value outside these
            // five cases falls back to the DEBUG label.
            switch (level)
            {
                case ELogLevel.DEBUG:
                    return "DEBUG ";

                case ELogLevel.INFO:
                    return "INFO ";

                case ELogLevel.WARNING:
                    return "WARN ";

                case ELogLevel.ERROR:
                    return "ERROR";

                case ELogLevel.FATAL:
                    return "FATAL";
            }
            return "DEBUG ";
        }
    }
}

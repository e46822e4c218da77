/*
 * Gives any ILogManager level helpers built on its four-argument Write, joining header and message
 * as "header => message"; every overload here that takes an exception passes false for the stack
 * trace flag. On a variable typed as LogManagerRoot, that class's own instance methods with
 * matching signatures win over these extensions. Those go through its virtual Write and raise
 * OnNewLogMessage, while these extensions reach its explicit interface Write, which calls DoWrite
 * only.
 */
using System;

using CalbeVo.Diagnostic;

namespace CalbeVo.Extensions
{
    public static class LoggerExtensions
    {
        /// <summary>
        /// Only this overload checks for a null logger and then does nothing; the others call Write
        /// on it directly, so a null logger throws NullReferenceException.
        /// </summary>
        public static void Write(this ILogManager logger, ELogLevel level, string message, Exception ex)
        {
            if (logger != null)
                logger.Write(level, message, ex, false);
        }

        public static void Write(this ILogManager logger, ELogLevel level, string message)
        {
            logger.Write(level, message, null, false);
        }

        /// <summary>
        /// Fatal, Error and Warning each come in four shapes: message, header plus message, and
        /// either of those with an exception.
        /// </summary>
        public static void Fatal(this ILogManager logger, string message)
        {
            logger.Write(ELogLevel.FATAL, message, null, false);
        }

        public static void Fatal(this ILogManager logger, string header, string message)
        {
            logger.Write(ELogLevel.FATAL, header + " => " + message, null, false);
        }

        public static void Fatal(this ILogManager logger, string message, Exception ex)
        {
            logger.Write(ELogLevel.FATAL, message, ex, false);
        }

        public static void Fatal(this ILogManager logger, string header, string message, Exception ex)
        {
            logger.Write(ELogLevel.FATAL, header + " => " + message, ex, false);
        }

        public static void Error(this ILogManager logger, string message)
        {
            logger.Write(ELogLevel.ERROR, message, null, false);
        }

        public static void Error(this ILogManager logger, string header, string message)
        {
            logger.Write(ELogLevel.ERROR, header + " => " + message, null, false);
        }

        public static void Error(this ILogManager logger, string message, Exception ex)
        {
            logger.Write(ELogLevel.ERROR, message, ex, false);
        }

        public static void Error(this ILogManager logger, string header, string message, Exception ex)
        {
            logger.Write(ELogLevel.ERROR, header + " => " + message, ex, false);
        }

        public static void Warning(this ILogManager logger, string message)
        {
            logger.Write(ELogLevel.WARNING, message, null, false);
        }

        public static void Warning(this ILogManager logger, string header, string message)
        {
            logger.Write(ELogLevel.WARNING, header + " => " + message, null, false);
        }

        public static void Warning(this ILogManager logger, string message, Exception ex)
        {
            logger.Write(ELogLevel.WARNING, message, ex, false);
        }

        public static void Warning(this ILogManager logger, string header, string message, Exception ex)
        {
            logger.Write(ELogLevel.WARNING, header + " => " + message, ex, false);
        }

        /// <summary>
        /// Info has no exception overload here; the call resolves to a Write taking only level and
        /// message.
        /// </summary>
        public static void Info(this ILogManager logger, string message)
        {
            logger.Write(ELogLevel.INFO, message);
        }

        public static void Info(this ILogManager logger, string header, string message)
        {
            logger.Write(ELogLevel.INFO, header + " => " + message);
        }
    }
}

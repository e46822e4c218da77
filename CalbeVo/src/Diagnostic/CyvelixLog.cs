using System;

namespace CalbeVo.Diagnostic
{
    /// <summary>
    /// Log shared by the library's static helpers, which have no logger handed to them; it writes
    /// to the console.
    /// </summary>
    public static class CyvelixLog
    {
        private static readonly ILogManager Logger = new ConsoleLogManager();

        public static void Info(string message)
        {
            Logger.Info(message);
        }

        public static void Error(string message)
        {
            Logger.Error(message);
        }

        public static void Error(string message, Exception ex)
        {
            Logger.Error(message, ex);
        }
    }
}

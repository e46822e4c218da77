/*
 * Prints formatted log lines to the console and drops levels below Threshold; only ERROR goes to
 * standard error, and every other level, FATAL included, goes to standard output.
 */
using System;

namespace CalbeVo.Diagnostic
{
    public class ConsoleLogManager : LogManagerRoot
    {
        protected override void DoWrite(ELogLevel level, string message, Exception ex, bool stackTrace = false)
        {
            var content = LogMessageBuilder.Write(level, message, ex, stackTrace);

            if (level >= Threshold) // le message doit être enregistrer
            {
                if (level == ELogLevel.ERROR)
                    Console.Error.WriteLine(content);
                else
                    Console.Out.WriteLine(content);
            }
        }
    }
}

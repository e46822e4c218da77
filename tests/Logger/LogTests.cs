/*
 * Gets the shared logger from Logger.Log, writes one message, then reads the day's file under
 * LOG/BridgeToolLog in the current directory. It expects the start-up and purge lines written when
 * the logger was created.
 */
using System;
using System.IO;
using Xunit;

namespace Tests.LoggerTests
{
    public class LogTests
    {
        [Fact]
        public void Logger_writes_the_day_file_and_runs_the_purge()
        {
            var logger = Logger.Log.Logger;
            logger.Information("test du journal");

            var file = Path.Combine(Directory.GetCurrentDirectory(), "LOG", "BridgeToolLog", "BridgeTool-" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
            string text;
            // FileShare.ReadWrite lets the test read the file while the logger still holds it open
            // for writing.
            using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
                text = reader.ReadToEnd();

            // Each read of Logger.Log.Logger returns the same instance.
            Assert.Same(logger, Logger.Log.Logger);
            Assert.Contains("[Information] ============== Initialisation du Logger", text);
            Assert.Contains("============== Purge des fichiers de log ==================> OK", text);
            Assert.Contains("test du journal", text);
        }
    }
}

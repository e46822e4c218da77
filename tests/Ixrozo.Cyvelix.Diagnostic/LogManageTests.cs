/*
 * Writes a log4net configuration to a fresh temporary folder and hands it to LogManage.InitLog. It
 * then logs at two levels and through ExceptionManager, and reads the file back to check what
 * passed the INFO threshold.
 */
using System;
using System.IO;
using Ixrozo.Cyvelix.Diagnostic.Log;
using Ixrozo.Cyvelix.Exception;
using Xunit;

namespace Tests.IxrozoCyvelixDiagnostic
{
    public class LogManageTests
    {
        [Fact]
        public void LogFollowsTheConfiguredLevelAndRecordsExceptions()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cyvelix-log-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string logFile = Path.Combine(dir, "Cyvelix.log");
            string configFile = Path.Combine(dir, "log4net.config");
            // The layout writes one "LEVEL message" line per entry, which the assertions match.
            // MinimalLock opens the file only while writing, so ReadAllText can read it while the
            // appender stays configured.
            File.WriteAllText(configFile,
                "<log4net>\n" +
                "  <appender name=\"File\" type=\"log4net.Appender.FileAppender\">\n" +
                "    <file value=\"" + logFile + "\" />\n" +
                "    <lockingModel type=\"log4net.Appender.FileAppender+MinimalLock\" />\n" +
                "    <layout type=\"log4net.Layout.PatternLayout\"><conversionPattern value=\"%level %message%newline\" /></layout>\n" +
                "  </appender>\n" +
                "  <root><level value=\"INFO\" /><appender-ref ref=\"File\" /></root>\n" +
                "</log4net>\n");

            Assert.True(LogManage.InitLog(configFile));
            Assert.True(LogManage.IsInit);

            LogManage.WriteLog(LogManage.LogLevel.Debug, "below the threshold");
            LogManage.WriteLog(LogManage.LogLevel.Warn, "fauteuil 2 indisponible");
            // An exception handed to ExceptionManager yields two ERROR lines: one with its type
            // and message and one with its stack trace.
            ExceptionManager.CatchException(new InvalidOperationException("base absente"));

            string log = File.ReadAllText(logFile);
            // InitLog itself logs this line at INFO.
            Assert.Contains("INFO Démarrage de Cyvelix", log);
            Assert.DoesNotContain("below the threshold", log);
            Assert.Contains("WARN fauteuil 2 indisponible", log);
            Assert.Contains("ERROR Exception InvalidOperationException : base absente [", log);
            Assert.Contains("ERROR Exception StackTrace : [", log);
        }
    }
}

using System;
using System.IO;
using System.Text;

namespace CalbeVo.Diagnostic
{
    /// <summary>
    /// Writes the messages at or above Threshold to a log file, one line each, as
    /// LogMessageBuilder lays them out. With append false the file is emptied when the manager is
    /// built; with keepOpen the file stays open between writes, otherwise it is opened for each
    /// one. Built without a file, the manager writes to the trace listeners.
    /// </summary>
    public class LogManager : LogManagerRoot
    {
        private readonly object _sync = new object();
        private readonly string _logFile;
        private readonly bool _keepOpen;
        private StreamWriter _writer;

        public LogManager()
        {
        }

        public LogManager(string logFile, bool append = false, bool keepOpen = true)
        {
            _logFile = logFile;
            _keepOpen = keepOpen;

            var directory = Path.GetDirectoryName(logFile);
            if (!string.IsNullOrEmpty(directory))
                Directory.CreateDirectory(directory);
            if (!append)
                System.IO.File.WriteAllText(logFile, string.Empty);
        }

        protected override void DoWrite(ELogLevel level, string message, Exception ex, bool stackTrace = false)
        {
            if (level < Threshold)
                return;

            var content = LogMessageBuilder.Write(level, message, ex, stackTrace);

            if (_logFile == null)
            {
                System.Diagnostics.Trace.WriteLine(content);
                return;
            }

            lock (_sync)
            {
                if (_writer == null)
                    _writer = new StreamWriter(_logFile, true, Encoding.UTF8) { AutoFlush = true };
                _writer.WriteLine(content);
                if (!_keepOpen)
                {
                    _writer.Dispose();
                    _writer = null;
                }
            }
        }
    }
}

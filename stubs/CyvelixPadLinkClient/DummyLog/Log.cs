// Stand-in for the pad maker's link client library (not available): its log, written to Trace.
using System.Diagnostics;

namespace CyvelixPadLinkClient.DummyLog
{
    public class Log
    {
        private static readonly Log logger = new Log();

        public static Log GetLogger()
        {
            return logger;
        }

        public void Debug(string message)
        {
            Trace.WriteLine("DEBUG " + message);
        }

        public void Fatal(string message)
        {
            Trace.WriteLine("FATAL " + message);
        }
    }
}

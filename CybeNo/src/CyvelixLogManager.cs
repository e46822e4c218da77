/*
 * Log manager built on LogManager, with a static CurrentContext property that callers can set to
 * share one instance.
 */
using CalbeVo.Diagnostic;

namespace CybeNo
{
    public class CyvelixLogManager : LogManager, ICyvelixLogManager
    {
        static public CyvelixLogManager CurrentContext { get; set; }
        public CyvelixLogManager()
        {
        }

        public CyvelixLogManager(string logFile, bool append = false, bool keepOpen = true) : base(logFile, append, keepOpen)
        { }

    }
}

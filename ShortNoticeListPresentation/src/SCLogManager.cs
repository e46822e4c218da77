using System;
using CalbeVo.Diagnostic;

namespace ShortNoticeList
{
    /// <summary>
    /// The log of the short-notice list, registered under this name and as ILogManager.
    /// </summary>
    public interface ISCLogManager : ILogManager
    {
    }

    /// <summary>
    /// One log file a run, under the common application data of the suite.
    /// </summary>
    public class SCLogManager : LogManager, ISCLogManager
    {
        private static SCLogManager _currentContext;

        public SCLogManager(string logFile) : base(logFile, true, true)
        {
        }

        /// <summary>
        /// The log shared by every service and view model of the list, made on first use.
        /// </summary>
        public static SCLogManager CurrentContext
        {
            get
            {
                return _currentContext ?? (_currentContext = new SCLogManager(System.IO.Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "Cyvelix Software", "ShortNoticeList", "log", "ShortNoticeList_" + DateTime.Now.ToString("yyyy_MM_dd__HH_mm_ss") + ".log")));
            }
        }
    }
}

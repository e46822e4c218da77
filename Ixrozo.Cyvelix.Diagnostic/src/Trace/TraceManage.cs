/*
 * Sends trace messages both to the shared log through LogManage.WriteLog and to a separate log4net
 * logger named "traceRoot". Callers must set IsTraceActive to true before calling
 * InitTraceManager; until both have happened, WriteTrace does nothing. Initialization also
 * redirects Console output into the in-memory StreamTraceWriter, so later Console writes collect
 * there instead of reaching the console.
 */
namespace Ixrozo.Cyvelix.Diagnostic.Trace
{
    using System;
    using System.IO;
    using System.Globalization;
    using log4net;
    using log4net.Config;
    using Ixrozo.Cyvelix.Diagnostic.Log;

    sealed public class TraceManage
    {
        static ILog traceRoot = null;
        static bool isTraceActive = false;
        /// <summary>
        /// The field is public and settable, so a writer assigned before initialization is reused
        /// as the Console target instead of a new one.
        /// </summary>
        public static StringWriter StreamTraceWriter = null;

        private TraceManage() 
        {
        }

        public static bool IsTraceActive
        {
            get { return isTraceActive; }
            set { isTraceActive = value; }
        }

        /// <summary>
        /// Returns true even when tracing is inactive and nothing was done. A second call after
        /// success does nothing because traceRoot is already set. Errors are logged through
        /// LogManage and reported as false.
        /// </summary>
        public static bool InitTraceManager() {
            try
            {
                if ( IsTraceActive && traceRoot == null )
                {
                    traceRoot = LogManager.GetLogger("traceRoot");
                    if(StreamTraceWriter == null)
                    { 
                        StreamTraceWriter = new StringWriter(CultureInfo.InvariantCulture) ; 
                    }
                    Console.SetOut(StreamTraceWriter);

                    WriteTrace(LogManage.LogLevel.Debug, "Initialisation des traces");
                }
                return true;
            }
            catch( Exception exc )
            {
                LogManage.LogException( exc );
                return false;
            }
        }

        public static void WriteTrace(LogManage.LogLevel msgLevel, string msgTrace)
        {
            try
            {
                // Clearing IsTraceActive after initialization stops output while traceRoot is
                // kept. Setting it again resumes tracing without another init.
                if (IsTraceActive && traceRoot != null)
                {
                    LogManage.WriteLog(msgLevel, msgTrace);

                    switch (msgLevel)
                    {
                        case LogManage.LogLevel.Debug:
                            traceRoot.Debug(msgTrace);
                            break;
                        case LogManage.LogLevel.Info:
                            traceRoot.Info(msgTrace);
                            break;
                        case LogManage.LogLevel.Warn:
                            traceRoot.Warn(msgTrace);
                            break;
                        case LogManage.LogLevel.Error:
                            traceRoot.Error(msgTrace);
                            break;
                        case LogManage.LogLevel.Fatal:
                            traceRoot.Fatal(msgTrace);
                            break;
                    }
                }
            }
            catch ( Exception exc )
            {
                LogManage.LogException( exc );
            }
        }
    }
}

/*
 * Logger built on LogManager. Its static Log property holds the logger that other classes, such as
 * SmsContent, call.
 */
using CalbeVo.Diagnostic;

namespace OblaDor.Sms.Framework
{
	public class SmsLogManager : LogManager, ISmsLogManager
	{
        public static ILogManager Log { get; set; }

      

        public SmsLogManager() { }

        public SmsLogManager(string logFile, bool append = false, bool keepOpen = true) : 
            base(logFile, append, keepOpen) { }

        public SmsLogManager(ILogManager logger)
        {
            Log = logger;
        }

        /// <summary>
        /// The explicit ILogManager event passes each subscription on to the base class event.
        /// </summary>
        event DelegateNewLogMessageHandler ILogManager.OnNewLogMessage
        {
            add { base.OnNewLogMessage += value; }
            remove { base.OnNewLogMessage -= value; }
        }

      
    }
}

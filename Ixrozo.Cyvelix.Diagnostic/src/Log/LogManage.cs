/*
 * Wraps a log4net logger named "root" in static methods that map a five-value level enum onto it.
 * InitLog loads the log4net XML configuration, writes a startup banner and may override the
 * repository threshold from a registry value. WriteLog and LogException build the message text,
 * optionally adding a trimmed view of the current call stack from CleanStackTrace. Both swallow
 * every failure, so they never throw into callers. All state lives in static fields shared across
 * the process.
 */
namespace Ixrozo.Cyvelix.Diagnostic.Log
{
    using System;
    using System.IO;
    using System.Text;
    using System.Diagnostics;
    using log4net;
    using log4net.Core;
    using log4net.Config;
    using Microsoft.Win32;

    public sealed class LogManage
    {
        public enum LogLevel
        {
            Debug,
            Info,
            Warn,
            Error,
            Fatal
        }

        private static bool isInit = false;

        static private DateTime lastLogTime;
        public static readonly ILog LogRoot = LogManager.GetLogger("root");

        private LogManage()
        {
        }

        static public bool IsInit
        {
            get { return isInit; }
        }


        /// <summary>
        /// A null path makes FileInfo throw ArgumentNullException, which reaches the caller. Any
        /// other failure, such as a registry value that is not a string, returns false and leaves
        /// IsInit false.
        /// </summary>
        public static bool InitLog(string configurationFile)
        {
            try
            {
                XmlConfigurator.Configure(new FileInfo(configurationFile));

                // The banner is written before the registry threshold is applied, so only the
                // configuration file's threshold filters it.
                WriteLog(LogLevel.Info, "**********************************************************************************************************************");
                WriteLog(LogLevel.Info, "Démarrage de Cyvelix");

                string logLevel = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\IXROZO\Cyvelix", "LogLevel", "");
                // Only the five exact upper-case names change the threshold. A missing value, or
                // text such as "debug" or "FATAL", keeps the threshold from the configuration
                // file.
                if (!string.IsNullOrEmpty(logLevel))
                {
                    switch (logLevel)
                    {
                        case "ALL":
                            LogManager.GetRepository().Threshold = Level.All;
                            break;
                        case "DEBUG":
                            LogManager.GetRepository().Threshold = Level.Debug;
                            break;
                        case "INFO":
                            LogManager.GetRepository().Threshold = Level.Info;
                            break;
                        case "WARN":
                            LogManager.GetRepository().Threshold = Level.Warn;
                            break;
                        case "ERROR":
                            LogManager.GetRepository().Threshold = Level.Error;
                            break;
                    }
                }

                isInit = true;
                lastLogTime = DateTime.Now;
                return true;
            }
            catch (ArgumentNullException exc)
            {
                throw exc;
            }
            catch
            {
                return false;
            }
        }

        public static void WriteLog(LogLevel msgLevel, string msgLog)
        {
            WriteLog(msgLevel, msgLog, false);
        }

        public static void WriteLog( LogLevel msgLevel, string msgLog, bool withStack )
        {
            try
            {

                if ( withStack )
                {
                    // Skips the first three stack lines that contain "Ixrozo.", which are taken
                    // to be this logging plumbing, so the appended stack starts in the calling
                    // code.
                    string cleanStack = CleanStackTrace( 3 );
                    // The stack is cut to at most 2000 characters, so a 2500-character stack keeps
                    // its first 2000. Its line breaks become "/" so the entry stays on one line.
                    cleanStack = cleanStack.Substring( 0, Math.Min( 2000, cleanStack.Length ) ).Replace( System.Environment.NewLine, "/" );
                    msgLog = msgLog + " [" + cleanStack + "]";
                }

                // An enum value outside the five members matches no case, so nothing is logged.
                switch (msgLevel)
                {
                    case LogLevel.Debug :
                        LogRoot.Debug(msgLog);
                        break;

                    case LogLevel.Info :
                        LogRoot.Info(msgLog);
                        break;

                    case LogLevel.Warn :
                        LogRoot.Warn(msgLog);
                        break;

                    case LogLevel.Error :
                        LogRoot.Error(msgLog);
                        break;

                    case LogLevel.Fatal :
                        LogRoot.Fatal(msgLog);
                        break;

                }
            }
            catch { }
        }



        /// <summary>
        /// Writes two Error entries. The first holds the type, the message and the trimmed stack of
        /// the code calling LogException; the second holds the exception's own stack trace from
        /// where it was thrown. A null exception writes nothing.
        /// </summary>
        public static void LogException( Exception ex )
        {
            try
            {
                if ( ex != null )
                {
                    string stackInfos = CleanStackTrace(3);
                    stackInfos = stackInfos.Substring(0, Math.Min(2000, stackInfos.Length)).Replace( System.Environment.NewLine, "/");

                    LogRoot.Error( "Exception " + ex.GetType().Name + " : " + ex.Message + " [" + stackInfos + "]" );

                    LogRoot.Error( "Exception StackTrace : [" + ex.StackTrace + "]" );
                }
            } catch { }
        }


        /// <summary>
        /// forceInit only resets the shared lastLogTime before the message goes to the one-argument
        /// overload.
        /// </summary>
        public static void TimingLog(string msgLog, bool forceInit)
        {
            if (forceInit)
                lastLogTime = DateTime.MinValue;

            TimingLog(msgLog);
        }

        public static void TimingLog(string msgLog)
        {
        }

        /// <summary>
        /// Drops matching lines while nbLine is below excludeNFirst, then appends each later one,
        /// with a line break before all but the first kept line. With excludeNFirst 3 and matching
        /// lines L1 to L5, L1 to L3 are dropped and the result is L4, a line break, then L5. Three
        /// or fewer matches give an empty string.
        /// </summary>
        private static string CleanStackTrace( int excludeNFirst )
        {
            StringBuilder result = new StringBuilder( 2000 );
            int nbLine = 0;
            // Environment.StackTrace also includes framework frames; only lines containing
            // "Ixrozo." are kept, and the first excludeNFirst of those are dropped.
            string [] stacks = Environment.StackTrace.Split( new string [] {Environment.NewLine}, StringSplitOptions.None );
            foreach ( string line in stacks )
            {
                if ( line.Contains( "Ixrozo." ) )
                {
                    if ( nbLine < excludeNFirst )
                    {
                        nbLine ++;
                    }
                    else
                    {
                        if ( nbLine > excludeNFirst )
                            result.Append( Environment.NewLine );
                        result.Append( line );
                        nbLine ++;
                    }
                }
            }
            return result.ToString();
        }
    }

}

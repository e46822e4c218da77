/*
 * Builds one Serilog logger lazily on first read of Logger, writing Debug-and-above events to
 * daily rolling files under a relative LOG folder, then deletes older log files there. The bInit
 * flag makes setup run once; later reads return the cached instance.
 */
using Serilog;
using Serilog.Events;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.IO.Pipes;
using static System.Net.Mime.MediaTypeNames;

namespace Logger
{
    public class Log
    {
		static bool bInit = true;

		private static ILogger log;

		public static ILogger Logger {
			get {

				if (bInit) {
					log = new LoggerConfiguration()
						.MinimumLevel.Debug()
						.WriteTo.RollingFile("LOG\\BridgeToolLog\\BridgeTool-{Date}.txt",
						LogEventLevel.Verbose,
                        outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level}] {Message}{NewLine}{Exception}",
                        fileSizeLimitBytes: 1073741824,
                        retainedFileCountLimit: 31)
						.CreateLogger();

					log.Information("============== Initialisation du Logger ==================> OK");

					// Runs only after log is assigned, because the purge reports its result
					// through it.
					PurgeLogFiles();

					bInit = false;
				}
				return log;
			} 
		}

		private static void PurgeLogFiles()
        {
			try
			{
				System.IO.DirectoryInfo di = new System.IO.DirectoryInfo("LOG\\BridgeToolLog\\");
				foreach (System.IO.FileInfo file in di.GetFiles())
				{
					if (file.Name.Contains("BridgeTool"))
					{
						// Age is judged by creation time: a file created 15 days ago is deleted,
						// one created 13 days ago is kept.
						if (file.CreationTime < DateTime.Now.AddDays(-14))
                        {
							System.IO.File.Delete(file.FullName);
						}
					}
				}
				log.Information("============== Purge des fichiers de log ==================> OK");
			}
			catch (Exception e)
			{
				// Any failure ends the whole purge; it is logged and not rethrown, so the getter
				// still returns the logger.
				log.Error("Erreur lors de l'exécution de la méthode PurgeLogFiles");
				log.Error(e.Message);
			}

		}
	}
}

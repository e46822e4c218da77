/*
 * Supplies the file-system locations used by the Dynamik components: a shared local data folder
 * under the common application-data directory, install and data folders read from the registry,
 * and a fixed program-files path chosen by OS bitness. CreateDirectory makes the local data folder
 * on demand, before ManagerActu creates its JSON file there.
 */
using CalbeVo.Diagnostic;
using Microsoft.Win32;
using System;


namespace Manager_Dynamik
{
    public class PathManager : IPathService
    {
        private readonly ILogManager _logger;

        /// <summary>
        /// Ends with a backslash because callers append file names to it by plain concatenation.
        /// </summary>
        public static string PathDirectoryLocalData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Cyvelix Software\datas\";
        public static string PathCyvelixDynamik
        {
            get => GetPathDynamik();
        }

        public PathManager(ILogManager logManager)
        {
            _logger = logManager;
        }

        public string GetPathDataCyvelix()
        {
            string path;
            // Récupération du chemin du dossier Datas
            if (Environment.Is64BitOperatingSystem)
            {
                // On a 64-bit OS the WOW6432Node key is read, where 32-bit installs register their
                // settings. Registry.GetValue returns the given default when the value is absent
                // but returns null when the key itself is missing, and the coalesce below handles
                // that null.
                path = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Cyvelix\Cyvelix", "Datas", @"C:\juliew\");
            }
            else
            {
                path = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Cyvelix\Cyvelix", "Datas", @"C:\juliew\");
            }
            path = path ?? @"C:\juliew\datas\";
            return path;
        }

        public string GetPathCyvelix()
        {
            string path;
            // Récupération du chemin du dossier programme
            if (Environment.Is64BitOperatingSystem)
            {
                // Same lookup as GetPathDataCyvelix, but reads the Prg value instead of Datas.
                path = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Cyvelix\Cyvelix", "Prg", @"C:\juliew\");
            }
            else
            {
                path = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Cyvelix\Cyvelix", "Prg", @"C:\juliew\");
            }
            path = path ?? @"C:\juliew\datas\";
            return path;
        }

        private static string GetPathDynamik()
        {
            string path;
            // Récupération du chemin du dossier Dynamik
            if (Environment.Is64BitOperatingSystem)
            {
                // On 64-bit systems, 32-bit programs live under Program Files (x86).
                path = @"C:\Program Files (x86)\Cyvelix Software\Cyvelix Dynamik\";
            }
            else
            {
                path = @"C:\Program Files\Cyvelix Software\Cyvelix Dynamik\";
            }

            return path;
        }

        public bool CreateDirectory()
        {
            // Returns true without touching the disk when the folder already exists; a failure to
            // create it, such as missing rights, is logged and reported as false.
            if (System.IO.Directory.Exists(PathDirectoryLocalData))
            {
                return true;
            }
            try
            {
                System.IO.Directory.CreateDirectory(PathDirectoryLocalData);
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error("Impossible de créer le répertoire Dynamik, Vérifier les droits d'administration ou créer le dossier CyvelixRDV dans datas avec les droits suffisants", ex);
                return false;
            }
        }
    }
}

/*
 * Sets up the Btrieve data layer for one data directory and hands out full paths to files in it.
 * The directory comes from the caller or from the HKLM registry value "Datas". Both Initialize
 * overloads check that the directory exists before calling InitBtrieve. InitBtrieve starts the
 * native library, queries its version and reads the file info of the clients file as a check.
 * PathBtrieve is the only state: once it is set, IsInit is true and GetPathFile returns paths
 * instead of null. Failures are logged and returned as false rather than thrown.
 */
using CaldelixNetLib.Btrieve;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using System;
using System.IO;
using Microsoft.Win32;

namespace CaldelixNetDAL.Services
{
    public class BtrieveService : Abstract.IBtrieveService
    {
        private ILogManager _logger;

        public string PathBtrieve { get; set; }

        /// <summary>
        /// True as soon as PathBtrieve holds any non-empty text, whether InitBtrieve or a caller
        /// set it through the public setter.
        /// </summary>
        public bool IsInit => !string.IsNullOrEmpty(PathBtrieve);

        public BtrieveService(ILogManager logger)
        {
            _logger = logger;
        }

        public bool Initialize(string path)
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                _logger?.Error("BtrieveService: Répertoire des données Cyvelix inexistant.");
                return false;
            }

            return InitBtrieve(path);
        }

        /// <summary>
        /// Registry access errors land in the catch block below, so this overload reports every
        /// failure as false.
        /// </summary>
        public bool Initialize()
        {
            string datafile = string.Empty;
            const string registryKey = @"SOFTWARE\Cyvelix\Cyvelix";

            try
            {
                RegistryKey key =
                      Registry.LocalMachine.OpenSubKey(registryKey);
                if (key == null)
                {
                    _logger?.Error("BtrieveService: Clé de registre Cyvelix non trouvée.");
                    return false;
                }

                // The "" default turns a missing value into an empty string. A value that is not a
                // string makes the cast throw, and the catch block below handles it.
                datafile = (string)key.GetValue("Datas", "");

                if (string.IsNullOrEmpty(datafile))
                {
                    _logger?.Error("BtrieveService: Clé de registre 'Datas' de Cyvelix vide ou non trouvée.");
                    return false;
                }

                if (!Directory.Exists(datafile))
                {
                    _logger?.Error("BtrieveService: Répertoires des données Cyvelix inexistant.");
                    return false;
                }

                return InitBtrieve(datafile);
            }
            catch (Exception ex)
            {
                _logger?.Error(ex.Message, ex);
                return false;
            }
        }

        public void DisposeBtrieve()
        {
            CaldelixNetDALManager.DisposeBtrieve();
        }

        /// <summary>
        /// Returns null until initialized. When cabinet is non-zero, the combined path is used as a
        /// format string, so "data{0}.dat" with cabinet 3 gives "&lt;PathBtrieve&gt;\data3.dat". A
        /// filename with no placeholder ignores the cabinet number.
        /// </summary>
        public string GetPathFile(string filename, int cabinet = 0)
        {
            if (!IsInit)
                return null;

            if (cabinet == 0)
                return Path.Combine(PathBtrieve, filename);

            return string.Format(Path.Combine(PathBtrieve, filename), cabinet);
        }

        public BtrieveFileInfo GetInfoFileBtrieve(string filename)
        {
            return CaldelixNetDALManager.GetInfoFileBtrieve(filename);
        }

        private bool InitBtrieve(string path)
        {
            short result = CaldelixNetLib.CaldelixNetManager.InitBtrieve(path, _logger);
            // -1 and every status other than Ok or ServiceAlreadyInitialized fail. Accepting
            // ServiceAlreadyInitialized lets a second initialization succeed.
            if (result == -1 || (((CaldelixErrorEnum)result != CaldelixErrorEnum.Ok) && ((CaldelixErrorEnum)result != CaldelixErrorEnum.ServiceAlreadyInitialized)))
            {
                // Positive codes are logged with their enum name and value; zero or negative codes
                // are logged as the raw number.
                if (result > 0)
                    _logger?.Error($"BtrieveService: Erreur Initialize: {((CaldelixErrorEnum)result).ToString()} ({(int)result})");
                else
                    _logger?.Error($"BtrieveService: Erreur Initialize: {result}");
                return false;
            }

            // PathBtrieve is set before the version and file checks, so IsInit is already true
            // even when one of those checks then returns false.
            PathBtrieve = path;
            short version, subVersion;
            byte mode;

            // Only the status is used; the version, sub-version and mode values are not read
            // afterwards.
            result = CaldelixNetLib.CaldelixNetManager.GetBtrieveVersion(out version, out subVersion, out mode);

            if (result != (short)CaldelixErrorEnum.Ok)
            {
                if (result > 0)
                    _logger?.Error($"BtrieveService: Erreur Initialize: {((CaldelixErrorEnum)result).ToString()} ({(int)result})");
                else
                    _logger?.Error($"BtrieveService: Erreur Initialize: {result}");
                return false;
            }

            try
            {
                // The returned file info is discarded; the call only has to succeed, and any
                // exception turns into false.
                GetInfoFileBtrieve(CaldelixNetLib.CaldelixConstant.FILE_CLIENTS_DAT);
            }
            catch (Exception ex)
            {
                _logger?.Error("BtrieveService: Erreur Initialize.", ex);
                return false;
            }

            // At this point result is Ok, so this returns true.
            return result == (int)CaldelixErrorEnum.Ok;
        }
    }
}

/*
 * Static entry point to the Btrieve data layer. One of the Initialize overloads must run first: it
 * sets PathBtrieve, which every file-path property combines with its file name, and it sets the
 * Logger that each repository captures when it is first built. The FILE_ properties only produce
 * paths or format templates, while the repositories, GetInfoFileBtrieve, CreateNewFile and
 * CopyClient3Btrieve open files at those paths. Failures surface in two ways: Initialize and
 * ProcessException record a message in the shared _lastError for GetLastError, and the file
 * operations turn engine status codes into typed exceptions through GetCaldelixNetException.
 */
using CaldelixNetDAL.CaldelixNetException;
using CaldelixNetLib.Converter;
using CaldelixNetDAL.Repository;
using CaldelixNetLib;
using CaldelixNetLib.Btrieve;
using CaldelixNetLib.Interop;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using Microsoft.Win32;
using System;
using System.IO;

namespace CaldelixNetDAL
{
    /// <summary>
    /// Gestion Data Access Layer.
    /// ---------------------------------
    /// CaldelixNetDALManager utilise CaldelixLib
    /// http://en.wikipedia.org/wiki/Btrieve
    /// ---------------------------------
    /// </summary>
    public static class CaldelixNetDALManager
    {
        #region << fields >>

        /// <summary>
        /// Message from the last recorded failure, read only through GetLastError. It is written by
        /// both Initialize overloads when the folder is missing, by the registry overload's catch
        /// block and by ProcessException. It is never reset on success, so it can still hold a
        /// message from an earlier call.
        /// </summary>
        private static string _lastError = string.Empty;

        #endregion

        #region << properties >>

        public static Boolean IsInit
        {
            // Only checks that PathBtrieve is non-empty, so it does not tell whether InitBtrieve
            // succeeded or whether DisposeBtrieve has since stopped the engine.
            get { return !String.IsNullOrEmpty(PathBtrieve); }
        }

        /// <summary>
        /// Data folder that every FILE_ property is built from. It stays null until Initialize sets
        /// it, and Path.Combine throws ArgumentNullException on a null part, so reading any FILE_
        /// property before then throws. The registry overload resets it to empty when the folder it
        /// names does not exist.
        /// </summary>
        public static string PathBtrieve { get; set; }

        /// <summary>
        /// May be null, hence the ?. calls. Each Initialize call replaces it, but repositories that
        /// are already built keep the logger they were created with.
        /// </summary>
        public static ILogManager Logger { get; private set; }

        #endregion
        #region << fichiers Btrieve >>

        public static string FILE_CLIENTS_DAT
        {
            get { return Path.Combine(PathBtrieve, "Clients.dat"); }
        }

        public static string FILE_CLIENTS2_DAT
        {
            get { return Path.Combine(PathBtrieve, "Clients2.dat"); }
        }

        public static string FILE_CLIENTS3_DAT
        {
            // The file on disk is named differently from the property: this path points at
            // Clieindx.dat, which CopyClient3Btrieve clones.
            get { return Path.Combine(PathBtrieve, "Clieindx.dat"); }
        }

        public static string FILE_CLIENTS4_DAT
        {
            get { return Path.Combine(PathBtrieve, "Clients4.dat"); }
        }

        public static string FILE_CLIEMUT_DAT
        {
            get { return Path.Combine(PathBtrieve, "Cliemut.dat"); }
        }

        public static string FILE_SOINS_DAT
        {
            get { return Path.Combine(PathBtrieve, "Soins.dat"); }
        }

        public static string FILE_SOINS2_DAT
        {
            get { return Path.Combine(PathBtrieve, "Soins2.dat"); }
        }

        public static string FILE_SOINS3_DAT
        {
            get { return Path.Combine(PathBtrieve, "Soins3.dat"); }
        }

        public static string FILE_CABDETAI_DAT
        {
            get { return Path.Combine(PathBtrieve, "cabdetai.dat"); }
        }

        public static String FILE_CONST_DAT
        {
            get { return Path.Combine(PathBtrieve, "const_w.dat"); }
        }

        public static String FILE_CONST2_DAT
        {
            get { return Path.Combine(PathBtrieve, "const_w2.dat"); }
        }

        public static String FILE_AGENDA_DAT
        {
            // Not a usable path but a String.Format template. The {0:00} slot pads a number to two
            // digits, so String.Format(FILE_AGENDA_DAT, 3) gives ...\agenda03.dat and 12 gives
            // agenda12.dat, while a value of 100 or more prints all of its digits.
            get { return Path.Combine(PathBtrieve, "agenda{0:00}.dat"); }
        }

        public static String FILE_AGENDAOBS_DAT
        {
            get { return Path.Combine(PathBtrieve, "agendobs.dat"); }
        }

        public static string FILE_AGENDALOG_DAT
        {
            // Same two-digit template rule as FILE_AGENDA_DAT, so the number has to be filled in
            // with String.Format before the file is opened.
            get { return Path.Combine(PathBtrieve, "AGENLOG{0:00}.dat"); }
        }

        public static String FILE_FAMILLESACTES_DAT
        {
            get { return Path.Combine(PathBtrieve, "famactes.dat"); }
        }

        public static String FILE_ACTESPARAM_DAT
        {
            get { return Path.Combine(PathBtrieve, "paract.dat"); }
        }

        public static String FILE_ACTESPARAM2_DAT
        {
            get { return Path.Combine(PathBtrieve, "paract2.dat"); }
        }

        public static String FILE_DEVIS_DAT
        {
            get { return Path.Combine(PathBtrieve, "devis.dat"); }
        }

        public static String FILE_DEVIS2_DAT
        {
            get { return Path.Combine(PathBtrieve, "devis2.dat"); }
        }

        public static String FILE_OBSDEVIS_DAT
        {
            get { return Path.Combine(PathBtrieve, "obsdevis.dat"); }
        }

        public static String FILE_QMEDICAL_DAT
        {
            get { return Path.Combine(PathBtrieve, "question.dat"); }
        }

        /// <summary>
        /// Unlike the templates, this takes the number directly and formats it without padding:
        /// cabinet 3 gives ...\Cabinet3.ini and 12 gives Cabinet12.ini.
        /// </summary>
        public static String FILE_CABINET_INI(int cabinet)
        {
            return Path.Combine(PathBtrieve, String.Format("Cabinet{0}.ini", cabinet));
        }

        public static String FILE_FICHIER_SESAM_DAT
        {
            // This path and the JN and FA paths that follow, down to FILE_FICHIER_LOTDRE_DAT, are
            // two-digit String.Format templates like FILE_AGENDA_DAT; formatting this one with 7
            // gives JNFIC07.dat.
            get { return Path.Combine(PathBtrieve, "JNFIC{0:00}.dat"); }
        }

        public static String FILE_FICHIER_FSE_DAT
        {
            get { return Path.Combine(PathBtrieve, "JNFSE{0:00}.dat"); }
        }

        public static String FILE_FICHIER_FSP_DAT
        {
            get { return Path.Combine(PathBtrieve, "JNFSP{0:00}.dat"); }
        }

        public static String FILE_FICHIER_DRE_DAT
        {
            get { return Path.Combine(PathBtrieve, "JNDRE{0:00}.dat"); }
        }

        public static String FILE_FICHIER_RET_DAT
        {
            get { return Path.Combine(PathBtrieve, "JNRET{0:00}.dat"); }
        }

        public static String FILE_FICHIER_RSP_HEADER_FACT_DAT
        {
            get { return Path.Combine(PathBtrieve, "FAHEAD{0:00}.dat"); }
        }

        public static String FILE_FICHIER_RSP_LINE_FACT_DAT
        {
            get { return Path.Combine(PathBtrieve, "FALINE{0:00}.dat"); }
        }

        public static String FILE_FICHIER_LOT_DAT
        {
            get { return Path.Combine(PathBtrieve, "JNLOT{0:00}.dat"); }
        }

        public static String FILE_FICHIER_LOTDRE_DAT
        {
            get { return Path.Combine(PathBtrieve, "JNLDR{0:00}.dat"); }
        }

        public static String FILE_SMSCLIEN_DAT
        {
            get { return Path.Combine(PathBtrieve, "SMSCLIEN.dat"); }
        }

        /// <summary>
        /// Fichier Medic Patient.
        /// </summary>
        public static String FILE_MEDIC_PATIENT_DAT
        {
            get { return Path.Combine(PathBtrieve, "medipris.dat"); }
        }

        public static String FILE_RM_DAT
        {
            get { return Path.Combine(PathBtrieve, "RECMULT.DAT"); }
        }

        #endregion

        #region << Repositories >>

        private static PatientRepository _patientRepo = null;
        public static PatientRepository PatientRepo
        {
            get
            {
                // Built on first access with whatever Logger holds at that moment, then cached in
                // the static field for the life of the process. A repository first reached before
                // Initialize is therefore created with a null logger and keeps it even after
                // Initialize sets one. Every repository property below follows this same pattern.
                var result = _patientRepo ?? new PatientRepository(Logger);
                _patientRepo = result;
                return result;
            }
        }

        private static CabinetDetailsRepository _cabdetailsRepo = null;
        public static CabinetDetailsRepository CabDetailsRepo
        {
            get
            {
                var result = _cabdetailsRepo ?? new CabinetDetailsRepository(Logger);
                _cabdetailsRepo = result;
                return result;
            }
        }

        private static CabinetRepository _cabinetRepo = null;
        public static CabinetRepository CabinetRepo
        {
            get
            {
                var result = _cabinetRepo ?? new CabinetRepository(Logger);
                _cabinetRepo = result;
                return result;
            }
        }

        private static SoinRepository _soinRepo = null;
        public static SoinRepository SoinRepo
        {
            get
            {
                var result = _soinRepo ?? new SoinRepository(Logger);
                _soinRepo = result;
                return result;
            }
        }

        private static AgendaRepository _agendaRepo = null;
        public static AgendaRepository AgendaRepo
        {
            get
            {
                var result = _agendaRepo ?? new AgendaRepository(Logger);
                _agendaRepo = result;
                return result;
            }
        }

        private static AgendaLogRepository _agendaLogRepo = null;
        public static AgendaLogRepository AgendaLogRepo
        {
            get
            {
                var result = _agendaLogRepo ?? new AgendaLogRepository(Logger);
                _agendaLogRepo = result;
                return result;
            }
        }

        private static ActeRepository _actesRepo = null;
        public static ActeRepository ActesRepo
        {
            get
            {
                var result = _actesRepo ?? new ActeRepository(Logger);
                _actesRepo = result;
                return result;
            }
        }

        private static DevisRepository _devisRepo = null;
        public static DevisRepository DevisRepo
        {
            get
            {
                var result = _devisRepo ?? new DevisRepository(Logger);
                _devisRepo = result;
                return result;
            }
        }

        private static QMedicalRepository _qmedicalRepo = null;
        public static QMedicalRepository QMedicalRepo
        {
            get
            {
                var result = _qmedicalRepo ?? new QMedicalRepository(Logger);
                _qmedicalRepo = result;
                return result;
            }
        }

        private static SmsRepository _smsRepository = null;
        public static SmsRepository SmsRepository
        {
            get
            {
                var result = _smsRepository ?? new SmsRepository(Logger);
                _smsRepository = result;
                return result;
            }
        }

        private static FseRepository _fseRepository = null;
        public static FseRepository FseRepository
        {
            get
            {
                var result = _fseRepository ?? new FseRepository(Logger);
                _fseRepository = result;
                return result;
            }
        }

        private static FspRepository _fspRepository = null;
        public static FspRepository FspRepository
        {
            get
            {
                var result = _fspRepository ?? new FspRepository(Logger);
                _fspRepository = result;
                return result;
            }
        }

        private static DreRepository _dreRepository = null;
        public static DreRepository DreRepository
        {
            get
            {
                var result = _dreRepository ?? new DreRepository(Logger);
                _dreRepository = result;
                return result;
            }
        }

        private static LotRepository _lotRepository = null;
        public static LotRepository LotRepository
        {
            get
            {
                var result = _lotRepository ?? new LotRepository(Logger);
                _lotRepository = result;
                return result;
            }
        }

        private static LotDreRepository _lotDreRepository = null;
        public static LotDreRepository LotDreRepository
        {
            get
            {
                var result = _lotDreRepository ?? new LotDreRepository(Logger);
                _lotDreRepository = result;
                return result;
            }
        }

        private static FichierSesamRepository _fichierSesamRepository = null;
        public static FichierSesamRepository FichierSesamRepository
        {
            get
            {
                var result = _fichierSesamRepository ?? new FichierSesamRepository(Logger);
                _fichierSesamRepository = result;
                return result;
            }
        }

        #endregion

        #region << public function >>

        /// <summary>
        /// Reads the data folder from the Datas value under HKLM\SOFTWARE\Cyvelix\Cyvelix and then
        /// starts the engine. It returns false instead of throwing, and the reason is in
        /// GetLastError or the log.
        /// </summary>
        public static bool Initialize(ILogManager logger = null)
        {
            // A data folder named in the program's settings (appSettings "CyvelixDatas", with
            // environment variables expanded) stands before the registry's.
            string dataFolder = Environment.ExpandEnvironmentVariables(System.Configuration.ConfigurationManager.AppSettings["CyvelixDatas"] ?? "");
            // If the value still contains % after expansion, it names an undefined variable, so it
            // is ignored and the registry is read instead. A usable value is handed entirely to
            // the other overload, which also sets Logger.
            if (!String.IsNullOrEmpty(dataFolder) && !dataFolder.Contains("%"))
                return Initialize(dataFolder, logger);

            // Set before anything can fail, so the catch block and any repository built afterwards
            // log through the caller's logger.
            Logger = logger;

            try
            {
                RegistryKey localMachine = Registry.LocalMachine;
                // OpenSubKey returns null when the key is absent. That case is turned into an
                // exception so that the catch block records it in _lastError.
                RegistryKey cyvelixKey = localMachine.OpenSubKey("SOFTWARE\\Cyvelix\\Cyvelix");

                if (cyvelixKey == null)
                {
                    throw new Exception("Clé de registre Cyvelix non trouvée.");
                }

                // The default "" makes a missing value read as empty, which the next check rejects
                // just as it rejects an empty value. A value that is not a string fails the cast
                // and also ends in the catch block.
                PathBtrieve = (string)cyvelixKey.GetValue("Datas", "");

                if (String.IsNullOrEmpty(PathBtrieve))
                {
                    throw new Exception("Clé de registre 'Datas' de Cyvelix vide ou non trouvée.");
                }

                if (!Directory.Exists(PathBtrieve))
                {
                    // Cleared so that IsInit reports false when the folder named in the registry
                    // does not exist.
                    PathBtrieve = String.Empty;
                    _lastError = "Répertoires des données Cyvelix inexistant.";
                    Logger?.Error("CaldelixNelDALManager", _lastError);
                    return false;
                }

                short result = CaldelixNetManager.InitBtrieve(PathBtrieve, Logger);
                // A FILE_ALREADY_OPEN status from InitBtrieve is accepted in the same way as
                // NO_ERROR.
                if (result == (short)CaldelixErrorEnum.NO_ERROR || result == (short)CaldelixErrorEnum.FILE_ALREADY_OPEN)
                {
                    return true;
                }
                // A positive status is logged with its CaldelixErrorEnum name and number, any
                // other status as a bare number. In both cases PathBtrieve stays set and
                // _lastError is not updated, so the reason appears only in the log.
                if (result > 0)
                {
                    Logger?.Error("CaldelixNelDALManager", string.Format("Erreur Initialize CaldelixNetDALManager : {0} ({1})", (CaldelixErrorEnum)result, result));
                }
                else
                {
                    Logger?.Error("CaldelixNelDALManager", string.Format("Erreur Initialize CaldelixNetDALManager : {0}", result));
                }
                return false;

            }
            catch (Exception ex)
            {
                // Covers the two registry errors thrown above and any exception from registry
                // access. The message is kept for GetLastError.
                _lastError = ex.Message;
                Logger?.Error("CaldelixNelDALManager", ex.Message, ex, false);
                return false;
            }
        }

        /// <summary>
        /// Takes the folder directly and skips both the settings and the registry. An empty or
        /// missing folder leaves PathBtrieve unchanged (the registry overload clears it instead)
        /// and returns false. An engine failure is logged with the enum name whatever the sign of
        /// the status.
        /// </summary>
        public static bool Initialize(string pathCyvelixDatas, ILogManager logger = null)
        {
            Logger = logger;

            if (String.IsNullOrEmpty(pathCyvelixDatas) || !Directory.Exists(pathCyvelixDatas))
            {
                _lastError = "Répertoires des données Cyvelix inexistant.";
                Logger?.Error("CaldelixNelDALManager", _lastError);
                return false;
            }

            PathBtrieve = pathCyvelixDatas;

            short result = CaldelixNetManager.InitBtrieve(PathBtrieve, Logger);
            if (result == (short)CaldelixErrorEnum.NO_ERROR || result == (short)CaldelixErrorEnum.FILE_ALREADY_OPEN)
            {
                return true;
            }
            Logger?.Error("CaldelixNelDALManager", string.Format("Erreur Initialize CaldelixNetDALManager : {0} ({1})", (CaldelixErrorEnum)result, result));
            return false;
        }

        /// <summary>
        /// Queries the engine version and, if that succeeds, also opens and closes the clients file
        /// to confirm that a file can actually be opened. The returned status is the open's status
        /// when the version call succeeded, otherwise the version call's status.
        /// </summary>
        public static CaldelixErrorEnum GetEngineVersion(out short version, out short revision, out byte MKDEId)
        {
            version = 0;
            revision = 0;
            MKDEId = 0;

            short result = CaldelixNetManager.GetBtrieveVersion(out version, out revision, out MKDEId);

            if (result == (int)CaldelixErrorEnum.NO_ERROR)
            {
                // The path is built from CaldelixNetManager.BtrieveDataPath and
                // CaldelixConstant.FILE_CLIENTS_DAT, not from this class's PathBtrieve and
                // FILE_CLIENTS_DAT.
                CaldelixFileBase<InteropBtrieve.caldelixFileSpec> file = new CaldelixFileBase<InteropBtrieve.caldelixFileSpec>(
                    Path.Combine(CaldelixNetManager.BtrieveDataPath, CaldelixConstant.FILE_CLIENTS_DAT), Logger);

                result = (short)file.Open();
                // Closed straight away, because only the status returned by Open matters here.
                file.Close();                
            }

            // A nonzero status from either step is logged with its name and number and returned
            // cast to CaldelixErrorEnum.
            if (result != (int)CaldelixErrorEnum.NO_ERROR)
            {
                Logger?.Error("CaldelixNelDALManager", string.Format("Erreur GetEngineVersion : {0} ({1})", (CaldelixErrorEnum)result, result));
            }

            return (CaldelixErrorEnum)result;
        }

        /// <summary>
        /// Stops the engine but leaves PathBtrieve and the cached repositories in place, so IsInit
        /// still returns true afterwards.
        /// </summary>
        public static void DisposeBtrieve()
        {
            CaldelixNetManager.StopBtrieve();
        }

        /// <summary>
        /// Records the most telling message in _lastError and logs the full exception. A message
        /// that contains both "inner" and "exception" in any letter case, such as "See the inner
        /// exception for details.", is treated as a wrapper, and the search moves down one level,
        /// or two if the inner message is also a wrapper. It never looks deeper than two levels.
        /// </summary>
        public static void ProcessException(Exception ex)
        {
            // cette section permet de remonter l'erreur la plus significative
            if (ex.Message.ToLower().Contains("inner") && ex.Message.ToLower().Contains("exception"))
            {
                if (ex.InnerException.Message.ToLower().Contains("inner") && ex.InnerException.Message.ToLower().Contains("exception"))
                {
                    _lastError = ex.InnerException.InnerException.Message;
                }
                else
                {
                    _lastError = ex.InnerException.Message;
                }
            }
            else
            {
                _lastError = ex.Message;
            }
            Logger?.Error("CaldelixNelDALManager",_lastError, ex, false);
        }

        public static string GetLastError()
        {
            return _lastError;
        }

        /// <summary>
        /// Returns an exception typed by the engine status rather than throwing it, so callers
        /// write throw GetCaldelixNetException(...). The mapping follows the switch as written; for
        /// example INVALID_POSITION_BLOCK becomes BtrieveDataBufferLengthException. Any unlisted
        /// status, including NO_ERROR, gets the base type, with the status name put before msg as
        /// "Erreur: NAME, msg".
        /// </summary>
        public static CaldelixNetException.CaldelixNetException GetCaldelixNetException(CaldelixErrorEnum error, string msg)
        {
            switch (error)
            {
                case CaldelixErrorEnum.INVALID_BUFFER_INIT:
                    return new BtrieveErrorBufferInitException(msg);
                case CaldelixErrorEnum.IO_ERROR:
                    return new BtrieveErrorIOException(msg);
                case CaldelixErrorEnum.FILE_NOT_OPEN:
                    return new BtrieveFileNotOpenException(msg);
                case CaldelixErrorEnum.KEY_NOT_FOUND:
                    return new BtrieveKeyNotFoundException(msg);
                case CaldelixErrorEnum.DUPLICATE_KEY_VALUE:
                    return new BtrieveDuplicateKeyValueException(msg);
                case CaldelixErrorEnum.INVALID_KEY_NUMBER:
                    return new BtrieveInvalideKeyNumberException(msg);
                case CaldelixErrorEnum.DIFFERENT_KEY_NUMBER:
                    return new BtrieveDifferentKeyNumberException(msg);
                case CaldelixErrorEnum.INVALID_POSITION:
                    return new BtrieveInvalidPositioningException(msg);
                case CaldelixErrorEnum.EOF:
                    return new BtrieveEOFException(msg);
                case CaldelixErrorEnum.MODIFIABLE_KEY:
                    return new BtrieveModifKeyValueErrorException(msg);
                case CaldelixErrorEnum.INVALID_FILE_NAME:
                    return new BtrieveInvalideFileNameException(msg);
                case CaldelixErrorEnum.FILE_NOT_FOUND:
                    return new BtrieveFileNotFoundException(msg);
                case CaldelixErrorEnum.INVALID_POSITION_BLOCK:
                    return new BtrieveDataBufferLengthException(msg);
                default:
                    return new CaldelixNetException.CaldelixNetException("Erreur: " + error.ToString() + ", " + msg);
            }
        }

        /// <summary>
        /// Opens the file, asks the engine for its specification with GetFileSpec and converts the
        /// engine struct to BtrieveFileInfo. It returns null without throwing when either the open
        /// or the spec request gives a nonzero status, and the using block closes the file in every
        /// case.
        /// </summary>
        public static BtrieveFileInfo GetInfoFileBtrieve(string fileFullName)
        {
            try
            {
                BtrieveFileInfo result = null;
                InteropBtrieve.caldelixFileSpec fileSpec = new InteropBtrieve.caldelixFileSpec();

                using (CaldelixFileBase<InteropBtrieve.caldelixFileSpec> file = new CaldelixFileBase<InteropBtrieve.caldelixFileSpec>(fileFullName, Logger))
                {
                    short status = (short)file.Open();
                    if (status == (int)CaldelixErrorEnum.NO_ERROR)
                    {
                        // -1 is passed as the key number for GetFileSpec, and the engine fills the
                        // spec struct through the ref argument.
                        status = (short)file.Index(CaldelixOperationEnum.GetFileSpec, -1, ref fileSpec);
                        if (status == (int)CaldelixErrorEnum.NO_ERROR)
                        {
                            result = CaldelixHelper.ConversionCaldelixToNet<InteropBtrieve.caldelixFileSpec, BtrieveFileInfo>(fileSpec);
                        }
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any exception, including one from the conversion, is rethrown as
                // DALInfoFileBtrieveException carrying only the original message.
                throw new DALInfoFileBtrieveException(ex.Message);
            }
        }

        /// <summary>
        /// Clones the file at FILE_CLIENTS3_DAT (Clieindx.dat) into Clone.dat in the data folder
        /// and returns whether CloneFile succeeded. After a successful clone it also opens and
        /// closes the clients file.
        /// </summary>
        public static bool CopyClient3Btrieve()
        {
            // Requires PathBtrieve to be set. Any file already named Clone.dat in the data folder
            // is overwritten or deleted by the steps below.
            string tempFilePath = Path.Combine(PathBtrieve, "Clone.dat");
            bool success = CaldelixNetManager.CloneFile(FILE_CLIENTS3_DAT, tempFilePath);

            if (success)
            {
                CaldelixFileBase<InteropBtrieve.caldelixClients3Data> file_Clients = new CaldelixFileBase<InteropBtrieve.caldelixClients3Data>(FILE_CLIENTS_DAT, Logger);
                CaldelixFileBase<InteropBtrieve.caldelixClients3Data> file_Clients3 = new CaldelixFileBase<InteropBtrieve.caldelixClients3Data>(FILE_CLIENTS_DAT, Logger);
                
                // Only file_Clients is opened. If the open fails, the failure is logged and thrown
                // as the exception for its status, which leaves the method before the Clone.dat
                // cleanup.
                short status = (short)file_Clients.Open();
                if (status != (short)CaldelixErrorEnum.NO_ERROR)
                {
                    Logger?.Error("CaldelixNelDALManager", "Erreur addPatient3: Open file " + FILE_CLIENTS_DAT);
                    throw GetCaldelixNetException((CaldelixErrorEnum)status, "Erreur addPatient3: Open file " + FILE_CLIENTS_DAT);
                }
                file_Clients.Close();
            }

            // delete clone.dat if exist
            if (File.Exists(tempFilePath))
            {
                // Clone.dat is removed whether or not the clone succeeded, so no copy is left
                // behind when the method returns normally.
                File.Delete(tempFilePath);
            }

            return success;
        }

        /// <summary>
        /// Création d'un fichier .Dat
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="fileInfos"></param>
        /// <returns></returns>
        public static bool CreateNewFile(string fileName, BtrieveFileInfo fileInfos)
        {
            // Rejects a null or empty name and a null spec before any work. It also refuses to
            // overwrite: an existing file raises ArgumentException before the engine is called.
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentNullException("fileName");

            if (fileInfos == null)
                throw new ArgumentNullException("fileInfos");

            // le fichier existe déja
            if (File.Exists(fileName))
                throw new ArgumentException("Le fichier existe déjà");

            // conversion
            InteropBtrieve.caldelixFileSpec fileSpec = CaldelixHelper.ConversionNetToCaldelix<BtrieveFileInfo, InteropBtrieve.caldelixFileSpec>(fileInfos);

            CaldelixFileBase<InteropBtrieve.caldelixFileSpec> fbase = new CaldelixFileBase<InteropBtrieve.caldelixFileSpec>(fileName, Logger);
            // The engine creates the file from the converted spec. A nonzero status becomes a
            // typed exception, so the method either returns true or throws and never returns
            // false.
            var status = fbase.CreateNewFile(fileSpec);
            if (status != CaldelixErrorEnum.NO_ERROR)
                throw GetCaldelixNetException(status, "Erreur sur la création du fichier " + fileName);

            return true;
        }

        #endregion

    }
}

/*
 * Reads patient records from the local Btrieve-based database so they can be used without the web
 * API. IsAvailable reads a registry switch to decide whether this path is enabled. The query
 * methods first make sure the data layer is initialized and that the engine responds; they return
 * null when that fails, when the name filter is blank, or when the read throws. The initialization
 * and engine-health flags are static, so they are shared by every instance in the process. The
 * finalizer releases the Btrieve service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Cyvelix;
using PeltaTro.CaldelixNetModel.Extensions;
using PeltaTro.EntitiesV3;
using Cyvelix.WebApi.Client.Resources;

namespace LordaLin.Services
{
    public class WebApiShunterService : IWebApiShunterService
    {
        /// <summary>
        /// Static, so once one instance initializes the data layer, later instances skip
        /// Initialize.
        /// </summary>
        private static bool bTrieveIsInitialized;
        /// <summary>
        /// Static, so the critical engine error is logged once per failure episode and not on every
        /// call.
        /// </summary>
        private static bool bTrieveEngineIsDead;
        private const string LogPrefix = "WebApiShunter";
        private const string RegistryEntry = "EnableNASMode";

        private readonly CalbeVo.Diagnostic.ILogManager _logger;
        private readonly CaldelixNetDAL.Services.Abstract.IPatientService _patientService;
        private readonly CaldelixNetDAL.Services.Abstract.IBtrieveService _btrieveService;

        /// <summary>
        /// Caches the registry decision; it stays null when the entry is missing, not numeric or
        /// unreadable.
        /// </summary>
        private bool? _IsAvailable;

        public WebApiShunterService(CalbeVo.Diagnostic.ILogManager loggger,
            CaldelixNetDAL.Services.Abstract.IBtrieveService btrieveService,
            CaldelixNetDAL.Services.Abstract.IPatientService patientService)
        {
            _logger = loggger;
            _btrieveService = btrieveService;
            _patientService = patientService;
        }

        /// <summary>
        /// Exceptions are swallowed because an exception escaping a finalizer terminates the
        /// process.
        /// </summary>
        ~WebApiShunterService()
        {
            try
            {
                _btrieveService?.DisposeBtrieve();
            }
            catch
            {
                // Ne rien faire
            }
        }

        /// <summary>
        /// Only the value 1 enables the mode: "1" gives true and "0" gives false, and both are
        /// cached. A non-numeric value or a read error returns false without caching, so the
        /// registry is read again on the next call.
        /// </summary>
        public bool IsAvailable()
        {
            if (_IsAvailable != null)
                return (bool)_IsAvailable;

            try
            {
                if (int.TryParse(CalbeVo.Juliew.Configuration.ReadCyvelixRegistryEntry(RegistryEntry), out int iResult))
                    _IsAvailable = (iResult == 1);
            }
            catch
            {
                return false;
            }

            return _IsAvailable.GetValueOrDefault();
        }

        private string datasPath;
        /// <summary>
        /// Prefers the local datas path and falls back to the general one. A null result is not
        /// cached, so both lookups are repeated on the next read.
        /// </summary>
        private string DatasPath
        {
            get
            {
                if (datasPath == null)
                {
                    // Tenter de récupérer la datas locale
                    if (!CalbeVo.Juliew.Configuration.ReadLocalDatasPath(out string path))
                        CalbeVo.Juliew.Configuration.ReadDatasPath(out path);

                    datasPath = path;
                }
                return datasPath;
            }
        }

        /// <summary>
        /// Initialise la DAL
        /// </summary>
        /// <returns></returns>
        private bool InitializeAndCheckDal()
        {
            // Initialiser Cyvelix search (CaldelixNetDAL)
            bTrieveIsInitialized = bTrieveIsInitialized || CaldelixNetDAL.CaldelixNetDALManager.Initialize(DatasPath, _logger);
            // Thanks to the short-circuit above, Initialize is retried on each call until it
            // succeeds once.
            if (!bTrieveIsInitialized)
            {
                _logger?.Error($"{LogPrefix} - Btrieve n'a pas pu être initialisé");
                return false;
            }

            // Vérifier si le moteur Btrieve fonctionne toujours, l'instruction suivante ne devrait pas prendre plus de 2.5s
            if (Task.Run(() => CaldelixNetDAL.CaldelixNetDALManager.GetEngineVersion(out _, out _, out _)).Wait(System.TimeSpan.FromSeconds(3)))
                bTrieveEngineIsDead = false;

            else if (!bTrieveEngineIsDead)
            {
                bTrieveEngineIsDead = true;
                _logger?.Error($"{LogPrefix} - Echec critique du moteur btrieve");
            }

            return !bTrieveEngineIsDead;
        }
         
        /// <summary>
        /// Uses the injected Btrieve service rather than InitializeAndCheckDal. It returns null on
        /// initialization failure, a blank filter or a read error, and an empty list when nothing
        /// matches. Initialization runs before the filter check, so it runs even when the filter is
        /// blank.
        /// </summary>
        public List<PatientResource> GetPatientsByNameOrFirstName(string nameOrFirstName = null,  int nbOfRecords = 50)
        {
            var patients = new List<PatientResource>();

            if (!_btrieveService.Initialize())
            {
                _logger?.Error($"{LogPrefix} - Initialisation btrieve ");
                return null;
            }

            if (string.IsNullOrWhiteSpace(nameOrFirstName))
            {
                _logger?.Error($"{LogPrefix} - Impossible de filtrer les patients sans renseigner le filtre nameOrFirstname");
                return null;
            }

            _logger?.Info($"{LogPrefix} - Tentative de lecture des fiches patients de Cyvelix");
            try
            {
                // nbOfRecords caps the number of rows read; the third argument is passed as it
                // stands.
                var data = _patientService.GetAllPatients(nameOrFirstName, nbOfRecords, 100);

                if (data != null && data.Count() > 0)
                    data.ToList().ForEach(p => patients.Add((PatientResource)p));

                return patients;
            }
            catch (System.Exception e)
            {
                _logger?.Error($"{LogPrefix} - Impossible de lire les données patients", e, false);
            }

            return null;
        }

        /// <summary>
        /// Follows the same null and empty-list rules as GetPatientsByNameOrFirstName, but goes
        /// through InitializeAndCheckDal and the DAL manager's repository. That check runs outside
        /// the try, so an exception it throws reaches the caller.
        /// </summary>
        public async Task<List<PatientResource>> GetAllAsync(string nameOrFirstName = null)
        {
            var patients = new List<PatientResource>();

            if (!InitializeAndCheckDal())
            {
                _logger?.Error($"{LogPrefix} - Initialisation btrieve ");
                return null;
            }

            if (string.IsNullOrWhiteSpace(nameOrFirstName))
            {
                _logger?.Error($"{LogPrefix} - Impossible de filtrer les patients sans renseigner le filtre nameOrFirstname");
                return null;
            }

            _logger?.Info($"{LogPrefix} - Tentative de lecture des fiches patients de Cyvelix");
            try
            {
                var data = await CaldelixNetDAL.CaldelixNetDALManager.PatientRepo.GetAllPatients(nameOrFirstName);
                if (data != null && data.Count() > 0)
                    data.ToList().ForEach(p => patients.Add((PatientResource)p));

                return patients;
            }
            catch (System.Exception e)
            {
                _logger?.Error($"{LogPrefix} - Impossible de lire les données patients", e, false);
            }

            return null;
        }

        /// <summary>
        /// Convert.ToUInt32 throws OverflowException for a negative id, so an id of -1 is logged
        /// and returns null.
        /// </summary>
        public PatientV3 GetPatientByUniqueId(int id)
        {
            _logger?.Info($"{LogPrefix} - Recherche du patient dans la base cyvelix avec id = {id}");

            try
            {
                if (InitializeAndCheckDal())
                    return CaldelixNetDAL.CaldelixNetDALManager.PatientRepo.GetPatientById(System.Convert.ToUInt32(id));

                _logger?.Error($"{LogPrefix} - Initialisation btrieve : Impossible d'obtenir les données du patient à l'id {id}");
            }
            catch (System.Exception e)
            {
                _logger?.Error($"{LogPrefix} - Impossible d'obtenir les données du patient à l'id {id}", e, false);
            }

            return null;
        }

        /// <summary>
        /// Returns null whenever the patient lookup returns null.
        /// </summary>
        public ClientCarteAdri GetClientCarteAdriByUniqueId(int id)
        {
            var patient = GetPatientByUniqueId(id);
            return patient?.ToClientCarteAdri();
        }
    }
}

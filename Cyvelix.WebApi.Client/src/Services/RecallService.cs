/*
 * Client for a remote recall REST API: each public method builds an address from the configured
 * base Uri, the "api/recall" segment and further path segments, calls the injected REST client
 * with the "Bearer" token scheme, and turns the response text into model objects with
 * Newtonsoft.Json. Exceptions from the request or from parsing are caught, logged through the log
 * manager, and turned into null or false, so callers must check results instead of catching. The
 * constructor replaces the process-wide JsonConvert.DefaultSettings, and every JsonConvert call
 * here relies on that. The three injected dependencies are the only state the methods share, and
 * none of them is changed after construction.
 */
using CalbeVo.Diagnostic;
using CalbeVo.Extensions;
using CalbeVo.Net;
using CalbeVo.Security;
using PeltaTro.Extensions;
using PeltaTro.OblaDor;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.Converters;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    /// <summary>
    /// Stateless wrapper over the injected dependencies; GetSettingsByPractitionerOrDefaultAsync
    /// and the parameterless GetMachineSettingsAsync are built on other methods of this class
    /// rather than calling the REST client themselves.
    /// </summary>
    public class RecallService : IRecallService
    {
        readonly ILogManager _logger;
        readonly IProxyConfiguration _configuration;
        readonly IRestClient _restClient;

        /// <summary>
        /// Root segment combined with _configuration.Uri in every call; the remaining segments
        /// decide which resource is hit.
        /// </summary>
        readonly string API_SERVICE_BASE = "api/recall";

        public RecallService(IProxyConfiguration configuration, IRestClient restClient, ILogManager logger) 
        {
            _logger = logger;
            _configuration = configuration;
            _restClient = restClient;

            _logger.Info("Construction de RecallService");

            // DefaultSettings is static, so each construction overwrites it for the whole process,
            // and any JsonConvert call elsewhere that passes no settings of its own also gets the
            // MediaConverter; the lambda builds fresh settings each time it is invoked.
            JsonConvert.DefaultSettings = () =>
            {
                var settings = new JsonSerializerSettings();
                settings.Converters = new MediaConverter[]
                {
                    new MediaConverter(),
                };

                return settings;
            };
        }

        #region RecalContactPoint

        public async Task<RecallContactPoint> GetRecallContactPointByIdAsync(int recallContactPointId)
        {
            try
            {
                // Reads contact/{id} under the root, with no query arguments and a 10 second
                // timeout.
                var apiResponse = await _restClient.GET(
                    $"{_configuration.Uri.Combine(API_SERVICE_BASE, "contact", recallContactPointId.ToString())}", tokenScheme: "Bearer", arguments: string.Empty, timeoutSeconds: 10);

                return JsonConvert.DeserializeObject<RecallContactPoint>(apiResponse);

            }
            catch (Exception ex)
            {
                _logger.Error($"Echec de la lecture du recallContactPoint à l'ID {recallContactPointId}", ex);
                // Null covers both a failed request and an unreadable response, so callers cannot
                // tell them apart.
                return null;
            }
        }

        /// <summary>
        /// Every filter is optional; only the ones supplied are sent, each as one key=value pair.
        /// </summary>
        public async Task<List<RecallContactPoint>> GetRecallContactPointsAsync(
            int? practitionerPosition = null, 
            DateTime? sendFrom = null, 
            DateTime? sendTo = null, 
            EMediaStatus[] mediaStatus = null)
        {
            try
            {
                var query = new List<string>();

                if (practitionerPosition != null)
                    query.Add($"{nameof(practitionerPosition)}={practitionerPosition.Value}");

                if (sendFrom != null)
                    query.Add($"{nameof(sendFrom)}={sendFrom.Value.ToString("yyyy-MM-dd")}");

                if (sendTo != null)
                    query.Add($"{nameof(sendTo)}" + $"={sendTo.Value.ToString("yyyy-MM-dd")}");

                if (mediaStatus != null)
                    query.Add(string.Join("&", mediaStatus.Select(x => "processStatus" + $"={Enum.GetName(typeof(EMediaStatus), x)}")));

                // The "&"-joined filters go to the client as the arguments string together with
                // 20, rather than being written into the path.
                var apiResponse = await _restClient.GET(
                    $"{_configuration.Uri.Combine(API_SERVICE_BASE, "contact")}", string.Join("&", query), 20, tokenScheme: "Bearer");

                return JsonConvert.DeserializeObject<List<RecallContactPoint>>(apiResponse);

            }
            catch (Exception ex)
            {
                _logger.Error($"Echec de la lecture des points de contact", ex);
                return null;
            }
        }

        /// <summary>
        /// Overload that fetches contact points by id; a null array returns an empty list without
        /// any request.
        /// </summary>
        public async Task<List<RecallContactPoint>> GetRecallContactPointsAsync(int[] ids)
        {
            try
            {
                if (ids is null)
                    return new List<RecallContactPoint>();

                // Repeats the key once per id, so ids {5, 9} give "ids=5&ids=9".
                var query = string.Join("&", ids.Select(x => $"{nameof(ids)}=" + x));

                var apiResponse = await _restClient.GET(
                    $"{_configuration.Uri.Combine(API_SERVICE_BASE, "contact")}", query, 20, tokenScheme: "Bearer");

                return JsonConvert.DeserializeObject<List<RecallContactPoint>>(apiResponse);

            }
            catch (Exception ex)
            {
                _logger.Error($"Echec de la lecture des points de contact par ids", ex);
                return null;
            }
        }

        public async Task<IList<RecallContactPoint>> CreateContactPointsAsync(RecallProcess recallProcess)
        {
            try
            {
                // The exception thrown here is caught by this method's own catch, so an invalid
                // process shows up to callers as a logged error and a null result.
                if(recallProcess is null || recallProcess.RecallProcessId <= 0)
                {
                    throw new ArgumentException("Impossible de créer les points de contact sur un process qui n'existe pas");
                }

                // Posts the whole serialized process to the contact endpoint; the response is read
                // as the list of contact points the server created.
                var apiResponse = await _restClient.POST(
                    $"{_configuration.Uri.Combine(API_SERVICE_BASE, "contact")}"
                    , JsonConvert.SerializeObject(recallProcess), tokenScheme: "Bearer");

                return JsonConvert.DeserializeObject<List<RecallContactPoint>>(apiResponse);

            }
            catch (Exception ex)
            {
                _logger.Error("Echec de la création d'un point de contact", ex);
                return null;
            }

        }

        public async Task<bool> UpdateContactPointAsync(RecallContactPoint contactPoint)
        {
            try
            {
                // A missing object or an id of zero or less is treated as a contact point that was
                // never saved.
                if (contactPoint is null || contactPoint.RecallContactPointId <= 0)
                {
                    throw new System.ArgumentException("La définition du point de contact est invalide");
                }

                // Same endpoint as creation, but with a contact point body; the response text is
                // ignored, so true only means the POST did not throw.
                var apiResponse = await _restClient.POST(
                    $"{_configuration.Uri.Combine(API_SERVICE_BASE, "contact")}"
                    , JsonConvert.SerializeObject(contactPoint), tokenScheme: "Bearer");

                return true;

            }
            catch (Exception ex)
            {
                _logger.Error("Echec de la mise à jour d'un point de contact", ex);
                return false;
            }

        }

        /// <summary>
        /// Although the return type allows null, this method returns either the server's boolean or
        /// false after a failure.
        /// </summary>
        public async Task<bool?> RemoveContactPointAsync(RecallContactPoint contactPoint)
        {
            try
            {
                if (contactPoint is null || contactPoint.RecallContactPointId <= 0)
                {
                    throw new System.ArgumentException("La définition du point de contact est invalide");
                }

                // Deletes by id in the path, contact/{id}; the response body is parsed as the
                // boolean result.
                var apiResponse = await _restClient.DELETE(
                    $"{_configuration.Uri.Combine(API_SERVICE_BASE, "contact", $"{contactPoint.RecallContactPointId}")}"
                    , tokenScheme: "Bearer");

                return JsonConvert.DeserializeObject<bool>(apiResponse);

            }
            catch (Exception ex)
            {
                _logger.Error("Echec de la suppression d'un point de contact", ex);
                return false;
            }

        }

        #endregion

        #region Initializer

        public async Task<RecallInitializerSettings> GetInitializerSettingsByPractitionerAsync(int practitionerPosition)
        {

            try
            {
                // Path order here is {position}/ini, while SetInitializerSettingsAsync posts to
                // ini/{position}.
                var apiResponse = await _restClient.GET(
                    $"{_configuration.Uri.Combine(API_SERVICE_BASE, practitionerPosition.ToString(), "ini")}"
                    , tokenScheme: "Bearer", arguments: string.Empty, timeoutSeconds: 10);

                return JsonConvert.DeserializeObject<RecallInitializerSettings>(apiResponse);


            }
            catch (Exception ex)
            {
                _logger.Error($"Echec de la lecture des paramètres d'initialisation pour le praticien {practitionerPosition}", ex);
                return null;
            }

        }

        public async Task<bool> SetInitializerSettingsAsync(RecallInitializerSettings query)
        {

            // The null check sits outside the try, so a null query is logged and answered with
            // false without any request.
            if(query != null)
            {
                try
                {
                    // The POST response is not read; success is inferred from the absence of an
                    // exception.
                    await _restClient.POST(
                    $"{_configuration.Uri.Combine(API_SERVICE_BASE, "ini", $"{query.PractitionerPosition}")}"
                    , JsonConvert.SerializeObject(query), tokenScheme: "Bearer");

                    _logger.Info($"Le moteur de rappel a été créé ou mis à jour pour le praticien {query.PractitionerPosition}");

                    return true;
                }
                catch (Exception ex)
                {
                    _logger.Error($"Echec de la création des rappels par l'initializer pour le praticien {query.PractitionerPosition}", ex);
                    return false;
                }
            }
            else
            {
                _logger.Error("Echec de la création des recalls par l'initializer. La requète est vide");
                return false;
            }
        }


        #endregion

        #region RecallEntry

        public async Task<RecallEntry> GetRecallEntryByIdAsync(int recallEntryId)
        {
            try
            {
                // Reads entry/{id} with a 10 second timeout.
                var apiResponse = await _restClient.GET(
                    $"{_configuration.Uri.Combine(API_SERVICE_BASE, "entry", recallEntryId.ToString())}"
                    , tokenScheme: "Bearer", arguments: string.Empty, timeoutSeconds: 10);

                return JsonConvert.DeserializeObject<RecallEntry>(apiResponse);

            }
            catch (Exception ex)
            {
                _logger.Error($"Echec de la lecture du recall entry à l'ID {recallEntryId}", ex);
                return null;
            }
        }

        public async Task<IList<RecallEntry>> GetRecallEntriesByExternalIdAsync(int externalId)
        {
            try
            {
                // Looks entries up by patient, entry/patient/{externalId}, and returns the full
                // list the server gives for that id.
                var apiResponse = await _restClient.GET(
                    $"{_configuration.Uri.Combine(API_SERVICE_BASE, "entry", "patient", externalId.ToString())}"
                    , tokenScheme: "Bearer", arguments: string.Empty, timeoutSeconds: 10);

                return JsonConvert.DeserializeObject<List<RecallEntry>>(apiResponse);

            }
            catch (Exception ex)
            {
                _logger.Error($"Echec de la lecture des recallEntry pour le Patient id {externalId}", ex);
                return null;
            }
        }

        public async Task<RecallProcess> CreateProcessFromEntryAsync(RecallEntry entry)
        {
            try
            {
                // Posting an entry yields the recall process the server built from it, not the
                // entry itself.
                var apiResponse = await _restClient.POST(
                    $"{_configuration.Uri.Combine(API_SERVICE_BASE, "entry")}"
                    , JsonConvert.SerializeObject(entry), tokenScheme: "Bearer");

                return JsonConvert.DeserializeObject<RecallProcess>(apiResponse);

            }
            catch (Exception ex)
            {
                // The null-conditional keeps the log line from throwing when the entry is null.
                _logger.Error($"Echec de la creation des processus de recall pour le patient {entry?.ExternalId}", ex);
                return null;
            }
        }

        #endregion

        #region RecallProcess


        public async Task<RecallProcess> GetProcessByIdAsync(int recallProcessId)
        {
            try
            {
                // Processes live directly under the root, so the path is just {recallProcessId}.
                var apiResponse = await _restClient.GET(
                    $"{_configuration.Uri.Combine(API_SERVICE_BASE, $"{recallProcessId}")}"
                    , tokenScheme: "Bearer", arguments: string.Empty, timeoutSeconds: 10);

                return JsonConvert.DeserializeObject<RecallProcess>(apiResponse);

            }
            catch (Exception ex)
            {
                _logger.Error($"Echec de la lecture du recall process à l'ID {recallProcessId}", ex);
                return null;
            }
        }

        /// <summary>
        /// Unlike the contact point query, the date filters are sent as recallDueDateStart and
        /// recallDueDateTo, and the status key matches the parameter name.
        /// </summary>
        public async Task<List<RecallProcess>> GetProcessesAsync(int? practitionerPosition = null, DateTime? from = null, DateTime? to = null, ERecallProcessStatus[] processStatus = null, bool bindMedia = false, string recallEntryQuery = null)
        {

            try
            {
                var query = new List<string>();

                if (practitionerPosition != null)
                    query.Add($"{nameof(practitionerPosition)}={practitionerPosition.Value}");

                if (from != null)
                    query.Add($"recallDueDateStart=" + $"{from.Value.ToString("yyyy-MM-dd")}");

                if (to != null)
                    query.Add($"recallDueDateTo=" + $"{to.Value.ToString("yyyy-MM-dd")}");

                if(processStatus != null)
                    query.Add(string.Join("&", processStatus.Select(x => $"{nameof(processStatus)}" + $"={Enum.GetName(typeof(ERecallProcessStatus), x)}")));

                if(!string.IsNullOrWhiteSpace(recallEntryQuery))
                    query.Add($"recallEntryQuery=" + recallEntryQuery);

                // Always sent, even when false; bool formatting gives "True" or "False", so
                // practitionerPosition 3 alone yields "practitionerPosition=3&bindMedia=False".
                query.Add($"{nameof(bindMedia)}={bindMedia}");

                // The list endpoint is the root itself, combined with no extra segment.
                var apiResponse = await _restClient.GET(
                    $"{_configuration.Uri.Combine(API_SERVICE_BASE)}"
                    , string.Join("&", query), 20, tokenScheme: "Bearer");

                return JsonConvert.DeserializeObject<List<RecallProcess>>(apiResponse);

            }
            catch (Exception ex)
            {
                _logger.Error($"Echec de la lecture des processus de recall pour le praticien {practitionerPosition}", ex);
                return null;
            }

        }

        /// <summary>
        /// Enregistre une mise à jour d'un processus. 
        /// </summary>
        /// <param name="process">Le processus sur lequel on enregistre les mises à jour</param>
        public async Task<bool> UpdateProcessAsync(RecallProcess process)
        {
            // Validation happens before the try, so it reports a warning rather than an error and
            // makes no request.
            if (process is null || process.RecallProcessId <= 0)
            {
                _logger.Warning("Demande de mise à jour d'un recallprocess alors que la valeur fournie est invalide");
                return false;
            }

            try
            {
                // Updates are posted to the root, the same address the list is read from; the
                // response is ignored.
                await _restClient.POST(
                    $"{_configuration.Uri.Combine(API_SERVICE_BASE)}"
                    , JsonConvert.SerializeObject(process)
                    , tokenScheme: "Bearer");

                return true;

            }
            catch (Exception ex)
            {
                _logger.Error($"Echec de la mise à jour du process de recall à l'ID {process.RecallProcessId}", ex);
                return false;
            }

        }

        #endregion

        #region RecallSettings

        public async Task<RecallSettings> GetSettingsByPractitionerAsync(int practitionerPosition)
        {
            try
            {
                var apiResponse = await _restClient.GET(
                    $"{_configuration.Uri.Combine(API_SERVICE_BASE, "settings", practitionerPosition.ToString())}"
                    , tokenScheme: "Bearer", arguments: string.Empty, timeoutSeconds: 10);

                return JsonConvert.DeserializeObject<RecallSettings>(apiResponse);

            }
            catch (Exception ex)
            {
                _logger.Error($"Echec de la lecture des paramètres de rappel pour le praticien {practitionerPosition}", ex);
                return null;
            }
        }

        public async Task<RecallSettings> GetSettingsByPractitionerOrDefaultAsync(int practitionerPosition)
        {
            // Any failure or empty response from the lookup yields null here, which is replaced
            // below.
            var practitionerSettings = await GetSettingsByPractitionerAsync(practitionerPosition);

            if (practitionerSettings is null)
            {
                // The fallback carries only the practitioner position, so callers of this method
                // always get an object, never null.
                practitionerSettings = new RecallSettings();
                practitionerSettings.PractitionerPosition = practitionerPosition;
            }

            return practitionerSettings;
        }

        public async Task<RecallSettings> UpdateSettingsAsync(RecallSettings practitionerSettings)
        {

            try
            {
                // A null argument is logged and answered with null without reaching the server.
                if (practitionerSettings != null)
                {
                    var apiResponse = await _restClient.POST(
                        $"{_configuration.Uri.Combine(API_SERVICE_BASE, "settings")}"
                        , JsonConvert.SerializeObject(practitionerSettings)
                        , tokenScheme: "Bearer");

                    // A blank response means the server sent nothing back, so the submitted object
                    // is returned as the result.
                    if (!string.IsNullOrWhiteSpace(apiResponse))
                    {
                        return JsonConvert.DeserializeObject<RecallSettings>(apiResponse);
                    }
                    else
                    {
                        return practitionerSettings;
                    }

                }
                else
                {
                    _logger.Error("Echec de la creation ou de la mise à jour des paramètres Recall d'un praticien. L'objet est NULL");
                    return null;
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"Echec de la creation ou de la mise à jour des paramètres du praticien POSITION {practitionerSettings.PractitionerPosition}", ex);
                return null;
            }

        }

        #endregion

        #region MachineSettings

        public async Task<RecallMachineSettings> GetMachineSettingsAsync(Guid machineId)
        {
            try
            {
                // Machine settings are keyed by Guid in the path, machinesettings/{machineId}.
                var apiResponse = await _restClient.GET(
                    $"{_configuration.Uri.Combine(API_SERVICE_BASE, "machinesettings", $"{machineId}")}"
                    , tokenScheme: "Bearer", arguments: string.Empty, timeoutSeconds: 10);

                return JsonConvert.DeserializeObject<RecallMachineSettings>(apiResponse);

            }
            catch (Exception ex)
            {
                _logger.Error($"Echec de la lecture des paramètres de la machine {machineId}", ex);
                return null;
            }
        }

        public async Task<RecallMachineSettings> GetMachineSettingsAsync()
        {
            try
            {
                // Reads the id of the machine this code runs on and delegates to the Guid
                // overload, which already logs its own failures.
                var machineId = FingerPrint.MachineId;
                var machineSettings = await GetMachineSettingsAsync(machineId);

                return machineSettings;
            }
            catch (Exception ex)
            {
                _logger.Error("Echec de la lecture des paramètres liés à cette machine", ex);
                return null;
            }
        }

        public async Task<bool> UpdateMachineSettingsAsync(RecallMachineSettings machineSettings)
        {

            try
            {
                // An unset id is replaced by this machine's id, which changes the caller's object
                // as well.
                if (machineSettings.RecallMachineSettingsId == Guid.Empty)
                    machineSettings.RecallMachineSettingsId = FingerPrint.MachineId;

                // Only this method uses PUT; a null argument throws at the Guid check above and
                // ends in the catch, logged with an empty id.
                var apiResponse = await _restClient.PUT(
                    $"{_configuration.Uri.Combine(API_SERVICE_BASE, "machinesettings")}"
                    , JsonConvert.SerializeObject(machineSettings)
                    , tokenScheme: "Bearer");

                return true;
            }
            catch (Exception ex)
            {
                _logger.Error($"Echec de la creation ou de la mise à jour des paramètres de la machine {machineSettings?.RecallMachineSettingsId}", ex);
                return false;
            }

        }

        #endregion

        #region Statistic

        public async Task<List<RecallStatisticsByMonth>> GetStatistictsByMonthAsync(int practitionerPosition)
        {
            try
            {
                // Monthly statistics for one practitioner, read from statistics/{position}.
                var apiResponse = await _restClient.GET(
                    $"{_configuration.Uri.Combine(API_SERVICE_BASE, "statistics", practitionerPosition.ToString())}"
                    , tokenScheme: "Bearer", arguments: string.Empty, timeoutSeconds: 10);

                return JsonConvert.DeserializeObject<List<RecallStatisticsByMonth>>(apiResponse);

            }
            catch (Exception ex)
            {
                _logger.Error($"Echec de la lecture des statistiques Recall pour le praticien {practitionerPosition}", ex);
                return null;
            }

        }

        #endregion

        #region Batch


        public async Task<int[]> CancelProcessesAsync(params int[] processIds)
        {
            try
            {
                // A null array throws here and is caught, giving null; an empty array skips the
                // request and gives an empty array.
                if (processIds.Length != 0)
                {
                    // Builds one pair per id, so ids {4, 7} give "processIds=4&processIds=7".
                    var query = string.Join("&", processIds.Select(x => $"processIds=" + $"{x}"));

                    // The query is passed to Combine as a segment starting with "?", not through
                    // an arguments parameter.
                    var apiResponse = await _restClient.DELETE(
                        $"{_configuration.Uri.Combine(API_SERVICE_BASE, $"?{query}")}"
                        , tokenScheme: "Bearer");

                    // The server answers with an array of process ids, which is returned as is.
                    return JsonConvert.DeserializeObject<int[]>(apiResponse);
                }
                else
                {
                    _logger.Warning($"Demande de suppression de recall vide");

                    return new int[0];
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"Echec de la suppression d'un ou plusieurs processus de recall", ex);

                return null;
            }

        }

        #endregion
    }
}

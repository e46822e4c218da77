/*
 * Wraps a set of HTTP GET calls to a remote web API about CCAM acts and turns each JSON reply into
 * a typed result. Every call takes the same path: fill a missing reference date with today's local
 * date, build a route from API_SERVICE_BASE, a topic segment and the date, get a full-access token
 * from TokenService, call RestClient.GET, then deserialize with jsonConvertSettings.
 * GetActeCCAMAsync reads one act from position and code. The batch methods send several codes as
 * repeated codeCcam query pairs and return a string-keyed dictionary. Any exception raised in a
 * method body is caught and logged, and the method then returns null or default.
 */
using CalbeVo.Diagnostic;
using CalbeVo.Extensions;
using CalbeVo.Net;
using PeltaTro.EntitySV;
using PeltaTro.GroupeB2;
using Cyvelix.WebApi.Client.Converters;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    /// <summary>
    /// Service pour recuperer les informations concernant les actes (tableau SRT)
    /// </summary>
    public class CcamSRTService : BaseServiceRoot, ICcamSRTService
    {
        #region Private Member
        /// <summary>
        /// Built anew on every read, so each deserialization gets its own JsonSerializerSettings
        /// whose only converter is CodeLibelleConverter, and no settings object is shared between
        /// calls. Every method in this class passes it explicitly. Json.NET cannot build an
        /// interface such as ICodeLibelle on its own, so every result typed with that interface
        /// depends on this converter to produce the instances.
        /// </summary>
        private JsonSerializerSettings jsonConvertSettings
        {
            get
            {
                var settings = new JsonSerializerSettings();
                // The converter list is a fixed-size array, so code that tries to Add another
                // converter to it later would throw instead of extending it.
                settings.Converters = new[]
                {
                  new CodeLibelleConverter()
                };
                return settings;
            }
        }

        /// <summary>
        /// Relative route prefix shared by every request; each method combines it with
        /// Configuration.Uri and its own segments, so changing it moves all endpoints of this class
        /// at once.
        /// </summary>
        private readonly string API_SERVICE_BASE = "api/cyvelix/acteccam";
        #endregion

        #region Constructor

        /// <summary>
        /// Constructeur de la classe.
        /// </summary>
        /// <param name="configuration">Configuration du proxy</param>
        /// <param name="restClient">Equipement de communication avec le WebApi</param>
        /// <param name="manager">Gestionnaire de log</param>
        public CcamSRTService(
            IProxyConfiguration configuration,
            IRestClient restClient, ILogManager manager) 
            : base(configuration, restClient, manager)
        {
            // This sets the process-wide Json.NET defaults only when none are set yet, and it
            // affects every JsonConvert call in the application that passes no
            // settings of its own. Calls in this class pass jsonConvertSettings, and explicit
            // settings take precedence over these defaults.
            if (JsonConvert.DefaultSettings == null)
            JsonConvert.DefaultSettings = () =>
               {
                   // Json.NET runs this lambda whenever it needs the defaults, so each consumer
                   // gets a fresh settings object rather than one shared mutable instance.
                   var settings = new JsonSerializerSettings();
                   settings.Converters = new[]
                   {
                  new MediaConverter()
               };
                   return settings;
               };
        }
        #endregion

        #region Public Methodes

        /// <summary>
        /// Retourne les informations concernant un acte en fonction des parametres
        /// </summary>
        /// <param name="practitionerPosition">Position du Practicien</param>
        /// <param name="codeCcam">Code CCAM</param>
        /// <param name="activite">Activité de l'acte CCAM recherché</param>
        /// <param name="phase">Phase de l'acte CCAM recherché</param>
        /// <param name="dateReference">Date des informations à récupérer (une date dans le passé ou le future)</param>
        /// <param name="ctxPatient">Context du patient - Value 'AVR', 'VML', 'VMLCEX' ou 'SR'</param>
        /// <returns>Acte CCAM activité phase courante</returns>
        public async Task<ActeCcamSRT> GetActeCCAMAsync(int practitionerPosition, string codeCcam, int? activite = null, int? phase = null, DateTime? dateReference = null, EnumContextPatient ctxPatient = EnumContextPatient.Standard)
        {
            // The input checks sit inside the try as well, so a failure in logging, token
            // retrieval, the HTTP call or deserialization ends in the catch below, and the caller
            // gets default instead of an exception.
            try
            {
                Logger.Info("Lecture d'un acte ccam dans la base SRT");
                // A position below 1, or a null, empty or whitespace-only code, is rejected before
                // any network traffic. The method logs both values and returns default, the same
                // value it returns on failure, so callers cannot tell the two cases apart from the
                // result alone.
                if (practitionerPosition < 1 || string.IsNullOrWhiteSpace(codeCcam))
                {
                    Logger.Error(string.Format("CcamSRTService - GetActeCCAMAsync: erreur sur les paramètres d'entrée: practitionerPosition - {0}, code Ccam - {1}", practitionerPosition, codeCcam));
                    return default;
                }
                // A missing reference date becomes today at midnight local time, so the act is
                // read as of the current day unless the caller asks for another date.
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }

                // The route starts as API_SERVICE_BASE/ActeSRT/{position}/{code}. For position 3
                // and code XXXX001 the path ends in ActeSRT/3/XXXX001 before any optional segment
                // is added.
                var uri = Configuration.Uri.Combine(API_SERVICE_BASE, $"ActeSRT/{practitionerPosition}/{codeCcam}");
                // Phase, date and patient context are appended only inside this branch. Without
                // activite the request carries just position and code, and the remaining arguments
                // do not change the route.
                if (activite != null)
                {
                    uri = Configuration.Uri.Combine(uri.ToString(), $"{activite}");
                    // Phase goes directly after activite when both are given. When phase is null,
                    // the date segment follows activite immediately.
                    if (phase != null)
                    {
                        uri = Configuration.Uri.Combine(uri.ToString(), $"{phase}");
                    }
                    // dateReference was filled in above, so this test always passes at this point,
                    // and the date and context segments are always added once activite is set.
                    // Example: activite 1, phase null and the default context give
                    // .../XXXX001/1/{yyyy-MM-dd}/Standard, with the enum written by its name.
                    if (dateReference != null)
                    {
                        uri = Configuration.Uri.Combine(uri.ToString(), dateReference.Value.ToString("yyyy-MM-dd"), $"{ctxPatient}");
                    }
                }

                // The token is awaited before GET starts, so TokenService is asked for a token on
                // every call. The second argument, which the batch methods fill with codeCcam
                // pairs, is left empty here because this route carries all its parameters in the
                // path.
                var content = await RestClient.GET(uri.ToString(), string.Empty, 20,  await TokenService.GetWebApiFullAccessTokenAsync());
                // A JSON null body yields null. Malformed JSON throws, lands in the catch, and the
                // method returns default.
                var result = JsonConvert.DeserializeObject<ActeCcamSRT>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                // Only ex.Message reaches the logger, so the exception type and stack trace are
                // not recorded. The method then returns default, the same value it returns for
                // rejected input.
                Logger.Error("CcamSRTService - GetActeCCAMAsync ", ex.Message);
                return default;
            }
        }

        #endregion

        #region Public Methods 

        /// <summary>
        /// Fetches short labels for a batch of codes from
        /// API_SERVICE_BASE/LibelleCourt/{yyyy-MM-dd}/codes and returns one string per key. The
        /// other batch methods repeat this exact sequence: default date, codeCcam query pairs,
        /// token, GET, deserialize, and null on any exception. Unlike GetActeCCAMAsync, no argument
        /// is validated, so an empty code list is still sent to the server.
        /// </summary>
        public async Task<IDictionary<string, string>> GetLibelleCourtActesAsync(DateTime? dateReference, params string[] codesCcam)
        {
            try
            {
                Logger.Info("Lecture des libellés courts des actes ccam en paramètres");
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }
                // The list never holds more than one element, the already joined query. The later
                // string.Join over it therefore returns that element unchanged, or an empty string
                // when the list stays empty.
                var lstCodesCcam = new List<string>();
                // An explicit null array leaves the list empty. A call with no codes passes a
                // non-null empty array, whose join is an empty string, so both cases send an empty
                // query. Codes A and B yield codeCcam=A&codeCcam=B: one pair per code, in input
                // order, with duplicates kept.
                if (codesCcam != null)
                    lstCodesCcam.Add(string.Join("&", codesCcam.Select(x => "codeCcam=" + x)));
                // The path segments are the topic, the date as yyyy-MM-dd and the literal word
                // codes. The codes themselves travel in the query argument, so the route stays the
                // same length however many codes are passed.
                var content = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "LibelleCourt", dateReference.Value.ToString("yyyy-MM-dd"), "codes")}", string.Join("&", lstCodesCcam), 20, await TokenService.GetWebApiFullAccessTokenAsync());
                // A JSON null body yields null, so a null result can come either from that reply
                // or from a failure caught below.
                var result = JsonConvert.DeserializeObject<Dictionary<string, string>>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                // Failure returns null, not an empty dictionary, so callers must check for null
                // before reading keys.
                Logger.Error("CcamSRTService - GetLibelleCourtActesAsync ", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Same request shape as GetLibelleCourtActesAsync but on the LibelleLong segment,
        /// returning long labels as strings. The two methods differ only in route segment and log
        /// text.
        /// </summary>
        public async Task<IDictionary<string, string>> GetLibelleLongActesAsync(DateTime? dateReference, params string[] codesCcam)
        {
            try
            {
                Logger.Info("Lecture des libellés longs des actes ccam en paramètres");
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }
                var lstCodesCcam = new List<string>();
                if (codesCcam != null)
                    lstCodesCcam.Add(string.Join("&", codesCcam.Select(x => "codeCcam=" + x)));
                var content = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "LibelleLong", dateReference.Value.ToString("yyyy-MM-dd"), "codes")}", string.Join("&", lstCodesCcam), 20, await TokenService.GetWebApiFullAccessTokenAsync());
                var result = JsonConvert.DeserializeObject<Dictionary<string, string>>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("CcamSRTService - GetLibelleLongActesAsync ", ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Reads act types from the TypeActe route and returns one ICodeLibelle per key.
        /// </summary>
        public async Task<IDictionary<string, ICodeLibelle>> GetTypeActesAsync(DateTime? dateReference, params string[] codesCcam)
        {
            try
            {
                Logger.Info("Lecture des types des actes ccam en paramètres");
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }
                var lstCodesCcam = new List<string>();
                if (codesCcam != null)
                    lstCodesCcam.Add(string.Join("&", codesCcam.Select(x => "codeCcam=" + x)));
                var content = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "TypeActe", dateReference.Value.ToString("yyyy-MM-dd"), "codes")}", string.Join("&", lstCodesCcam), 20, await TokenService.GetWebApiFullAccessTokenAsync());
                // Each value is built through the converter in jsonConvertSettings, because
                // Json.NET cannot instantiate the ICodeLibelle interface by itself. A value it
                // cannot produce throws, and the whole batch comes back as null.
                var result = JsonConvert.DeserializeObject<Dictionary<string, ICodeLibelle>>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("CcamSRTService - GetTypeActesAsync ", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Queries the Procedure route and maps each key to a sequence of strings.
        /// </summary>
        public async Task<IDictionary<string, IEnumerable<string>>> GetProceduresIncluantActesAsync(DateTime? dateReference, params string[] codesCcam)
        {
            try
            {
                Logger.Info("Lecture des types des actes ccam en paramètres");
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }
                var lstCodesCcam = new List<string>();
                if (codesCcam != null)
                    lstCodesCcam.Add(string.Join("&", codesCcam.Select(x => "codeCcam=" + x)));
                var content = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "Procedure", dateReference.Value.ToString("yyyy-MM-dd"), "codes")}", string.Join("&", lstCodesCcam), 20, await TokenService.GetWebApiFullAccessTokenAsync());
                // Json.NET fills an IEnumerable<string> target with a List<string>, so callers get
                // a materialized collection. A JSON null value for a key stays null rather than
                // becoming an empty sequence.
                var result = JsonConvert.DeserializeObject<Dictionary<string, IEnumerable<string>>>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("CcamSRTService - GetProceduresIncluantActesAsync ", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads general conditions, one string per key, from the ConditionsGenerales route. Like
        /// every batch method, it returns null both on failure and when the reply body is JSON
        /// null.
        /// </summary>
        public async Task<IDictionary<string, string>> GetConditionsGeneralesActesAsync(DateTime? dateReference, params string[] codesCcam)
        {
            try
            {
                Logger.Info("Lecture les conditions générales des actes ccam en paramètres");
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }
                var lstCodesCcam = new List<string>();
                if (codesCcam != null)
                    lstCodesCcam.Add(string.Join("&", codesCcam.Select(x => "codeCcam=" + x)));
                var content = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "ConditionsGenerales", dateReference.Value.ToString("yyyy-MM-dd"), "codes")}", string.Join("&", lstCodesCcam), 20, await TokenService.GetWebApiFullAccessTokenAsync());
                var result = JsonConvert.DeserializeObject<Dictionary<string, string>>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("CcamSRTService - GetConditionsGeneralesActesAsync ", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads notes as one string per key from the Notes route. Date defaulting and code
        /// handling match the other batch methods, so an omitted date means today's local date.
        /// </summary>
        public async Task<IDictionary<string, string>> GetNotesActesAsync(DateTime? dateReference, params string[] codesCcam)
        {
            try
            {
                Logger.Info("Lecture les notes des actes ccam en paramètres");
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }
                var lstCodesCcam = new List<string>();
                if (codesCcam != null)
                    lstCodesCcam.Add(string.Join("&", codesCcam.Select(x => "codeCcam=" + x)));
                var content = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "Notes", dateReference.Value.ToString("yyyy-MM-dd"), "codes")}", string.Join("&", lstCodesCcam), 20, await TokenService.GetWebApiFullAccessTokenAsync());
                var result = JsonConvert.DeserializeObject<Dictionary<string, string>>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("CcamSRTService - GetNotesActesAsync ", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns, for each key, the string sequence the ActeIncompatible route lists. The
        /// dictionary is passed through untouched, so which codes appear as keys is decided
        /// entirely by the server's reply.
        /// </summary>
        public async Task<IDictionary<string, IEnumerable<string>>> GetActeIncompatiblesActesAsync(DateTime? dateReference, params string[] codesCcam)
        {
            try
            {
                Logger.Info("Lecture des actes incompatibles avec les actes ccam en paramètres");
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }
                var lstCodesCcam = new List<string>();
                if (codesCcam != null)
                    lstCodesCcam.Add(string.Join("&", codesCcam.Select(x => "codeCcam=" + x)));
                var content = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "ActeIncompatible", dateReference.Value.ToString("yyyy-MM-dd"), "codes")}", string.Join("&", lstCodesCcam), 20, await TokenService.GetWebApiFullAccessTokenAsync());
                // Values bind as List<string> instances. Any failure to bind one entry throws and
                // discards the whole result, not just that key.
                var result = JsonConvert.DeserializeObject<Dictionary<string, IEnumerable<string>>>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("CcamSRTService - GetActeIncompatiblesActesAsync ", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads one string per key from the SexeCompatible route.
        /// </summary>
        public async Task<IDictionary<string, string>> GetSexeCompatibleActesAsync(DateTime? dateReference, params string[] codesCcam)
        {
            try
            {
                Logger.Info("Lecture des sexes compatibles des actes ccam en paramètres");
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }
                var lstCodesCcam = new List<string>();
                if (codesCcam != null)
                    lstCodesCcam.Add(string.Join("&", codesCcam.Select(x => "codeCcam=" + x)));
                var content = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "SexeCompatible", dateReference.Value.ToString("yyyy-MM-dd"), "codes")}", string.Join("&", lstCodesCcam), 20, await TokenService.GetWebApiFullAccessTokenAsync());
                var result = JsonConvert.DeserializeObject<Dictionary<string, string>>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                // This catch logs under the name GetActeCcamSexeCompatibleAsync, so searches in
                // the log for this method must use that name.
                Logger.Error("CcamSRTService - GetActeCcamSexeCompatibleAsync ", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads the place of each act in the nomenclature tree from the Arborescence route, as a
        /// sequence of strings per key. The order of the strings is whatever order the JSON array
        /// has.
        /// </summary>
        public async Task<IDictionary<string, IEnumerable<string>>> GetArborescenceActesAsync(DateTime? dateReference, params string[] codesCcam)
        {
            try
            {
                Logger.Info("Lecture l'arborescence dans la nomenclature des actes ccam en paramètres");
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }
                var lstCodesCcam = new List<string>();
                if (codesCcam != null)
                    lstCodesCcam.Add(string.Join("&", codesCcam.Select(x => "codeCcam=" + x)));
                var content = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "Arborescence", dateReference.Value.ToString("yyyy-MM-dd"), "codes")}", string.Join("&", lstCodesCcam), 20, await TokenService.GetWebApiFullAccessTokenAsync());
                var result = JsonConvert.DeserializeObject<Dictionary<string, IEnumerable<string>>>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("CcamSRTService - GetArborescenceActesAsync ", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads creation and end dates per key from the CreationFin route as a pair of nullable
        /// dates.
        /// </summary>
        public async Task<IDictionary<string, (DateTime? debutDate, DateTime? finDate)>> GetDateCreationFinActesAsync(DateTime? dateReference, params string[] codesCcam)
        {
            try
            {
                Logger.Info("Lecture les dates de création et fin des actes ccam en paramètres");
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }
                var lstCodesCcam = new List<string>();
                if (codesCcam != null)
                    lstCodesCcam.Add(string.Join("&", codesCcam.Select(x => "codeCcam=" + x)));
                var content = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "CreationFin", dateReference.Value.ToString("yyyy-MM-dd"), "codes")}", string.Join("&", lstCodesCcam), 20, await TokenService.GetWebApiFullAccessTokenAsync());
                // The tuple names Creation and Fin here, and debutDate and finDate in the
                // signature, exist only at compile time, so the conversion works by position:
                // first creation, then end. Json.NET binds a ValueTuple through its Item1 and
                // Item2 fields, so unless a converter in the settings handles tuples, those are
                // the JSON names that fill it. A missing field leaves null.
                var result = JsonConvert.DeserializeObject<Dictionary<string, (DateTime? Creation, DateTime? Fin)>>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("CcamSRTService - GetDateCreationFinActesAsync ", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads a reimbursement code per key from the CodeRemboursement route as a single
        /// ICodeLibelle, decoded through the converter in jsonConvertSettings.
        /// </summary>
        public async Task<IDictionary<string, ICodeLibelle>> GetCodeRemboursementActesAsync(DateTime? dateReference, params string[] codesCcam)
        {
            try
            {
                Logger.Info("Lecture des code de remboursement des actes ccam en paramètres");
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }
                var lstCodesCcam = new List<string>();
                if (codesCcam != null)
                    lstCodesCcam.Add(string.Join("&", codesCcam.Select(x => "codeCcam=" + x)));
                var content = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "CodeRemboursement", dateReference.Value.ToString("yyyy-MM-dd"), "codes")}", string.Join("&", lstCodesCcam), 20, await TokenService.GetWebApiFullAccessTokenAsync());
                var result = JsonConvert.DeserializeObject<Dictionary<string, ICodeLibelle>>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("CcamSRTService - GetCodeRemboursementActesAsync ", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads a prior-agreement flag per key from the EntentePrealable route.
        /// </summary>
        public async Task<IDictionary<string, bool>> EstSousmisEntentePrealableActesAsync(DateTime? dateReference, params string[] codesCcam)
        {
            try
            {
                Logger.Info("Lecture des fags d'entente préalable des actes ccam en paramètres");
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }
                var lstCodesCcam = new List<string>();
                if (codesCcam != null)
                    lstCodesCcam.Add(string.Join("&", codesCcam.Select(x => "codeCcam=" + x)));
                var content = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "EntentePrealable", dateReference.Value.ToString("yyyy-MM-dd"), "codes")}", string.Join("&", lstCodesCcam), 20, await TokenService.GetWebApiFullAccessTokenAsync());
                // A JSON null value cannot bind to bool and throws, so one such entry makes the
                // whole batch come back as null.
                var result = JsonConvert.DeserializeObject<Dictionary<string, bool>>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("CcamSRTService - EstSousmisEntentePrealableActesAsync ", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads the exemption codes per key from the CodesExoTM route. Each key maps to a sequence
        /// of ICodeLibelle, and every element is built by the converter in jsonConvertSettings.
        /// </summary>
        public async Task<IDictionary<string, IEnumerable<ICodeLibelle>>> GetCodesExonerationTMActesAsync(DateTime? dateReference, params string[] codesCcam)
        {
            try
            {
                Logger.Info("Lecture des codes d'exonération du TM des actes ccam en paramètres");
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }
                var lstCodesCcam = new List<string>();
                if (codesCcam != null)
                    lstCodesCcam.Add(string.Join("&", codesCcam.Select(x => "codeCcam=" + x)));
                var content = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "CodesExoTM", dateReference.Value.ToString("yyyy-MM-dd"), "codes")}", string.Join("&", lstCodesCcam), 20, await TokenService.GetWebApiFullAccessTokenAsync());
                // If the converter fails on any one element, the exception discards the whole
                // dictionary, and the caller receives null.
                var result = JsonConvert.DeserializeObject<Dictionary<string, IEnumerable<ICodeLibelle>>>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("CcamSRTService - GetCodesExonerationTMActesAsync ", ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Reads insurance natures per key from the NatureAssurance route as sequences of
        /// ICodeLibelle. The request and error handling match the other batch methods.
        /// </summary>
        public async Task<IDictionary<string, IEnumerable<ICodeLibelle>>> GetNaturesAssurancesActesAsync(DateTime? dateReference, params string[] codesCcam)
        {
            try
            {
                Logger.Info("Lecture des natures d'assurance des actes ccam en paramètres");
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }
                var lstCodesCcam = new List<string>();
                if (codesCcam != null)
                    lstCodesCcam.Add(string.Join("&", codesCcam.Select(x => "codeCcam=" + x)));
                var content = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "NatureAssurance", dateReference.Value.ToString("yyyy-MM-dd"), "codes")}", string.Join("&", lstCodesCcam), 20, await TokenService.GetWebApiFullAccessTokenAsync());
                var result = JsonConvert.DeserializeObject<Dictionary<string, IEnumerable<ICodeLibelle>>>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("CcamSRTService - GetNaturesAssurancesActesAsync ", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads travel-cost compatibility from the FraisDeplacement route. Each key carries a
        /// single ICodeLibelle rather than a flag, so the caller reads the code and label to
        /// interpret it.
        /// </summary>
        public async Task<IDictionary<string, ICodeLibelle>> GetCompatibiliteFraisDeplacementActesAsync(DateTime? dateReference, params string[] codesCcam)
        {
            try
            {
                Logger.Info("Lecture des compatibilite aux frais de deplacement des actes ccam en paramètres");
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }
                var lstCodesCcam = new List<string>();
                if (codesCcam != null)
                    lstCodesCcam.Add(string.Join("&", codesCcam.Select(x => "codeCcam=" + x)));
                var content = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "FraisDeplacement", dateReference.Value.ToString("yyyy-MM-dd"), "codes")}", string.Join("&", lstCodesCcam), 20, await TokenService.GetWebApiFullAccessTokenAsync());
                var result = JsonConvert.DeserializeObject<Dictionary<string, ICodeLibelle>>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("CcamSRTService - GetCompatibiliteFraisDeplacementActesAsync ", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads, from the CodesForfaitCMU route, the compatible package codes for each key as a
        /// sequence of strings.
        /// </summary>
        public async Task<IDictionary<string, IEnumerable<string>>> GetCodesForfaitCMUCompatiblesActesAsync(DateTime? dateReference, params string[] codesCcam)
        {
            try
            {
                Logger.Info("Lecture des codes forfait cmu compatible avec les actes ccam en paramètres");
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }
                var lstCodesCcam = new List<string>();
                if (codesCcam != null)
                    lstCodesCcam.Add(string.Join("&", codesCcam.Select(x => "codeCcam=" + x)));
                var content = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "CodesForfaitCMU", dateReference.Value.ToString("yyyy-MM-dd"), "codes")}", string.Join("&", lstCodesCcam), 20, await TokenService.GetWebApiFullAccessTokenAsync());
                // Values arrive as List<string>, and a JSON null value stays null, so callers
                // iterating a value should check it first.
                var result = JsonConvert.DeserializeObject<Dictionary<string, IEnumerable<string>>>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("CcamSRTService - GetCodesForfaitCMUCompatiblesActesAsync ", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads documentary extensions per key from the ExtensionsDocumentaires route as sequences
        /// of ICodeLibelle.
        /// </summary>
        public async Task<IDictionary<string, IEnumerable<ICodeLibelle>>> GetExtensionsDocumentairesActesAsync(DateTime? dateReference, params string[] codesCcam)
        {
            try
            {
                Logger.Info("Lecture les extensions documentaires des actes ccam en paramètres");
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }
                var lstCodesCcam = new List<string>();
                if (codesCcam != null)
                    lstCodesCcam.Add(string.Join("&", codesCcam.Select(x => "codeCcam=" + x)));
                var content = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "ExtensionsDocumentaires", dateReference.Value.ToString("yyyy-MM-dd"), "codes")}", string.Join("&", lstCodesCcam), 20, await TokenService.GetWebApiFullAccessTokenAsync());
                var result = JsonConvert.DeserializeObject<Dictionary<string, IEnumerable<ICodeLibelle>>>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("CcamSRTService - GetExtensionsDocumentairesActesAsync ", ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Reads the modifiers allowed per key from the Modificateurs route as sequences of
        /// ICodeLibelle.
        /// </summary>
        public async Task<IDictionary<string, IEnumerable<ICodeLibelle>>> GetModificateursActesAsync(DateTime? dateReference, params string[] codesCcam)
        {
            try
            {
                Logger.Info("Lecture des modificateurs des actes ccam en paramètres");
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }
                var lstCodesCcam = new List<string>();
                if (codesCcam != null)
                    lstCodesCcam.Add(string.Join("&", codesCcam.Select(x => "codeCcam=" + x)));
                var content = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "Modificateurs", dateReference.Value.ToString("yyyy-MM-dd"), "codes")}", string.Join("&", lstCodesCcam), 20, await TokenService.GetWebApiFullAccessTokenAsync());
                // Each element needs the converter in jsonConvertSettings. An empty JSON array
                // gives an empty list for that key, while a failure anywhere yields null for the
                // whole result.
                var result = JsonConvert.DeserializeObject<Dictionary<string, IEnumerable<ICodeLibelle>>>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("CcamSRTService - GetModificateursActesAsync ", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads the medical category per key from the CategorieMedicale route as one ICodeLibelle.
        /// </summary>
        public async Task<IDictionary<string, ICodeLibelle>> GetCategorieMedicaleActesAsync(DateTime? dateReference, params string[] codesCcam)
        {
            try
            {
                Logger.Info("Lecture des catégories médicales des actes ccam en paramètres");
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }
                var lstCodesCcam = new List<string>();
                if (codesCcam != null)
                    lstCodesCcam.Add(string.Join("&", codesCcam.Select(x => "codeCcam=" + x)));
                var content = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "CategorieMedicale", dateReference.Value.ToString("yyyy-MM-dd"), "codes")}", string.Join("&", lstCodesCcam), 20, await TokenService.GetWebApiFullAccessTokenAsync());
                var result = JsonConvert.DeserializeObject<Dictionary<string, ICodeLibelle>>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("CcamSRTService - GetCategorieMedicaleActesAsync ", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads, from the ActeAssocie route, the associated acts for each key as a sequence of
        /// strings.
        /// </summary>
        public async Task<IDictionary<string, IEnumerable<string>>> GetActesAssociesActesAsync(DateTime? dateReference, params string[] codesCcam)
        {
            try
            {
                Logger.Info("Lecture des actes associés avec les actes ccam en paramètres");
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }
                var lstCodesCcam = new List<string>();
                if (codesCcam != null)
                    lstCodesCcam.Add(string.Join("&", codesCcam.Select(x => "codeCcam=" + x)));
                var content = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "ActeAssocie", dateReference.Value.ToString("yyyy-MM-dd"), "codes")}", string.Join("&", lstCodesCcam), 20, await TokenService.GetWebApiFullAccessTokenAsync());
                var result = JsonConvert.DeserializeObject<Dictionary<string, IEnumerable<string>>>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("CcamSRTService - GetActesAssociesActesAsync ", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads the authorised specialities per key from the Specialites route as a sequence of
        /// strings.
        /// </summary>
        public async Task<IDictionary<string, IEnumerable<string>>> GetSpecialitesAutoriseesActesAsync(DateTime? dateReference, params string[] codesCcam)
        {
            try
            {
                Logger.Info("Lecture des spécialités autorisées avec les actes ccam en paramètres");
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }
                var lstCodesCcam = new List<string>();
                if (codesCcam != null)
                    lstCodesCcam.Add(string.Join("&", codesCcam.Select(x => "codeCcam=" + x)));
                var content = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "Specialites", dateReference.Value.ToString("yyyy-MM-dd"), "codes")}", string.Join("&", lstCodesCcam), 20, await TokenService.GetWebApiFullAccessTokenAsync());
                var result = JsonConvert.DeserializeObject<Dictionary<string, IEnumerable<string>>>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("CcamSRTService - GetSpecialitesAutoriseesActesAsync ", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads, from the AgrementRadio route, whether each key needs a radiology approval, as a
        /// bool.
        /// </summary>
        public async Task<IDictionary<string, bool>> GetNecessiteAgrementRadioActesAsync(DateTime? dateReference, params string[] codesCcam)
        {
            try
            {
                Logger.Info("Lecture des flags de necessité d'un agrément radio des actes ccam en paramètres");
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }
                var lstCodesCcam = new List<string>();
                if (codesCcam != null)
                    lstCodesCcam.Add(string.Join("&", codesCcam.Select(x => "codeCcam=" + x)));
                var content = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "AgrementRadio", dateReference.Value.ToString("yyyy-MM-dd"), "codes")}", string.Join("&", lstCodesCcam), 20, await TokenService.GetWebApiFullAccessTokenAsync());
                // As with the other bool result, a JSON null value throws during binding and turns
                // the whole result into null.
                var result = JsonConvert.DeserializeObject<Dictionary<string, bool>>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("CcamSRTService - GetNecessiteAgrementRadioActesAsync ", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads a grouping code per key from the CodeRegroupement route as one ICodeLibelle.
        /// </summary>
        public async Task<IDictionary<string, ICodeLibelle>> GetCodeRegroupementActesAsync(DateTime? dateReference, params string[] codesCcam)
        {
            try
            {
                Logger.Info("Lecture des code de regroupement des actes ccam en paramètres");
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }
                var lstCodesCcam = new List<string>();
                if (codesCcam != null)
                    lstCodesCcam.Add(string.Join("&", codesCcam.Select(x => "codeCcam=" + x)));
                var content = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "CodeRegroupement", dateReference.Value.ToString("yyyy-MM-dd"), "codes")}", string.Join("&", lstCodesCcam), 20, await TokenService.GetWebApiFullAccessTokenAsync());
                var result = JsonConvert.DeserializeObject<Dictionary<string, ICodeLibelle>>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("CcamSRTService - GetCodeRegroupementActesAsync ", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads, per key, whether the act is dental and its minimum tooth count, from a route
        /// whose segment is spelled MinimunDent.
        /// </summary>
        public async Task<IDictionary<string, (bool EstActeDentaire, int NbDentsMinimum)>> EstActeDentaireNbDentMinimumActesAsync(DateTime? dateReference, params string[] codesCcam)
        {
            try
            {
                Logger.Info("Lecture du flag indiquant si l'acte est un acte dentaire et du nombre de dent minimun des actes ccam en paramètres");
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }
                var lstCodesCcam = new List<string>();
                if (codesCcam != null)
                    lstCodesCcam.Add(string.Join("&", codesCcam.Select(x => "codeCcam=" + x)));
                var content = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "MinimunDent", dateReference.Value.ToString("yyyy-MM-dd"), "codes")}", string.Join("&", lstCodesCcam), 20, await TokenService.GetWebApiFullAccessTokenAsync());
                // The element names used here differ from those in the signature, but tuple names
                // exist only at compile time, so the values pass across by position: the bool
                // first, then the int. Json.NET fills them from Item1 and Item2 unless a converter
                // in the settings handles tuples. A missing field leaves false or 0.
                var result = JsonConvert.DeserializeObject<Dictionary<string, (bool EstSousProthese, int NbDentMaxDev)>>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("CcamSRTService - EstActeDentaireNbDentMinimumActesAsync ", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads the incompatible teeth per key from the DentsIncompatibles route as sequences of
        /// strings.
        /// </summary>
        public async Task<IDictionary<string, IEnumerable<string>>> GetDentsIncompatiblesActesAsync(DateTime? dateReference, params string[] codesCcam)
        {
            try
            {
                Logger.Info("Lecture des dents incompatibles avec les actes ccam en paramètres");
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }
                var lstCodesCcam = new List<string>();
                if (codesCcam != null)
                    lstCodesCcam.Add(string.Join("&", codesCcam.Select(x => "codeCcam=" + x)));
                var content = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "DentsIncompatibles", dateReference.Value.ToString("yyyy-MM-dd"), "codes")}", string.Join("&", lstCodesCcam), 20, await TokenService.GetWebApiFullAccessTokenAsync());
                var result = JsonConvert.DeserializeObject<Dictionary<string, IEnumerable<string>>>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("CcamSRTService - GetDentsIncompatiblesActesAsync ", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads the minimum and maximum age per key from the AgeMiniMaxi route as a pair of
        /// decimals.
        /// </summary>
        public async Task<IDictionary<string, (decimal AgeMinimum, decimal AgeMaximum)>> GetAgeMiniMaxiActesAsync(DateTime? dateReference, params string[] codesCcam)
        {
            try
            {
                Logger.Info("Lecture de l'age mini et maxi des actes ccam en paramètres");
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }
                var lstCodesCcam = new List<string>();
                if (codesCcam != null)
                    lstCodesCcam.Add(string.Join("&", codesCcam.Select(x => "codeCcam=" + x)));
                var content = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "AgeMiniMaxi", dateReference.Value.ToString("yyyy-MM-dd"), "codes")}", string.Join("&", lstCodesCcam), 20, await TokenService.GetWebApiFullAccessTokenAsync());
                // The values bind by position through Item1 and Item2, minimum first. A missing
                // field leaves 0, which callers cannot tell apart from a real zero age.
                var result = JsonConvert.DeserializeObject<Dictionary<string, (decimal AgeMini, decimal AgeMax)>>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("CcamSRTService - GetAgeMiniMaxiActesAsync ", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads the overseas markup per key as a decimal. It differs from the other batch methods
        /// by an extra caller-supplied codeCaisse path segment.
        /// </summary>
        public async Task<IDictionary<string, decimal>> GetMajorationDOMActesAsync(string codeCaisse, DateTime? dateReference, params string[] codesCcam)
        {
            try
            {
                Logger.Info("Lecture de la majoration DOM des actes ccam en paramètres");
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }
                var lstCodesCcam = new List<string>();
                if (codesCcam != null)
                    lstCodesCcam.Add(string.Join("&", codesCcam.Select(x => "codeCcam=" + x)));
                // The route is .../MajorationDOM/{yyyy-MM-dd}/{codeCaisse}/codes. codeCaisse goes
                // into the path as given, with no check before the call.
                var content = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "MajorationDOM", dateReference.Value.ToString("yyyy-MM-dd"), codeCaisse, "codes")}", string.Join("&", lstCodesCcam), 20, await TokenService.GetWebApiFullAccessTokenAsync());
                var result = JsonConvert.DeserializeObject<Dictionary<string, decimal>>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("CcamSRTService - GetMajorationDOMActesAsync ", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads the base unit price per key as a decimal. Here the practitioner position and the
        /// patient context are path segments, and the context has no default value. The position is
        /// not checked, unlike in GetActeCCAMAsync. The Info message reads the same as in
        /// GetMajorationDOMActesAsync, so only the error log names this method.
        /// </summary>
        public async Task<IDictionary<string, decimal>> GetPrixUnitaireBaseAsync(int practitionerPosition, DateTime? dateReference, EnumContextPatient ctxPatient, params string[] codesCcam)
        {
            try
            {
                Logger.Info("Lecture de la majoration DOM des actes ccam en paramètres");
                if (dateReference == null)
                {
                    dateReference = DateTime.Now.Date;
                }
                var lstCodesCcam = new List<string>();
                if (codesCcam != null)
                    lstCodesCcam.Add(string.Join("&", codesCcam.Select(x => "codeCcam=" + x)));
                // The route is .../PrixUnitaireBase/{position}/{yyyy-MM-dd}/{context}/codes. For
                // position 2 and the Standard context, it ends in
                // PrixUnitaireBase/2/{date}/Standard/codes, with the enum written by its name.
                var content = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "PrixUnitaireBase", practitionerPosition.ToString(), dateReference.Value.ToString("yyyy-MM-dd"), ctxPatient.ToString(), "codes")}", string.Join("&", lstCodesCcam), 20, await TokenService.GetWebApiFullAccessTokenAsync());
                var result = JsonConvert.DeserializeObject<Dictionary<string, decimal>>(content, jsonConvertSettings);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error("CcamSRTService - GetPrixUnitaireBaseAsync ", ex.Message);
                return null;
            }
        }
        #endregion
    }
}

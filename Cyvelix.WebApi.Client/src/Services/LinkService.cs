/*
 * Wraps a REST web API for hosts, programs, upgrades, upgrade nodes and machine diagnostics behind
 * async methods. Each method builds a URL from the configured base Uri plus a route base and
 * optional segment, calls the injected REST client with GET, POST or PUT, and turns the JSON reply
 * into objects with Newtonsoft.Json. Each method wraps its work in a try block whose catch logs
 * through the injected logger, then returns null, or nothing for SendDiagnosticAsync, so callers
 * see failure only as a missing result. GetDiagnosticAsync falls back on
 * GetHostNodeByMachineIdAsync when the direct diagnostic request fails.
 */
using CalbeVo.Diagnostic;
using CalbeVo.Extensions;
using CalbeVo.Net;
using PeltaTro.Link;
using Cyvelix.WebApi.Client.Converters;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    /// <summary>
    /// Holds no mutable state, only the injected dependencies and fixed route bases. Each method
    /// reads _configuration.Uri at call time, so a changed Uri on the configuration object affects
    /// later calls.
    /// </summary>
    public class LinkService : ILinkService
    {
        private readonly ILogManager _logger = null;
        private readonly IProxyConfiguration _configuration = null;
        private readonly IRestClient _restClient = null;

        /// <summary>
        /// Relative route bases passed to Combine with _configuration.Uri. Calls add an id or a
        /// fixed segment such as "runnings" or "node" after them.
        /// </summary>
        private readonly string API_UPGRADE_SERVICE_BASE = "api/upgrade";
        private readonly string API_HOST_SERVICE_BASE = "api/host";
        private readonly string API_PROGRAM_SERVICE_BASE = "api/program";
        /// <summary>
        /// Used only by GetDiagnosticAsync, with the machine id as the extra segment.
        /// </summary>
        private readonly string API_LINK_SERVICE_BASE = "api/link";

        /// <summary>
        /// Stores the dependencies without checking them. Only SendDiagnosticAsync tests for a null
        /// configuration, Uri or client; the other methods let a null dependency fail inside their
        /// try block, where the catch logs it.
        /// </summary>
        public LinkService(IProxyConfiguration configuration, IRestClient restClient, ILogManager logger)
        {
            _logger = logger;
            _configuration = configuration;
            _restClient = restClient;
        }

        /// <summary>
        /// Récupère la liste des hôtes stockés par l'API
        /// </summary>
        /// <returns></returns>
        public async Task<List<HostNode>> GetHostNodesAsync()
        {
            try
            {
                // The empty string means no query. A reply of JSON null deserializes to null,
                // which the caller cannot tell apart from a logged failure.
                string result = await this._restClient.GET($"{this._configuration.Uri.Combine(API_HOST_SERVICE_BASE)}", string.Empty, 10);

                return JsonConvert.DeserializeObject<List<HostNode>>(result);
            }
            catch (Exception ex)
            {
                this._logger.Error("Echec de la récupération de tous les hôtes connus", ex);
                return null;
            }
        }

        /// <summary>
        /// Récupère le noeud d'hôte identifié par son machineId
        /// </summary>
        /// <param name="machineId"></param>
        /// <returns></returns>
        public async Task<HostNode> GetHostNodeByMachineIdAsync(Guid machineId)
        {
            try
            {
                // The machine id is passed to Combine after the host base, in Guid's default
                // hyphenated form.
                string json = await this._restClient.GET($"{this._configuration.Uri.Combine(API_HOST_SERVICE_BASE, machineId.ToString())}", string.Empty, 10);
                return JsonConvert.DeserializeObject<HostNode>(json);
            }
            catch (Exception ex)
            {
                this._logger.Error($"Echec de la récupération de l'hôte à l'id machine {machineId}", ex);
                return null;
            }
        }

        /// <summary>
        /// Envoie le diagnostic de la machine, par mapping avec l'hôte connu par son machineId
        /// </summary>
        /// <param name="diagnostic"></param>
        /// <returns></returns>
        public async Task SendDiagnosticAsync(Diagnostic diagnostic)
        {
            try
            {
                // These checks run inside the try, so a missing Host or dependency is logged by
                // the catch below rather than thrown. The caller gets a completed task either way.
                if (diagnostic?.Host == null) throw new ArgumentException("Pour envoyer un diagnostic, les informations de l'hôte sont obligatoires");
                if (this._configuration == null) throw new InvalidOperationException("La connexion au web api Cyvelix est indéterminée");
                if (this._configuration.Uri == null) throw new InvalidOperationException("La connexion au web api Cyvelix est non définie");
                if (this._restClient == null) throw new InvalidOperationException("L'opérateur est non défini");

                // The whole diagnostic is serialized as the PUT body to the host base, the same
                // route GetHostNodesAsync reads with GET. The reply is discarded.
                await this._restClient.PUT($"{this._configuration.Uri.Combine(API_HOST_SERVICE_BASE)}", JsonConvert.SerializeObject(diagnostic));
            }
            catch (Exception ex)
            {
                this._logger.Error("Echec de l'envoi d'un diagnostic", ex);                
            }

        }

        /// <summary>
        /// Récupère le programme identifié par son ID
        /// </summary>
        /// <param name="programId"></param>
        /// <returns></returns>
        public async Task<Program> GetProgramByIdAsync(int programId)
        {
            try
            {
                // The program id is converted with int.ToString and passed to Combine after the
                // program base.
                string result = await this._restClient.GET($"{this._configuration.Uri.Combine(API_PROGRAM_SERVICE_BASE, programId.ToString())}", string.Empty, 10);

                return JsonConvert.DeserializeObject<Program>(result);
            }
            catch (Exception ex)
            {
                this._logger.Error($"Echec de la récupération du programme à l'id {programId}", ex);
                return null;
            }
        }

        /// <summary>
        /// Recherche la liste des programmes dont le nom contient le texte donné
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public async Task<List<Program>> GetProgramsByNameAsync(string name)
        {
            try
            {
                // The name travels as the programName query parameter through the dictionary
                // overload of GET. A null name still produces an entry, with a null value.
                Dictionary<string, string> query = new Dictionary<string, string>() { { "programName", name } };

                string result = await this._restClient.GET($"{this._configuration.Uri.Combine(API_PROGRAM_SERVICE_BASE)}", query, 10);
                return JsonConvert.DeserializeObject<List<Program>>(result);
            }
            catch (Exception ex)
            {
                this._logger.Error("Echec de la récupération de la liste des programmes contenant le texte suivant : " + name, ex);
                return null;
            }
        }

        /// <summary>
        /// Crée une nouveau programme dans Cyvelix, à partir de son nom
        /// </summary>
        /// <param name="newProgram"></param>
        /// <returns></returns>
        public async Task<Program> RegisterNewProgramAsync(Program newProgram)
        {
            try
            {
                // Both checks throw ArgumentException, so the first catch handles them. That catch
                // does not read newProgram, which may be null at that point.
                if (newProgram == null) throw new ArgumentException("L'entité ne peut pas être null");
                if (String.IsNullOrWhiteSpace(newProgram.Name)) throw new ArgumentException("Le nom du programme est obligatoire");

                string json = await this._restClient.POST($"{this._configuration.Uri.Combine(API_PROGRAM_SERVICE_BASE)}", JsonConvert.SerializeObject(newProgram));

                return JsonConvert.DeserializeObject<Program>(json);
            }
            catch (ArgumentException ex)
            {
                this._logger.Error($"Echec de la création d'un programme", ex);
                return null;
            }
            catch (Exception ex)
            {
                // Validation only throws ArgumentException, so any other exception arises after
                // both checks passed, and newProgram and its Name are non-null here.
                this._logger.Error("Echec de la création d'un programme avec le nom suivant " + newProgram.Name, ex);
                return null;
            }
        }

        /// <summary>
        /// Récupère une Upgrade identifiée par son ID
        /// </summary>
        /// <param name="upgradeId"></param>
        /// <returns></returns>
        public async Task<PeltaTro.Link.Upgrade> GetUpgradeByIdAsync(int upgradeId)
        {
            try
            {
                // The upgrade id becomes the extra segment after the upgrade base, like the
                // program and host lookups.
                string result = await this._restClient.GET($"{this._configuration.Uri.Combine(API_UPGRADE_SERVICE_BASE, upgradeId.ToString())}", string.Empty, 10);

                return JsonConvert.DeserializeObject<PeltaTro.Link.Upgrade>(result);
            }
            catch (Exception ex)
            {
                this._logger.Error($"Echec de la récupération de l'upgrade ID {upgradeId}", ex);
                return null;
            }
        }

        /// <summary>
        /// Récupère toutes les upgrades dans une période
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="machineIds"></param>
        /// <returns></returns>
        public async Task<List<Upgrade>> GetUpgradesInPeriodAsync(DateTime? from, DateTime? to, Guid[] machineIds)
        {
            try
            {
                // Each filter is one "key=value" piece, and the pieces are joined with & below. An
                // absent bound or an empty id list just drops its piece, and with no filters at
                // all the query is the empty string.
                List<string> filtersUri = new List<string>();
                if (from!=null)
                {
                    // Only the date part is sent, in yyyy-MM-dd form, so any time of day in from
                    // or to is dropped.
                    filtersUri.Add("from=" + from.Value.ToString("yyyy-MM-dd"));
                }

                if (to != null)
                {
                    filtersUri.Add("to=" + to.Value.ToString("yyyy-MM-dd"));
                }

                if (machineIds != null && machineIds.Any())
                {
                    // Several ids become repeated keys: ids A and B give
                    // "machineIds=A&machineIds=B", one piece that already contains &.
                    filtersUri.Add(String.Join("&", machineIds.Select(x => $"machineIds={x}")));
                }

                // Example: from set, to null and one id give "from=<date>&machineIds=<guid>" as
                // the query string passed to GET.
                string result = await this._restClient.GET($"{this._configuration.Uri.Combine(API_UPGRADE_SERVICE_BASE)}", String.Join("&", filtersUri), 10);

                return JsonConvert.DeserializeObject<List<Upgrade>>(result);
            }
            catch (Exception ex)
            {
                this._logger.Error("Echec de la lecture des upgrades dans une période", ex);
                return null;
            }
        }

        /// <summary>
        /// Récupère les upgrades dans un intervalle de version
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="machineIds"></param>
        /// <returns></returns>
        public async Task<List<Upgrade>> GetUpgradesByVersionAsync(Version from, Version to, Guid[] machineIds)
        {
            try
            {
                List<string> filtersUri = new List<string>();
                if (from!=null)
                {
                    // The version bound is written with Version.ToString.
                    filtersUri.Add("from=" + from.ToString());
                }

                if (to != null)
                {
                    // Version.ToString prints only the components the Version was built with, so
                    // new Version(2,1) is sent as "2.1" and new Version(2,1,0) as "2.1.0".
                    filtersUri.Add("to=" + to.ToString());
                }

                if (machineIds != null && machineIds.Any())
                {
                    // Same repeated-key construction as in GetUpgradesInPeriodAsync.
                    filtersUri.Add(String.Join("&", machineIds.Select(x => $"machineIds={x}")));
                }

                // The period and version searches share the route and the from/to parameter names;
                // only the value format differs between them.
                string result = await this._restClient.GET($"{this._configuration.Uri.Combine(API_UPGRADE_SERVICE_BASE)}", String.Join("&", filtersUri), 10);
                return JsonConvert.DeserializeObject<List<Upgrade>>(result);
            }
            catch (Exception ex)
            {
                this._logger.Error("Echec de la lecture des upgrades dans un intervalle de version", ex);
                return null;
            }
        }

        /// <summary>
        /// Récupère toutes les Upgrades en cours
        /// </summary>
        /// <returns></returns>
        public async Task<List<Upgrade>> GetRunningUpgradesAsync()
        {
            try
            {                
                // The fixed "runnings" segment follows the upgrade base.
                string result = await this._restClient.GET($"{this._configuration.Uri.Combine(API_UPGRADE_SERVICE_BASE,"runnings")}", string.Empty, 10);

                return JsonConvert.DeserializeObject<List<Upgrade>>(result);
            }
            catch (Exception ex)
            {
                this._logger.Error("Echec de la récupération des upgrades en cours", ex);
                return null;
            }
        }

        /// <summary>
        /// Créé une Upgrade en cours
        /// </summary>
        /// <param name="upgrade"></param>
        /// <returns></returns>
        public async Task<Upgrade> StartUpgradeAsync(Upgrade upgrade)
        {
            try
            {
                // The upgrade needs a positive HostId or a Host object, plus a non-blank Version.
                // Example: HostId 0, Host null is rejected; HostId 5, Host null, Version "2.1"
                // passes. The ArgumentException is logged by the catch below and null is returned.
                if (upgrade == null || (upgrade.HostId <= 0 && upgrade.Host == null) || String.IsNullOrWhiteSpace(upgrade.Version)) throw new ArgumentException("Le paramètre d'entrée ne contient pas les informations minimales (hôte, numéro de version)");

                // The serialized upgrade is the POST body, and the reply is read back as the
                // created upgrade.
                string json = await this._restClient.POST($"{this._configuration.Uri.Combine(API_UPGRADE_SERVICE_BASE)}", JsonConvert.SerializeObject(upgrade));

                return JsonConvert.DeserializeObject<Upgrade>(json);
            }
            catch (Exception ex)
            {
                this._logger.Error("Echec de la création d'une upgrade", ex);
                return null;
            }
        }

        /// <summary>
        /// Termine une upgrade en cours, en enregistrant le code d'erreur (0 == aucune erreur) et le commentaire
        /// </summary>
        /// <param name="upgradeId"></param>
        /// <param name="errorCode"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public async Task<Upgrade> CloseUpgradeAsync(int upgradeId, int errorCode = 0, string errorMessage = null)
        {
            try
            {
                // errorCode is always sent, so a close with default arguments sends "errorCode=0".
                string query = $"errorCode={errorCode}";

                // The message is escaped because it goes straight into the URL: "disk full"
                // becomes "disk%20full". A null or blank message adds no parameter.
                if (!String.IsNullOrWhiteSpace(errorMessage)) query += "&errorMessage=" + Uri.EscapeDataString(errorMessage);

                // Unlike the GET calls, the query is appended to the combined URL after "?", and
                // the POST body is an empty string.
                string json = await this._restClient.POST($"{this._configuration.Uri.Combine(API_UPGRADE_SERVICE_BASE, upgradeId.ToString())}?{query}", String.Empty);
                
                return JsonConvert.DeserializeObject<Upgrade>(json);
            }
            catch (Exception ex)
            {
                this._logger.Error("Echec de la fermeture d'une upgrade", ex);
                return null;
            }
        }

        /// <summary>
        /// Demande à lire le diagnostic d'une machine par exécution WMI
        /// </summary>
        /// <param name="machineId"></param>
        /// <returns></returns>
        public async Task<Diagnostic> GetDiagnosticAsync(Guid machineId)
        {
            try
            {                
                // The diagnostic is requested from the link base with the machine id as the extra
                // segment.
                string json = await this._restClient.GET($"{this._configuration.Uri.Combine(this.API_LINK_SERVICE_BASE, machineId.ToString())}", string.Empty, 10);

                // VersionConverter reads Version members written as strings such as "1.2.3". The
                // settings are built anew on each call.
                return JsonConvert.DeserializeObject<Diagnostic>(json, new JsonSerializerSettings()
                {
                    MissingMemberHandling = MissingMemberHandling.Ignore,                    
                    Converters = new VersionConverter[] { new VersionConverter() }
                });
            }
            catch (Exception ex)
            {
                // This catch does not return, so control falls through to the host-node fallback
                // below. The logger is accessed with ?. here only.
                this._logger?.Error($"Echec du diagnostic de la machine ID {machineId}", ex);                
            }

            /// Quand on n'arrive pas à lire le diagnostic, on regarde si le noeud de la machine est au moins connu
            try
            {
                /// On construit le diadnostics avec le noeud d'hôte, mais indiquant que le service n'a pas pu être contacté
                HostNode host = await GetHostNodeByMachineIdAsync(machineId);

                // The fallback marks IsMachineStarted false. GetHostNodeByMachineIdAsync catches
                // its own failures and returns null, so a null host is replaced by an empty
                // HostNode and Host is never null in the fallback.
                return new Diagnostic()
                {
                    Host = host != null ? host : new HostNode(),
                    IsMachineStarted = false                    
                };
            }
            catch (Exception ex)
            {
                this._logger.Error($"Echec de la récupération du diagnostic de la machine ID {machineId} car son Host n'est pas défini", ex);                
            }

            // Reached only when building the fallback throws.
            return null;
        }

        /// <summary>
        /// Ajoute le noeud de l'upgrade en cours
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public async Task<UpgradeNode> AddUpgradeNodeAsync(UpgradeNode node)
        {
            try
            {
                // The node is serialized as-is, with no null check, and posted to the fixed "node"
                // segment after the upgrade base.
                string json = await this._restClient.POST($"{this._configuration.Uri.Combine(API_UPGRADE_SERVICE_BASE, "node")}", JsonConvert.SerializeObject(node));

                return JsonConvert.DeserializeObject<UpgradeNode>(json);
            }
            catch (Exception ex)
            {
                this._logger.Error("Echec de la création d'une upgrade", ex);
                return null;
            }
        }
    }
}

using CalbeVo.Diagnostic;
using CalbeVo.Extensions;
using CalbeVo.Net;
using PeltaTro.Devis;
using PeltaTro.EntitiesV3;
using Cyvelix.WebApi.Client.Resources;
using Cyvelix.WebApi.Client.Services.Devis;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    /// <summary>
    /// Every public method returns null both when nothing is found and when the call fails; the two
    /// are distinguishable only in the log.
    /// </summary>
    public class DevisService : BaseServiceRoot, IDevisService
    {
        private readonly IDevisExtraInfo _devisExtraService;
        private readonly string API_SERVICE_BASE = "api/cyvelix/devis";

        public DevisService(IProxyConfiguration configuration, IRestClient restClient, ILogManager manager, IDevisExtraInfo extra) :
            base(configuration, restClient, manager)
        {
            // The extra-info service is only used by the WithExtraInfo methods; the plain methods
            // never call it.
            this._devisExtraService = extra;
            this.Logger.Info("Construction de DevisService");
        }

        /// <summary>
        /// Permet de récupéré tous les devis d'un patient pour un cabinet.
        /// </summary>
        /// <param name="practitionerPosition">Le cabinet de travail</param>
        /// <param name="patientId">Le patient</param>
        /// <returns>La liste des devis du patient</returns>
        public async Task<List<DevisV3>> GetDevisPatientAsync(int practitionerPosition, int patientId)
        {
            try
            {
                this.Logger?.Info($"GetDevisPatientAsync - Lecture des devis d'un patient {patientId} pour un cabinet {practitionerPosition}");
                // The route is the service base followed by practice and patient, for example
                // practice 2 and patient 15 give "api/cyvelix/devis/2/15". The request waits up to
                // 10 (in the client's own timeout unit) and sends a Bearer authorization header.
                var response = JsonConvert.DeserializeObject<List<DevisV3>>(
                    await this.RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, practitionerPosition.ToString(), patientId.ToString())}",
                         arguments: "", timeoutSeconds: 10, tokenScheme: $"Bearer"));
                // A null result covers a response body that deserializes to nothing; an empty JSON
                // array is not null, so it is returned as an empty list and logged as found.
                if (response == null)
                {
                    this.Logger?.Info($"GetDevisPatientAsync - Aucun devis trouvé pour le patient.");
                    return null;
                }
                this.Logger?.Info($"GetDevisPatientAsync - Des devis ont été trouvés.");
                return response;
            }
            catch (Exception err)
            {
                this.Logger?.Error($"GetDevisPatientAsync - Echec de la recherche des devis d'un patient.", err, false);
                return null;
            }
        }

        /// <summary>
        /// Permet de récupéré tous les devis d'un patient pour un cabinet.
        /// </summary>
        /// <param name="practitionerPosition">Le cabinet de travail</param>
        /// <param name="patientId">Le patient</param>
        /// <returns>La liste des devis du patient</returns>
        public async Task<List<DevisV3WithExtraInfo>> GetDevisPatientWithExtraInfoAsync(int practitionerPosition, int patientId)
        {
            try
            {
                // The result list is filled in the same order as the quotes returned by the
                // service, one entry per quote.
                List<DevisV3WithExtraInfo> devis = new List<DevisV3WithExtraInfo>();
                this.Logger?.Info($"GetDevisWithExtraInfoPatientAsync - Lecture des devis d'un patient {patientId} pour un cabinet {practitionerPosition}");
                var raw = JsonConvert.DeserializeObject<List<DevisV3>>(
                    await this.RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, practitionerPosition.ToString(), patientId.ToString())}",
                        arguments: "", timeoutSeconds: 10, tokenScheme: $"Bearer"));
                if (raw == null)
                {
                    this.Logger?.Info($"GetDevisWithExtraInfoPatientAsync - Aucun devis trouvé pour le patient.");
                    return null;
                }
                // Extra info is fetched only after the quote list is known to be non-null, so no
                // second call is made when the patient has no quotes. A null list from this call
                // throws on the lookup below and ends in the catch, giving null for the whole
                // call.
                List<DevisInfo> extraInfos = await this._devisExtraService.GetDevisExtraInfos(practitionerPosition, patientId);
                foreach (var item in raw)
                {
                    // Quotes are matched to extra info by quote number; a quote with no matching
                    // entry gets a null extra, and if several entries share a number only the
                    // first is used.
                    DevisInfo extra = extraInfos.FirstOrDefault(x => x.DevisIndex == item.NumeroDevis);
                    devis.Add(new DevisV3WithExtraInfo(item, extra));
                }
                this.Logger?.Info($"GetDevisWithExtraInfoPatientAsync - Des devis ont été trouvés.");
                return devis;
            }
            catch (Exception err)
            {
                this.Logger?.Error($"GetDevisWithExtraInfoPatientAsync - Echec de la recherche des devis d'un patient.", err, false);
                return null;
            }
        }

        /// <summary>
        /// Permet de récupèrer un devis spécifique pour un patient, par sa clé d'accès.
        /// </summary>
        /// <param name="practitionerPosition">Le cabinet de travail</param>
        /// <param name="patientId">Le patient</param>
        /// <param name="numDevis">Le numéro du devis</param>
        /// <returns>Le devis correspondant</returns>
        public async Task<DevisV3> GetDevisPatientByKeyAsync(int practitionerPosition, int patientId, int numDevis)
        {
            try
            {
                this.Logger?.Info($"GetDevisPatientByKeyAsync - Lecture du devis {numDevis} d'un patient {patientId} pour un cabinet {practitionerPosition}");
                // Same route as the list call with the quote number appended, for example
                // "api/cyvelix/devis/2/15/3" for quote 3.
                var response = JsonConvert.DeserializeObject<DevisV3>(
                    await this.RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, practitionerPosition.ToString(), patientId.ToString(), numDevis.ToString())}",
                         arguments: "", timeoutSeconds: 10, tokenScheme: $"Bearer"));
                if (response is null)
                {
                    this.Logger?.Info($"GetDevisPatientByKeyAsync - Le devis {numDevis} n'a pas été trouvé pour le patient.");
                    return null;
                }
                this.Logger?.Info($"GetDevisPatientByKeyAsync - Le devis a été trouvé.");
                return response;
            }
            catch (Exception err)
            {
                this.Logger?.Error($"GetDevisPatientByKeyAsync - Echec de la recherche du devis {numDevis} d'un patient {patientId}.", err, false);
                return null;
            }
        }

        /// <summary>
        /// Permet de récupèrer un devis spécifique pour un patient, par sa clé d'accès avec les devis informations supplémentaires.
        /// </summary>
        /// <param name="practitionerPosition">Le cabinet de travail</param>
        /// <param name="patientId">Le patient</param>
        /// <param name="numDevis">Le numéro du devis</param>
        /// <returns>Le devis correspondant</returns>
        public async Task<DevisV3WithExtraInfo> GetDevisPatientByKeyWithExtraInfoAsync(int practitionerPosition, int patientId, int numDevis)
        {
            try
            {
                this.Logger?.Info($"GetDevisPatientByKeyWithExtraInfoAsync - Lecture du devis {numDevis} d'un patient {patientId} pour un cabinet {practitionerPosition}");
                var raw = JsonConvert.DeserializeObject<DevisV3>(
                    await this.RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, practitionerPosition.ToString(), patientId.ToString(), numDevis.ToString())}",
                         arguments: "", timeoutSeconds: 10, tokenScheme: $"Bearer"));
                if (raw is null)
                {
                    this.Logger?.Info($"GetDevisPatientByKeyWithExtraInfoAsync - Le devis {numDevis} n'a pas été trouvé pour le patient.");
                    return null;
                }
                // The extra-info call is scoped to this one quote, so the first entry is taken; an
                // empty result leaves the extra null while the quote is still returned.
                DevisInfo extra = (await this._devisExtraService.GetDevisExtraInfos(practitionerPosition, patientId, numDevis)).FirstOrDefault();
                this.Logger?.Info($"GetDevisPatientByKeyWithExtraInfoAsync - Le devis a été trouvé.");
                return new DevisV3WithExtraInfo(raw,  extra);
            }
            catch (Exception err)
            {
                this.Logger?.Error($"GetDevisPatientByKeyWithExtraInfoAsync - Echec de la recherche du devis {numDevis} d'un patient {patientId}.", err, false);
                return null;
            }
        }
    }
}

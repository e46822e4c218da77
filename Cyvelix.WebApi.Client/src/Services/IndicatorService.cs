/*
 * Reads statistics for one practitioner from a REST API and deserializes each JSON response into a
 * typed result. Every method builds a path from Configuration.Uri, the indicators prefix and the
 * practitioner position. Period queries add a resource segment and two dates. It then calls
 * RestClient.GET with a query dictionary or an empty string. Any exception, from a failed request
 * or malformed JSON, is logged and turned into null. A body that deserializes to null also gives
 * null, so callers see null both for no data and for errors.
 */
using CalbeVo.Diagnostic;
using CalbeVo.Extensions;
using CalbeVo.Net;
using PeltaTro.Indicators;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    public class IndicatorService : BaseServiceRoot, IIndicatorService
    {
        /// <summary>
        /// Path prefix joined after Configuration.Uri; the practitioner position always comes right
        /// after it.
        /// </summary>
        private readonly string API_SERVICE_BASE = "api/indicators";

        /// <summary>
        /// Configuration, RestClient and Logger used by every method below come from
        /// BaseServiceRoot through this constructor.
        /// </summary>
        public IndicatorService(IProxyConfiguration configuration, IRestClient restClient, ILogManager manager) : base(configuration, restClient, manager)
        {
            Logger?.Info("Construction de IndicatorService");
        }

        /// <summary>
        /// Sends matter=APPOINTEMENT on the bare practitioner path; from and to are formatted
        /// yyyy-MM-dd and sent only when given, so a null bound is simply left out, while kind is
        /// always sent.
        /// </summary>
        public async Task<AppointementStatistics> GetAppointementStatisticsByPractitionerAsync(int practitionerPosition, DateTime? from, DateTime? to, ESearchPeriodKind periodKind = ESearchPeriodKind.MONTHLY)
        {
            try
            {
                Logger.Info($"Lecture des statistiques agenda pour le praticien POSITION {practitionerPosition}");

                var queryString = new Dictionary<string, string>()
                {
                    { "matter", $"{EStatisticsMatter.APPOINTEMENT}" }
                };

                if (from != null)
                {
                    queryString["from"] = from.Value.ToString("yyyy-MM-dd");
                }

                if (to != null)
                {
                    queryString["to"] = to.Value.ToString("yyyy-MM-dd");
                }

                queryString["kind"] = $"{periodKind}";

                // Same path as GetPracticeStatisticsByPractitionerAsync; only the matter value
                // tells the two requests apart.
                var data = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, $"{practitionerPosition}")}", queryString, 120, default, "Bearer");
                var result = JsonConvert.DeserializeObject<AppointementStatistics>(data);

                // DeserializeObject gives null for an empty body or a literal null, which is
                // logged and returned as no data.
                if (result == null)
                {
                    Logger.Error("Aucune statistique agenda trouvée");

                    return null;
                }

                return result;
            }
            catch (Exception ex)
            {
                Logger.Error($"Echec de la lecture des statistiques pour le praticien POSITION {practitionerPosition}", ex);

                return null;
            }
        }

        /// <summary>
        /// The dates go into the path, not the query, and the yyyy-MM-01 format truncates each to
        /// day 01 of its month, so any days within the same two months produce the same request;
        /// only kind goes in the query.
        /// </summary>
        public async Task<List<AppointementsByMonth>> GetAppointementsOnPeriodByPractitionerAsync(int practitionerPosition, DateTime from, DateTime to, ESearchPeriodKind periodKind = ESearchPeriodKind.MONTHLY)
        {
            try
            {
                Logger.Info($"Lecture des statistiques des rdv sur une période pour le praticien POSITION {practitionerPosition}");

                var queryString = new Dictionary<string, string>();
                queryString["kind"] = $"{periodKind}";

                var data = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, $"{practitionerPosition}", "rdv", from.ToString("yyyy-MM-01"), to.ToString("yyyy-MM-01"))}", queryString, 120, default, "Bearer");
                var result = JsonConvert.DeserializeObject<List<AppointementsByMonth>>(data);

                if (result == null)
                {
                    Logger.Error("Aucune statistique rdv sur période trouvée");

                    return null;
                }

                return result;
            }
            catch (Exception ex)
            {
                Logger.Error($"Echec de la lecture des statistiques pour le praticien POSITION {practitionerPosition}", ex);

                return null;
            }
        }

        /// <summary>
        /// Same shape as the appointments-by-period call but under the open segment, with both
        /// dates truncated to day 01 of their months.
        /// </summary>
        public async Task<List<OpenTimeByMonth>> GetOpenTimeOnPeriodByPractitionerAsync(int practitionerPosition, DateTime from, DateTime to, ESearchPeriodKind periodKind = ESearchPeriodKind.MONTHLY)
        {
            try
            {
                Logger.Info($"Lecture des statistiques des ouvertures sur une période pour le praticien POSITION {practitionerPosition}");

                var queryString = new Dictionary<string, string>();
                queryString["kind"] = $"{periodKind}";

                var data = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, $"{practitionerPosition}", "open", from.ToString("yyyy-MM-01"), to.ToString("yyyy-MM-01"))}", queryString, 120, default, "Bearer");
                var result = JsonConvert.DeserializeObject<List<OpenTimeByMonth>>(data);

                if (result == null)
                {
                    Logger.Error("Aucune statistique des horaires sur période trouvée");

                    return null;
                }

                return result;
            }
            catch (Exception ex)
            {
                Logger.Error($"Echec de la lecture des statistiques des horaires pour le praticien POSITION {practitionerPosition}", ex);

                return null;
            }
        }

        /// <summary>
        /// Unlike the appointment version, from and to default to null, so a call with only the
        /// position sends just matter=PRACTICE and kind.
        /// </summary>
        public async Task<PracticeStatistics> GetPracticeStatisticsByPractitionerAsync(int practitionerPosition, DateTime? from = null, DateTime? to = null, ESearchPeriodKind periodKind = ESearchPeriodKind.MONTHLY)
        {
            try
            {
                Logger.Info($"Lecture des statistiques du cabinet du praticien POSITION {practitionerPosition}");

                var queryString = new Dictionary<string, string>()
                {
                    { "matter", $"{EStatisticsMatter.PRACTICE}" }
                };

                if (from != null)
                {
                    queryString["from"] = from.Value.ToString("yyyy-MM-dd");
                }

                if (to != null)
                {
                    queryString["to"] = to.Value.ToString("yyyy-MM-dd");
                }

                queryString["kind"] = $"{periodKind}";

                var data = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, $"{practitionerPosition}")}", queryString, 120, default, "Bearer");
                var result = JsonConvert.DeserializeObject<PracticeStatistics>(data);

                if (result == null)
                {
                    Logger.Error("Aucune statistique cabinet trouvée");

                    return null;
                }

                return result;
            }
            catch (Exception ex)
            {
                Logger.Error($"Echec de la lecture des statistiques du cabinet dentaire du praticien POSITION {practitionerPosition}", ex);

                return null;
            }
        }

        /// <summary>
        /// Puts full yyyy-MM-dd dates in the path under the colors segment, so unlike the monthly
        /// series calls the day of the month is sent as given.
        /// </summary>
        public async Task<ActeStatistics> GetActeStatisticsByPractitionerOnPeriodAsync(int practitionerPosition, DateTime from, DateTime to, ESearchPeriodKind periodKind = ESearchPeriodKind.MONTHLY)
        {
            try
            {
                Logger.Info($"Lecture des statistiques actes du praticien POSITION {practitionerPosition}");

                var queryString = new Dictionary<string, string>();
                queryString["kind"] = $"{periodKind}";

                var data = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, $"{practitionerPosition}", "colors", from.ToString("yyyy-MM-dd"), to.ToString("yyyy-MM-dd"))}", queryString, 120, default, "Bearer");
                var result = JsonConvert.DeserializeObject<ActeStatistics>(data);

                if (result == null)
                {
                    Logger.Error("Aucune statistique par acte trouvée");

                    return null;
                }

                return result;
            }
            catch (Exception ex)
            {
                Logger.Error($"Echec de la lecture des statistiques actes du praticien POSITION {practitionerPosition}", ex);

                return null;
            }
        }

        /// <summary>
        /// Sends no period kind because the query argument is an empty string; the dates are
        /// truncated to day 01 of their months under the devis segment.
        /// </summary>
        public async Task<List<DevisByMonth>> GetDevisOnPeriodByPractitionerAsync(int practitionerPosition, DateTime from, DateTime to)
        {
            try
            {
                Logger.Info($"Lecture des statistiques des devis sur une période pour le praticien POSITION {practitionerPosition}");

                var data = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, $"{practitionerPosition}", "devis", from.ToString("yyyy-MM-01"), to.ToString("yyyy-MM-01"))}", "", 120, default, "Bearer");
                var result = JsonConvert.DeserializeObject<List<DevisByMonth>>(data);

                if (result == null)
                {
                    Logger.Error("Aucune statistique devis sur période trouvée");

                    return null;
                }

                return result;
            }
            catch (Exception ex)
            {
                Logger.Error($"Echec de la lecture des statistiques devis pour le praticien POSITION {practitionerPosition}", ex);

                return null;
            }
        }

        /// <summary>
        /// Uses the devis segment with no dates, so its path is the prefix of the one
        /// GetDevisOnPeriodByPractitionerAsync builds, without the two date segments.
        /// </summary>
        public async Task<DevisSoinsStatistics> GetDevisStatisticsByPractitionerAsync(int practitionerPosition)
        {
            try
            {
                Logger.Info($"Lecture des statistiques générales des devis et soins pour le praticien POSITION {practitionerPosition}");

                var data = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, $"{practitionerPosition}", "devis")}", "", 120, default, "Bearer");
                var result = JsonConvert.DeserializeObject<DevisSoinsStatistics>(data);

                if (result == null)
                {
                    Logger.Error("Aucune statistique générale devis et soins sur période trouvée");

                    return null;
                }

                return result;
            }
            catch (Exception ex)
            {
                Logger.Error($"Echec de la lecture des statistiques devis et soins pour le praticien POSITION {practitionerPosition}", ex);

                return null;
            }
        }

        /// <summary>
        /// Full yyyy-MM-dd dates under the soins segment and no query parameters; an empty JSON
        /// array deserializes to an empty list, which is returned as is rather than as null.
        /// </summary>
        public async Task<List<SoinStatistics>> GetSoinsStatisticsByPractitionerOnPeriodAsync(int practitionerPosition, DateTime from, DateTime to)
        {
            try
            {
                Logger.Info($"Lecture des statistiques des soins pour le praticien POSITION {practitionerPosition}");

                var data = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, $"{practitionerPosition}", "soins", from.ToString("yyyy-MM-dd"), to.ToString("yyyy-MM-dd"))}", "", 120, default, "Bearer");

                var result = JsonConvert.DeserializeObject<List<SoinStatistics>>(data);

                if (result == null)
                {
                    Logger.Error("Aucune statistique soins sur période trouvée");

                    return null;
                }

                return result;
            }
            catch (Exception ex)
            {
                Logger.Error($"Echec de la lecture des statistiques soins pour le praticien POSITION {practitionerPosition}", ex);

                return null;
            }
        }
    }
}

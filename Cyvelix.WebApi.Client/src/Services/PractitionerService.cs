/*
 * A client for a practitioner web API, covering practitioner records, appointments,
 * availabilities, agenda logs, work hours, act colours, special days, SMS clients, treatment slots
 * and saved multi-criteria searches. Each method builds a URL from Configuration.Uri, the
 * practitioners base path and a per-practitioner suffix, then makes one RestClient call and turns
 * the JSON reply into objects with Newtonsoft.Json. Most calls send a full-access bearer token
 * from TokenService; the two multi-criteria methods pass a null token. Practitioners are addressed
 * by a 1-based position, which GetAllAsync assigns from list order. Most methods catch every
 * exception, log it and return null or false, so callers must treat null as "failed or nothing
 * found".
 */
using CalbeVo.Net;
using Cyvelix.WebApi.Client.Resources;
using System;
using System.Collections.Generic;
using CalbeVo.Settings;
using Newtonsoft.Json;
using CalbeVo.Extensions;
using System.Linq;
using System.Net.Http;
using PeltaTro.EntitiesV3;
using PeltaTro;
using Cyvelix.WebApi.Client.Converters;
using PeltaTro.CaldelixNetModel.ComposedModel;
using PeltaTro.CyvelixRdv;
using CalbeVo.Diagnostic;
using PeltaTro.Extensions;

namespace Cyvelix.WebApi.Client.Services
{
    public class PractitionerService : BaseServiceRoot, IPractitionerService
    {

        /// <summary>
        /// With a null id the suffix is "rdv/log", which covers all practitioners. With id 3 it is
        /// "3/rdv/log", which covers one practitioner.
        /// </summary>
        private string API_SUFFIX_APPOINTMENTS_LOG_SERVICE(int? idPractitioner) => idPractitioner == null ? $"rdv/log" : $"{idPractitioner}/rdv/log";
        /// <summary>
        /// Appointment reads, availabilities, creation, update and removal all build on this
        /// suffix. Update and removal pass the appointment's NumeroCabinet, cast to int, as the
        /// practitioner segment.
        /// </summary>
        private string API_SUFFIX_APPOINTMENTS_SERVICE(int idPractitioner) => $"{idPractitioner}/rdv";

        private string API_SUFFIX_WORKTIME(int idPractitioner) => $"{idPractitioner}/worktime";

        private string API_SUFFIX_COLORSBYACTE(int idPractitioner) => $"{idPractitioner}/colors";

        private string API_SUFFIX_SPECIALDAYS(int idPractitioner) => $"{idPractitioner}/specialDays";

        private string API_SUFFIX_TREATEMENTSLOTS(int idPractitioner) => $"{idPractitioner}/TreatementSlots";
        private string API_SUFFIX_SMSCLIENT(int idPractitioner) => $"{idPractitioner}/smsclient";

        /// <summary>
        /// A null id interpolates as an empty string, so the default call yields
        /// "/MultiCriteriaSearch". GetMultiCriteriaSearches relies on that and sends the position
        /// as a query argument instead.
        /// </summary>
        private string API_SUFFIX_MULTICRITERIASEARCH(int? idPractitioner = null) => $"{idPractitioner}/MultiCriteriaSearch";


        /// <summary>
        /// Every request path starts from Configuration.Uri combined with this base.
        /// </summary>
        private readonly string API_SERVICE_BASE = $"api/cyvelix/practitioners";

        /// <summary>
        /// Only hands the dependencies to BaseServiceRoot; the service keeps no state of its own.
        /// </summary>
        public PractitionerService(IProxyConfiguration configuration, IRestClient restClient, ILogManager logger) : base(configuration, restClient, logger)
        {
            Logger.Info("Construction de PractitionerService");
        }

        public async System.Threading.Tasks.Task<List<PractitionerResource>> GetAllAsync()
        {
            try
            {
                Logger.Info("Lecture des données praticien");
                // Fetches the whole practitioner list in one GET with a 10-second timeout. A JSON
                // null reply deserializes to null and takes the "none found" branch below.
                var praticiensV3 = JsonConvert.DeserializeObject<List<PeltaTro.EntitiesV3.PraticienV3>>(
                    await RestClient.GET($"{CalbeVo.Extensions.UriExtensions.Combine(Configuration.Uri, API_SERVICE_BASE)}", token: await TokenService.GetWebApiFullAccessTokenAsync(), tokenScheme: "Bearer", arguments: string.Empty, timeoutSeconds: 10));

                if (praticiensV3 == null)
                {
                    Logger.Info($"Aucun praticien trouvé");
                    return null;
                }
                else
                {
                    int idx = 0;
                    List<PractitionerResource> result = new List<PractitionerResource>();
                    // Pre-increment makes positions 1-based in server order: three entities get
                    // positions 1, 2 and 3. If the server changes its order, the positions change
                    // with it.
                    praticiensV3.ForEach(x => result.Add(new PractitionerResource(x, ++idx))); // positon démarre a 1

                    return result;
                }
            }
            catch (Exception ex)
            {
                Logger.Error($"Echec de la lecture des praticiens ", ex);
                return null;
            }
        }

        public async System.Threading.Tasks.Task<PractitionerResource> GetAsync(int praticienPosition)
        {
            try
            {
                Logger.Info($"Lecture de la données praticien pour l'INDEX {praticienPosition}");

                // The position is added as one more path segment, for example "{base}/2".
                var praticienV3 = JsonConvert.DeserializeObject<PeltaTro.EntitiesV3.PraticienV3>(
                    await RestClient.GET($"{CalbeVo.Extensions.UriExtensions.Combine(Configuration.Uri, API_SERVICE_BASE, $"{praticienPosition}")}", token: await TokenService.GetWebApiFullAccessTokenAsync(), tokenScheme: "Bearer", arguments: string.Empty, timeoutSeconds: 10));

                if (praticienV3 == null)
                {
                    Logger.Info($"Aucun praticien trouvé");
                    return null;
                }

                // Stores the requested position in the resource, so it matches the numbering
                // GetAllAsync produces.
                var result = new Resources.PractitionerResource(praticienV3, praticienPosition);
                Logger.Info($"Le praticien a été trouvé et a l'ID " + result.ExternalId);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Error($"Echec de la lecture du praticien a la POSITION " + praticienPosition, ex);
                return null;

            }

        }

        public async System.Threading.Tasks.Task<List<PeltaTro.EntitiesV3.Rdv>> GetAppointmentsAsync(int practitionerPosition, DateTime from, DateTime? to, int pageIndex, int pageSize)
        {
            try
            {
                // Clamps the page size to the range 1 to 1000. A value of 0 becomes 1, 5000
                // becomes 1000 and 50 stays 50.
                pageSize = Math.Max(1, Math.Min(pageSize, 1000));
                Logger.Info($"Lecture des données agenda du praticien POSITION {practitionerPosition}");


                // The path is "{base}/{pos}/rdv/{from}" plus a "to" segment, which is empty when
                // no end date is given. The paging query is appended after ToString; for example,
                // pageIndex 2 with pageSize 5000 gives "?pageIndex=2&pageSize=1000".
                string requestUri = Configuration.Uri.Combine(API_SERVICE_BASE, API_SUFFIX_APPOINTMENTS_SERVICE(practitionerPosition), $"{from:yyyy-MM-dd}", to.HasValue ? to.Value.ToString("yyyy-MM-dd") : "")?
                                    .ToString() + $"?pageIndex={pageIndex}&pageSize={pageSize}";

                List<Rdv> appointments = JsonConvert.DeserializeObject<List<Rdv>>(
                    await RestClient.GET(requestUri, token: await TokenService.GetWebApiFullAccessTokenAsync(), tokenScheme: "Bearer", arguments: string.Empty, timeoutSeconds: 10));

                // Only a JSON null reply reaches this branch. An empty JSON array comes back as an
                // empty list.
                if (appointments == null)
                {
                    Logger.Info($"Aucun rdv trouvé");
                    return null;
                }

                return appointments;
            }
            catch (Exception ex)
            {
                Logger.Error($"Echec de la lecture des rdv du praticien POSITION {practitionerPosition} ", ex);
                return null;
            }
        }
        public async System.Threading.Tasks.Task<List<AvailabilitySlot>> GetAvailabilitiesAsync(int practitionerPosition, int fauteuilIndex, DateTime from, DateTime to)
        {
            try
            {
                Logger.Info($"Lecture des plages disponibles du praticien POSITION {practitionerPosition} sur le fauteuil {fauteuilIndex}");

                // The path is "{base}/{pos}/rdv/availabilities/{chair}/{from}/{to}", with both
                // dates in yyyy-MM-dd form. This call uses a 20-second timeout, longer than the 10
                // seconds most reads use.
                var requestUri = Configuration.Uri.Combine(API_SERVICE_BASE, API_SUFFIX_APPOINTMENTS_SERVICE(practitionerPosition), "availabilities", $"{fauteuilIndex}", $"{from:yyyy-MM-dd}", $"{to:yyyy-MM-dd}");

                // A JSON null reply and any exception both give the caller null.
                return JsonConvert.DeserializeObject<List<AvailabilitySlot>>(
                    await RestClient.GET(requestUri.ToString(), token: await TokenService.GetWebApiFullAccessTokenAsync(), tokenScheme: "Bearer", timeoutSeconds: 20, arguments: string.Empty));
            }
            catch (Exception ex)
            {
                Logger.Error($"Echec de la lecture des plages disponibles du praticien POSITION {practitionerPosition} ", ex);
                return null;
            }
        }
        public async System.Threading.Tasks.Task<Rdv> CreateAppointementAsync(int practitionerPosition, int fauteuilId, DateTime appointementDate, int duration_min, PersonBaseModel patient, string notes = null, EnumRdvFlags? status = null, ushort colors = 0)
        {
            try
            {
                // These checks throw inside the try, so the catch below logs them and the caller
                // gets null. A caller cannot tell a missing patient or a bad position, chair or
                // date apart from a network failure.
                if (patient == null)
                {
                    throw new ArgumentException($"Impossible de créer un rdv sans patient");
                }
                if (practitionerPosition < 1 || fauteuilId < 1 || (appointementDate < new DateTime(2018, 1, 1)))
                {
                    throw new ArgumentException($"Les arguments sont invalides");
                }

                Logger.Info($"PractitionerService.CreateAppointementAsync - Création d'un rdv pour praticien POSITION {practitionerPosition} à la date {appointementDate:o}, durée {duration_min} min");

                // The path is "{base}/{pos}/rdv/{chair}/{date}/{minutes}". The round-trip "o"
                // format keeps the full date, time and kind or offset information of
                // appointementDate.
                var requestUri = Configuration.Uri.Combine(API_SERVICE_BASE, API_SUFFIX_APPOINTMENTS_SERVICE(practitionerPosition), $"{fauteuilId}", $"{appointementDate:o}", $"{duration_min}");

                // The first parameter present opens the query with "?" and later ones are joined
                // with "&". For example, a status, no notes and colors 3 give
                // "?status={name}&colors=3", where the status is written by its enum name.
                string queryString = string.Empty;
                if (status.HasValue)
                    queryString += $"?status={status}";

                if (!string.IsNullOrWhiteSpace(notes))
                    queryString += (string.IsNullOrEmpty(queryString) ? "?" : "&") + "notes=" + Uri.EscapeDataString(notes);

                // A colors value of 0, the default, sends no colors parameter.
                if (colors > 0)
                    queryString += (string.IsNullOrEmpty(queryString) ? "?" : "&") + $"colors={colors}";

                requestUri = requestUri.Combine(queryString);

                // Sends the patient as a JSON body in a PUT and returns the created Rdv parsed
                // from the reply.
                string response = await RestClient.PUT($"{requestUri}", JsonConvert.SerializeObject(patient),
                    token: await TokenService.GetWebApiFullAccessTokenAsync(), tokenScheme: "Bearer");
                return JsonConvert.DeserializeObject<Rdv>(response);
            }
            catch (Exception ex)
            {
                Logger.Error($"PractitionerService.CreateAppointementAsync - Echec de la création du rdv", ex);
                return null;
            }
        }
        public async System.Threading.Tasks.Task<bool> UpdateAppointmentsAsync(AgendaRdvComposedId appointementId, RdvChanges changes, string refLabelSoins = null)
        {
            // A null change set counts as nothing to update. It returns true before the try, with
            // no request and no log.
            if (changes == null)
                return true;
            try
            {
                if (appointementId == null)
                {
                    throw new ArgumentException($"L'identifiant du rdv est invalide");
                }

                Logger.Info($"PractitionerService.UpdateAppointmentsAsync - Mise à jour du rdv {appointementId}");

                // Identifies the appointment by cabinet number, chair, a "yyyy-MM-dd HH:mm" date
                // and time, and a "hh\:mm\:ss" duration. For example, a 90-minute duration becomes
                // "01:30:00".
                var requestUri = Configuration.Uri.Combine(API_SERVICE_BASE, API_SUFFIX_APPOINTMENTS_SERVICE((int)appointementId.NumeroCabinet), appointementId.NumeroFauteuil.ToString(), appointementId.DateRdv.ToString("yyyy-MM-dd HH:mm"), appointementId.Duration.ToString("hh\\:mm\\:ss"));

                // A registered client is identified by number. Otherwise the path gets an
                // "unregistred" segment followed by the client's last name and first name.
                if (appointementId.NumeroClient > 0)
                    requestUri = requestUri.Combine(appointementId.NumeroClient.ToString());
                else
                    requestUri = requestUri.Combine("unregistred", appointementId.NomClient, appointementId.PrenomClient);

                string queryString = string.Empty;
                // The care label is sent as the refInSoins query value, exactly as given.
                if (!string.IsNullOrEmpty(refLabelSoins))
                {
                    if (string.IsNullOrEmpty(queryString)) queryString += "?"; else queryString += "&";
                    queryString += "refInSoins=" + refLabelSoins;
                }

                requestUri = requestUri.Combine(queryString);

                // The reply body is not read. Success only means the POST completed without
                // throwing, and any exception makes the method return false.
                var response = await RestClient.POST($"{requestUri}", JsonConvert.SerializeObject(changes),
                    token: await TokenService.GetWebApiFullAccessTokenAsync(), tokenScheme: "Bearer");

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error($"PractitionerService.UpdateAppointmentsAsync - Echec de la mise à jour", ex);
                return false;
            }
        }

        public async System.Threading.Tasks.Task<bool> RemoveAppointmentAsync(Rdv rdv)
        {

            try
            {
                // rdv is used without a null check, both here and in the catch block's log
                // message.
                Logger.Info($"Suppression du rdv POSITION {rdv.NumeroCabinet} sur le fauteuil {rdv.NumeroFauteuil} à la date {rdv.DateRdv:yyyy-MM-dd HH:mm}");

                // Uses the same identifying segments as UpdateAppointmentsAsync, except that the
                // duration is formatted with Duree's default ToString rather than a fixed pattern.
                var requestUri = Configuration.Uri.Combine(API_SERVICE_BASE, API_SUFFIX_APPOINTMENTS_SERVICE((int)rdv.NumeroCabinet), rdv.NumeroFauteuil.ToString(), rdv.DateRdv.ToString("yyyy-MM-dd HH:mm"), rdv.Duree.ToString());

                // The DELETE reply is ignored, so reaching the next line counts as success.
                await RestClient.DELETE($"{requestUri}", token: await TokenService.GetWebApiFullAccessTokenAsync(), tokenScheme: "Bearer");

                Logger.Info("Suppression réussie");
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error($"Echec de la suppression du rdv POSITION {rdv.NumeroCabinet} sur le fauteuil {rdv.NumeroFauteuil} à la date {rdv.DateRdv:yyyy-MM-dd HH:mm}", ex);
                return false;
            }
        }
        public async System.Threading.Tasks.Task<List<AgendaLogV3>> GetLogByPractitionerAsync(int position, DateTime dayOfLogs)
        {
            // Delegates to LocalGetLogAsync with a position, so the read is limited to one
            // practitioner's log.
            return await LocalGetLogAsync(position, dayOfLogs);
        }

        public async System.Threading.Tasks.Task<List<AgendaLogV3>> GetLogAllPractitionersAsync(DateTime dayOfLogs)
        {
            // A null position makes LocalGetLogAsync drop the practitioner segment and read logs
            // for all practitioners.
            return await LocalGetLogAsync(null, dayOfLogs);
        }

        public async System.Threading.Tasks.Task<List<AgendaLogV3>> GetLogsInPeriodAsync(DateTime from, DateTime? to = null, int? practitionerPosition = null, EAgendaLogSearchKind kind = EAgendaLogSearchKind.ByLogCreationDate)
        {
            try
            {
                // The search kind travels as a "kind" argument through the GET's parameter
                // dictionary, not in the path. It is written by its enum name and defaults to
                // ByLogCreationDate.
                var param = new Dictionary<string, string>();
                param["kind"] = $"{kind}";
                // Only the calendar day of "from" is sent. With position 3 and no end date, the
                // path is "{base}/3/rdv/log/period/{from}".
                var requestUri = Configuration.Uri.Combine(API_SERVICE_BASE, API_SUFFIX_APPOINTMENTS_LOG_SERVICE(practitionerPosition), "period", $"{from.Date:yyyy-MM-dd}");

                // An end date, when given, becomes one more day segment after "from".
                if (to != null)
                    requestUri = requestUri.Combine($"{to.Value.Date:yyyy-MM-dd}");

                // Uses a 30-second timeout, the longest in this class. A JSON null reply is
                // returned as is, without the "none found" log the other reads write.
                List<AgendaLogV3> logs = JsonConvert.DeserializeObject<List<AgendaLogV3>>(
                    await RestClient.GET($"{requestUri}", param, timeoutSeconds: 30, token: await TokenService.GetWebApiFullAccessTokenAsync(), tokenScheme: "Bearer"));

                return logs;
            }
            catch (Exception ex)
            {
                Logger.Error($"Echec de la lecture des logs rdv sur une période  pour le praticien à la POSITION " + practitionerPosition, ex);
                return null;

            }
        }

        /// <summary>
        /// Permet de récupérer les logs rdv by day
        /// 1 - Pour un praticien précise
        /// 2 - Pour tous les praticiens du cabinet en ajoutant un book index en moins.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="dayOfLogs"></param>
        /// <returns></returns>
        private async System.Threading.Tasks.Task<List<AgendaLogV3>> LocalGetLogAsync(int? position, DateTime dayOfLogs)
        {
            try
            {
                // The time of day is dropped, so any moment within a day asks for that same day's
                // logs.
                string strDay = dayOfLogs.Date.ToString("yyyy-MM-dd");

                Logger.Info($"Lecture des logs rdv du praticien pour l'INDEX {position}");

                // The path is "{base}/{pos}/rdv/log/{day}", or "{base}/rdv/log/{day}" when the
                // position is null.
                var logs = JsonConvert.DeserializeObject<List<AgendaLogV3>>(
                      await RestClient.GET($"{CalbeVo.Extensions.UriExtensions.Combine(Configuration.Uri, API_SERVICE_BASE, API_SUFFIX_APPOINTMENTS_LOG_SERVICE(position), strDay)}",
                      token: await TokenService.GetWebApiFullAccessTokenAsync(), tokenScheme: "Bearer", arguments: string.Empty, timeoutSeconds: 10));

                if (logs == null)
                {
                    Logger.Info($"Aucun log trouvé");
                    return null;
                }

                Logger.Info($"Il y a eu {logs.Count} changements le {strDay} dans les rdv du praticien {position}");
                return logs;
            }
            catch (Exception ex)
            {
                Logger.Error($"Echec de la lecture des logs rdv pour le praticien à la POSITION " + position, ex);
                return null;

            }
        }

        public async System.Threading.Tasks.Task<AgendaWorkTime> GetWorkTimeByPractitionerAsync(int practitionerPosition)
        {
            try
            {
                Logger.Info($"Lecture des horaires d'ouverture du praticien pour l'INDEX {practitionerPosition}");

                // Reads the practitioner's work hours from "{base}/{pos}/worktime" as a single
                // object.
                var worktime = JsonConvert.DeserializeObject<PeltaTro.EntitiesV3.AgendaWorkTime>(
                    await RestClient.GET($"{CalbeVo.Extensions.UriExtensions.Combine(Configuration.Uri, API_SERVICE_BASE, API_SUFFIX_WORKTIME(practitionerPosition))}", token: await TokenService.GetWebApiFullAccessTokenAsync(), tokenScheme: "Bearer", arguments: string.Empty, timeoutSeconds: 10));

                if (worktime == null)
                {
                    Logger.Info($"Aucune horaire d'ouverture trouvée");
                    return null;
                }

                return worktime;
            }
            catch (Exception ex)
            {
                Logger.Error($"Echec de la lecture des horaires d'ouverture pour le praticien à la POSITION " + practitionerPosition, ex);
                return null;
            }

        }
        public async System.Threading.Tasks.Task<List<AgendaCouleurActe>> GetColorsAndActesByPractitionerAsync(int practitionerPosition)
        {
            try
            {
                Logger.Info($"Lecture des couleurs d'actes du praticien à la POSITION {practitionerPosition}");

                // Reads the practitioner's act-to-colour list from "{base}/{pos}/colors".
                var data = JsonConvert.DeserializeObject<List<AgendaCouleurActe>>(
                    await RestClient.GET($"{CalbeVo.Extensions.UriExtensions.Combine(Configuration.Uri, API_SERVICE_BASE, API_SUFFIX_COLORSBYACTE(practitionerPosition))}", token: await TokenService.GetWebApiFullAccessTokenAsync(), tokenScheme: "Bearer", arguments: string.Empty, timeoutSeconds: 10));

                if (data == null)
                {
                    Logger.Info($"Aucune couleurs par acte trouvée");
                    return null;
                }

                return data;
            }
            catch (Exception ex)
            {
                Logger.Error($"Echec de la lecture des couleurs par acte pour le praticien à la POSITION " + practitionerPosition, ex);
                return null;
            }

        }

        public async System.Threading.Tasks.Task<AgendaSpecialDays> GetSpecialDays(int practitionerPosition)
        {
            try
            {
                Logger.Info($"Lecture des jours spéciaux du praticien pour l'INDEX {practitionerPosition}");

                // Reads the special days from "{base}/{pos}/specialDays". A JSON null reply or any
                // error gives null.
                var worktime = JsonConvert.DeserializeObject<AgendaSpecialDays>(
                    await RestClient.GET($"{CalbeVo.Extensions.UriExtensions.Combine(Configuration.Uri, API_SERVICE_BASE, API_SUFFIX_SPECIALDAYS(practitionerPosition))}", token: await TokenService.GetWebApiFullAccessTokenAsync(), tokenScheme: "Bearer", arguments: string.Empty, timeoutSeconds: 10));

                if (worktime == null)
                {
                    Logger.Info($"Aucun SpecialDays trouvé");
                    return null;
                }

                return worktime;
            }
            catch (Exception ex)
            {
                Logger.Error($"Echec de la lecture des jours spéciaux pour le praticien à la POSITION " + practitionerPosition, ex);
                return null;
            }

        }
        public async System.Threading.Tasks.Task<List<SmsClientV3>> GetSmsClientsAsync(int practitionerPosition, DateTime? from = null, DateTime? to = null)
        {

            // Unlike the other methods, this one has no try/catch, so token, network and
            // deserialization exceptions all reach the caller.
            Logger.Info("Récupération des smsclients sur une période pour le praticien POSITION " + practitionerPosition);

            List<string> qsparms = new List<string>();
            // Dates use slashes and the invariant culture, so the output does not depend on the
            // machine's culture. Only the bounds that are given are added; with neither, an empty
            // argument string is sent.
            if (from != null) qsparms.Add("from=" + from.Value.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture));
            if (to != null) qsparms.Add("to=" + to.Value.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture));

            // The path is "{base}/{pos}/smsclient", built from the position and a literal segment.
            // The joined "from=…&to=…" string is passed as the GET's argument string.
            var json = await RestClient.GET($"{CalbeVo.Extensions.UriExtensions.Combine(Configuration.Uri, API_SERVICE_BASE, practitionerPosition.ToString(), "smsclient")}",
                                                            string.Join("&", qsparms),
                                                            token: await TokenService.GetWebApiFullAccessTokenAsync(), tokenScheme: "Bearer", timeoutSeconds: 10);

            // SmsClientV3Converter handles SmsClientV3 items during deserialization.
            // TypeNameHandling.None stops "$type" entries in the JSON from choosing the concrete
            // type.
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None, Converters = new SmsClientV3Converter[] { new SmsClientV3Converter() } };
            var result = JsonConvert.DeserializeObject<List<SmsClientV3>>(json, jsonSerializerSettings);
            return result;
        }

        public async System.Threading.Tasks.Task<AgendaTreatementsSlots> GetAgendaTreatementSlots(int practitionerPosition)
        {
            try
            {
                Logger.Info($"Lecture des zones d'acte du praticien pour l'INDEX {practitionerPosition}");

                // Reads the treatment slots from "{base}/{pos}/TreatementSlots".
                var data = JsonConvert.DeserializeObject<AgendaTreatementsSlots>(
                    await RestClient.GET($"{CalbeVo.Extensions.UriExtensions.Combine(Configuration.Uri, API_SERVICE_BASE, API_SUFFIX_TREATEMENTSLOTS(practitionerPosition))}", token: await TokenService.GetWebApiFullAccessTokenAsync(), tokenScheme: "Bearer", arguments: string.Empty, timeoutSeconds: 10));

                if (data == null)
                {
                    Logger.Info($"Aucune zone d'acte trouvée");
                    return null;
                }

                return data;
            }
            catch (Exception ex)
            {
                Logger.Error($"Echec de la lecture des zones d'actes pour le praticien à la POSITION " + practitionerPosition, ex);
                return null;
            }

        }

        public async System.Threading.Tasks.Task<bool?> SetAgendaTreatementSlots(int practitionerPosition, AgendaTreatementsSlots slots)
        {
            bool? result = null;
            try
            {
                Logger.Info("Ecriture des zones d'actes " + practitionerPosition);

                var requestUri = Configuration.Uri.Combine(API_SERVICE_BASE, API_SUFFIX_TREATEMENTSLOTS(practitionerPosition));

                // Posts the slots as a JSON body to the same path that GetAgendaTreatementSlots
                // reads.
                var response = await RestClient.POST($"{requestUri}", JsonConvert.SerializeObject(slots),
                    token: await TokenService.GetWebApiFullAccessTokenAsync(), tokenScheme: "Bearer");

                // Returns the boolean the server sends back. The method returns null only when an
                // exception was caught.
                result = JsonConvert.DeserializeObject<bool>(response);
                if (result == null)
                    Logger.Info("SetAgendaTreatementSlots - Echec de l'ecriture de zone d'actes.");

            }
            catch (Exception ex)
            {
                Logger.Error("SetAgendaTreatementSlots - Echec de l'ecriture de zone d'actes.", ex);
                return null;
            }

            return result;
        }

        /// <summary>
        /// Permet de récupérer les recherches sauvegarde
        /// </summary>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<List<MultiCriteriaSearch>> GetMultiCriteriaSearches(int? practitionerPosition = null)
        {
            try
            {
                Logger.Info($"Récupération des recherches multicritère pour le praticien {practitionerPosition}");

                // Called without a position, so the path ends in "/MultiCriteriaSearch". The
                // position goes in as "?id={pos}", or no argument at all when it is null.
                var requestUri = Configuration.Uri.Combine(API_SERVICE_BASE, API_SUFFIX_MULTICRITERIASEARCH());

                // A null token is passed here, while the "Bearer" scheme is still named.
                List<MultiCriteriaSearch> result = JsonConvert.DeserializeObject<List<MultiCriteriaSearch>>(
                    await RestClient.GET($"{requestUri}", practitionerPosition != null ? $"?id={practitionerPosition}" : null, token: null, tokenScheme: "Bearer", timeoutSeconds: 10));

                if (result == null)
                    Logger.Info("Echec lor de la récupération des recherches multicritères");
                return result;

            }
            catch (Exception ex)
            {
                Logger.Error($"SetAgendaTreatementSlots - Echec de l'ecriture de zone d'actes.", ex);
                return null;
            }
        }
        /// <summary>
        /// Permet de sauvegarder une recherhce basée sur le label d'un soins directement
        /// </summary>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<bool?> InsertMultiCriteriaSearchBasedOnSoinLabel(int practitionerPosition, string label, string searchName, DateTime? dateFrom = null, DateTime? dateTo = null)
        {
            bool? result = null;
            // The check sits outside the try, so a blank label or name throws ArgumentException to
            // the caller instead of returning null.
            if (string.IsNullOrWhiteSpace(label) || string.IsNullOrWhiteSpace(searchName))
                throw new ArgumentException("Impossible de créer une recherche multicritères base sur le libellé du soin sans lable ou nom.");

            try
            {
                Logger.Info($"Sauvegarde d'une recherche multicritère de type label soins pour {practitionerPosition}");

                // The first entry carries the "?", and the rest are joined with "&". For example,
                // a search name of "x" with only dateFrom set gives
                // "?searchName=x&dateFrom={yyyy-MM-dd}".
                List<string> qsParms = new List<string>() { "?searchName=" + searchName };
                if (dateFrom.HasValue)
                    qsParms.Add("dateFrom=" + dateFrom.Value.ToString("yyyy-MM-dd"));
                if (dateTo.HasValue)
                    qsParms.Add("dateTo=" + dateTo.Value.ToString("yyyy-MM-dd"));

                // The path is "{base}/{pos}/MultiCriteriaSearch/Soins/{label}", with the whole
                // query string passed as the last segment.
                var requestUri = Configuration.Uri.Combine(API_SERVICE_BASE, API_SUFFIX_MULTICRITERIASEARCH(practitionerPosition), "Soins", label, string.Join("&", qsParms));

                // Sends a PUT with an empty body and a null token. The server's boolean reply
                // becomes the result.
                var response = await RestClient.PUT($"{requestUri}", $"", timeoutSeconds: 10, token: null, tokenScheme: "Bearer");

                result = JsonConvert.DeserializeObject<bool>(response);
                if (result == null)
                    Logger.Info("InsertMultiCriteriaSearchBasedOnSoinLabel - Echec de l'ecriture de la recherhce multicritères.");
                return result;

            }
            catch (Exception ex)
            {
                Logger.Error($"InsertMultiCriteriaSearchBasedOnSoinLabel - Echec de l'ecriture de la recherhce multicritères.", ex);
                return null;
            }
        }
    }
}

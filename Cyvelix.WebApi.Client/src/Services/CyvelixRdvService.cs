/*
 * Wraps the REST endpoints under one route prefix for appointment history, practitioner options,
 * the list of unwanted patients, a short URL, site and global configuration records, and recall
 * URIs. Each method builds its URL with Configuration.Uri.Combine and calls RestClient with the
 * same trailing arguments (10, null, "Bearer"). Request bodies are serialized with Newtonsoft.Json
 * with null properties left out, and responses are deserialized into the PeltaTro types.
 * Exceptions are caught and logged, and never reach the caller: they become false, null or a
 * default value. Some methods build on others. GetOptionsAsync reads through GetAllOptionsAsync,
 * the patient checks first fetch the whole list with GetAllPatientNotAsync, and AddMiniUrlAsync
 * deletes before it posts.
 */
using CalbeVo.Diagnostic;
using CalbeVo.Extensions;
using CalbeVo.Membership;
using CalbeVo.Net;
using PeltaTro.CyvelixRdv;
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
    public class CyvelixRdvService : BaseServiceRoot, ICyvelixRdvService
    {
        /// <summary>
        /// Every endpoint in this class is combined under this prefix, for example
        /// "api/CyvelixRdv/OptionsRdv" or "api/CyvelixRdv/site".
        /// </summary>
        private readonly string API_SERVICE_BASE = "api/CyvelixRdv";

        /// <summary>
        /// Constructeur Par défaut
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="restClient"></param>
        /// <param name="logger"></param>
        public CyvelixRdvService(IProxyConfiguration configuration, IRestClient restClient, ILogManager logger) : base(configuration, restClient, logger)
        {
            Logger?.Info("Construction de RdvService");
        }

        /// <summary>
        /// Récupère l'état du service CyvelixRdv
        /// </summary>
        /// <returns></returns>
        public async Task<ProcessState> GetProcessInformationAsync()
        {
            try
            {
                // Base route with no sub-path. The empty string is passed as the second argument,
                // as in the other GET calls of this class.
                string result = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE)}", string.Empty, 10, null, "Bearer");
                // Unknown JSON members are skipped rather than failing the read. VersionConverter
                // reads System.Version values from strings such as "1.2.3".
                JsonSerializerSettings settings = new JsonSerializerSettings()
                {
                    MissingMemberHandling = MissingMemberHandling.Ignore,
                    Converters = new VersionConverter[] { new VersionConverter() }
                };

                return JsonConvert.DeserializeObject<ProcessState>(result, settings);
            }
            catch (Exception e)
            {
                Logger?.Error("CyvelixRDV", $"{nameof(CyvelixRdvService)}.{nameof(GetProcessInformationAsync)}  : Impossible de récupérer l'état du service", e);
                // Any failure, whether network or deserialization, yields default(ProcessState)
                // instead of an exception. Callers must be ready for the default value.
                return default(ProcessState);
            }
        }
        //----------------------------------------------------- APPOINTEMENTS ------------------------------------------

        #region Historique de rendez vous
        /// <summary>
        /// Récupère l'historique  de tous le rendez vous
        /// </summary>
        /// <returns></returns>
        public async Task<List<AppointmentsHisto>> GetHistoriqueAppointementAllAsync()
        {
            // The result is copied into a fresh list. A null or "null" response body gives an
            // empty list, while an exception gives null. Callers can tell "nothing found" from
            // "could not read".
            List<AppointmentsHisto> ListRDV = new List<AppointmentsHisto>();
            try
            {
                string jsonToDeserialize = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "HistoriqueRdvs")}", string.Empty, 10, null, "Bearer");
                // Newtonsoft returns null for a body of "null" or an empty body, and that is the
                // case checked just below.
                List<AppointmentsHisto> rdvAll = JsonConvert.DeserializeObject<List<AppointmentsHisto>>(jsonToDeserialize);


                if (rdvAll == null)
                {
                    Logger?.Info($"{nameof(CyvelixRdvService)}.Appointments - GetHistoriqueAppointementAll : Aucun historique de rendez-vous trouvé");
                }
                else
                {
                    rdvAll.ForEach(h =>
                    {
                        ListRDV.Add(h);
                    });
                }
                return ListRDV;
            }
            catch (Exception e)
            {
                Logger.Error("CyvelixRDV", $"{nameof(CyvelixRdvService)}.Appointments - GetHistoriqueAppointementAll : Impossible de récupérer l'historique des rdvs", e);
                return null;
            }
        }

        /// <summary>
        /// Enregistre un nouvelle historique de rendez vous
        /// </summary>
        /// <param name="apt"></param>
        /// <param name="statut"></param>
        /// <returns></returns>
        public async Task<bool> AddHistoriqueAppointementAsync(Appointments apt, bool statut)
        {
            try
            {
                // The null check sits inside the try, so a null appointment and a failed request
                // both end in the same false result.
                if (apt == null) return false;

                List<string> parameters = new List<string>();
                // The time the appointment was taken is the local clock, formatted as
                // year-month-day hours:minutes. EscapeDataString turns the space into %20 and the
                // colon into %3A so the value stays in one query parameter.
                parameters.Add($"PriseRdv=" + Uri.EscapeDataString(DateTime.Now.ToString("yyyy-MM-dd HH:mm")));
                // apt.start must be a string DateTime.Parse accepts. A null or unparsable value
                // throws, and the catch returns false without sending anything. The "s" format
                // gives the sortable yyyy-MM-ddTHH:mm:ss form.
                parameters.Add($"StartRdv=" + Uri.EscapeDataString(DateTime.Parse(apt.start).ToString("s")));
                // A bool interpolates as "True" or "False", so the query reads statut=True or
                // statut=False.
                parameters.Add($"statut={statut}");
                // duration, id and provider are appended as they are, without URL encoding, unlike
                // the text fields.
                parameters.Add($"duration=" + apt.duration);
                // A null comment becomes an empty parameter.
                parameters.Add($"comment=" + Uri.EscapeDataString(apt.comment ?? string.Empty));
                parameters.Add($"id=" + apt.id);
                parameters.Add($"ProviderId=" + apt.provider);

                Logger.Info($"{nameof(CyvelixRdvService)}.Appointments - AddHistoriqueAppointement : Insertion d'un rendez-vous");
                // The appointment fields travel in the query string and the body carries only
                // apt.info. Text values are URL encoded before being joined.
                await RestClient.POST($"{Configuration.Uri.Combine(API_SERVICE_BASE, "HistoriqueRdvs?")}{string.Join("&", parameters)}", Newtonsoft.Json.JsonConvert.SerializeObject(apt.info, new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), 10, null, "Bearer");
                // True only means the POST call returned without throwing. The response content is
                // not read.
                return true;
            }
            catch (Exception e)
            {
                Logger.Error("CyvelixRDV", $"{nameof(CyvelixRdvService)}.Appointments - AddHistoriqueAppointement : Impossible d'ajouter le rendez-vous", e);
                return false;
            }
        }
        #endregion

        #region Options
        /// <summary>
        /// Récupère les options pour le praticien
        /// </summary>
        /// <returns></returns>
        public async Task<OptionsRdv> GetOptionsAsync(int idCabinet)
        {
            Logger.Info($"{nameof(CyvelixRdvService)}.Options - GetOptions : Récupérer les options du praticien à partir du service webApi");
            List<OptionsRdv> optionsAll = new List<OptionsRdv>();
            // Fallback returned when no stored options match or the lookup fails. It uses the
            // cabinet id as IdPraticien, chair 1 and a window from today at midnight to 90 days
            // later.
            OptionsRdv defOption = new OptionsRdv
            {
                IdPraticien = idCabinet.ToString(),
                IsNewPatient = false,
                IdFauteuil = 1,
                IsRappelPraticien = false,
                NbrJour = 3,
                DateTimeStart = DateTime.Now.Date,
                DateTimeEnd = DateTime.Now.Date.AddDays(90.0),
                Delta = 0
            };

            try
            {
                // GetAllOptionsAsync returns null when it fails. Find then throws on the null
                // list, and the catch below returns defOption, so this method never returns null.
                optionsAll = await GetAllOptionsAsync();
                // Matching compares strings and takes the first hit. idCabinet 12 matches
                // IdPraticien "12" but not "012". With no match, defOption is returned.
                return optionsAll.Find(i => i.IdPraticien == idCabinet.ToString()) ?? defOption;
            }
            catch (Exception e)
            {
                Logger.Error("CyvelixRDV", $"{nameof(CyvelixRdvService)}.Options - GetOptions : Impossible de récupérer les options Rdv à partir de la base de données", e);
                return defOption;
            }
        }

        /// <summary>
        /// Récupère toutes les options (tous les options cabinets confondus)
        /// </summary>
        /// <returns></returns>
        public async Task<List<OptionsRdv>> GetAllOptionsAsync()
        {
            Logger.Info($"{nameof(CyvelixRdvService)}.Options - GetAllOptions : Récupérer les options du praticien à du service cyvelixRdv");
            // As with the appointment history, a null body gives an empty list and an exception
            // gives null. GetOptionsAsync relies on that null to fall back.
            List<OptionsRdv> ListOptions = new List<OptionsRdv>();
            try
            {
                string jsonToDeserialize = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "OptionsRdv")}", string.Empty, 10, null, "Bearer");
                List<OptionsRdv> optionsAll = JsonConvert.DeserializeObject<List<OptionsRdv>>(jsonToDeserialize);

                if (optionsAll == null)
                {
                    Logger?.Info($"{nameof(CyvelixRdvService)}.Options - GetAllOptions : Aucun OptionsRdv trouvé");
                }
                else
                {
                    optionsAll.ForEach(o =>
                    {
                        ListOptions.Add(o);
                    });
                }
                return ListOptions;
            }
            catch (Exception e)
            {
                Logger.Error("CyvelixRDV", $"{nameof(CyvelixRdvService)}.Options - GetAllOptions : Impossible de récupérer les options Rdv à partir du serveur Web Api.", e);
                return null;
            }
        }

        /// <summary>
        /// Enregistre les options 
        /// </summary>
        /// <param name="options"></param>
        /// <returns></returns>
        public async Task<bool> SaveOptionsAsync(OptionsRdv options)
        {
            // A null argument is rejected before any request. This method POSTs the options, while
            // UpdateOptionsAsync sends the same body with PUT.
            if (options == null) return false;

            try
            {
                Logger?.Info($"{nameof(CyvelixRdvService)}.Options - SaveOptions : Sauvegarder les options du cabinet");
                await RestClient.POST($"{Configuration.Uri.Combine(API_SERVICE_BASE, "OptionsRdv")}", Newtonsoft.Json.JsonConvert.SerializeObject(options, new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), 10, null, "Bearer");
                return true;
            }
            catch (Exception e)
            {
                Logger.Error("CyvelixRDV", $"{nameof(CyvelixRdvService)}.Options - SaveOptions : Impossible de Sauvegarder les options du cabinet.", e);
                return false;
            }
        }

        /// <summary>
        /// Enregistre les options 
        /// </summary>
        /// <param name="options"></param>
        /// <returns></returns>
        public async Task<bool> UpdateOptionsAsync(OptionsRdv options)
        {
            if (options == null) return false;

            try
            {
                Logger?.Info($"{nameof(CyvelixRdvService)}.Options - UpdateOptions : Sauvegarder les options du cabinet");
                // Same route and body as SaveOptionsAsync. Only the HTTP verb differs, so the
                // server decides what create and update mean.
                await RestClient.PUT($"{Configuration.Uri.Combine(API_SERVICE_BASE, "OptionsRdv")}", Newtonsoft.Json.JsonConvert.SerializeObject(options, new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), 10, null, "Bearer");
                return true;
            }
            catch (Exception e)
            {
                Logger.Error("CyvelixRDV", $"{nameof(CyvelixRdvService)}.Options - UpdateOptions : Impossible de Sauvegarder les options du cabinet.", e);
                return false;
            }
        }
        #endregion

        #region Gestion Patients (Patient Indésirables, Patient prioritaire)
        #region GESTION PATIENTS INDESIRABLES
        /// <summary>
        /// Récupère la liste des patients indésirables
        /// </summary>
        /// <returns></returns>
        public async Task<List<Patient>> GetAllPatientNotAsync()
        {
            Logger.Info($"{nameof(CyvelixRdvService)}.Patients - {nameof(GetAllPatientNotAsync)} : Récupérer la liste des patients indésitables");
            List<Patient> ListpatientNot = new List<Patient>();
            try
            {
                string jsonToDeserialize = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "PatientIndesirable")}", string.Empty, 10, null, "Bearer");
                // A body of "null" gives an empty list below. Only an exception yields null, as
                // described in the catch.
                List<Patient> listAllPatient = JsonConvert.DeserializeObject<List<Patient>>(jsonToDeserialize);

                if (listAllPatient == null)
                {
                    Logger?.Info($"{nameof(CyvelixRdvService)}.Patients - {nameof(GetAllPatientNotAsync)} : Aucun patient indésirable trouvé");
                }
                else
                {
                    listAllPatient.ForEach(p =>
                    {
                        ListpatientNot.Add(p);
                    });
                }
                return ListpatientNot;
            }
            catch (Exception e)
            {
                Logger.Error("CyvelixRDV", $"{nameof(CyvelixRdvService)}.Patients - {nameof(GetAllPatientNotAsync)} : Impossible de récupérer la liste des patients indésirables.", e);
                // On failure null is returned, while an empty list means the server sent no
                // patient, so callers can tell a list they could not read from an empty one.
                return null;
            }
        }

        /// <summary>
        /// Test si le patient existe dans les patients indésirables
        /// </summary>
        /// <param name="Nom"></param>
        /// <param name="Prenom"></param>
        /// <param name="DateDeNaissance"></param>
        /// <returns></returns>
        public async Task<bool> IfExistNotAsync(string Nom, string Prenom, string DateDeNaissance)
        {
            try
            {
                DateTime dtn;
                DateTime.TryParse(DateDeNaissance, out dtn);
                List<Patient> ListpatientNot = await GetAllPatientNotAsync();
                // An unreadable list counts as "not found". Names are compared after ToUpper, so
                // "dupont"/"Jean" matches "DUPONT"/"JEAN". A null name on either side throws in
                // the lambda, and the catch turns that into false.
                bool result = ListpatientNot == null ? false :
                    ListpatientNot.Exists(p => p.Nom.ToUpper() == Nom.ToUpper() && p.Prenom.ToUpper() == Prenom.ToUpper());
                return result;
            }
            catch (Exception e)
            {
                Logger.Error("CyvelixRDV", $"{nameof(CyvelixRdvService)}.Patients - IfExistNot ", e);
                return false;
            }
        }

        /// <summary>
        /// Enregistre un nouveau patient indésirable s'il n'existe pas encore
        /// </summary>
        /// <param name="patient"></param>
        /// <returns></returns>
        public async Task<bool> AddPatientNotAsync(Patient patient)
        {
            if (patient == null) return false;
            try
            {
                // Duplicates are detected by an exact, case-sensitive FullName comparison against
                // the current server list. Finding one returns false without posting.
                List<Patient> ListpatientNot = await GetAllPatientNotAsync();
                // When the list could not be read, the duplicate check is skipped and the POST is
                // still attempted.
                if (ListpatientNot != null)
                    if (ListpatientNot.Exists(p => p.FullName == patient.FullName))
                        return false;

                await RestClient.POST($"{Configuration.Uri.Combine(API_SERVICE_BASE, "PatientIndesirable")}", Newtonsoft.Json.JsonConvert.SerializeObject(patient, new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), 10, null, "Bearer");
                return true;
            }
            catch (Exception e)
            {
                Logger.Error("CyvelixRDV", $"{nameof(CyvelixRdvService)}.Patients - AddPatientNot : Impossible d'enregistrer le patient indésirable.", e);
                // On an exception this returns false, as the update method below does.
                return false;
            }

        }

        /// <summary>
        /// Modifier un patient indésirable s'il existe déjà
        /// </summary>
        /// <param name="patient"></param>
        /// <returns></returns>
        public async Task<bool> UpdatePatientNotAsync(Patient patient)
        {
            if (patient == null) return false;
            try
            {
                List<Patient> ListpatientNot = await GetAllPatientNotAsync();
                // Unlike the add path, an unreadable list blocks the change. The PUT is sent only
                // when the list was read and contains the same FullName.
                if (ListpatientNot == null || !ListpatientNot.Exists(p => p.FullName == patient.FullName))
                    return false;

                await RestClient.PUT($"{Configuration.Uri.Combine(API_SERVICE_BASE, "PatientIndesirable")}", Newtonsoft.Json.JsonConvert.SerializeObject(patient, new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), 10, null, "Bearer");
                return true;
            }
            catch (Exception e)
            {
                Logger.Error("CyvelixRDV", $"{nameof(CyvelixRdvService)}.Patients - AddPatientNot : Impossible de modifier le patient indésirable.", e);
                return false;
            }

        }
        #endregion
        #endregion

        #region Mini url
        /// <summary>
        /// Retourne la miniUrl existante
        /// </summary>
        /// <returns></returns>
        public async Task<MiniUrl> GetMiniUrlAsync()
        {
            try
            {
                string jsonToDeserialize = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "UrlCourte")}", string.Empty, 10, null, "Bearer");
                // A null or "null" body deserializes to null, so a missing short URL and a failed
                // request both reach the caller as null.
                MiniUrl miniUrl = JsonConvert.DeserializeObject<MiniUrl>(jsonToDeserialize);
                return miniUrl;
            }
            catch (Exception e)
            {
                Logger.Error("CyvelixRDV", $"{nameof(CyvelixRdvService)}.Url - GetMiniUrl : Impossible de récupérer la mini url en bdd.", e);
                return null;
            }
        }

        /// <summary>
        /// Ajoute une nouvelle minieUrl
        /// </summary>
        /// <param name="miniUrl"></param>
        /// <returns></returns>
        public async Task<bool> AddMiniUrlAsync(MiniUrl miniUrl)
        {
            try
            {
                // The existing short URL is removed first. The POST happens only if that DELETE
                // call did not throw.
                var suppReussi = await DeleteMiniUrlAsync();

                if (suppReussi)
                {
                    // If this POST fails after a successful delete, the old short URL is already
                    // gone and the method returns false.
                    await RestClient.POST($"{Configuration.Uri.Combine(API_SERVICE_BASE, "UrlCourte")}", Newtonsoft.Json.JsonConvert.SerializeObject(miniUrl, new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), 10, null, "Bearer");
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                Logger.Error("CyvelixRDV", $"{nameof(CyvelixRdvService)}.Url - AddMiniUrl : Impossible d'ajouter la mini url en bdd.", e);
                return false;
            }
        }

        /// <summary>
        /// Supprimer toutes les miniUrl
        /// </summary>
        /// <returns></returns>
        public async Task<bool> DeleteMiniUrlAsync()
        {
            try
            {
                // DELETE takes no body argument. Success is assumed as soon as the call returns
                // without an exception.
                await RestClient.DELETE($"{Configuration.Uri.Combine(API_SERVICE_BASE, "UrlCourte")}", 10, null, "Bearer");
                return true;
            }
            catch (Exception e)
            {
                Logger.Error("CyvelixRDV", $"{nameof(CyvelixRdvService)}.Url - DeleteMiniUrl : Impossible de supprimer la mini url en bdd.", e);
                return false;
            }
        }
        #endregion

        #region SiteConfiguration
        /// <summary>
        /// Récupère  le  SiteConfiguration (NextSynchronisation )
        /// </summary>
        /// <returns></returns>
        public async Task<SiteConfiguration> GetSiteConfigurationAsync()
        {
            Logger?.Info($"{nameof(CyvelixRdvService)}.{nameof(SiteConfiguration)} - {nameof(GetSiteConfigurationAsync)} : Récupérer la date de dernière mise à jour du site");
            SiteConfiguration result;
            try
            {

                // The site record is read from the "site" sub-route. A null result is logged but
                // returned as it is.
                string jsonToDeserialize = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "site")}", string.Empty, 10, null, "Bearer");
                SiteConfiguration siteConfiguration = JsonConvert.DeserializeObject<SiteConfiguration>(jsonToDeserialize);

                if (siteConfiguration == null)
                    Logger?.Info($"{nameof(CyvelixRdvService)}.{nameof(SiteConfiguration)} - {nameof(GetSiteConfigurationAsync)} : Aucun résultat trouvé dans la base de donnée");

                result = siteConfiguration;

            }
            catch (Exception e)
            {
                Logger?.Error("CyvelixRDV", $"{nameof(CyvelixRdvService)}.{nameof(SiteConfiguration)} - {nameof(GetSiteConfigurationAsync)} : Impossible de récupérer le SiteConfiguration à partir du serveur Web Api.", e);
                // Failure and "no record" both produce null for the caller. Only the log level
                // (Error or Info) tells them apart.
                result = null;
            }

            return result;
        }

        /// <summary>
        /// Enregistre les informations  du SiteConfiguration
        /// </summary>
        /// <param name="siteConfiguration"></param>
        /// <returns></returns>
        public async Task<bool> CreateOrUpdateSiteConfigurationAsync(SiteConfiguration siteConfiguration)
        {
            if (siteConfiguration == null) return false;

            try
            {
                Logger?.Info($"{nameof(CyvelixRdvService)}.{nameof(SiteConfiguration)} - {nameof(CreateOrUpdateSiteConfigurationAsync)} : Sauvegarde du SiteConfiguration");
                // One POST serves both creation and update. The response is not read, and reaching
                // the return below means success.
                await RestClient.POST($"{Configuration.Uri.Combine(API_SERVICE_BASE, "site")}", Newtonsoft.Json.JsonConvert.SerializeObject(siteConfiguration, new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), 10, null, "Bearer");
            }
            catch (Exception e)
            {
                Logger.Error("CyvelixRDV", $"{nameof(CyvelixRdvService)}.{nameof(SiteConfiguration)} - {nameof(CreateOrUpdateSiteConfigurationAsync)} : Impossible de Sauvegarder SiteConfiguration dans la bdd.", e);
                return false;
            }
            return true;
        }
        #endregion

        #region globalConfiguration
        /// <summary>
        /// Récupère un paramètre de conf 
        /// </summary>
        /// <returns></returns>
        public async Task<GlobalConfiguration> GetGlobalConfigurationAsync(string Category, string Code)
        {
            Logger?.Info($"{nameof(CyvelixRdvService)}.{nameof(GlobalConfiguration)} - {nameof(GetGlobalConfigurationAsync)} : Récupération du paramètre de config " + Category + "/" + Code);
            GlobalConfiguration result;
            try
            {
                // Category and Code become extra path segments, giving global/{Category}/{Code},
                // e.g. global/Agenda/Delai for Category "Agenda" and Code "Delai".
                string jsonToDeserialize = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, "global", Category, Code)}", string.Empty, 10, null, "Bearer");
                GlobalConfiguration globalConfiguration = JsonConvert.DeserializeObject<GlobalConfiguration>(jsonToDeserialize);

                if (globalConfiguration == null)
                    Logger?.Info($"{nameof(CyvelixRdvService)}.{nameof(GlobalConfiguration)} - {nameof(GetGlobalConfigurationAsync)} : Aucun résultat trouvé dans la base de donnée");

                result = globalConfiguration;

            }
            catch (Exception e)
            {
                Logger?.Error("CyvelixRDV", $"{nameof(CyvelixRdvService)}.{nameof(GlobalConfiguration)} - {nameof(GetGlobalConfigurationAsync)} : Impossible de récupérer le paramètre à partir du serveur Web Api.", e);
                result = null;
            }

            return result;
        }

        /// <summary>
        /// Enregistre le paramètre de conf
        /// </summary>
        /// <param name="gConf"></param>
        /// <returns></returns>
        public async Task<GlobalConfiguration> CreateOrUpdateGlobalConfigurationAsync(GlobalConfiguration gConf)
        {
            // A null argument returns null at once, the same value a failed save returns.
            if (gConf == null) return null;
            GlobalConfiguration result;
            try
            {
                Logger?.Info($"{nameof(CyvelixRdvService)}.{nameof(GlobalConfiguration)} - {nameof(CreateOrUpdateGlobalConfigurationAsync)} : Sauvegarde du paramètre de conf " + gConf.Category + "/" + gConf.Code + "/" + gConf.Value);
                // The POST response is deserialized, so the caller receives the record as the
                // server returns it after the save rather than the object it passed in.
                string jsonToDeserialize = await RestClient.POST($"{Configuration.Uri.Combine(API_SERVICE_BASE, "global")}", Newtonsoft.Json.JsonConvert.SerializeObject(gConf, new Newtonsoft.Json.JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), 10, null, "Bearer");
                GlobalConfiguration globalConfiguration = JsonConvert.DeserializeObject<GlobalConfiguration>(jsonToDeserialize);

                // A null deserialized response is only logged. Null still reaches the caller, just
                // as on an exception.
                if (globalConfiguration == null)
                    Logger?.Info($"{nameof(CyvelixRdvService)}.{nameof(GlobalConfiguration)} - {nameof(CreateOrUpdateGlobalConfigurationAsync)} : Impossible de créer ou de mettre à jour GlobalConfiguration " + gConf.Category + "/" + gConf.Code + "/" + gConf.Value);

                result = globalConfiguration;
            }
            catch (Exception e)
            {
                Logger.Error("CyvelixRDV", $"{nameof(CyvelixRdvService)}.{nameof(GlobalConfiguration)} - {nameof(CreateOrUpdateGlobalConfigurationAsync)} : Impossible de Sauvegarder GlobalConfiguration " + gConf.Category + "/" + gConf.Code + "/" + gConf.Value + " dans la bdd.", e);
                return null;
            }
            return result;
        }
        #endregion

        #region Recall

        /// <summary>
        /// Calcule l'uri nécessaire pour planifier un rendez-vous de rappel 
        /// </summary>
        /// <param name="practitionerPosition"></param>
        /// <param name="patientId"></param>
        /// <param name="recallDate"></param>
        /// <param name="duration_min"></param>
        /// <returns></returns>
        public async Task<string> GetRecallUriAsync(int practitionerPosition, int patientId, DateTime recallDate, int duration_min)
        {
            try
            {
                // The values are placed in the path as
                // recall/{position}/{patientId}/{date}/{duration}. Only the date part of
                // recallDate is kept, as yyyy-MM-dd, so practitioner 2, patient 415 and 30 minutes
                // give recall/2/415/<date>/30.
                string jsonToDeserialize = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, $"recall/{practitionerPosition}/{patientId}/{recallDate.ToString("yyyy-MM-dd")}/{duration_min}")}", "", 10, null, "Bearer");
                // The response text is returned as it is, without JSON deserialization. A failure
                // returns null.
                return jsonToDeserialize;
            }
            catch (Exception e)
            {
                Logger?.Error("CyvelixRDV", $"{nameof(CyvelixRdvService)}.{nameof(GetRecallUriAsync)} : Impossible de calculer l'uri du recall pour le praticion position {practitionerPosition} sur le patient ID {patientId}", e);
                return null;
            }
        }
        #endregion
    }
}

using CalbeVo.Diagnostic;
using CalbeVo.Extensions;
using CalbeVo.Net;
using PeltaTro;
using PeltaTro.Sms;
using Cyvelix.WebApi.Client.Converters;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    /// <summary>
    /// Client for the SMS endpoints under api/sms; every call passes 10 to the REST client and
    /// returns the server JSON deserialized, so a server error surfaces as whatever the REST client
    /// throws.
    /// </summary>
    public class SmsService : BaseServiceRoot, ISmsService
    {
        /// <summary>
        /// Point d'accès du service
        /// </summary>
        private readonly string API_SERVICE_BASE = "api/sms";

        /// <summary>
        /// Instancie une nouvelle instance de la classe <see cref="SmsService"/>
        /// </summary>
        /// <param name="configuration">Configuration du serveur OblaDorApi</param>
        /// <param name="restClient">Client RESTful</param>
        /// <param name="logger">Journalisation de l'application</param>
        public SmsService(IProxyConfiguration configuration, IRestClient restClient, ILogManager logger)
            : base(configuration, restClient, logger) 
        {
            Logger.Info("Construction de SmsService");
        }


        /// <summary>
        /// Recherche de compte en fonction du pseudonyme Ordoclic
        /// </summary>
        /// <param name="practitionerPosition">Identifiant du compte Ordoclic</param>
        public async Task<Account> GetAccountAsync(Int32 practitionerPosition)
        {
            Logger.Info($"Lecture du compte pour le praticien POSITION {practitionerPosition}");
            // The account is addressed by practitioner position in the path; a JSON "null" body
            // yields a null Account rather than an exception.
            string json = await this.RestClient.GET(String.Format($"{this.Configuration.Uri.Combine(API_SERVICE_BASE, @"/account/", practitionerPosition.ToString())}"), (Dictionary<string, string>)null,10);
            return JsonConvert.DeserializeObject<PeltaTro.Sms.Account>(json);
        }

        /// <summary>
        /// Recherche de la configuration des rappels SMS en fonction du praticien
        /// </summary>
        /// <param name="practitionerPosition">Identifiant du compte Ordoclic</param>
        public async Task<PeltaTro.Sms.RemindConfiguration> GetRemindConfigurationAsync(Int32 practitionerPosition)
        {
            Logger.Info($"Lecture de la configuration sms pour le praticien POSITION {practitionerPosition}");
            string json = await this.RestClient.GET(String.Format($"{this.Configuration.Uri.Combine(API_SERVICE_BASE, @"/configuration/", practitionerPosition.ToString())}"), (Dictionary<string, string>)null, 10);
            // The configuration carries remind services that need RemindServiceConverter to be
            // read; type names in the payload are ignored so the server cannot choose the concrete
            // type.
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.None,
                Converters = new RemindServiceConverter[] { new RemindServiceConverter() }
            };
            return JsonConvert.DeserializeObject<PeltaTro.Sms.RemindConfiguration>(json, settings);
        }

        /// <summary>
        /// Récupère un sms par son identifiant Cyvelix
        /// </summary>
        /// <param name="smsId">Identifiant du sms</param>
        /// <returns>Message Sms le cas échéant</returns>
        public async Task<PeltaTro.Sms.SmsBody> GetSmsByIdAsync(Int32 smsId)
        {
            Logger.Info($"Récupération du sms à l'ID {smsId}");
            // The id goes straight after api/sms with no sub-route, the same path DestroyAsync
            // uses with DELETE.
            string json = await this.RestClient.GET(String.Format($"{this.Configuration.Uri.Combine(API_SERVICE_BASE, smsId.ToString())}"), (Dictionary<string, string>)null, 10);
            return JsonConvert.DeserializeObject<PeltaTro.Sms.SmsBody>(json);
        }

        /// <summary>
        /// Récupère une liste de sms depuis leur identifiant
        /// </summary>
        /// <param name="ids">Liste des identifiants des sms recherchés</param>
        /// <returns>Liste des textos</returns>
        public async Task<List<PeltaTro.Sms.SmsBody>> GetSmsByIdsAsync(params Int32[] ids)
        {
            // Logs before the null check, so a null ids array fails in String.Join here rather
            // than reaching the request.
            Logger?.Info($"Récupération des sms dont les ids sont les suivants {String.Join(",", ids)}");
            List<string> parameters = new List<string>();
            if (ids != null)
            {
                // Each id becomes a repeated key, e.g. ids 3 and 7 give "ids=3&ids=7", the form a
                // list binder reads as one array.
                parameters.Add($"{String.Join("&",ids.Select(x => String.Format("ids={0}",x)))}");
            }

            // With an empty ids array the query string is empty and the whole collection endpoint
            // is requested.
            string json = await this.RestClient.GET(String.Format($"{this.Configuration.Uri.Combine(API_SERVICE_BASE)}"), String.Join("&", parameters), 10);
            return JsonConvert.DeserializeObject<List<PeltaTro.Sms.SmsBody>>(json);
        }

        /// <summary>
        /// Récupère un sms de réponse
        /// </summary>
        public async Task<PeltaTro.Sms.SmsBody> GetSmsAnswerByIdAsync(int smsAnswerId)
        {
            Logger.Info($"Récupération du sms de réponse à l'ID {smsAnswerId}");
            string json = await this.RestClient.GET(String.Format($"{this.Configuration.Uri.Combine(API_SERVICE_BASE, @"/answer/", smsAnswerId.ToString())}"), (Dictionary<string, string>)null, 10);
            return JsonConvert.DeserializeObject<PeltaTro.Sms.SmsBody>(json);
        }

        /// <summary>
        /// Récupère la liste des sms qui correspondent à une période
        /// </summary>
        /// <param name="practitionerPosition">Identifiant du praticien</param>
        /// <param name="from">Début de la période (yyyy/MM/dd)</param>
        /// <param name="to">Fin de la période (yyyy/MM/dd)</param>
        /// <param name="dateFiltersOnEvents">En fonction de la date de dernier évènement</param>
        /// <param name="status">Status des sms recherchés</param>
        /// <param name="type">Type du sms à rechercher (Réponse ou pas)</param>
        /// <param name="pageIndex">Index de la page des sms</param>
        /// <param name="pageSize">Nombre de texto maximum par page</param>
        public async Task<List<PeltaTro.Sms.SmsBody>> GetSmsByPeriodAsync(Int32 practitionerPosition, DateTime? from, DateTime? to, bool? dateFiltersOnEvents, EMessageStatus[] status, ESmsType[] type, Int32 pageIndex, Int32 pageSize)
        {
            Logger.Info($"Récupération des sms sur une période pour le praticien POSITION {practitionerPosition}");
            // Paging is always sent; the other filters are added only when present, so an absent
            // filter means no restriction on the server.
            List<string> parameters = new List<string>(2) { $@"pageIndex={pageIndex}", $@"pageSize={pageSize}"};
            // Slash-separated dates, formatted with the invariant culture so the separator is
            // always "/", e.g. "2024/05/03".
            if (from.HasValue) parameters.Add($"from={from.Value.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture)}");
            if (to.HasValue) parameters.Add($"to={to.Value.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture)}");
            if (status != null)
            {
                // Enum names, not numbers, are sent and repeated per value, e.g.
                // "status=A&status=B"; an empty array adds an empty segment, giving a doubled "&".
                parameters.Add($"{String.Join("&", status.Select(x => "status=" + Enum.GetName(typeof(EMessageStatus),x)))}");
            }

            if (type != null)
            {
                parameters.Add($"{String.Join("&", type.Select(x => "type=" + Enum.GetName(typeof(ESmsType), x)))}");
            }
            // The route segment is "search" followed by the practitioner position.
            string json = await this.RestClient.GET(String.Format($"{this.Configuration.Uri.Combine(API_SERVICE_BASE, @"search", practitionerPosition.ToString())}"), String.Join("&", parameters), 10);
            return JsonConvert.DeserializeObject<List<PeltaTro.Sms.SmsBody>>(json);
        }

        /// <summary>
        /// Insère ou met à jour un message
        /// </summary>
        /// <param name="sms">Sms à transmettre</param>
        public async Task<PeltaTro.Sms.SmsBody> InsertAsync(PeltaTro.Sms.SmsBody sms)
        {
            // Null properties are omitted so the server keeps its own values for them; this is
            // what lets the same call insert or update.
            string json = await this.RestClient.POST(String.Format($"{this.Configuration.Uri.Combine(API_SERVICE_BASE)}"), JsonConvert.SerializeObject(sms, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }), 10);
            return JsonConvert.DeserializeObject<PeltaTro.Sms.SmsBody>(json);
        }

        /// <summary>
        /// Supprime un sms par son identifiant Cyvelix
        /// </summary>
        /// <param name="smsId">Identifiant du sms</param>
        public async Task DestroyAsync(Int32 smsId)
        {
            Logger.Info($"Suppression du sms ID {smsId}");
            await this.RestClient.DELETE(String.Format($"{this.Configuration.Uri.Combine(API_SERVICE_BASE, smsId.ToString())}"), 10);
        }

        /// <summary>
        /// Récupère la liste des modèles de texto
        /// </summary>
        /// <param name="practitionerPosition">Identifiant du Praticien</param>
        /// <param name="types">Types d'information à recevoir dans le modèle</param>
        /// <returns>Ensemble des textos</returns>
        public async Task<List<PeltaTro.Sms.Model>> GetSmsModelsAsync(Int32 practitionerPosition, ESmsType[] types)
        {
            // A null or empty type list is widened to every ESmsType value, so the server always
            // receives at least one types filter.
            ESmsType[] @do = (types == null || types.Length == 0) ? @do = Enum.GetValues(typeof(ESmsType)).OfType<ESmsType>().ToArray() : types;
            string parameters = String.Join("&", @do.Select(x => "types=" + Enum.GetName(typeof(ESmsType), x)));

            string json = await this.RestClient.GET(String.Format($"{this.Configuration.Uri.Combine(API_SERVICE_BASE, "models", string.Format("{0}",practitionerPosition))}"), parameters, 10);
            return JsonConvert.DeserializeObject<List<PeltaTro.Sms.Model>>(json);
        }

        /// <summary>
        /// Ajouter des recipients
        /// </summary>
        public async Task AddRecipientsAsync(Recipient[] recipients)
        {
            // The response body is discarded; only a failure thrown by the REST client signals an
            // error.
            await this.RestClient.POST(String.Format($"{this.Configuration.Uri.Combine(API_SERVICE_BASE, "recipient")}"), JsonConvert.SerializeObject(recipients, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }), 10);
        }

        /// <summary>
        /// Récupérer les points de contact programmés
        /// </summary>
        public async Task<List<PeltaTro.Sms.SmsOrigin>> GetRemindersAsync(int practitionerPosition, DateTime appointmentDate, int fauteuilIndex, PersonBaseModel person)
        {
            Logger.Info($"Lecture des points de contact pour le praticien POSITION {practitionerPosition} à la date {appointmentDate.ToString("yyyy-MM-dd HH:mm")} sur le fauteuil {fauteuilIndex}");
            Dictionary<string, string> token = new Dictionary<string, string>();
            // A null person throws here; null name fields are sent as empty strings so every key
            // is always present.
            token["personId"] = $"{person.ExternalId}";
            token["personName"] = person.Name ?? "";
            token["personFirstName"] = person.FirstName ?? "";
            token["personPhoneNumber"] = person.PhoneNumber ?? "";
            // The appointment date goes in the path in round-trip "o" format, e.g.
            // 2024-05-03T09:30:00.0000000; the person data travels as query parameters.
            string json = await this.RestClient.GET(String.Format($"{this.Configuration.Uri.Combine(API_SERVICE_BASE, "reminder", $"/{practitionerPosition}/{appointmentDate.ToString("o")}/{fauteuilIndex}")}"), token, 10);
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.None,
                Converters = new SmsOriginConverter[] { new SmsOriginConverter() }
            };
            return JsonConvert.DeserializeObject<List<PeltaTro.Sms.SmsOrigin>>(json, settings);
        }

        /// <summary>
        /// Programme un rendez-vous téléphoniue
        /// </summary>
        /// <param name="practitionerPosition">Identifiant du compte praticien</param>
        /// <param name="appointmentDate">Date du rendez-vous</param>
        /// <param name="fauteuilIndex">Numéro du fauteuil</param>
        /// <param name="person">Personne à contacter</param>
        /// <param name="author">Permet d'indiquer le programme appelant</param>
        public async Task<bool> CreateRemindersAsync(int practitionerPosition, DateTime appointmentDate, int fauteuilIndex, int duration_minute, PersonBaseModel person, Author author)
        {
            Logger.Info($"Création des points de contact pour le praticien POSITION {practitionerPosition} à la date {appointmentDate.ToString("yyyy-MM-dd HH:mm")} sur le fauteuil {fauteuilIndex}");
            // Duration and author go in the query string, the author as its integer value; the
            // person is the PUT body without null fields.
            string json = await this.RestClient.PUT(String.Format($"{this.Configuration.Uri.Combine(API_SERVICE_BASE, "reminder", $"/{practitionerPosition}/{appointmentDate.ToString("o")}/{fauteuilIndex}")}?duration_minute={duration_minute}&smsAuthor={((int)author)}"), JsonConvert.SerializeObject(person, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }), 10);
            // The response is ignored; true only means no exception was thrown.
            return true;
        }

        /// <summary>
        /// Annule un rendez-vous téléphoniue
        /// </summary>
        /// <param name="practitionerPosition">Identifiant du compte praticien</param>
        /// <param name="appointmentDate">Date du rendez-vous</param>
        /// <param name="fauteuilIndex">Numéro du fauteuil</param>
        /// <param name="person">Personne à contacter</param>
        /// <returns>Retourne les Sms owner cible des textos</returns>
        public async Task<List<PeltaTro.Sms.SmsOrigin>> CancelRemindersAsync(int practitionerPosition, DateTime appointmentDate, int fauteuilIndex, PersonBaseModel person)
        {
            Logger.Info($"Suppression des points de contact pour le praticien POSITION {practitionerPosition} à la date {appointmentDate.ToString("yyyy-MM-dd HH:mm")} sur le fauteuil {fauteuilIndex}");
            Dictionary<string, string> token = new Dictionary<string, string>();
            token["personId"] = $"{person.ExternalId}";
            token["personName"] = person.Name ?? "";
            token["personFirstName"] = person.FirstName ?? "";
            token["personPhoneNumber"] = person.PhoneNumber ?? "";
            // The DELETE call takes no parameter dictionary here, so the query is built by hand
            // with each value escaped; the trailing "&" is left in the URL.
            string content = "";
            foreach (var item in token)
            {
                content += item.Key + "=" + Uri.EscapeDataString(item.Value ?? "") + "&";
            }
            // The server answers with the SMS origins that the cancellation targeted.
            string json = await this.RestClient.DELETE($"{this.Configuration.Uri.Combine(API_SERVICE_BASE, "reminder", $"/{practitionerPosition}/{appointmentDate.ToString("o")}/{fauteuilIndex}")}?{content}", 10);
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.None,
                Converters = new SmsOriginConverter[] { new SmsOriginConverter() }
            };
            return JsonConvert.DeserializeObject<List<PeltaTro.Sms.SmsOrigin>>(json, settings);
        }
    }
}

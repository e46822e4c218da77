/*
 * Reads and creates scheduling areas through the REST client against the api/areas endpoint.
 * AreaToViewModel converts between the wire Area entity and the AreaResource view type on the way
 * out and on the way back. Every call builds its address from the shared configuration URI, logs
 * before and after, and deserializes the JSON text the client returns. Only creation catches
 * failures, logging them and returning null; the read methods let errors from the client or from
 * reading the result reach the caller.
 */
using GalaSoft.MvvmLight.Messaging;
using CalbeVo.Extensions;
using CalbeVo.Net;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.Services;
using Newtonsoft.Json;
using ShortNoticeList.Model.FilterModels;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using CalbeVo.Diagnostic;
using ShortNoticeList.Presentation.Model;

namespace ShortNoticeList.Model
{
    public class AreaService : BaseServiceRoot, IAreaService
    {
        #region Constant

        private readonly string API_SERVICE_BASE = "api/areas";

        #endregion Constant
        #region Constructors

        public AreaService(IProxyConfiguration configuration, IRestClient restClient, ISCLogManager logger) : base(configuration, restClient, logger)
        {
            this.Logger.Info("Construction de AreaService");
        }

        #endregion Constructors



        #region Interfaces implementation

        /// <summary>
        /// The resource is converted to an entity before serializing, and the reply, whose AreaId
        /// is logged, is converted back. Any exception on the way gives null instead of throwing,
        /// including a reply that deserializes to null and fails when AreaId is read.
        /// </summary>
        public async Task<AreaResource> InsertAsync(AreaResource item)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    this.Logger.Info("Création d'une area");
                    string response = await this.RestClient.POST(
                        $"{this.Configuration.Uri.Combine(this.API_SERVICE_BASE)}", JsonConvert.SerializeObject(AreaToViewModel.ToEntity(item)));
                    PeltaTro.OblaDor.Area resultat = JsonConvert.DeserializeObject<PeltaTro.OblaDor.Area>(response);
                    this.Logger.Info("Création de l'aréa réussie 2, son ID est " + resultat.AreaId.ToString());
                    return AreaToViewModel.ToResource(resultat);
                }
            }
            catch (Exception exception)
            {
                this.Logger.Error($"Echec de la création d'une area", exception);
                return null;
            }
        }

        public async Task<AreaResource> GetAsync(int nAreadId)
        {
            this.Logger.Info($"Lecture de l'area pour l'area INDEX : {nAreadId}.");
            string response = await this.RestClient.GET($"{this.Configuration.Uri.Combine($"api/areas/", nAreadId.ToString())}", "", 5);
            var resultat = JsonConvert.DeserializeObject<PeltaTro.OblaDor.Area>(response);
            this.Logger.Info($"L'area avec l'index {nAreadId} commence à {resultat.StartAt} et dure {resultat.Duration_minute} minute(s).");

            return AreaToViewModel.ToResource(resultat);
        }


        /// <summary>
        /// Differs from GetAsync only in the request: it sets bWithNavProperties to true and uses
        /// the GET overload that takes a parameter dictionary.
        /// </summary>
        public async Task<AreaResource> GetAreaContextAsync(int nAreadId)
        {
            this.Logger.Info($"Lecture de l'ensemble processus pour l'area INDEX : {nAreadId}.");
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("bWithNavProperties", "true");

            string response = await this.RestClient.GET($"{this.Configuration.Uri.Combine($"api/areas/", nAreadId.ToString())}", parameters);
            var resultat = JsonConvert.DeserializeObject<PeltaTro.OblaDor.Area>(response);
            this.Logger.Info($"L'area avec l'index {nAreadId} commence à {resultat.StartAt} et dure {resultat.Duration_minute} minute(s).");

            return AreaToViewModel.ToResource(resultat);
        }

        /// <summary>
        /// Every argument is optional; the navigation flag, practitioner and nFauteuilId are always
        /// sent, and the rest only when a value is given.
        /// </summary>
        public async Task<List<AreaResource>> GetAreaListAsync(int? nPratictionner = null, int? fauteuilId = null, DateTime? from_utc = null, DateTime? to_utc = null,
            int? duration_min = null, int? nPageSize = null, int? nPageIndex = null, bool bWithNavProperties = false)
        {
            this.Logger.Info($"Lecture des {nPageSize} - {nPageIndex} areas pour le doc {nPratictionner}.");
            
            // These three keys are always present. A null id interpolates to an empty string, so
            // the query carries idPractitioner with no value rather than leaving it out.
            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "bWithNavProperties", $"{bWithNavProperties}" },
                { "idPractitioner", $"{nPratictionner}" },
                { "nFauteuilId", $"{fauteuilId}" }
            };

            if (from_utc.HasValue)
            {
                // A value with no kind is taken as local time and shifted to UTC like a local one;
                // a value already marked UTC is sent unchanged.
                var refLocal = from_utc.Value.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(from_utc.Value, DateTimeKind.Local) : from_utc.Value;
                // ToUniversalTime converts the local value, so a local 14:00 is shifted by the
                // offset before being sent.
                var itemFrom = refLocal.Kind == DateTimeKind.Utc ? refLocal : refLocal.ToUniversalTime();
                // The "s" format gives the sortable yyyy-MM-ddTHH:mm:ss form with no offset, so
                // the server receives bare UTC clock time.
                parameters.Add("from_utc", itemFrom.ToString("s") + " ");
            }
            if (to_utc.HasValue)
            {
                // This is the same conversion as from_utc: on a machine at UTC+2, an unspecified
                // 18:30 is treated as local and sent with the time part T16:30:00.
                var refLocal = to_utc.Value.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(to_utc.Value, DateTimeKind.Local) : to_utc.Value;
                var itemTo = refLocal.Kind == DateTimeKind.Utc ? refLocal : refLocal.ToUniversalTime();
                parameters.Add("to_utc", itemTo.ToString("s") + " ");
            }
            if (duration_min.HasValue)
            {
                parameters.Add("nDurationInMinutes", $"{duration_min}");
            }
            if (nPageSize.HasValue)
            {
                parameters.Add("pageSize", $"{nPageSize}");
            }
            if (nPageIndex.HasValue)
            {
                parameters.Add("pageIndex", $"{nPageIndex}");
            }
            // The list request goes to api/areas with no id, and the reply is read as a JSON array
            // of entities.
            string response = await this.RestClient.GET($"{this.Configuration.Uri.Combine($"api/areas")}", parameters);
            List<PeltaTro.OblaDor.Area> resultat = JsonConvert.DeserializeObject<List<PeltaTro.OblaDor.Area>>(response);
            this.Logger.Info($"La liste des areas contient {resultat.Count}.");
            // ConvertAll maps each entity to a resource in order, so the returned list keeps the
            // server's order and count.
            return resultat.ConvertAll(
                new Converter<PeltaTro.OblaDor.Area, AreaResource>((area) =>
                {
                    return AreaToViewModel.ToResource(area);
                })
            );
        }
        #endregion Interfaces implementation
    }
}

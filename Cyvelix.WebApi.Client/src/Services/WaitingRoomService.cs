/*
 * Reads a practitioner's waiting room and its recall settings from the web API. The controller
 * builds its WaitingRoom endpoint once, at construction, from the base class's APIUri. Each read
 * method then appends an optional practitioner segment, issues a GET and deserializes the JSON
 * body into a small result container. Any exception is logged and turned into null, so a null
 * result can mean either an empty reply or a failure.
 */
using CalbeVo.Diagnostic;
using CalbeVo.Net;
using PeltaTro.ComposedModel;
using Cyvelix.WebApi.Client.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CalbeVo.Extensions;
using Newtonsoft.Json.Linq;
using PeltaTro.OblaDor;

namespace Cyvelix.WebApi.Client.Services
{
    /// <summary>
    /// Json.NET fills these properties from the JSON members with matching names; a member missing
    /// from the reply leaves its list null.
    /// </summary>
    public class ResultFromWatingRoom
    {
        public List<EnhancedRdvWithPatient> PatientRdvWaitingRoom { get; set; }
        public List<RecallProcess> Recalls { get; set; }
    }

    public class ResultWaitingRoomSettings
    {
        /// <summary>
        /// A public field rather than a property; Json.NET still populates it from the matching
        /// JSON member.
        /// </summary>
        public List<RecallSettings> RecallSettingsUsedInWaitingRoom;
    }
    
    public class WaitingRoomServiceController : BaseServiceRoot, IWaitingRoomService
    {
        protected readonly Uri API_SERVICE_WR;

        /// <summary>
        /// Instancie une nouvelle instance de la classe <see cref="WaitingRoomServiceController"/>
        /// </summary>
        /// <param name="configuration">Configuration du serveur OblaDorApi</param>
        /// <param name="restClient">Client RESTful</param>
        /// <param name="logger">Journalisation de l'application</param>
        public WaitingRoomServiceController(IProxyConfiguration configuration, IRestClient restClient, ILogManager logger)
           : base(configuration, restClient, logger)
        {
            // APIUri already carries the "api" segment added by the base constructor, so every
            // request in this class targets the configured Uri under api and then WaitingRoom.
            this.API_SERVICE_WR = this.APIUri.Combine(@"WaitingRoom");
        }

        /// <summary>
        /// Récupération des patients en salle d'attente
        /// </summary>
        /// <param name="pratId">Identifiant du praticien</param>
        public async Task<ResultFromWatingRoom> GetPatientInWaitingRoomAsync(int? pratId = null)
        {
            ResultFromWatingRoom result = null;
            try
            {
                Logger.Info($"WaitingRoomServiceController.GetPatientInWaitingRoomAsync - Lecture de la salle d'attente {pratId}");
                // With pratId 12 the target gains a trailing "12" segment; with null the unscoped
                // WaitingRoom endpoint is queried.
                Uri targetUri = pratId != null ? API_SERVICE_WR.Combine($"{pratId.Value}") : API_SERVICE_WR;

                // The cast selects the GET overload that takes a dictionary, passing no extra
                // values.
                result = JsonConvert.DeserializeObject<ResultFromWatingRoom>(await this.RestClient.GET($"{targetUri}", (Dictionary<string, string>)null, 10));
                if (result == null)
                {
                    Logger.Info($"WaitingRoomServiceController.GetPatientInWaitingRoomAsync - Aucun retour salle d'attente.");
                }

            }
            catch (Exception exc)
            {
                Logger.Error($"WaitingRoomServiceController.GetPatientInWaitingRoomAsync - Echec de la lecture de la salle d'attente.", exc);
                // Network and deserialization errors both end here, so callers cannot tell a
                // failure from an empty reply.
                return null;
            }

            return result;
        }

        /// <summary>
        /// Récupération des paramètres de la salle d'attente
        /// </summary>
        /// <param name="pratId">Identifiant du praticien</param>
        public async Task<ResultWaitingRoomSettings> GetWaitingRoomSettings(int? pratId = null)
        {
            ResultWaitingRoomSettings result = null;
            try
            {
                Logger.Info($"WaitingRoomServiceController.GetPatientInWaitingRoomAsync - Lecture de la salle d'attente {pratId}");
                // With pratId 12 the segments are "12" then "settings"; without one, only
                // "settings" is appended.
                Uri targetUri = pratId != null ? API_SERVICE_WR.Combine($"{pratId.Value}", "settings") : API_SERVICE_WR.Combine("settings");

                result = JsonConvert.DeserializeObject<ResultWaitingRoomSettings>(await this.RestClient.GET($"{targetUri}", (Dictionary<string, string>)null, 10));
                if (result == null)
                {
                    Logger.Info($"WaitingRoomServiceController.GetPatientInWaitingRoomAsync - Aucun retour salle d'attente.");
                }
            }
            catch (Exception exc)
            {
                Logger.Error($"WaitingRoomServiceController.GetPatientInWaitingRoomAsync - Echec de la lecture de la salle d'attente.", exc);
                return null;
            }

            return result;
        }
    }
}

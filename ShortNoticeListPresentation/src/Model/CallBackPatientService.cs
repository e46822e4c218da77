/*
 * Wraps the api/callBackPatients REST endpoints for patients to call back: a read by id, a
 * filtered list read, and add, update and remove calls. Resources are converted to and from the
 * server's CallBackPatient type with ToViewModelCallBackPatient, and bodies travel as JSON through
 * Newtonsoft. Only the read by id catches errors; the other methods let request or JSON exceptions
 * reach the caller.
 */
using CalbeVo.Diagnostic;
using CalbeVo.Extensions;
using CalbeVo.Net;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.Services;
using Newtonsoft.Json;
using ShortNoticeList.Presentation.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ShortNoticeList.Model
{
    public class CallBackPatientService : BaseServiceRoot, ICallBackPatientService
    {
        private readonly string API_SERVICE_BASE = "api/callBackPatients";

        public CallBackPatientService(IProxyConfiguration configuration, IRestClient restClient, ISCLogManager logger) 
            : base(configuration, restClient, logger)
        {
            Logger.Info($"Construction de CallBackPatientService");
        }

        public async Task<CallBackPatientResource> GetCallBackPatientByIdAsync(int callBackPatientId)
        {

            Logger.Info($"Lecture du patient à rappeler avec ID {callBackPatientId}");

            try
            {
                var json = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, callBackPatientId.ToString())}", "", 5);
                return ToViewModelCallBackPatient.ToResource(JsonConvert.DeserializeObject<PeltaTro.OblaDor.CallBackPatient>(json));
            }
            catch(Exception ex)
            {
                Logger.Info($"Echec de la lecture du patient à rappeler avec ID {callBackPatientId}. Ex : "+ex.Message);
                return null;
            }
        }

        public async Task<List<CallBackPatientResource>> GetCallBackPatientsAsync(DateTime to, int? practitionerPosition = null, int? areaId=null, DateTime? eventDate_utc=null, bool onlyNotRecalledYet = true, bool bwithDeletedValue = false)
        {
            // The log shows `to` as given, while the URL below carries it converted to UTC.
            Logger.Info($"Lecture des patients à rappeler jusqu'à {to.ToString("yyyy-MM-dd HH:mm:ss")}");
            var p = new Dictionary<string, string>();
            if (practitionerPosition.HasValue)
            {
                p["practitionerPosition"] = practitionerPosition.Value.ToString();
            }

            if (areaId.HasValue)
                p["areaId"] = areaId.Value.ToString();

            // Both flags are always sent, as the strings True or False. The key
            // onlyNotCalledBackYet differs from the parameter name.
            p["onlyNotCalledBackYet"] = onlyNotRecalledYet.ToString();
            p["bwithDeletedValue"] = bwithDeletedValue.ToString();

            if(eventDate_utc.HasValue)
                p["eventDate_utc"] = eventDate_utc.Value.ToString("o");

            // The end date is a path segment rather than a query value: api/callBackPatients/{to
            // in UTC, round-trip format}, with the dictionary as the query.
            var json = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, to.ToUniversalTime().ToString("o"))}", p);
            var es =JsonConvert.DeserializeObject<IEnumerable<PeltaTro.OblaDor.CallBackPatient>>(json);

            return es.Select(x => ToViewModelCallBackPatient.ToResource(x)).ToList();
        }
        public async Task AddCallBackPatientAsync(CallBackPatientResource patient)
        {
            Logger.Info($"Ajout d'un patient à rappeler");
            await RestClient.POST($"{Configuration.Uri.Combine(API_SERVICE_BASE)}", JsonConvert.SerializeObject(ToViewModelCallBackPatient.ToEntity(patient)));
        }
        public async Task UpdateCallBackPatientAsync(CallBackPatientResource patient)
        {
            Logger.Info($"Modification d'un patient à rappeler");
            // The id in the URL comes from the resource; the body is the whole mapped entity.
            await RestClient.PUT($"{Configuration.Uri.Combine(API_SERVICE_BASE, patient.CallBackPatientId.ToString())}", JsonConvert.SerializeObject(ToViewModelCallBackPatient.ToEntity(patient)));
        }
        public async Task RemoveCallBackPatientAsync(CallBackPatientResource patient)
        {
            Logger.Info($"Suppression d'un patient à rappeler");
            // Only CallBackPatientId is used, and no body is sent.
            await RestClient.DELETE($"{Configuration.Uri.Combine(API_SERVICE_BASE, patient.CallBackPatientId.ToString())}");
        }
    }
}

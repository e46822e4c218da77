/*
 * Reads area processes and their settings from a REST API under api/process and turns each JSON
 * reply into view-model resources. Every method logs, builds a URL from Configuration.Uri and the
 * fixed base path, awaits RestClient.GET, deserializes the body into the server's AreaProcess or
 * AreaProcessSettings type, and maps it with AreaProcessToViewModel.ToResource. Configuration,
 * RestClient and Logger come from BaseServiceRoot through the constructor.
 */
using CalbeVo.Diagnostic;
using CalbeVo.Extensions;
using CalbeVo.Net;
using PeltaTro.OblaDor;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.Services;
using Newtonsoft.Json;
using ShortNoticeList.Presentation.Model;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ShortNoticeList.Model
{
    public class AreaProcessService : BaseServiceRoot, IAreaProcessService
    {
        /// <summary>
        /// Relative path that every request of this class joins onto Configuration.Uri.
        /// </summary>
        private readonly string API_SERVICE_BASE = "api/process";

        public AreaProcessService(IProxyConfiguration configuration, IRestClient restClient, ISCLogManager logger)
            : base(configuration, restClient, logger)
        {
            Logger.Info($"Construction de AreaProcessService");
        }
        public async Task<AreaProcessResource> GetAsync(int areaId)
        {
            Logger.Info($"Lecture de l'area process ID {areaId}");

            var json = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, areaId.ToString())}", "", 5);
            var result = AreaProcessToViewModel.ToResource(JsonConvert.DeserializeObject<PeltaTro.OblaDor.AreaProcess>(json));
            return result;

        }
        public async Task<IList<AreaProcessResource>> GetListAsync(
            int? areaId = null,
            bool withNavProperties=false,
            EAreaProcessStatus[] processStatus=null,
            int? pageSize=null,
            int? pageIndex=null)
        {
            Logger.Info($"Lecture des areas process");

            // Query parts are collected and then joined with '&'. withNavProperties is always
            // sent; the other parts are sent only when given. With areaId 7, pageSize 20 and two
            // statuses A and B, the query is
            // withNavProperties=False&id=7&pageSize=20&processStatus=A&processStatus=B.
            var parameters = new List<string>();
            parameters.Add($"withNavProperties={withNavProperties}");

            if(areaId.HasValue)
                parameters.Add($"id={areaId.Value}");

            if(pageSize.HasValue)
                parameters.Add($"pageSize={pageSize.Value}");

            if(pageIndex.HasValue)
                parameters.Add($"pageIndex={pageIndex.Value}");

            if(processStatus!=null)
                parameters.Add(string.Join("&", processStatus.Select(x => "processStatus=" + System.Enum.GetName(typeof(EAreaProcessStatus), x))));

            var json = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE)}", string.Join("&",parameters), 5);
            var es =JsonConvert.DeserializeObject<IEnumerable<PeltaTro.OblaDor.AreaProcess>>(json);

            Logger.Info($"Nb de process lus : {es.Count()}");

            var result = es.Select(x => AreaProcessToViewModel.ToResource(x)).ToList();

            return result;
        }
        public async Task<AreaProcessSettingsResource> GetOrCreateSettingsAsync(int areaId)
        {         
            Logger.Info($"Obtention du paramétrage de l'area procession ID {areaId}");
            var p = new Dictionary<string, string>();
            p["allowCreateItemEvenIfCannotExecute"] = true.ToString();
            // Uses the dictionary overload of GET against api/process/{areaId}/settings, sending
            // the flag as the string True.
            var json = await RestClient.GET($"{Configuration.Uri.Combine(API_SERVICE_BASE, areaId.ToString(), "settings")}", p);
            var result = AreaProcessToViewModel.ToResource(JsonConvert.DeserializeObject<PeltaTro.OblaDor.AreaProcessSettings>(json));
            return result;
        }
    }
}

/*
 * Reads and updates area process entries over a REST API. It converts between server
 * AreaProcessEntry entities and AreaProcessEntryResource objects through
 * AreaProcessEntryToViewModel. GetAsync builds a query string from its optional filters and
 * deserializes the GET response. UpdateAsync serializes the converted entities, posts them, and
 * converts the returned list back. Both methods use the RestClient and Configuration supplied by
 * BaseServiceRoot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using CalbeVo.Extensions;
using CalbeVo.Net;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.Resources;
using Cyvelix.WebApi.Client.Services;
using Newtonsoft.Json;
using PeltaTro.OblaDor;
using ShortNoticeList.Presentation.Model;
using CalbeVo.Diagnostic;

namespace ShortNoticeList.Model
{
    public class AreaProcessEntriesService : BaseServiceRoot, IAreaProcessEntriesService
    {
        /// <summary>
        /// Creates a new instance of the service, and defines a configuration object for
        /// the purpose of passing it to the SDK.
        /// </summary>
        public AreaProcessEntriesService(IProxyConfiguration configuration, IRestClient restClient, ISCLogManager logger) : base(configuration, restClient, logger)
        {
            CyvelixLog.Info("Construction de AreaProcessEntriesService");
        }
        /// <summary>
        /// Retrieves a list of AreaProcessEntry, making an HTTP GET Request.
        /// </summary>
        /// <param name="areaId">AreaId is an optional filter, it will filter your list of entries on the specified area.</param>
        /// <returns>Task&lt;IList&lt;AreaProcessEntryResource&gt;&gt;.</returns>
        public async Task<IList<AreaProcessEntryResource>> GetAsync(int? areaId, EAreaProcessEntryStatus[] processEntryStatus, int? pageSize = null, int? pageIndex =null)
        {
            Logger.Info("Lecture des processEntries");

            // Each filter that has a value adds one key=value pair, and the pairs are joined with
            // '&'. For example, areaId 3 with pageSize 20 gives areaId=3&pageSize=20.
            var args = new List<string>();

            if (areaId.HasValue)
            {
                args.Add($"areaId={areaId.Value}");
            }

            if (pageSize.HasValue)
            {
                args.Add($"pageSize={pageSize.Value}");
            }

            if(pageIndex.HasValue)
            {
                args.Add($"pageIndex={pageIndex.Value}");
            }

            if(processEntryStatus!=null)
            {
                // Each status becomes its own processEntryStatus=Name pair, so the parameter
                // repeats once per status. An empty array adds an empty segment to the joined
                // query.
                args.Add(string.Join("&", processEntryStatus.Select(x => "processEntryStatus=" + Enum.GetName(typeof(EAreaProcessEntryStatus), x))));
            }

            // The URL and the query string are passed separately to RestClient.GET. The JSON body
            // is read as a sequence of AreaProcessEntry entities before conversion.
            var entities = JsonConvert.DeserializeObject<IEnumerable<AreaProcessEntry>>(
                await RestClient.GET($"{Configuration.Uri.Combine("api/processEntries/")}", string.Join("&", args), 10, null));

            Logger.Info($"Nb de processEntries lus : {entities.Count()}");

            // The converted resources are put into a List so callers get an indexable IList.
            return entities.Select(x => AreaProcessEntryToViewModel.ToResource(x)).ToList();
        }

        public async Task<IList<AreaProcessEntryResource>> UpdateAsync(IList<AreaProcessEntryResource> areaProcessEntries)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    CyvelixLog.Info("Mise à jour de process entries");

                    // Reference loops are skipped and null properties are left out of the posted
                    // JSON.
                    var serializerSettings = new JsonSerializerSettings();
                    serializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
                    serializerSettings.NullValueHandling = NullValueHandling.Ignore;

                    var entities = JsonConvert.DeserializeObject<IList<AreaProcessEntry>>(
                        await RestClient.POST($"{Configuration.Uri.Combine("api/processEntries/Update/")}",
                        JsonConvert.SerializeObject(areaProcessEntries.ToList().ConvertAll(x => AreaProcessEntryToViewModel.ToEntity(x)), serializerSettings)));

                    CyvelixLog.Info("Mise à jour des process entries réussi.");

                    // The entities returned by the server, not the input list, are converted and
                    // returned.
                    return entities.ToList().ConvertAll(x => AreaProcessEntryToViewModel.ToResource(x));
                }
            }
            catch (Exception x)
            {
                CyvelixLog.Error("Echec de la création d'une area", x);
                // Any failure is logged and reported as a null result instead of an exception, so
                // callers must check for null.
                return null;
            }
        }

    }
}

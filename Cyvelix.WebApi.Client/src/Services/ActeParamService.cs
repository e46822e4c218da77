/*
 * Reads a cabinet's act settings from the server. Each public method gives its own name for the
 * log, picks the route segments and optional query arguments, and hands them to GetAsync. GetAsync
 * builds the URI under the service base, fetches a fresh token for every call, issues a GET with a
 * ten-second timeout and deserializes the JSON into the requested type. Any failure is logged and
 * turned into null, so callers get null both for an error and for a JSON null reply.
 */
using CalbeVo.Diagnostic;
using CalbeVo.Extensions;
using CalbeVo.Net;
using PeltaTro.EntitiesV3;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    /// <summary>
    /// Client for the server's act settings web service (acts, families and their CCAM codes of a
    /// cabinet). Every request carries the web API full-access token under the "Bearer" scheme.
    /// Each method catches every exception, logs it and returns null.
    /// </summary>
    public class ActeParamService : BaseServiceRoot, IActeParamService
    {
        /// <summary>
        /// First segment of every route; each method's segments follow it in order. For example,
        /// cabinet 3 and family "X" give api/cyvelix/actes, 3, familles, X, combined by
        /// Uri.Combine.
        /// </summary>
        private readonly string API_SERVICE_BASE = "api/cyvelix/actes";

        public ActeParamService(IProxyConfiguration configuration, IRestClient restClient, ILogManager manager)
            : base(configuration, restClient, manager)
        {
            Logger.Info("Construction de ActeParamService");
        }

        public Task<ParActeContext> GetActeContextByDefaultAsync()
        {
            return GetAsync<ParActeContext>("GetActeContextByDefaultAsync", null, "context");
        }

        public Task<List<ActeParamV3>> GetActesAsync(int cabinet)
        {
            return GetAsync<List<ActeParamV3>>("GetActesAsync", null, $"{cabinet}");
        }

        public Task<List<ActeFamilleV3>> GetFamsAsync(int cabinet)
        {
            return GetAsync<List<ActeFamilleV3>>("GetFamsAsync", null, $"{cabinet}", "familles");
        }

        public Task<List<ActeParamV3>> GetActesByFamAsync(int cabinet, string famille)
        {
            return GetAsync<List<ActeParamV3>>("GetActesByFamAsync", null, $"{cabinet}", "familles", famille);
        }

        public Task<List<ActeParamV3>> GetActesByCodesAsync(int cabinet, params string[] codes)
        {
            // The codes go into one query argument named codes, joined by commas: codes "A" and
            // "B" give the value "A,B", and no codes give an empty value.
            return GetAsync<List<ActeParamV3>>("GetActesByCodesAsync", new Dictionary<string, string> { { "codes", string.Join(",", codes) } }, $"{cabinet}", "codes");
        }

        public Task<List<ActeParamV3>> GetActesByCyvelixCodeAsync(int cabinet, string Jcode)
        {
            return GetAsync<List<ActeParamV3>>("GetActesByCyvelixCodeAsync", null, $"{cabinet}", "cyvelix", Jcode);
        }

        /// <summary>
        /// Takes the cabinet as ushort where the other methods take int; the interpolated segment
        /// formats both the same way.
        /// </summary>
        public Task<List<ActeParam2V3>> GetActesParam2ByCyvelixCodesAsync(ushort cabinet, params string[] codes)
        {
            return GetAsync<List<ActeParam2V3>>("GetActesParam2ByCyvelixCodesAsync", new Dictionary<string, string> { { "codes", string.Join(",", codes) } }, $"{cabinet}", "param2");
        }

        /// <summary>
        /// GET on the service route plus the given segments, with the query arguments if any.
        /// </summary>
        private async Task<T> GetAsync<T>(string methode, Dictionary<string, string> args, params string[] segments) where T : class
        {
            try
            {
                // The method name is used only in the two log lines and has no effect on the
                // request.
                Logger.Info($"ActeParamService.{methode} - Lecture des actes");
                var segmentsUri = new List<string> { API_SERVICE_BASE };
                segmentsUri.AddRange(segments);
                string uri = $"{Configuration.Uri.Combine(segmentsUri.ToArray())}";
                string token = await base.TokenService.GetWebApiFullAccessTokenAsync();
                // With no query arguments the string overload of GET is called; with arguments,
                // the dictionary overload receives them.
                var json = args == null
                    ? await RestClient.GET(uri, "", timeoutSeconds: 10, token: token, tokenScheme: "Bearer")
                    : await RestClient.GET(uri, args, timeoutSeconds: 10, token: token, tokenScheme: "Bearer");
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception e)
            {
                Logger.Error($"ActeParamService.{methode} - Echec de la lecture des actes ", e);
                return null;
            }
        }
    }
}

using CalbeVo.Diagnostic;
using CalbeVo.Extensions;
using CalbeVo.Net;
using Newtonsoft.Json;
using PeltaTro.EntitiesV3;
using System;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services.Cyvelix
{
    /// <summary>
    /// Reads the dental practice and its licence key from the Cyvelix web API (the licence under
    /// api/Cyvelix/Cabinet, as the workstation manager reads it). Each call returns null when the
    /// server has none or cannot be reached.
    /// </summary>
    public class CabinetService : BaseServiceRoot, ICabinetService
    {
        private readonly string API_SERVICE_BASE = "api/Cyvelix/Cabinet";

        public CabinetService(IProxyConfiguration configuration, IRestClient restClient, ILogManager logger)
            : base(configuration, restClient, logger)
        {
        }

        public Task<CabinetDentaireV3> GetCabinetAsync()
        {
            return GetAsync<CabinetDentaireV3>(Configuration.Uri.Combine(API_SERVICE_BASE, "Details").ToString());
        }

        public Task<string> GetLicenceAsync()
        {
            return GetAsync<string>(Configuration.Uri.Combine(API_SERVICE_BASE).ToString());
        }

        private async Task<T> GetAsync<T>(string uri) where T : class
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(await this.RestClient.GET(uri, arguments: "", timeoutSeconds: 10, tokenScheme: "Bearer"));
            }
            catch (Exception err)
            {
                this.Logger?.Error($"CabinetService - Echec de la lecture de {uri}.", err, false);
                return null;
            }
        }
    }
}

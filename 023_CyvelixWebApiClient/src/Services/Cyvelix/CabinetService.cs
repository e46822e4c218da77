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
    /// Client of the practice endpoint of the web API (the licence and the practice details), built
    /// by CybeNo's dialogs and service on the OBLADOR server. Any failure is logged and answers null.
    /// </summary>
    public class CabinetService : BaseServiceRoot, ICabinetService
    {
        private readonly string API_SERVICE_BASE = "api/Cyvelix/Cabinet";

        public CabinetService(IProxyConfiguration configuration, IRestClient restClient, ILogManager logger)
            : base(configuration, restClient, logger)
        {
        }

        public async Task<string> GetLicenceAsync()
        {
            try
            {
                return JsonConvert.DeserializeObject<string>(
                    await this.RestClient.GET($"{this.Configuration.Uri.Combine(this.API_SERVICE_BASE)}/", string.Empty, 10));
            }
            catch (Exception e)
            {
                this.Logger?.Error("Echec de la lecture de la licence du cabinet", e, false);
                return null;
            }
        }

        public async Task<CabinetDentaireV3> GetCabinetAsync()
        {
            try
            {
                return JsonConvert.DeserializeObject<CabinetDentaireV3>(
                    await this.RestClient.GET($"{this.Configuration.Uri.Combine(this.API_SERVICE_BASE, "details")}", string.Empty, 10));
            }
            catch (Exception e)
            {
                this.Logger?.Error("Echec de la lecture du cabinet", e, false);
                return null;
            }
        }
    }
}

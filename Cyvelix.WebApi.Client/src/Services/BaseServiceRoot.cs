using CalbeVo.Diagnostic;
using CalbeVo.Extensions;
using CalbeVo.Net;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    /// <summary>
    /// Classe racine des services d'accès au logiciel CyvelixWebApi
    /// </summary>
    public class BaseServiceRoot
    {
        /// <summary>
        /// Point d'accès du service
        /// </summary>
        private readonly string API_SERVICE_BASE = "api/version";

        /// <summary>
        /// Service de gestion des tokens
        /// </summary>
        internal ITokenService TokenService { get; }

        /// <summary>
        /// Client Restful
        /// </summary>
        protected IRestClient RestClient { get; }

        /// <summary>
        /// Configuration du proxy API
        /// </summary>
        protected IProxyConfiguration Configuration { get; private set; }

        /// <summary>
        /// Gestionnaire des logs
        /// </summary>
        protected ILogManager Logger { get; }

        /// <summary>
        /// Url de l'API du serveur OblaDor
        /// </summary>
        protected readonly Uri APIUri;

        /// <summary>
        /// Instancie une nouvelle instance de la classe <see cref="BaseServiceRoot"/>
        /// </summary>
        public BaseServiceRoot(IProxyConfiguration configuration, IRestClient restClient, ILogManager logger)
        {
            this.Configuration = configuration;
            // APIUri is the server root plus "api"; derived services build their routes from it or
            // from Configuration.Uri directly.
            this.APIUri = this.Configuration.Uri.Combine("api");
            this.RestClient = restClient;
            this.Logger = logger;
            // Every service gets its own TokenService built from the same configuration and REST
            // client.
            this.TokenService = new TokenService(configuration, restClient, logger);
            // The null-conditional only guards the log; a null Uri has already been used by
            // Combine above.
            this.Logger.Info("Construction d'un service d'accès au OblaDor avec Uri : " + configuration.Uri?.ToString());

        }

        /// <summary>
        /// Récupére la version de l'API
        /// </summary>
        /// <returns>Version de l'API, ou null en cas d'échec</returns>
        public async Task<string> GetVersionAsync()
        {
            try
            {
                // The version is read with a plain HttpClient, bypassing IRestClient, so no token
                // or timeout of that client applies.
                using (System.Net.Http.HttpClient client = new System.Net.Http.HttpClient())
                {
                    Logger.Info($"Lecture de la version : {this.Configuration.Uri.Combine(this.API_SERVICE_BASE)}");
                    System.Net.Http.HttpResponseMessage response = await client.GetAsync(String.Format($"{this.Configuration.Uri.Combine(this.API_SERVICE_BASE)}"));
                    // Any non-success status throws and, like a network failure, is turned into a
                    // null result instead of an exception.
                    response.EnsureSuccessStatusCode();
                    return await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception exc)
            {
                this.Logger.Error("Echec de la lecture de la version", exc);
                return null;
            }
        }
    }
}

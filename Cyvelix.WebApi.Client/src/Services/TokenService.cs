/*
 * Keeps the web API's full-access token in the instance. It asks the token route for a new one
 * only when none is held or the held one has passed its early expiry time.
 */
using System;
using System.Threading.Tasks;
using CalbeVo.Diagnostic;
using CalbeVo.Extensions;
using CalbeVo.Net;
using Newtonsoft.Json;
using PeltaTro.Web;

namespace Cyvelix.WebApi.Client.Services
{
    /// <summary>
    /// Asks the web API's token route for the full-access token and keeps it until shortly before
    /// it expires.
    /// </summary>
    internal class TokenService : ITokenService
    {
        private readonly string API_SERVICE_BASE = "api/token";

        private IProxyConfiguration Configuration { get; }
        private IRestClient RestClient { get; }
        private ILogManager Logger { get; }

        private WebApiToken _token;
        private DateTime _expiresAt_utc;

        public TokenService(IProxyConfiguration configuration, IRestClient restClient, ILogManager logger)
        {
            Configuration = configuration;
            RestClient = restClient;
            Logger = logger;
        }

        public async Task<string> GetWebApiFullAccessTokenAsync()
        {
            if (_token == null || DateTime.UtcNow >= _expiresAt_utc)
            {
                Logger?.Info("Demande d'un jeton d'accès à la WebApi");
                var json = await RestClient.POST($"{Configuration.Uri.Combine(API_SERVICE_BASE)}", string.Empty, 10, null, "Bearer");
                _token = JsonConvert.DeserializeObject<WebApiToken>(json);
                // The token counts as expired 30 seconds before ExpiresIn runs out, so it is
                // renewed before the server refuses it. With ExpiresIn 3600 it is reused for 3570
                // seconds; 30 or less expires at once, so the next call asks again.
                _expiresAt_utc = DateTime.UtcNow.AddSeconds(Math.Max(0, _token.ExpiresIn - 30));
            }
            return _token.AccessToken;
        }
    }
}

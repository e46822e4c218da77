using System;
using Newtonsoft.Json;

namespace PeltaTro.Web
{
    /// <summary>
    /// Access token handed out by the web API's token route, with its lifetime in seconds.
    /// </summary>
    public class WebApiToken
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }
    }
}

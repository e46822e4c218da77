/*
 * JSON shape of an authenticator: a practitioner plus an authentication date kept as a raw string.
 */
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class DMPAuthenticator
    {
        [JsonProperty("Hp")]
        public DMPHealthPracticioner Hp { get; set; }

        [JsonProperty("s_authenticationDate")]
        public string AuthenticationDate { get; set; }
    }
}

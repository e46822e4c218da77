/*
 * Requests a change of DMP confidentiality level; the only payload is an integer flag for the
 * secret connection.
 */
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class DMPSetConfidentialityLevelCmdIC : SessionBaseCommandIC
    {
        public DMPSetConfidentialityLevelCmdIC() => Command = "hl_setConfidentialityLevel";

        [JsonProperty("i_enableSecretConnection")]
        public int EnableSecretConnection { get; set; }
    }
}

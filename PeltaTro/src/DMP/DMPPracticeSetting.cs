/*
 * Carries one practice setting value under the JSON key "#0".
 */
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class DMPPracticeSetting
    {
        [JsonProperty("#0")]
        public string FirstSetting { get; set; }
    }
}

/*
 * Carries one category value under the JSON key "#0".
 */
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class DMPDocumentCategorie
    {
        [JsonProperty("#0")]
        public string FirstCategorie { get; set; }
    }
}

/*
 * Carries one format value under the JSON key "#0".
 */
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class DMPDocumentFormat
    {
        [JsonProperty("#0")]
        public string FirstFormat { get; set; }
    }
}

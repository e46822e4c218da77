/*
 * A practitioner record with its redaction date added as an unparsed string.
 */
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class DMPDataEnterer: DMPBaseHealthPracticioner
    {
        [JsonProperty("s_redactionDate")]
        public string RedactionDate { get; set; }
    }
}

/*
 * One event code of a document: a numeric classification and handle, plus a code and a description
 * string, each mapped from its JSON key.
 */
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class DMPEventCode
    {
        [JsonProperty("i_eventCodeClassification")]
        public int EventCodeClassification { get; set; }

        [JsonProperty("i_handle")]
        public int Handle { get; set; }

        [JsonProperty("s_eventCodeCode")]
        public string EventCodeCode { get; set; }

        [JsonProperty("s_eventCodeDescription")]
        public string EventCodeDescription { get; set; }
    }
}

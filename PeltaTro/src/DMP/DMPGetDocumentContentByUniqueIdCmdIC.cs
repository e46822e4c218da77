/*
 * Request for hl_getDocumentContentByUniqueId. It names the document by its unique id and uuid,
 * and integer flags choose which parts the response should fill.
 */
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class DMPGetDocumentContentByUniqueIdCmdIC : DMPInsBaseCommand
    {
        public DMPGetDocumentContentByUniqueIdCmdIC()
        {
            Command = "hl_getDocumentContentByUniqueId";
        }

        [JsonProperty("s_documentUniqueId")]
        public string DocumentUniqueId { get; set; }

        [JsonProperty("s_documentUuid")]
        public string DocumentUuId { get; set; }

        /// <summary>
        /// These flags are ints rather than bools, so they serialize as numbers and default to 0
        /// when the caller does not set them.
        /// </summary>
        [JsonProperty("i_getCdaHeaders")]
        public int GetCdaHeaders { get; set; }

        [JsonProperty("i_getCdaContent")]
        public int GetCdaContent { get; set; }

        [JsonProperty ("i_getPerformer")]
        public int GetPerformer { get; set; }

        [JsonProperty("i_getInformants")]
        public int GetInformants { get; set; }

        [JsonProperty("i_getAuthors")]
        public int GetAuthors { get; set;}
    }
}

/*
 * Request for hl_getDocumentContent. It points to the document by a handle value, and integer
 * flags choose the parts to return. It has three more flags than the by-unique-id request: data
 * enterer, participants and authenticators.
 */
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class DMPGetDocumentContentCmdIC : SessionBaseCommandIC
    {
        public DMPGetDocumentContentCmdIC()
        {
            Command = "hl_getDocumentContent";
        }

        /// <summary>
        /// Whatever string is set here goes out under the key i_documentHandle, not under a
        /// unique-id key.
        /// </summary>
        [JsonProperty("i_documentHandle")]
        public string DocumentUniqueId { get; set; }

        /// <summary>
        /// Int flags rather than bools, so each is sent as a number and is 0 unless the caller sets
        /// it.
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

        [JsonProperty("i_getDataEnterer")]
        public int GetDataEnterer { get; set; }

        [JsonProperty("i_getParticipants")]
        public int GetParticipants { get; set; }

        [JsonProperty("i_getAuthenticators")]
        public int GetAuthenticators { get; set; }
    }
}

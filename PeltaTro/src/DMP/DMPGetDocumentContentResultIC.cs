using System.Collections.Generic;
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    /// <summary>
    /// Result of hl_getDocumentContent; the content is delivered as a file path rather than inline
    /// base64.
    /// </summary>
    public class DMPGetDocumentContentResultIC : StatusResultIC
    {
        /// <summary>
        /// This value must match the value of the "DocumentFormat" attribute of the "hl_findDocuments" command
        /// </summary>
        [JsonProperty("i_documentFormat")]
        public DMPDocumentTechnicalFormat DocumentFormat { get; set; }

        /// <summary>
        /// This value must match the value of the "DocumentFormatCode" attribute of the "hl_findDocuments" command
        /// </summary>
        [JsonProperty("s_documentFormatCode")]
        public string DocumentFormatCode { get; set; }

        /// <summary>
        /// File path of the file downloaded according to its format ( DMPDocumentTechnicalFormat )
        /// </summary>
        [JsonProperty("s_filePath")]
        public string FilePath { get; set; }

        /// <summary>
        /// Base64 CDA parts, present only when requested.
        /// </summary>
        [JsonProperty("s_cdaHeadersInBase64")]
        public string CdaHeaders { get; set; }

        [JsonProperty("s_cdaContentInBase64")]
        public string CdaContent { get; set; }

        /// <summary>
        /// Performer, present only if GetPerformer was set.
        /// </summary>
        [JsonProperty("Performer")]
        public DMPPerformer Performer { get; set; }

        /// <summary>
        /// Mention of intervening of another person than the author, or the consent of the patient
        /// </summary>
        [JsonProperty("Informants")]
        public List<DMPInformant> Informants { get; set; }

        /// <summary>
        /// List of author of the document
        /// </summary>
        [JsonProperty("Authors")]
        public List<DMPHealthPracticioner> Authors { get; set; }

        /// <summary>
        /// Property names begin with Get but map to the DataEnterer, Participants and
        /// Authenticators keys.
        /// </summary>
        [JsonProperty ("DataEnterer")]
        public DMPDataEnterer GetDataEnterer { get; set; }

        /// <summary>
        /// Null unless participants were requested.
        /// </summary>
        [JsonProperty("Participants")]
        public List<DMPParticipants> GetParticipants { get; set; }

        [JsonProperty("Authenticators")]
        public List<DMPAuthenticator> GetAuthenticators { get; set; }
    }
}

/*
 * Response of a fetch by unique id. The file, the CDA headers and the CDA content arrive as Base64
 * strings and are not decoded here. They sit beside the format fields, the performer, the
 * informants and the authors.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class DMPGetDocumentContentByUniqueIdResultIC : StatusResultIC
    {
        /// <summary>
        /// Raw Base64 text; callers must decode it, for example with Convert.FromBase64String,
        /// before using the bytes.
        /// </summary>
        [JsonProperty("s_fileContentInBase64")]
        public string FileContent { get; set; }

        /// <summary>
        /// This value must match the value of the "DocumentFormat" attribute of the "hl_findDocuments" command
        /// </summary>
        [JsonProperty("i_documentFormat")]
        public DMPDocumentTechnicalFormat DocumentFormat { get; set; }

        [JsonProperty("s_documentFormatCode")]
        public string DocumentFormatCode { get; set; }

        [JsonProperty("s_documentFormatDescription")]
        public string DocumentFormatDescription { get; set; }

        [JsonProperty("s_cdaHeadersInBase64")]
        public string CdaHeaders { get; set; }

        [JsonProperty("s_cdaContentInBase64")]
        public string CdaContent { get; set; }

        [JsonProperty("Performer")]
        public DMPPerformer Performer { get; set; }

        [JsonProperty("Informants")]
        public List<DMPInformant> Informants { get; set; }

        /// <summary>
        /// These authors use DMPHealthPracticioner, which carries a structured Institution, unlike
        /// the DMPAuthor list on DMPDocument.
        /// </summary>
        [JsonProperty("Authors")]
        public List<DMPHealthPracticioner> Authors { get; set; }

    }
}

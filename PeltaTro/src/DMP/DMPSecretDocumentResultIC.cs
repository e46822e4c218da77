/*
 * Reply to the PDF request: the status, plus a PDF URL field and a field holding the PDF content
 * as a Base64 string.
 */
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class DMPSecretDocumentResultIC : StatusResultIC
    {
        #region Propriétés

        [JsonProperty("s_pdfFileUrl")]
        public string PdfFileURL
        {
            get; set;
        }

        [JsonProperty("s_pdfFileContentInBase64")]
        public string PdfFileContent
        {
            get; set;
        }

        #endregion

    }
}

/*
 * Response of a document search: the inherited status plus the document list, which stays null
 * when the key is absent.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class DMPFindDocumentsResultIC : StatusResultIC
    {
        [JsonProperty("documents")]
        public List<DMPDocument> Documents { get; set; }  
    }
}

using System.Collections.Generic;
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    /// <summary>
    /// Contract for a healthcare institution as exchanged with the connector; each property name is
    /// fixed by its JsonProperty key, so renaming a C# property does not change the wire format.
    /// </summary>
    public  class DMPInstitution
    {
        /// <summary>
        /// OID of the Healthcare Institution
        /// </summary>
        [JsonProperty("s_id")]
        public string Id { get; set; }

        /// <summary>
        /// Name of the Healthcare Institution
        /// </summary>
        [JsonProperty("s_name")]
        public string name { get; set; }

        /// <summary>
        /// Code Identifying the Classification of the Healthcare Institution
        /// </summary>
        [JsonProperty("s_classCode")]
        public string ClassificationCode { get; set; }

        /// <summary>
        /// List of the address of the Healthcare Institution
        /// </summary>
        [JsonProperty("Addresses")]
        public List<DMPAddress> Addresses { get; set; }

        /// <summary>
        /// List of the telecommunications of the Healthcare Institution
        /// </summary>
        [JsonProperty("Telecoms")]
        public List<DMPTelecom> Telecoms { get; set; }
    }
}

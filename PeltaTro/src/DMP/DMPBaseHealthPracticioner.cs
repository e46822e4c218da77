using System.Collections.Generic;
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    /// <summary>
    /// Base for practitioners; inherits DMPPerson, so JSON also carries the person fields, and the
    /// keys i_hpAuthenticationMode and i_hpInternalIdType are declared both here and in DMPPerson.
    /// </summary>
    public class DMPBaseHealthPracticioner : DMPPerson
    {
        /// <summary>
        /// Name of the author's identification mode.
        /// </summary>
        [JsonProperty("i_hpAuthenticationMode")]
        public DMPAuthenticationMode AuthenticationMode { get; set; }

        /// <summary>
        /// Name of the type of Internal entity identifier
        /// </summary>
        [JsonProperty("i_hpInternalIdType")]
        public DMPInternalIdType InternamIdType { get; set; }
        
        /// <summary>
        /// Lists stay null when the key is absent from the JSON; callers must check before
        /// iterating.
        /// </summary>
        [JsonProperty("Addresses")]
        public List<DMPAddress> Addresses {get; set;}

        [JsonProperty("Telecoms")]
        public List<DMPTelecom> Telecoms { get; set; }
    }
}

using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    /// <summary>
    /// Declares i_hpAuthenticationMode and i_hpInternalIdType as strings, while subclasses
    /// redeclare the same keys as enums.
    /// </summary>
    public class DMPPerson : DMPBasePerson
    {
        /// <summary>
        /// Key i_hpAuthenticationMode is also declared as an enum in DMPBaseHealthPracticioner.
        /// </summary>
        [JsonProperty("i_hpAuthenticationMode")]
        public string HpAuthenticationMode { get; set; }

        /// <summary>
        /// Same key is also declared as an enum in DMPBaseHealthPracticioner.
        /// </summary>
        [JsonProperty("i_hpInternalIdType")]
        public string HpInternalIdType { get; set; }

        /// <summary>
        /// Name of the health care institution of the health practionner
        /// </summary>
        [JsonProperty("s_hpInstitution")]
        public string HpInstitution { get; set; }

        /// <summary>
        /// Description of the profession of the health prationer
        /// </summary>
        [JsonProperty("s_hpProfessionDescription")]
        public string HpProfessionDescription { get; set; }

        /// <summary>
        /// Description of the specialty of the health prationer
        /// </summary>
        [JsonProperty("s_hpSpecialityDescription")]
        public string HpSpecialityDescription { get; set; }
    }
}

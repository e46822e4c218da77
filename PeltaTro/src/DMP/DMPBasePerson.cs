using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    /// <summary>
    /// Root of the person hierarchy; every key uses the s_hp prefix, so authors, performers and
    /// participants all share the same field names.
    /// </summary>
    public class DMPBasePerson
    {
        /// <summary>
        /// Last name of the Health Practicioner
        /// </summary>
        [JsonProperty("s_hpName")]
        public string LastName { get; set; }

        /// <summary>
        /// First name of the Health Practicioner
        /// </summary>
        [JsonProperty("s_hpGiven")]
        public string FirstName { get; set; }

        /// <summary>
        ///  Code identifying the Health Practicioner
        /// </summary>
        [JsonProperty("s_hpProfession")]
        public string ProfessionCode { get; set; }

        /// <summary>
        /// Oid of the profession of the health prationer
        /// </summary>
        [JsonProperty("s_hpProfessionOid")]
        public string ProfessionOId { get; set; }

        /// <summary>
        ///  Code identifying the speciality of the Health Practicioner
        /// </summary>
        [JsonProperty("s_hpSpeciality")]
        public string SpecialityCode { get; set; }

        /// <summary>
        /// Key s_hpInternalId; its meaning depends on the internal id type carried by subclasses.
        /// </summary>
        [JsonProperty("s_hpInternalId")]
        public string InternalId { get; set; }
    }
}

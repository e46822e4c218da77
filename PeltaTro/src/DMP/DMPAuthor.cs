using Newtonsoft.Json;


namespace PeltaTro.DMP
{
    /// <summary>
    /// Author as listed by hl_findDocuments; the institution is a plain name string here, not a
    /// DMPInstitution object.
    /// </summary>
    public class DMPAuthor : DMPBasePerson
    {
        /// <summary>
        /// Description of the profession of the health prationer
        /// </summary>
        [JsonProperty("s_hpProfessionDescription")]
        public string ProfessionDescription { get; set; }

        /// <summary>
        /// Description of the specialty of the health prationer
        /// </summary>
        [JsonProperty("s_hpSpecialityDescription")]
        public string SpecialityDescription { get; set; }

        /// <summary>
        /// Name of the health care institution of the health practionner
        /// </summary>
        [JsonProperty("s_hpInstitution")]
        public string Institution { get; set; }
    }
}

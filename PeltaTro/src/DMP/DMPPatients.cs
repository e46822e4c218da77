/*
 * One patient entry of the FindPatientResultIC list, carrying identity, civil status, sex, birth
 * data, location and a matching percentage.
 */
using PeltaTro.DMP;
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class DMPPatients
    {
        [JsonProperty ("Ins")]
        public InsInfo INS { get; set; }

        [JsonProperty ("CivilStatus")]
        public Civil CivilStatus { get; set; }

        /// <summary>
        /// An integer percentage of how closely this entry matched the search; it is 0 when the key
        /// is absent.
        /// </summary>
        [JsonProperty("i_matchingPercentage")]
        public int MatchingPoucrentage { get; set; }

        [JsonProperty("i_sex")]
        public DMPSex Sex { get; set; }

        [JsonProperty("s_birthday")]
        public string BirthDay { get; set; }

        /// <summary>
        /// Receives the value of s_birthname.
        /// </summary>
        [JsonProperty ("s_birthname")]
        public string PatientFirstName { get; set; }

        [JsonProperty ("s_city")]
        public string City { get; set; }

        [JsonProperty ("s_insC")]
        public string Insc { get; set; }

        [JsonProperty ("s_postalCode")]
        public string PostalCode { get; set; }
    }
}

/*
 * Request for hl_findPatients. The constructor fixes the command name, and the name, birth date,
 * city, postal code and sex become search criteria.
 */
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class FindPatientCmdIC : SessionBaseCommandIC
    {
        public FindPatientCmdIC()
        {
            Command = "hl_findPatients";
        }

        [JsonProperty ("s_name")]
        public string LastName { get; set; }

        [JsonProperty ("s_givenName")]
        public string FirstName { get; set; }

        /// <summary>
        /// Sent exactly as given; no date formatting is applied here.
        /// </summary>
        [JsonProperty ("s_birthday")]
        public string BirthDayInYYYYMMDD { get; set; }

        [JsonProperty ("s_city")]
        public string City { get; set; }

        [JsonProperty ("s_postalCode")]
        public string PostalCode { get; set; }

        /// <summary>
        /// Sex goes out as a plain int, not as the DMPSex enum used in results.
        /// </summary>
        [JsonProperty ("i_sex")]
        public int Gender { get; set; }

        /// <summary>
        /// Integer switches for approximate matching of name and city; each is 0 when left unset.
        /// </summary>
        [JsonProperty ("i_approxName")]
        public int IsApproximativeName { get; set; }

        [JsonProperty ("i_approxCity")]
        public int IsApproximativeCity { get; set; }
    }
}

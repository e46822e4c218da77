/*
 * PIN-based card reading: the command sends the PIN, and the reply returns the remaining PIN
 * attempts, the owner's names, card and profession identifiers, the specialty and a list of
 * practice locations.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class ReadCpsCardCmdIC : SessionBaseCommandIC
    {
        public ReadCpsCardCmdIC()
        {
            Command = "hl_readCpxCard";
        }

        [JsonProperty("s_pinCode")]
        public string PIN { get; set; }
    }

    public class PracticeLocationInfo
    {
        [JsonProperty("s_practiceLocationActivity")]
        public string PracticeLocationActivity { get; set; }
        [JsonProperty("s_practiceLocationHealthcareSettings")]
        public string PracticeLocationHealthcareSettings { get; set; }
        [JsonProperty("s_practiceLocationName")]
        public string PracticeLocationName { get; set; }
    }

    public class ReadCpsCardResultIC : StatusResultIC
    {
        /// <summary>
        /// Count of PIN entries still allowed, as reported in the reply.
        /// </summary>
        [JsonProperty("i_remainingPinCodeInputs")]
        public int RemainingPinTries { get; set; }
        [JsonProperty("s_given")]
        public string CardOwnerFirstName { get; set; }
        [JsonProperty("s_name")]
        public string CardOwnerName { get; set; }
        [JsonProperty("s_internalId")]
        public string CardId { get; set; }
        [JsonProperty("s_profession")]
        public string ProfessionCode { get; set; }
        [JsonProperty("s_professionOid")]
        public string ProfessionId { get; set; }
        [JsonProperty("s_speciality")]
        public string Speciality { get; set; }
        /// <summary>
        /// Has no JsonProperty, so the list binds under the name PracticeLocations; each entry
        /// holds activity, healthcare setting and name as strings.
        /// </summary>
        public List<PracticeLocationInfo> PracticeLocations { get; set; }
    }
}

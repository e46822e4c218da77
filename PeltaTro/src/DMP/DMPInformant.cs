/*
 * JSON shape of an informant: numeric type and relation codes, last and first names, and lists of
 * addresses and telecoms.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class DMPInformant
    {
        /// <summary>
        /// Type and RelationType are raw ints rather than enums, so no meaning is attached to or
        /// checked on these values here.
        /// </summary>
        [JsonProperty("i_type")]
        public int Type { get; set; }

        [JsonProperty("i_relationType")]
        public int RelationType { get; set; }

        [JsonProperty("s_name")]
        public string LastName { get; set; }

        [JsonProperty("s_given")]
        public string FirstName { get; set; }

        [JsonProperty("Addresses")]
        public List<DMPAddress> Addresses { get; set; }

        [JsonProperty("Telecoms")]
        public List<DMPTelecom> Telecoms { get; set; }
    }
}

/*
 * One participant of a document: a DMPPerson plus class, role, type, and participation start and
 * end, all kept as raw strings.
 */
using Newtonsoft.Json;
using System;

namespace PeltaTro.DMP
{
    public class DMPParticipants
    {
        [JsonProperty ("Person")]
        public DMPPerson Person { get; set; }

        [JsonProperty ("s_class")]
        public string Class { get; set; }

        /// <summary>
        /// Newtonsoft.Json writes properties in declaration order by default, so the end date comes
        /// before the start.
        /// </summary>
        [JsonProperty("s_participationDateEnd")]
        public string ParticipationDateEnd { get; set; }

        [JsonProperty("s_participationDateStart")]
        public string ParticipationDateStart { get; set; }

        [JsonProperty("s_role")]
        public string Role { get; set; }

        [JsonProperty("s_type")]
        public string Type { get; set; }
    }
}

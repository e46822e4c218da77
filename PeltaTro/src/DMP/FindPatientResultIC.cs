/*
 * Response of a patient search: the inherited status plus the list of matched DMPPatients.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace PeltaTro.DMP
{
    public class FindPatientResultIC : StatusResultIC
    {
        [JsonProperty ("Patients")]
        public List<DMPPatients> Patients { get; set; }
    }
}

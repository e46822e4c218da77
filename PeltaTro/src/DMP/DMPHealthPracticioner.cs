/*
 * A practitioner extended with a structured institution object under the key Institution.
 */
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class DMPHealthPracticioner : DMPBaseHealthPracticioner
    {
        [JsonProperty("Institution")]
        public DMPInstitution Institution { get; set; }
    }
}

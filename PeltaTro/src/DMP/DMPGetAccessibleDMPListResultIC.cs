/*
 * Response carrying the accessible records under the key AccessibleDmps; the list stays null when
 * that key is missing.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace PeltaTro.DMP
{
    public class DMPGetAccessibleDMPListResultIC : StatusResultIC
    {
        [JsonProperty("AccessibleDmps")]
        public List<DMPAccesiblePatient> AccessibleDmps { get; set; }
    }
}

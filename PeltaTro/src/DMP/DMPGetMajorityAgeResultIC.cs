/*
 * Response holding the majority age as an int, which is 0 if the key is missing.
 */
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class DMPGetMajorityAgeResultIC : StatusResultIC
    {
        [JsonProperty ("i_majorityAge")]
        public int MajorityAge { get; set; }
    }
}

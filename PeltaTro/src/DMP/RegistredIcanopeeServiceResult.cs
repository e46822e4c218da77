/*
 * A status response with an i_registered int, which is 0 when the key is absent.
 */
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class RegistredIcanopeeServiceResult : StatusResultIC
    {
        [JsonProperty ("i_registered")]
        public int Registred { get; set; }
    }
}

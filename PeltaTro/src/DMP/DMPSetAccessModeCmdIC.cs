/*
 * Requests a change of DMP access mode, sending the chosen mode and a reason under the
 * hl_setDmpAccessMode command.
 */
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class DMPSetAccessModeCmdIC : SessionBaseCommandIC
    {
        public DMPSetAccessModeCmdIC() => Command = "hl_setDmpAccessMode";

        [JsonProperty("i_accessMode")]
        public DMPAccessMode AccessMode { get; set;}

        [JsonProperty("s_reason")]
        public string Reason { get; set; }

      
    }
}

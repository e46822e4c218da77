/*
 * Request for hl_getAccessibleDMPList. The constructor fixes the command name, and callers supply
 * the type and date strings, which are not checked here.
 */
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class DMPGetAccessibleDMPListCmdIC : SessionBaseCommandIC
    {
        public DMPGetAccessibleDMPListCmdIC()
        {
            Command = "hl_getAccessibleDMPList";
        }

        [JsonProperty("s_type")]
        public string Typo { get; set; }

        [JsonProperty("s_date")]
        public string Date { get; set; }
    }
}

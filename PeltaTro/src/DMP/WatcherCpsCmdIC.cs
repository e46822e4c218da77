/*
 * The command starts card monitoring with a checking interval sent as an integer; the result
 * reports card status as both a CPSCardStatus code and a text description.
 */
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class WatcherCpsCmdIC : SessionBaseCommandIC
    {
        public WatcherCpsCmdIC()
        {
            Command = "hl_startCpxCardMonitoring";
        }

        [JsonProperty("i_checkingInterval")]
        public int checkIntervalInSecond { get; set; }
    }

    public class WatcherCpsStateResultIC : StatusResultIC
    {
        [JsonProperty("i_cardStatus")]
        public CPSCardStatus CardStatusCode { get; set; }
        [JsonProperty("s_cardStatus")]
        public string CardStatusDescription { get; set; }
    }
}

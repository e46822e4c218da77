using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    /// <summary>
    /// Lance le watcher vitale sur un lecteur carte vitale
    /// </summary>
    public class WatcherVitaleCmdIC : SessionBaseCommandIC
    {
        public WatcherVitaleCmdIC() => Command = "hl_startVitaleCardMonitoring";

        /// <summary>
        /// Polling interval in seconds, sent as is; no range is enforced here.
        /// </summary>
        [JsonProperty("i_checkingInterval")]
        public int checkIntervalInSecond { get; set; }
    }

    public class WatcherVitaleStateResultIC : StatusResultIC
    {
        /// <summary>
        /// Etat de la carte vitale, cf <see cref="VitaleCardStatus"/>
        /// </summary>
        [JsonProperty("i_cardStatus")]
        public VitaleCardStatus CardStatusCode { get; set; }

        /// <summary>
        /// Description de l'etat de la carte vitale: Absente, Ok Sauron.
        /// </summary>
        [JsonProperty("s_cardStatus")]
        public string CardStatusDescription  { get; set; }
    }
}

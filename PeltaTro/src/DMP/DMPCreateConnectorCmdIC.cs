/*
 * Request and reply for creating a connector: the command carries the card PIN, server address,
 * transaction timeout, practice setting and location index, plus proxy and time-server settings,
 * and the reply returns a connector instance id.
 */
using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    public class DMPCreateConnectorCmdIC : SessionBaseCommandIC
    {
        /// <summary>
        /// Sets the command name, a default server URL and a timeout of 60; callers may overwrite
        /// these, and int fields left unset, such as ProxyPort, serialize as 0.
        /// </summary>
        public DMPCreateConnectorCmdIC()
        {
            Command = "hl_createDmpConnector";

            DMPServerURL = "https://ledmp.dmp.gouv.fr";
            TransactionTimeout = 60;
        }

        [JsonProperty("s_pinCode")]
        public string PIN { get; set; }

        [JsonProperty("s_dmpUrl")]
        public string DMPServerURL { get; set; }

        [JsonProperty("i_transactionsTimeout")]
        public int TransactionTimeout { get; set; }

        [JsonProperty("s_practiceSetting")]
        public string PracticeSetting { get; set; }

        [JsonProperty("i_cpsPracticeLocationIndice")]
        public int PracticeLocationIndex { get; set; }

        [JsonProperty("s_proxyIpOrUrl")]
        public string ProxyURL { get; set; }

        [JsonProperty("i_proxyPort")]
        public int ProxyPort { get; set; }

        [JsonProperty("s_proxyLogin")]
        public string ProxyLogin { get; set; }

        [JsonProperty("s_proxyPassword")]
        public string ProxyPsw { get; set; }

        [JsonProperty("s_ntpIpOrUrl")]
        public string TimeServerUrl { get; set; }

        [JsonProperty("i_ntpPort")]
        public int TimeServerPort { get; set; }
    }

    public class DMPCreateConnectorResultIC : StatusResultIC
    {
        [JsonProperty("s_instanceUniqueId")]
        public string InstanceId { get; set; }
    }
}

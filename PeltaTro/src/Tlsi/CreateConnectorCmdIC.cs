/*
 * Describes connector creation. The base holds the PIN, transaction timeout, practice setting, CPS
 * location index, proxy and time-server settings. The TLSi subclass fixes the command name, a
 * default service address and a timeout of 60.
 */
using PeltaTro.DMP;
using Newtonsoft.Json;

namespace PeltaTro.Tlsi
{
    public class CreateConnectorCmdIC : SessionBaseCommandIC
    {
        [JsonProperty("s_pinCode")]
        public string PIN { get; set; }

        /// <summary>
        /// Url is virtual and has no JSON key, so a subclass can override it to give it a key; in
        /// the base it serialises as "Url".
        /// </summary>
        public virtual string Url { get; set; }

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

    public class CreateTlsiConnectorCmdIC : CreateConnectorCmdIC
    {
        /// <summary>
        /// The defaults are set in the constructor, so a caller can still replace the address or
        /// timeout after construction.
        /// </summary>
        public CreateTlsiConnectorCmdIC()
        {
            Command = "hl_createTlsiConnector";
            Url = "https://services-ps.ameli.fr/";
            TransactionTimeout = 60;
        }

        /// <summary>
        /// This override gives Url its s_tlsiUrl key.
        /// </summary>
        [JsonProperty("s_tlsiUrl")]
        public override string Url { get; set; }
    }
}

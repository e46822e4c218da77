using PeltaTro.DMP;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace PeltaTro.INSi
{
    public class LPSInfo
    {
        /// <summary>
        /// The JSON names follow the proxy's type prefix: s_ for strings, i_ for integers.
        /// </summary>
        [JsonProperty("s_idam")]
        public string Idam { get; set; }

        [JsonProperty("s_numAM")]
        public string NumAM { get; set; }

        [JsonProperty("s_version")]
        public string Version { get; set; }

        [JsonProperty("s_instance")]
        public string Instance { get; set; }

        [JsonProperty("s_name")]
        public string Name { get; set; }   
    }


    /// <summary>
    /// Décrit des informations sur les LPS 
    /// avec le numéro de facturation
    /// </summary>
    public class LPSInfoWithBilling : LPSInfo
    {
        /// <summary>
        /// Numéro de Facturation
        /// </summary>
        [JsonProperty("s_billingNumber")]
        public string BillingNumber { get; set; }

    }




    /// <summary>
    /// Commande INSI utilisant des infos de LPS
    /// </summary>
    public class LPSInfBasedCommandIC : SessionBaseCommandIC
    {
        /// <summary>
        /// The LPS block is sent under "LpsInfos"; a null value here is serialized as JSON null.
        /// </summary>
        [JsonProperty("LpsInfos")]
        public LPSInfoWithBilling LPS { get; set; }
    }

}

using Newtonsoft.Json;

namespace PeltaTro.INSi
{
    /// <summary>
    /// Commande de récupération de l'INS à partir de la carte vitale
    /// </summary>
    public class GetInsFromVitaleCardCommandIC : LPSInfBasedCommandIC
    {
        /// <summary>
        /// Every INSi command sets its proxy command name in the constructor.
        /// </summary>
        public GetInsFromVitaleCardCommandIC() => Command = "hl_getInsFromVitaleCard";

        /// <summary>
        /// Selects which patient on the card to use, as the proxy indexes them.
        /// </summary>
        [JsonProperty("i_vitalePatientIndex")]
        public int VitalePatientIndex { get; set; }
    }
}

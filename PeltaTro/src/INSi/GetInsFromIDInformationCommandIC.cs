/*
 * Requests an INS lookup from identity traits: birth name, given name, sex, birth date and birth
 * place. The LPS block comes from LPSInfBasedCommandIC.
 */
using Newtonsoft.Json;
using PeltaTro.DMP;

namespace PeltaTro.INSi
{
    /// <summary>
    /// Commande de récupération de l'INS à partir des traits d'identité
    /// </summary>
    public class GetInsFromIDInformationCommandIC : LPSInfBasedCommandIC
    {
        /// <summary>
        /// The constructor fixes the command name sent to the proxy.
        /// </summary>
        public GetInsFromIDInformationCommandIC() => Command = "hl_getInsFromIdentityInformation";
        [JsonProperty("s_birthName")]
        public string BirthName { get; set; }

        [JsonProperty("s_given")]
        public string FirstName { get; set; }

        [JsonProperty("i_sex")]
        public DMPSex Sex { get; set; }

        [JsonProperty("s_birthDate")]
        public string BirthDate { get; set; }

        [JsonProperty("s_birthPlace")]
        public string BirthPlace { get; set; }


    }
}

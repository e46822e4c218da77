using Newtonsoft.Json;

namespace PeltaTro.DMP
{
    /// <summary>
    /// Commmande de récupération d'identité certifé d'un patient par la lecture de vitale.
    /// </summary>
    public class CertifiedIdentityCmdIC : SessionBaseCommandIC
    {
        /// <summary>
        /// Looks up a certified identity from the card values given below.
        /// </summary>
        public CertifiedIdentityCmdIC() => Command = "hl_getCertifiedIdentity";

        /// <summary>
        /// The NIR of the entitled person and the individual's NIR are sent as separate strings.
        /// </summary>
        [JsonProperty("s_nirOD")]
        public string NirOd { get; set; }

        [JsonProperty("s_birthDate")]
        public string BirthDate { get; set; }

        /// <summary>
        /// Birth rank distinguishes beneficiaries with the same birth date, such as twins.
        /// </summary>
        [JsonProperty("i_birthRank")]
        public int BirthRank { get; set; }

        [JsonProperty("s_nirIndividu")]
        public string NirIndividu { get; set; }
    }

    /// <summary>
    /// Résultat de la récupération de l'identité certifiée du patient.
    /// </summary>
    public class CertifiedIdentityResultIC : StatusResultIC
    {
        /// <summary>
        /// Under the "Ins" key; null when the proxy returns no certified INS.
        /// </summary>
        [JsonProperty("Ins")]
        public InsInfo INS { get; set; }

        [JsonProperty("s_birthday")]
        public string BirthDay { get; set; }

        [JsonProperty("s_patientGivenName")]
        public string PatientFirstName { get; set; }

        [JsonProperty("s_patientName")]
        public string Name { get; set; }

    }
}

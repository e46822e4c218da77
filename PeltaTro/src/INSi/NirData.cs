using Newtonsoft.Json;

namespace PeltaTro.INSi
    {
    /// <summary>
    /// Numero d'identité national
    /// </summary>
    public class NIR
        {
        /// <summary>
        /// Both parts default to empty strings, so an unset NIR serializes as "" and not null.
        /// </summary>
        [JsonProperty("s_nir")]
        public string Nir { get; set; } = "";

        /// <summary>
        /// Two-character key; the converters put here everything after the 13 digits.
        /// </summary>
        [JsonProperty("s_key")]
        public string Key { get; set; } = "";
        }


    public class NirData
        {
        [JsonProperty("Nir")]
        public NIR Nir { get; set; }
        }

    /// <summary>
    /// Données des NIR beneficiare
    /// </summary>
    public partial class NirBeneficiaryData : NirData
        {
        /// <summary>
        /// Left as an empty NIR when the card holds no certified number.
        /// </summary>
        [JsonProperty("CertifiedNir")]
        public NIR CertifiedNir { get; set; }

        [JsonProperty("s_certificationDate")]
        public string CertifDate { get; set; }

        }

    /// <summary>
    /// Information relattives à la cavture vitale du patient
    /// </summary>
    public partial class HealthCoverage
        {
        /// <summary>
        /// Code regime
        /// </summary>
        [JsonProperty("s_regime")]
        public string Regime { get; set; }

        /// <summary>
        /// Code caisse
        /// </summary>
        [JsonProperty("s_desk")]
        public string Desk { get; set; }

        /// <summary>
        /// Code centre
        /// </summary>
        [JsonProperty("s_center")]
        public string Center { get; set; }
        }
    }

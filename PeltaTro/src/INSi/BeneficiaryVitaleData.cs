/*
 * Adds the JSON fields of the right holder (birth name, NIR) and of the beneficiary (given name,
 * birthday, rank, quality, NIR data, health coverage) to partial classes.
 */
using PeltaTro.Extensions;
using Newtonsoft.Json;
using static PeltaTro.DMP.VitaleData;

namespace PeltaTro.INSi
    {
    public partial class RightHolderVitaleData
        {
        [JsonProperty("s_birthName")]
        public string BirthName { get; set; }

        [JsonProperty("NirData")]
        public NirData Nir { get; set; }
        }


 

    public partial class BeneficiaryVitaleData : DMP.VitaleData
    {
        /// <summary>
        /// The override lets the beneficiary bind the base FirstName to its own key.
        /// </summary>
        [JsonProperty("s_givenName")]
        public override string FirstName { get; set; }

        [JsonProperty("s_birthday")]
        public override string BirthDay { get; set; }

        [JsonProperty("i_rank")]
        public int Rank { get; set; }

        [JsonProperty("i_qualBenef")]
        public int Quality { get; set; }

        [JsonProperty("NirData")]
        public NirBeneficiaryData Nir { get; set; }

        [JsonProperty("HealthCoverage")]
        public HealthCoverage HealthCoverage { get; set; }
     
        }
    }

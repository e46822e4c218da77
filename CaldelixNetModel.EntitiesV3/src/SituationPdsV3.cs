/*
 * Pairs a base IdentPraticienV3 identity with two two-character codes. The identity starts null
 * until assigned.
 */
using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
{
    public class SituationPdsV3
    {
        [CaldelixConversion("IdentMT")]
        public IdentPraticienV3 MedecinTraitant { get; set; }

        [MaxLength(2)]
        [CaldelixConversion("SituationPdS")]
        public string SituationPdS { get; set; }

        [MaxLength(2)]
        [CaldelixConversion("Prevcommune")]
        public string PrevCommune { get; set; }
    }
}

/*
 * Holds a patient's pathway situation: an IdentPraticienV3 for the médecin traitant and two short
 * codes limited to two characters each by MaxLength.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;


namespace PeltaTro.EntitiesV3
{
    public class SituationPdsV3
    {
        [CaldelixConversion("IdentMT")]
        public IdentPraticienV3 MedecinTraitant { get; set; }
        [CaldelixConversion("SituationPdS")]
        [MaxLength(2)]
        public string SituationPdS { get; set; }
        [CaldelixConversion("Prevcommune")]
        [MaxLength(2)]
        public string PrevCommune { get; set; }
    }
}

/*
 * Holds one record of twenty-one values at DataInGroupSV positions 0 to 20, one per property with
 * no gaps. Every value is a string except NumeroSituation, which is a byte, and the two flags at
 * positions 19 and 20, which are bools and read false until assigned. Nothing here converts or
 * checks the values.
 */
namespace PeltaTro.GroupeB2
{
    public class G0002_SituationPS : GroupeBase
    {
        /// <summary>
        /// Being a byte, NumeroSituation can only hold 0 to 255. G1110_IdentFacture keeps its own
        /// NumeroSituation as a string instead.
        /// </summary>
        [DataInGroupSV(0)]
        public byte NumeroSituation { get; set; }

        [DataInGroupSV(1)]
        public string ModeExercice { get; set; }

        [DataInGroupSV(2)]
        public string StatutExercice { get; set; }

        [DataInGroupSV(3)]
        public string SecteurActivite { get; set; }

        [DataInGroupSV(4)]
        public string TypeIDStructure { get; set; }

        [DataInGroupSV(5)]
        public string NumeroIDStructure { get; set; }

        [DataInGroupSV(6)]
        public string CleIDStructure { get; set; }

        [DataInGroupSV(7)]
        public string RaisonSociale { get; set; }

        [DataInGroupSV(8)]
        public string NumeroFactPS { get; set; }

        [DataInGroupSV(9)]
        public string CleFactPS { get; set; }

        [DataInGroupSV(10)]
        public string NumeroIDRemplacant { get; set; }

        [DataInGroupSV(11)]
        public string CleIDRemplacant { get; set; }

        [DataInGroupSV(12)]
        public string CodeConvention { get; set; }

        [DataInGroupSV(13)]
        public string CodeSpecialite { get; set; }

        [DataInGroupSV(14)]
        public string CodeZoneTarifaire { get; set; }

        [DataInGroupSV(15)]
        public string CodeZoneIK { get; set; }

        [DataInGroupSV(16)]
        public string CodeAgrement1 { get; set; }

        [DataInGroupSV(17)]
        public string CodeAgrement2 { get; set; }

        [DataInGroupSV(18)]
        public string CodeAgrement3 { get; set; }

        [DataInGroupSV(19)]
        public bool EstSignataireFacture { get; set; }

        [DataInGroupSV(20)]
        public bool EstSignataireLot { get; set; }
    }
}

/*
 * Holds twelve values at DataInGroupSV positions 0 to 11. All are strings except CodeConventionel,
 * a single char that reads '\0' until set.
 */
namespace PeltaTro.GroupeB2
{
    public class G1120_IdentPS : GroupeBase
    {
        [DataInGroupSV(0)]
        public string NumeroFacturationPS { get; set; }

        [DataInGroupSV(1)]
        public string CleFacturationPS { get; set; }

        [DataInGroupSV(2)]
        public string NomPS { get; set; }

        [DataInGroupSV(3)]
        public string PrenomPS { get; set; }

        /// <summary>
        /// Unlike CodeConvention in G0002_SituationPS, which is a string, this is a char, so it
        /// cannot carry a value longer than one character.
        /// </summary>
        [DataInGroupSV(4)]
        public char CodeConventionel { get; set; }

        [DataInGroupSV(5)]
        public string CodeSpecialite { get; set; }

        [DataInGroupSV(6)]
        public string CodeZoneTarifaire { get; set; }

        [DataInGroupSV(7)]
        public string CodeZoneIK { get; set; }

        [DataInGroupSV(8)]
        public string CodeAgrement1 { get; set; }

        [DataInGroupSV(9)]
        public string CodeAgrement2 { get; set; }

        [DataInGroupSV(10)]
        public string CodeAgrement3 { get; set; }

        [DataInGroupSV(11)]
        public string ConditionExcercice { get; set; }

    }
}

/*
 * Holds nine strings at DataInGroupSV positions 0 to 8, laid out as three trios of CodeCaisse,
 * Code and Identifiant fields. The unsuffixed trio is at 0 to 2, the trio suffixed 1 at 3 to 5 and
 * the trio suffixed 2 at 6 to 8.
 */
namespace PeltaTro.GroupeB2
{
    public class G0103_AT : GroupeBase
    {
        [DataInGroupSV(0)]
        public string CodeCaisseRisqueAT { get; set; }

        [DataInGroupSV(1)]
        public string CodeAT { get; set; }

        [DataInGroupSV(2)]
        public string IdentifiantAT { get; set; }

        [DataInGroupSV(3)]
        public string CodeCaisseAT1 { get; set; }

        [DataInGroupSV(4)]
        public string CodeAT1 { get; set; }

        [DataInGroupSV(5)]
        public string IdentifiantAT1 { get; set; }

        [DataInGroupSV(6)]
        public string CodeCaisseAT2 { get; set; }

        [DataInGroupSV(7)]
        public string CodeAT2 { get; set; }

        [DataInGroupSV(8)]
        public string IdentifiantAT2 { get; set; }
    }
}

/*
 * Group 3700: two string flags, TopCMU then TopMedecinReferant, in field order.
 */
namespace PeltaTro.GroupeB2
{
    public class G3700_Tarification_AMC : GroupeBase
    {
        [DataInGroupSV(0)]
        public string TopCMU { get; set; }

        [DataInGroupSV(1)]
        public string TopMedecinReferant { get; set; }
    }
}

/*
 * Group 3530: a prestation number and the rule text written against it.
 */
namespace PeltaTro.GroupeB2
{
    public class G3530_Regle_Outrepassee : GroupeBase
    {
        [DataInGroupSV(0)]
        public int NumeroPrestation { get; set; }

        [DataInGroupSV(1)]
        public string RegleForcee { get; set; }
    }
}

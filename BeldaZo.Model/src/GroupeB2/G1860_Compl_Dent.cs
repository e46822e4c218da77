/*
 * Carries the treated tooth number for one act, at index 1.
 */
namespace PeltaTro.GroupeB2
{
    public class G1860_Compl_Dent : GroupeActeBase
    {
        [DataInGroupSV(1)]
        public string NumeroDentTraitee { get; set; }
    }
}

/*
 * Group 2020: inherited field 0 is the prestation number, then BaseRemboursement.
 */
using PeltaTro.GroupeB2;

namespace PeltaTro.GroupeB2.G2000
{
    public class G2020_BaseRembConventionAMO : GroupeActeBase
    {
        [DataInGroupSV(1)]
        public string BaseRemboursement { get; set; }
    }
}

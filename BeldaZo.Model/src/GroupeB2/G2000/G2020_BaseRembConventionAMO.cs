/*
 * Group with one string field at DataInGroupSV index 1, which GroupeCollection reads and writes.
 */
namespace PeltaTro.GroupeB2.G2000
{
    public class G2020_BaseRembConventionAMO: GroupeActeBase
    {
        [DataInGroupSV(1)]
        public string BaseRemboursement { get; set; }
    }
}

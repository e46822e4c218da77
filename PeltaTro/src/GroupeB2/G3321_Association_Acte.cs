/*
 * Group 3321 links a prestation number to an association number and type, in that field order.
 */
namespace PeltaTro.GroupeB2
{
    public class G3321_Association_Acte : GroupeBase
    {
        [DataInGroupSV(0)]
        public int NumeroPrestation { get; set; }

        [DataInGroupSV(1)]
        public int NumeroAssociation { get; set; }

        [DataInGroupSV(2)]
        public string TypeAssociation { get; set; }
    }
}

/*
 * Links a prestation number to an association number and an association type string, at positions
 * 0, 1 and 2.
 */
namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B3321
    /// </summary>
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

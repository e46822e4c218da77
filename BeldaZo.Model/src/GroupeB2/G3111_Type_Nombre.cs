/*
 * Carries a single integer count at position 0 of its group.
 */
namespace PeltaTro.GroupeB2
{
    public class G3111_Type_Nombre : GroupeBase
    {
        [DataInGroupSV(0)]
        public int Nombre { get; set; }
    }
}

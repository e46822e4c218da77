/*
 * Carries a single boolean flag at position 0 of its group.
 */
namespace PeltaTro.GroupeB2
{
    public class G3116_Type_Boolean : GroupeBase
    {
        [DataInGroupSV(0)]
        public bool TopTrue { get; set; }
    }
}

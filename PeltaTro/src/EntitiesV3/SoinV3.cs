/*
 * Groups the three parts of a care record: Soin1, Soin2 and Soin3.
 */
namespace PeltaTro.EntitiesV3
{
    public class SoinV3
    {
        public Soin1V3 Soin1 { get; set; }

        public Soin2V3 Soin2 { get; set; }

        public Soin3V3 Soin3 { get; set; }
    }
}

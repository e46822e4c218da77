/*
 * Holds three string values at DataInGroupSV positions 0, 1 and 2, in declaration order, with
 * nothing derived.
 */
namespace PeltaTro.GroupeB2
{
    public class G0060_EnteteConfiguration : GroupeBase
    {
        [DataInGroupSV(0)]
        public string NumeroVersionSSV { get; set; }

        [DataInGroupSV(1)]
        public string NumeroVersionGalss { get; set; }

        [DataInGroupSV(2)]
        public string NumeroVersionPSS { get; set; }
    }
}

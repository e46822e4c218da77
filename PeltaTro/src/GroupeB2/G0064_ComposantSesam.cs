/*
 * Holds three strings at DataInGroupSV positions 0 to 2, with no conversion or checks applied.
 */
namespace PeltaTro.GroupeB2
{
    public class G0064_ComposantSesam : GroupeBase
    {
        [DataInGroupSV(0)]
        public string IdenitifantComposant { get; set; }

        [DataInGroupSV(1)]
        public string Libelle { get; set; }

        [DataInGroupSV(2)]
        public string Version { get; set; }
    }
}

/*
 * Holds two strings at DataInGroupSV positions 0 and 1, with nothing derived.
 */
namespace PeltaTro.GroupeB2
{
    public class G0067_LecteurPCSC : GroupeBase
    {
        [DataInGroupSV(0)]
        public string NomLecteur { get; set; }

        [DataInGroupSV(1)]
        public string TypeCarte { get; set; }
    }
}

/*
 * Pairs an insurance nature code with an act code, at positions 0 and 1.
 */
namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B3230
    /// </summary>
    public class G3230_Compatibilite_Acte_NatureAssurance : GroupeBase
    {
        [DataInGroupSV(0)]
        public string NatureAssurance { get; set; }

        [DataInGroupSV(1)]
        public string CodeActe { get; set; }
    }

}

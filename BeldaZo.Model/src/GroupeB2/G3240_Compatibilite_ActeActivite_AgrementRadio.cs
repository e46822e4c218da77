/*
 * Holds CodeAgrementRadio, CodeActe and CodeActivite at positions 0, 1 and 2; the activity is an
 * int here, not a string as in G2100.
 */
namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B3240
    /// </summary>
    public class G3240_Compatibilite_ActeActivite_AgrementRadio : GroupeBase
    {
        [DataInGroupSV(0)]
        public string CodeAgrementRadio { get; set; }

        [DataInGroupSV(1)]
        public string CodeActe { get; set; }

        [DataInGroupSV(2)]
        public int CodeActivite { get; set; }
    }
}

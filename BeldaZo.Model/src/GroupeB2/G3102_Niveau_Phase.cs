/*
 * Identifies a CCAM act at phase level: act code, activity number and phase number at positions 0,
 * 1 and 2.
 */
namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B3102
    /// </summary>
    public class G3102_Niveau_Phase : GroupeBase
    {
        [DataInGroupSV(0)]
        public string CodeActe { get; set; }

        [DataInGroupSV(1)]
        public int CodeActivite { get; set; }

        [DataInGroupSV(2)]
        public int CodePhase { get; set; }
    }
}

/*
 * Describes one act keyed by an integer prestation number at position 0, followed by a nullable
 * date, the act code, and the activity and phase as integers.
 */
using System;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B3300
    /// </summary>
    public class G3300_Acte_CCAM_Control_Dent : GroupeBase
    {
        [DataInGroupSV(0)]
        public int NumeroPrestation { get; set; }

        [DataInGroupSV(1)]
        public DateTime? DatePrestation { get; set; }

        [DataInGroupSV(2)]
        public string CodeActe { get; set; }

        [DataInGroupSV(3)]
        public int CodeActivite { get; set; }

        [DataInGroupSV(4)]
        public int CodePhase { get; set; }
    }
}

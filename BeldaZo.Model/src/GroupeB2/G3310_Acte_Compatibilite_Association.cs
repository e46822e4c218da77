/*
 * Describes one act by prestation number, nullable date, act code, integer activity, and executant
 * identifier with its key, at positions 0 to 5; the two executant fields stay strings with no
 * numeric conversion.
 */
using System;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B3310
    /// </summary>
    public class G3310_Acte_Compatibilite_Association : GroupeBase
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
        public string NumeroIdExecutant { get; set; }

        [DataInGroupSV(5)]
        public string CleIdExecutant { get; set; }
    }
}

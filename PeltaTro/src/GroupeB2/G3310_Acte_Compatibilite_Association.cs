/*
 * Group 3310 fields, decoded in index order. DatePrestation travels as twelve yyyyMMddHHmm
 * characters; empty or unparseable text reads as null, and a null date is written as twelve zeros.
 */
using System;

namespace PeltaTro.GroupeB2
{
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

/*
 * Holds complementary EP data for one act at indexes 1 to 3, including an optional sending date.
 */
using System;

namespace PeltaTro.GroupeB2
{
    public class G1840_Compl_EP : GroupeActeBase
    {
        [DataInGroupSV(1)]
        public string CodeAccordEP { get; set; }

        [DataInGroupSV(2)]
        public DateTime? DateEnvoiDEP { get; set; }

        [DataInGroupSV(3)]
        public string NumeroOrdreEP { get; set; }
    }
}

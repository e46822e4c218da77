using System;
using System.Collections.Generic;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B3103: the practitioner and patient pricing contexts sent with a price query (SRTManager).
    /// </summary>
    public class G3103_Contexte_Tarifaire : GroupeBase
    {
        [DataInGroupSV(0)]
        public int ContextPS { get; set; }
        [DataInGroupSV(1)]
        public int ContextBS { get; set; }
    }
}

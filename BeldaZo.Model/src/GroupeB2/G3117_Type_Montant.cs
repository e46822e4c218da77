using System;
using System.Collections.Generic;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B3117: one amount (in hundredths on the wire).
    /// </summary>
    public class G3117_Type_Montant : GroupeBase
    {
        [DataInGroupSV(0)]
        public decimal Montant { get; set; }
    }
}

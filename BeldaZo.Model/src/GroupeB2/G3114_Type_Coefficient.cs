using System;
using System.Collections.Generic;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B3114: one coefficient (in hundredths on the wire).
    /// </summary>
    public class G3114_Type_Coefficient : GroupeBase
    {
        [DataInGroupSV(0)]
        public decimal Coefficient { get; set; }
    }
}

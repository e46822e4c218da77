using System;
using System.Collections.Generic;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B3130: the date a returned value was last changed.
    /// </summary>
    public class G3130_Date_Modification : GroupeBase
    {
        [DataInGroupSV(0)]
        public DateTime? DateModification { get; set; }
    }
}

using System;
using System.Collections.Generic;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B3113: one date value.
    /// </summary>
    public class G3113_Type_Date : GroupeBase
    {
        [DataInGroupSV(0)]
        public DateTime? Date { get; set; }
    }
}

using System;
using System.Collections.Generic;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B3110: one code, as returned by the SRT library.
    /// </summary>
    public class G3110_Type_Code : GroupeBase
    {
        [DataInGroupSV(0)]
        public string Code { get; set; }
    }
}

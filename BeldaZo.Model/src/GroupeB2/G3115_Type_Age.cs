using System;
using System.Collections.Generic;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B3115: an age as years and days.
    /// </summary>
    public class G3115_Type_Age : GroupeBase
    {
        [DataInGroupSV(0)]
        public int Annees { get; set; }
        [DataInGroupSV(1)]
        public int Jours { get; set; }
    }
}

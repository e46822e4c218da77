using System;
using System.Collections.Generic;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B3112: one text value.
    /// </summary>
    public class G3112_Type_Texte : GroupeBase
    {
        [DataInGroupSV(0)]
        public string Texte { get; set; }
    }
}

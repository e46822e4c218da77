using System;
using System.Collections.Generic;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B3119: a count followed by a list of texts.
    /// </summary>
    public class G3119_Liste_Textes : GroupeBase
    {
        [DataInGroupSV(0)]
        public int NombreTextes { get; set; }
        [DataInGroupSV(1)]
        public List<string> ListeTextes { get; set; }
    }
}

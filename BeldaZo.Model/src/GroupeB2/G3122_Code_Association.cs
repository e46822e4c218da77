using System;
using System.Collections.Generic;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B3122: the association code sent with a query.
    /// </summary>
    public class G3122_Code_Association : GroupeBase
    {
        [DataInGroupSV(0)]
        public string CodeAssociation { get; set; }
    }
}

using System.Collections;
using System.Collections.Generic;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Interface présentant un groupe
    /// </summary>
    public partial interface IGroupeSV
    {
    }

    /// <summary>
    /// Custom List de IGroupeSV
    /// </summary>
    public partial interface IGroupeCollection : ICollection<IGroupeSV>
    {
    }
}

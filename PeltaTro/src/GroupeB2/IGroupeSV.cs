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
    public interface IGroupeCollection : ICollection<IGroupeSV>
    {
        byte[] ToByteArray();
        /// <summary>
        /// Adds the items of the given collection to this one and returns this instance.
        /// </summary>
        IGroupeCollection Merge(IGroupeCollection grpCollection);
    }
}

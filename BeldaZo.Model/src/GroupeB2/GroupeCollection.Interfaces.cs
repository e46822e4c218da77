using System;
using System.Collections.Generic;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Ordered collection of parsed groups, indexable by position.
    /// </summary>
    public interface IGroupeCollection : ICollection<IGroupeSV>
    {
        IGroupeSV this[int index] { get; set; }

        /// <summary>
        /// Initialise le NGC à partir d'un buffer
        /// </summary>
        /// <param name="arData"></param>
        /// <returns></returns>
        bool InitFromBuffer(byte[] arData);

        /// <summary>
        /// Returns every group of type T, possibly an empty list.
        /// </summary>
        List<T> GetGroupes<T>() where T : GroupeBase;

        /// <summary>
        /// Callers test the result for null when the group is optional.
        /// </summary>
        T GetGroupe<T>() where T : GroupeBase;

        /// <summary>
        /// Convertit en byte[]
        /// </summary>
        /// <returns></returns>
        byte[] ToByteArray();

        /// <summary>
        /// Adds the groups of another collection and returns this collection.
        /// </summary>
        IGroupeCollection Merge(IGroupeCollection grp);
    }

    public interface IGroupeSV
    {
        /// <summary>
        /// True when this group is of type T.
        /// </summary>
        bool IsGroupeType<T>();

        /// <summary>
        /// Récupère le numéro du groupe
        /// </summary>
        /// <returns></returns>
        UInt16 GetNumberGroupe();
    }
}

using System.Collections.Generic;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Défini une collection de meta données de regroupement (GroupeB2)
    /// </summary>
    public partial interface IGroupeCollection : ICollection<IGroupeSV>
    {
        /// <summary>
        /// Indexed access on top of ICollection, so order is part of the contract.
        /// </summary>
        IGroupeSV this[int index] { get; set; }
        /// <summary>
        /// Construit un tableau du type IGroupeSV à partir du buffer
        /// </summary>
        /// <param name="arData"></param>
        /// <returns></returns>
        bool InitFromBuffer(byte[] arData);
        /// <summary>
        /// Returns every group of type T; GetGroupe returns a single one.
        /// </summary>
        List<T> GetGroupes<T>() where T : GroupeBase;
        /// <summary>
        /// Returns one group of type T.
        /// </summary>
        T GetGroupe<T>() where T : GroupeBase;
        /// <summary>
        /// Récupère un tableau de bytes contenant l'ensemble des GroupeB2 de la collection
        /// </summary>
        /// <returns></returns>
        byte[] ToByteArray();
        /// <summary>
        /// Combines with another collection and returns the combined collection.
        /// </summary>
        IGroupeCollection Merge(IGroupeCollection grp);
    }
}

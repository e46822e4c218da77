using System;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Classe de base des groupes pour convertir les byte[]
    /// </summary>
    public class GroupeBase : IGroupeSV
    {
        /// <summary>
        /// Permet de savoir que l'instance courante est du type
        /// </summary>
        /// <typeparam name="T">type dérivé de GroupeBase</typeparam>
        /// <returns>bool</returns>
        public bool IsGroupeType<T>()
        {
            // Exact type match only, so a derived class of T does not count.
            return GetType() == typeof(T);
        }

        /// <summary>
        /// Retourne le numéro du groupe courant dans la classe dérivé
        /// </summary>
        /// <returns></returns>
        public UInt16 GetNumberGroupe()
        {
            UInt16 retVal = 0;
            // Parses the four characters after the leading letter, e.g. "G3301_..." gives 3301; a
            // non-numeric name gives 0, and a name shorter than five characters throws.
            UInt16.TryParse(GetType().Name.Substring(1, 4), out retVal);
            return retVal;
        }
    }
}

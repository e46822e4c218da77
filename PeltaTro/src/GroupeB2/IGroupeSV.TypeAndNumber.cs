using System;


namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Défini une structure de traitement d'un GroupeB2
    /// Group d'information permettant de situer un acte ou une prestation par rapport à des règles dAGN ou de tarification
    /// </summary>
    public partial interface IGroupeSV
    {
        /// <summary>
        /// Type test used in place of casting at call sites.
        /// </summary>
        bool IsGroupeType<T>();
        /// <summary>
        /// Returns the group number as a 16-bit unsigned value.
        /// </summary>
        UInt16 GetNumberGroupe();
    }
}

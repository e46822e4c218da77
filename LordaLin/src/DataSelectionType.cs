namespace LordaLin
{
    /// <summary>
    /// Ensemble des types de données manipulées par les fenêtres de résultats de lecture CV
    /// </summary>
    public enum DataSelectionType
    {
        /// <summary>
        /// Only Identite is numbered explicitly; the others follow as 1, 2 and 3.
        /// </summary>
        Identite = 0,
        Adresse,
        AMO,
        AMC
    }
}

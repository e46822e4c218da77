namespace LordaLin
{
    /// <summary>
    /// Ensemble des sources possibles du patient concerné par le résultat de la fenêtre
    /// </summary>
    public enum DataSelectionSource
    {
        /// <summary>
        /// Aucune is zero, so an unset source means no patient source.
        /// </summary>
        Aucune = 0,
        CarteVitale,
        BasePatient,
        ADRi
    }
}

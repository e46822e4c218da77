namespace LordaLin
{
    /// <summary>
    /// Enumeration des valeurs de retour de la fenêtre d'affichage des résultats
    /// </summary>
    public enum CarteVitaleMessageWindowResult
    {
        /// <summary>
        /// CANCEL is zero, so a result that was never set reads as a cancellation.
        /// </summary>
        CANCEL = 0,             // Si on quitte via la croix par exemple
        SELECTION = 1,          // Utilisé quand on ne crée pas de nvx patients
        CONTINUE = 2,           // Ici on a forcément un update d'au moins un champ

    }
}

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Utilisée pour la recherche dans l'historique des actions sur l'agenda.
    /// </summary>
    public enum EAgendaLogSearchKind
    {
        /// <summary>
        /// Chooses which date a log search filters on; ByLogCreationDate is the zero default.
        /// </summary>
        ByLogCreationDate,
        ByRdvDate
    }
}

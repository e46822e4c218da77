namespace PeltaTro.OblaDor
{
    /// <summary>
    /// Cette interface permet de définir des alertes qui seront affichées
    /// à gauche d'écran comme c'est le cas avec le credit SMS
    /// </summary>
    public interface IWarning
    {
        /// <summary>
        /// Selects which alert is shown.
        /// </summary>
        WarningType Kind { get; set; }
        string Title { get; set; }
    }

    /// <summary>
    /// Défini les différents type d'alerte
    /// </summary>
    public enum WarningType
    {
        /// <summary>
        /// Implicit values follow declaration order.
        /// </summary>
        UnableToAcessSmsAccount,
        NotEnougthCredit,
        ShortNoticeListEmpty,
        ShortNoticeListNoFreeEntries,
        CancellationRDVNotFound
    }
}

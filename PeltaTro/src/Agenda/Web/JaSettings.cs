using PeltaTro.Agenda.Web;
namespace PeltaTro.Agenda.Web
{
    /// <summary>
    /// Keys for agenda user settings. The values are implicit ordinals, so inserting a new key
    /// shifts every later key and changes what stored values refer to.
    /// </summary>
    public enum JaSettings
    {
        /// <summary>
        /// Chapiters : Fauteuils
        /// </summary>
        ShowFauteuils,

        /// <summary>
        /// Chapiters : Mobile
        /// </summary>
        HidePatientsName,

        /// <summary>
        /// Chapiters : Mobile
        /// </summary>
        HideDescriptions,

        /// <summary>
        /// Chapiters : Navigation
        /// </summary>
        LastView,

        /// <summary>
        /// Valeur durée de vue
        /// </summary>
        SlotDuration,

        /// <summary>
        /// Avertissement pour les RDV non signalés
        /// </summary>
        MissedAppointmentsWarningActive,

        /// <summary>
        /// Seuil avertissement pour les RDV non signalés
        /// </summary>
        MissedAppointmentsWarningThreshold,

        /// <summary>
        /// Avance automatique de la vue du GAD
        /// </summary>
        FollowClock,

        //// Chapiters : Configuration

        /// <summary>
        /// Affiche le temps de travail des praticiens
        /// </summary>
        ShowWorktime,
    }
}

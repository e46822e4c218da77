/*
 * Translates an EAreaProcessEntryStatus into a short French label, with one distinct text for each
 * listed member. Unlike the area status converter, its fallback goes through ToString, so the
 * result is always a string or null and unlisted members display by their enum name.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using PeltaTro.OblaDor;

namespace ShortNoticeList
{
    ///<summary>
    /// Convertisseur pour la conversion d'un EAreaProcessEntryStatus en string
    /// </summary>
    public class ProcessEntryStatusToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The type test is already false for null, so only boxed EAreaProcessEntryStatus
            // values enter the switch and the cast below cannot fail.
            if (value != null && value is EAreaProcessEntryStatus)
            {
                EAreaProcessEntryStatus status = (EAreaProcessEntryStatus)value;
                switch (status)
                {
                    // The label text is what users see and is not derived from the member name, so
                    // editing a case changes only the displayed wording.
                    case EAreaProcessEntryStatus.Available:
                        return "Erreur d'envoi SMS";
                    case EAreaProcessEntryStatus.Waiting:
                        return "Réserve";
                    case EAreaProcessEntryStatus.Selected:
                        return "Liste d'attente";
                    case EAreaProcessEntryStatus.WaitingForSend:
                        return "Prochain envoi";
                    case EAreaProcessEntryStatus.WaitingForResponse:
                        return "En attente de réponse";
                    case EAreaProcessEntryStatus.ElapseWaitingForResponse:
                        return "Délai d'attente de la réponse dépassé";
                    case EAreaProcessEntryStatus.Unavailable:
                        return "Propositions déclinées";
                    case EAreaProcessEntryStatus.AvailableConfirmed:
                        return "Sélection parmi les patients ayant répondus";
                    case EAreaProcessEntryStatus.Rejected:
                        return "Propositions annulées";
                    case EAreaProcessEntryStatus.FinalizePlanning:
                        return "RDV Confirmé";
                }
            }
            // Fallback: an unlisted member becomes its enum name, any other object its ToString
            // text, and null stays null.
            return value?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Labels cannot be parsed back to a status, so any write-back throws.
            throw new NotImplementedException("TimeSpanToVisibilityConverter.ConvertBack");
        }
    }
}

/*
 * Gives the French label for an EMediaStatus, taken either from a grid filter entry or from a
 * row's ContactPointStatus; ConvertBack is not supported.
 */
using PeltaTro.Extensions;
using PeltaTro.OblaDor;
using System;
using System.Globalization;
using System.Windows.Data;
using OblaDor.Sms.Presentation.ViewModel;

namespace OblaDor.Sms.Presentation
{
    public class RecallMediaStatusToDescriptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Status
            try
            {
                // Stays null for filter entries; the NONE case uses this to tell a row from a
                // filter entry.
                RecallProcessDetailViewModel rp = null;

                EMediaStatus status;
                if (value is Telerik.Windows.Controls.GridView.DistinctValueViewModel)
                {
                    status = (EMediaStatus)((Telerik.Windows.Controls.GridView.DistinctValueViewModel)value).RawValue;
                }
                else
                {
                    // Any other value, null included, becomes null here. The next line then
                    // throws, which ends in the fallback text below.
                    rp = (value as RecallProcessDetailViewModel);
                    status = rp.ContactPointStatus;
                }
                switch (status)
                {
                    case EMediaStatus.UNKNOWN:
                        return "Service indisponible";
                    case EMediaStatus.NONE:
                        // For a row, NONE (no message) shows nothing; only the filter list shows "Aucun
                        // envoi associé".
                        return rp != null ? "" : "Aucun envoi associé";
                    case EMediaStatus.NOT_CREATED_YET:
                        return "Création du media";
                    case EMediaStatus.COMMITED:
                        return "En attente";
                    case EMediaStatus.FAILED:
                        return "Echec de l'envoi";
                    case EMediaStatus.RECEIVED:
                        return "Reçu";
                }
            }
            catch { };

            // The same text as UNKNOWN is returned for unlisted statuses and for failed casts.
            return "Service indisponible";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

/*
 * Gives the French label for a recall's ERecallProcessStatus, from a grid filter entry or from a
 * row's Entity.GetRecallStatus(); ConvertBack is not supported.
 */
using PeltaTro.Extensions;
using PeltaTro.OblaDor;
using System;
using System.Globalization;
using System.Windows.Data;
using OblaDor.Sms.Presentation.ViewModel;

namespace OblaDor.Sms.Presentation
{
    public class RecallStatusToDescriptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Status
            try
            {
                // Set only for rows, so filter entries get the bare label without a date.
                RecallProcess recallProcess = null;
                ERecallProcessStatus status;
                if (value is Telerik.Windows.Controls.GridView.DistinctValueViewModel)
                {
                    status = (ERecallProcessStatus)((Telerik.Windows.Controls.GridView.DistinctValueViewModel)value).RawValue;
                }
                else
                {
                    recallProcess = (value as RecallProcessDetailViewModel).Entity;
                    status = recallProcess.GetRecallStatus();
                }
                switch (status)
                {
                    case ERecallProcessStatus.BOOKED:
                        // For rows, the appointment date is appended as a two-digit day and
                        // abbreviated month in the current thread culture, not the converter's
                        // culture argument. If AssignedAppointement has no value, .Value throws
                        // and the result falls back to "Inconnu".
                        return "Rdv" + (recallProcess != null ? " le " + recallProcess.AssignedAppointement.Value.ToString("dd MMM") : "");
                    case ERecallProcessStatus.COMPLETED:
                        return "Honoré" + (recallProcess != null ? " le " + recallProcess.AssignedAppointement.Value.ToString("dd MMM") : "");
                    case ERecallProcessStatus.FUTURE:
                        return "A venir";
                    case ERecallProcessStatus.FAILED:
                        return "Echec";
                }
            }
            catch { };

            // Also returned for unlisted statuses and for values that are neither a filter entry
            // nor a row.
            return "Inconnu";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

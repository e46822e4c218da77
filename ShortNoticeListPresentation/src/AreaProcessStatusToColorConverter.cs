/*
 * Maps an EAreaProcessStatus bound value to a WPF Color for display, and groups related statuses
 * onto the same colour. The mapping runs one way only. ColorConverter parses each colour from its
 * hex string on every call, and any input that matches no case falls through to a single default.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using PeltaTro.OblaDor;

namespace ShortNoticeList
{
    ///<summary>
    /// Convertisseur pour la conversion d'un EAreaProcessStatus en couleur
    /// </summary>
    public class AreaProcessStatusToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Values that are not a status, including null, skip the switch and get the default
            // colour below.
            if (value is EAreaProcessStatus status)
            {
                switch (status)
                {
                    // Paired case labels share one colour, so Initial and PreparingProcess look
                    // the same, as do the other grouped pairs.
                    case EAreaProcessStatus.Initial:
                    case EAreaProcessStatus.PreparingProcess:
                        return (Color)ColorConverter.ConvertFromString("#FFBBF1EF");
                    case EAreaProcessStatus.MonitorTheRecruitment:
                    case EAreaProcessStatus.WaitingRespondFromPatient:
                        return (Color)ColorConverter.ConvertFromString("#009fe3");
                    case EAreaProcessStatus.CancelByUser:
                    case EAreaProcessStatus.InterruptByUserForEditAuto:
                        return (Color)ColorConverter.ConvertFromString("#000000");
                    case EAreaProcessStatus.FinalizePlanning:
                        return (Color)ColorConverter.ConvertFromString("#3aaa35");
                    case EAreaProcessStatus.Error:
                        return (Color)ColorConverter.ConvertFromString("#f9b233");
                    case EAreaProcessStatus.EditedManuallyByUser:
                    case EAreaProcessStatus.NonComposite:
                        return (Color)ColorConverter.ConvertFromString("#be1622");
                }
            }
            // Reached for any status without a case here as well as for non-status input, so a new
            // enum member shows in this default until it gets its own case.
            return (Color)ColorConverter.ConvertFromString("#ffffff");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Writing back is not supported; a two-way binding that pushes a value back reaches
            // this throw.
            throw new NotImplementedException("AreaProcessStatusToBrushConverter.ConvertBack");
        }
    }
}

/*
 * Chooses the brush for a DMP validation message by severity. The severity comes from a
 * DMPCustomErrorType item or from a bare Severity value, and null input gives black.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using LordaLin.Services;

namespace LordaLin.Converters
{
    /// <summary>
    /// Couleur selon le type d'item (erreur ou avertissement)
    /// </summary>
    public class DMPValidationSeverityConverter : IValueConverter
    {
        /// <summary>
        /// Both brushes are set from outside; if one is left unset, its severity yields null rather
        /// than black.
        /// </summary>
        public SolidColorBrush ErrorColor { get; set; }
        public SolidColorBrush WarningColor { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            System.Windows.Media.Brush defaut = Brushes.Black;
            if (value != null)
            {
                // A non-null value of any other type keeps this ERROR default and gets ErrorColor;
                // for example, a plain string message is painted as an error.
                var severity = Severity.ERROR;
                if (value is DMPCustomErrorType sev && sev != null)
                    severity  = sev.Severity;
                else if (value is Severity booleanc)
                    severity = booleanc;
                // A severity other than WARNING or ERROR leaves the switch and gets the black
                // default.
                switch( severity )
                {
                    case Severity.WARNING:
                        return WarningColor;
                    case Severity.ERROR:
                        return ErrorColor;
                }

            }
            return defaut;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

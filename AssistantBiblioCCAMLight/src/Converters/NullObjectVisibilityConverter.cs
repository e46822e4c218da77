/*
 * Maps any non-null binding value to Visibility.Visible and null to Visibility.Collapsed, for
 * one-way bindings only, since converting back always throws.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace AssistantBiblioCCAMLight.Converters
{
    /// <summary>
    /// Convertisseur null vers visibilité
    /// </summary>
    public class NullObjectVisibilityConverter : IValueConverter
    {
        public object Visbility { get; private set; }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only null is tested, so an empty string, zero or false still gives Visible.
            return value != null ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}

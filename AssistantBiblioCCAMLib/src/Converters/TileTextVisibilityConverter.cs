/*
 * Maps a bound value to Collapsed when it is null or an empty string, and to Visible otherwise.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace AssistantBiblioCCAMLib.Converters
{
    public class TileTextVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value is treated as an empty string.
            if (value == null || value.GetType() == typeof(string))
            {
                // The cast is valid here because the value is either null or a string.
                // Whitespace-only strings count as text and stay Visible.
                if (string.IsNullOrEmpty((string)value))
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
            else
            {
                // Non-string values are Visible whatever they contain, for example 0 or false.
                return Visibility.Visible;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * Binding converter that parses a string to an int and gives -1 for anything it cannot parse.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace AssistantBiblioCCAMLib.Converters
{
    public class StringToIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value is not a parsable string, so it yields -1.
            if (value != null && value.GetType() == typeof(string) && Int32.TryParse((string)value, out int num))
            {
                return num;
            }

            // The input "-1" also yields -1, so callers cannot tell it apart from a failed parse.
            return -1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

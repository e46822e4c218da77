/*
 * Two-way binding converter between integers and their text.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ShortNoticeList
{
    public class IntegerToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Interpolation turns null into an empty string, and 42 into "42".
                return $"{value}";
            }
            catch
            {
                return "-1";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int result;
            // Text that parses gives back an int, for example "12" gives 12. Text that does not
            // parse, such as "abc", gives back an empty string.
            if(Int32.TryParse(value.ToString(), out result))
            {
                return result;
            }
            return "";
        }
    }
}

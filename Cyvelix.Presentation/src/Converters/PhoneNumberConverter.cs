using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Data;

namespace Cyvelix.Presentation.Converters
{
    /// <summary>
    /// Shows a phone number as its digits in pairs separated by dots ("0612345678" gives
    /// "06.12.34.56.78"); ConvertBack strips the dots. Text that is not all digits is left as it is.
    /// </summary>
    public class PhoneNumberConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var s = value as string;
            if (string.IsNullOrEmpty(s) || !s.All(char.IsDigit))
                return value;
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (i > 0 && i % 2 == 0)
                    sb.Append('.');
                sb.Append(s[i]);
            }
            return sb.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var s = value as string;
            return s == null ? value : s.Replace(".", "");
        }
    }
}

using System;
using System.Windows.Data;

namespace LordaLin.Converters
{
    /// <summary>
    /// Checks a radio button when the bound enum has the value named by the parameter; checking
    /// it sets that value.
    /// </summary>
    public class EnumValueToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value != null && parameter != null && value.ToString() == parameter.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value is bool b && b ? Enum.Parse(targetType, parameter.ToString()) : Binding.DoNothing;
        }
    }
}

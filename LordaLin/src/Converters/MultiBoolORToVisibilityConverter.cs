using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace LordaLin.Converters
{
    /// <summary>
    /// Converter permettant de tester plusieur bool en même temps à l'aide de plusieurs bindings pour un même contrôle
    /// Renvoie à visible si l'un est null (OU)
    /// le paramètre 1 pour l'inverse est accepté
    /// </summary>
    public class MultiBoolORToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool res = false;
            // Non-bool values are ignored. With no true bool, including an empty array, the result
            // is Collapsed.
            values.ToList().ForEach((object v) =>
            {
                if (v is bool b)
                    res = res || ( true && b);
            });
            // Inversion needs a boxed int 1. For example, inputs false, true with parameter 1 give
            // Collapsed.
            if (parameter is int n && n == 1)
                return res ? Visibility.Collapsed : Visibility.Visible;
            else
                return res ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

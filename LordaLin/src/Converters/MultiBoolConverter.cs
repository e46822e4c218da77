using System;
using System.Linq;
using System.Windows.Data;

namespace LordaLin.Converters
{
    /// <summary>
    /// Converter permettant de tester plusieurs bool en même temps à l'aide de plusieurs bindings pour un même contrôle
    /// Renvoi à true si aucun n'est nul (ET)
    /// le paramètre 1 pour l'inverse est accepté
    /// </summary>
    public class MultiBoolConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool res = true;
            // Values that are not bool, such as DependencyProperty.UnsetValue while a binding
            // resolves, are skipped rather than counted as false. An empty array gives true.
            values.ToList().ForEach((object v) =>
            {
                if (v is bool b)
                    res = res && b;
            });
            // Only a boxed int 1 inverts. A string "1" from plain XAML leaves the result
            // uninverted.
            if (parameter is int n && n == 1)
                return !res;
            else
                return res;

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

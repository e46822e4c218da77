using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace LordaLin.Converters
{
    /// <summary>
    /// Converter permettant de tester plusieur bool en même temps à l'aide de plusieurs bindings pour un même contrôle
    /// Renvoi à visible si aucun n'est nul (ET)
    /// le paramètre 1 pour l'inverse est accepté
    /// </summary>
    public class MultiBoolToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool res = true;
            // Non-bool entries are skipped, so unset bindings never hide the control. An empty
            // array gives Visible.
            values.ToList().ForEach((object v) =>
            {
                if (v is bool b)
                    res = res && b;
            });
            // Only a boxed int 1 inverts. For example, true, false without a parameter gives
            // Collapsed, and with 1 gives Visible.
            if (parameter is int n && n == 1)
                return res ? Visibility.Collapsed : Visibility.Visible;
            else
                return res ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack( object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

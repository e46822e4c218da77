using System;
using System.Linq;
using System.Windows.Data;

namespace LordaLin.Converters
{
    /// <summary>
    /// Converter permettant de tester si le premier bool est vrai alors on applique le OU en cascade pour les suivants
    /// </summary>
    public class MultiBoolWithConditionOrConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The first value gates the whole result. A non-bool or missing first value counts as
            // false.
            bool condition = values.Count() > 0 && values[0] is bool ? (bool)values[0] : false;
            bool res = false;
            if (values.Count() > 1)
            {
                // From index 1 on, any true bool is enough. With only the condition present, the
                // result is false.
                for (int i =1; i<values.Count(); i++)
                {
                    res = res || (values[i] is bool b && b);
                }
            }
            return condition && res;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

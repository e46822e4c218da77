using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;

namespace SchemaDentaireVectoriel.Converter
{
    [Obfuscation(Exclude = true)] // Type instread by XAMP
    // Convert a scrollbar position (0 to 1) to the number of a tooth of the mouth, in chart order
    public class DentScrollNumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, Object parameter, CultureInfo culture)
        {
            List<int> dents = SchemaDBase.GetDentsBoucheListe();
            double position = value is double d ? Math.Max(0, Math.Min(1, d)) : 0;
            return dents[(int)Math.Round(position * (dents.Count - 1))];
        }

        // Called from XAML parsing engine to convert BindingSource from Target Type
        public object ConvertBack(object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

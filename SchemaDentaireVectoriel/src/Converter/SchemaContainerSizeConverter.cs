using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;

namespace SchemaDentaireVectoriel.Converter
{
    [Obfuscation(Exclude = true)] // Type instread by XAMP
    // Convert bool occlusales to size for XAML binding
    public class SchemaContainerSizeConverter : IValueConverter
    {
        private const double ContainerStandardHeight = 280;
        private const double ContainerOcclusalesHeight = 350;
        public object Convert(object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Only a boxed true selects the taller occlusal height. A false, null or non-bool
            // value gives the standard height.
            if (value is bool occlusales && occlusales)
            {
                return ContainerOcclusalesHeight;
            }
            return ContainerStandardHeight;
        }

        // Called from XAML parsing engine to convert BindingSource from Target Type
        public object ConvertBack(object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * Gives XAML a number for the chart container's background, either a radius or a color offset,
 * chosen by the occlusal flag and the converter parameter.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;

namespace SchemaDentaireVectoriel.Converter
{
    [Obfuscation(Exclude = true)] // Type instread by XAMP
    // Convert bool occlusales to size for XAML binding
    public class SchemaContainerBackgroundSizeConverter : IValueConverter
    {
        private const double RadiusY = 0.2;
        private const double RadiusYOcclusales = 0.26;
        private const double Color1Offset = 0.65;
        private const double Color1OffsetOcclusales = 0.75;
        public object Convert(object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (value is bool occlusales && occlusales)
            {
                // Only a boxed int equal to 1 selects the offset, so a ConverterParameter written
                // as the text "1" is a string and gets the radius; occlusal true gives 0.75 or
                // 0.26, anything else 0.65 or 0.2.
                if (parameter is int colorOffset && colorOffset == 1)
                {
                    return Color1OffsetOcclusales;
                }
                return RadiusYOcclusales;
            }
            if (parameter is int colorOffset2 && colorOffset2 == 1)
            {
                return Color1Offset;
            }
            return RadiusY;
        }

        // Called from XAML parsing engine to convert BindingSource from Target Type
        public object ConvertBack(object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

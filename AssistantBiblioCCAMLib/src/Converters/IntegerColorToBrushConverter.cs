/*
 * Converts an integer holding 0xRRGGBB into an opaque SolidColorBrush; there is no conversion
 * back.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace AssistantBiblioCCAMLib.Converters
{
    /// <summary>Brush of an RGB colour held in an integer (0xRRGGBB).</summary>
    public class IntegerColorToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int rgb = System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
            // Each shift is cut to its low byte: 0xFF8800 gives R 255, G 136 and B 0. Any bits
            // above the 24 colour bits are dropped, and FromRgb always makes the colour opaque.
            return new SolidColorBrush(Color.FromRgb((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

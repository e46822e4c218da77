/*
 * Converts the integer colour of an ActeParamViewModel into a binding value by swapping its lowest
 * and third bytes and handing the result to IntegerColorToBrushConverter. The companion
 * DoubleVSStringConverter turns text into a double and back. Both are one-way in spirit:
 * ChoixPraticienColorConverter throws on ConvertBack.
 */
using AssistantBiblioCCAMLib.ViewModel;
using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;
using System.Windows.Media;

namespace AssistantBiblioCCAMLib.Converters
{
	public class ChoixPraticienColorConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Any other input, including null, yields the string "#000000" rather than the result
			// of IntegerColorToBrushConverter.
			if (value is ActeParamViewModel)
			{
				IntegerColorToBrushConverter c = new IntegerColorToBrushConverter();
				return c.Convert(ToRgb((int)(value as ActeParamViewModel).Color), targetType, parameter, culture);
			}
			return "#000000";
		}
		private int ToBgr(int rgb)
		{
			int r = (rgb / (256 * 256));
			int g = ((rgb / 256) % 256);
			int b = (rgb % 256);
			return (b * 256 * 256 + g * 256 + r);
		}
		/// <summary>
		/// Swaps the lowest and third bytes and keeps the middle one. For example, 0x0000FF gives
		/// b=0, g=0, r=255, and so returns 0xFF0000.
		/// </summary>
		private int ToRgb(int bgr)
		{
			int b = (bgr / (256 * 256));
			int g = ((bgr / 256) % 256);
			int r = (bgr % 256);
			return (r * 256 * 256 + g * 256 + b);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
	public class DoubleVSStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Parses with the thread's current culture, not the culture argument. A null or
			// unparsable string leaves d at 0.
			double d = 0;
			double.TryParse((string)value, out d);
			return d;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A null value becomes an empty string. Any other double is formatted with ToString.
			if ((double?)value == null)
				return string.Empty;
			return ((double?)value).ToString();
		}
	}
}

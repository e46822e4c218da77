/*
 * Turns a PanierDeSoin value into a solid brush coloured from the matching settable property,
 * giving DefaultColor to any enum member without its own case and a transparent brush to null or
 * any non-PanierDeSoin input.
 */
using AssistantBiblioCCAMLib.Models;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace AssistantBiblioCCAMLib.Converters
{
	public class PanierStyleColorBrushConverter : IValueConverter
	{
		public Color DefaultColor { get; set; }
		public Color Sante100Color { get; set; }
		public Color ModereColor { get; set; }
		public Color LibreColor { get; set; }

		public Color CSSColor { get; set; }

		/// <summary>
		/// A new brush is built on each call, so changing a colour property only affects
		/// conversions made after the change.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is PanierDeSoin)
			{
				switch ((PanierDeSoin)value)
				{
					case PanierDeSoin.Libre:
						return new SolidColorBrush(LibreColor);
					case PanierDeSoin.Modere:
						return new SolidColorBrush(ModereColor);
					case PanierDeSoin.Sante100:
						return new SolidColorBrush(Sante100Color);
					case PanierDeSoin.CSS:
						return new SolidColorBrush(CSSColor);
					default:
						return new SolidColorBrush(DefaultColor);

				}
			}

			return new SolidColorBrush(Colors.Transparent);
		}

		
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}

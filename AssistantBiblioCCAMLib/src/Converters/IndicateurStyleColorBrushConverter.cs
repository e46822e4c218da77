/*
 * Maps a FlagIndicateur value to a solid brush whose colour comes from one of four settable colour
 * properties, so a binding can tint an element by indicator type; any other input yields a
 * transparent brush.
 */
using AssistantBiblioCCAMLib.ViewModel;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace AssistantBiblioCCAMLib.Converters
{
	public class IndicateurStyleColorBrushConverter : IValueConverter
	{
		public Color NRColor { get; set; }
		public Color OpposableColor { get; set; }
		public Color LibreColor { get; set; }
		public Color PlafondColor { get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A null, a value of another type, or a FlagIndicateur member with no case below all
			// fall through to the transparent brush.
			if (value is FlagIndicateur)
			{
				switch ((FlagIndicateur)value)
				{
					case FlagIndicateur.NonRemboursable:
						return new SolidColorBrush(NRColor);
					case FlagIndicateur.Opposable:
						return new SolidColorBrush(OpposableColor);
					case FlagIndicateur.TarifLibre:
						return new SolidColorBrush(LibreColor);
					case FlagIndicateur.Plafonne:
						return new SolidColorBrush(PlafondColor);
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

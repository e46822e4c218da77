/*
 * Chooses a readable foreground brush for a given background. Colours above 0.4 brightness get the
 * dark colour and others get the light one. Both colours can be overridden through a "dark|light"
 * converter parameter. The background may be a Color, a SolidColorBrush or a colour string, and
 * the two strings are parsed with ColorExtensions.GetMediaColorFromStr.
 */
using AssistantBiblioCCAMLib.Extensions;
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace AssistantBiblioCCAMLib.Converters
{
	public class ForegroundFromBackgroundBrightnessConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			Color blackColor = Colors.Black;
			Color whiteColor = Colors.White;
			try
			{
				if (parameter != null && (parameter as string) != null)
				{
					string[] colors = (parameter as string).Split('|');
					// Only an exact two-part parameter is used. A part that GetMediaColorFromStr
					// cannot turn into a colour keeps its default.
					if (colors.Count() == 2)
					{
						Color? black = ColorExtensions.GetMediaColorFromStr(colors[0]);
						if (black != null)
							blackColor = (Color)black;
						Color? white = ColorExtensions.GetMediaColorFromStr(colors[1]);
						if (white != null)
							whiteColor = (Color)white;
					}
				}
				Color? bkColor = null;
				if (value is Color)
				{
					Color v = (Color)value;
					bkColor = v;
				}
				else if (value as SolidColorBrush != null)
				{
					bkColor = (value as SolidColorBrush).Color;
				}
				else if (value as string != null)
				{
					Color? c = ColorExtensions.GetMediaColorFromStr(value as string);
					if (c != null)
						bkColor = c;
				}
				if (bkColor != null)
				{
					if (((Color)bkColor).GetBrightness() > 0.4)
						return new SolidColorBrush(blackColor);
					return new SolidColorBrush(whiteColor);
				}
			}
			catch
			{

			}
			// Unrecognised or unparsable backgrounds fall back to a plain black brush, not to the
			// custom dark colour.
			return new SolidColorBrush(Colors.Black);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}

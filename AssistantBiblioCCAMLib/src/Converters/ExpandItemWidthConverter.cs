/*
 * Two converters are used from bindings. ExpandItemWidthConverter shrinks an item's width by a
 * percentage when two or three items share a non-vertical layout. FamIconToResourceConverter maps
 * a one-based family number onto a relative icon path. Both swallow bad input, returning 0 or an
 * empty string.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Data;

namespace AssistantBiblioCCAMLib.Converters
{
	internal class ExpandItemWidthConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				// The expected values are base width (double), item count (int), orientation, and
				// percentage (double). Any other count returns 0.
				if (values.Length == 4)
				{
					double baseWidth = (double)values[0];
					int nbItems = (int)values[1];
					Orientation orientation = (Orientation)values[2];
					double pourc = (double)values[3];
					if (orientation != Orientation.Vertical)
					{
						if (nbItems == 2)
						{
							// Example: a base of 200 with pourc 10 gives 180.
							return (baseWidth * (100 - pourc) / 100);
						}
						else if (nbItems == 3)
						{
							// With three items the percentage is removed twice: a base of 200 with
							// pourc 10 gives 160.
							return (baseWidth - 2 * baseWidth * pourc / 100);
						}
						return baseWidth;
					}
					else
					{
						return baseWidth;
					}
				}
				return 0;
			}
			catch
			{
				// An unset or mistyped binding value makes a cast throw, and this returns the int
				// 0.
				return 0;
			}
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
	public class FamIconToResourceConverter : IValueConverter
	{
		/// <summary>
		/// Family numbers start at 1, so entry n of this 35-name list serves family n.
		/// </summary>
		private static readonly List<string> FamIconFileNames = new List<string>() {
			"CONSUL.png", "RADIO1.png", "RADIO2.png", "EXTRACT.png", "EXTRACT3.png",
			"COURON1.png", "COURON6.png", "COURON5.png", "COURON2.png", "COURON3.png",
			"COURON4.png", "COURON7.png", "ABCES.png", "CARIE.png", "CROC.png", "CROC2.png",
			"IMPLANT.png", "TENON.png", "MEDICAM.png", "OUTILS.png", "OUTILS2.png",
			"PINCE.png", "SIEGE.png", "DENTIER.png", "DENTIER2.png", "DENTIER3.png",
			"DENTIER4.png", "DENTIER5.png", "DENTIER6.png", "DENTIER7.png", "DENTIER8.png",
			"CHRONO.png", "NOTE.png", "SMILE.png","INSCNL.png"
		};

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				// A value that is not a boxed ushort, a 0, or a number above 35 throws, and the
				// catch returns "".
				ushort famIndex = (ushort)value;
				return $@"../Resources/Familles/{FamIconFileNames[famIndex - 1]}";
			}
			catch { return ""; }
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}

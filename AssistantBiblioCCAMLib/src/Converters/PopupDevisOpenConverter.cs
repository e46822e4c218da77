/*
 * Combines up to five boolean bindings into one flag that is true only when content is checked or
 * out of nomenclature, tariffs exist, and neither height overflow nor tooth mapping is flagged.
 */
using AssistantBiblioCCAMLib.ViewModel;
using System;
using System.Linq;
using System.Globalization;
using System.Windows.Data;

namespace AssistantBiblioCCAMLib.Converters
{
	public class PopupDevisOpenConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				// Missing trailing values count as false; a value that is not a bool, such as an
				// unset binding, throws on the cast and the catch turns that into false.
				bool isContentChecked = values.Count() > 0 ? (bool)values[0] : false;
				bool isHorsNomenclature = values.Count() > 1 ? (bool)values[1] : false;
				bool hasTarifs = values.Count() > 2 ? (bool)values[2] : false;
				bool isHeightOverflow = values.Count() > 3 ? (bool)values[3] : false;
				bool isToothMappingAvailable = values.Count() > 4 ? (bool)values[4] : false;

				bool isInteractionNeeded = (isContentChecked || isHorsNomenclature) && hasTarifs;

				if (isHeightOverflow || isToothMappingAvailable)
					isInteractionNeeded = false;

				return isInteractionNeeded;
			}
			catch
			{
				return false;
			}
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}

/*
 * Decides whether the dental-schema popup is open from three bound flags.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace AssistantBiblioCCAMLib.Converters
{
	public class PopupSchemaDentaireIsOpenConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{

				// Missing values count as false. A value that is not a bool, such as an unset
				// binding, throws, and the catch returns false.
				bool isOpenPreview = values.Count() > 0 ? (bool)values[0] : false;
				bool isOpen = values.Count() > 1 ? (bool)values[1] : false;
				bool canViewSchema = values.Count() > 2 ? (bool)values[2] : false;
				// The popup opens when either open flag is set and canViewSchema is false.
				return (isOpenPreview || isOpen) && !canViewSchema;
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

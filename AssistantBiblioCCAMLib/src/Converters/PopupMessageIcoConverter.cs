/*
 * Maps a MessengerViewModel.PopupInfoType to an Entypo icon for a popup. SuccessThumbUp gives a
 * thumbs-up and FailThumbDown a thumbs-down, both drawn in AliceBlue, and a new icon instance is
 * built on each call.
 */
using AssistantBiblioCCAMLib.ViewModel;
using MahApps.Metro.IconPacks;
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace AssistantBiblioCCAMLib.Converters
{
	public class PopupMessageIcoConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value is MessengerViewModel.PopupInfoType)
			{
				switch ((MessengerViewModel.PopupInfoType)value)
				{
					case MessengerViewModel.PopupInfoType.SuccessThumbUp:
						return new PackIconEntypo() { Kind = PackIconEntypoKind.ThumbsUp, Foreground = new SolidColorBrush(Colors.AliceBlue) };
					case MessengerViewModel.PopupInfoType.FailThumbDown:
						return new PackIconEntypo() { Kind = PackIconEntypoKind.ThumbsDown, Foreground = new SolidColorBrush(Colors.AliceBlue) };
				}
			}
			// Other enum values and non-enum inputs give null, so no icon is shown.
			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}

/*
 * Binding converter that picks an icon drawing for an area process entry status. The three Drawing
 * properties are assigned by whoever creates the converter, and Convert returns one of them by
 * status group. Statuses it does not handle, and values that are not statuses, yield an empty
 * string.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using PeltaTro.OblaDor;

namespace ShortNoticeList
{
    public class ProcessEntryStatusToIcoModConverter : IValueConverter
    {
        /// <summary>
        /// Returned for Standby, Onhold and Outdated. If it is never assigned, null is returned for
        /// those statuses.
        /// </summary>
        public Drawing DragableBrush
        {
            get;
            set;
        }

        /// <summary>
        /// Returned for the refused, expired, executed, locked and invitation statuses.
        /// </summary>
        public Drawing LockBrush
        {
            get;
            set;
        }

        /// <summary>
        /// Returned only for AskForMessageValid.
        /// </summary>
        public Drawing ValidBrush
        {
            get;
            set;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string resourceKey = null;

            // Null and values of any other type skip the switch and end in the empty-string
            // result.
            if (value != null && value is EAreaProcessEntryStatus)
            {
                var status = (EAreaProcessEntryStatus)value;

                switch (status)
                {                    
                    case EAreaProcessEntryStatus.NonValid_Executed:
                    case EAreaProcessEntryStatus.NonValid_Refused:
                    case EAreaProcessEntryStatus.NonValid_Expired:
                    case EAreaProcessEntryStatus.Locked:
                    case EAreaProcessEntryStatus.Invitation:
                    case EAreaProcessEntryStatus.InvitationWasSent:
                        return LockBrush;

                    case EAreaProcessEntryStatus.Standby:
                    case EAreaProcessEntryStatus.Onhold:
                    case EAreaProcessEntryStatus.Outdated:
                        return DragableBrush;

                    case EAreaProcessEntryStatus.AskForMessageValid:
                        return ValidBrush;
                }

            }
            // A status outside the three groups leaves resourceKey unset, so it gets an empty
            // string too.
            if (String.IsNullOrWhiteSpace(resourceKey))
                return "";

            return Application.Current.FindResource(resourceKey);
        }

        /// <summary>
        /// Only one-way binding is supported; converting back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException("TimeSpanToVisibilityConverter.ConvertBack");
        }
    }
}

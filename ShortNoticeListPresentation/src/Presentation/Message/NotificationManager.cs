using System.Windows;
using Telerik.Windows.Controls;

namespace ShortNoticeList.Presentation.Message
{
    /// <summary>
    /// Shows the alerts of the short-notice list (a view model shown through a style) as desktop
    /// alerts, and closes them.
    /// </summary>
    public class NotificationManager
    {
        // Made on the first alert, on the UI thread that shows it.
        private RadDesktopAlertManager _manager;

        /// <summary>
        /// Shows the content in a new alert with the style given; an alert whose view model closes
        /// by itself stays up for its AutoCloseDuration (seconds). The theme is the one the style
        /// was made for.
        /// </summary>
        public RadDesktopAlert ShowWithContent(object content, Style style, string theme)
        {
            var alert = new RadDesktopAlert { Content = content, DataContext = content };
            if (style != null)
                alert.Style = style;
            var notification = content as ViewModel.NotificationBaseViewModel;
            if (notification != null && notification.AutoClose)
                alert.ShowDuration = notification.AutoCloseDuration * 1000;
            (_manager ?? (_manager = new RadDesktopAlertManager())).ShowAlert(alert);
            return alert;
        }

        /// <summary>
        /// Closes the alert's window; nothing for a null alert.
        /// </summary>
        public void Close(RadDesktopAlert alert)
        {
            if (alert != null)
                Window.GetWindow(alert)?.Close();
        }
    }
}

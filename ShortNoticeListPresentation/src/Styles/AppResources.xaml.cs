/*
 * Gives the AppResources dictionary its handlers for desktop alerts and two messenger requests.
 * The static constructor registers handlers under the token "AppResources": one closes an alert,
 * one shows AboutWindow modally, and one opens a URI with Process.Start. Every alert is closed
 * through one static NotificationManager. OnCloseAlert handles a button click by climbing the
 * visual tree with FindParent to the enclosing RadDesktopAlert.
 */
using GalaSoft.MvvmLight.Messaging;
using ShortNoticeList.Message;
using ShortNoticeList.Presentation.Message;
using ShortNoticeList.Presentation.UserControls;
using ShortNoticeList.View;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace ShortNoticeList.Styles
{
    public partial class AppResources
    {
        static NotificationManager _notificationManager = new NotificationManager();

        static AppResources ()
        {
            // Senders must pass the same token, since MVVM Light delivers only to registrations
            // whose token matches.
            Messenger.Default.Register<OnCloseAlert>("AppResources", (alertToClose) =>
            {
                if (alertToClose?.Component is RadDesktopAlert alert)
                {
                    _notificationManager.Close(alert);
                }
            });

            Messenger.Default.Register<OnOpenAboutArgs>("AppResources", (x) =>
            {
                new AboutWindow().ShowDialog();
            });
            Messenger.Default.Register<OnOpenUriArgs>("AppResources", (x) =>
            {
                // Any exception from Process.Start is swallowed, so a URI that cannot be opened
                // does nothing visible.
                try { Process.Start(x.Uri); }
                catch { }
            });
        }



        public void OnCloseAlert(object o, RoutedEventArgs e)
        {         
            if(o is System.Windows.Controls.Button b)
            { 
                // The button sits inside the alert's visual tree, so the search climbs ancestors
                // until it meets a RadDesktopAlert.
                var alert =FindParent<RadDesktopAlert>(b);
                _notificationManager.Close(alert);
            }
        }

        private static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            // Get the parent of the child.
            var parentObject = VisualTreeHelper.GetParent(child);

            // Reaching the root without a match returns null; otherwise the recursion climbs one
            // level per call.
            if (parentObject == null)
                return null;

            // Check if the parent matches the type we're looking for.
            if (parentObject is T parent)
                return parent;

            // Parent didn't match, so get the parent of this parent.
            return FindParent<T>(parentObject);
        }



    }
}

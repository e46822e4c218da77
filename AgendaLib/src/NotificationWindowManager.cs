using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace AgendaLib
{
    /// <summary>
    /// Notification of the new online agenda (JCompoV3Manager.ShowNotificationNewAgenda): a desktop
    /// alert in the corner of the screen whose button opens the new agenda's welcome window for the
    /// licence. One alert at a time.
    /// </summary>
    public static class NotificationWindowManager
    {
        private static readonly RadDesktopAlertManager _manager = new RadDesktopAlertManager();

        public static void ShowNotification(string licence)
        {
            foreach (RadDesktopAlert shown in _manager.GetAllAlerts())
            {
                if (shown.Visibility == Visibility.Visible)
                    return;
            }

            RadDesktopAlert alert = new RadDesktopAlert { CanMove = false, ShowDuration = 10000 };
            Button btnDecouvrir = new Button { Content = "Découvrir", Margin = new Thickness(0, 8, 0, 0), HorizontalAlignment = HorizontalAlignment.Right };
            btnDecouvrir.Click += (s, e) =>
            {
                alert.Visibility = Visibility.Collapsed;
                Window.GetWindow(alert)?.Close();
                new WelcomeNewAgendaWindow(licence).ShowDialog();
            };
            StackPanel content = new StackPanel { Margin = new Thickness(12), Width = 280 };
            content.Children.Add(new TextBlock { Text = "Le nouvel agenda Cyvelix en ligne est disponible.", TextWrapping = TextWrapping.Wrap, FontWeight = FontWeights.Bold });
            content.Children.Add(btnDecouvrir);
            alert.Content = content;
            _manager.ShowAlert(alert);
        }
    }
}

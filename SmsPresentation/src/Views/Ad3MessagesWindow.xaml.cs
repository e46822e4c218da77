/*
 * Shows a movable modal ad window, opened by RouteManager.ShowAds for the SMSCONTACTS code. It is
 * forced topmost until its content first renders, so it opens in front without staying pinned.
 * Each of its two action buttons either opens the Models page or shows the conditions view, then
 * closes the window, which returns control to the ShowDialog caller.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OblaDor.Sms.Framework;
using OblaDor.Sms.Presentation;
using OblaDor.Sms.XClient.Service;
using PeltaTro.Office;
using PeltaTro.Online;
using PeltaTro.Sms;


namespace OblaDor.Sms.Presentation.Views
{
    /// <summary>
    /// Interaction logic for Ad3MessagesWindow.xaml
    /// </summary>
    public partial class Ad3MessagesWindow : Window
    {       
        public Ad3MessagesWindow(RouteInOut args)
        {
            InitializeComponent();

            // Caps the height at the primary screen's maximized height so tall content cannot push
            // the window off screen.
            this.MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
            this.Style = (Style)StyleManager.Resources["AppFontStyle"];
        }

        private void Window_Initialized(object sender, EventArgs e)
        {
            this.Topmost = true;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            this.Topmost = false;
        }

        /// <summary>
        /// Ramène la vue courante au premier plan
        /// </summary>
        public void BringToFront()
        {
            this.Activate();
        }

        private void RootWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // DragMove is only valid while the left button is down, which the check above
                // guarantees.
                this.DragMove();
            }
        }

        private void OnCloseWindow(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Border_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {

        }

        private void ChangeModels_Click(object sender, RoutedEventArgs e)
        {
            RouteManager.ToPage(Page.Models);
            this.Close();
        }

        private void ReadFAQ_click(object sender, RoutedEventArgs e)
        {
            RouteManager.ShowConditions();
            this.Close();
        }
    }
}

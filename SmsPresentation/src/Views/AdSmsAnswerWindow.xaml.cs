/*
 * Shows a movable modal ad window, opened by RouteManager.ShowAds for the SMSANSWER code.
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
    /// Interaction logic for AdSmsAnswerWindow.xaml
    /// </summary>
    public partial class AdSmsAnswerWindow : Window
    {       
        public AdSmsAnswerWindow(RouteInOut args)
        {
            InitializeComponent();

            this.MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
            // The style comes from StyleManager.Resources, so this constructor depends on that
            // dictionary having loaded and holding AppFontStyle.
            this.Style = (Style)StyleManager.Resources["AppFontStyle"];
        }

        private void Window_Initialized(object sender, EventArgs e)
        {
            // Topmost is set during initialization and cleared once the content renders, which
            // brings the window in front on opening without pinning it.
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
                // Only the left button drags the window, since DragMove requires that button to be
                // held.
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
    }
}

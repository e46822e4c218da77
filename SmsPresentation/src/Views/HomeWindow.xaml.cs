/*
 * Code-behind for the main window: it hands its Dispatcher to DispatcherService, caps its height,
 * applies the shared font style, and manages stacking, closing and mouse handling. It is made
 * topmost when initialized and released once its content renders, so it first appears above other
 * windows without staying there. Closing is turned into hiding unless WindowExtensions.IsModal
 * reports the window as modal.
 */
using System;
using OblaDor.Sms.Presentation.ViewModel;
using System.Windows;
using System.Windows.Input;
using OblaDor.Sms.Framework;

namespace OblaDor.Sms.Presentation.Views
{
    /// <summary>Logique d'interaction pour HomeWindow.xaml</summary>
    public partial class HomeWindow : Window
    {
        #region "HomeConstructors"
        public HomeWindow()
        {
            InitializeComponent();

            DispatcherService.Dispatcher = Dispatcher;
            // Limits the height to that of a maximized window on the primary screen.
            MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
            Style = StyleManager.Resources["AppFontStyle"] as Style;
        }
        #endregion "HomeConstructors"

        #region "WindowStyle"

        private void Window_Initialized(object sender, System.EventArgs e)
        {
            this.Topmost = true;
        }
        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
            this.Topmost = false;
        }
        #endregion "Window Style"

        #region "Events"
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Il ne faut pas pouvoir fermer la fenêtre car c'est la  fenêtre principale

            if (!OblaDor.Sms.Framework.WindowExtensions.IsModal(this))
            {
                e.Cancel = true;
                Visibility = Visibility.Hidden;
            }
           
        }
        public void BringToFront()
        {
            this.Activate();
        }
        #endregion "Events"

        #region "Drag And Drop"

        private void RootWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A double-click with any button toggles between Normal and Maximized, and a Minimized
            // state goes to Normal. The return keeps DragMove from running on that click.
            if (e.ClickCount == 2)
            {
                if (this.WindowState == WindowState.Normal)
                    this.WindowState = WindowState.Maximized;
                else
                    this.WindowState = WindowState.Normal;
                return;
            }

            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }

        #endregion
    }
}

/*
 * Code-behind for the login window: applies the shared font style, stays topmost from
 * initialization until its content renders so it opens above other windows, and turns close
 * requests into hiding.
 */
using System.ComponentModel;
using System.Windows;

namespace OblaDor.Sms.Presentation.Views
{
    /// <summary>
    /// Logique d'interaction pour LoginWindow.xaml
    /// </summary>
    public partial class LoginWindow : Window
    {
        public LoginWindow()
        {
            InitializeComponent();

            Style = StyleManager.Resources["AppFontStyle"] as Style;
        }

        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
            Topmost = false;
        }
        private void Window_Initialized(object sender, System.EventArgs e)
        {
            Topmost = true;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Every close, including a Close() call from code, is cancelled and becomes a hide.
            e.Cancel = true;
            Visibility = Visibility.Hidden;
        }
    }
}

/*
 * Code-behind for the message status window: applies the shared font style and, once the window
 * has loaded, lets a left-button press drag it.
 */
using System.Windows;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace OblaDor.Sms.Presentation.Views
{
    /// <summary>Logique d'interaction pour MessageStatusView.xaml</summary>
    public partial class MessageStatusView : Window
    {
        #region "Status/ View"

        private Regex _regex;

        public MessageStatusView()
        {
            InitializeComponent();
            // Matches any single character that is not a digit 0-9.
            _regex = new Regex("[^0-9]");
            Style = StyleManager.Resources["AppFontStyle"] as Style;
        }
        #endregion

        #region "Drag And Drop"
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            MouseLeftButtonDown += (object o, MouseButtonEventArgs arg) => { DragMove(); };
        }
        #endregion
    }
}

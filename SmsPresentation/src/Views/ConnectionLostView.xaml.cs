/*
 * Code-behind for the connection-lost window: applies the shared font style and, once loaded, lets
 * a left-button press anywhere on it drag the window.
 */
using System.Timers;
using System.Windows;
using System.Windows.Input;

namespace OblaDor.Sms.Presentation.Views
{
    /// <summary>Logique d'interaction pour ConnectionLostView.xaml</summary>
    public partial class ConnectionLostView : Window
    {
        #region ConnectionLostView

        public ConnectionLostView()
        {
            InitializeComponent();
            Style = StyleManager.Resources["AppFontStyle"] as Style;
        }
        #endregion ConnectionLostView

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The handler is attached on Loaded, so dragging works only after the window has
            // loaded.
            MouseLeftButtonDown += (object o, MouseButtonEventArgs arg) => { DragMove(); };
        }
    }
}

/*
 * Code-behind for the wait window: applies the shared font style and, once loaded, lets a
 * left-button press drag the window.
 */
using System.Windows;
using System.Windows.Input;

namespace OblaDor.Sms.Presentation.Views
{
    /// <summary>Logique d'interaction pour WaitView.xaml</summary>
    public partial class WaitView : Window
    {
        #region "Constructor"
        public WaitView()
        {
            InitializeComponent();
            // Assigned after InitializeComponent, so this local value replaces any style set in
            // the XAML.
            Style = StyleManager.Resources["AppFontStyle"] as Style;
        }
        #endregion

        #region "Drag and drop"

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            MouseLeftButtonDown += (object o, MouseButtonEventArgs arg) => { DragMove(); };
        }

        #endregion
    }
}

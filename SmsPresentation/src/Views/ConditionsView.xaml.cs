/*
 * Code-behind for the conditions window, which applies the shared font style and turns every close
 * request into hiding so the same instance can be shown again.
 */
using System.Windows;
using System.ComponentModel;
using OblaDor.Sms.Presentation.ViewModel;

namespace OblaDor.Sms.Presentation.Views
{
    /// <summary>Logique d'interaction pour ConditionsView.xaml</summary>
    public partial class ConditionsView : Window
    {
        #region "ConditionsViewConstructors"

        public ConditionsView()
        {
            InitializeComponent();
            Style = StyleManager.Resources["AppFontStyle"] as Style;
        }

        #endregion "ConditionsViewConstructors"

        #region "Drag And Drop"

        private void ConditionsWindow_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling the close keeps the window object alive, and hiding gives the user the
            // visual effect of closing.
            e.Cancel = true;
            Visibility = Visibility.Hidden;
        }

        #endregion "Drag And Drop"
    }
}

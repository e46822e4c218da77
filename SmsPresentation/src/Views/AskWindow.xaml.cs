/*
 * Code-behind for the yes/no question window: applies the shared font style and lets the user drag
 * the window.
 */
using System.Windows;
using System.Windows.Input;

namespace OblaDor.Sms.Presentation.Views
{
    /// <summary>Logique d'interaction pour AskView.xaml</summary>
    public partial class AskWindow : Window
    {
        #region AskView


        public AskWindow()
        {
            InitializeComponent();
            Style = StyleManager.Resources["AppFontStyle"] as Style;
        }
        #endregion AskView

        #region "Drag And Drop"
        private void AskView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, so presses of other buttons are ignored
            // here.
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }
        #endregion
    }
}

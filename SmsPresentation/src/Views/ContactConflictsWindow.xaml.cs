/*
 * Code-behind for the contact-conflict window, which applies the shared font style and hides
 * itself when its button is clicked.
 */
using OblaDor.Sms.Entity.Contact;
using System.Windows;

namespace OblaDor.Sms.Presentation.Views
{
    /// <summary>Logique d'interaction pour ContactConflictsWindow.xaml</summary>
    public partial class ContactConflictWindow : Window
    {
        #region ContactConflictWindow

        public ContactConflictWindow()
        {
            InitializeComponent();
            Style = StyleManager.Resources["AppFontStyle"] as Style;
        }

        #endregion ContactConflictWindow

        #region "Action View"
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Hiding rather than closing lets the same window instance be shown again.
            Visibility = Visibility.Hidden;
        }
       
        #endregion
    }
}

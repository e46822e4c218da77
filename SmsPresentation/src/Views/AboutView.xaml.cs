using System.ComponentModel;
using System.Windows;

namespace OblaDor.Sms.Presentation.Views
{
    /// <summary>
    /// The product's version, install folder and server; RouteManager shows it and it hides
    /// itself on closing, like ConditionsView, so it can be shown again.
    /// </summary>
    public partial class AboutView : Window
    {
        public AboutView()
        {
            InitializeComponent();
        }

        private void AboutWindow_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Visibility = Visibility.Hidden;
        }
    }
}

/*
 * Last wizard page, offering two actions: opening the account window for the licence held by the
 * CreationCompteViewModel data context, or opening the agenda web address.
 */
using AgendaLib.ViewModels;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace AgendaLib.UserControls
{
    /// <summary>
    /// Logique d'interaction pour ucFinishWizPage.xaml
    /// </summary>
    public partial class ucFinishWizPage : UserControl
    {
        public ucFinishWizPage()
        {
            InitializeComponent();
        }

        private void btnAccount_Click(object sender, RoutedEventArgs e)
        {
            // Shown modally, so this handler waits here until the account window closes.
            AccountWindow w = new AccountWindow((this.DataContext as CreationCompteViewModel).LicenceCyvelix, true);
            w.ShowDialog();
        }

        private void btnWeb_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(new ProcessStartInfo(Constants.BASE_URI_AGENDA));
        }

    }
}

using System.Windows;

namespace AgendaLib
{
    /// <summary>
    /// Presentation of the new online agenda (JCompoV3Manager.ShowWelcomeNewAgenda); its button
    /// opens the account creation wizard of the licence.
    /// </summary>
    public partial class WelcomeNewAgendaWindow : Window
    {
        private readonly string _licence;

        public WelcomeNewAgendaWindow(string licence)
        {
            _licence = licence;
            InitializeComponent();
        }

        private void btnCreationCompte_Click(object sender, RoutedEventArgs e)
        {
            Hide();
            new CreationCompteWizard(_licence).ShowDialog();
            Close();
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

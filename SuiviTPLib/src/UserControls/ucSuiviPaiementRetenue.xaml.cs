using System.Windows.Controls;

namespace SuiviTPLib.UserControls
{
    /// <summary>
    /// Logique d'interaction pour ucSuiviPaiementRetenue.xaml : paiements ponctuels et retenues
    /// sans facture des virements.
    /// </summary>
    public partial class ucSuiviPaiementRetenue : UserControl
    {
        public ucSuiviPaiementRetenue()
        {
            InitializeComponent();
        }
    }
}

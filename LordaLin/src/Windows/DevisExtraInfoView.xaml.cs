using System.Windows;

namespace LordaLin.Windows
{
    /// <summary>
    /// Logique d'interaction pour DevisExtraInfoView.xaml
    /// </summary>
    public partial class DevisExtraInfoView : Window
    {
        public DevisExtraInfoView()
        {
            // Builds the named children from the XAML, so must run before any of them is touched.
            InitializeComponent();
        }
    }
}

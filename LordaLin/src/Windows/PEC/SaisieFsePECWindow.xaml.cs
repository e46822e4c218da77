/*
 * Dialog whose validate button sets DialogResult to true, so the caller's ShowDialog returns true,
 * and then closes the window.
 */
using MahApps.Metro.Controls;
using System.Windows;
using LordaLin.ViewModel;

namespace LordaLin.Windows.PEC
{
    /// <summary>
    /// Logique d'interaction pour SaisieFsePECWindow.xaml
    /// </summary>
    public partial class SaisieFsePECWindow : MetroWindow
    {
        public SaisieFsePECWindow()
        {
            InitializeComponent();
        }

        private void BtnValid_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            Close();
        }
    }
}

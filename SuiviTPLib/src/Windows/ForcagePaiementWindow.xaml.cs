/*
 * Modal dialog where Forcer confirms by setting DialogResult to true, Exit closes with no result,
 * and a button named btnMaxWin is hidden once the content has rendered.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace SuiviTPLib.Windows
{
    /// <summary>
    /// Logique d'interaction pour ForcagePaiementWindow.xaml
    /// </summary>
    public partial class ForcagePaiementWindow : Window
    {
        public ForcagePaiementWindow()
        {
            InitializeComponent();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The lookup runs after rendering so the visual tree holding the button exists; if no
            // match is found, nothing changes.
            Button btn = this.ChildrenOfType<Button>().FirstOrDefault(x => x.Name == "btnMaxWin");

            if (btn != null)
                btn.Visibility = Visibility.Hidden;
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnForcer_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog, which then returns
            // true.
            DialogResult = true;
        }

        private void dtForcage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }


    }
}

/*
 * Builds the tooth choice when the window loads, with one row of check boxes per group in Groupes.
 * Each box starts checked when its number is already in the view model's ListeDentsWorking, and
 * its Checked and Unchecked handlers add the number to that list or remove it.
 */
using System.Windows;
using System.Windows.Controls;
using AssistCcamLib.ViewModels;

namespace AssistCcamLib
{
    /// <summary>
    /// Choix des dents de l'assistant radio : chaque case ajoute ou retire son numéro de
    /// ListeDentsWorking ; Valider/Annuler passent par les commandes du view model.
    /// </summary>
    public partial class wndSelectionDent : Window
    {
        /// <summary>Arcades (1, 2), sextants (3 à 8), quadrants, dents permanentes puis temporaires.</summary>
        private static readonly int[][] Groupes =
        {
            new[] { 1, 2 },
            new[] { 3, 4, 5, 6, 7, 8 },
            new[] { 10, 20, 30, 40 },
            new[] { 18, 17, 16, 15, 14, 13, 12, 11, 21, 22, 23, 24, 25, 26, 27, 28 },
            new[] { 48, 47, 46, 45, 44, 43, 42, 41, 31, 32, 33, 34, 35, 36, 37, 38 },
            new[] { 55, 54, 53, 52, 51, 61, 62, 63, 64, 65 },
            new[] { 85, 84, 83, 82, 81, 71, 72, 73, 74, 75 },
        };

        public wndSelectionDent()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as AssistantRadioViewModel;
            // Without an AssistantRadioViewModel as DataContext, no check box is built.
            if (vm == null)
            {
                return;
            }

            foreach (var groupe in Groupes)
            {
                var ligne = new WrapPanel();
                foreach (int num in groupe)
                {
                    // D2 pads to two digits, so group 1 shows "01". IsChecked is set before the
                    // handlers are attached, so building the box changes nothing in the list.
                    var chk = new CheckBox { Content = num.ToString("D2"), Margin = new Thickness(2), IsChecked = vm.ListeDentsWorking.Contains(num) };
                    // The Contains test keeps each number at most once in ListeDentsWorking.
                    chk.Checked += (s, a) => { if (!vm.ListeDentsWorking.Contains(num)) vm.ListeDentsWorking.Add(num); };
                    chk.Unchecked += (s, a) => vm.ListeDentsWorking.Remove(num);
                    ligne.Children.Add(chk);
                }
                this.lstGroupes.Items.Add(ligne);
            }
        }
    }
}

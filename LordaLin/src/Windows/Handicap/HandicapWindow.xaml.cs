/*
 * Resets the HandicapViewModel once the window's content has rendered; if the DataContext is null
 * or of any other type, nothing is reset.
 */
using MahApps.Metro.Controls;
using System;
using System.Windows;
using LordaLin.ViewModel;
using LordaLin.ViewModel.Handicap;

namespace LordaLin.Windows.Handicap
{
    /// <summary>
    /// Logique d'interaction pour HandicapWindow.xaml
    /// </summary>
    public partial class HandicapWindow : MetroWindow
    {
        public HandicapWindow()
        {
            InitializeComponent();
        }
        private void MetroWindow_ContentRendered(object sender, EventArgs e)
        {
            if (this.DataContext is HandicapViewModel vm)
            {
                vm.ResetData();
            }
        }
    }
}

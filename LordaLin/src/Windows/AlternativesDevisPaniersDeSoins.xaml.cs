/*
 * A window whose closing is held back until its view model has saved any pending changes.
 */
using PeltaTro.EntitiesV3;
using Cyvelix.Presentation.Controls;
using Cyvelix.Presentation.Helpers;
using MahApps.Metro.Controls;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace LordaLin.Windows
{
    /// <summary>
    /// Interaction logic for AlternativesDevisPaniersDeSoins.xaml
    /// </summary>
    public partial class AlternativesDevisPaniersDeSoins : MetroWindow
    {
        public AlternativesDevisPaniersDeSoins()
        {
            InitializeComponent();
        }


        /// <summary>
        /// A Closing handler cannot await, so the close is cancelled first and retried after the
        /// asynchronous save. If SaveDataAsync returns true, Close is marshalled back to the UI
        /// thread; this raises Closing again, which lets the close through once SaveNeeded is
        /// false. If it returns false, the window stays open. Without a matching view model,
        /// closing proceeds normally.
        /// </summary>
        private void AlternativesWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var VM = DataContext as ViewModel.AlternativesDevisViewModel;
            if (VM != null && VM.SaveNeeded)
            {
                e.Cancel = true;
                Task.Run(async () =>
                {
                    if (await VM.SaveDataAsync())
                        GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            Close();
                        });
                });
            }
        }
        private void SaveQuitButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

    }
}

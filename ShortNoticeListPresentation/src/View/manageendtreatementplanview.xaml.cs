/*
 * Dialog for the end of a treatment plan that lists future appointments with checkboxes and lets
 * the user remove the selected ones. Messenger handlers, run on the UI thread through the
 * Dispatcher, react to init failure, the final result, row selection changes and the start and end
 * of waits. The select-all checkbox and the rows stay in step: SelectAll_Click pushes the checkbox
 * state to every row, while selection messages push a row-derived state back to the checkbox.
 * Closing sets DialogResult from operationSuccess, and OnClosed unregisters every handler of this
 * instance.
 */
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using PeltaTro.OblaDor;
using Cyvelix.Presentation.Controls;
using Cyvelix.Presentation.Managers;
using Cyvelix.WebApi.Client.Resources;
using ShortNoticeList.Helpers;
using ShortNoticeList.Message;
using ShortNoticeList.Model;
using ShortNoticeList.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;




namespace ShortNoticeList.View
{
    /// <summary>
    /// Logique d'interaction pour manageendtreatementplanview.xaml
    /// </summary>
    public partial class ManageEndTreatementPlanView : Window
    {
        /// <summary>
        /// Result passed back to the caller; false unless a result message without Failed arrives.
        /// </summary>
        private bool operationSuccess = false;
        private Window _currentWaitWindow = null;
        /// <summary>
        /// True while SelectAll_Click updates rows, so selection messages in that span are dropped
        /// and do not overwrite the checkbox.
        /// </summary>
        private bool selectAllTransactionRunning = false;

        public ManageEndTreatementPlanView()
        {
            InitializeComponent();
            // Shows an error dialog, then closes with a false result.
            Messenger.Default.Register<ManageEndTreatementPlanInitFailedArgs>(this, e =>
             {
                 this.Dispatcher.BeginInvoke((Action)(() =>
                 {
                     MessageControlManager.ShowJDialog(IntPtr.Zero, "fin de traitement", "Une erreur s'est produite à la lecture des données", MsgType.Error, new[] { MsgResponse.OK }, MsgResponse.None);
                     DialogResult = false;
                     Close();
                 }));
             });

            // A failed result shows the error first, then closes any wait window and the dialog,
            // with Failed deciding the result.
            Messenger.Default.Register<ManageEndTreatementPlanArgs>(this, e =>
             {
                 this.Dispatcher.BeginInvoke((Action)(() =>
                 {
                     if (e.Failed)
                     {
                         MessageControlManager.ShowJDialog(IntPtr.Zero, "Rappel de patient", "Une erreur s'est produite à la création du rappel", MsgType.Error, new[] { MsgResponse.OK }, MsgResponse.None);
                     }

                     if (_currentWaitWindow != null)
                         _currentWaitWindow.Close();

                     operationSuccess = !e.Failed;
                     Close();
                 }));
             });

            Messenger.Default.Register<OnFutureAppSelectionChangedEventArgs>(this, e =>
             {
                 // Checked on the sender's thread before marshaling, so the check sees the flag as
                 // it is during the bulk update.
                 if (!selectAllTransactionRunning)
                 {
                     this.Dispatcher.BeginInvoke((Action)(() =>
                     {
                         // The checkbox takes the state carried by the message, and the remove
                         // button is updated from it.
                         cbSelectAll.IsChecked = e.SelectionState;
                         ManageAddAndRemoveActionState();
                     }));
                 }
             });

            // Opens a modal wait window only if none is open; ShowDialog runs a nested message
            // loop, so the finish handler can still close it.
            Messenger.Default.Register<ManageEndTreatementWaitStartedEventArgs>(this, e =>
             {
                 this.Dispatcher.BeginInvoke((Action)(() =>
                 {
                     if (_currentWaitWindow == null)
                     {
                         _currentWaitWindow = new WaitWindow();
                         _currentWaitWindow.ShowDialog();
                     }
                 }));
             });

            Messenger.Default.Register<ManageEndTreatementWaitFinishedEventArgs>(this, e =>
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                 {
                     if (_currentWaitWindow != null)
                     {
                         _currentWaitWindow.Close();
                         _currentWaitWindow = null;

                         // Reloads appointments only when a wait window was open and the message
                         // asks for a reload.
                         if (e.Reload)
                         {
                             ((ManageEndTreatementPlanViewModel)this.DataContext).ReloadAppointements();
                         }


                     }
                 }));
            });
        }

        /// <summary>
        /// Sends only the selected rows to the view model; a false result shows an error dialog,
        /// and an exception ends the handler with no dialog.
        /// </summary>
        private async void UnBindAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var removed = await ((ManageEndTreatementPlanViewModel)DataContext).RemoveAppointementsAsync(CurrentItemsInGrid.Where(x => x.IsSelected).ToList());
                if (!removed)
                    MessageControlManager.ShowJDialog(IntPtr.Zero, "Suppression des rdv sélectionnés", "Une erreur s'est produite", MsgType.Error, new[] { MsgResponse.OK }, MsgResponse.None);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Builds a fresh list on each read from the grid's items, keeping only
        /// SelectableRdvViewModel rows and skipping any other item type.
        /// </summary>
        private List<SelectableRdvViewModel> CurrentItemsInGrid
        {
            get
            {
                var result = new List<SelectableRdvViewModel>();
                try
                {
                    foreach (var row in _futureAppGrid.Items)
                    {
                        var vm = row as SelectableRdvViewModel;
                        if (vm != null)
                            result.Add(vm);
                    }
                }
                catch
                {
                    // If reading the items throws, an empty list is returned instead of a partial
                    // one.
                    result.Clear();
                }
                return result;
            }
        }

        private void SelectAll_Click(object sender, RoutedEventArgs e)
        {
            // Set before any row changes and cleared in finally, so an exception still clears it.
            selectAllTransactionRunning = true;
            try
            {
                var viewModel = (ManageEndTreatementPlanViewModel)DataContext;
                var cbChecked = cbSelectAll.IsChecked;
                if (cbChecked.HasValue)
                {
                    // All is used only to visit every row: the lambda always returns true, so none
                    // is skipped.
                    CurrentItemsInGrid.All(x =>
                     {
                         x.IsSelected = cbSelectAll.IsChecked.Value;
                         return true;
                     });

                    ManageAddAndRemoveActionState();
                }
            }
            catch { }
            finally
            {
                selectAllTransactionRunning = false;
            }
        }

        private void ManageAddAndRemoveActionState()
        {
            // The button is disabled only when the checkbox is false: null (mixed rows) or true
            // enables it, so IsChecked null gives enabled and false gives disabled.
            _btRemoveRdv.IsEnabled = !cbSelectAll.IsChecked.HasValue || cbSelectAll.IsChecked.Value;
        }

        /// <summary>
        /// A double click toggles between maximized and normal; a single left press drags the
        /// window, and DragMove requires the left button to be down.
        /// </summary>
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                if (WindowState == WindowState.Normal)
                    WindowState = WindowState.Maximized;
                else
                    WindowState = WindowState.Normal;
            }
            else if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Every close, including the init-failure path, ends with DialogResult equal to
        /// operationSuccess.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            DialogResult = operationSuccess;
            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            // Removes all of this instance's registrations, so later messages no longer reach a
            // closed window.
            Messenger.Default.Unregister(this);
            base.OnClosed(e);
        }
    }
}

/*
 * Window that waits for messages from its view model and closes itself with a success or failure
 * result. Four Messenger registrations marshal their work onto the UI thread: start and finish
 * messages open and close a modal wait window, and the result or init-failure message sets
 * operationSuccess and closes the window. OnClosing copies operationSuccess into DialogResult,
 * which is what the caller of ShowDialog gets back.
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
using System.Windows;
using System.Windows.Input;



namespace ShortNoticeList.View
{
    /// <summary>
    /// Logique d'interaction pour manageappointementassignementview.xaml
    /// </summary>
    public partial class ManageAppointementAssignementView : Window
    {
        /// <summary>
        /// Starts false, so any close that no result message explains reports failure.
        /// </summary>
        private bool operationSuccess = false;
        /// <summary>
        /// Only one wait window at a time; null means none is open.
        /// </summary>
        private Window _currentWaitWindow = null;

        public ManageAppointementAssignementView()
        {
            InitializeComponent();
            // Messages can arrive on any thread, so each handler hands its work to this window's
            // Dispatcher.
            Messenger.Default.Register<ManageAppointementAssignationInitFailedArgs>(this, e =>
            {
                this.Dispatcher.BeginInvoke((Action)( () =>
                {
                    operationSuccess = false;
                    Close();
                }));
            });

            Messenger.Default.Register<ManageAssignAppointementArgs>(this, e =>
             {
                 this.Dispatcher.BeginInvoke((Action)(() =>
                 {
                     if (_currentWaitWindow != null)
                         _currentWaitWindow.Close();

                     // Failed true gives false, which OnClosing turns into the dialog result.
                     operationSuccess = !e.Failed;
                     Close();
                 }));
             });

            Messenger.Default.Register<ManageAssignementStartedEventArgs>(this, e =>
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    if (_currentWaitWindow == null)
                    {
                        _currentWaitWindow = new WaitWindow();
                        // ShowDialog runs a nested message loop, so later BeginInvoke callbacks,
                        // such as the finish handler, still run and can close this window.
                        _currentWaitWindow.ShowDialog();
                    }
                }));
            });

            // Nulls the field after closing, so the next start message can open a new wait window.
            Messenger.Default.Register<ManageAssignementFinishedEventArgs>(this, e =>
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    if (_currentWaitWindow != null)
                    {
                        _currentWaitWindow.Close();
                        _currentWaitWindow = null;
                    }
                }));
            });
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A double click toggles between maximized and normal; a single left press drags the
            // window, and DragMove requires the left button to be down.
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
        /// DialogResult is set on every close, whatever triggered it.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            DialogResult = operationSuccess;
            base.OnClosing(e);
        }

        private void _futureAppGrid_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangeEventArgs e)
        {

        }
    }
}

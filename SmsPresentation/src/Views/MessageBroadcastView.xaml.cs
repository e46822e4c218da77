/*
 * Code-behind for the broadcast window. It binds to a ModelEditorViewModel and closes itself on
 * that view model's BroadcastCanceled or BroadcastDone events, recording the outcome in
 * OperationDone and OperationSucceded. Because the Closing handler cancels the close and hides the
 * window, Close() here only hides it, and the caller can still read both flags afterwards.
 */
using OblaDor.Sms.Presentation.ViewModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Text.RegularExpressions;
using OblaDor.Sms.Framework;

namespace OblaDor.Sms.Presentation.Views
{
    /// <summary>Logique d'interaction pour MessageBroadcastView.xaml</summary>
    public partial class MessageBroadcastView : Window
    {
        #region "MessageBroadCastView"

        private Regex _regex;

        public MessageBroadcastView()
        {
            InitializeComponent();
            // Matches any single character that is not a digit 0-9.
            _regex = new Regex("[^0-9]");

            Style = StyleManager.Resources["AppFontStyle"] as Style;
        }
        public MessageBroadcastView(ModelEditorViewModel dataContext)
        {
            InitializeComponent();
            _regex = new Regex("[^0-9]");

            Style = StyleManager.Resources["AppFontStyle"] as Style;
            SetDataContext(dataContext);
        }

        private void SetDataContext(ModelEditorViewModel vm)
        {
            DataContext = vm;
            CloseEventsConnect(vm);
        }

        private void CloseEventsConnect(ModelEditorViewModel vm)
        {
            // A null view model leaves DataContext null and wires no close events.
            if (vm != null)
            {
                // Cancelling sets only OperationDone, leaving OperationSucceded at its earlier
                // value, which is false by default.
                vm.BroadcastCanceled += new ModelEditorViewModel.DelegateBroadcastCanceled(() => { OperationDone = false; Close(); });
                vm.BroadcastDone += new ModelEditorViewModel.DelegateBroadcastDone((bool success) => { CloseWhenDone(success); });
            }
        }

        private void CloseWhenDone(bool success)
        {
            // BroadcastDone may be raised off the UI thread. In that case the call is queued to
            // the Dispatcher asynchronously, and this method runs again there and passes the
            // check.
            if (!Dispatcher.CheckAccess())
            {
                // si on n'est pas dans le thread principal, on relaie l'interaction à partir du thread principal
                Dispatcher.BeginInvoke(new System.Action(() => { CloseWhenDone(success); }));
                return;
            }

            OperationDone = true;
            OperationSucceded = success;
            Close();
        }

        public bool OperationDone { get; set; }
        public bool OperationSucceded { get; set; }

        #endregion "MessageBroadCastView"

        #region "Drag And Drop"

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            MouseLeftButtonDown += (object o, MouseButtonEventArgs arg) => { DragMove(); };
        }
        #endregion

        private void BroadcastView_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Visibility = Visibility.Hidden;
        }
    }
}

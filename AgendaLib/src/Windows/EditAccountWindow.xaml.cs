/*
 * A WPF dialog for editing an account that closes itself or shows a message box when messages
 * arrive under the AccountManagerViewModel EDIT_ACCOUNT token, and whose exit button runs
 * AnnulerGridCommand before closing.
 */
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using JCFrameworkUILib.MessageBox;
using JCFrameworkUILib.UserControls;

namespace AgendaLib.Windows
{
    public partial class EditAccountWindow : Window
    {
        public EditAccountWindow()
        {
            InitializeComponent();

            // Only messages sent with this token reach the window; the handler ignores them unless
            // the window is loaded.
            Messenger.Default.Register<JCloseMessage>(this, AgendaLib.ViewModels.AccountManagerViewModel.EDIT_ACCOUNT, msg =>
            {
                if (IsLoaded)
                {
                    // msg.Content becomes the value that ShowDialog returns to the caller.
                    this.DialogResult = msg.Content;
                    this.Close();
                }
            });

            Messenger.Default.Register<JCDialogMessage>(this, AgendaLib.ViewModels.AccountManagerViewModel.EDIT_ACCOUNT, msg =>
            {
                if (IsLoaded)
                {
                    var res = JCMessageBoxResult.None;
                    res = JCMessageBox.Show(this, msg.Content, msg.Caption, msg.Button, msg.Icon, true);
                    // The chosen button is passed back to the sender through the message's
                    // callback.
                    msg.ProcessCallback(res);
                }
            });
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as ViewModels.AccountManagerViewModel).AnnulerGridCommand?.Execute(null);
            this.Close();
        }

        private void Window_ContentRendered(object sender, System.EventArgs e)
        {

        }
    }
}

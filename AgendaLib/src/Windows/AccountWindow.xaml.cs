using System.Windows;
using AgendaLib.Helpers;
using AgendaLib.ViewModels;
using GalaSoft.MvvmLight.Messaging;
using JCFrameworkUILib.MessageBox;
using PeltaTro.EntitiesV3;

namespace AgendaLib
{
    /// <summary>
    /// The accounts of a licence. It works with the access token stored at the last sign-in; when
    /// the caller has not just signed in (isConnected false), the sign-in window opens first.
    /// </summary>
    public partial class AccountWindow : Window
    {
        private readonly string _licence;
        private readonly bool _isConnected;

        public AccountWindow(string licence, bool isConnected)
        {
            InitializeComponent();
            _licence = licence;
            _isConnected = isConnected;
            DataContext = new AccountManagerViewModel { LicenceCyvelix = licence };
            Messenger.Default.Register<JCDialogMessage>(this, AccountManagerViewModel.ACCOUNT_MANAGER, msg =>
                msg.ProcessCallback(JCMessageBox.Show(this, msg.Content, msg.Caption, msg.Button, msg.Icon, true)));
            Closed += (s, e) => Messenger.Default.Unregister(this);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_isConnected && new ConnexionWindow(_licence, false) { Owner = this }.ShowDialog() != true)
            {
                Close();
                return;
            }
            var vm = (AccountManagerViewModel)DataContext;
            CabinetDetails details = new CabDetailManager(_licence).Load();
            if (details != null)
            {
                vm.AccessToken = details.Datas;
                vm.RefreshToken = details.DatasRefresh;
            }
            vm.RefreshDataCommand.Execute(null);
        }
    }
}

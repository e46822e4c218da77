/*
 * Code-behind for a Telerik grid of accounts whose DataContext is an AccountManagerViewModel. Row
 * buttons select their row, then either open EditAccountWindow on the view model or run its delete
 * command. The add button builds a preset account and opens the same dialog, and RowLoaded colours
 * each row by account status.
 */
using AgendaLib.ViewModels;
using AgendaLib.Models;
using AgendaLib.Windows;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace AgendaLib.UserControls
{
    public partial class ucAccountManagerGrid : UserControl
    {
        private SolidColorBrush noActifBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFBF4B"));

        public ucAccountManagerGrid()
        {
            InitializeComponent();
        }

        private void btnRefreshGrid_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnUpdateUser_Click(object sender, RoutedEventArgs e)
        {
            // ParentOfType walks up from the button to its enclosing grid row; a button outside a
            // row yields null, and the click then does nothing.
            GridViewRow row = (sender as Button).ParentOfType<GridViewRow>();
            var vm = this.DataContext as AccountManagerViewModel;

            if (row != null)
            {
                row.IsSelected = true;
                var modifVMV = new EditAccountWindow();
                // The dialog gets the whole view model rather than the row's account, and
                // ShowDialog blocks until the window closes.
                modifVMV.DataContext = vm;
                modifVMV.Owner = Window.GetWindow(this);
                modifVMV.ShowDialog();
            }
        }

        private void btnAddAccount_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as AccountManagerViewModel;

            AccountVM account = new AccountVM();

            account.UserName = "@" + vm.LicenceCyvelix;
            account.RoleVM = new RoleVM() { RoleCode = RoleVM.ASSISTANTE, RoleName = RoleVM.ASSISTANTE };

            account.LicenceCyvelix = vm.LicenceCyvelix;
            account.IsValidate = true;
            account.EmailConfirmed = true;
            // Each setter above marked the account dirty, so clearing the flag last makes it start
            // clean. RoleVM was still null when UserName was set, so Email is not filled from it.
            account.IsDirty = false;

            vm.ListeAccount.Add(account);

            var modifVMV = new EditAccountWindow();
            vm.AccountSelected = account;
            modifVMV.DataContext = vm;
            modifVMV.Owner = Window.GetWindow(this);
            modifVMV.ShowDialog();
        }

        private void btnDeleteUser_Click(object sender, RoutedEventArgs e)
        {
            GridViewRow row = (sender as Button).ParentOfType<GridViewRow>();
            var vm = this.DataContext as AccountManagerViewModel;
            
            if (row != null)
            {
                row.IsSelected = true;
                // The command receives vm.AccountSelected, not the row's item, and the call is
                // skipped when the view model has no command.
                vm.DeleteAccountCommand?.Execute(vm.AccountSelected);
            }
        }

        private void gdAccounts_RowLoaded(object sender, RowLoadedEventArgs e)
        {
            try
            {
                // Accounts with IsValidate false get the fixed highlight brush whatever their
                // position, while the others alternate between AliceBlue and White. Every branch
                // assigns a brush, so no row keeps a colour from an earlier load.
                if (e.DataElement != null && (e.DataElement as AccountVM).IsValidate == false)
                    e.Row.Background = noActifBrush;
                else if (e.Row.IsAlternating)
                {
                    e.Row.Background = Brushes.AliceBlue;
                }
                else
                {
                    e.Row.Background = Brushes.White;
                }
            }
            catch
            {

            }

        }
    }
}

/*
 * Account-editing form bound to an AccountManagerViewModel. For a selected account with a blank
 * Id, it opens the password fields on load and hides their toggle, and ExecuteValidation pushes
 * every field to the source so errors appear. A button shows or hides the password fields, with
 * btnPwd.Tag holding "0" or "1" as the state that IsChangingPassword reads. Role changes and
 * confirmation edits clear errors or mark the account dirty, so that the ErrorContainer stays in
 * step.
 */
using AgendaLib.Helpers;
using System.Windows;
using AgendaLib.ViewModels;
using System.Windows.Controls;
using JCFrameworkUILib.Validations;
using AgendaLib.Models;

namespace AgendaLib.UserControls
{
    /// <summary>
    /// Logique d'interaction pour ucEditAccount.xaml
    /// </summary>
    public partial class ucEditAccount : ValidationUserControl, IPasswordControl
    {

        public ucEditAccount()
        {
            InitializeComponent();
        }

        private void ucEditAccount_Loaded(object sender, RoutedEventArgs e)
        {
            var accVM = this.DataContext as AccountManagerViewModel;
            // A blank Id means the account needs a password. The toggle is run once to show the
            // fields, then hidden so they cannot be closed again.
            if (accVM != null && accVM.AccountSelected != null && string.IsNullOrWhiteSpace(accVM.AccountSelected.Id))
            {
                btnPwd_Click(null, null);
                btnPwd.Visibility = Visibility.Collapsed;
            }
        }

        public void ExecuteValidation()
        {
            var accVM = this.DataContext as AccountManagerViewModel;
            if (accVM != null && accVM.AccountSelected != null && string.IsNullOrWhiteSpace(accVM.AccountSelected.Id))
            {
                // Forces each binding to write its current value to the source, so validation also
                // runs on fields the user never touched; only done for a blank-Id account.
                ucLoginEditor.txtLogin.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                txtLastname.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                txtFirstname.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                txtEmail.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                // For the password box it is the Tag binding, not Password, that is pushed here.
                tbPassword.GetBindingExpression(PasswordBox.TagProperty).UpdateSource();
            }

        }


        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as AccountManagerViewModel).AnnulerGridCommand?.Execute(null);
            // Runs the view model's cancel command, when it has one, before closing the hosting
            // window.
            Window.GetWindow(this).Close();
        }

        private void btnPwd_Click(object sender, RoutedEventArgs e)
        {
            // Both boxes and their Tags are reset whichever way the toggle goes, so switching
            // leaves no earlier password behind.
            tbPassword.Password = null;
            tbPasswordConf.Password = null;
            tbPassword.Tag = null;
            tbPasswordConf.Tag = null;
            // Tag "0" means the fields are hidden: this branch shows them and sets "1", and the
            // else branch does the reverse.
            if (btnPwd.Tag.ToString() == "0")
            {
                tbPassword.Visibility = Visibility.Visible;
                tbPasswordConf.Visibility = Visibility.Visible;
                lbPassword.Visibility = Visibility.Visible;
                lbPasswordConf.Visibility = Visibility.Visible;
                btnPwd.Content = "Annuler la modification";
                btnPwd.Tag = "1";
            }
            else
            {
                tbPassword.Visibility = Visibility.Collapsed;
                tbPasswordConf.Visibility = Visibility.Collapsed;
                lbPassword.Visibility = Visibility.Collapsed;
                lbPasswordConf.Visibility = Visibility.Collapsed;
                btnPwd.Content = "Modifier le mot de passe";
                btnPwd.Tag = "0";
                // On rafraichit pour enlever les erreurs explicitement
                ErrorContainer.ClearPropertyErrors("AccountSelected.Password");
                ErrorContainer.ClearPropertyErrors("AccountSelected.ConfirmPassword");

            }
        }

        private void tbPasswordConf_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // On marque le compte en dirty pour déclancher la validation
            var accVM = this.DataContext as AccountManagerViewModel;
            if (accVM != null && accVM.AccountSelected != null)
            {
                // Only the confirmation box does this; the flag is set on every keystroke.
                accVM.AccountSelected.IsDirty = true;
            }
        }

        #region IPasswordControl
        public string GetConfirmPassword()
        {
            return tbPasswordConf.Password;
        }

        public string GetPassword()
        {
            return tbPassword.Password;
        }

        public bool IsChangingPassword()
        {
            // True only while the password fields are shown, after btnPwd_Click has set Tag to
            // "1".
            return btnPwd.Tag.ToString() == "1";
        }

        public bool IsPasswordValidatorIsValid()
        {
            return pwdValidator.IsValid;
        }

        #endregion

        private void comboRole_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var accVM = this.DataContext as AccountManagerViewModel;
            // For any role other than PRATICIEN, pending errors on PraticienPosVM are dropped.
            if (accVM != null && accVM.AccountSelected != null &&
                accVM.AccountSelected.RoleVM.RoleCode != RoleVM.PRATICIEN && ErrorContainer != null)
            {
                ErrorContainer.ClearPropertyErrors("AccountSelected.PraticienPosVM");
            }
        }
    }
}

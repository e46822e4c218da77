/*
 * Keeps one field's error up to date as the account edited in ucEditAccount changes. Attach hooks
 * the validator to the view model when its DataContext changes or it loads, and Follow moves the
 * account subscription to each newly selected account. Validate runs the subclass's Check, shows
 * the result in the red text and copies it into the view model's ErrorContainer under
 * PropertyPath. A subclass supplies only the path and the check.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AgendaLib.Models;
using AgendaLib.ViewModels;

namespace AgendaLib.UserControls
{
    /// <summary>
    /// Base of the validators placed under a field of ucEditAccount: each time the edited account
    /// changes, Check gives the error of the field (or null); it is shown beside the field and kept
    /// in the view model's error container under PropertyPath, which holds back the Valider
    /// command.
    /// </summary>
    public abstract class AccountFieldValidator : ContentControl
    {
        private readonly TextBlock _message = new TextBlock { Foreground = Brushes.Red, TextWrapping = TextWrapping.Wrap };
        private AccountVM _account;

        protected AccountFieldValidator()
        {
            Content = _message;
            DataContextChanged += (s, e) => Attach();
            Loaded += (s, e) => Attach();
        }

        protected abstract string PropertyPath { get; }

        protected abstract string Check(AccountManagerViewModel vm, AccountVM account);

        private AccountManagerViewModel ViewModel
        {
            get { return DataContext as AccountManagerViewModel; }
        }

        private void Attach()
        {
            if (ViewModel == null)
                return;
            // Attach runs on both DataContextChanged and Loaded, so the handler is removed before
            // it is added again to keep a single subscription.
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            Follow(ViewModel.AccountSelected);
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "AccountSelected")
                Follow(ViewModel.AccountSelected);
        }

        private void Follow(AccountVM account)
        {
            // Unhooking the previous account stops an account that is no longer selected from
            // triggering checks.
            if (_account != null)
                _account.PropertyChanged -= Account_PropertyChanged;
            _account = account;
            if (_account != null)
                _account.PropertyChanged += Account_PropertyChanged;
            Validate();
        }

        private void Account_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change of IsDirty alone triggers no check; every other property change runs
            // Validate again.
            if (e.PropertyName != "IsDirty")
                Validate();
        }

        private void Validate()
        {
            var vm = ViewModel;
            // With no view model or no account there is no error, so the text is cleared.
            string error = vm == null || _account == null ? null : Check(vm, _account);
            _message.Text = error ?? string.Empty;
            if (vm == null)
                return;
            // Clearing before adding keeps at most one error under this path, and a field that has
            // become valid loses its old error.
            vm.ErrorContainer.ClearPropertyErrors(PropertyPath);
            if (error != null)
                vm.ErrorContainer.AddPropertyError(PropertyPath, error);
        }
    }

    /// <summary>
    /// Only one account of the licence may hold the cabinet role.
    /// </summary>
    public class RoleCabinetUniqueValidator : AccountFieldValidator
    {
        protected override string PropertyPath
        {
            get { return "AccountSelected.RoleVM"; }
        }

        protected override string Check(AccountManagerViewModel vm, AccountVM account)
        {
            if (account.RoleVM == null)
                return "Le rôle est requis";
            // The edited account is skipped by reference, so editing the existing cabinet account
            // passes. With A (Cabinet) and B in the list, editing A gives no error, but setting B
            // to Cabinet gives the message. A null ListeAccount skips this check.
            if (account.RoleVM.RoleCode == RoleVM.CABINET && vm.ListeAccount != null
                && vm.ListeAccount.Any(a => a != account && a.RoleVM != null && a.RoleVM.RoleCode == RoleVM.CABINET))
                return "Le cabinet a déjà son compte d'administration.";
            return null;
        }
    }

    /// <summary>
    /// A practitioner account is linked to a practitioner of the agenda.
    /// </summary>
    public class PratitionPosValidator : AccountFieldValidator
    {
        protected override string PropertyPath
        {
            get { return "AccountSelected.PraticienPosVM"; }
        }

        protected override string Check(AccountManagerViewModel vm, AccountVM account)
        {
            // Only practitioner accounts need a position, and a position with an empty identifier
            // counts as missing. A null role gives no error here, because
            // RoleCabinetUniqueValidator reports it.
            if (account.RoleVM != null && account.RoleVM.RoleCode == RoleVM.PRATICIEN
                && (account.PraticienPosVM == null || string.IsNullOrEmpty(account.PraticienPosVM.PraticienPosVMId)))
                return "Le praticien est requis";
            return null;
        }
    }
}

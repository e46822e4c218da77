/*
 * Drives a user-account management screen for one cabinet. It loads roles, accounts and
 * practitioner positions from an AccountManager built on Constants.AccountEndpoint, and exposes
 * commands to reload, save, add and delete accounts. Every server call passes AccessToken, and the
 * list calls also pass LicenceCyvelix, so the caller must set both before RefreshDataCommand runs.
 * Saving goes through OnValiderAccount, which chooses update or add from the selected account's Id
 * and, for cabinet accounts, also stores credentials through CabDetailManager. Errors and
 * confirmations go through the MvvmLight Messenger, tagged ACCOUNT_MANAGER for the list window or
 * EDIT_ACCOUNT for the edit dialog.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;

using JCFrameworkUILib;
using JCFrameworkUILib.Web;
using JCFrameworkUILib.MessageBox;
using JCFrameworkUILib.Validations;

using IdentityModel.Client;
using Newtonsoft.Json.Linq;

using AgendaLib.Models;
using AgendaLib.Helpers;
using AgendaLib.Services;
using AgendaLib.Logging;

namespace AgendaLib.ViewModels
{
    /// <summary>
    /// The base class supplies ErrorCount, which must be zero before the save command is enabled.
    /// </summary>
    public class AccountManagerViewModel : ValidationErrorContainerViewModelBase
    {
        /// <summary>
        /// Messenger token for messages aimed at the account list window; a recipient only receives
        /// them if it registered with this same token.
        /// </summary>
        public static string ACCOUNT_MANAGER = "ACCOUNT_MANAGER";
        /// <summary>
        /// Messenger token for the account edit dialog, which also receives the close message sent
        /// after a successful save.
        /// </summary>
        public static string EDIT_ACCOUNT = "EDIT_ACCOUNT";
        /// <summary>
        /// Caption used on every dialog this view model sends.
        /// </summary>
        public static string TITLE = "Gestion des comptes";

        #region Variables Membres
        private readonly static ILog Logger = LogProvider.GetCurrentClassLogger();

        /// <summary>
        /// Created once in the constructor and shared by every role, account, position, add, update
        /// and delete request.
        /// </summary>
        private AccountManager accountManager;

        private ObservableCollection<AccountVM> _listeAccount;
        private ObservableCollection<RoleVM> _listeRole;
        private ObservableCollection<PraticienPosVM> _listePraticienPosition;

        /// <summary>
        /// Licence identifier passed to GetCabinetUsers, GetPraticienPos and the CabDetailManager
        /// constructor.
        /// </summary>
        private string _licenceCyvelix;

        private AccountVM _accountSelected;
        private bool _isNetworkOk;
        private bool _isBusy;
        private string _titleWindow;
        private bool _isUpdateMode;

        private RelayCommand _refreshDataCommand;
        private RelayCommand<IPasswordControl> _validerAccountCommand;
        private RelayCommand _annulerGridCommand;

        public RelayCommand<AccountVM> _addAccount;
        public RelayCommand<AccountVM> _deleteAccount;

        #endregion Variables Membres

        #region Propriétés
        public ObservableCollection<AccountVM> ListeAccount           
        {
            get { return _listeAccount; }
            set
            { _listeAccount =  value;
                RaisePropertyChanged(() => ListeAccount);
            }
        }
        public ObservableCollection<RoleVM> ListeRole
        {
            get { return _listeRole; }
            set
            {
                _listeRole = value;
                RaisePropertyChanged(() => ListeRole);
            }
        }
        public ObservableCollection<PraticienPosVM> ListePraticienPosition
        {
            get { return _listePraticienPosition; }
            set
            {
                _listePraticienPosition = value;
                RaisePropertyChanged(() => ListePraticienPosition);
            }
        }

        public string LicenceCyvelix
        {
            get { return _licenceCyvelix; }
            set
            {
                _licenceCyvelix = value; RaisePropertyChanged(()=>LicenceCyvelix);
            }
        }

        public AccountVM AccountSelected
        {
            get { return _accountSelected; }
            // A blank or whitespace Id marks an account not yet saved, so the setter switches to
            // add mode and its title. Setting null leaves IsUpdateMode and TitleWindow at their
            // previous values.
            set { _accountSelected = value;
                RaisePropertyChanged(() => AccountSelected);
                if(_accountSelected != null)
                {
                    IsUpdateMode = !string.IsNullOrWhiteSpace(_accountSelected.Id);
                    if (IsUpdateMode)
                        TitleWindow = "Modification d'un compte utilisateur";
                    else
                        TitleWindow = "Ajouter un nouveau compte utilisateur";
                }
            }
        }

        /// <summary>
        /// Passed as the token argument to every AccountManager call. Nothing in this class
        /// refreshes it or reads RefreshToken.
        /// </summary>
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }

        public bool IsNetworkOk
        {
            get { return _isNetworkOk; }
            set { _isNetworkOk = value; RaisePropertyChanged(() => IsNetworkOk); }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set { _isBusy = value; RaisePropertyChanged(() => IsBusy); }
        }

        public string TitleWindow
        {
            get { return _titleWindow; }
            set { _titleWindow = value; RaisePropertyChanged(() => TitleWindow); }
        }
        public bool IsUpdateMode
        {
            get { return _isUpdateMode; }
            set
            {
                _isUpdateMode = value;
                RaisePropertyChanged(() => IsUpdateMode);
            }
        }
        #endregion Propriétés

        #region Commandes
        public ICommand RefreshDataCommand
        {
            get
            {
                // Each command is created on first access and then reused, so bindings always get
                // the same instance.
                return _refreshDataCommand
                   ?? (_refreshDataCommand = new RelayCommand(
                   () =>
                   {
                       OnRefreshData();
                   }));
            }
        }

        public ICommand ValiderAccountCommand
        {
            get
            {
                // The CanExecute predicate reads the password control each time WPF re-queries
                // commands, so the save button follows the password boxes as well as the account's
                // state.
                if (_validerAccountCommand == null)
                {
                    _validerAccountCommand = new RelayCommand<IPasswordControl>(
                        x => { OnValiderAccount(x); },
                       x => CanExecuteValiderAccount(x));
                }

                return _validerAccountCommand;
            }
        }

        public ICommand AnnulerGridCommand
        {
            get
            {
                // Cancelling reloads the whole list from the server, which discards unsaved edits
                // held in the AccountVM objects.
                return _annulerGridCommand
                   ?? (_annulerGridCommand = new RelayCommand(
                   () =>
                   {
                       OnRefreshData();
                   }));
            }
        }

        public ICommand AddAccountCommand
        {
            get
            {
                // OnAddAccount's bool result is awaited but ignored; OnAddAccount reports its own
                // failures by dialog.
                return _addAccount
                    ?? (_addAccount = new RelayCommand<AccountVM>(
                    async a => { await OnAddAccount(a); }));
            }
        }

        public ICommand DeleteAccountCommand
        {
            get
            {
                // OnDeleteAccount is called without await and its task is dropped; it handles its
                // own exceptions and reports them on ACCOUNT_MANAGER.
                return _deleteAccount
                    ?? (_deleteAccount = new RelayCommand<AccountVM>(
                    a =>
                    {  OnDeleteAccount(a);
                    }));
            }
        }
        #endregion Commandes

        public AccountManagerViewModel()
        {
            _listeAccount = new ObservableCollection<AccountVM>();
            accountManager = new AccountManager(Constants.AccountEndpoint);

            // Sample data exists only in the designer: one account each for the CABINET, PRATICIEN
            // and ASSISTANTE role codes. At run time the list stays empty until OnRefreshData
            // runs.
            if (IsInDesignMode)
            {
                _listeAccount.Add(new AccountVM()
                {
                    Id = "FBD93679-A0FF-4E50-B0AC-205EC2B84AB9",
                    UserName = "admin@25204",
                    LastName = "Admin",
                    FirstName = "Test",
                    LicenceCyvelix = "25204",
                    Email = "test@mail.example",
                    RoleVM = new RoleVM()
                    {
                        RoleCode = RoleVM.CABINET,
                        RoleName = "AdminCabinet"
                    },
                    ApplicationCabinetId = "1",
                    IsValidate = true,
                    EmailConfirmed = true
                });

                _listeAccount.Add(new AccountVM()
                {
                    Id = "10BC3F71-7539-4B8A-92B8-034386FB7891",
                    UserName = "prat1@25204",
                    LastName = "Praticien",
                    FirstName = "Test",
                    LicenceCyvelix = "25204",
                    Email = "praticien@mail.example",
                    RoleVM = new RoleVM()
                    {
                        RoleCode = RoleVM.PRATICIEN,
                        RoleName = "Praticien"
                    },
                    ApplicationCabinetId = "1",
                    IsValidate = true,
                    EmailConfirmed = true
                });

                _listeAccount.Add(new AccountVM()
                {
                    Id = "BFC0C9EE-0EDA-4675-9FC4-197B7C36D9A6",
                    UserName = "assistant@25204",
                    LastName = "Assitant",
                    FirstName = "Test",
                    LicenceCyvelix = "25204",
                    Email = "assistant@mail.example",
                    RoleVM = new RoleVM()
                    {
                        RoleCode = RoleVM.ASSISTANTE,
                        RoleName = "Assistante"
                    },
                    ApplicationCabinetId = "1",
                    IsValidate = true,
                    EmailConfirmed = true
                });
            }
        }
        
        /// <summary>
        /// Being async void, this method cannot be awaited, so its callers continue while the
        /// reload is still in progress. IsBusy stays true for the whole run and is reset in finally
        /// on success or failure.
        /// </summary>
        private async void OnRefreshData()
        {
            IsBusy = true;
            try
            {
                // Roles are fetched only while the cached list is null or empty. After one
                // successful load they are reused for every later refresh.
                if (ListeRole == null || ListeRole.Count == 0)
                {
                    ListeRole = await accountManager.GetUserRoles(AccessToken);
                }
                var listeAccounts = await accountManager.GetCabinetUsers(LicenceCyvelix, AccessToken);

                // All is used as a loop here: the lambda always returns true, so every account is
                // visited.
                listeAccounts.All(x =>
                {
                    // A missing position is replaced by an empty one so the ordering below can
                    // read PraticienPosVMNom without a null check.
                    if (x.PraticienPosVM == null)
                        x.PraticienPosVM = new PraticienPosVM();
                    // The account's role is swapped for the RoleVM instance with the same RoleCode
                    // in ListeRole, so both refer to the same object. If no code matches, the role
                    // becomes null; if two match, SingleOrDefault throws and the general catch
                    // handles it.
                    if (x.RoleVM != null && ListeRole != null)
                        x.RoleVM = (from r in ListeRole
                                    where r.RoleCode == x.RoleVM.RoleCode
                                    select r).SingleOrDefault();
                    // Freshly loaded accounts start clean, so the save command stays disabled
                    // until the user edits one.
                    x.IsDirty = false;
                    return true;
                });

                // Sorted by role code descending, then position name, then last name. A new
                // collection is assigned rather than filled in place, so the grid rebinds through
                // the ListeAccount change notification.
                ListeAccount = new ObservableCollection<AccountVM>((from x in listeAccounts
                                                                    orderby x.RoleVM.RoleCode descending, x.PraticienPosVM.PraticienPosVMNom, x.LastName
                                                                      select x));
                // Positions load after the accounts. If this call fails, the catch also clears the
                // account list that was just loaded.
                ListePraticienPosition = await accountManager.GetPraticienPos(LicenceCyvelix, AccessToken);
                IsNetworkOk = true;
            }
            catch (CyvelixRestException ex)
            {
                // The list is emptied and IsNetworkOk set false so the window shows no stale
                // accounts after a failed load.
                ListeAccount.Clear();
                IsNetworkOk = false;
                Logger.ErrorException("Erreur sur OnRefreshData : " + ex.GetErrorMessage(), ex);

                string errorMessage;
                // A 404 gets a fixed message naming GetCabinetUsers; any other code shows the
                // server's error text.
                if (ex.ErrorCode == 404)
                    errorMessage = "La commande GetCabinetUsers n'est pas connue du serveur";
                else
                    errorMessage = ex.GetErrorMessage();
                // Load errors go to the list window, not the edit dialog.
                Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(errorMessage, TITLE, null), ACCOUNT_MANAGER);
            }
            catch (Exception ex)
            {
                ListeAccount.Clear();
                IsNetworkOk = false;
                Logger.ErrorException("Erreur sur OnRefreshData : " + ex.Message, ex);
                Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(ex.Message, TITLE, null), ACCOUNT_MANAGER);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Copies the password fields into the selected account, then updates or adds it. For a
        /// cabinet account it also stores credentials, and finally closes the edit dialog when the
        /// save succeeded.
        /// </summary>
        private async void OnValiderAccount(IPasswordControl pwdCtrl)
        {
            bool IsAccountValid = false;
            IsBusy = true;
            try
            {
                // Password fields are copied only when the user is changing the password; a null
                // control counts as not changing it.
                if (pwdCtrl != null && pwdCtrl.IsChangingPassword())
                {
                    AccountSelected.Password = pwdCtrl.GetPassword();
                    AccountSelected.ConfirmPassword = pwdCtrl.GetConfirmPassword();
                }
                else
                {
                    // Both are set to null when the password is not changing, so the request
                    // carries no password and the cabinet step below takes the email-only branch.
                    AccountSelected.Password = AccountSelected.ConfirmPassword = null;
                }

                // A non-blank Id means the account exists on the server, matching the IsUpdateMode
                // rule in the AccountSelected setter.
                if (!string.IsNullOrWhiteSpace(AccountSelected.Id))
                {
                    IsAccountValid = await OnUpdateAccount(AccountSelected);
                }
                else
                {
                    IsAccountValid = await OnAddAccount(AccountSelected);
                }

                // Only accounts whose role code is CABINET get this extra credential step, and
                // only after the server accepted the add or update.
                if (IsAccountValid && AccountSelected.RoleVM.RoleCode == RoleVM.CABINET)
                {
                    CabDetailManager cabDetailManager = new CabDetailManager(LicenceCyvelix);
                    if(string.IsNullOrWhiteSpace(AccountSelected.Password))
                    {
                        cabDetailManager.SaveEmail(AccountSelected.Email);
                    }
                    else
                    {
                        // Fetches a token with the cabinet email and the new password, then saves
                        // it through the same CabDetailManager instance.
                        TokenResponse response = cabDetailManager.GetTokenFromTokenEndpoint(AccountSelected.Email, AccountSelected.Password);
                        if (response.IsError == false)
                        {
                            if (cabDetailManager.SaveToken() == false)
                            {
                                Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage("Erreur sur l'enregistrement des informations de connexion.", TITLE, null), EDIT_ACCOUNT);
                            }
                        }
                        else if (response.Json != null)
                        {
                            // Reads the OAuth error fields from the token response body. For
                            // example, an invalid_grant error with an empty description produces
                            // "Connexion refusée : " followed by a line break and "Email ou mot de
                            // passe invalide."
                            string _error = response.Json.Value<string>("error");
                            string _error_decription = response.Json.Value<string>("error_description");
                            if (_error == "invalid_grant")
                            {
                                _error = "Connexion refusée";
                                if (string.IsNullOrEmpty(_error_decription)) _error_decription = "Email ou mot de passe invalide.";
                            }
                            var errorMsg = _error + " : \n" + _error_decription;
                            Logger.Error("OnValiderAccount : " + errorMsg);
                            Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(errorMsg, TITLE, null), EDIT_ACCOUNT);
                        }
                        else if (response.Exception != null)
                        {
                            Logger.ErrorException("OnValiderAccount : " + response.Exception.Message, response.Exception);
                            Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(this, response.Exception.Message, TITLE, null), EDIT_ACCOUNT);
                        }
                    }
                }

                // The close depends only on the add or update result, so the dialog still receives
                // the close message after any credential error reported above.
                if (IsAccountValid)
                {
                    Messenger.Default.Send(new JCloseMessage(true), EDIT_ACCOUNT);
                }
            }
            catch (Exception ex)
            {
                // Any exception here clears the list window's accounts and reports the error on
                // the edit dialog.
                ListeAccount.Clear();
                Logger.ErrorException("OnValiderAccount : " + ex.Message, ex);
                Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(this, ex.Message, TITLE, null), EDIT_ACCOUNT);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Enabled only when an account is selected, it is dirty, and validation reports no errors.
        /// If the password is changing, both boxes must also be non-blank. For example, a dirty
        /// account with a new password but an empty confirmation returns false. This check does not
        /// test whether the two passwords are equal.
        /// </summary>
        private bool CanExecuteValiderAccount(IPasswordControl pwdCtrl)
        {
            bool isChangingPwd = false;
            string password = null;
            string confirmPassword = null;
            if (pwdCtrl != null)
            {
                password = pwdCtrl.GetPassword();
                confirmPassword = pwdCtrl.GetConfirmPassword();
                isChangingPwd = pwdCtrl.IsChangingPassword();
            }
            if (AccountSelected == null)
                return false;
            return AccountSelected.IsDirty && this.ErrorCount == 0 && (!isChangingPwd || 
                (isChangingPwd && !string.IsNullOrWhiteSpace(password) && !string.IsNullOrWhiteSpace(confirmPassword)));
        }

        /// <summary>
        /// Returns true once the server accepted the account, and false after reporting a null
        /// account or any failure on EDIT_ACCOUNT.
        /// </summary>
        private async Task<bool> OnAddAccount(AccountVM acc)
        {
            try
            {
                if (acc != null)
                {
                    // The new account takes the CabinetGuid of the first listed account with the
                    // CABINET role code. If there is no such account, First throws
                    // InvalidOperationException, which the general catch below reports.
                    acc.CabinetGuid = (from x in ListeAccount
                                       where x.RoleVM.RoleCode == RoleVM.CABINET
                                       select x).First().CabinetGuid;

                    await accountManager.Add(acc, AccessToken);
                    // The refresh is not awaited, so true is returned while the list is still
                    // reloading.
                    OnRefreshData();
                    return true;
                }
                else
                {
                    Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(this, "Aucun compte de sélectionné", TITLE, null), EDIT_ACCOUNT);
                }
            }
            catch (CyvelixRestException ex)
            {
                Logger.ErrorException("Erreur sur OnAddAccount : " + ex.GetErrorMessage(), ex);
                Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(ex.GetErrorMessage(), TITLE, null), EDIT_ACCOUNT);

            }
            catch (Exception ex)
            {
                Logger.ErrorException("Erreur sur OnAddAccount : " + ex.Message, ex);
                Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(ex.Message, TITLE, null), EDIT_ACCOUNT);
            }
            return false;
        }

        /// <summary>
        /// Same pattern as OnAddAccount for an existing account: returns true after the server
        /// accepts the update and starts an unawaited refresh.
        /// </summary>
        private async Task<bool> OnUpdateAccount(AccountVM acc)
        {
            try
            {
                if (acc != null)
                {
                    await accountManager.Update(acc, AccessToken);
                    OnRefreshData();
                    return true;
                }
                else
                {
                    Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(this, "Aucun compte de sélectionné", TITLE, null), EDIT_ACCOUNT);
                }
            }
            catch (AggregateException ex)
            {
                // Only the first inner exception's message is logged, and the dialog shows the
                // literal text "AggregateException".
                Logger.ErrorException("Erreur sur OnUpdateAccount : " + ex.InnerExceptions[0].Message, ex);
                Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(this, "AggregateException", TITLE, null), EDIT_ACCOUNT);
            }
            catch (CyvelixRestException jex)
            {
                Logger.ErrorException("Erreur sur OnUpdateAccount : " + jex.GetErrorMessage(), jex);
                Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(this, jex.GetErrorMessage(), TITLE, null), EDIT_ACCOUNT);
            }
            catch (Exception ex)
            {
                Logger.ErrorException("Erreur sur OnUpdateAccount : " + ex.Message, ex);
                Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(this, ex.Message, TITLE, null), EDIT_ACCOUNT);
            }
            return false;
        }

        /// <summary>
        /// Asks for confirmation through the list window, deletes on Yes, and then starts an
        /// unawaited refresh. It returns false on refusal, a null account or any failure.
        /// </summary>
        private async Task<bool> OnDeleteAccount(AccountVM acc)
        {
            try
            {
                if (acc != null)
                {
                    // The result starts as Cancel and changes only if the recipient calls the
                    // callback during Send. If no recipient answers before Send returns, the
                    // delete is skipped.
                    JCMessageBoxResult result = JCMessageBoxResult.Cancel;
                    Messenger.Default.Send(new JCDialogMessage(this,
                            "Confirmez vous la suppression de cette utilisateur ?",
                            TITLE,
                            (x => { result = x; })
                            , JCMessageBoxImage.QUESTION, JCMessageBoxButtons.YESNO),
                        ACCOUNT_MANAGER);

                    if (result != JCMessageBoxResult.Yes)
                        return false;

                    // Reached only when the callback set Yes; any other answer returned false
                    // above.
                    await accountManager.Delete(acc, AccessToken);
                    OnRefreshData();
                    return true;
                }
                else
                {
                    Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(this, "Aucun compte de sélectionné", TITLE, null), ACCOUNT_MANAGER);
                }
            }
            catch (AggregateException ex)
            {
                // As in OnUpdateAccount, only the first inner message is logged and the dialog
                // shows the text "AggregateException".
                Logger.ErrorException("Erreur sur OnDeleteAccount : " + ex.InnerExceptions[0].Message, ex);
                Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(this, "AggregateException", TITLE, null), ACCOUNT_MANAGER);
            }
            catch (CyvelixRestException jex)
            {
                Logger.ErrorException("Erreur sur OnDeleteAccount : " + jex.GetErrorMessage(), jex);
                Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(this, jex.GetErrorMessage(), TITLE, null), ACCOUNT_MANAGER);
            }
            catch (Exception ex)
            {
                Logger.ErrorException("Erreur sur OnDeleteAccount : " + ex.Message, ex);
                Messenger.Default.Send<JCDialogMessage>(new JCDialogErrorMessage(this, ex.Message, TITLE, null), ACCOUNT_MANAGER);
            }
            return false;
        }
    }
}

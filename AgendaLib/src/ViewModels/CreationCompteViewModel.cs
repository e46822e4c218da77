/*
 * Drives a WPF wizard and a login dialog that set up online accounts for a practice: registering
 * the practice account, signing in to obtain tokens, creating one account per practitioner plus
 * assistant accounts, and requesting a password reset. Commands take an IPasswordControl, and
 * passwords are read from that control when a command runs; the Password and ConfirmPassword
 * properties are not read by any of these commands. OnConnexion must succeed before
 * OnCreateAllUserAccount, because it stores AccessToken, cabinetGuid and the practitioner and
 * assistant counts that the later step reads. Results and errors leave this class only as MVVM
 * Light Messenger messages, addressed with a WindowMessageTarget token.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using CaldelixNetDAL;
using IdentityModel.Client;
using JCFrameworkUILib.Validations;
using JCFrameworkUILib.Web;
using JCFrameworkUILib.Helpers;
using AgendaLib.Helpers;
using AgendaLib.Models;
using AgendaLib.Services;
using JCFrameworkUILib.MessageBox;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalaSoft.MvvmLight.Messaging;
using PeltaTro;
using PeltaTro.EntitiesV3;
using AgendaLib.Logging;
using CaldelixNetDAL.CaldelixNetException;

namespace AgendaLib.ViewModels
{
   public class CreationCompteViewModel : ViewModelBase
   {
      #region constantes de classe
      /// <summary>
      /// Dialog captions: failures during account creation use TitleCreateAccount, while login and
      /// password-reset messages use TitleConnexionAccount.
      /// </summary>
      private const string TitleCreateAccount = "Création de compte Cyvelix en ligne";
      private const string TitleConnexionAccount = "Connexion au compte Cyvelix en ligne";
      #endregion

      private static readonly ILog Logger = LogProvider.GetCurrentClassLogger();

      #region variables d'instance
      /// <summary>
      /// Built once in the constructor against Constants.AccountEndpoint. It serves practitioner
      /// positions, account creation and password reset.
      /// </summary>
      private AccountManager accountManager;
      #endregion

      #region Collections d'instance
      /// <summary>
      /// Assigned by OnCreateAllUserAccount from the server before GetPraticienAccount runs.
      /// GetPraticienAccount reads it by practitioner index, so it must already be set; if it is
      /// null, that method throws, catches the exception and returns null.
      /// </summary>
      private ObservableCollection<PraticienPosVM> ListePratPosition;
      #endregion

      #region Observable Properties
      /// <summary>
      /// Prefilled from local practice details in the constructor. It is sent as the login for the
      /// token request and copied as the email onto every user account that gets created.
      /// </summary>
      private string _emailCabinet = null;
      public string EmailCabinet
      {
         get
         {
            return this._emailCabinet;
         }
         set
         {
            this._emailCabinet = value;
            this.RaisePropertyChanged(() => EmailCabinet);
         }
      }

      private string _nom = null;
      public string Nom
      {
         get
         {
            return this._nom;
         }
         set
         {
            this._nom = value;
            this.RaisePropertyChanged(() => Nom);
         }
      }

      private string _prenom = null;
      public string Prenom
      {
         get
         {
            return this._prenom;
         }
         set
         {
            this._prenom = value;
            this.RaisePropertyChanged(() => Prenom);
         }
      }

      private string _password = null;
      public string Password
      {
         get
         {
            return this._password;
         }
         set
         {
            this._password = value;
            this.RaisePropertyChanged(() => Password);
         }
      }

      private string _confirmPassword = null;
      public string ConfirmPassword
      {
         get
         {
            return this._confirmPassword;
         }
         set
         {
            this._confirmPassword = value;
            this.RaisePropertyChanged(() => ConfirmPassword);
         }
      }

      /// <summary>
      /// Serves three purposes: it is passed to CabDetailManager, it must equal numclient_cab in
      /// the user info for a login to be accepted, and it becomes the domain part of every
      /// generated user name.
      /// </summary>
      private string _licenceCyvelix = null;
      public string LicenceCyvelix
      {
         get
         {
            return this._licenceCyvelix;
         }
         set
         {
            this._licenceCyvelix = value;
            this.RaisePropertyChanged(() => LicenceCyvelix);
         }
      }

      private bool _isAccountCreated;
      public bool IsAccountCreated
      {
         get
         {
            return this._isAccountCreated;
         }
         set
         {
            this._isAccountCreated = value;
            this.RaisePropertyChanged(() => IsAccountCreated);
         }
      }

      private bool _isConnected;
      public bool IsConnected
      {
         get
         {
            return this._isConnected;
         }
         set
         {
            this._isConnected = value;
            this.RaisePropertyChanged(() => IsConnected);
         }
      }

      /// <summary>
      /// Empty until OnConnexion obtains a token. After that it is passed as the token argument for
      /// the user-info request, GetPraticienPos and each accountManager.Add call.
      /// </summary>
      public string AccessToken
      {
         get;
         set;
      }

      /// <summary>
      /// Set on a successful login; nothing in this class reads it afterwards.
      /// </summary>
      public string RefreshToken
      {
         get;
         set;
      }

      /// <summary>
      /// Only affects a successful login in dialog mode. When true, a confirmation dialog appears
      /// first and the window closes from its callback. When false, the window is closed
      /// immediately.
      /// </summary>
      public bool IsAckConnexionOk
      {
         get;
         set;
      }

      /// <summary>
      /// Set in OnConnexion's wizard branch. CanExecuteCreateAllUserAccount requires a value above
      /// zero.
      /// </summary>
      private int _nbPraticien;
      public int NbPraticien
      {
         get
         {
            return this._nbPraticien;
         }
         set
         {
            this._nbPraticien = value;
            this.RaisePropertyChanged(() => NbPraticien);
         }
      }

      /// <summary>
      /// Loop count for the assistant accounts that OnCreateAllUserAccount appends. OnConnexion's
      /// wizard branch sets it to 1.
      /// </summary>
      private int _nbAssistant;
      public int NbAssistant
      {
         get
         {
            return this._nbAssistant;
         }
         set
         {
            this._nbAssistant = value;
            this.RaisePropertyChanged(() => NbAssistant);
         }
      }
      #endregion

      #region RelayCommand Initialisation 

      private RelayCommand<IPasswordControl> _createAccountCommand;
      public ICommand CreateAccountCommand
      {
         get
         {
            if (_createAccountCommand == null)
            {
               // Both lambdas receive the CommandParameter, so the password control must be passed
               // as the parameter, or the command stays disabled.
               _createAccountCommand = new RelayCommand<IPasswordControl>(w => OnCreateAccount(w), w => CanExecuteCreateAccount(w));
            }
            return _createAccountCommand;
         }
      }

      private RelayCommand<IPasswordControl> _connexionCommand;
      public ICommand ConnexionCommand
      {
         get
         {
            if (_connexionCommand == null)
            {
               // Has no CanExecute predicate, so it is always enabled; OnConnexion returns at once
               // when the control is null.
               _connexionCommand = new RelayCommand<IPasswordControl>(p => OnConnexion(p));
            }
            return _connexionCommand;
         }
      }

      private RelayCommand<IPasswordControl> _createAllUserAccountCommand;
      public ICommand CreateAllUserAccountCommand
      {
         get
         {
            if (_createAllUserAccountCommand == null)
            {
               _createAllUserAccountCommand = new RelayCommand<IPasswordControl>(w => OnCreateAllUserAccount(w), w => CanExecuteCreateAllUserAccount(w));
            }
            return _createAllUserAccountCommand;
         }
      }

      private RelayCommand<string> _forgetPasswordCommand;
      public ICommand ForgetPasswordCommand
      {
         get
         {
            if (_forgetPasswordCommand == null)
            {
               _forgetPasswordCommand = new RelayCommand<string>(x => OnForgetPassword(x), x => CanExecuteForgetPassword(x));
            }
            return _forgetPasswordCommand;
         }
      }
      #endregion

      /// <summary>
      /// Stays empty until OnConnexion reads guid_cab from the user info. Each account built by
      /// OnCreateAllUserAccount is stamped with this value.
      /// </summary>
      private string cabinetGuid = String.Empty;
      /// <summary>
      /// Used only by CanExecuteForgetPassword.
      /// </summary>
      private EmailValidator valEmail = new EmailValidator();

      public CreationCompteViewModel()
      {
         this.IsAccountCreated = false;
         this.IsConnected = false;
         this.accountManager = new AccountManager(Constants.AccountEndpoint);
         // Any exception while opening or reading the local data is discarded. EmailCabinet then
         // stays null for the user to type, and DisposeBtrieve is not reached.
         try
         {
            if (CaldelixNetDALManager.Initialize(null))
            {
               CabinetDetails cabDet = CaldelixNetDALManager.CabDetailsRepo.GetCabinetDetails();
               if (cabDet != null)
               {
                  this.EmailCabinet = cabDet.EmailCabinet;
               }
               CaldelixNetDALManager.DisposeBtrieve();
            }
         }
         catch {}
      }

      #region CreateAccount
      /// <summary>
      /// Enabled only when the control exists, email, last name, first name and licence are
      /// non-empty, and the control's own validator passes. IsNullOrEmpty lets whitespace-only text
      /// through.
      /// </summary>
      private bool CanExecuteCreateAccount(IPasswordControl pwdCtrl)
      {
         bool canExecute = false;
         if (pwdCtrl != null && !String.IsNullOrEmpty(this.EmailCabinet) && !String.IsNullOrEmpty(this.Nom) && !String.IsNullOrEmpty(this.Prenom) && pwdCtrl.IsPasswordValidatorIsValid() && !String.IsNullOrEmpty(this.LicenceCyvelix))
         {
            canExecute = true;
         }
         return canExecute;
      }

      private void OnCreateAccount(IPasswordControl pwdCtrl)
      {
         // Success, validation and error messages all go to the wizard target.
         string target = WindowMessageTarget.CREATE_ACCOUNT.ToString();
         if (pwdCtrl == null)
         {
            return;
         }
         UiServices.SetBusyState();
         try
         {
            LogExtensions.Info(Logger, "OnCreateAccount");
            // The payload is built as a dictionary, so its keys become the JSON property names
            // exactly as written here.
            var userData = new Dictionary<string, object> { { "Login", "XXXXXXXX" }, { "Nom", this.Nom }, { "Prenom", this.Prenom }, { "Email", this.EmailCabinet }, { "Password", pwdCtrl.GetPassword() }, { "ConfirmPassword", pwdCtrl.GetConfirmPassword() }, { "LicenceCyvelix", this.LicenceCyvelix } };
            // With NullValueHandling.Ignore, an entry whose value is null is left out of the JSON
            // instead of being written as null.
            string jsonData = JsonConvert.SerializeObject(userData, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore } );
            // .Result blocks the calling thread, and a task failure surfaces as an
            // AggregateException. The response body is not inspected, so finishing without an
            // exception counts as success.
            var result = CyvelixRestClient.POST(Constants.AccountRegisterEndpoint, jsonData, 10, null).Result;
            this.IsAccountCreated = true;
            // Only reached after the POST completes, so the wizard advances only for a registered
            // account.
            Messenger.Default.Send(new GenericMessage<string>("NEXT_PAGE"), target);
         }
         catch (AggregateException ex)
         {
            // The handler returns true for every inner exception, so none is rethrown. Each one
            // gets its own log entry and its own error dialog.
            ex.Handle(e =>
            {
               if (e is CyvelixRestException)
               {
                  var wex = e as CyvelixRestException;
                  string msg = "Erreur sur la creation d'un compte cabinet: ";
                  msg += "\n" + wex.GetErrorMessage();
                  // The inner exception's message is appended because the outer message alone may
                  // not show the underlying cause.
                  if (e.InnerException != null)
                  {
                     msg += "\n " + e.InnerException.Message;
                  }
                  LogExtensions.ErrorException(Logger, msg, e);
                  Messenger.Default.Send((JCDialogMessage)new JCDialogErrorMessage(msg, TitleCreateAccount, null), target);
               }
               else
               {
                  string msg = "Erreur sur la creation d'un compte cabinet: " + e.Message;
                  if (e.InnerException != null)
                  {
                     msg += "\n " + e.InnerException.Message;
                  }
                  LogExtensions.ErrorException(Logger, msg, e);
                  Messenger.Default.Send((JCDialogMessage)new JCDialogErrorMessage(msg, TitleCreateAccount, null), target);
               }
               return true;
            });
         }
         catch (Exception ex)
         {
            string msg = "Erreur sur la creation d'un compte cabinet: " + ex.Message;
            LogExtensions.ErrorException(Logger, msg, ex);
            Messenger.Default.Send((JCDialogMessage)new JCDialogErrorMessage(msg, TitleCreateAccount, null), target);
         }
      }
      #endregion

      #region connexion
      /// <summary>
      /// Logs in with the practice email and password, checks through the user-info endpoint that
      /// the account is this practice's administration account, and saves the token. It then either
      /// closes the login dialog or prepares the counts for the wizard's next page.
      /// </summary>
      private void OnConnexion(IPasswordControl pwdCtrl)
      {
         if (pwdCtrl == null)
         {
            return;
         }
         UiServices.SetBusyState();
         // For example, IsChangingPassword() returning false means dialog mode, so messages go to
         // CONNEXION_WINDOW; returning true means wizard mode, with messages sent to
         // CREATE_ACCOUNT.
         bool isUpdateAccount = !pwdCtrl.IsChangingPassword();
         string target = (isUpdateAccount ? WindowMessageTarget.CONNEXION_WINDOW : WindowMessageTarget.CREATE_ACCOUNT).ToString();
         try
         {
            LogExtensions.Info(Logger, "OnConnexion");
            string password = pwdCtrl.GetPassword();
            var manager = new CabDetailManager(this.LicenceCyvelix);
            TokenResponse response = manager.GetTokenFromTokenEndpoint(this.EmailCabinet, password);
            // On a failed token request the tokens and IsConnected are left unchanged, and the
            // else branch below reports the error.
            if (!response.IsError)
            {
               this.AccessToken = response.AccessToken;
               this.RefreshToken = response.RefreshToken;
               var result = CyvelixRestClient.GET(Constants.UserInfoEndpoint, null, 30, AccessToken).Result;
               // A missing guid_cab, role or numclient_cab makes the next lines throw
               // NullReferenceException, which the general catch reports as a connection error.
               JObject o = JObject.Parse(result);
               JToken role = o["role"];
               JToken numcabint = o["numclient_cab"];
               this.cabinetGuid = o["guid_cab"].ToString();
               // Rejects any account whose role is not RoleVM.CABINET, or whose numclient_cab
               // differs from the typed licence. It returns before SaveToken and before
               // IsConnected is set, though the tokens stay in the properties.
               if (role.Value<string>() != RoleVM.CABINET || numcabint.Value<string>() != this.LicenceCyvelix)
               {
                  string msg1 = "Seul le compte d'administration du cabinet peut se connecter depuis Cyvelix.";
                  Messenger.Default.Send((JCDialogMessage)new JCDialogErrorMessage(msg1, TitleConnexionAccount, null), target);
                  return;
               }
               // A failed save only shows a dialog; execution continues, so IsConnected is still
               // set to true below.
               if (!manager.SaveToken())
               {
                  string msg2 = "Erreur sur l'enregistrement des informations de connexion.";
                  Messenger.Default.Send((JCDialogMessage)new JCDialogErrorMessage(msg2, TitleConnexionAccount, null), target);
               }
               this.IsConnected = true;
               if (isUpdateAccount)
               {
                  if (this.IsAckConnexionOk)
                  {
                     string msg3 = "Connexion réussie.";
                     Messenger.Default.Send(new JCDialogMessage(msg3, TitleConnexionAccount, (JCMessageBoxResult x) =>
                     {
                        Messenger.Default.Send(new JCloseMessage(true, null), target);
                     }), target);
                  }
                  else
                  {
                     Messenger.Default.Send(new JCloseMessage(true, null), target);
                  }
               }
               else
               {
                  // Wizard mode reads the practice record from local data to count practitioners.
                  // It reports a missing record on the wizard target explicitly.
                  CabinetDentaireV3 cabinet = CaldelixNetDALManager.CabinetRepo.GetCabinet();
                  if (cabinet == null)
                  {
                     string msg3 = "Erreur sur l'acces au fichier CONST_w.DAT .";
                     Messenger.Default.Send((JCDialogMessage)new JCDialogErrorMessage(msg3, "Connexion Agenda Cyvelix", null), WindowMessageTarget.CREATE_ACCOUNT.ToString());
                     return;
                  }
                  // Practitioners whose name begins with "XXX" are not counted. For example, with
                  // three practitioners and one named "XXX ...", NbPraticien becomes 2.
                  this.NbPraticien = cabinet.Praticiens.Where(p => !p.PratWV3.NomPraticien.StartsWith("XXX")).Count();
                  // Fixed at one, which satisfies the NbAssistant > 0 condition of
                  // CanExecuteCreateAllUserAccount.
                  this.NbAssistant = 1;
                  Messenger.Default.Send(new GenericMessage<string>("NEXT_PAGE"), target);
               }
            }
            else
            {
               // The token endpoint returned an error body. invalid_grant is the OAuth code for
               // rejected credentials, so it is reworded. For example, {"error":"invalid_grant"}
               // with no description is displayed as "Connexion refusée : \nEmail ou mot de passe
               // invalide.".
               if (response.Json != null)
               {
                  string error = response.Json.Value<string>("error");
                  string errorDescription = response.Json.Value<string>("error_description");
                  if (error == "invalid_grant")
                  {
                     error = "Connexion refusée";
                     if (String.IsNullOrEmpty(errorDescription))
                     {
                        errorDescription = "Email ou mot de passe invalide.";
                     }
                  }
                  Messenger.Default.Send((JCDialogMessage)new JCDialogErrorMessage(error + " : \n" + errorDescription, TitleConnexionAccount, null), target);
               }
               else if (response.Exception != null)
               {
                  throw response.Exception;
               }
            }
         }
         catch (AggregateException ex)
         {
            // These handlers always address CONNEXION_WINDOW, whichever mode `target` selected.
            ex.Handle(e =>
            {
               if (e is CyvelixRestException)
               {
                  var wex = e as CyvelixRestException;
                  string msg = "Erreur sur la connexion au site d'authentification: ";
                  msg += "\n" + wex.GetErrorMessage();
                  LogExtensions.Error(Logger, msg);
                  Messenger.Default.Send((JCDialogMessage)new JCDialogErrorMessage(msg, TitleConnexionAccount, null), WindowMessageTarget.CONNEXION_WINDOW.ToString());
               }
               else
               {
                  string msg = "Erreur sur la connexion au site d'authentification: " + e.Message;
                  if (e.InnerException != null)
                  {
                     msg += "\n " + e.InnerException.Message;
                  }
                  LogExtensions.ErrorException(Logger, msg, e);
                  Messenger.Default.Send((JCDialogMessage)new JCDialogErrorMessage(msg, TitleConnexionAccount, null), WindowMessageTarget.CONNEXION_WINDOW.ToString());
               }
               return true;
            });
         }
         catch (CaldelixNetException ex)
         {
            string msg = "Erreur sur l'enregistrement des informations de connexion: ";
            msg += ex.Message;
            LogExtensions.Error(Logger, msg);
            Messenger.Default.Send((JCDialogMessage)new JCDialogErrorMessage(msg, TitleConnexionAccount, null), target);
         }
         catch (Exception ex)
         {
            string msg = "Erreur sur la connexion au site d'authentification: ";
            // Logged before the details are appended, so the log entry has only the prefix plus
            // the exception object.
            LogExtensions.ErrorException(Logger, msg, ex);
            msg += Environment.NewLine + ex.Message;
            if (ex.InnerException != null)
            {
               msg += Environment.NewLine + ex.InnerException.Message;
            }
            Messenger.Default.Send((JCDialogMessage)new JCDialogErrorMessage(msg, TitleConnexionAccount, null), target);
         }
      }
      #endregion

      #region CreateAllUserAccount
      /// <summary>
      /// Both counts start at zero, so the command stays disabled until OnConnexion's wizard branch
      /// has set them.
      /// </summary>
      private bool CanExecuteCreateAllUserAccount(IPasswordControl pwdCtrl)
      {
         return (pwdCtrl != null && this.NbPraticien > 0 && this.NbAssistant > 0 && pwdCtrl.IsPasswordValidatorIsValid());
      }

      /// <summary>
      /// Creates every user account for the practice on the server, in order: fetch practitioner
      /// positions, build one account per local practitioner, append the assistants, fill in the
      /// shared fields, then add the accounts one by one.
      /// </summary>
      private void OnCreateAllUserAccount(IPasswordControl pwdCtrl)
      {
         string target = WindowMessageTarget.CREATE_ACCOUNT.ToString();
         try
         {
            // Must come before GetPraticienAccount, which pairs practitioners with these positions
            // by index.
            this.ListePratPosition = this.accountManager.GetPraticienPos(this.LicenceCyvelix, this.AccessToken).Result;
            var ListePratAccount = this.GetPraticienAccount();
            // Null means GetPraticienAccount has already shown its own error dialog, so this
            // method stops silently.
            if (ListePratAccount == null)
            {
               return;
            }
            // For example, NbAssistant = 2 and licence L give assistant1@L / assist1 and
            // assistant2@L / assist2, with no position attached.
            for (int i = 0; i < this.NbAssistant; i++)
            {
               ListePratAccount.Add(new AccountVM
               {
                  UserName = String.Format("assistant{0}@{1}", i + 1, LicenceCyvelix),
                  LastName = "Assistante",
                  FirstName = String.Format("assist{0}", i + 1),
                  RoleVM = new RoleVM { RoleCode = RoleVM.ASSISTANTE, RoleName = RoleVM.ASSISTANTE },
                  PraticienPosVM = null
               });
            }
            // Every account, practitioner or assistant, gets the practice email, the licence and
            // the same password read from the control. Each is also marked validated and
            // email-confirmed.
            ListePratAccount.ForEach(x =>
            {
               x.LicenceCyvelix = this.LicenceCyvelix;
               x.Email = this.EmailCabinet;
               x.Password = pwdCtrl.GetPassword();
               x.ConfirmPassword = pwdCtrl.GetConfirmPassword();
               x.IsValidate = true;
               x.EmailConfirmed = true;
            });
            // Accounts are added sequentially, each one waited on. The first failure leaves
            // ForEach, so accounts already added remain, later ones are skipped, and END_WIZARD is
            // not sent. The returned message is not used.
            ListePratAccount.ForEach(acc =>
            {
               acc.CabinetGuid = this.cabinetGuid;
               var msg = accountManager.Add(acc, AccessToken).Result;
            });
            Messenger.Default.Send(new GenericMessage<string>("END_WIZARD"), target);
         }
         catch (AggregateException ex)
         {
            ex.Handle(e =>
            {
               if (e is CyvelixRestException)
               {
                  var wex = e as CyvelixRestException;
                  string msg = "Erreur sur la connexion au site d'authentification: ";
                  msg += "\n" + wex.GetErrorMessage();
                  LogExtensions.Error(Logger, msg);
                  Messenger.Default.Send((JCDialogMessage)new JCDialogErrorMessage(msg, TitleCreateAccount, null), target);
               }
               else
               {
                  string msg = "Erreur sur l'acces au données du Cabinet: " + e.Message;
                  if (e.InnerException != null)
                  {
                     msg += "\n " + e.InnerException.Message;
                  }
                  LogExtensions.ErrorException(Logger, msg, e);
                  Messenger.Default.Send((JCDialogMessage)new JCDialogErrorMessage(msg, TitleCreateAccount, null), target);
               }
               return true;
            });
         }
         catch (Exception ex)
         {
            string msg = "Erreur sur la création des comptes utilisateurs: " + ex.Message;
            LogExtensions.ErrorException(Logger, msg, ex);
            Messenger.Default.Send((JCDialogMessage)new JCDialogErrorMessage(msg, TitleCreateAccount, null), target);
         }
      }

      /// <summary>
      /// Builds one AccountVM per practitioner in the local data, in stored order, and splits each
      /// stored name into first and last names. It returns null after showing its own error dialog
      /// whenever something fails.
      /// </summary>
      private List<AccountVM> GetPraticienAccount()
      {
         string target = WindowMessageTarget.CREATE_ACCOUNT.ToString();
         try
         {
            if (!CaldelixNetDALManager.Initialize(null))
            {
               string msg3 = "Erreur sur l'initialisation d'acces au fichier CONST_w.DAT.";
               Messenger.Default.Send((JCDialogMessage)new JCDialogErrorMessage(msg3, TitleCreateAccount, null), target);
               return null;
            }
            CabinetDentaireV3 cabinet = CaldelixNetDALManager.CabinetRepo.GetCabinet();
            // A practice with no practitioners is treated as a read error, not as an empty list.
            if (cabinet == null || cabinet.Praticiens == null || cabinet.Praticiens.Count == 0)
            {
               string msg = "Erreur sur la lecture des noms des praticiens";
               LogExtensions.Error(Logger, msg);
               Messenger.Default.Send((JCDialogMessage)new JCDialogErrorMessage(msg, TitleCreateAccount, null), target);
               return null;
            }
            int pos = 0;
            List<AccountVM> lstPrat = new List<AccountVM>();
            cabinet.Praticiens.ForEach(p =>
            {
               AccountVM acc = new AccountVM();
               // For example, "X Jean DUPONT" splits into three words. The first word is always
               // skipped. "Jean" has 'e' (101) as its second character, so it goes to the first
               // name, while "DUPONT" has 'U' (85) and goes to the last name.
               string[] names = p.PratWV3.NomPraticien.Split(new char[] { ' ' });
               string firstname = "";
               string lastname = "";
               for (int n = 1; n < names.Count(); n++)
               {
                  // A word of one character always goes to the last name. A second character with
                  // a code above 255 makes Convert.ToByte throw OverflowException, and the catch
                  // below then returns null for the whole list.
                  if (names[n].Count() > 1 && Convert.ToByte(names[n][1]) >= 96)
                  {
                     if (firstname != "")
                     {
                        firstname += " ";
                     }
                     firstname += names[n];
                  }
                  else
                  {
                     if (lastname != "")
                     {
                        lastname += " ";
                     }
                     lastname += names[n];
                  }
               }
               // pos counts every practitioner, so the third one in stored order becomes
               // praticien3@ followed by the licence.
               acc.UserName = String.Format("praticien{0}@{1}", pos + 1, this.LicenceCyvelix);
               acc.FirstName = firstname.Trim();
               acc.LastName = lastname.Trim();
               acc.RoleVM = new RoleVM { RoleCode = RoleVM.PRATICIEN, RoleName = RoleVM.PRATICIEN };
               // Positions are matched to practitioners by index; practitioners beyond the end of
               // the server list get no position.
               if (pos < ListePratPosition.Count)
               {
                  acc.PraticienPosVM = ListePratPosition[pos];
               }
               pos++;
               lstPrat.Add(acc);
            });
            return lstPrat;
         }
         catch (Exception ex)
         {
            string msg = "Erreur sur la lecture des noms des praticiens: " + ex.Message;
            LogExtensions.ErrorException(Logger, msg, ex);
            Messenger.Default.Send((JCDialogMessage)new JCDialogErrorMessage(msg, TitleCreateAccount, null), target);
            return null;
         }
      }
      #endregion

      #region ForgetPassword
      /// <summary>
      /// Validates the command parameter, not EmailCabinet, so the view supplies the address to
      /// check.
      /// </summary>
      private bool CanExecuteForgetPassword(string email)
      {
         return valEmail.Validate(email, null).IsValid;
      }

      /// <summary>
      /// async void leaves no caller to observe failures, so every exception has to be handled
      /// here. A false result from ForgetPassword shows nothing.
      /// </summary>
      private async void OnForgetPassword(string email)
      {
         try
         {
            UiServices.SetBusyState();
            // Awaiting keeps the UI thread free, unlike the blocking .Result calls in the other
            // commands.
            if (await accountManager.ForgetPassword(email))
            {
               string msg = "Un email vient de vous être envoyé pour réinitialiser votre mot de passe.";
               Messenger.Default.Send(new JCDialogMessage(msg, TitleConnexionAccount, null), WindowMessageTarget.CONNEXION_WINDOW.ToString());
            }
         }
         catch (AggregateException ex)
         {
            ex.Handle(e =>
            {
               // Messages for password reset always go to the login window target and use the
               // connection caption.
               if (e is CyvelixRestException)
               {
                  var wex = e as CyvelixRestException;
                  string msg = "Erreur sur la connexion au site d'authentification: ";
                  msg += "\n" + wex.GetErrorMessage();
                  LogExtensions.Error(Logger, msg);
                  Messenger.Default.Send((JCDialogMessage)new JCDialogErrorMessage(msg, TitleConnexionAccount, null), WindowMessageTarget.CONNEXION_WINDOW.ToString());
               }
               else
               {
                  string msg = "Erreur sur la connexion au site d'authentification: " + e.Message;
                  if (e.InnerException != null)
                  {
                     msg += "\n " + e.InnerException.Message;
                  }
                  LogExtensions.ErrorException(Logger, msg, e);
                  Messenger.Default.Send((JCDialogMessage)new JCDialogErrorMessage(msg, TitleConnexionAccount, null), WindowMessageTarget.CONNEXION_WINDOW.ToString());
               }
               return true;
            });
         }
         catch (Exception ex)
         {
            // await rethrows the task's first inner exception rather than an AggregateException. A
            // CyvelixRestException from ForgetPassword therefore normally lands here and is shown
            // with its ErrorResponse.
            string msg = "Erreur sur la connexion au site d'authentification: ";
            LogExtensions.ErrorException(Logger, msg, ex);
            if (ex is CyvelixRestException)
            {
               msg += Environment.NewLine + (ex as CyvelixRestException).ErrorResponse;
            }
            else
            {
               msg += Environment.NewLine + ex.Message;
               if (ex.InnerException != null)
               {
                  msg += Environment.NewLine + ex.InnerException.Message;
               }
            }
            Messenger.Default.Send((JCDialogMessage)new JCDialogErrorMessage(msg, TitleConnexionAccount, null), WindowMessageTarget.CONNEXION_WINDOW.ToString());
         }
      }

      #endregion
   }
}

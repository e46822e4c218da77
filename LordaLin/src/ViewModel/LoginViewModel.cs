/*
 * Backs a login form. Login and Password are bound from the view, and SignIn passes them with the
 * optional practitioner position to the login service. The outcome shows up in LoginInProgress,
 * LoginError and the SignInDone event. Editing either field clears an error that is being shown.
 * SignInDone is raised only on a successful result, so the caller waits on it before moving on.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

using CalbeVo.Diagnostic;

using Cyvelix.Presentation;
using Cyvelix.Presentation.Helpers;

using LordaLin.Services;
using System.Windows;


namespace LordaLin.ViewModel
{
    public class LoginViewModel : GalaSoft.MvvmLight.ViewModelBase, ILoginViewModel
    {
        bool _loginInProgress;
        int? _practitionerPosition;
        string _login;
        string _password;
        string _loginError;
        ICommand _signInCommand;
        protected readonly ILogManager _logService;
        protected readonly ILoginService _loginService;

        public bool LoginInProgress
        {
            get
            {
                return _loginInProgress;
            }

            private set
            {
                Set(ref _loginInProgress, value);
            }
        }

        public int? PractitionerPosition
        {
            get
            {
                return _practitionerPosition;
            }

            set
            {
                Set(ref _practitionerPosition, value);
            }
        }

        public string Login
        {
            get
            {
                return _login;
            }

            set
            {
                Set(ref _login, value);
                ResetError();
            }
        }

        public string Password
        {
            get
            {
                return _password;
            }

            set
            {
                Set(ref _password, value);
                ResetError();
            }
        }

        /// <summary>
        /// Called from both field setters and from SignIn, so an earlier message disappears as soon
        /// as the user edits a field or tries again.
        /// </summary>
        void ResetError()
        {
            if (!string.IsNullOrWhiteSpace(LoginError))
            {
                LoginError = null;
            }
        }

        public string LoginError
        {
            get
            {
                return _loginError;
            }

            private set
            {
                Set(ref _loginError, value);
            }
        }

        /// <summary>
        /// Command that logs in on the Cyvelix server.
        /// </summary>
        public ICommand SignInCommand
        {
            // Created on first access. It has no CanExecute condition and just runs SignIn.
            get { return _signInCommand ?? (_signInCommand = new GalaSoft.MvvmLight.Command.RelayCommand(() => { SignIn(); })); }
        }
        public event EventHandler SignInDone;

        public LoginViewModel(ILogManager logService, ILoginService loginService)
        {
            _logService = logService;
            _loginService = loginService;
        }

        public void SignIn()
        {
            ResetError();
            // Stays true until the wrapped task reports a change to its Status property.
            LoginInProgress = true;

            new NotifyTaskCompletion<LoginCallbackMessage> (
                _loginService.CallConnectAsync(Login, Password, PractitionerPosition), 
                (o, e) =>
                {
                    var asyncTask = (NotifyTaskCompletion<LoginCallbackMessage>)o;
                    // Other property notifications from the wrapper are ignored; only a Status
                    // change ends the attempt.
                    if (e.PropertyName == "Status")
                    {
                        LoginInProgress = false;
                        // A completed call can still report failure, in which case the service's
                        // message is shown, or a fixed French text if it has none. Any other task
                        // status shows its own fixed text, and SignInDone is not raised in either
                        // failure case.
                        if (asyncTask.Status == TaskStatus.RanToCompletion)
                        {
                            if (asyncTask.Result.Success)
                            {
                                LoginError = null;
                                SignInDone?.Invoke(this, new EventArgs());
                            }
                            else
                            {
                                LoginError = asyncTask.Result.ErrorMessage ?? "La connexion a échoué";
                            }
                        }
                        else
                        {
                            LoginError = "La tentative de connexion a échoué";
                        }
                    }
                }
            );
        }
    }
}

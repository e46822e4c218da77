/*
 * Backs a sign-in view by holding login, password, error text and signed-in state as notifying
 * properties, and by tracking the sender id that Mailer events report. The constructor subscribes
 * to three Mailer events. A sender change stores the id and marks the user signed in. Web
 * information fills in the login only when its authenticated sender id matches a stored positive
 * id. Program initialization refreshes the account-creation URL. The sign-in command shows a wait
 * screen and runs a logon request, and the request's handler either sets an error message or
 * closes the hosting window.
 */
using PeltaTro.Sms;
using OblaDor.Sms.Framework;
using OblaDor.Sms.XClient.Service;
using System;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;

namespace OblaDor.Sms.Presentation.ViewModel
{
	public class SignInViewModel : Notifier
	{
		private string _password;

		private bool _isLogged;

		private int _idSender;

		private string _login;

		private string _submitError;

		private string _createAccountUrl;

		public string Login
		{
			get { return this._login; }
			set { this._login = value; this.Notify("Login"); }
		}

		public string Password
		{
			get { return this._password; }
			set { this._password = value; this.Notify("Password"); }
		}

		public string SubmitError
		{
			get { return this._submitError; }
			set { this._submitError = value; this.Notify("SubmitError"); }
		}

		public bool IsLogged
		{
			get { return this._isLogged; }
			set { this._isLogged = value; this.Notify("IsLogged"); }
		}

		public string CreateAccountUrl
		{
			get { return this._createAccountUrl; }
			set { this._createAccountUrl = value; this.Notify("CreateAccountUrl"); }
		}

		public ICommand SignInCommand { get; private set; }

		public SignInViewModel()
		{
			// -1 marks no known sender, and the web-information handler ignores every update until
			// a sender event stores a positive id.
			this._idSender = -1;
			this._login = "";
			this._submitError = "";
			this._createAccountUrl = "https://sms.example/creercompte.php";

			this.SignInCommand = new RelayCommand(o => { this.SignInAction(o); });

			Mailer.OnSenderChanged += new DelegateOnSenderContextChangedHandler(
				(o, e) =>
				{
					if (e != null && e.Sender != null)
					{
						this._idSender = e.Sender.IdCyvelix;
						this.IsLogged = true;
					}
				});

			Mailer.OnWebInformationChanged
				 += new DelegateOnWebInformationChangedHandler(
				 (o, e) =>
				 {
					 // Both checks are needed: with _idSender still -1, an authenticated update
					 // whose IdSender is also -1 matches but is rejected by the > 0 test.
					 if (e != null && e.Authentication != null && e.Authentication.IsAuthenticate && e.Authentication.IdSender == this._idSender && _idSender > 0)
					 {
						 this.Login = e.Authentication.Login;
						 this.Password = "";
						 this.IsLogged = true;
					 }
				 });

			Mailer.OnProgramInitialized += new DelegateOnProgramInitializedHandler(
				(o, e) =>
				{
					this.CreateAccountUrl = DataAccess.GetWebUrl("CREATEACCOUNT");
				});
		}

		private void SignInAction(object elementContainer)
		{
			DelegateOnLogonResponseHandler responseHandler = (o, s) =>
			{
				if (s != null)
				{
					// Validator is tested first, so a failure carrying both a validator and
					// AuthenticationFailedWeb shows the invalid-credentials message, not the
					// unavailable one.
					if (!s.Success)
					{
						if (s.Validator != null)
						{
							this.SubmitError = "Nom ou mot de passe invalide";
						}
						else if (s.AuthenticationFailedWeb)
						{
							this.SubmitError = "Connexion indisponible";
						}
						else
						{
							this.SubmitError = "Nom ou mot de passe invalide";
						}
					}
					else
					{
						Flash.Info("Vous utilisez le compte SMS : " + this.Login);

						// The window closes only when the command parameter is a UserControl; any
						// other parameter leaves it open after a successful logon.
						UserControl userControl = elementContainer as UserControl;

						if (userControl != null)
						{
							System.Windows.Window.GetWindow(userControl).Close();
						}
					}
				}
			};

			// The screen, text and RunAction are all assigned before Show is called.
			ForegroundWindowHelper.AttachedScreen = new OblaDor.Sms.Presentation.Views.WaitView();
			ForegroundWindowHelper.UpdateText("Vérification de vos informations");

			ForegroundWindowHelper.RunAction = () =>
			{
				try
				{
					System.Threading.Thread.Sleep(1000);
					// Sends the current Login and Password with the stored sender id, which may
					// still be -1; the result comes back through responseHandler.
					Mailer.RequestLogon(this,
						 new OnLogonEventArgs
						 {
							 Authentication = new Authentication { Login = this.Login, Password = this.Password, IdSender = this._idSender },
							 ResponseHandler = responseHandler
						 });
				}
				catch (Exception e)
				{
					// The exception is logged and not rethrown, and SubmitError is left unchanged.
					SmsLogManager.Log.Error("une erreur inattendue s'est produite dans RequestLogon", e, false);
				}
			};

			ForegroundWindowHelper.Show();
		}
	}
}

using System;
using System.Diagnostics;
using System.Net;
using System.Text;
using System.Collections.Generic;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using CommonServiceLocator;
using OblaDor.Sms.Framework;
using OblaDor.Sms.Presentation.UC;
using OblaDor.Sms.Presentation.ViewModel;
using OblaDor.Sms.Presentation.Views;
using OblaDor.Sms.XClient.Service;

namespace OblaDor.Sms.Presentation
{
	/// <summary>
	/// Découpe l'application en différentes actions possibles
	/// </summary>
	public class RouteManager
	{
		/// <summary>
		/// The pages and windows are created once by Init and reused, so each keeps its state from
		/// one navigation to the next.
		/// </summary>
		static UCFRecallPage recallPage = null;
		static UCFActivity reminderPage = null;
		static UCFUserInformation userInformationAside = null;
		static UCFContacts contacts = null;
		static UCFHistoryInstant historyInstant = null;
		static UCFHistoryReminder historyReminder = null;
		static UCFHistoryInvitation historyInvitation = null;
		static UCFHistoryAdvanced historyAdvanced = null;
		static UCFSettings settingsView = null;
		static UCFWebNavigator webNav = null;
        static UCFModel models = null;
        static UCFModelEditor modelEditor = null;
        static UCFSmsSettings settings = null;

        static LoginWindow loginWindow = null;
        static AboutView aboutView = null;
		static ConditionsView conditionsView = null;
		static MessageStatusView statusView = null;
		static ConnectionLostView connectionLostView = null;
		static ContactConflictWindow contactConflictView = null;
        static AskWindow askView = null;


        static string _lastLogin = "";
        static string _lastPwd = "";
        static int _idSender = -1;

        static bool isInit = false;
        static List<Page> NavHistory = new List<Page>();

		/// <summary>
		/// Constructeur statique de classe. Il effectue common les preloads afin d'améliorer les temps de réposne lors du changement de page
		/// </summary>
		static RouteManager()
		{
			// Init must run before the handlers are attached, because OnSenderChanged navigates to
			// the reminder page that Init creates.
			Init();

			// Gestion de l'historique des connexions
			Mailer.OnSenderChanged += (object o, OnSenderContextChangedEventArgs e) =>
			{
				// A null event or sender leaves the current sender and page unchanged.
				if (e != null && e.Sender != null)
				{
					// This id is kept so that later web information events are accepted only for
					// this sender.
					_idSender = e.Sender.IdCyvelix;
                    RouteManager.ToPage(Page.Reminder);
				}
			};

			Mailer.OnWebInformationChanged += (object o, OnWebInformationChangedEventArgs e) => {
				// Credentials are stored only when authenticated and for the current sender.
				// _idSender starts at -1, so events that arrive before any sender change are
				// ignored.
				if (e != null && e.Authentication != null && e.Authentication.IsAuthenticate && e.Authentication.IdSender == _idSender && _idSender > 0) {
					_lastLogin = e.Authentication.Login;
					// An empty password keeps the one already stored, so an event that carries
					// only the login does not erase it.
					_lastPwd = (string.IsNullOrEmpty(e.Authentication.Password) && !string.IsNullOrEmpty(_lastPwd)) ? _lastPwd : e.Authentication.Password;
				}
			};

            Mailer.OnAskYesNo += (object o, OnAskYesNoEventArgs e) => {
                if (e != null && !string.IsNullOrWhiteSpace(e.Question))
                {
                    askView.ShowDialog();
                }
            };
		}

		public static void Init()
		{
			// The guard makes repeated calls do nothing, so existing page instances are never
			// replaced.
			if (!RouteManager.isInit)
			{
				// Le menu de gauche
				userInformationAside = new UCFUserInformation();

				// Les pages
				contacts = new UCFContacts();
				historyInstant = new UCFHistoryInstant();
				historyReminder = new UCFHistoryReminder();
				historyInvitation = new UCFHistoryInvitation();
				historyAdvanced = new UCFHistoryAdvanced();
				settingsView = new UCFSettings();
				webNav = new UCFWebNavigator();
				models = new UCFModel();
				modelEditor = new UCFModelEditor();
				reminderPage = new UCFActivity();
				recallPage = new UCFRecallPage();

				// les pages
				loginWindow = new LoginWindow();
				aboutView = new AboutView();
				conditionsView = new ConditionsView();
				statusView = new MessageStatusView();
				connectionLostView = new ConnectionLostView();
				contactConflictView = new ContactConflictWindow();
				askView = new AskWindow();

                settings = new UCFSmsSettings();

				// Fin de l'initialisation statique
				RouteManager.isInit = true;
			}
		}

		/// <summary>
		/// Accède aux données contextuelle du ViewModel de conteneur
		/// </summary>
		private static ContainerViewModel Container
		{
			get
			{
				// The view model is resolved on every access rather than cached, so each call
				// returns whatever the locator holds at that time.
				return ServiceLocator.Current.GetInstance<ContainerViewModel>();
			}
		}

		/// <summary>
		/// Accède au ViewModel de connexion utilisateur
		/// </summary>
		private static SignInViewModel SignIn
		{
			get
			{
				return ServiceLocator.Current.GetInstance<SignInViewModel>();
			}
		}

		private static MessageStatusViewModel MessageStatus
		{
			get
			{
				return ServiceLocator.Current.GetInstance<MessageStatusViewModel>();
			}
		}

		/// <summary>
		/// Interne : Redirige vers la page des recalls et icentive par la flèche sur son icone de menu
		/// </summary>
		private static void Reminders()
		{
			RouteManager.Container.Aside = null;
			RouteManager.Container.Page = RouteManager.reminderPage;
		}

		/// <summary>
		/// Interne : Redirige vers la page des recalls et icentive par la flèche sur son icone de menu
		/// </summary>
		private static void Recalls()
		{
			RouteManager.Container.Aside = null;
			RouteManager.Container.Page = RouteManager.recallPage;
		}

		/// <summary>
		/// Interne : Ouvre la page de paramétrage des modèles
		/// </summary>
		private static void Model(bool displayEditor = false)
		{
			RouteManager.Container.Aside = RouteManager.models;
			// Without the editor, the page area is cleared and only the aside shows.
			RouteManager.Container.Page = displayEditor ? RouteManager.modelEditor : null;
		}

		private static void Models(object option = null)
		{
			RouteManager.Container.Aside = null;

            // Only an Int32 option opens the recall models section. Null or any other option shows
            // the settings page as it was last left.
            if (option != null && option is Int32)
            {
                int offset = (Int32)option;
                RouteManager.settings.ShowRecallModels();
            }
			RouteManager.Container.Page = RouteManager.settings;
		}

		/// <summary>
		/// Interne : Ouvre la page des detail administratif de son compte
		/// </summary>
		private static void General(bool displayEditor = false)
		{
			RouteManager.Container.Aside = RouteManager.userInformationAside;
			RouteManager.Container.Page = displayEditor ? RouteManager.settingsView : null;
		}

		/// <summary>
		/// Interne : Accède au site mobile cyvelix depuis le site mobile cyvelix propre à l'utilisateur courant
		/// </summary>
		private static void WebNav()
		{
			RouteManager.Container.Aside = RouteManager.userInformationAside;
			RouteManager.Container.Page = RouteManager.webNav;
		}

		/// <summary>
		/// Aller sur une page de l'application
		/// </summary>
		/// <param name="page">Une page de navigation du référentiel de l'application</param>
		/// <param name="option">Une option de navigation</param>
		public static void ToPage(Page page, Object option = null)
		{
            // Mettre à jour la navigation
            Messenger.Default.Send<OnGotoMainPage>(new OnGotoMainPage()
            {
                Page = page
            }
            );

            // Consecutive visits to the same page are recorded once. Visiting A, B, B gives the
            // history A, B, so one back step returns to A.
            if (RouteManager.NavHistory.Count == 0 || RouteManager.NavHistory[RouteManager.NavHistory.Count - 1] != page)
            {
                RouteManager.NavHistory.Add(page);
            }

            // Naviguer
            switch (page)
			{
				case Page.Reminder:
					RouteManager.Reminders();
					break;
				case Page.Recalls:
					RouteManager.Recalls();
					break;
				case Page.Account:
					RouteManager.General(false);
					break;
				case Page.AccountEditor:
					RouteManager.General(true);
					break;
				// History is recorded in NavHistory but leaves the container unchanged.
				case Page.History:
					break;
				case Page.Web:
					RouteManager.WebNav();
					break;
                case Page.Models :
                    RouteManager.Models(option);
                    break;
			}
		}

        public static void NavBack()
        {
            // The first entry is never removed, so going back from the only page does nothing.
            if (RouteManager.NavHistory.Count > 1)
            {
                RouteManager.NavHistory.RemoveAt(RouteManager.NavHistory.Count - 1);

                // ToPage does not add this page again because it already ends the history. No
                // option is replayed, so Models is shown without one.
                ToPage(RouteManager.NavHistory[RouteManager.NavHistory.Count - 1]);
            }
        }

        /// <summary>
        /// Interne : Demande de log
        /// </summary>
        public static void AskForLogin(bool changeLogin = false)
		{
			// IsLogged is set before the dialog opens, so the view model knows whether this is a
			// change of login.
			RouteManager.SignIn.IsLogged = changeLogin;

            if (RouteManager.loginWindow == null)
            {
                RouteManager.loginWindow = new LoginWindow();
            }		
            RouteManager.loginWindow.ShowDialog();

            // A closed Window cannot be shown again, so the next call creates a new one.
            RouteManager.loginWindow = null;
		}

		/// <summary>
		/// Afficher le status d'un message
		/// </summary>
		/// <param name="message">Une instance dce message dont on montre le status</param>
		public static void ShowMessageStatus(PeltaTro.Sms.SmsOrigin message)
		{
			// The view model is loaded before the view is shown so that the view displays this
			// message. The view is not modal.
			RouteManager.MessageStatus.FromSmsOrigin(message);
			RouteManager.statusView.Visibility = Visibility.Visible;
		}

		/// <summary>
		/// Afficher les conditions générales d'utilisation
		/// </summary>
		public static void ShowConditions()
		{
			RouteManager.conditionsView.Visibility = Visibility.Visible;
		}


		/// <summary>
		/// Afficher la page Aides
		/// </summary>
		public static void ShowHelpBook()
		{
			try
			{
				// Process.Start opens the file under the common application data folder with its
				// associated program. A failure is logged and not rethrown.
				Process.Start(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Cyvelix Software\\Manuels utilisateurs\\" + "sms.xps");
			}
			catch (Exception e)
			{
				SmsLogManager.Log.Error("L'aide n'a pas pu être affichée", e);
			}
		}

		/// <summary>
		/// Afficher les informations sur le produit
		/// </summary>
		public static void ShowAbout()
		{
			RouteManager.aboutView.Visibility = Visibility.Visible;
		}

		/// <summary>
		/// Afficher la fenêtre de diffusion
		/// en mode création ou édition de template de diffusion
		/// </summary>
		/// <param name="query">template de diffusion à éditer</param>
		/// <param name="done">retour vrai si un choix a été fait dans cette interface</param>
		/// <param name="success">retour vrai si le modèle a été appliqué</param>
		public static void ShowBroadcastEditor(BroadcastMessage query, out bool done, out bool success)
		{
			// C# requires the out parameters to be assigned before use.
			done = success = false;
			var wnd = new MessageBroadcastView(new ModelEditorViewModel(query));
			wnd.ShowDialog();
			done = wnd.OperationDone;
			success = wnd.OperationSucceded;
		}

		/// <summary>
		/// Réconcilier les contacts SMS et Cyvelix
		/// </summary>
		public static void ShowContactsConflict()
		{
			RouteManager.contactConflictView.Visibility = Visibility.Visible;
		}

		/// <summary>
		/// Aller sur le site officiel Cyvelix
		/// </summary>
		public static void Cyvelix()
		{
			Web(DataAccess.GetWebUrl("MARKET"));
		}

		/// <summary>
		/// Ouvrir l'aide en vidéo
		/// </summary>
		public static void Help()
		{
			Web("http://www.editeur.example/espace-client/videos#sms");
		}

		/// <summary>
		/// Recharger les informations de connexion au service web utilisateur
		/// </summary>
		public static void ReloadSmsAccount()
		{
			Dictionary<string, string> dataPosted = null;
			// Credentials are posted only when both the login and the password are known.
			// Otherwise the login URL is opened without data.
			if (!string.IsNullOrEmpty(_lastLogin) && !string.IsNullOrEmpty(_lastPwd)) {
				dataPosted = new Dictionary<string, string>();
				dataPosted.Add("login", _lastLogin);
				dataPosted.Add("password", _lastPwd);

			}
			Web(DataAccess.GetWebUrl("LOGIN"), dataPosted);
		}

		/// <summary>
		/// Afficher les publicités
		/// </summary>
		/// <param name="adsCode">Code de publicité</param>
		public static void ShowAds(string adsCode, RouteInOut arguments)
		{
			// Codes are compared in upper case, so the case of adsCode does not matter. Unknown
			// codes show nothing, and a null code throws.
			string ads = adsCode.ToUpper();

			switch (ads)
			{
				case "SMSANSWER":
					var smsanswerwnd = new AdSmsAnswerWindow(arguments);
					smsanswerwnd.ShowDialog();
					break;
				case "SMSCONTACTS":
					var contacttswnd = new Ad3MessagesWindow(arguments);
					contacttswnd.ShowDialog();
					break;
			}
		}

		/// <summary>
		/// Chrgera la page 'url'
		/// </summary>
		/// <param name="url">url de destination</param>
		/// <param name="postDatas">les données à poster pour l'internaute</param>
		private static bool Web(string url, Dictionary<string, string> postDatas = null)
		{
			try
			{
				// With data, the URL is loaded in the embedded web page with a POST. Without data,
				// it is handed to the shell's default handler.
				if (postDatas != null && postDatas.Count > 0)
				{
					DelegateOnNavigateToUrlDocumentLoadedHandler docLoadedMethod = (object o, OnNavigateToUrlDocumentLoadedEventArgs e) =>
					{
						if (e != null && e.Success)
						{
							Mailer.Navigate("RouteManager", new OnNavigateToUrlEventArgs() { Url = url });
						}
					};
					// The web page is shown before navigation starts, so the navigator is visible
					// while the document loads.
					RouteManager.ToPage(Page.Web);
					Mailer.Navigate("RouteManager", new OnNavigateToUrlEventArgs() { Url = url, PostDatas = CreatePostData(postDatas), ResponseHandler = docLoadedMethod });
				}
				else
				{
					Process.Start(url);
				}
			}
			catch(Exception ex)
			{
				if (postDatas != null && postDatas.Count > 0)
				{
					SmsLogManager.Log.Error("Le démarrage de la requète POST à l'url "+url+" a échoué", ex);
				}
				else
				{
					SmsLogManager.Log.Error("Impossiblde de naviguer sur " + url);
				}
			}

			// The method always returns false, including when an error occurs.
			return false;
		}

		private static Byte[] CreatePostData(Dictionary<string, string> postDatas)
		{
			if (postDatas != null && postDatas.Count > 0)
			{
				string key = "";
				foreach (var entry in postDatas)
				{
					// Keys and values are URL-encoded. For example, login "a b" and password "x&y"
					// give "login=a+b&password=x%26y&".
					key += WebUtility.UrlEncode(entry.Key) + "=" + WebUtility.UrlEncode(entry.Value) + "&";
				}
				if (key.Length > 0)
				{
					// This drops the trailing "&".
					key = key.Remove(key.Length - 1, 1);
				}
				return Encoding.UTF8.GetBytes(key);
			}
			// Null or empty input gives an empty array.
			return new Byte[] { };
		}
	}
}

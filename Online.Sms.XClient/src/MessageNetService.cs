using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using CalbeVo;
using CalbeVo.Application;
using CalbeVo.Diagnostic;
using CalbeVo.Extensions;
using CalbeVo.Security;
using PeltaTro.Sms;
using OblaDor.Sms.Framework;
using OblaDor.Sms.Presentation;
using OblaDor.Sms.Presentation.Views;
using OblaDor.Sms.XClient.Properties;
using OblaDor.Sms.XClient.Service;
using enumAction = PeltaTro.Sms.Transmitter.enumAction;

namespace OblaDor.Sms.XClient
{
	/// <summary>
	/// Registers the class for COM under a fixed class id and ProgId. With ClassInterfaceType.None
	/// no class interface is generated, so COM clients reach it only through the interfaces it
	/// implements, such as IMessageNetService.
	/// </summary>
	[Guid("D6967E76-D4C2-4735-9EE6-24E3675B45DD"),
	ComVisible(true),
	ClassInterface(ClassInterfaceType.None),
	ProgId("Online.Sms.XClient.SmsNetService")]							
	public class MessageNetService : IMessageNetService
    {
		/// <summary> The err authentication
		/// </summary>
		private EAuthenticationError _authenticationError = EAuthenticationError.Other;
		/// <summary> The is initialized
		/// </summary>
		private bool _isInit = false;

		/// <summary> The main window
		/// </summary>
		private HomeWindow _gui_home;
		/// <summary> The sender being authenticated
		/// </summary>
		private ISender bakSenderAuthenticationAttempt;
		/// <summary> The current sender context
		/// </summary>
		private Sender _currentSenderContext;
		/// <summary> The current receiver context
		/// </summary>
		private Receiver _currentReceiverContext;

		private static readonly TimeSpan TIMEOUT_API = TimeSpan.FromSeconds(15d);

		/// <summary> The logger
		/// </summary>
		private static ILogManager logger;
		/// <summary> Initializes the logger
		/// </summary>
		private void InitLogger()
		{
			// The logger is static, so every instance in the process shares it. Only the first
			// call that finds it null creates the file, and later calls from Create or
			// RegisterApplicationContext reuse it.
			if (logger == null)
			{
				// The file name carries the start time as year_month_day__hour_minute_second, so
				// each process start writes its own file. The same instance is stored in
				// SmsLogManager.Log so other components log to the same place.
				SmsLogManager.Log = new LogManager(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Northwind Dental\\CyvelixSMS\\Log\\client_" + DateTime.Now.ToString("yyyy_MM_dd__HH_mm_ss") + ".log", false, true);
				logger = SmsLogManager.Log;
				logger.Info("Démarrage de l'application client de Cyvelix SMS");
				logger.Info("Chemin du composant SMS : " + Assembly.GetExecutingAssembly().Location);
			}
		}

		// Create
		// =======================
		
		/// <summary> Creates this instance
		/// </summary>
		/// <returns></returns>
		public SmsServiceResponse Create()
		{
			SmsServiceResponse res = new SmsServiceResponse
			{
				Code = EServiceStatus.MAIN_FAILURE,
				Message = "Non exécutable"
			};
			
			// A null dispatcher means no UI thread has been registered yet. Create then runs on
			// the calling thread, and BuildUiControls creates the window there.
			if (DispatcherService.Dispatcher != null)
			{
				if (!DispatcherService.Dispatcher.CheckAccess())
				{
					logger.Info("Dispatcher-Create");
					// Invoke blocks until the recursive call finishes on the UI thread, and the
					// closure copies its result into res. This return comes before the try block,
					// so the finally below runs only once, inside the dispatched call, and the
					// start-up events are not raised twice.
					DispatcherService.Dispatcher.Invoke(() =>
					{
						res = Create();
					});
					return res;
				}
			}
			
			
			try
			{
				// A second Create after a successful start returns ALREADY_CREATED without
				// repeating server discovery. The finally block still raises the initialisation
				// and network events for this call.
				if (_isInit)
				{
					res = new SmsServiceResponse
					{
						Code = EServiceStatus.ALREADY_CREATED
					};
					return res;
				}
				
				// The logger must exist before InitProcess, which writes to it from its first
				// step.
				InitLogger();

				// A non-SUCCESSFUL code from InitProcess (CONFIG, REMOTING, VERSION or
				// MAIN_FAILURE) is returned unchanged, and the window is not built.
				SmsServiceResponse s = InitProcess();
				if (s.Code != EServiceStatus.SUCCESSFUL)
				{
					res = s;
					return res;
				}

				// Returns SUCCESSFUL without doing anything when RegisterApplicationContext has
				// already built the home window on its own UI thread.
				res = BuildUiControls();
			}
			finally
			{
				// Runs on every exit from the try block, including the ALREADY_CREATED and
				// failed-init returns. Listeners always hear about initialisation and get exactly
				// one of the two network events, chosen by IsNetworkValid.
				Mailer.SendOnProgramInitialized(this, new OnProgramInitializedEventArgs { });
				if (DataAccess.IsNetworkValid())
					Mailer.SendNetworkConfigurationSuccessful(this, new OnNetworkConfigurationSuccessfulEventArgs { });
				else
					Mailer.SendNetworkConfigurationFailed(this, new OnNetworkConfigurationFailedEventArgs { });
			}
			return res;
		}

		/// <summary> Registers the application context
		/// </summary>
		/// <returns></returns>
		public SmsServiceResponse RegisterApplicationContext()
		{
			// Ce process doit être mis en fond pour ne pas bloquer les communicatoins.
			// Un thread UI est alors lancé.
			// Et une MRE vient attendre la fin de l'initialisation.

			int timeout_ms = 60000;
			// Starts the logger here because a host can call this method before Create.
			InitLogger();
			logger.Info("Appel de l'enregistrement du thread UI");
			// The UI thread signals this event once BuildUiControls has stored its result, so the
			// calling thread can return while the new thread stays in its message loop.
			ManualResetEvent mre = new ManualResetEvent(false);
			
			// The thread lambda shares res through the closure. If the wait times out, the caller
			// gets this default or whatever the thread has written by then.
			SmsServiceResponse res = new SmsServiceResponse {Code = EServiceStatus.MAIN_FAILURE, Message = "Echec de l'exécution"};

			var uiThread = new Thread(() => { 

				try 
				{
					// Set runs only after res is assigned, so when WaitOne returns true the caller
					// reads the real build result.
					res = BuildUiControls();
					mre.Set();
					// The shutdown handler is subscribed before the message loop starts and targets
					// this thread's dispatcher.
					var uiDispatcher = Dispatcher.CurrentDispatcher;
					// Each call adds another handler to the shared OnShutdown event. The handler
					// captures this thread's dispatcher, so a shutdown request raised on any
					// thread ends this loop.
					Mailer.OnShutdown += (object o, OnShutdownEventArgs e) =>
					{
						logger.Info("Signal d'arrêt du programme reçu");
						// BeginInvokeShutdown posts the shutdown at Background priority, so work
						// already queued at higher priority on this dispatcher runs first.
						// Dispatcher.Run then returns and the thread ends.
						uiDispatcher.BeginInvokeShutdown(DispatcherPriority.Background);
					};
					// Blocks this thread in the WPF message loop, which serves the home window
					// created above, until the posted shutdown is processed.
					Dispatcher.Run();
					
				}
				catch (Exception ex) 
				{ 
					// An exception thrown before mre.Set leaves the event unsignalled. The caller
					// then waits the full 60 seconds and returns the default MAIN_FAILURE result.
					logger.Fatal($"Une erreur irrécupérable s'est produite. Le programme ne peut plus s'exécuter", ex); 
				}
			} 
			);
			// WPF windows must be created on a single-threaded apartment thread, and the apartment
			// state has to be set before Start.
			uiThread.SetApartmentState(ApartmentState.STA);
			// A background thread does not keep the process alive, so the host can exit even if
			// Shutdown is never called.
			uiThread.IsBackground = true;
			uiThread.Start();
			// Waits at most 60000 ms. The result is returned either way, and only the log records
			// a timeout.
			if (mre.WaitOne(timeout_ms))
				logger.Info("Initialisation UI terminée avec succès");
			else
				logger.Error("Le temps d'attente d'une réponse du thread UI a été dépassé. L'état peut être instable");

			return res;
		}
		
		/// <summary> Shutdowns this instance
		/// </summary>
		/// <returns></returns>
		public SmsServiceResponse Shutdown()
		{
			logger.Info("Appel du lancement du signal de fin");
			// Called from another thread, the request is posted and this method returns at once,
			// so SUCCESSFUL only means the shutdown was requested. On the UI thread, the
			// OnShutdown handlers run inline first.
			UIThread_CheckAndDispatchWithBeginInvoke(() =>
			{
				Mailer.RequestShutdown(this, new OnShutdownEventArgs { });
			});
			return new SmsServiceResponse { Code = EServiceStatus.SUCCESSFUL, Message = "Arrêt du service en cours" };
		}

		// ShowMessenger
		// =======================

		/// <summary> Shows the messenger
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="receiver">The receiver.</param>
		/// <param name="useModal">if set to <c>true</c> [use modal].</param>
		/// <returns></returns>
		public SmsServiceResponse ShowMessenger(ISender sender, IReceiver receiver, bool useModal = true)
		{
			// Ici il est utile de passer par les resultats intermédiaires
			// pour dispatcher les méthodes suivantes sur le thread UI
			if (this._gui_home != null) 
			{
				// The window check comes first, so a call made before any window exists gets
				// GUI_RENDERING without being dispatched. Otherwise a call from another thread
				// re-runs synchronously on the UI thread.
				if (!DispatcherService.Dispatcher.CheckAccess()) 
				{
					logger.Info("Dispatcher-ShowMessenger");
					SmsServiceResponse res = new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = "Non exécutable" };
					DispatcherService.Dispatcher.Invoke(() =>
					{
						res = ShowMessenger(sender, receiver, useModal);
					});
					return res;
				}
				try
				{
					logger.Info("Appel de l'affichage de la fenêtre HOME");
					// _isInit becomes true only after Create has found the server and passed the
					// version check.
					if (!_isInit) 
					{
						return new SmsServiceResponse { Code = EServiceStatus.NOT_INIT, Message = "La communication n'a pas encore été établie" };
					}
							
					if (sender == null) 
					{
						return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = "le champ sender doit être correctement renseigné" };
					}
					// Sender rules: IdCyvelix above 0, a non-empty Name, Name and FirstName at
					// most 49 characters, Civility at most 19 and Email at most 119. All failures
					// are gathered into one ErrorMessage.
					Validation val = Validate.Begin().IsStrictlyPositive(sender.IdCyvelix, "sender.IdCyvelix").IsNotEmpty(sender.Name, "sender.Name").MaxLength(sender.Name, 49, "sender.Name").MaxLength(sender.FirstName, 49, "sender.FirstName").MaxLength(sender.Civility, 19, "sender.Civility").MaxLength(sender.Email, 119, "sender.Email").Check();
					if (val.Errors.Count > 0) 
					{
						logger.Error(val.ErrorMessage);
						return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = val.ErrorMessage };
					}
					// A null receiver is allowed. ShowMessengerDialog then clears the receiver
					// context instead of loading one.
					if (receiver != null) 
					{
						val = Validate.Begin().IsStrictlyPositive(receiver.IdCyvelix, "receiver.IdCyvelix").Check();
						if (val.Errors.Count > 0)
						{
							logger.Error(val.ErrorMessage);
							return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = val.ErrorMessage };
						}
					}
					
					// ShowMessengerDialog loads the contexts, may run the login prompt, and opens
					// the home window. Only its non-successful results are logged here.
					SmsServiceResponse res = ShowMessengerDialog(sender, receiver, useModal);
					if (res.Code != EServiceStatus.SUCCESSFUL)
					{
						logger.Error(res.Message);
					}
					return res;
				}
				catch (Exception ex) 
				{
					logger.Fatal($"ShowMessenger a déclenché une erreur non supportée", ex);
					return new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = ex.Message };
				}
			}
			else
			{
				string str = "La fenêtre principale n'a pas été construite";
				logger.Error(str);
				return new SmsServiceResponse { Code = EServiceStatus.GUI_RENDERING, Message = str };
			}
		}
		
		/// <summary> Shows the message.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="receiver">The receiver.</param>
		/// <returns></returns>
		public SmsServiceResponse ShowMessage(IMessage message, IReceiver receiver)
		{
			// Called from another thread, this re-runs synchronously on the UI thread, and res
			// holds the inner call's result once Invoke returns.
			if (!DispatcherService.Dispatcher.CheckAccess())
			{
				logger.Info("Dispatcher-ShowMessage");
				SmsServiceResponse res = new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = "Non exécutable" };
				DispatcherService.Dispatcher.Invoke(() =>
				{
					res = ShowMessage(message, receiver);
				});
				return res;
			}
			
			try
			{
				logger.Info("Appel de l'affichage de la fenêtre HOME (2)");
				if (!_isInit)
				{
					return new SmsServiceResponse { Code = EServiceStatus.NOT_INIT, Message = "La communication n'a pas encore été établie" };
				}
				if (message == null)
				{
					return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = "le champ message doit être correctement renseigné" };
				}
				if (receiver == null)
				{
					return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = "le champ receiver doit être correctement renseigné" };
				}
				// The value checked is message.IdSender, although the label given to the validator
				// reads IdCyvelixPatient.
				Validation val = Validate.Begin().IsStrictlyPositive(message.IdSender, "message.IdCyvelixPatient").Check();
				if (val.Errors.Count > 0)
				{
					string str = val.ErrorMessage;
					logger.Error(str);
					return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = str };
				}
				
				// A receiver must have either a positive IdCyvelix, or a non-blank name and phone
				// when IdCyvelix is zero or negative.
				if (!CheckReceiverInput(receiver))
				{
					string str = "Le destinataire ne contient pas les informations minimales";
					logger.Error(str);
					return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = str };
				}

				// ShowMessageStatus resolves the sender and receiver on the server, finds the
				// appointment message, and posts its display to the UI thread.
				SmsServiceResponse res = ShowMessageStatus(message, receiver);
				if (res.Code != EServiceStatus.SUCCESSFUL)
				{
					logger.Error(res.Message);
				}
				return res;
				
			}
			catch (Exception ex) 
			{
				logger.Fatal($"ShowMessage2 a déclenché une erreur non supportée", ex);
				return new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = ex.Message };
			}
		}
		
		// Init for Create
		// =======================
		
		/// <summary> Inits the process
		/// </summary>
		/// <returns></returns>
		private SmsServiceResponse InitProcess()
		{
			// Résultat de retour
			SmsServiceResponse res = new SmsServiceResponse {Code = EServiceStatus.SUCCESSFUL, Message = ""};

			// router also acts as a flag. It stays null when the configuration file cannot be
			// opened, which skips every server step and leaves res at CONFIG.
			ConfigurationFileRouter router = null;
			try
			{
				try 
				{
					// Init context
					Context.ClientConfigurationFile = GetConfigurationFileName();
					// Context.ClientConfigurationFile is set before the router is built, so it
					// holds the path even when the router constructor throws.
					router = new ConfigurationFileRouter(Context.ClientConfigurationFile);
				}
				catch (Exception)
				{
					res = new SmsServiceResponse {Code = EServiceStatus.CONFIG, Message = "Impossible de démarrer Cyvelix SMS - Client car certains fichiers de configuration sont manquants. Une réinstallation de Cyvelix SMS - Client peut résoudre le problème"};					
				}
				
				if (router != null)
				{
					// Init log transmis à DataAccess
					DataAccess.SetLogService(logger);
					// Refresh configuration du log
					LogSettingsManager.Reload();
					// Reloading the settings replaces the logger's initial threshold with the
					// configured level before the start-up messages below are written.
					logger.Threshold = LogSettingsManager.Settings.Level;
					// Log de vérification
					logger.Info("Le domaine applicatif est : " + AppDomain.CurrentDomain.FriendlyName);
					logger.Info("Son fichier de configuration est : " + router.NewConfigurationFile);

					// Relecture des clés qui ont pu être reconfigurée en mode mono-poste
					DataAccess.RemoteDiscoveryTimeout_sec = (int)Settings.Default.AttenteService_sec;

					// Configuration du serveur connecté
					string hostname;
					logger.Warning("Le serveur sms n'a pas été trouvé sur la machine spécifiée dans le fichier de configuration");
					// A false result from AutoConfigureServices gives REMOTING. On success,
					// hostname names the machine that was found and is only used in the log.
					if (!ConfigureServer(out hostname))
					{
						res = new SmsServiceResponse {Code = EServiceStatus.REMOTING, Message = "Le service SMS n'a pas été trouvé OU plusieurs services cohabitent sur ce réseau. Merci de faire en sorte qu'une et une seule machine dispose des données"};
					}
					else 
					{
						logger.Info("Un service sms a été trouvé sur la machine " + hostname + ". On tente de s'y connecter");
						// IsRemotingEnable is checked as well after discovery. A false result also
						// gives REMOTING, and the version check is then skipped.
						if (!CheckServerAvailable())
						{
							logger.Error("La tentative de connexion a échoué");
							res = new SmsServiceResponse {Code = EServiceStatus.REMOTING, Message = "La connexion au serveur SMS est impossible"};
						}
					}

					if (res.Code == EServiceStatus.SUCCESSFUL)
					{
						// Vérif version
						int codeVersion = CompareClientServerVersion();
						// CompareVersion's result is read as 999 for an unidentifiable version,
						// above 0 when the client is newer than the server, below 0 when it is
						// older, and 0 for a match. Only 0 sets _isInit.
						if (codeVersion == 999)
						{
							res = new SmsServiceResponse {Code = EServiceStatus.VERSION, Message = "La version de votre installation n'est pas identifiable. Merci de réinstaller Cyvelix SMS Serveur et Cyvelix SMS Client"};
						}
						else if (codeVersion > 0)
						{
							res = new SmsServiceResponse {Code = EServiceStatus.VERSION, Message = "La version de l'application est plus récente que le serveur SMS. Merci de mettre à jour Cyvelix SMS Serveur avant de continuer"};
						}
						else if (codeVersion < 0)
						{
							res = new SmsServiceResponse {Code = EServiceStatus.VERSION, Message = "La version de l'application est trop ancienne. Merci de la mettre à jour avant de continuer"};
						}
						else
						{
							logger.Info("Contrôle de version OK");
							_isInit = true;
							res = new SmsServiceResponse {Code = EServiceStatus.SUCCESSFUL};
						}
						
						// Version mismatches are logged as fatal. On a match, ResumeFaulted starts
						// unstacking queued actions on a background task, and Create does not wait
						// for it.
						if (res.Code != EServiceStatus.SUCCESSFUL)
						{
							logger.Fatal("Incohérence des versions : " + res.Message);
						}
						else 
						{
							// Il peut arriver (notamment lors d'un démarrage du programme après un arrêt brutal)
							// que des tâches soient en pool et doivent donc être reprises
							// Solution : lancer automatiquement un job
							ResumeFaulted();
						}
					}
				}
			}
			catch (Exception ex)
			{
				// An unexpected exception becomes MAIN_FAILURE with its message. _isInit stays
				// false unless the version check had already passed.
				logger.Fatal(@"Erreur inattendue lors du lancement de l'application", ex);
				res = new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = ex.Message };
			}
			finally
			{
				// The null check covers the CONFIG path, where no router was created.
				if (router != null) router.Dispose();
				logger.Info("-- Fin de l'initialisation --");
			}
			return res;
		}

		/// <summary> Checks the server available
		/// </summary>
		/// <returns></returns>
		private bool CheckServerAvailable()
		{
			// InitProcess treats a false result here as a failed connection to the server.
			return Service.DataAccess.IsRemotingEnable();
		}

		/// <summary> Configures the server
		/// </summary>
		/// <param name="hostname">The hostname.</param>
		/// <returns></returns>
		private bool ConfigureServer(out string hostname)
		{
			// Remotting Server chech
			// ==========================================
			return Service.DataAccess.AutoConfigureServices(out hostname);
		}
	    
		
		/// <summary> Compares the client server version
		/// </summary>
		/// <returns></returns>
		private int CompareClientServerVersion()
		{
			// Both version strings are logged before comparison, so a VERSION error can be traced
			// in the log. InitProcess interprets the integer that is returned.
			string srvVersion = Service.DataAccess.GetVersionSMSServeur();
			string clientVersion = Service.DataAccess.GetVersionSMSClient();
			logger.Info("Version serveur\t: " + srvVersion);
			logger.Info("Version client\t: " + clientVersion);
			return Service.DataAccess.CompareVersion(srvVersion, clientVersion, true);
		}
		
		// CrossClass
		// =======================
		
		/// <summary> Gets the name of the configuration file.
		/// </summary>
		/// <returns></returns>
		internal static string GetConfigurationFileName()
		{
			// Follows the .NET convention of naming a configuration file after its assembly; for
			// example, Client.dll gives Client.dll.config in the same folder.
			return Assembly.GetExecutingAssembly().Location + ".config";
		}
	    
		/// <summary> Resumes the faulted
		/// </summary>
		internal void ResumeFaulted()
		{
			// Runs on a thread-pool task so start-up is not held up. Every exception is caught
			// inside the task and discarded, so a failed replay neither reaches the caller nor
			// appears in the log.
			Task.Factory.StartNew(() =>
			{
				try
				{
					// Sécu : timout de nb lorsqu'on cherche à vider le pack d'actions
					int nbSec = 150;
					ResumeFromPoolManager rfpm = new ResumeFromPoolManager();
					// nbSec counts calls, not time. The pre-decrement allows calls while it goes
					// from 149 down to 0, so at most 150 Unstack calls are made, and the loop
					// stops as soon as Unstack returns false. Both out values are discarded.
					while (--nbSec >= 0 && rfpm.Unstack(out var _, out var _)) {}
					// nbSec reaches -1 only when all 150 calls returned true. A false return
					// leaves it at 0 or above, and nothing is logged.
					if (nbSec < 0)
						logger.Warning("Tous les fichiers n'ont pas pu être traités");
				}
				catch { }
			});
		}

		// BuildUI
		// =======================
		
		/// <summary> Builds the user interface controls
		/// </summary>
		/// <returns></returns>
		private SmsServiceResponse BuildUiControls()
        {
			// Les contrôles doivent avoir été créés dans le bon thread
			if (this._gui_home == null)
			{
				try
				{
					// POUR LE STAND ALONE UNIQUEMENT
					if (Application.Current == null)
						new Application();

					// The presentation resources are merged into the application before HomeWindow
					// is created. The pack URI loads SmsPresentationResource.xaml from the
					// SmsPresentation assembly.
					Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/SmsPresentation;component/SmsPresentationResource.xaml") });
					// The window is created on the current thread, which then owns it.
					this._gui_home = new HomeWindow();
					RouteManager.Init();
					// ================================
					Mailer.OnLogon += new DelegateOnLogonHandler(this._gui_OnLogon);
					Mailer.OnSendSms += new DelegateOnSendSmsHandler(this._gui_OnSendSms);
					Mailer.OnChangeSenderSettings += new DelegateOnChangeSenderSettingsHandler(this._gui_OnSenderSettingsChanged);
					Mailer.OnSendBroadcastSms += new DelegateOnSendBroadcastSmsHandler(this.gui_OnSendBroadcastSms);
					Mailer.OnPrepareSenderBeforeShowMessenger += new DelegatePrepareSenderBeforeShowMessengerHandler(this.gui_OnPrepareSenderBeforeShowMessenger);
					// ================================
					logger.Info("Construction IHM réussie");
				}
				catch (Exception ex)
				{
					logger.Fatal("Echec de la création du contrôle principal", ex);
					string str = "Echec de la création du contrôle principal (" + ex.Message + ")";
					// The inner exception's message, if there is one, is appended so the caller
					// sees both levels.
					if (ex.InnerException != null)
					{
						str = str + "( Inner : " + ex.InnerException.Message + " )";
					}
					return new SmsServiceResponse { Code = EServiceStatus.GUI_RENDERING, Message = str };
				}
			}
			return new SmsServiceResponse { Code = EServiceStatus.SUCCESSFUL, Message = "" };
		}
		
		// ShowMessengerDialog
		// =======================
		
		/// <summary> Shows the messenger dialog
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="receiver">The receiver.</param>
		/// <param name="useModal">if set to <c>true</c> [use modal].</param>
		/// <returns></returns>
		private SmsServiceResponse ShowMessengerDialog(ISender sender, IReceiver receiver, bool useModal)
        {
	        // With a receiver, its context is loaded first: -1 gives MAIN_FAILURE, 1 gives
	        // RECEIVER_NOT_FOUND, any value above 1 gives REMOTING, and 0 continues. Without one,
	        // the receiver context is cleared and the UI is told there is no receiver.
	        if (receiver != null)
	        {
		        int res = LoadContextReceiver(receiver);
		        switch (res) {
			        case -1:
						return new SmsServiceResponse
						{
							Code = EServiceStatus.MAIN_FAILURE,
							Message = "Erreur lors de la création du contexte destinataire"
						};
			        case 1:
						return new SmsServiceResponse
						{
							Code = EServiceStatus.RECEIVER_NOT_FOUND,
							Message = "Le destinataire n'a pas été trouvé"
						};
			        default:
				        if (res > 1)
					        return new SmsServiceResponse
					        {
						        Code = EServiceStatus.REMOTING,
						        Message = "La connexion avec le serveur a été perdue"
					        };
					    break;
		        }
	        }
	        else
				CleanContextReceiver();
			
			// ShowAuthenticationDialog may show the login prompt. SUCCESSFUL, which it also
			// returns when the user cancels, leads to a fresh sender load, and
			// ALREADY_AUTHENTICATE opens the window directly. Any other code is returned unchanged
			// through response.
			SmsServiceResponse response = ShowAuthenticationDialog(sender);
			bool openHomeWindow = false;
			switch (response.Code)
			{
				case EServiceStatus.SUCCESSFUL:
					openHomeWindow = true;
					// Only -1, 1 and 2 stop here. The codes 0, 3, 4, 5, 10 and 12 fall through,
					// and the home window still opens.
					int res = LoadContextSender(sender);
					switch (res) {
						case -1:
							return new SmsServiceResponse
							{
								Code = EServiceStatus.MAIN_FAILURE,
								Message = "Erreur lors de la création du contexte praticien"
							};
						case 1:
							return new SmsServiceResponse
							{
								Code = EServiceStatus.ARGUMENTS,
								Message = "Le praticien n'existe pas ou n'est pas correctement configuré"
							};
						default:
							if (res == 2)
								return new SmsServiceResponse
								{
									Code = EServiceStatus.REMOTING,
									Message = "La connexion avec le serveur a été perdue"
								};
							break;
					}
					break;
				case EServiceStatus.ALREADY_AUTHENTICATE:
					openHomeWindow = true;
					break;
			}
			try
			{
				if (openHomeWindow)
				{
					// Off the UI thread the window is shown through BeginInvoke. This method then
					// returns SUCCESSFUL before the window appears, and an exception raised while
					// showing it does not reach the catch below.
					if (!DispatcherService.Dispatcher.CheckAccess())
					{
						DispatcherService.Dispatcher.BeginInvoke(new Action(() =>
						{
							Advertise();
							// The modal path shows the window with ShowDialog. The non-modal path
							// brings an already visible window forward instead of showing it
							// again.
							if (useModal)
								_gui_home.ShowDialog();
							else
							{
								if (_gui_home.Visibility == Visibility.Visible)
									_gui_home.Activate();
								else
									_gui_home.Show();
							}
						}));
					}
					else 
					{
						Advertise();
						// On the UI thread a modal window holds this call, and the host call that
						// led to it, until the user closes the window.
						if (useModal) 
						{
							this._gui_home.ShowDialog();
						}
						else if (_gui_home.Visibility == Visibility.Visible)
						{
							_gui_home.Activate();
						}
						else
						{
							this._gui_home.Show();
						}
					}
					
					return new SmsServiceResponse { Code = EServiceStatus.SUCCESSFUL, Message = "" };
				}
				return response;
			}
			catch (Exception ex)
			{
				logger.Fatal("Crash inattendue de la fenêtre principale", ex);
				return new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = ex.Message + (ex.InnerException != null ? " *** " + ex.InnerException.Message : "")};
			}
		}

		/// <summary> Shows the authentication.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <returns></returns>
		public SmsServiceResponse ShowAuthentication(ISender sender)
		{
			// This method runs on the calling thread and has no catch block, so exceptions from
			// the login flow reach the caller.
			if (!_isInit)
			{
				return new SmsServiceResponse { Code = EServiceStatus.NOT_INIT, Message = "La communication n'a pas encore été établie" };
			}
					
			if (sender == null) 
			{
				return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = "le champ sender doit être correctement renseigné" };
			}
			// Here Name and FirstName may be up to 50 characters, one more than ShowMessenger
			// allows.
			Validation val = Validate.Begin().IsStrictlyPositive(sender.IdCyvelix, "sender.IdCyvelix").IsNotEmpty(sender.Name, "sender.Name").MaxLength(sender.Name, 50, "sender.Name").MaxLength(sender.FirstName, 50, "sender.Name").Check();
			if (val.Errors.Count > 0) 
			{
				return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = val.ErrorMessage };
			}
						
			return ShowAuthenticationDialog(sender);
		}
		
		/// <summary> Shows the authentication dialog
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <returns></returns>
		private SmsServiceResponse ShowAuthenticationDialog(ISender sender)
		{
			// Without a built home window the login prompt cannot be shown, so the method ends
			// with GUI_RENDERING.
			if (this._gui_home != null)
			{
				// Codes from LoadContextSender: below 0 gives MAIN_FAILURE, 1 ARGUMENTS, 2
				// REMOTING, and 0 or 12 ALREADY_AUTHENTICATE. Only 3, 4, 5 and 10 go on to the
				// login prompt.
				int res = LoadContextSender(sender);
				if (res < 0)
				{
					return new SmsServiceResponse {
						Code = EServiceStatus.MAIN_FAILURE,
						Message = "Erreur lors de la création du contexte praticien"
					};
				}
				if (res == 1)
				{
					return new SmsServiceResponse {
						Code = EServiceStatus.ARGUMENTS,
						Message = "Le praticien n'existe pas ou n'est pas correctement configuré"
					};
				}
				if (res == 2)
				{
					return new SmsServiceResponse {
						Code = EServiceStatus.REMOTING,
						Message = "La connexion avec le serveur a été perdue"
					};
				}
				if (res == 0)
				{
					return new SmsServiceResponse {
						Code = EServiceStatus.ALREADY_AUTHENTICATE,
						Message = "Le praticien (idjulie) " + sender.IdCyvelix + " s'est déjà identifié"
					};
				}
				if (res == 12)
				{
					logger.Warning("L'émetteur possède un compte déjà validé mais internet semble indisponible");
					return new SmsServiceResponse {
						Code = EServiceStatus.ALREADY_AUTHENTICATE,
						Message = "Le praticien (idjulie) " + sender.IdCyvelix + " s'est déjà identifié. Attention, le compte n'a pas pu être validé par internet"
					};
				}

				// Canceled is kept if no logon event arrives while AskForLogin runs. _gui_OnLogon
				// resets it to Other and then to the outcome of the attempt.
				_authenticationError = EAuthenticationError.Canceled;

				// A copy of the sender is stored in the field before the prompt, so _gui_OnLogon
				// knows which sender to create or update. It is cleared as soon as the prompt
				// returns.
				bakSenderAuthenticationAttempt = new Sender(sender);
				// The switch below reads whatever _authenticationError _gui_OnLogon left during
				// this call. It therefore relies on the logon being handled before AskForLogin
				// returns.
				RouteManager.AskForLogin(false);
				bakSenderAuthenticationAttempt = null;
				
				// Cette instruction est utile dans le cadre du même processus de paramétrage du compte
				// Sinon on crée un nouveau praticien
				if (_authenticationError == EAuthenticationError.Canceled)
				{
					// pour l'instant, l'action à mener est toujours d'ajouter un nouveau praticien
					if (!ActOnSenderContext(enumAction.ADD, sender))
					{
						logger.Error("le praticien n'a pas pu être inséré dans la base de données");
					}
					else
					{
						PeltaTro.Sms.dsSMS.tbPraticiensDataTable dt = null;
						try
						{
							DataAccess.GetPraticienByIDCyvelix(bakSenderAuthenticationAttempt.IdCyvelix, ref dt);
							bakSenderAuthenticationAttempt.IdRequired = true;
							bakSenderAuthenticationAttempt.Id = Convert.ToInt32(dt[0].idPraticien);
						}
						catch (Exception ex2)
						{
							logger.Error("Erreur de récupération de l'identifiant du praticien tout juste créé", ex2);
						}
					}
				}
                
				// Canceled maps to SUCCESSFUL with a not-identified message, so a closed prompt
				// still counts as success for ShowMessengerDialog. Other, left by validation or
				// server failures during logon, maps to MAIN_FAILURE.
				switch (_authenticationError)
				{
					case EAuthenticationError.Success:
						return new SmsServiceResponse {Code = EServiceStatus.SUCCESSFUL, Message = "Le praticien (idjulie) " + sender.IdCyvelix + " s'est bien identifié"};
					case EAuthenticationError.WebNotResponding:
						return new SmsServiceResponse {Code = EServiceStatus.WEB, Message = "La requête a échoué car la connexion web a été interrompue"};
					case EAuthenticationError.BadLoginPwd:
						return new SmsServiceResponse {Code = EServiceStatus.BAD_AUTHENTICATION, Message = "Le login et le mot de passe ne correspondent pas"};
					case EAuthenticationError.Canceled:
						return new SmsServiceResponse {Code = EServiceStatus.SUCCESSFUL, Message = "Le praticien (idjulie) " + sender.IdCyvelix + " ne s'est pas identifié"};
					default:
						string str = "";
						if (sender != null)
						{
							str = "Le praticien (idjulie) " + sender.IdCyvelix + " ne s'est pas identifié";
							return new SmsServiceResponse {
								Code = EServiceStatus.MAIN_FAILURE,
								Message = "Le praticien (idjulie) " + sender.IdCyvelix + " ne s'est pas identifié"
							};
						}
						str = "Le praticien ne s'est pas identifié. Attention : pas de contexte praticien";
						return new SmsServiceResponse {Code = EServiceStatus.MAIN_FAILURE, Message = str};
				}
			}
			return new SmsServiceResponse {
				Code = EServiceStatus.GUI_RENDERING,
				Message = "La fenêtre principale n'a pas été construite"
			};
		}
		
		// ShowMessageStatus
		// =======================
		
		/// <summary> Shows the message status
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="receiver">The receiver.</param>
		/// <returns></returns>
		private SmsServiceResponse ShowMessageStatus(IMessage message, IReceiver receiver)
		{
			// The message carries only the sender's IdCyvelix, so a Sender is built from it.
			// LoadContextSender looks it up on the server unless the cached context already has
			// that IdCyvelix.
			var sender = new Sender
			{
				IdCyvelix = message.IdSender,
				IdRequired = false
			};

			if (this._gui_home == null)
			{
				return new SmsServiceResponse
				{
					Code = EServiceStatus.GUI_RENDERING,
					Message = "La fenêtre principale n'a pas été construite"
				};
			}
			
			// Sender codes: below 0 gives MAIN_FAILURE, 1 ARGUMENTS, 2 REMOTING, 3 DELETED_PRAT
			// and 10 NOT_AUTHENTICATE. With 0, 4, 5 or 12 the lookup continues.
			int res = LoadContextSender(sender);
			if (res < 0)
			{
				return new SmsServiceResponse
				{
					Code = EServiceStatus.MAIN_FAILURE,
					Message = "Erreur lors de la création du contexte praticien"
				};
			}
			switch (res)
			{
				case 1:
					return new SmsServiceResponse
					{
						Code = EServiceStatus.ARGUMENTS,
						Message = "Le praticien n'existe pas ou n'est pas correctement configuré"
					};
				case 2:
					return new SmsServiceResponse
					{
						Code = EServiceStatus.REMOTING,
						Message = "La connexion avec le serveur a été perdue"
					};
				case 3:
					return new SmsServiceResponse
					{
						Code = EServiceStatus.DELETED_PRAT,
						Message = "Le praticien (idjulie)" + sender.IdCyvelix + " est actuellement supprimé"
					};
			}
			if (res == 10)
			{
				return new SmsServiceResponse
				{
					Code = EServiceStatus.NOT_AUTHENTICATE,
					Message = "Le praticien (idjulie) " + sender.IdCyvelix + " ne s'est pas encore identifié"
				};
			}
			// A successful receiver load also posts the receiver to the UI as the current one.
			res = LoadContextReceiver(receiver);
			if (res < 0)
			{
				return new SmsServiceResponse
				{
					Code = EServiceStatus.MAIN_FAILURE,
					Message = "Erreur lors de la création du contexte patient"
				};
			}
			switch (res)
			{
				case 1:
					return new SmsServiceResponse
					{
						Code = EServiceStatus.ARGUMENTS,
						Message = "Le patient n'existe pas ou n'est pas correctement configuré"
					};
				case 2:
					return new SmsServiceResponse
					{
						Code = EServiceStatus.REMOTING,
						Message = "La connexion avec le serveur a été perdue"
					};
			}

			// msg is assigned in the try block and the catch returns, so msg always holds a value
			// below.
			SmsOrigin msg;
			try
			{
				// A positive IdCyvelix selects the message by patient id. Otherwise name, first name
				// and phone identify the patient.
				if (receiver.IdCyvelix > 0)
					msg = HistoryManager.GetAppointmentMessage(sender.IdCyvelix, receiver.IdCyvelix, message.EventDate);
				else
					msg = HistoryManager.GetAppointmentMessage(sender.IdCyvelix, receiver.Name, receiver.FirstName,
						receiver.PhoneNumber, message.EventDate);
			}
			catch (Exception ex)
			{
				logger.Error("Erreur lors de la recherche du message de contenu : " + message.Content, ex);
				return new SmsServiceResponse
				{
					Code = EServiceStatus.MAIN_FAILURE,
					Message = "Le message n'a pas été trouvé"
				};
			}
			
			try
			{
				// The status view is posted to the UI thread and SUCCESSFUL is returned at once.
				// The catch covers only a failure to post, not errors raised later while the view
				// is shown.
				DispatcherService.Dispatcher.BeginInvoke(new Action(() =>
				{
					RouteManager.ShowMessageStatus(msg);
				}));
				return new SmsServiceResponse { Code = EServiceStatus.SUCCESSFUL };
			}
			catch (Exception ex)
			{
				logger.Error("Erreur lors de la tentative du message idSms : " + msg.IdSms, ex);
				return new SmsServiceResponse
				{
					Code = EServiceStatus.MAIN_FAILURE,
					Message = "Le message idSms = " + msg.IdSms + " n'a pas pu être affiché"
				};
			}
		}
		
		// ShowMultiCriteriaDialog
		// =======================
		
		/// <summary> Shows the multi criteria dialog
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="idReceivers">The id receivers.</param>
		/// <returns></returns>
		private SmsServiceResponse ShowMultiCriteriaDialog(IMessage message, int[] idReceivers)
		{
			// The broadcast is described by the sender id, the query name taken from SearchQuery,
			// and the receiver ids that CreateMessage has already filtered.
			var msg = new BroadcastMessage
			{
				IdSender = message.IdSender,
				QueryName = message.SearchQuery,
				IdReceivers = idReceivers
			};
			// done reports whether the user confirmed, and success whether the broadcast succeeded. A
			// cancelled editor returns USER_CANCELATION whatever success holds.
			RouteManager.ShowBroadcastEditor(msg, out var done, out var success);
			if (!done)
			{
				return new SmsServiceResponse
				{
					Code = EServiceStatus.USER_CANCELATION,
					Message = "L'utilisateur a préféré annuler l'envoi"
				};
			}
			return new SmsServiceResponse {
				Code = (success ? EServiceStatus.SUCCESSFUL : EServiceStatus.BROADCAST_FAILED),
				Message = ""
			};
		}
		
		// Context
		// =======================
		
		/// <summary> Loads the sender.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="reload">if set to <c>true</c> [reload].</param>
		/// <returns></returns>
		private int LoadContextSender(ISender sender, bool reload = false)
		{
			// added (reload || ...) 06/02/2020 
			if (reload || _currentSenderContext == null || _currentSenderContext.Id <= 0 || sender.IdCyvelix != _currentSenderContext.IdCyvelix) {
				// The context is rebuilt when reload is requested, when none exists, when its Id
				// is not positive, or when a different IdCyvelix is requested. Otherwise the
				// cached sender is kept and 0 is returned without a server call.
				PeltaTro.Sms.dsSMS.tbPraticiensDataTable dtPraticien = null;
				// This null check comes after the condition above, which already read
				// sender.IdCyvelix.
				if (sender == null) 
				{
					logger.Warning("Impossible de charger le contexte émetteur car ce dernier est null");
					return 10;
				}
				// SenderExists returns 0 found, 1 not found, 2 remoting failure, 3 deleted, 4
				// several rows, or -1 other error. The switch turns 1 into 10 and 4 into -1, so
				// this method returns 10, -1, 2 or 3 here and goes on only on 0.
				int res = SenderExists(sender.IdCyvelix, out dtPraticien);
				switch (res) {
					case 1:
						res = 10;
						break;
					case 4:
						res = -1;
						break;
				}

				if (res == 1)
					return 10;
				if (res == 4)
					return -1;
				
				if (res != 0)
					return res;
				
				// Filled by GetInfosCompte. cryptedCls holds the stored bytes that are decoded
				// below into the password passed to VerifierCompte.
				var login = "";
				var cryptedCls = new byte[] { };
				var lastAuthentWeb = "";
				int? idCompte = null;
				try {
					// If reading IdCompte from the row throws, the method returns 4 without
					// setting the context, and callers report that as not identified.
					idCompte = dtPraticien[0].IdCompte;
				}
				catch (Exception ex)
				{
					logger.Error("Le praticien (idjulie) " + sender.IdCyvelix + " existe mais n'est associé à aucun compte", ex);
					// Peine perdue on ne peut pas aller chercher les informations du compte
					return 4;
				}

				// Without an account id, the context is set at the end with no web check. With
				// one, the stored credentials are verified first.
				if (idCompte.HasValue)
				{
					// A failed account read gives 2, the same code as a lost server connection.
					if (!DataAccess.GetInfosCompte(idCompte.Value, ref login, ref cryptedCls, ref lastAuthentWeb))
					{
						return 2;
					}
					
					int credit = -1;
					bool isValid = false;
					bool isWebNotResponding = false;
					string str4 = "";
					// Décode turns the stored bytes back into the clear password, which is both
					// verified and sent to the UI in the web information event.
					var clear = CryptageAESRijndael.Décode(cryptedCls);
					// VerifierCompte fills credit, isValid and isWebNotResponding through ref. A
					// false return means the call itself failed and gives 2.
					if (!DataAccess.VerifierCompte(login, clear, ref credit, ref isValid, ref isWebNotResponding,
						ref str4))
					{
						return 2;
					}
					// An invalid account gives 5 and leaves the previous context in place.
					// InitContextSenderForMessage and DropSender each handle 5 in their own way.
					if (!isValid)
						return 5;

					// The context is set before the notification so that
					// _currentSenderContext.IdCyvelix, read inside the posted lambda, is the new
					// sender.
					SetSenderContext(sender, dtPraticien[0]);
					UIThread_CheckAndDispatchWithBeginInvoke(() =>
					{
						// IsAuthenticate is the opposite of isWebNotResponding, so an account
						// whose web check could not run appears as not authenticated in the UI.
						Mailer.SendWebInformationChanged(this, new OnWebInformationChangedEventArgs
						{
							Authentication = new PeltaTro.Sms.Authentication()
							{
								IdSender = _currentSenderContext.IdCyvelix, Login = login, Password = clear,
								Credit = credit, IsAuthenticate = !isWebNotResponding,
								AuthenticationFailedWeb = isWebNotResponding
							}
						});
					});

					// With the web site unreachable, the context is still set and 12 is returned.
					// ShowAuthenticationDialog treats 12 as already authenticated and logs a
					// warning.
					if (isWebNotResponding)
					{
						return 12;
					}

					return 0;
				}

				// No account value: the context is filled from the row and the method returns 0
				// below.
				SetSenderContext(sender, dtPraticien[0]);
			}
			return 0;
		}

		/// <summary> Sets the sender context
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="praticienRow">The praticien row.</param>
		private void SetSenderContext(ISender sender, PeltaTro.Sms.dsSMS.tbPraticiensRow praticienRow)
		{
			// The new context is copied from the caller's sender and then overwritten field by
			// field from the database row, so row values take precedence.
			_currentSenderContext = new Sender(sender);
			
			// The event is built from sender and praticienRow captured by the lambda, not from
			// _currentSenderContext, so it carries the same data whether it runs now or later on
			// the UI thread.
			UIThread_CheckAndDispatchWithBeginInvoke(() =>
			{
				Mailer.SendSenderChanged(this, new OnSenderContextChangedEventArgs { Sender = new PeltaTro.Sms.Sender
				{
					Id = Convert.ToInt32(praticienRow.idPraticien),
					IdCyvelix = sender.IdCyvelix,
					Civility = praticienRow.Civilité,
					Name = praticienRow.Nom,
					FirstName = praticienRow.Prénom,
					PhoneNumber = praticienRow.Téléphone,
					Email = praticienRow.Mail
				}});
			});

			// IdRequired marks Id as a database id. CastIntoEmetteur and CastIntoDestinataire copy
			// Id only when IdRequired is true.
			_currentSenderContext.Id = Convert.ToInt32(praticienRow.idPraticien);
			_currentSenderContext.IdRequired = true;
			_currentSenderContext.Civility = praticienRow.Civilité;
			_currentSenderContext.Name = praticienRow.Nom;
			_currentSenderContext.FirstName = praticienRow.Prénom;
			_currentSenderContext.PhoneNumber = praticienRow.Téléphone;
			_currentSenderContext.Email = praticienRow.eMail;
		}

		/// <summary> Senders the exists
		/// </summary>
		/// <param name="idSenderCyvelix">The id sender cyvelix.</param>
		/// <param name="dtPraticien">The dt praticien.</param>
		/// <returns></returns>
		private int SenderExists(int idSenderCyvelix, out PeltaTro.Sms.dsSMS.tbPraticiensDataTable dtPraticien)
		{
			// Assigned first so the out parameter has a value on every return, including the
			// exception paths, where it stays null.
			dtPraticien = null;
			try
			{
				DataAccess.GetPraticienByIDCyvelix(idSenderCyvelix, ref dtPraticien);
			}
			catch (SmsServiceException ex)
			{
				// An SmsServiceException with code REMOTING gives 2. Any other SmsServiceException
				// is treated as not found and gives 1, without logging.
				return ex.Code == ESmsServiceError.REMOTING ? 2 : 1;
			}
			catch (Exception ex)
			{
				// Other exceptions are logged and give -1.
				logger.Error("Echec de la récupération des informations du praticien (idjulie) " + idSenderCyvelix, ex);
				return -1;
			}
			
			// More than one row for the same IdCyvelix is refused with code 4 rather than picking
			// one row.
			if(dtPraticien.Count() > 1)
			{
				logger.Error($"Création d'un contexte praticien impossible car plusieurs praticiens ont été trouvés pour l'identifiant cyvelix {idSenderCyvelix}");
				return 4;
			}
			// An empty table means no sender has this IdCyvelix, which gives code 1.
			if(dtPraticien.Count() <= 0)
				return 1;
			// A single row flagged Supprimé gives 3. Only a single unflagged row gives 0.
			if(dtPraticien[0].Supprimé)
				return 3;
			return 0;
		}

		/// <summary> Loads the receiver.
		/// </summary>
		/// <param name="receiver">The receiver.</param>
		/// <returns></returns>
		private int LoadContextReceiver(IReceiver receiver)
		{
			// Il y a un copie dans la méthode qui va suivre le process (AddMessage)
			this._currentReceiverContext = new Receiver(receiver);
			// The context is replaced before the lookup, so after a failed lookup it holds the
			// caller's unresolved copy instead of the previous receiver.
			PeltaTro.Sms.dsSMS.tbClientsDataTable dtPatient = null;

			try
			{
				// Patients with a positive IdCyvelix are matched by id. Otherwise the triple of
				// name, first name and phone is used.
				if (this._currentReceiverContext.IdCyvelix > 0)
					DataAccess.GetPatientByIDCyvelix(this._currentReceiverContext.IdCyvelix, ref dtPatient);
				else
					DataAccess.GetPatientByNameAndFirstNameAndPhone(this._currentReceiverContext.Name, this._currentReceiverContext.FirstName, this._currentReceiverContext.PhoneNumber, ref dtPatient);
			}
			catch(SmsServiceException ex)
			{
				// Same mapping as SenderExists: REMOTING gives 2, and other SmsServiceException
				// codes give 1.
				return ex.Code == ESmsServiceError.REMOTING ? 2 : 1;
			}
			catch (Exception ex)
			{
				logger.Error("Echec de la récupération du numéro de téléphone du patient " + receiver.IdCyvelix, ex);
				return -1;
			}
			
			// Row 0 is taken as the receiver. With an empty result, this index throws out of the
			// method instead of returning a code.
			this._currentReceiverContext.Id = (int)dtPatient[0].IdClient;
			this._currentReceiverContext.IdRequired = true;
			// IdCyvelix is taken from the input receiver, not from the row. A patient found by name
			// keeps the IdCyvelix the caller supplied.
			this._currentReceiverContext.IdCyvelix = receiver.IdCyvelix;
			this._currentReceiverContext.Civility = dtPatient[0].Civilité;
			this._currentReceiverContext.Name = dtPatient[0].Nom;
			this._currentReceiverContext.FirstName = dtPatient[0].Prénom;
			this._currentReceiverContext.PhoneNumber =  dtPatient[0].Téléphone;
			this._currentReceiverContext.Email = dtPatient[0].Email;
			this._currentReceiverContext.ReminderDelay_hour = dtPatient[0].DélaisRappel;

			// Alimentation de l'UI
			var recv = new PeltaTro.Sms.Receiver
			{
				Id = (int)dtPatient[0].IdClient,
				IdCyvelix = receiver.IdCyvelix,
				Name = dtPatient[0].Nom,
				FirstName = dtPatient[0].Prénom,
				Civility = dtPatient[0].Civilité,
				Email = dtPatient[0].Email,
				PhoneNumber = dtPatient[0].Téléphone,
				ReminderDelay_hour = dtPatient[0].DélaisRappel
			};
			
			// The UI receives a separate PeltaTro.Sms.Receiver built from the same row, so the
			// posted event does not share the context object that later loads replace.
			UIThread_CheckAndDispatchWithBeginInvoke(() =>
			{
				OblaDor.Sms.XClient.Service.Mailer.SendReceiverChanged(this, new OnReceiverContextChangedEventArgs { Receiver = recv });
			});
			
			return 0;
		}

		/// <summary> Cleans the context receiver
		/// </summary>
		private void CleanContextReceiver()
		{
			// Clearing both the field and the UI's receiver stops the home window from keeping the
			// previous receiver when ShowMessenger is called without one.
			_currentReceiverContext = null;
			
			UIThread_CheckAndDispatchWithBeginInvoke(() =>
			{
				OblaDor.Sms.XClient.Service.Mailer.SendReceiverChanged(this,
					new OnReceiverContextChangedEventArgs {Receiver = null});
			});
		}
	    
		// Gestion event UI
		// =======================
		
		/// <summary> Hander de l'évènement send sms
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The e.</param>
		private void _gui_OnSendSms(object sender, OnSendSmsEventArgs e)
		{
			// Handles a send request from the home window. Without an event or a message, nothing
			// is done and no response is sent.
			if (e != null && e.Message != null)
			{
				var messageResponse = new OnSendSmsResponseEventArgs
				{
					Success = false
				};
				
				// Blank or whitespace content sets a validation error on Content, and nothing is
				// sent. Otherwise Success starts true, and each receiver can only turn it false.
				if (!string.IsNullOrWhiteSpace(e.Message.Content))
				{
					messageResponse.ErrorMessages = new List<string>();
					messageResponse.ErrorForReceivers = new List<PeltaTro.Sms.Receiver>();
					messageResponse.Success = true;
					
					// With an empty receiver list, Success stays true and nothing is sent.
					foreach (var r in e.Message.Receivers)
					{
						if (!string.IsNullOrWhiteSpace(r.PhoneNumber))
						{
							// An IdCyvelix of 0 or below is passed as null, so the server gets no
							// receiver id for that number.
							int? idCyvelix = null;
							if (r.IdCyvelix > 0)
								idCyvelix = r.IdCyvelix;

							string error = "";
							
							// Each receiver gets its own EnvoiSMS call with the current sender's
							// IdCyvelix. A failure is recorded, and the loop moves on to the next
							// receiver.
							bool bRet = DataAccess.EnvoiSMS(_currentSenderContext.IdCyvelix, r.PhoneNumber, e.Message.Content, idCyvelix, ref error);
							// The AND keeps Success false once any receiver fails; for example,
							// true, false, true gives false.
							messageResponse.Success &= bRet;

							if (!bRet)
							{
								messageResponse.ErrorForReceivers.Add(r);
								messageResponse.ErrorMessages.Add(error);
							}
							else
							{
								// One new-message notification is posted for each receiver that
								// succeeded.
								UIThread_CheckAndDispatchWithBeginInvoke(() =>
								{
									Mailer.SendNewMessage(this, new OnNewMessageEventArgs
									{
										Message = new PeltaTro.Sms.SmsClient
										{
											IdSender = _currentSenderContext.IdCyvelix,
											Content = e.Message.Content
										}
									});
								});
							}
						}
						else
						{
							// A blank phone number counts as a failure for that receiver, and no
							// server call is made.
							messageResponse.Success = false;
							messageResponse.ErrorForReceivers.Add(r);
							messageResponse.ErrorMessages.Add("Le format du numéro de téléphone n'est pas valide");
						}
					}
				}
				else
				{
					messageResponse.Success = false;
					messageResponse.Validator = new ValidationError("Content", "Le contenu est vide");
				}
				
				if (e.ResponseHandler != null)
				{
					e.ResponseHandler(this, messageResponse);
				}
			}
		}

	    private void gui_OnSendBroadcastSms(object sender, OnSendBroadcastSmsEventArgs e)
	    {
		    // Success starts false. The finally block sends this object to the ResponseHandler on
		    // every path, including the early return for an empty message and the exception path.
		    var messageResponse = new OnSendBroadcastSmsResponseEventArgs
		    {
			    Success = false,
		    };

		    try
		    {
				if (e != null && e.Message != null)
				{
					// An empty message sets a validation error and stops processing.
					if (string.IsNullOrWhiteSpace(e.Message))
				    {
					    messageResponse.Validator = new ValidationError("message", "Le message broadcast ne peut pas être vide");
					    return;
				    }

				    // A null or empty receiver list is reported as Success with an explanatory
				    // ErrorMessage, and nothing is sent.
				    if (e.Receivers == null || e.Receivers.Length == 0)
				    {
					    messageResponse.Success = true;
					    messageResponse.ErrorMessage = "La liste de diffusion est vide";
				    }
				    else
				    {
					    var arr = new List<PeltaTro.Sms.SmsBody>();
					    foreach (int id in e.Receivers)
					    {
						    // Each id is resolved on the server through LoadContextReceiver, which
						    // sets _currentReceiverContext. Ids that return a failure code are
						    // skipped and only logged, so they do not affect Success.
						    if (InitContextReceiverForMessage(new Receiver { IdCyvelix = id }))
						    {
							    var msg = new Message() 
							    { 
								    Content = e.Message,
								    IdSender = _currentSenderContext.IdCyvelix,
								    Template = EMessageTemplate.MULTICRITERIA, 
							    };

							    // Built right after the load so it uses the receiver context just
							    // set. The next iteration replaces that context.
							    var envoiSms = CastIntoEnvoiSms(_currentSenderContext, _currentReceiverContext, msg, enumAction.ADD);
							    arr.Add(envoiSms);
						    }
					    }

						// Il faudrait gérer les erreurs de manière détaillée
						// Mais ici pb car comme je n'enregistre pas de référence du container de l'envoiSMS il
						// est impossible de savoir quel patient est concerné
					    if (DataAccess.SendSmsActorObjets(arr.ToArray()))
					    {
						    // One batch call sends every collected body, and its single bool sets
						    // Success for the whole broadcast.
						    messageResponse.Success = true;
					    }
					    else
					    {
						    messageResponse.Success = false;
						    messageResponse.ErrorMessage = "Une erreur s'est produite dans l'envoi des sms aux contacts du broadcast";
					    }

					    // The new-message notification is posted whether or not the batch send
					    // succeeded.
					    this.UIThread_CheckAndDispatchWithBeginInvoke(() =>
					    {
						    Mailer.SendNewMessage(this, new OnNewMessageEventArgs()
						    {
							    Message = new PeltaTro.Sms.SmsClient
							    {
								    IdSender = _currentSenderContext.IdCyvelix,
								    Content = e.Message,
								    SubmitRequestDate = DateTime.Now
							    }
						    });
					    });
				    }
			    }
			}
			catch (Exception ex)
		    {
			    // An exception leaves Success false and passes its message into the response.
			    messageResponse.ErrorMessage = ex.Message;
			    logger.Error("Echec de l'envoi du message " + e.Message + " à la liste de diffusion", ex);
		    }
		    finally
		    {
			    if (e != null && e.ResponseHandler != null)
			    {
				    e.ResponseHandler(this, messageResponse);
			    }
		    }
	    }
	    
        /// <summary> UIs the thread_ check and dispatch with begin invoke
        /// </summary>
        /// <param name="method">The method.</param>
        private void UIThread_CheckAndDispatchWithBeginInvoke(Action method)
        {
			// On the dispatcher's thread the action runs inline. From any other thread it is only
			// queued and this method returns at once, so lambdas read fields such as
			// _currentSenderContext when they run, not when they were queued.
			if (!DispatcherService.Dispatcher.CheckAccess())
			{
				DispatcherService.Dispatcher.BeginInvoke(method);
			}
			else
			{
				method();
			}
        }
		
		/// <summary> Handler pour le click sur le bouton sauvegarder dans la page de Settings sender
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The e.</param>
		private void _gui_OnLogon(object sender, OnLogonEventArgs e)
		{
			// Reset before any check, so a validation failure or early error leaves Other.
			// ShowAuthenticationDialog maps Other to MAIN_FAILURE, and the web event reports it as
			// a bad login.
			_authenticationError = EAuthenticationError.Other;
			if (e != null && e.Authentication != null)
			{
				var res = new OnLogonResponseEventArgs
				{ 
					Success = false 
				};

				try
				{
					// Each return inside this try still runs the finally block, which posts the
					// response with Success false and the validator or message set here.
					if (string.IsNullOrWhiteSpace(e.Authentication.Login))
					{
						res.Validator = new ValidationError("Login", "Le login doit être renseigné");
						return;
					}
					if (string.IsNullOrWhiteSpace(e.Authentication.Password))
					{
						res.Validator = new ValidationError("Password", "Le mot de passe doit être renseigné");
						return;
					}
					// Passwords shorter than 6 characters, such as a 5-character one, are refused
					// before any server call.
					if (e.Authentication.Password.Length < 6)
					{
						res.Validator = new ValidationError("Password", "Le mot de passe est trop court");
						return;
					}
					int credit = -1;
					bool bValid = false;
					bool bWebNotResponding = false;
					string str = "";
					// Credit is cleared on the incoming event, so an earlier value is not reported
					// if this attempt fails.
					e.Authentication.Credit = null;

					// A false return means the verification call itself failed, and
					// _authenticationError stays at Other.
					if (!DataAccess.VerifierCompte(e.Authentication.Login, e.Authentication.Password, ref credit, ref bValid, ref bWebNotResponding, ref str))
					{
						res.ErrorMessage = "Erreur générale";
						return;
					}

					// The unreachable-site check comes before the validity check, so it decides
					// the outcome even when isValid is false.
					if (bWebNotResponding)
					{
						res.ErrorMessage = "Le site web sms semble indisponible pour le moment";
						_authenticationError = EAuthenticationError.WebNotResponding;
						return;
					}
					if (!bValid)
					{
						res.ErrorMessage = "Le login ou le mot de passe ne sont pas valides";
						_authenticationError = EAuthenticationError.BadLoginPwd;
						return;
					}

					// On récupère notre objet compte à partir du login et du mdp qui ont été parsés comme corrects
					bool isFound = false;
					int idC = -1;
					byte[] cls = null;
					string dtFinAbo = "";
					string err = "";
					// The account is looked up by login and inserted when not found. idC receives
					// its id, which is linked to the sender further down.
					if (!DataAccess.FindCompte(e.Authentication.Login, ref isFound, ref idC, ref cls, ref dtFinAbo, ref str))
					{
						res.ErrorMessage = "Le serveur n'a pas répondu";
						logger.Error(
							"Recherche du compte avec login :" + e.Authentication.Login + ", en échec. Erreur : " + err);
					}
					else if ((!isFound && !DataAccess.InsertCompte(e.Authentication.Login,
								 e.Authentication.Password, "", ref idC, ref err)))
					{
						res.ErrorMessage = "Le serveur n'a pas répondu";
						logger.Error("Le compte avec login " + e.Authentication.Login +
									 " n'a pas pu être inséré dans la base de données");
						return;
					}

					// If no attempt is pending, or the logon's IdSender (0 or above) equals the
					// pending attempt's IdCyvelix, the attempt is replaced by a copy of the
					// current sender context.
					if (bakSenderAuthenticationAttempt == null || (e.Authentication.IdSender >= 0 &&
																   bakSenderAuthenticationAttempt.IdCyvelix == e.Authentication.IdSender))
					{
						bakSenderAuthenticationAttempt = new Sender(_currentSenderContext);
					}

					// A sender that already has a database id is edited with the login and
					// password. One without an id is added, and its new idPraticien is read back
					// so the account can be linked.
					if (bakSenderAuthenticationAttempt.IdRequired)
					{
						if (!ActOnSenderContext(enumAction.EDIT, bakSenderAuthenticationAttempt,
								e.Authentication.Login,
								e.Authentication.Password))
						{
							res.ErrorMessage = "le serveur n'a pas répondu";
							logger.Error("le praticien n'a pas pu être mis à jour dans la base de données");
							return;
						}
					}
					else
					{
						if (!ActOnSenderContext(enumAction.ADD, bakSenderAuthenticationAttempt,
								e.Authentication.Login,
								e.Authentication.Password))
						{
							res.ErrorMessage = "le serveur n'a pas répondu";
							logger.Error("le praticien n'a pas pu être inséré dans la base de données");
							return;
						}

						PeltaTro.Sms.dsSMS.tbPraticiensDataTable dt = null;
						try
						{
							DataAccess.GetPraticienByIDCyvelix(bakSenderAuthenticationAttempt.IdCyvelix, ref dt);
							bakSenderAuthenticationAttempt.IdRequired = true;
							bakSenderAuthenticationAttempt.Id = Convert.ToInt32(dt[0].idPraticien);
						}
						catch (Exception ex2)
						{
							logger.Error("Erreur de récupération de l'identifiant du praticien tout juste créé", ex2);
							res.ErrorMessage = "Le serveur n'a pas répondu";
							return;
						}
					}

					// Links account idC to the sender's database id. A failure here leaves
					// _authenticationError at Other.
					if (!DataAccess.UpdateComptePraticien(idC, bakSenderAuthenticationAttempt.Id, ref str))
					{
						res.ErrorMessage = "Le serveur n'a pas répondu";
						return;
					}

					// Only this path sets Success, which ShowAuthenticationDialog maps to
					// SUCCESSFUL.
					_authenticationError = EAuthenticationError.Success;
					res.Credit = credit;
					res.ErrorMessage = null;
					res.Success = true;
				}
				finally
				{
					// On met à jour pour rafraichir pour le home.
					res.AuthenticationFailedWeb =
						this._authenticationError == EAuthenticationError.WebNotResponding;
					// The web information event and the ResponseHandler run together on the UI
					// thread, the event first, so the home window updates its account state before
					// the caller's handler sees the result.
					UIThread_CheckAndDispatchWithBeginInvoke(() =>
					{
						// The field is read when the lambda runs. Inline on the UI thread, that
						// happens before the success path below clears it.
						if (bakSenderAuthenticationAttempt != null)
						{
						Mailer.SendWebInformationChanged(this, new OnWebInformationChangedEventArgs()
						{
							Authentication = new PeltaTro.Sms.Authentication()
							{
								IdSender = bakSenderAuthenticationAttempt.IdCyvelix,
								IsAuthenticate = res.Success,
								Login = e.Authentication.Login,							 
								Password = e.Authentication.Password,
								Credit = res.Credit,
								AuthenticationFailedBadLoginPwd =
									_authenticationError == EAuthenticationError.BadLoginPwd ||
									_authenticationError == EAuthenticationError.Other,
								AuthenticationFailedWeb = _authenticationError == EAuthenticationError.WebNotResponding
							}
						});
						}
						
						if (e.ResponseHandler != null)
							e.ResponseHandler(this, res);
					});
					
					// Only a successful logon clears the pending attempt. After a failure it stays
					// set for the next try.
					if (_authenticationError == EAuthenticationError.Success)
						bakSenderAuthenticationAttempt = null;
				}
			}
		}
		
		/// <summary> Handler pour le click sur le bouton sauvegarder dans la page de Settings sender
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The e.</param>
		private void _gui_OnSenderSettingsChanged(object sender, OnChangeSenderSettingsEventArgs e)
		{
			// Saves edited sender details from the settings page. Id comes from the event with
			// IdRequired true, so the server receives an EDIT carrying that database id.
			if (e != null && e.NewSender != null)
			{
				var res = new OnChangeSenderSettingsResponseEventArgs
				{ 
					Success = false 
				};
				try
				{
					var me = new Sender
					{
						Id = e.NewSender.Id,
						IdRequired = true,
						IdCyvelix = e.NewSender.IdCyvelix,
						Name = e.NewSender.Name,
						FirstName = e.NewSender.FirstName,
						Civility = e.NewSender.Civility,
						Email = e.NewSender.Email,
						PhoneNumber = e.NewSender.PhoneNumber
					};

					// Only the server is written here; _currentSenderContext is not updated from
					// the new values.
					if(ActOnSenderContext(enumAction.EDIT, me))
					{
						res.Success = true;
					}
					else
					{
						res.ErrorMessage = "La modification a échoué";
						logger.Error("Une erreur s'est produite lors de la modification des informations de l'émetteur (idjulie) " + me.IdCyvelix);
					}
				}
				catch(Exception ex)
				{
					logger.Error("Une erreur s'est produite lors de l'enregistrement des données de l'émetteur (idjulie)" + this._currentSenderContext.IdCyvelix, ex);
					res.ErrorMessage = "Une erreur s'est produite lors de l'enregistrement des données";
				}
				finally
				{
					if(e.ResponseHandler != null)
					{
						e.ResponseHandler(this, res);
					}
				}
			}
		}

		private void gui_OnPrepareSenderBeforeShowMessenger(object sender, PrepareSenderBeforeShowMessengerEventArgs e)
		{
			// Re-enters the whole messenger flow with the cached contexts and a modal window,
			// including the receiver reload and the login check.
			ShowMessengerDialog(this._currentSenderContext, this._currentReceiverContext, true);
		}
	    
		// Ads
		// =======================
		
		/// <summary> Advertises this instance
		/// </summary>
		private void Advertise()
		{
			// Ads are shown only when a sender context exists. Each pending ad is marked through
			// UpdateAds before it is shown.
			if (this._currentSenderContext != null)
			{
				string adCode = "SMSANSWER";
				if (DataAccess.HasPendingAd(this._currentSenderContext.IdCyvelix, adCode))
				{
					string end = "";
					// The ad is marked before its templates are loaded, so it stays marked even if
					// loading fails below.
					DataAccess.UpdateAds(adCode, this._currentSenderContext.IdCyvelix, true);
					PeltaTro.Sms.dsSMS ds = DataAccess.ChargeModèles(this._currentSenderContext.IdCyvelix, ref end);
					// The SMSANSWER ad needs the sender's templates. A null dataset, an empty
					// tbModèles, or any text returned in end skips the ad and logs an error.
					if (ds == null || ds.tbModèles == null || ds.tbModèles.Count <= 0 || !String.IsNullOrWhiteSpace(end))
					{
						logger.Error(
							$"Les modèles du praticien IDCyvelix {this._currentSenderContext.IdCyvelix} n'ont pas pu être chargés");
					}
					else
					{
						// The route passes the templates in and a new object out. The SMSCONTACTS
						// ad below gets neither.
						object outRouteEvent = new object();
						var route = new RouteInOut
						{
							In = ds,
							Out = outRouteEvent
						};

						RouteManager.ShowAds(adCode, route);
					}
				}

				adCode = "SMSCONTACTS";
				if (DataAccess.HasPendingAd(this._currentSenderContext.IdCyvelix, adCode))
				{
					DataAccess.UpdateAds(adCode, this._currentSenderContext.IdCyvelix, true);
					var route = new RouteInOut
					{
						In = null,
						Out = null
					};

					RouteManager.ShowAds(adCode, route);
				}
			}
		}

		
		// AddMessage
		// =======================
		
		
		public SmsServiceResponse AddMessage(IMessage message, IReceiver receiver)
		{
			// Wraps the receiver in a one-element array. A null receiver becomes an array holding
			// null, not a null array.
			return AddMessage(message, new[] { receiver });
		}

		/// <summary> Adds a new message.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="receivers">The receivers.</param>
		/// <returns></returns>
		public SmsServiceResponse AddMessage(IMessage message, IReceiver[] receivers)
		{
			// Called from another thread, this re-runs synchronously on the UI thread, where the
			// array overload receives the same arguments.
			if (!DispatcherService.Dispatcher.CheckAccess())
			{
				logger.Info("Dispatcher-AddMessage");
				SmsServiceResponse res = new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = "Non exécutable" };
				DispatcherService.Dispatcher.Invoke(() =>
				{
					res = AddMessage(message, receivers);
				});
				return res;
			}
			
			// FIRST_DATE is rewritten to REMINDER on the caller's own object before any check, so
			// later steps, CreateMessage included, see REMINDER.
			try
			{
				// Alignement sur le reminder pour affichage UI
				if (message != null && message.Template == EMessageTemplate.FIRST_DATE)
					message.Template = EMessageTemplate.REMINDER;
				
				logger.Info("Appel à l'ajout d'un message");
				string msg = "";
				if (!_isInit)
				{
					msg = "La communication n'a pas encore été établie";
					logger.Error(msg);
					return new SmsServiceResponse { Code = EServiceStatus.NOT_INIT, Message = msg };
				}
				if (message == null)
				{
					msg = "le champ message doit être correctement renseigné";
					logger.Error(msg);
					return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = msg };
				}
				if (receivers == null)
				{
					msg = "Il est nécessaire de préciser le(s) destinataire(s)";
					logger.Error(msg);
					return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = msg };
				}

				var val = Validate.Begin()
					.IsStrictlyPositive(message.IdSender, "message.IdSender")
					.ArrayNotEmpty(receivers, "receivers")
					.Check();
				if (val.Errors.Count > 0)
				{
					msg = val.ErrorMessage;
					logger.Error(msg);
					return new SmsServiceResponse
					{
						Code = EServiceStatus.ARGUMENTS,
						Message = val.ErrorMessage
					};
				}

				// Among non-SMS natures only EMAIL is refused; any other nature continues down the
				// same path as SMS.
				EMessageNature nature = message.Nature;
				if (nature != EMessageNature.SMS)
				{
					// On en redécide plus tard (si demandé)
					if (nature == EMessageNature.EMAIL)
						return new SmsServiceResponse
						{
							Code = EServiceStatus.NOT_IMPLEMENTED,
							Message = "L'envoi de mail n'est actuellement pas supporté"
						};
				}

				switch (message.Template)
				{
					case EMessageTemplate.REMINDER:
					case EMessageTemplate.FIRST_DATE:
					case EMessageTemplate.MASSIVE_REMIND_FLOW:
						// Reminder templates need EventDateRequired set and an EventDate that is
						// neither default(DateTime) nor earlier than the current local time.
						if (!message.EventDateRequired ||
						    message.EventDate == default(DateTime))
						{
							msg = "La date de l'évènement doit être spécifiée";
							logger.Error(msg);
							return new SmsServiceResponse
							{
								Code = EServiceStatus.ARGUMENTS,
								Message = msg
							};
						}
						if (message.EventDate < DateTime.Now)
						{
							msg = "La date de l'évènement est passée";
							logger.Error(msg);
							return new SmsServiceResponse
							{
								Code = EServiceStatus.ARGUMENTS,
								Message = msg
							};
						}
						break;
					case EMessageTemplate.NONE:
						// A NONE message needs non-empty Content; whitespace alone passes this
						// check.
						if (string.IsNullOrEmpty(message.Content))
						{
							msg = "Le contenu du message doit être renseigné";
							logger.Error(msg);
							return new SmsServiceResponse
							{
								Code = EServiceStatus.ARGUMENTS,
								Message = msg
							};
						}
						break;
					case EMessageTemplate.MULTICRITERIA:
						// A MULTICRITERIA message needs a SearchQuery only when
						// SearchQueryRequired is true.
						if (string.IsNullOrWhiteSpace(message.SearchQuery) && message.SearchQueryRequired)
						{
							msg = "Le message multicritère doit être associé à un modèle de recherche (qui correspond au nom de la requête dans Cyvelix)";
							logger.Error(msg);
							return new SmsServiceResponse
							{
								Code = EServiceStatus.ARGUMENTS,
								Message = msg
							};
						}
						break;
				}
				// Duplicates reject the whole call: one repeated receiver stops it before anything
				// is sent.
				if (!CheckReceiverArrayInput(receivers))
				{
					msg = "Il existe des destinataires en double dans la liste d'entrée";
					logger.Error(msg);
					return new SmsServiceResponse
					{
						Code = EServiceStatus.ARGUMENTS,
						Message = msg
					};
				}

				return CreateMessage(message, receivers);
			}
			catch (Exception ex)
			{
				logger.Fatal($"AddMessage a déclenché une erreur non supportée", ex);
				return new SmsServiceResponse
				{
					Code = EServiceStatus.MAIN_FAILURE,
					Message = ex.Message
				};
			}
		}
		
		// ChangeMessage
		// =======================
		public SmsServiceResponse ChangeMessage(IMessage message, IReceiver receiver, DateTime newEventDate)
		{
			if (!DispatcherService.Dispatcher.CheckAccess())
			{
				logger.Info("Dispatcher-ChangeMessage");
				SmsServiceResponse res = new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = "Non exécutable" };
				DispatcherService.Dispatcher.Invoke(() =>
				{
					res = ChangeMessage(message, receiver, newEventDate);
				});
				return res;
			}
			try
			{
				logger.Info("Appel à la modification d'un message");
				if (!_isInit)
				{
					string str = "La communication n'a pas encore été établie";
					logger.Error(str);
					return new SmsServiceResponse { Code = EServiceStatus.NOT_INIT, Message = str };
				}
				if (message == null)
				{
					string str = "le champ message doit être correctement renseigné";
					logger.Error(str);
					return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = str };
				}
				Validation val = Validate.Begin().IsStrictlyPositive(message.IdSender, "message.IdSender").Check();
				if (val.Errors.Count > 0)
				{
					string str = val.ErrorMessage;
					logger.Error(str);
					return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = str };
				}

				if (!CheckReceiverInput(receiver))
				{
					string str = "Le destinataire ne contient pas les informations minimales";
					logger.Error(str);
					return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = str };
				}

				// MoveMessage resolves the sender and receiver. When the receiver is found it
				// returns NOT_IMPLEMENTED and changes nothing; otherwise it returns MAIN_FAILURE.
				SmsServiceResponse res = MoveMessage(message, receiver, newEventDate);
				if (res.Code != EServiceStatus.SUCCESSFUL)
				{
					logger.Error(res.Message);
				}
				return res;
			}
			catch (Exception ex)
			{
				logger.Fatal($"ChangeMessage a déclenché une erreur non supportée", ex);
				return new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = ex.Message };
			}
		}
		
		// DeleteMessage
		// =======================
		
		/// <summary> Deletes the message
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="receiver">The receiver.</param>
		/// <returns></returns>
		public SmsServiceResponse DeleteMessage(IMessage message, IReceiver receiver)
		{
			if (!DispatcherService.Dispatcher.CheckAccess())
			{
				logger.Info("Dispatcher-DeleteMessage");
				SmsServiceResponse res = new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = "Non exécutable" };
				// While Invoke waits, the calling thread is blocked, and the UI thread runs the
				// full method, validation included.
				DispatcherService.Dispatcher.Invoke(() =>
				{
					res = DeleteMessage(message, receiver);
				});
				return res;
			}
			try
			{
				logger.Info("Appel à la suppression d'un message");
				if (!_isInit)
				{
					string str = "La communication n'a pas encore été établie";
					logger.Error(str);
					return new SmsServiceResponse { Code = EServiceStatus.NOT_INIT, Message = str };
				}
				if (message == null)
				{
					string str = "le champ message doit être correctement renseigné";
					logger.Error(str);
					return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = str };
				}
				Validation val = Validate.Begin().IsStrictlyPositive(message.IdSender, "message.IdSender").Check();
				if (val.Errors.Count > 0)
				{
					string str = val.ErrorMessage;
					logger.Error(str);
					return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = str };
				}
				
				if (!CheckReceiverInput(receiver))
				{
					string str = "Le destinataire ne contient pas les informations minimales";
					logger.Error(str);
					return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = str };
				}
				
				SmsServiceResponse res = DropMessage(message, receiver);
				if (res.Code != EServiceStatus.SUCCESSFUL)
				{
					logger.Error(res.Message);
					
					// En cas d'échec à cause du serveur on stocke l'action pour la remonter à la prochaine fois qu'on peut communiquer avec le serveur
					if (res.Code == EServiceStatus.REMOTING)
					{
						// Only REMOTING failures are pooled. ResumeFaulted, run after the next
						// successful Create, unstacks entries through the same
						// ResumeFromPoolManager. Other failures are only returned.
						var manage = new ResumeFromPoolManager();
						if (manage.PoolDeleteAction(message, receiver))
							logger.Info("Mise en pool d'une demande de suppression du message réussie");
						else
							logger.Error("Echec de la mise en pool de la demande de suppression du message");
					}
				}
				return res;
			}
			catch (Exception ex)
			{
				logger.Fatal($"DeleteMessage a déclenché une erreur non supportée", ex);
				return new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = ex.Message };
			}
		}
		
		/// <summary> Deletes all messages.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="trueSync">if set to <c>true</c> [true synchronize].</param>
		/// <returns></returns>
		public SmsServiceResponse DeleteAllMessages(ISender sender, bool trueSync)
		{
			if (!DispatcherService.Dispatcher.CheckAccess())
			{
				logger.Info("Dispatcher-DeleteAllMessages");
				SmsServiceResponse res = new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = "Non exécutable" };
				DispatcherService.Dispatcher.Invoke(() =>
				{
					res = DeleteAllMessages(sender, trueSync);
				});
				return res;
			}
			try
			{
				logger.Info("Appel à la suppression de tous les messages " + (trueSync ? "avec sync server" : ""));
				if (!_isInit)
				{
					return new SmsServiceResponse { Code = EServiceStatus.NOT_INIT, Message = "La communication n'a pas encore été établie" };
				}
				
				if (sender == null)
				{
					return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = "le champ sender doit être correctement renseigné" };
				}
				Validation val = Validate.Begin().IsStrictlyPositive(sender.IdCyvelix, "sender.IdCyvelix").Check();
				if (val.Errors.Count > 0)
				{
					string str = val.ErrorMessage;
					logger.Error(str);
					return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = str };
				}
				
				// DropAllMessages loads the sender context and then removes that sender's messages
				// on the server.
				return DropAllMessages(sender, trueSync);
			}
			catch (Exception ex) 
			{
				logger.Fatal($"DeleteMessage a déclenché une erreur non supportée", ex); 
				return new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = ex.Message }; 
			}
		}
		
		// ManageSynchronisation
		// =======================
		
		/// <summary> Manages the synchronisation.
		/// </summary>
		/// <param name="messages">The messages.</param>
		/// <param name="receivers">The receivers.</param>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		/// <returns></returns>
		public SmsServiceResponse ManageSynchronisation(IMessage[] messages, IReceiver[] receivers, DateTime from, DateTime to)
		{
			// Ici il est utile de passer par les resultats intermédiaires
			// pour dispatcher les méthodes suivantes sur le thread UI
			if (!DispatcherService.Dispatcher.CheckAccess())
			{
				logger.Info("Dispatcher-ManageSynchronisation");
				SmsServiceResponse res = new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = "Non exécutable" };
				DispatcherService.Dispatcher.Invoke(() =>
				{
					res = ManageSynchronisation(messages, receivers, from, to);
				});
				return res;
			}
			try
			{
				logger.Info("Appel à la synchronisation générale entre le " + from + " et le " + to);
				if (!_isInit)
                {
					return new SmsServiceResponse { Code = EServiceStatus.NOT_INIT, Message = "La communication n'a pas encore été établie" };
				}
				if (messages == null)
                {
					return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = "le champ messages doit être correctement renseigné" };
				}
				if (receivers == null)
                {
					return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = "le champ receivers doit être correctement renseigné" };
				}
				
				// messages and receivers are parallel arrays: messages[i] is addressed to
				// receivers[i]. Both must be free of nulls and of equal length.
				Validation val = Validate.Begin().ArrayWithoutNulls(messages, "messages").ArrayWithoutNulls(receivers, "receivers").Condition<IMessage[]>(messages, (x) => x.Length == receivers.Length, true, "message.length!=receivers.length").Check();
				if (val.Errors.Count > 0)
				{
					string str = val.ErrorMessage;
					logger.Error(str);
					return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = str };
				}
				return Sync(messages, receivers, from, to);
			}
			catch (Exception ex)
			{
				logger.Fatal($"ManageSynchronisation a déclenché une erreur non supportée", ex);
				return new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = ex.Message };
			}
		}

		// Process AddMessages
		// =======================
		/// <summary> Creates the message.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="receivers">The receivers.</param>
		/// <returns></returns>
		private SmsServiceResponse CreateMessage(IMessage message, IReceiver[] receivers)
		{
			// The sender context is loaded first, because CastIntoEnvoiSms and the notifications
			// below read _currentSenderContext.
			var res = InitContextSenderForMessage(message);
			if (res.Code != EServiceStatus.SUCCESSFUL)
				return res;
            
			string msg = "";
			EMessageNature smsType = message.Nature;
			if (smsType != EMessageNature.SMS)
			{
				if (smsType == EMessageNature.EMAIL)
                {
					return new SmsServiceResponse
					{
                        Code = EServiceStatus.NOT_IMPLEMENTED,
						Message = "L'envoi de mail n'est actuellement pas supporté"
					};
				}
			}
            
			switch (message.Template)
			{
				case EMessageTemplate.NONE:
					var notFoundReceiver = new List<IReceiver>();
					// PoolSms returns 0 when the batch was sent, 1 when no receiver resolved and
					// nothing was sent, and -1 when the server refused the batch.
					int nRes = PoolSms(message, receivers, out notFoundReceiver);
					if (nRes != 0)
					{
						msg = "Echec de l'envoi";
						logger.Error(msg);
						// All receivers unknown therefore gives SEND_FAILED, and a server refusal
						// gives BROADCAST_FAILED.
						var code = nRes > 0 ? EServiceStatus.SEND_FAILED : EServiceStatus.BROADCAST_FAILED;
						return new SmsServiceResponse
						{
							Code = code,
							Message = msg
						};
					}
					msg = "Un message vient d'être planifié pour :" + message.EventDate.ToString("yyyy-MM-dd HH:mm:ss");
					logger.Info(msg);

					// A partial send is reported as INCOMPLETE and lists the IdCyvelix of the
					// receivers that were not found. Receivers known only by name show 0 in that
					// list.
					if (notFoundReceiver.Count > 0)
					{
						string joinedIds = string.Join(", ", notFoundReceiver.Select((wr) => wr.IdCyvelix));
						return new SmsServiceResponse
						{
							Code = EServiceStatus.INCOMPLETE,
							Message = msg + ". Les destinataires suivants n'ont pas été trouvés : " + joinedIds
						};
					}
					return new SmsServiceResponse
					{
						Code = EServiceStatus.SUCCESSFUL,
						Message = msg
					};
				case EMessageTemplate.REMINDER:
				case EMessageTemplate.FIRST_DATE:
				case EMessageTemplate.MASSIVE_REMIND_FLOW:
					int[] ret = PoolReminders(message, receivers);
					// PoolReminders returns one count per receiver, and success needs at least one
					// count above 0; for example, {0, 2} succeeds and {0, 0} fails.
					if (ret.Any(x => x > 0))
					{
						msg = "Un message vient d'être planifié pour :" + message.EventDate.ToString("yyyy-MM-dd HH:mm:ss");
						logger.Info(msg);

						UIThread_CheckAndDispatchWithBeginInvoke(() =>
						{
							Mailer.SendNewMessage(this, new OnNewMessageEventArgs
							{
								Message = new PeltaTro.Sms.SmsClient
								{
									IdSender = _currentSenderContext.IdCyvelix,
									Content = message.Content
								}
							});
						});
						return new SmsServiceResponse
						{
							Code = EServiceStatus.SUCCESSFUL,
							Message = msg
						};
					}
					return new SmsServiceResponse
					{
						Code = EServiceStatus.SEND_FAILED,
						Message = "Echec de l'envoi"
					};
				case EMessageTemplate.MULTICRITERIA:
					// Only receivers with a positive IdCyvelix are passed to the broadcast editor.
					// The others are silently dropped.
					return ShowMultiCriteriaDialog(message, receivers.Where(r => r.IdCyvelix > 0).Select(r => r.IdCyvelix).ToArray());
                
				// Reached by any template value not listed above.
				default:
					return new SmsServiceResponse
					{
						Code = EServiceStatus.NOT_IMPLEMENTED,
						Message = "Les premiers rappels ne sont actuellement pas supportés"
					};
			}
		}
		/// <summary> Moves the message.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="receiver">The receiver.</param>
		/// <param name="newEventDate">The new event date.</param>
		/// <returns></returns>
		private SmsServiceResponse MoveMessage(IMessage message, IReceiver receiver, DateTime newEventDate)
		{
			var res = InitContextSenderForMessage(message);
			if (res.Code != EServiceStatus.SUCCESSFUL)
			{
				return res;
			}
			// The sender and receiver are both resolved before the result is chosen.
			if (InitContextReceiverForMessage(receiver))
			{
				return new SmsServiceResponse {Code = EServiceStatus.NOT_IMPLEMENTED, Message = "Pas encore sûr que ce ne soit pas risqué d'implémenter cette méthode"};
			}
			return new SmsServiceResponse {
				Code = EServiceStatus.MAIN_FAILURE,
				Message = "Le destinataire n'a pas été trouvé"
			};
		}
		/// <summary> Drops the message
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="receiver">The receiver.</param>
		/// <returns></returns>
		private SmsServiceResponse DropMessage(IMessage message, IReceiver receiver)
		{
			var res = InitContextSenderForMessage(message);
			if (res.Code != EServiceStatus.SUCCESSFUL)
			{
				return res;
			}
			if (InitContextReceiverForMessage(receiver))
			{
				// FIRST_DATE and REMINDER messages are removed through DropReminders using
				// EventDate, IdSender, FauteuilIndex and the receiver's identity. Every other
				// template, MASSIVE_REMIND_FLOW included, is sent to the server as a DELETE
				// SmsBody.
				if (message.Template == EMessageTemplate.FIRST_DATE || message.Template == EMessageTemplate.REMINDER)
				{
					var remainingReminders = DataAccess.DropReminders(message.EventDate, message.IdSender, message.FauteuilIndex, receiver.IdCyvelix, receiver.Name, receiver.FirstName, receiver.PhoneNumber);
					// DropReminders returns null on failure and otherwise the reminders that
					// remain. Remaining ones still give SUCCESSFUL with their count in the
					// message; for example, 2 left produces a warning text.
					if (remainingReminders == null)
					{
						logger.Warning("La suppression du message pour le destinataire " + ((receiver.IdCyvelix > 0) ? receiver.IdCyvelix.ToString() : receiver.Name) + " a échoué");
						return new SmsServiceResponse { Code = EServiceStatus.MESSAGE_NOT_DELETABLE, Message = "Le message n'a pas pu être supprimé" };
					}
					else
					{
						logger.Info("Suppression des rappels sms réussie pour le destinataire " + ((receiver.IdCyvelix > 0) ? receiver.IdCyvelix.ToString() : receiver.Name));
						if (remainingReminders.Count != 0)
						{
							string str = $"{remainingReminders.Count} message(s) de rappels n'a(ont) pas pu être supprimé(s)";
							logger.Warning(str);
							return new SmsServiceResponse { Code = EServiceStatus.SUCCESSFUL, Message = str };
						}
						return new SmsServiceResponse { Code = EServiceStatus.SUCCESSFUL, Message = "Le message a été supprimé" };
					}
				}
				else
				{
					// The DELETE body is built from the contexts just loaded, so it carries the
					// resolved database ids, not only the caller's values.
					if (DataAccess.SendSmsActorObjets(new List<SmsBody>() { CastIntoEnvoiSms(_currentSenderContext, _currentReceiverContext, message, enumAction.DELETE) }.ToArray()))
					{
						UIThread_CheckAndDispatchWithBeginInvoke(() =>
						{
							Mailer.SendNewMessage(this, new OnNewMessageEventArgs
							{
								Message = new PeltaTro.Sms.SmsClient
								{
									IdSender = _currentSenderContext.IdCyvelix,
									Content = message.Content
								}
							});
						});
						logger.Warning("Suppression d'un sms réussie pour le destinataire " + ((receiver.IdCyvelix > 0) ? receiver.IdCyvelix.ToString() : receiver.Name));
						return new SmsServiceResponse { Code = EServiceStatus.SUCCESSFUL, Message = "Le message a été supprimé" };
					}
					logger.Warning("La suppression du message pour le destinataire " + ((receiver.IdCyvelix > 0) ? receiver.IdCyvelix.ToString() : receiver.Name) + " a été rejeté par le serveur");
					return new SmsServiceResponse { Code = EServiceStatus.MESSAGE_NOT_DELETABLE, Message = "Le message n'a pas pu être supprimé" };
				}
			}
			else
			{
				return new SmsServiceResponse { Code = EServiceStatus.RECEIVER_NOT_FOUND, Message = "Le destinataire n'a pas été trouvé" };
			}
		}
		/// <summary> Drops all messages
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="trueSync">if set to <c>true</c> [true synchronize].</param>
		/// <returns></returns>
		private SmsServiceResponse DropAllMessages(ISender sender, bool trueSync = false)
		{
			// A new Sender with only IdCyvelix is passed, so a cached context with the same
			// IdCyvelix is reused without a server call.
			int res = LoadContextSender(new Sender { IdCyvelix = sender.IdCyvelix });
			if (res < 0)
			{
				return new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = "Erreur lors de la création du contexte praticien" };
			}
			if (res == 1)
			{
				return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = "Le praticien n'existe pas ou n'est pas correctement configuré" };
			}
			if (res == 2)
			{
				return new SmsServiceResponse { Code = EServiceStatus.REMOTING, Message = "La connexion avec le serveur a été perdue" };
			}
			// 4 (no account) and 10 (not found) both give NOT_AUTHENTICATE. 0, 5 and 12 go on to
			// the removal.
			if (res == 4 || res == 10)
			{
				return new SmsServiceResponse { Code = EServiceStatus.NOT_AUTHENTICATE, Message = "Le praticien (idjulie) " + sender.IdCyvelix + " ne s'est pas encore identifié" };
			}
			if (res == 3)
			{
				return new SmsServiceResponse { Code = EServiceStatus.DELETED_PRAT, Message = "Le praticien (idjulie) " + sender.IdCyvelix + " a été supprimé" };
			}
			if (DataAccess.RemoveAllMessagesIdCyvelix(sender.IdCyvelix))
			{
				return new SmsServiceResponse { Code = EServiceStatus.SUCCESSFUL, Message = "Tous les messages liés au praticien (idjulie) " + sender.IdCyvelix + " ont été supprimés" };
			}
			else
			{
				return new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = "Une erreur s'est produite lors de la tentative de suppression de tous les messages du praticien (idjulie)" + sender.IdCyvelix };
			}
		}
		
		/// <summary> Synchronizes the specified messages.
		/// </summary>
		/// <param name="messages">The messages.</param>
		/// <param name="receivers">The receivers.</param>
		/// <param name="from">From.</param>
		/// <param name="to">To.</param>
		/// <returns></returns>
		private SmsServiceResponse Sync(IMessage[] messages, IReceiver[] receivers, DateTime from, DateTime to)
		{
			bool errorsOccured = false;

			// An invalid network configuration stops the sync before any window is shown: the
			// failure event is raised and CONFIG is returned.
			if (!DataAccess.IsNetworkValid())
			{
				Mailer.SendNetworkConfigurationFailed(this, new OnNetworkConfigurationFailedEventArgs {});
				logger.Error("Le serveur a remonté une configuration réseau invalide. Vérifiez la configuration des machines. Impossible de réaliser une synchronisation dans ces conditions");
				return new SmsServiceResponse { Code = EServiceStatus.CONFIG, Message = "La configuration du réseau est incorrecte" };
			}

			Mailer.SendNetworkConfigurationSuccessful(this, new OnNetworkConfigurationSuccessfulEventArgs { });

			// The sync work is handed to ForegroundWindowHelper as RunAction, with a WaitView as
			// its screen, and is started through Show at the end.
			ForegroundWindowHelper.AttachedScreen = new WaitView();
			ForegroundWindowHelper.UpdateText("Synchronisation de vos données");
			ForegroundWindowHelper.RunAction = () =>
			{
				// A one-second pause at the start of the action, before any data is read.
				Thread.Sleep(1000);
				List<PeltaTro.Sms.SmsBody> arrSms;
				// Tri des messages
				// ToArray est extrêmement gourmand peu importe la solution
				// Dictionary1 : par IdCyvelix
				var messagesBySender = new Dictionary<int, Dictionary<IReceiver, List<IMessage>>>();
				// The first level groups by sender IdCyvelix, and the second groups messages by
				// receiver.
				for (int i=0; i < messages.Length; i++)
				{
					// messages[i] and receivers[i] form a pair, as ManageSynchronisation checked.
					// The inner dictionary for the sender is created on first use and stored back.
					var m = messages[i];
					var r = receivers[i];
					var messagesByReceiver = messagesBySender[m.IdSender] =
						messagesBySender.ContainsKey(m.IdSender)
							? messagesBySender[m.IdSender]
							: new Dictionary<IReceiver, List<IMessage>>();
					// Dictionary2 : Par IReceiver
					// messagesBySender est la modifié dans les opérations suivantes
					var matchingReceiver = messagesByReceiver.Keys.FirstOrDefault((x) => x.IdCyvelix > 0
																? x.IdCyvelix == r.IdCyvelix
																: x.Name.ToUpper() == r.Name.ToUpper() 
																  && x.FirstName.ToUpper() == r.FirstName.ToUpper() 
																  && x.PhoneNumber.ToUpper() == r.PhoneNumber.ToUpper()
						);
					// Receivers are matched, not looked up by key. A key with IdCyvelix above 0
					// matches by id; otherwise name, first name and phone are compared in upper
					// case. For example, two inputs for IdCyvelix 5 end up as one key with a list
					// of two messages.
					if (matchingReceiver == null)
					{
						matchingReceiver = r;
						messagesByReceiver[matchingReceiver] = new List<IMessage>();
					}
					messagesByReceiver[matchingReceiver].Add(m);
				}

				// Bloc distinct principal (roulement)
				var arrTemporaryReceivers = new List<IReceiver>();
				// Each sender is processed in turn. arrTemporaryReceivers is declared outside the
				// loop, so AddReceivers for each sender also receives the receivers collected for
				// earlier senders.
				foreach (var kpv in messagesBySender)
				{
					int idSender = kpv.Key;

					PeltaTro.Sms.dsSMS.tbPraticiensDataTable res;
					// Any sender without code 0 (exactly one non-deleted row) is skipped with a
					// warning, and its messages are neither added nor deleted.
					if (SenderExists(idSender, out res) == 0)
					{
						// The database Id comes from the single row that SenderExists found.
						var sender = new Sender
						{
							Id = Convert.ToInt32(res.FirstOrDefault().idPraticien), 
							IdCyvelix = idSender
						};

						var dictReceiver = kpv.Value; 

						// Les destinataires potentiels sont la somme des destinataires à qui ont envoyés des sms depuis 
						// la dernière synchro + les destinataires de la grille des RDV à venir

						// Historique des sm
						// =====================
						logger.Info("Lecture des données de l'émetteur (idjulie) " + idSender);
						var arrStoSms = new List<PeltaTro.Sms.SmsBody>();
						if (dictReceiver.Count() != 0)
						{
							// Reads the server's messages for this sender between from and to. A
							// false return sets errorsOccured, and nothing is sent for this
							// sender.
							if (DataAccess.GetAllMessages(idSender, from, to, true, 0, 50, out arrSms))
							{
								foreach (var s in arrSms)
								{
									var matchingReceiver = dictReceiver.Keys.FirstOrDefault((x) => x.IdCyvelix > 0
										? x.IdCyvelix == (int)s.Destinataire.idClientCyvelix
										: x.Name.ToUpper() == s.Destinataire.Nom.ToUpper() 
										  && x.FirstName.ToUpper() == s.Destinataire.Prénom.ToUpper() 
										  && x.PhoneNumber.ToUpper() == s.Destinataire.Téléphone.ToUpper()
										  );
									// A server message is matched when an input message for the
									// same receiver has exactly the same EventDate ticks.
									// SpecifyKind only changes the kind and leaves Ticks
									// unchanged, so clock values are compared as stored.
									List<IMessage> listMsg = matchingReceiver != null
										? dictReceiver[matchingReceiver].Where(x => x.EventDate.Ticks == DateTime.SpecifyKind(s.Sms.DateRendezVous, DateTimeKind.Local).Ticks).ToList()
										: new List<IMessage>();
									// Server messages with no matching input are marked DELETE,
									// and matched input messages are removed from the pending
									// lists. For example, server 10:00 and 11:00 against input
									// 10:00 and 14:00 for one receiver gives DELETE for 11:00,
									// nothing for 10:00, and ADD for 14:00.
									if (matchingReceiver == null || listMsg.Count() == 0)
									{
										s.Sms.Action = enumAction.DELETE;
										arrStoSms.Add(s);
									}
									else
									{
										// Supprime le msg traité
										listMsg.ForEach((msg) =>
										{
											dictReceiver[matchingReceiver].Remove(msg);
										});
									}
								}

								// mise à jour (ADD)
								var updateData =
									dictReceiver.Where((d) => d.Value.Count() != 0);
								// Messages still in the lists after matching have no counterpart
								// on the server and become ADD bodies. Their receivers are
								// collected once each so they can be sent first.
								foreach (var kpvV in updateData)
								{
									if (!arrTemporaryReceivers.Contains(kpvV.Key))
									{
										arrTemporaryReceivers.Add(kpvV.Key);
									}
									foreach (var envoi in kpvV.Value)
									{
										arrStoSms.Add(CastIntoEnvoiSms(sender, kpvV.Key, envoi, enumAction.ADD));
									}
								}
							}
							else
							{
								errorsOccured = true;
								logger.Error("Echec de la lecture des données de l'émetteur (idjulie) " + idSender);
							}
						}
						
						if (arrStoSms.Count() > 0)
						{
							logger.Info("********** SYNCHRO **********");
							logger.Info("Préparation : ");
							foreach (var s in arrStoSms)
							{
								if (s.Sms.Action == enumAction.ADD)
								{
									logger.Info($@"AJOUT : Destinataire (idjulie) = {s.Destinataire.idClientCyvelix} ; DateRdv = {s.Sms.DateRendezVous.ToString("s")} ;");
								}
								else
								{
									logger.Info($"SUPPR : Destinataire (idjulie) = {s.Destinataire.idClientCyvelix} ; DateRdv = {s.Sms.DateRendezVous.ToString("s")} ;");
								}
							}
							// Ajout de destinataires où ils n'existent pas
							// Ajout ou update
							logger.Info("Création ou màj des destinataires : ");
							// AddReceivers re-dispatches itself to the UI thread when the action
							// runs on another thread. It also normalises these receivers in place
							// before they are sent.
							AddReceivers(arrTemporaryReceivers.ToArray());

							// Copie vers le serveur
							logger.Info("Passage dans la cuve");
							// A false result is only logged as a warning and does not set
							// errorsOccured.
							if (DataAccess.SendSmsActorObjets(arrStoSms.ToArray()))
							{
								logger.Info(@" OK ");
							}
							else
							{
								logger.Warning("Echec ou échec partiel de la synchro des données de l'émetteur (idjulie) " + idSender);
							}
							logger.Info("********** SYNCHRO **********");
						}
						else
						{
							logger.Info("Aucune donnée à mettre à jour");
						}
					}
					else
					{
						logger.Warning("Lecture des données de l'émetteur (idjulie) " + idSender + " impossible. Cet émetteur s'est-il identifié ?");
					}
				}
			};
			ForegroundWindowHelper.Show();

			// Only the action sets errorsOccured, so the message reflects whatever the action has
			// set by the time Show returns.
			return new SmsServiceResponse { Code = EServiceStatus.SUCCESSFUL, Message = (errorsOccured ? "Certaines erreurs se sont produites" : "") };
		}
		
		/// <summary> Inits the context sender for message.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <returns></returns>
		private SmsServiceResponse InitContextSenderForMessage(IMessage message)
		{
			// Checked before loading, so a lost connection gives REMOTING without any lookup.
			if (!DataAccess.RemotingAvailable())
				return new SmsServiceResponse { Code = EServiceStatus.REMOTING, Message = "La connexion avec le serveur a été perdu" };

			// A new Sender with only IdCyvelix is passed, so the cached context is reused when it
			// already has that IdCyvelix.
			int res = LoadContextSender(new Sender { IdCyvelix = message.IdSender });
			if (res < 0)
			{
				return new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = "Erreur lors de la création du contexte praticien" };
			}
			if (res == 1)
			{
				return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = "Le praticien n'existe pas ou n'est pas correctement configuré" };
			}
			if (res == 2)
			{
				return new SmsServiceResponse { Code = EServiceStatus.REMOTING, Message = "La connexion avec le serveur a été perdue" };
			}
			if (res == 4 || res == 10)
			{
				return new SmsServiceResponse { Code = EServiceStatus.NOT_AUTHENTICATE, Message = "Le praticien (idjulie) " + message.IdSender + " ne s'est pas encore identifié" };
			}
			// A rejected account (5) sets no context: the message's sender is used, as a pooled
			// deletion does, and its account is checked again at the next load.
			if (res == 5)
				_currentSenderContext = new Sender { IdCyvelix = message.IdSender };
			// 0 and 12 reach SUCCESSFUL below; 12 means the account is stored but its web check
			// could not be completed.
			if (res == 3)
			{
				return new SmsServiceResponse { Code = EServiceStatus.DELETED_PRAT, Message = "Le praticien (idjulie) " + message.IdSender + " a été supprimé" };
			}
            
			return new SmsServiceResponse {Code = EServiceStatus.SUCCESSFUL};
		}
		
		/// <summary> Inits the context receiver for message.
		/// </summary>
		/// <param name="receiver">The receiver.</param>
		/// <returns></returns>
		private bool InitContextReceiverForMessage(IReceiver receiver)
		{
			// Loads the receiver into _currentReceiverContext. The caller builds its message from
			// that field, so it must use the field before the next load.
			int res = LoadContextReceiver(receiver);
			// The label used for logging is the IdCyvelix when positive, otherwise the name and
			// phone.
			var txtReceiver = receiver.IdCyvelix > 0 ? receiver.IdCyvelix.ToString() : receiver.Name + " , " + receiver.PhoneNumber;
			var error = "Le message pour le destinataire " + txtReceiver + " n'a pas pu être transmis au serveur. Erreur : ";
			if (res < 0)
			{
				logger.Warning(error + "Erreur lors de la création du contexte destinataire");
				return false;
			}
			if (res == 1)
			{
				logger.Warning(error + "Le destinataire n'existe pas ou n'est pas correctement configuré");
				return false;
			}
			if (res > 1)
			{
				// 2 uniqt
				logger.Warning(error + "La connexion avec le serveur a été perdue");
				return false;
			}
			return true;
		}

		/// <summary> Checks the receiver array input.
		/// </summary>
		/// <param name="receivers">The receivers.</param>
		/// <returns></returns>
		private bool CheckReceiverArrayInput(IReceiver[] receivers)
		{
			// Receivers with a positive IdCyvelix must be unique by id. For example, ids {5, 5, 7}
			// give 3 items in 2 groups, so the check fails.
			var arrCyvelix =
				from r in receivers
				where r.IdCyvelix > 0
				select r;
			// Grouping runs on the filtered list, so equal counts mean each positive IdCyvelix
			// appears once.
			var arrGroupedByCyvelix =
				from r in arrCyvelix
				group r by r.IdCyvelix
				into grp
				select grp;
			
			if (arrCyvelix.Count() != arrGroupedByCyvelix.Count())
				return false;

			var arrNonCyvelix =
				from r in receivers
				where r.IdCyvelix <= 0
				select r;
			
			// Receivers without an id are grouped by exact Name and PhoneNumber, and FirstName is
			// ignored. Two entries with the same name and phone but different first names
			// therefore count as duplicates.
			var arrGroupedByNameAndPhone =
				from r in arrNonCyvelix
				group r by new { Name = r.Name, Phone = r.PhoneNumber }
				into grp
				select grp;
			if (arrNonCyvelix.Count() != arrGroupedByNameAndPhone.Count())
				return false;

			return true;
		}
		
		/// <summary> Checks the receiver input.
		/// </summary>
		/// <param name="receiver">The receiver.</param>
		/// <returns></returns>
		private bool CheckReceiverInput(IReceiver receiver)
		{
			// FirstName is not required, and an IdCyvelix above 0 is enough on its own.
			return (receiver.IdCyvelix > 0 || (receiver.IdCyvelix <= 0 && !string.IsNullOrWhiteSpace(receiver.Name) && !string.IsNullOrWhiteSpace(receiver.PhoneNumber)));
		}

		/// <summary>
		/// Outcome of the last logon attempt. ShowAuthenticationDialog sets Canceled before the
		/// prompt, and _gui_OnLogon resets it to Other and then records the result.
		/// </summary>
		private enum EAuthenticationError
		{
			Success,
			BadLoginPwd,
			WebNotResponding,
			Canceled,
			Other,
		}
		
		// Transmitters
		// =======================
		
		/// <summary> Pools the SMS
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="receivers">The receivers.</param>
		/// <param name="notFoundReceivers">The not found receivers.</param>
		/// <returns></returns>
		private int PoolSms(IMessage message, IReceiver[] receivers, out List<IReceiver> notFoundReceivers)
        {
			// Each receiver is resolved in turn. Each one that loads adds a body built from the
			// contexts; the others go to notFoundReceivers.
			notFoundReceivers = new List<IReceiver>();
            var arr = new List<PeltaTro.Sms.SmsBody>();
			foreach (var r in receivers)
			{
                if (InitContextReceiverForMessage(r))
                {
					arr.Add(CastIntoEnvoiSms(_currentSenderContext, _currentReceiverContext, message, enumAction.ADD));
				}
				else
				{
					notFoundReceivers.Add(r);
				}
			}

            // The batch is sent only if at least one receiver resolved. For example, 3 receivers
            // with 1 not found sends 2 bodies, and CreateMessage then reports INCOMPLETE.
            if (notFoundReceivers.Count != receivers.Count())
            {
	            if (DataAccess.SendSmsActorObjets(arr.ToArray()))
	            {
		            UIThread_CheckAndDispatchWithBeginInvoke(() =>
		            {
			            Mailer.SendNewMessage(this, new OnNewMessageEventArgs
			            {
				            Message = new PeltaTro.Sms.SmsClient
				            {
					            IdSender = _currentSenderContext.IdCyvelix,
					            Content = message.Content
				            }
			            });
		            });
		            logger.Info("Mise en pool du sms réussi");
		            return 0;
	            }
	            
	            return -1;
            }
			
			return 1;
        }

		/// <summary> Pools the reminders
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="receivers">The receivers.</param>
		/// <returns></returns>
		public static int[] PoolReminders(IMessage message, IReceiver[] receivers)
		{
			// Static and context-free: each receiver's own fields are passed to CreateReminders,
			// and the count comes from GetReminders afterwards.
			var rInsert = new int[receivers.Count()];
			for (int i = 0; i < receivers.Count(); i++)
			{
				var r = receivers[i];
				rInsert[i] = 0;

				// MASSIVE_REMIND_FLOW reminders are created with author PatientMassive; every
				// other template uses Cabinet.
				DataAccess.CreateReminders(message.EventDate, message.Duration_minute, message.IdSender, message.FauteuilIndex, r.IdCyvelix, r.Civility, r.Name, r.FirstName, r.PhoneNumber, message.Template == EMessageTemplate.MASSIVE_REMIND_FLOW ? PeltaTro.Sms.Author.PatientMassive : PeltaTro.Sms.Author.Cabinet);
				// The count is read back after creation, so reminders that already existed for
				// this appointment and receiver also count toward success.
				int nbMsg = DataAccess.GetReminders(message.EventDate, message.IdSender, message.FauteuilIndex, r.IdCyvelix, r.Name, r.FirstName, r.PhoneNumber).Count();
				if (nbMsg >= 0)
				{
					logger.Info($"{nbMsg} rappel(s) créé(s) pour le rdv {message.EventDate.ToString("yyyy-MM-dd HH:mm:ss")}");
					rInsert[i] = nbMsg;
				}
				else
				{
					logger.Error("Erreur de création des rappls pour le rdv " + message.EventDate.ToString("yyyy-MM-dd HH:mm:ss"));
					rInsert[i] = -1;
				}
			}
			return rInsert;
		}

		/// <summary> Casts the into envoi sms
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="receiver">The receiver.</param>
		/// <param name="message">The message.</param>
		/// <param name="action">The action.</param>
		/// <returns></returns>
		public static PeltaTro.Sms.SmsBody CastIntoEnvoiSms(ISender sender, IReceiver receiver, IMessage message, PeltaTro.Sms.Transmitter.enumAction action = enumAction.ADD)
		{
			// Combines the three conversions. action only reaches the Sms part; Emetteur and
			// Destinataire keep their default ADD.
			return new PeltaTro.Sms.SmsBody
			{
				Emetteur = CastIntoEmetteur(sender),
				Destinataire = CastIntoDestinataire(receiver),
				Sms = CastIntoSms(message, action)
			};
		}

		public static PeltaTro.Sms.Message CastIntoSms(IMessage message, PeltaTro.Sms.Transmitter.enumAction action = enumAction.ADD)
		{
			// Without EventDateRequired, the send date is now and DateRendezVous stays default.
			// Negative Duration_minute or FauteuilIndex become null; for example, -1 gives null
			// and 0 stays 0. Type is a numeric enum cast, so EMessageTemplate and ESmsType values
			// must line up.
			return new PeltaTro.Sms.Message
			{
				DateEnvoiProgrammé = message.EventDateRequired ? message.EventDate : DateTime.Now,
				ModeFlash = false,
				Texte = message.Content,
				Encodage = PeltaTro.Sms.Message.enumEncodage.GSM_7BIT,
				Type = (PeltaTro.Sms.ESmsType)message.Template,
				MessageDifféré = message.EventDateRequired,
				DateRendezVous = message.EventDateRequired ? message.EventDate : default(DateTime),
				Duration_minutes = message.Duration_minute >= 0 ? message.Duration_minute : (int?)null,
				FauteuilIndex = message.FauteuilIndex >= 0 ? message.FauteuilIndex : (int?)null,
				Action = action
			};
		}

		/// <summary> Adds the receiver.
		/// </summary>
		/// <param name="receiver">The receiver.</param>
		/// <returns></returns>
		public SmsServiceResponse AddReceiver(IReceiver receiver)
		{
			try
			{
				// receiver?.ToString() is null when receiver is null, so only a non-null receiver
				// logs its IdCyvelix.
				logger.Info("Appel à l'ajout destinataire " + (receiver?.ToString() != null ? receiver.IdCyvelix.ToString() : ""));
				if (!_isInit)
				{
					string str = "La communication n'a pas encore été établie";
					logger.Error(str);
					return new SmsServiceResponse {Code = EServiceStatus.NOT_INIT, Message = str};
				}
				if (receiver == null)
				{
					string str = "Le champ receiver doit être correctement renseigné";
					logger.Error(str);
					return new SmsServiceResponse {
						Code = EServiceStatus.ARGUMENTS,
						Message = str
					};
				}
				// Normalisation and validation are left to AddReceivers.
				SmsServiceResponse res = AddReceivers(new [] { receiver});
				if (res.Code != EServiceStatus.SUCCESSFUL)
				{
					logger.Error(res.Message);
				}
				return res;
			}
			catch (Exception ex)
			{
				logger.Fatal($"AddReceiver a déclenché une erreur non supportée", ex);
				return new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = ex.Message };
			}
		}
		/// <summary> Adds the receivers.
		/// </summary>
		/// <param name="receivers">The receivers.</param>
		/// <returns></returns>
		public SmsServiceResponse AddReceivers(IReceiver[] receivers)
		{
			// Ici il est utile de passer par les resultats intermédiaires
			// pour dispatcher les méthodes suivantes sur le thread UI
			if (!DispatcherService.Dispatcher.CheckAccess())
			{
				logger.Info("Dispatcher-AddReceivers");
				SmsServiceResponse res = new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = "Non exécutable" };
				DispatcherService.Dispatcher.Invoke(() =>
				{
					res = AddReceivers(receivers);
				});
				return res;
			}
			try
			{
				logger.Info("Appel à l'ajout de " + ((receivers == null) ? "NULL_ARRAY" : receivers.Length.ToString()) + " destinataire(s)");
				if (!_isInit)
				{
					string str = "La communication n'a pas encore été établie";
					logger.Error(str);
					return new SmsServiceResponse {Code = EServiceStatus.NOT_INIT, Message = str};
				}
				if (receivers == null)
				{
					string str = "le champ receivers doit être correctement renseigné";
					logger.Error(str);
					return new SmsServiceResponse {
						Code = EServiceStatus.ARGUMENTS,
						Message = str
					};
				}
                // A single null element rejects the whole array before any receiver is changed.
                foreach (var r in receivers)
                {
                    if (r == null)
                    {
                        string str = "L'un des receivers est null";
                        logger.Error(str);
                        return new SmsServiceResponse {
                            Code = EServiceStatus.ARGUMENTS,
                            Message = str
                        };
                    }
                }


                var receiversToAdd = new List<IReceiver>();
				for (int i = 0; i < receivers.Length; i++)
				{
					var r = receivers[i];
					// Receivers are normalised in place, which changes the caller's objects: a
					// delay of 0 or less becomes 24, the phone is trimmed, and names are truncated
					// to 49 characters.
					if (r.ReminderDelay_hour <= 0)
					{
						r.ReminderDelay_hour = 24;
					}
					
					if (r.PhoneNumber != null)
					{
						// JIRA MANQUE_PORTABLE
						// On laisse au SMSC le soin de vérifier.
						r.PhoneNumber = r.PhoneNumber.Trim();
					}
					if (r.Name != null)
					{
						r.Name = r.Name.Truncate(49);
					}
					if (r.FirstName != null)
					{
						r.FirstName = r.FirstName.Truncate(49);
					}
					
					// Vérifie l'intégrité du destinataire.
					var val = Validate.Begin()
						.IsPositive(r.IdCyvelix, "receiver[" + i + "].IdCyvelix")
						.MaxLength(r.Civility, 9, "receiver[" + i + "].Civility")
						.IsNotEmpty(r.Name, "receiver[" + i + "].Name")
						.MaxLength(r.Name, 49, "receiver[" + i + "].Name")
						.MaxLength(r.FirstName, 49, "receiver[" + i + "].FirstName")
						.MaxLength(r.PhoneNumber, 19, "receiver[" + i + "].PhoneNumber")
						.MaxLength(r.Email, 119, "receiver[" + i + "].Email")
						.IsStrictlyPositive(r.ReminderDelay_hour, "receiver[" + i + "].ReminderDelay_hour")
						.Check();
					// An invalid receiver is logged and skipped. The others are still sent, and
					// the response does not mention the skipped one.
					if (val.Errors.Count > 0)
					{
						logger.Error("Impossible d'ajouter le destinataire " + r.Name + " " + r.FirstName);
						foreach (var m in val.Errors)
                        {
							logger.Error(m.ArgumentName + " : " + m.ValidationText);
						}

						// Si on veut rendre les validations individuelles
						continue;
					}
					// A receiver with no IdCyvelix needs a phone number. Receivers with an id may be
					// created without one.
					if (r.IdCyvelix == 0 && string.IsNullOrWhiteSpace(r.PhoneNumber))
					{
						logger.Error("Impossible d'ajouter le destinataire " + r.Name + " car son numéro de téléphone n'est pas renseigné");
					}
					else
					{
						// An implausible phone number only logs a warning; the receiver is still
						// sent.
						receiversToAdd.Add(r);
					
						if (!MessageHelper.CheckPhoneNumber(r.PhoneNumber))
						{
							logger.Warning($"Le destinataire dont le nom est {r.Name} (idCyvelix = {r.IdCyvelix}) a un numéro de téléphone qui semble invalide ({r.PhoneNumber})");
						}
					}
				}
				// CreateReceivers is called even when every receiver was skipped, with an empty
				// array.
				var resp = CreateReceivers(receiversToAdd.ToArray());
				if (resp.Code != EServiceStatus.SUCCESSFUL)
				{
					logger.Error(resp.Message);
				}
				return resp;
			}
			catch (Exception ex)
			{
				logger.Fatal($"AddReceivers a déclenché une erreur non supportée", ex);
				return new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = ex.Message };
			}
		}
		
		/// <summary> Deletes the receiver.
		/// </summary>
		/// <param name="receiver">The receiver.</param>
		/// <returns></returns>
		public SmsServiceResponse DeleteReceiver(IReceiver receiver)
		{
			// Ici il est utile de passer par les resultats intermédiaires
			// pour dispatcher les méthodes suivantes sur le thread UI
			if (!DispatcherService.Dispatcher.CheckAccess())
			{
				logger.Info("Dispatcher-DeleteReceiver");
				SmsServiceResponse res = new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = "Non exécutable" };
				DispatcherService.Dispatcher.Invoke(() =>
				{
					res = DeleteReceiver(receiver);
				});
				return res;
			}
			try
			{
				// receiver?.IdCyvelix is an int? that is null only for a null receiver, which is
				// logged as NULL_VAL.
				logger.Info("Appel à la suppression du destinataire " + ((receiver?.IdCyvelix) != null ? receiver.IdCyvelix.ToString() : "NULL_VAL"));
				if (!_isInit)
				{
					string str = "La communication n'a pas encore été établie";
					logger.Error(str);
					return new SmsServiceResponse { Code = EServiceStatus.NOT_INIT, Message = "La communication n'a pas encore été établie" };
				}
				if (receiver == null)
				{
					string str = "le champ receiver doit être correctement renseigné";
					logger.Error(str);
					return new SmsServiceResponse {
						Code = EServiceStatus.ARGUMENTS,
						Message = str
					};
				}
				// Deletion needs a non-negative IdCyvelix, and a name when the id is 0.
				if (receiver.IdCyvelix < 0 || (receiver.IdCyvelix == 0 && string.IsNullOrWhiteSpace(receiver.Name)))
				{
					string str = "le destinataire n'a pas un identifiant Cyvelix positif ou son nom n'est pas renseigné";
					logger.Error(str);
					return new SmsServiceResponse {
						Code = EServiceStatus.ARGUMENTS,
						Message = str
					};
				}
				SmsServiceResponse res = DropReceiver(receiver);
				if (res.Code != EServiceStatus.SUCCESSFUL)
				{
					logger.Error(res.Message);
				}
				return res;
			}
			catch (Exception ex)
			{
				logger.Fatal($"DeleteReceiver a déclenché une erreur non supportée", ex);
				return new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = ex.Message };
			}
		}
		
		/// <summary> Changes the receiver.
		/// </summary>
		/// <param name="receiver">The receiver.</param>
		/// <returns></returns>
		public SmsServiceResponse ChangeReceiver(IReceiver receiver)
		{
			// Ici il est utile de passer par les resultats intermédiaires
			// pour dispatcher les méthodes suivantes sur le thread UI
			if (!DispatcherService.Dispatcher.CheckAccess())
			{
				logger.Info("Dispatcher-ChangeReceiver");
				SmsServiceResponse res = new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = "Non exécutable" };
				DispatcherService.Dispatcher.Invoke(() =>
				{
					res = ChangeReceiver(receiver);
				});
				return res;
			}
			try
			{
				logger.Info("Appel à la modification du destinataire " + ((receiver?.IdCyvelix) != null ? receiver.IdCyvelix.ToString() : "NULL_VAL"));
				if (!_isInit)
				{
					string str = "La communication n'a pas encore été établie";
					logger.Error(str);
					return new SmsServiceResponse {Code = EServiceStatus.NOT_INIT, Message = str};
				}
				if (receiver == null)
				{
					string str = "le champ receivers doit être correctement renseigné";
					logger.Error(str);
					return new SmsServiceResponse {
						Code = EServiceStatus.ARGUMENTS,
						Message = str
					};
				}

				// Same in-place normalisation as AddReceivers, but here any validation error
				// rejects the call instead of skipping the receiver.
				if (receiver.ReminderDelay_hour <= 0)
				{
					receiver.ReminderDelay_hour = 24;
				}
				
				if (receiver.PhoneNumber != null)
					receiver.PhoneNumber = receiver.PhoneNumber.Trim();
				if (receiver.Name != null)
					receiver.Name = receiver.Name.Truncate(49);
				if (receiver.FirstName != null)
					receiver.FirstName = receiver.FirstName.Truncate(49);
				
				var val = Validate.Begin()
					.IsPositive(receiver.IdCyvelix, "receiver.IdCyvelix")
					.MaxLength(receiver.Civility, 9, "receiver.Civility")
					.IsNotEmpty(receiver.Name, "receiver.Name")
					.MaxLength(receiver.Name, 49, "receiver.Name")
					.MaxLength(receiver.FirstName, 49, "receiver.FirstName")
					.MaxLength(receiver.PhoneNumber, 19, "receiver.PhoneNumber")
					.MaxLength(receiver.Email, 119, "receiver.Email")
					.IsStrictlyPositive(receiver.ReminderDelay_hour, "receiver.ReminderDelay_hour")
					.Check();
				if (val.Errors.Count > 0)
				{
					string str = val.ErrorMessage;
					logger.Error(str);
					return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = str };
				}
				// With IdCyvelix 0, a phone number is required.
				if (receiver.IdCyvelix == 0 && string.IsNullOrWhiteSpace(receiver.PhoneNumber))
				{
					string str = "Impossible de modifier le destinataire dont le nom est " + receiver.Name + " car son numéro de téléphone n'est pas renseigné";
					logger.Error(str);
					return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = str };
				}

				if (!MessageHelper.CheckPhoneNumber(receiver.PhoneNumber))
				{
					logger.Warning("Le destinataire idCyvelix " + receiver.IdCyvelix + " a un numéro de téléphone invalide (" + receiver.PhoneNumber + ")");
				}

				SmsServiceResponse res = ModifyReceiver(receiver);
				if (res.Code != EServiceStatus.SUCCESSFUL)
				{
					logger.Error(res.Message);
				}
				return res;
			}
			catch (Exception ex)
			{
				logger.Fatal($"ChangeReceiver a déclenché une erreur non supportée", ex);
				return new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = ex.Message };
			}
		}
		
		// Process Receiver
		// =======================
		
		/// <summary> Creates the receivers
		/// </summary>
		/// <param name="receivers">The receivers.</param>
		/// <returns></returns>
		private SmsServiceResponse CreateReceivers(IReceiver[] receivers)
		{
			if (!DataAccess.RemotingAvailable())
				return new SmsServiceResponse { Code = EServiceStatus.REMOTING, Message = "La connexion avec le serveur a été perdu" };

			// More than 500 receivers are handed to ForegroundWindowHelper with a WaitView; for
			// example, 501 go through it and 500 run inline.
			int receiverMoreThanIsJustGUI = 500;
			bool showParallelSync = receivers.Length > receiverMoreThanIsJustGUI;
			SmsServiceResponse smsResp = new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = "L'exécution a échoué" };

			// smsResp starts as MAIN_FAILURE and is replaced by the action. The value returned is
			// whatever the action has written by the time Show or the inline call returns.
			Action action = () => {
				int nbRec = receivers.Count();
				var arr = new List<PeltaTro.Sms.Recipient>();
				foreach (var rec in receivers)
				{
					arr.Add(CastIntoDestinataire(rec));
				}
				if (DataAccess.SendSmsActorObjets(arr.ToArray()))
				{
					// All receivers go in one batch, so this code sees the result only as all or
					// nothing.
					smsResp = new SmsServiceResponse { Code = EServiceStatus.SUCCESSFUL, Message = "Patient".Pluralize(nbRec) + " " + "ajouté".Pluralize(nbRec) };
				}
				else
				{
					smsResp = new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = "Echec de la création de " + nbRec + " patient".Pluralize(nbRec) };
				}
			};

			if (showParallelSync)
			{
				ForegroundWindowHelper.AttachedScreen = new WaitView();
				ForegroundWindowHelper.UpdateText("Synchronisation en cours");
				ForegroundWindowHelper.RunAction = action;
				ForegroundWindowHelper.Show();
			}
			else
			{
				action();
			}

			return smsResp;
		}

		/// <summary> Modify the receiver
		/// </summary>
		/// <param name="receiver">The receivers.</param>
		/// <returns></returns>
		private SmsServiceResponse ModifyReceiver(IReceiver receiver)
		{
			if (!DataAccess.RemotingAvailable())
				return new SmsServiceResponse { Code = EServiceStatus.REMOTING, Message = "La connexion avec le serveur a été perdu" };

			// A single Recipient marked EDIT; that server call is the whole change.
			if (DataAccess.SendSmsActorObjets(new List<PeltaTro.Sms.Recipient>() { CastIntoDestinataire(receiver, PeltaTro.Sms.Transmitter.enumAction.EDIT) }.ToArray()))
			{
				return new SmsServiceResponse { Code = EServiceStatus.SUCCESSFUL, Message = "Patient (idjulie) " + receiver.IdCyvelix + "  modifié" };
			}
			return new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = "Echec de la modification du patient (idjulie) " + receiver.IdCyvelix };
		}

		/// <summary> Supprime un destinataire
		/// </summary>
		/// <param name="receiver">The receiver.</param>
		/// <returns></returns>
		private SmsServiceResponse DropReceiver(IReceiver receiver)
		{
			if (!DataAccess.RemotingAvailable())
				return new SmsServiceResponse { Code = EServiceStatus.REMOTING, Message = "La connexion avec le serveur a été perdu" };

			if (DataAccess.SendSmsActorObjets(new List<PeltaTro.Sms.Recipient>() { CastIntoDestinataire(receiver, PeltaTro.Sms.Transmitter.enumAction.DELETE) }.ToArray()))
			{
				return new SmsServiceResponse { Code = EServiceStatus.SUCCESSFUL, Message = "Patient (idjulie) " + receiver.IdCyvelix + "  supprimé" };
			}
			return new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = "Echec de la suppression du patient (idjulie) " + receiver.IdCyvelix };
		}

		/// <summary> Casts the into destinataire.
		/// </summary>
		/// <param name="p">The p.</param>
		/// <param name="action">The action.</param>
		/// <returns></returns>
		public static PeltaTro.Sms.Recipient CastIntoDestinataire(IReceiver p, PeltaTro.Sms.Transmitter.enumAction action = enumAction.ADD)
		{
			// Null Civility, Email and FirstName become empty strings, while Name and PhoneNumber
			// are passed as they are. IdClient is copied only when IdRequired is true, else 0.
			// IdCyvelix is cast to uint, so in an unchecked context -1 becomes 4294967295.
			return new PeltaTro.Sms.Recipient
			{
				Civilité = p.Civility ?? "",
				EMail = p.Email ?? "",
				IdClient = p.IdRequired ? p.Id : 0,
				idClientCyvelix = (uint)p.IdCyvelix,
				Prénom = p.FirstName ?? "",
				Nom = p.Name,
				Téléphone = p.PhoneNumber,
				DélaisDeRappel = p.ReminderDelay_hour,
				Action = action
			};
		}

		// AddSender
		// =======================

		/// <summary> Adds the sender.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <returns></returns>
		public SmsServiceResponse AddSender(ISender sender)
		{
			// Ici il est utile de passer par les resultats intermédiaires
			// pour dispatcher les méthodes suivantes sur le thread UI
			if (!DispatcherService.Dispatcher.CheckAccess())
			{
				logger.Info("Dispatcher-AddSender");
				SmsServiceResponse res = new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = "Non exécutable" };
				DispatcherService.Dispatcher.Invoke(() =>
				{
					res = AddSender(sender);
				});
				return res;
			}
			
			try
			{
				logger.Info("Appel de l'affichage de la fenêtre d'authentification");
				// Neither _isInit nor the arguments are checked here. ShowAuthenticationDialog
				// still needs the home window and returns GUI_RENDERING without it.
				return ShowAuthenticationDialog(sender);
			}
			catch (Exception ex)
			{
				logger.Fatal($"AddSender a déclenché une erreur non supportée", ex);
				return new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = ex.Message };
			}
		}

		// ChangeSender
		// =======================

		public SmsServiceResponse ChangeSender(ISender sender)
		{
			// Ici il est utile de passer par les resultats intermédiaires
			// pour dispatcher les méthodes suivantes sur le thread UI
			if (!DispatcherService.Dispatcher.CheckAccess())
			{
				logger.Info("Dispatcher-ChangeSender");
				SmsServiceResponse res = new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = "Non exécutable" };
				DispatcherService.Dispatcher.Invoke(() =>
				{
					res = ChangeSender(sender);
				});
				return res;
			}
			try
			{
				logger.Info("Appel à un changement sur émetteur " + (sender?.ToString() != null ? sender.IdCyvelix.ToString() : ""));
				if (!_isInit)
				{
					return new SmsServiceResponse { Code = EServiceStatus.NOT_INIT, Message = "La communication n'a pas encore été établie" };
				}
				if (sender == null)
				{
					return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = "le champ sender doit être correctement renseigné" };
				}
				var val = Validate.Begin().IsStrictlyPositive(sender.IdCyvelix, "sender.IdCyvelix").Check();
				if (val.Errors.Count > 0)
				{
					return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = val.ErrorMessage };
				}
				// ModifySender checks that the sender exists before editing it, and reloads the
				// context when it is the current one.
				return ModifySender(sender);
			}
			catch (Exception ex)
			{
				logger.Fatal($"ChangeSender a déclenché une erreur non supportée", ex);
				return new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = ex.Message };
			}
		}
		
		// DeleteSender
		// =======================
		
		/// <summary> Deletes the sender.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <returns></returns>
		public SmsServiceResponse DeleteSender(ISender sender)
		{
			// Ici il est utile de passer par les resultats intermédiaires
			// pour dispatcher les méthodes suivantes sur le thread UI
			if (!DispatcherService.Dispatcher.CheckAccess())
			{
				logger.Info("Dispatcher-DeleteSender");
				SmsServiceResponse res = new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = "Non exécutable" };
				DispatcherService.Dispatcher.Invoke(() =>
				{
					res = DeleteSender(sender);
				});
				return res;
			}
			try
			{
				logger.Info("Appel à la suppression sur émetteur " + (sender?.ToString() != null ? sender.IdCyvelix.ToString() : ""));
				if (!_isInit)
				{
					return new SmsServiceResponse { Code = EServiceStatus.NOT_INIT, Message = "La communication n'a pas encore été établie" };
				}
				if (sender == null)
				{
					return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = "le champ sender doit être correctement renseigné" };
				}
				Validation val = Validate.Begin().IsStrictlyPositive(sender.IdCyvelix, "sender.IdCyvelix").Check();
				if (val.Errors.Count > 0)
				{
					return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = val.ErrorMessage };
				}
				return DropSender(sender);
			}
			catch (Exception ex)
			{
				logger.Fatal($"DeleteSender a déclenché une erreur non supportée", ex);
				return new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = ex.Message };
			}
		}
		
		// Setting for Sender
		// =======================
		
		/// <summary> Gets the sender settings
		/// </summary>
		/// <param name="practitionerPosition">The practitioner position.</param>
		/// <param name="senderSettings">The sender settings.</param>
		/// <returns></returns>
		public SmsServiceResponse GetSenderSettings(int practitionerPosition, ref ISenderSettings senderSettings)
		{
			try
			{
				// Practitioner settings are addressed by position, which must be strictly
				// positive, not by IdCyvelix.
				logger.Info("Appel à l'obtention des settings sur émetteur " + (senderSettings?.ToString() != null ? practitionerPosition.ToString() : ""));
				if (!_isInit)
				{
					return new SmsServiceResponse { Code = EServiceStatus.NOT_INIT, Message = "La communication n'a pas encore été établie" };
				}
				// senderSettings must not be null because GetPractitionerSettings fills the object
				// the caller passed instead of creating one.
				if (senderSettings == null)
				{
					return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = "le champ senderSettings doit être correctement renseigné" };
				}
				Validation val = Validate.Begin().IsStrictlyPositive(practitionerPosition, "practitionerPosition").Check();
				if (val.Errors.Count > 0)
				{
					return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = val.ErrorMessage };
				}
				return GetPractitionerSettings(practitionerPosition, ref senderSettings);
			}
			catch (Exception ex)
			{
				logger.Fatal($"GetSenderSettings a déclenché une erreur non supportée", ex);
				return new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = ex.Message };
			}
		}
		
		/// <summary> Sets the sender settings.
		/// </summary>
		/// <param name="senderSettings">The sender settings.</param>
		/// <returns></returns>
		public SmsServiceResponse SetSenderSettings(ISenderSettings senderSettings)
		{
			try
			{
				logger.Info("Appel au SET des settings sur émetteur " + (senderSettings?.ToString() != null ? senderSettings.SenderPosition.ToString() : ""));
				if (!_isInit)
				{
					return new SmsServiceResponse { Code = EServiceStatus.NOT_INIT, Message = "La communication n'a pas encore été établie" };
				}
				if (senderSettings == null)
				{
					return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = "le champ senderSettings doit être correctement renseigné" };
				}
				Validation val = Validate.Begin().IsStrictlyPositive(senderSettings.SenderPosition, "senderSettings.SenderPosition").Check();
				if (val.Errors.Count > 0)
				{
					return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = val.ErrorMessage };
				}
				return SetPractitionerSettings(senderSettings);
			}
			catch (Exception ex)
			{
				logger.Fatal($"GetSenderSettings a déclenché une erreur non supportée", ex);
				return new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = ex.Message };
			}
		}
		
		// Process sender
		// =======================
		
		/// <summary> Acts the on sender context
		/// </summary>
		/// <param name="action">The action.</param>
		/// <param name="sender">The sender.</param>
		/// <param name="login">The login.</param>
		/// <param name="password">The password.</param>
		/// <returns></returns>
		private bool ActOnSenderContext(PeltaTro.Sms.Transmitter.enumAction action, ISender sender, string login = "", string password = "")
		{
			// The cast's default action is replaced by the requested one, so the same helper
			// serves ADD, EDIT and DELETE.
			var env = CastIntoEmetteur(sender, login, password);
			env.Action = action;
			if (DataAccess.SendSmsActorObjets(new List<PeltaTro.Sms.Transmitter>() { env }.ToArray()))
			{
				// The success log line depends on the action; every failure is logged with the
				// same message.
				if (env.Action == enumAction.ADD)
					logger.Info("L'émetteur (idjulie) " + sender.IdCyvelix + " a été créé et est associé au login " + login);
				else if (env.Action == enumAction.DELETE)
					logger.Info("L'émetteur (idjulie) " + sender.IdCyvelix + " a été supprimé");
				else
					logger.Info("L'émetteur(idjulie) " + sender.IdCyvelix + " a été modifié");
				return true;
			}
			logger.Error("Echec de l'insertion d'un nouvel émetteur");
			return false;
		}

		/// <summary> Modifies the sender
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <returns></returns>
		private SmsServiceResponse ModifySender(ISender sender)
		{
			PeltaTro.Sms.dsSMS.tbPraticiensDataTable res;
			int ret = SenderExists(sender.IdCyvelix, out res);
			// Only code 0 allows the edit. 1 gives NOT_AUTHENTICATE, 2 REMOTING, and 3, 4 or -1
			// MAIN_FAILURE.
			if (ret == 0)
			{
				// After a successful edit, the context is reloaded with reload set to true when
				// the edited sender is the current one, so the cached details match the server.
				if (ActOnSenderContext(enumAction.EDIT, sender))
				{
					// 20140212 Correction qui peut générer des problèmes par ailleurs Attention !!!
					// Côté viewmodel les valeurs de this._currentSender sont utilisées dans les textbox de saisie
					// pour le HomeWindow Description Qui est à -1 !!!
					// Vu que l'envoi de sms est inactif après le clic sur annuler, on peut ne pas recharger le contexte

					// 20140212-1159 : hum hum ?? Dans quel cas ce serait gênant en fait ??!
					// Laissons comme ça
					if (_currentSenderContext != null && sender.IdCyvelix == _currentSenderContext.IdCyvelix)
						LoadContextSender(sender, true);
					return new SmsServiceResponse { Code = EServiceStatus.SUCCESSFUL, Message = "Modification réussie" };
				}
				return new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = "La modification a échoué" };
			}
			if (ret == 1)
			{
				return new SmsServiceResponse { Code = EServiceStatus.NOT_AUTHENTICATE, Message = "L'émetteur (idjulie) " + sender.IdCyvelix + " n'a pas été trouvé" };
			}
			if (ret == 2)
			{
				return new SmsServiceResponse { Code = EServiceStatus.REMOTING, Message = "La connexion au serveur semble indisponible" };
			}
			return new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = "L'émetteur n'a pas pu être modifié" };
		}

		private SmsServiceResponse DropSender(ISender sender)
		{
			// LoadContextSender sets the context the DELETE below is built from. When it keeps the
			// cached sender, that earlier context is used.
			int res = LoadContextSender(sender, false);
			if (res < 0)
			{
				return new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = "Erreur lors de la création du contexte émetteur" };
			}
			if (res == 1)
			{
				return new SmsServiceResponse { Code = EServiceStatus.ARGUMENTS, Message = "L'émetteur n'existe pas ou n'est pas correctement configuré" };
			}
			if (res == 2)
			{
				return new SmsServiceResponse { Code = EServiceStatus.REMOTING, Message = "La connexion avec le serveur a été perdue" };
			}
			if (res == 4 || res == 10)
			{
				return new SmsServiceResponse { Code = EServiceStatus.NOT_AUTHENTICATE, Message = "L'émetteur (idjulie) " + sender.IdCyvelix + " ne s'est pas encore identifié" };
			}
			if (res == 3)
			{
				return new SmsServiceResponse { Code = EServiceStatus.DELETED_PRAT, Message = "L'émetteur (idjulie) " + sender.IdCyvelix + " a déjà été supprimé" };
			}
			// 5 means the account failed verification and no context was set. The row is read
			// again and the context set directly so the sender can still be deleted.
			if (res == 5)
			{
				PeltaTro.Sms.dsSMS.tbPraticiensDataTable dtPraticien;
				if (SenderExists(sender.IdCyvelix, out dtPraticien) != 0)
				{
					return new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = "Erreur lors de la création du contexte émetteur" };
				}
				SetSenderContext(sender, dtPraticien[0]);
			}
			// The DELETE carries _currentSenderContext, whose database id came from the row, not
			// from the caller's sender object.
			if (ActOnSenderContext(enumAction.DELETE, _currentSenderContext))
			{
				return new SmsServiceResponse { Code = EServiceStatus.SUCCESSFUL, Message = "Suppression réussie" };
			}
			return new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = "La suppression a échoué" };
		}

		private SmsServiceResponse GetPractitionerSettings(int practitionerPosition, ref ISenderSettings settings)
		{
			PeltaTro.Sms.PractitionerSettings ps;
			// A true return with a null result means no settings are stored (NO_SETTINGS); a false
			// return gives MAIN_FAILURE.
			if (DataAccess.GetSettings(practitionerPosition, out ps))
			{
				if (ps != null)
				{
					// Copies each value into the caller's object and records the position it was
					// read for.
					settings.SenderPosition = practitionerPosition;
					settings.PraticienId = ps.PraticienId;
					settings.ActivFirstReminder = ps.ActivFirstReminder;
					settings.FirstReminderDelay_hour = ps.FirstReminderDelay_hour;
					settings.ActivSecondReminder = ps.ActivSecondReminder;
					settings.SecondReminderDelay_hour = ps.SecondReminderDelay_hour;
					settings.ActivConfirmation = ps.ActivConfirmation;
					settings.ConfirmationDelay_minute = ps.ConfirmationDelay_minute;

					// 06/02/2020: Done in Control vl 9.5.1
					settings.MinimizeSendingByDurationThreshold_minute = ps.MinimizeSendingByDurationThreshold_minute;

					return new SmsServiceResponse { Code = EServiceStatus.SUCCESSFUL, Message = String.Format("Paramètres trouvés pour le praticien à la position {0}", practitionerPosition) };
				}
				return new SmsServiceResponse { Code = EServiceStatus.NO_SETTINGS, Message = String.Format("Aucun paramètre trouvé pour le praticien à la position {0}", practitionerPosition) };
			}
			return new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE, Message = String.Format("Paramètres non trouvés pour le praticien à la position  {0}", practitionerPosition) };
		}

		private SmsServiceResponse SetPractitionerSettings(ISenderSettings settings)
		{
			// The as-cast passes null to SetSettings when the ISenderSettings object is not a
			// PeltaTro.Sms.PractitionerSettings.
			if (DataAccess.SetSettings(settings.SenderPosition, settings as PeltaTro.Sms.PractitionerSettings))
			{
				return new SmsServiceResponse { Code = EServiceStatus.SUCCESSFUL };
			}
			return new SmsServiceResponse { Code = EServiceStatus.MAIN_FAILURE};
		}

		/// <summary> Casts the into emetteur.
		/// </summary>
		/// <param name="p">The p.</param>
		/// <param name="login">The login.</param>
		/// <param name="password">The password.</param>
		/// <param name="action">The action.</param>
		/// <returns></returns>
		public static PeltaTro.Sms.Transmitter CastIntoEmetteur(ISender p, string login = "", string password = "", PeltaTro.Sms.Transmitter.enumAction action = enumAction.ADD)
		{
			// Id and IdCyvelix are cast to uint, and Id is sent only when IdRequired is true. Null
			// Civility, Email, FirstName and PhoneNumber become empty strings, Name is passed as
			// is, and UserName is Name with a fixed prefix.
			return new PeltaTro.Sms.Transmitter
			{
				Id = (uint)(p.IdRequired ? p.Id : 0),
				Civilité = p.Civility ?? "",
				EMail = p.Email ?? "",
				IdCyvelix = (uint)p.IdCyvelix,
				Login = login,
				Psw = password,
				Nom = p.Name,
				Prénom = p.FirstName ?? "",
				Téléphone = p.PhoneNumber ?? "",
				Titre = "",
				UserName = "Cyvelix-" + p.Name,
				Action = action
			};
		}

    }
}

/*
 * Static event hub through which parts of the client raise and listen for application events such
 * as logon, sending SMS, sender and receiver changes, connection status and shutdown. Each event
 * has a public static raiser that does nothing when nobody is subscribed, so an unheard request is
 * dropped with no sign to the caller. Most raisers first ask the dispatcher whether the current
 * thread is its own. If not, they queue the invocation with BeginInvoke and return at once, and
 * the handlers later run on the dispatcher thread. If so, they invoke the handlers synchronously.
 * A few raisers skip that check and run handlers on whatever thread calls them.
 */
using System;
using OblaDor.Sms.Framework;


namespace OblaDor.Sms.XClient.Service
{
    #region *** Mailer ***

    /// <summary>
    /// The events are static, so a subscriber's handler keeps its target object reachable for the
    /// life of the process until it unsubscribes. Objects with a shorter life must remove their
    /// handlers to be released.
    /// </summary>
    public class Mailer
    {
        #region OnProgramInitialized

        public static event DelegateOnProgramInitializedHandler OnProgramInitialized;

        /// <summary>
        /// Unlike the other marshalling raisers, the queued action calls this same method again on
        /// the dispatcher thread. There CheckAccess is true, so the subscriber check runs a second
        /// time before the handlers fire.
        /// </summary>
        public static void SendOnProgramInitialized(object sender, OnProgramInitializedEventArgs e)
        {
            if (OnProgramInitialized != null)
            {
                if (!DispatcherService.Dispatcher.CheckAccess())
                {
                    // BeginInvoke only queues the work, and the caller returns before any handler
                    // has run. The caller therefore cannot rely on anything a handler does to e.
                    DispatcherService.Dispatcher.BeginInvoke(new Action(() => SendOnProgramInitialized(sender, e)));
                    return;
                }
                OnProgramInitialized(sender, e);
            }
        }
        #endregion

        #region OnAskYesNo
        public static event DelegateOnAskYesNoHandler OnAskYesNo;

        public static void AskYesNo(object sender, OnAskYesNoEventArgs e)
        {
            // There is no dispatcher check here. Handlers run on the caller's thread, and the call
            // returns only after all of them finish. A caller can therefore read back any change a
            // handler made to e.
            if (OnAskYesNo != null)
                OnAskYesNo(sender, e);
        }
        #endregion

        #region OnLogon

        public static event DelegateOnLogonHandler OnLogon;

        public static void RequestLogon(object sender, OnLogonEventArgs e)
        {
            if (OnLogon != null)
            {
                if (!DispatcherService.Dispatcher.CheckAccess())
                {
                    // The lambda reads the OnLogon field when the dispatcher runs it, not when it
                    // is queued. It invokes whatever handlers are subscribed at that moment.
                    DispatcherService.Dispatcher.BeginInvoke(new Action(() => OnLogon(sender, e)));
                    return;
                }
                OnLogon(sender, e);
            }
        }

        #endregion OnLogon

        #region OnSendSms
        public static event DelegateOnSendSmsHandler OnSendSms;

        public static void RequestSendSms(object sender, OnSendSmsEventArgs e)
        {
            // The event is raised directly on the calling thread, which may not be the dispatcher
            // thread. Handlers that need the dispatcher thread must marshal for themselves.
            if (OnSendSms != null)
                OnSendSms(sender, e);
        }
        #endregion OnSendSms

        #region OnSendBroadcastSms
        public static event DelegateOnSendBroadcastSmsHandler OnSendBroadcastSms;

        public static void RequestSendBroadcastSms(object sender, OnSendBroadcastSmsEventArgs e)
        {
            // This is the same direct, synchronous raise as RequestSendSms. Single and broadcast
            // SMS requests are separate events, so a listener must subscribe to each one it
            // handles.
            if (OnSendBroadcastSms != null)
                OnSendBroadcastSms(sender, e);
        }
        #endregion OnSendBroadcastSms

        #region OnChangeSenderSetting

        public static event DelegateOnChangeSenderSettingsHandler OnChangeSenderSettings;

        /// <summary>
        /// Requête de modification des paramétres de l'expéditeur
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void RequestChangeSettings(object sender, OnChangeSenderSettingsEventArgs e)
        {
            // The event is raised directly. An exception from a handler goes straight back to this
            // caller and stops the handlers after it in the invocation list.
            if (OnChangeSenderSettings != null)
                OnChangeSenderSettings(sender, e);
        }

        #endregion OnChangeSenderSetting

        #region OnSaveModel

        public static event DelegateOnSaveModelHandler OnSaveModel;

        public static void RequestSaveModel(object sender, OnSaveModelEventArgs e)
        {
            // The event is raised synchronously on the caller's thread, like every raiser in this
            // class that skips CheckAccess.
            if (OnSaveModel != null)
                OnSaveModel(sender, e);
        }

        #endregion

        #region OnBroadcastMessage（Provisory）
        public static event DelegateOnBroadcastMessageHandler OnBroadcastMessage;

        public static void RequestBroadcastMessage(object sender, OnBroadcastMessageEventArgs e)
        {
            // Every subscriber receives the same e instance. A change one handler makes to it is
            // seen by the handlers after it and, on this direct path, by the caller.
            if (OnBroadcastMessage != null)
                OnBroadcastMessage(sender, e);
        }
        #endregion

        #region OnShowContactHistory
        public static event DelegateOnShowContactHistoryHandler OnShowContactHistory;

        /// <summary>
        /// Requête d'affichage de l'historique d'un contact 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void RequestShowContactHistory(object sender, OnShowContactHistoryEventArgs e)
        {
            // Multicast handlers run in subscription order. On the queued path, an exception from
            // one of them surfaces on the dispatcher thread instead of reaching this caller.
            if (OnShowContactHistory != null)
            {
                if (!DispatcherService.Dispatcher.CheckAccess())
                {
                    DispatcherService.Dispatcher.BeginInvoke(new Action(() => OnShowContactHistory(sender, e)));
                    return;
                }
                OnShowContactHistory(sender, e);
            }
        }
        #endregion

        #region OnInsertContactToBroadcast
        public static event DelegateOnInsertContactToBroadcastHandler OnInsertContactToBroadcast;

        /// <summary>
        /// Requête d'insertion d'un contact dans la diffusion
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void RequestInsertContactToBroadcast(object sender, OnInsertContactToBroadcastEventArgs e)
        {
            if (OnInsertContactToBroadcast != null)
            {
                if (!DispatcherService.Dispatcher.CheckAccess())
                {
                    // When called from a worker thread, this returns immediately. The insertion
                    // handlers run later, when the dispatcher processes the queued action.
                    DispatcherService.Dispatcher.BeginInvoke(new Action(() => OnInsertContactToBroadcast(sender, e)));
                    return;
                }
                OnInsertContactToBroadcast(sender, e);
            }
        }
        #endregion

        #region OnPrepareSenderBeforeShowMessenger

        public static event DelegatePrepareSenderBeforeShowMessengerHandler OnPrepareSenderBeforeShowMessenger;

        /// <summary>
        /// Requête d'affichage du messenger pour un client
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void RequestPrepareSenderBeforeShowMessenger(object sender, PrepareSenderBeforeShowMessengerEventArgs e)
        {
            if (OnPrepareSenderBeforeShowMessenger != null)
            {
                // Handlers may run after this method returns. A caller that needs the preparation
                // finished before it continues must call from the dispatcher thread, where the
                // handlers run synchronously.
                if (!DispatcherService.Dispatcher.CheckAccess())
                {
                    DispatcherService.Dispatcher.BeginInvoke(new Action(() => OnPrepareSenderBeforeShowMessenger(sender, e)));
                    return;
                }
                OnPrepareSenderBeforeShowMessenger(sender, e);
            }
        }

        #endregion OnPrepareSenderBeforeShowMessenger

        #region OnLaunchStatusChanged 
        public static event DelegateOnLaunchStatusChangedHandler OnLaunchStatusChanged;

        /// <summary>
        /// Envoi un signal le OnLaunchStatus à été changé 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void SendLaunchStatusChanged(object sender, OnLaunchStatusChangedEventArgs e)
        {
            if (OnLaunchStatusChanged != null)
            {
                // CheckAccess picks the path on each call. The same raiser notifies synchronously
                // or asynchronously depending on which thread calls it.
                if (!DispatcherService.Dispatcher.CheckAccess())
                {
                    DispatcherService.Dispatcher.BeginInvoke(new Action(() => OnLaunchStatusChanged(sender, e)));
                    return;
                }
                OnLaunchStatusChanged(sender, e);
            }
        }
        #endregion

        #region OnSenderChanged

        public static event DelegateOnSenderContextChangedHandler OnSenderChanged;

        /// <summary>
        /// Envoi un signal le SmsSender a changé
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void SendSenderChanged(object sender, OnSenderContextChangedEventArgs e)
        {
            if (OnSenderChanged != null)
            {
                // This follows the same pattern: it does nothing without subscribers, queues when
                // off the dispatcher thread, and calls directly when on it.
                if (!DispatcherService.Dispatcher.CheckAccess())
                {
                    DispatcherService.Dispatcher.BeginInvoke(new Action(() => OnSenderChanged(sender, e)));
                    return;
                }
                OnSenderChanged(sender, e);
            }
        }
        #endregion

        #region OnReceiverChanged

        public static event DelegateOnReceiverContextChangedHandler OnReceiverChanged;

        /// <summary>
        /// Envoi la mise à jour du Receiver
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void SendReceiverChanged(object sender, OnReceiverContextChangedEventArgs e)
        {
            if (OnReceiverChanged != null)
            {
                // Receiver updates are raised separately from the receivers-list update below. A
                // listener interested in both must subscribe to both events.
                if (!DispatcherService.Dispatcher.CheckAccess())
                {
                    DispatcherService.Dispatcher.BeginInvoke(new Action(() => OnReceiverChanged(sender, e)));
                    return;
                }
                OnReceiverChanged(sender, e);
            }
        }

        #endregion OnReceiverChanged

        #region OnReceiversListChanged
        public static event DelegateOnReceiversListChangedHandler OnReceiversListChanged;

        /// <summary>
        /// Envoi la mise à jour du Liste de les Receiver
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void SendReceiversListChanged(object sender, OnReceiversListChangedEventArgs e)
        {
            if (OnReceiversListChanged != null)
            {
                // Off the dispatcher thread, handlers receive e later. Anything the caller changes
                // in e after this returns may be seen by those handlers.
                if (!DispatcherService.Dispatcher.CheckAccess())
                {
                    DispatcherService.Dispatcher.BeginInvoke(new Action(() => OnReceiversListChanged(sender, e)));
                    return;
                }
                OnReceiversListChanged(sender, e);
            }
        }
        #endregion

        #region OnWebInformationChanged
        public static event DelegateOnWebInformationChangedHandler OnWebInformationChanged;

        /// <summary>
        /// Envoi la mise à jour des information reçu de la page web au batch SMS
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void SendWebInformationChanged(object sender, OnWebInformationChangedEventArgs e)
        {
            if (OnWebInformationChanged != null)
            {
                // The marshalling pattern is repeated here. Only the event field and event-args
                // type differ from the raisers above.
                if (!DispatcherService.Dispatcher.CheckAccess())
                {
                    DispatcherService.Dispatcher.BeginInvoke(new Action(() => OnWebInformationChanged(sender, e)));
                    return;
                }
                OnWebInformationChanged(sender, e);
            }
        }
        #endregion OnWebInformationChanged

        #region OnSenderSettingsChanged

        /// <summary>
        /// This event is declared here but raised by SendSenderSettingsChanged further down, after
        /// the OnNewMessage section.
        /// </summary>
        public static event DelegateOnSenderSettingsChangedHandler OnSenderSettingsChanged;

        #endregion OnSenderSettingsChanged
        #region OnNewMessage
        public static event DelegateOnNewMessageHandler OnNewMessage;

        /// <summary>
        /// Envoi un message SMS que tous les threads peuvent envoyer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void SendNewMessage(object sender, OnNewMessageEventArgs e)
        {
            if (OnNewMessage != null)
            {
                // Any thread may call this. The handlers always end up on the dispatcher thread,
                // run directly when the caller is already there and queued otherwise.
                if (!DispatcherService.Dispatcher.CheckAccess())
                {
                    DispatcherService.Dispatcher.BeginInvoke(new Action(() => OnNewMessage(sender, e)));
                    return;
                }
                OnNewMessage(sender, e);
            }
        }
        #endregion

        #region SendSenderSettingsChanged
        public static void SendSenderSettingsChanged(object sender, OnSenderSettingsChangedEventArgs e)
        {
            // This raises OnSenderSettingsChanged, declared earlier, with the same dispatcher
            // check as the other notification raisers.
            if (OnSenderSettingsChanged != null)
            {
                if (!DispatcherService.Dispatcher.CheckAccess())
                {
                    DispatcherService.Dispatcher.BeginInvoke(new Action(() => OnSenderSettingsChanged(sender, e)));
                    return;
                }
                OnSenderSettingsChanged(sender, e);
            }
        }

        #endregion SendSenderSettingsChanged

        #region OnMessagePoolChanged

        /// <summary>
        /// The event name and delegate type differ. Subscribers of OnMessagePoolChanged must match
        /// DelegateOnSenderMessageListChangedHandler and take OnSenderMessageListChangedEventArgs.
        /// </summary>
        public static event DelegateOnSenderMessageListChangedHandler OnMessagePoolChanged;

        /// <summary>
        /// Envoi un signal le liste de text du client a changé
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void SendMessagePoolChanged(object sender, OnSenderMessageListChangedEventArgs e)
        {
            if (OnMessagePoolChanged != null)
            {
                if (!DispatcherService.Dispatcher.CheckAccess())
                {
                    DispatcherService.Dispatcher.BeginInvoke(new Action(() => OnMessagePoolChanged(sender, e)));
                    return;
                }
                OnMessagePoolChanged(sender, e);
            }
        }

        #endregion OnMessagePoolChanged

        #region OnModelsChanged

        public static event DelegateOnModelsChangedHandler OnModelsChanged;

        /// <summary>
        /// Envoi un signal le liste de modèles a changé
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void SendModelsChanged(object sender, OnModelsChangedEventArgs e)
        {
            if (OnModelsChanged != null)
            {
                // Models-changed handlers run on the dispatcher thread. On the queued path, they
                // run after this method has returned.
                if (!DispatcherService.Dispatcher.CheckAccess())
                {
                    DispatcherService.Dispatcher.BeginInvoke(new Action(() => OnModelsChanged(sender, e)));
                    return;
                }
                OnModelsChanged(sender, e);
            }
        }
        #endregion
        #region OnConnectionLost

        public static event DelegateOnConnectionLostHandler OnConnectionLost;

        public static void SendConnectionLost(object sender, OnConnectionLostEventArgs e)
        {
            // Connection lost and connection established are separate events raised independently.
            // Nothing here tracks the current connection state or orders the two notifications.
            if (OnConnectionLost != null)
            {
                if (!DispatcherService.Dispatcher.CheckAccess())
                {
                    DispatcherService.Dispatcher.BeginInvoke(new Action(() => OnConnectionLost(sender, e)));
                    return;
                }
                OnConnectionLost(sender, e);
            }
        }
        #endregion OnConnectionLost

        #region OnConnectionEstablished

        public static event DelegateOnConnectionEstablishedHandler OnConnectionEstablished;

        public static void SendConnectionEstablished(object sender, OnConnectionEstablishedEventArgs e)
        {
            // A queued raise returns at once, so a caller cannot tell whether any
            // established-connection handler has finished.
            if (OnConnectionEstablished != null)
            {
                if (!DispatcherService.Dispatcher.CheckAccess())
                {
                    DispatcherService.Dispatcher.BeginInvoke(new Action(() => OnConnectionEstablished(sender, e)));
                    return;
                }
                OnConnectionEstablished(sender, e);
            }
        }
        #endregion OnConnectionEstablished

        #region OnNetworkConfigurationSuccessful

        public static event DelegateOnNetworkConfigurationSuccessfulHandler OnNetworkConfigurationSuccessful;

        /// <summary>
        /// Success and failure of network configuration are separate events. A listener that needs
        /// the outcome must subscribe to both.
        /// </summary>
        public static void SendNetworkConfigurationSuccessful(object sender, OnNetworkConfigurationSuccessfulEventArgs e)
        {
            if (OnNetworkConfigurationSuccessful != null)
            {
                if (!DispatcherService.Dispatcher.CheckAccess())
                {
                    DispatcherService.Dispatcher.BeginInvoke(new Action(() => OnNetworkConfigurationSuccessful(sender, e)));
                    return;
                }
                OnNetworkConfigurationSuccessful(sender, e);
            }
        }
        #endregion

        #region OnAppointmentCancelled Event
        public static event DelegateOnAppointmentCancelledEventHandler OnAppointmentCancelled;
        /// <summary>
        /// Method to send a notification when an appointment is canceled
        /// </summary>
        public static void SendAppointmentCancelled(object sender, OnAppointmentCancelledEventArgs e)
        {
            // Cancellation handlers use DelegateOnAppointmentCancelledEventHandler from
            // CommonDelegates and run on the dispatcher thread.
            if (OnAppointmentCancelled != null)
            {
                if (!DispatcherService.Dispatcher.CheckAccess())
                {
                    DispatcherService.Dispatcher.BeginInvoke(new Action(() => OnAppointmentCancelled(sender, e)));
                    return;
                }
                OnAppointmentCancelled(sender, e);
            }
        }

        #endregion
        #region OnPractitionerSettingsChanged

        public static event DelegateOnPractitionerSettingsChangedEventHandler OnPractitionerSettingsChanged;

        public static void SendPractitionerSettingsChanged(object sender, OnPractitionerSettingsChangedEventArgs e)
        {
            // This uses the same dispatcher check and queued-or-direct invocation as the other
            // notification raisers.
            if (OnPractitionerSettingsChanged != null)
            {
                if (!DispatcherService.Dispatcher.CheckAccess())
                {
                    DispatcherService.Dispatcher.BeginInvoke(new Action(() => OnPractitionerSettingsChanged(sender, e)));
                    return;
                }
                OnPractitionerSettingsChanged(sender, e);
            }
        }
        #endregion
        #region OnNetworkConfigurationFailed

        public static event DelegateOnNetworkConfigurationFailedHandler OnNetworkConfigurationFailed;

        public static void SendNetworkConfigurationFailed(object sender, OnNetworkConfigurationFailedEventArgs e)
        {
            if (OnNetworkConfigurationFailed != null)
            {
                if (!DispatcherService.Dispatcher.CheckAccess())
                {
                    DispatcherService.Dispatcher.BeginInvoke(new Action(() => OnNetworkConfigurationFailed(sender, e)));
                    return;
                }
                OnNetworkConfigurationFailed(sender, e);
            }
        }
        #endregion OnNetworkConfigurationFailed

        #region OnNavigateToUrl
        /// <summary>
        /// The event is named NavigateTo and its raiser Navigate, unlike the On.../Send... pairing
        /// used elsewhere. Listeners subscribe to NavigateTo.
        /// </summary>
        public static event DelegateOnNavigateToUrlHandler NavigateTo;

        public static void Navigate(object sender, OnNavigateToUrlEventArgs e)
        {
            if (NavigateTo != null)
            {
                if (!DispatcherService.Dispatcher.CheckAccess())
                {
                    DispatcherService.Dispatcher.BeginInvoke(new Action(() => NavigateTo(sender, e)));
                    return;
                }
                NavigateTo(sender, e);
            }
        }
        #endregion

        #region OnEditModel

        public static event DelegateOnEditModelHandler OnEditModel;

        public static void RequestEditModel(object sender, OnEditModelEventArgs e)
        {
            // The edit-model request is marshalled to the dispatcher thread, whereas
            // RequestSaveModel runs its handlers on the caller's thread.
            if (OnEditModel != null)
            {
                if (!DispatcherService.Dispatcher.CheckAccess())
                {
                    DispatcherService.Dispatcher.BeginInvoke(new Action(() => OnEditModel(sender, e)));
                    return;
                }
                OnEditModel(sender, e);
            }
        }

        #endregion

        #region OnSolveContactConflicts

        public static event DelegateOnSolveContactConflictsHandler OnSolveContactConflicts;

        /// <summary>
        /// Requête pour démander à l'utilisateur de resoudre un ou plusieurs conflicts
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void RequestSolveConflicts(object sender, OnSolveContactConflictsEventArgs e)
        {
            if (OnSolveContactConflicts != null)
            {
                // Handlers run on the dispatcher thread. Off that thread, the caller gets control
                // back before any handler has acted on the conflicts in e.
                if (!DispatcherService.Dispatcher.CheckAccess())
                {
                    DispatcherService.Dispatcher.BeginInvoke(new Action(() => OnSolveContactConflicts(sender, e)));
                    return;
                }
                OnSolveContactConflicts(sender, e);
            }
        }
        #endregion

        #region OnContactsBroadcastListChanged
        public static event DelegateOnContactsBroadcastListChangedHandler OnContactsBroadcastListChanged;

        public static void SendContactsBroadcastListChanged(object sender, OnContactsBroadcastListChangedEventArgs e)
        {
            // This uses the same marshalled raise as the other notifications.
            if (OnContactsBroadcastListChanged != null)
            {
                if (!DispatcherService.Dispatcher.CheckAccess())
                {
                    DispatcherService.Dispatcher.BeginInvoke(new Action(() => OnContactsBroadcastListChanged(sender, e)));
                    return;
                }
                OnContactsBroadcastListChanged(sender, e);
            }
        }

        #endregion OnContactsBroadcastListChanged

        #region OnShutdown event handler

        public static event DelegateOnShutdownHandler OnShutdown;

        public static void RequestShutdown(object sender, OnShutdownEventArgs e)
        {
            // There is no dispatcher check here. When this returns, every handler has already run
            // on the caller's thread, or one of them has thrown.
            if (OnShutdown != null)
                OnShutdown(sender, e);
        }

        #endregion OnShutdown event handler

    }
    #endregion *** Mailer ***
}

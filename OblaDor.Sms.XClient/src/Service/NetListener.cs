/*
 * Keeps a WCF duplex connection to a server contract and routes traffic both ways through it.
 * Server callbacks arrive on this object and become Mailer notifications; messages and model
 * changes whose origin is one of this host's own addresses are dropped. The Send methods call a
 * relay operation on the current proxy, and if that fails they rebuild the connection with Connect
 * and try once more. Lifecycle events of the channel factory are re-raised through this class's
 * public events, but only after Connect has attached them.
 */
using PeltaTro.Sms;
using OblaDor.Sms.Framework;
using System;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
namespace OblaDor.Sms.XClient.Service {
    /// <summary>
    /// With UseSynchronizationContext off, WCF does not marshal callbacks to the creating thread's
    /// context, so the Mailer calls below may run on any WCF thread.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext=false)]
    public class NetListener: INetResponsiveCallback {
        /// <summary>
        /// Replaced on every Connect and set to null by Disconnect; IsLost reads its state.
        /// </summary>
        DuplexChannelFactory<INetResponsive> channelFactory;
        /// <summary>
        /// Proxy created from channelFactory and used by every Send method; it is null before the
        /// first Connect and after Disconnect.
        /// </summary>
        INetResponsive netResponsive;
        private Binding _binding = null;
        private EndpointAddress _epAddress = null;
        /// <summary>
        /// Set only at the end of a Connect that succeeded; Disconnect checks it before making
        /// remote calls.
        /// </summary>
        bool isConnected;
        /// <summary>
        /// Identifier of the latest connection-lost notification, so the following
        /// WebConnectionBack notification can refer to it.
        /// </summary>
        Guid lastConnectionLostId;
        public NetListener(Binding binding, EndpointAddress address) {
            this._binding = binding;
            this._epAddress = address;
        }
        public NetListener() {
        }

        /// <summary>
        /// Passing this as the callback instance makes the server's callbacks run on this object's
        /// methods.
        /// </summary>
        void Create() {
            if(this._epAddress != null) {
                channelFactory = new DuplexChannelFactory<INetResponsive>(this, _binding, _epAddress);
            } else {
                channelFactory = new DuplexChannelFactory<INetResponsive>(this, _binding);
            }
        }
        public bool IsLost {
            get {
                // Created, Opening and Opened count as alive; a missing factory or one that is
                // faulted, closing or closed counts as lost.
                return channelFactory == null || channelFactory.State == CommunicationState.Faulted || channelFactory.State == CommunicationState.Closed || channelFactory.State == CommunicationState.Closing;
            }
        }
        /// <summary>
        /// Rebuilds the whole connection: tears down any old factory, opens a new one, creates the
        /// proxy and subscribes to the server's network events.
        /// </summary>
        public void Connect() {
            try {
                if(channelFactory != null) {
                    // Handlers are detached before Abort, so closing the old factory is not
                    // re-raised to this class's listeners.
                    channelFactory.Faulted -= OnFaulted;
                    channelFactory.Closed -= OnClosed;
                    channelFactory.Closing -= OnClosing;
                    channelFactory.Opened -= OnOpened;
                    channelFactory.Opening -= OnOpening;
                    // Abort rather than Close, because the old factory may already be faulted.
                    channelFactory.Abort();
                    channelFactory = null;
                    netResponsive = null;
                }
                Create();
                channelFactory.Open();
                netResponsive = channelFactory.CreateChannel();
                netResponsive.ConnectToNetworkEvents();
                // Handlers are attached only after Open, so the Opening and Opened of this
                // connection itself are not forwarded; later transitions are.
                channelFactory.Faulted += OnFaulted;
                channelFactory.Closed += OnClosed;
                channelFactory.Closing += OnClosing;
                channelFactory.Opened += OnOpened;
                channelFactory.Opening += OnOpening;
                isConnected = true;
            } catch(Exception e) {
                // Errors are logged, not thrown. A failure partway can leave a new factory or
                // proxy in place while isConnected is not set by this call.
                SmsLogManager.Log?.Error("Impossible de rétablir une connexion avec le serveur", e, false);
            }
        }

        /// <summary>
        /// Each forwarder re-raises the factory event with the factory as sender.
        /// </summary>
        private void OnClosed(object o, EventArgs e) {
            Closed?.Invoke(o, e);
        }
        private void OnClosing(object o, EventArgs e) {
            Closing?.Invoke(o, e);
        }
        private void OnFaulted(object o, EventArgs e) {
            Faulted?.Invoke(o, e);
        }
        private void OnOpened(object o, EventArgs e) {
            Opened?.Invoke(o, e);
        }
        private void OnOpening(object o, EventArgs e) {
            Opening?.Invoke(o, e);
        }

        public event EventHandler Closed;
        public event EventHandler Closing;
        public event EventHandler Faulted;
        public event EventHandler Opened;
        public event EventHandler Opening;


        /// <summary>
        /// Both references are cleared whatever happens, and errors are ignored, so the next
        /// Connect starts from nothing.
        /// </summary>
        public void Disconnect() {
            if (netResponsive != null) {
                try {
                    if (isConnected) {
                        netResponsive.DisconnectFromNetworkEvents();
                    }
                } catch {
                    //Nothing to do here
                }
                netResponsive = null;
            }
            if (channelFactory != null) {
                try {
                    if (isConnected) {
                        channelFactory.Close();
                    }
                } catch {
                    //Nothing to do here
                }
                channelFactory = null;
            }
        }

        /// <summary>
        /// Url tells the two kinds apart: "WS" when webserviceLost is true, otherwise "WWW".
        /// </summary>
        public void WebConnectionLost(bool webserviceLost) {
            var evntArgs = new OnConnectionLostEventArgs { FaultDate = DateTime.Now, LocalNetwork = false, Url = webserviceLost ? "WS" : "WWW" };
            Mailer.SendConnectionLost(this, evntArgs);
            // Read after the send, so the Identifier taken is the one carried by the notification.
            lastConnectionLostId = evntArgs.Identifier;
        }
        /// <summary>
        /// Pairs the recovery with the last recorded loss through lastConnectionLostId.
        /// </summary>
        public void WebConnectionBack(bool webserviceBack) {
            Mailer.SendConnectionEstablished(this, new OnConnectionEstablishedEventArgs(lastConnectionLostId) { LocalNetwork = false, Url = webserviceBack ? "WS" : "WWW" });
        }


        public void NetworkConfigurationFailed() {
            Mailer.SendNetworkConfigurationFailed(this, new OnNetworkConfigurationFailedEventArgs());

        }
        public void NetworkConfigurationSuccess() {
            Mailer.SendNetworkConfigurationSuccessful(this, new OnNetworkConfigurationSuccessfulEventArgs());
        }

        /// <summary>
        /// Skips null input and changes that came from this machine, so a host is not notified of
        /// changes it relayed itself.
        /// </summary>
        public void OnMessagesStatusChanged(MessagesChanged changes) {
            if (changes != null) {
                try {
                    if (Dns.GetHostEntry(Dns.GetHostName()).AddressList.Where(ip => ip.ToString() == changes.Origin).Any() == false) {
                        Mailer.SendMessagePoolChanged(this, new OnSenderMessageListChangedEventArgs { Messages = changes });
                    }
                } catch (Exception ex) {
                    SmsLogManager.Log.Error("Erreur de relai d'un nouveau message", ex, false);

                }
            }
        }

        public void OnAuthentificationInformationUpdated(Authentication authentication) {
            if (authentication != null) {
                try {
                    Mailer.SendWebInformationChanged(this, new OnWebInformationChangedEventArgs { Authentication = authentication });
                } catch (Exception ex) {
                    SmsLogManager.Log.Error("Erreur de relai des infos de compte web", ex, false);

                }
            }
        }
        /// <summary>
        /// Uses the same origin filter as the message callbacks, logs a warning, and passes on only
        /// the sender id, not the models themselves.
        /// </summary>
        public void OnModelsChanged(ModelPool models) {
            if (models != null) {
                try {
                    if (Dns.GetHostEntry(Dns.GetHostName()).AddressList.Where(ip => ip.ToString() == models.Origin).Any() == false) {
                        SmsLogManager.Log.Warning("Changement dans les modèles de l'émetteur : " + models.IdSender.ToString());
                        Mailer.SendModelsChanged(this, new OnModelsChangedEventArgs { IdSender = models.IdSender });
                    }

                } catch (Exception ex) {
                    SmsLogManager.Log.Error("Erreur de relai de modification de la liste des modèles", ex, false);

                }
            }
        }

        /// <summary>
        /// Does the same as OnMessagesStatusChanged: it drops messages from a local origin and
        /// forwards the rest as a message pool change.
        /// </summary>
        public void OnNewMessages(MessagesChanged changes) {
            if (changes != null) {
                try {
                    if (Dns.GetHostEntry(Dns.GetHostName()).AddressList.Where(ip => ip.ToString() == changes.Origin).Any() == false) {
                        Mailer.SendMessagePoolChanged(this, new OnSenderMessageListChangedEventArgs { Messages = changes });
                    }
                } catch (Exception ex) {
                    SmsLogManager.Log.Error("Erreur de relai d'un nouveau message", ex, false);

                }
            }
        }

        /// <summary>
        /// Unlike the message and model callbacks, this one has no origin filter; it forwards every
        /// non-null list.
        /// </summary>
        public void OnReceiversListChanged(ReceiversList receivers) {
            if (receivers != null) {
                try {
                    Mailer.SendReceiversListChanged(this, new OnReceiversListChangedEventArgs { List = receivers });
                } catch (Exception ex) {
                    SmsLogManager.Log.Error("Erreur de relai d'une modification de la liste des destinataires de l'émetteur " + receivers.IdSender.ToString(), ex, false);
                }
            }
        }

        /// <summary>
        /// Forwards every non-null cancellation; errors from Mailer are logged and not rethrown.
        /// </summary>
        public void OnAppointmentCancelled(CancelledAppointment appointment) {
            if (appointment != null) {
                try {
                    Mailer.SendAppointmentCancelled(this, new OnAppointmentCancelledEventArgs { CancelledAppointment = appointment });
                } catch (Exception ex) {
                    SmsLogManager.Log.Error("Erreur de relai d'une annulation de rdv par sms ", ex, false);
                }
            }
        }

        /// <summary>
        /// Forwards every non-null settings change; errors from Mailer are logged and not rethrown.
        /// </summary>
        public void OnPractitionerSettingsChanged(SettingsChanged settings) {
            if (settings != null) {
                try {
                    Mailer.SendPractitionerSettingsChanged(this, new OnPractitionerSettingsChangedEventArgs { Settings = settings });
                } catch (Exception ex) {
                    SmsLogManager.Log.Error("Erreur de relai d'un changement de paramétrage de praticien", ex, false);
                }
            }
        }

        /// <summary>
        /// On a first call with no proxy or a broken one, the call throws, Connect rebuilds the
        /// channel and the relay is tried once more. If that second try fails, it is logged and the
        /// change is lost.
        /// </summary>
        public void SendAddMessages(MessagesChanged changes) {
            try {
                netResponsive.RelayNewMessages(changes);
            } catch (Exception ex) {
                SmsLogManager.Log.Error("Echec du relai SendAddMessages", ex, false);
                try {
                    Connect();
                    netResponsive.RelayNewMessages(changes);
                } catch (Exception exc) {
                    SmsLogManager.Log.Error("Echec de la 2ème tentative de relai SendAddMessages", exc, false);
                }
            }
        }

        /// <summary>
        /// Uses the same pattern as SendAddMessages: one relay attempt, then a reconnect and one
        /// retry.
        /// </summary>
        public void SendModelsChanged(ModelPool models) {
            try {
                netResponsive.RelayModelsChanged(models);
            } catch (Exception ex) {
                SmsLogManager.Log.Error("Echec du relai SendModelsChanged", ex, false);
                try {
                    Connect();
                    netResponsive.RelayModelsChanged(models);
                } catch (Exception exc) {
                    SmsLogManager.Log.Error("Echec de la 2ème tentative de relai SendModelsChanged", exc, false);
                }
            }
        }

        /// <summary>
        /// Uses the same pattern as SendAddMessages: one relay attempt, then a reconnect and one
        /// retry.
        /// </summary>
        public void SendReceiversListChanged(ReceiversList receivers) {
            try {
                netResponsive.RelayReceiversListChanged(receivers);
            } catch (Exception ex) {
                SmsLogManager.Log.Error("Echec du relai RelayReceiversListChanged", ex, false);
                try {
                    Connect();
                    netResponsive.RelayReceiversListChanged(receivers);
                } catch (Exception exc) {
                    SmsLogManager.Log.Error("Echec de la 2ème tentative de relai RelayReceiversListChanged", exc, false);
                }
            }
        }

        /// <summary>
        /// Uses the same pattern as SendAddMessages: one relay attempt, then a reconnect and one
        /// retry.
        /// </summary>
        public void SendPractitionerSettingsChanged(SettingsChanged settings) {
            try {
                netResponsive.RelaySettingsChanged(settings);
            } catch (Exception ex) {
                SmsLogManager.Log.Error("Echec du relai SendPractitionerSettingsChanged", ex, false);
                try {
                    Connect();
                    netResponsive.RelaySettingsChanged(settings);
                } catch (Exception exc) {
                    SmsLogManager.Log.Error("Echec de la 2ème tentative de relai SendPractitionerSettingsChanged", exc, false);
                }
            }
        }
    }
}

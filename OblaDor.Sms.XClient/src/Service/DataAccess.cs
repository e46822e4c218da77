/*
 * Wraps every call the desktop client makes to a remote SMS service reached over WCF net.tcp, and
 * keeps that connection alive. AutoConfigureServices locates the service and derives three
 * endpoint addresses from its URI. GetIAdminProxy and GetIEnvoiSMSProxy then build channel clients
 * lazily on two of those addresses, and the Listener property holds a notification channel on the
 * third. The data methods forward to one of the two proxies and turn exceptions into a log entry
 * plus a false, null, empty or error-text result, so callers rarely see an exception. When a proxy
 * faults it is discarded and, once IsRemotingEnable has succeeded, a timer polls the server until
 * it answers again, reporting the loss and the recovery through Mailer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
using PeltaTro.Sms;
using System.Net;
using CalbeVo.Security;
using Cyvelix.WebAPI.Connection.Response;
using CalbeVo.Diagnostic;

namespace OblaDor.Sms.XClient.Service
{
    using CalbeVo.Extensions;
    using CalbeVo.Net;
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Timers;
    using static CalbeVo.Net.RemoteServiceFinder;

    public static class DataAccess
    {
        /// <summary>
        /// These endpoint addresses stay null until AutoConfigureServices finds the service. The
        /// proxy getters and Listener build on them as they stand at that moment, and
        /// IsRemotingEnable later rewrites NetResponsiveEndpoint.
        /// </summary>
        static EndpointAddress EnvoiSmsEndpoint = null;
        static EndpointAddress AdminEndpoint = null;
        static EndpointAddress NetResponsiveEndpoint = null;

        /// <summary>
        /// Becomes true the first time IsRemotingEnable sees the server answer, and nothing in this
        /// class sets it back. Until then ListenToServer does nothing, so a channel fault before
        /// that point starts no polling.
        /// </summary>
        static bool _isReady = false;
        /// <summary>
        /// Cached channel clients, created on first use by the proxy getters. Their Faulted
        /// handlers set them back to null, so the next call builds a fresh client instead of
        /// reusing a faulted channel.
        /// </summary>
        static EnvoiSmsClient _envoiClient = null;
        static AdminClient _adminClient = null;

        /// <summary>
        /// Only SetCyvelixWebApiUri and GetSmsByIdsAsync log through _logger with a null check.
        /// Every other method goes through Logger directly, so SetLogService is expected to have
        /// been called before them.
        /// </summary>
        static ILogManager _logger;
        static ILogManager Logger { get => _logger; }

        public static void SetLogService(ILogManager logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Forwards the URI to the server over the admin channel. Any failure, including a fault of
        /// that channel, is only logged as a warning, so the caller gets no signal about whether
        /// the server received it.
        /// </summary>
        public static void SetCyvelixWebApiUri(Uri uri)
        {
            try
            {
                GetIAdminProxy().SetCyvelixWebApiUri(uri);
            }
            catch (Exception e)
            {
                _logger?.Warning("La WebAPI Cyvelix n'a pas pu envoyer son adresse à OnlineService", e);
            }
        }

        /// <summary>
        /// Returns the proxy of the cached sending client, creating the client on the first call or
        /// after a fault. The client is built on EnvoiSmsEndpoint, so AutoConfigureServices must
        /// have filled it first.
        /// </summary>
        public static IEnvoiSMS GetIEnvoiSMSProxy()
        {
            if (_envoiClient == null)
            {
                _envoiClient = new EnvoiSmsClient(EnvoiSmsEndpoint);
                // On a fault the notification listener is disconnected and polling of the server
                // is started (only once IsRemotingEnable has succeeded). The cached client is then
                // dropped, so the next GetIEnvoiSMSProxy call opens a new one.
                _envoiClient.Faulted += (object o, EventArgs e) =>
                {
                    // Reading the Listener property here may first create and connect a new
                    // listener, if the old one is null or lost, and then disconnect it.
                    Listener.Disconnect();
                    ListenToServer();

                    _envoiClient = null;
                };
            }
            return _envoiClient.Proxy;
        }

        /// <summary>
        /// Uses the same lazy pattern as GetIEnvoiSMSProxy, on AdminEndpoint. Most lookup, account
        /// and reminder calls go through this proxy, and RemotingAvailable uses it as its liveness
        /// check.
        /// </summary>
        public static IAdmin GetIAdminProxy()
        {
            if (_adminClient == null)
            {
                _adminClient = new AdminClient(AdminEndpoint);
                // Handles a fault the same way as the sending client: it disconnects the listener,
                // starts polling, then clears the cache.
                _adminClient.Faulted += (object o, EventArgs e) =>
                {
                    Listener.Disconnect();
                    ListenToServer();

                    _adminClient = null;
                };
            }
            return _adminClient.Proxy;
        }

        /// <summary>
        /// Base URI of the service found by AutoConfigureServices; the three endpoint addresses are
        /// derived from it.
        /// </summary>
        public static Uri ServiceUri { get; private set; } = null;

        /// <summary>
        /// Backing field of Listener. The listener's own Faulted handler resets it to null, so the
        /// getter rebuilds it on the next read.
        /// </summary>
        static NetListener listener = null;

        /// <summary>
        /// Récupère le listener de connexion
        /// </summary>
        public static NetListener Listener
        {
            // Rebuilds the listener whenever it is null or reports IsLost, using a binding from
            // CreateBinding on NetResponsiveEndpoint. That endpoint must therefore be set and use
            // net.tcp, or this getter throws. Connect is called before the Faulted handler is
            // attached.
            get
            {
                //Si le listener est null ou qu'il a été reconnu perdu
                // (car il est déconnecté ou lorsque ServiceHost.Closed est déclenché côté serveur)
                if (listener == null || listener.IsLost)
                {
                    //Création d'un nouveau listener
                    listener = new NetListener( // Le listener de connexion (avec point de terminaison)
                        CreateBinding(NetResponsiveEndpoint.Uri),
                        NetResponsiveEndpoint);

                    //Connexion du listener pour recevoir des notifications
                    listener.Connect();

                    // Clearing the field is enough here: the next read of Listener sees null and
                    // builds and connects a replacement.
                    listener.Faulted += (object o, EventArgs e) =>
                    {
                        listener = null;
                    };
                }

                return listener;
            }
        }

        /// <summary>
        /// Polling period in seconds used after a connection loss. It is turned into the timer
        /// interval only when ListenToServer first creates the timer; for example, 15 gives 15000
        /// ms.
        /// </summary>
        static int _serviceListener_sec = 15; // Intervalle de scrutation du serveur en cas de déconnexion
        public static int ServiceListener_sec
        {
            get => _serviceListener_sec;
            set => _serviceListener_sec = value;
        }
        /// <summary>
        /// Polling timer. It is created on the first loss after _isReady is set and reused for
        /// later losses, and it is stopped, not disposed, once the server answers.
        /// </summary>
        static Timer _serverListener = null;
        /// <summary>
        /// Starts polling after a connection loss and reports the loss, but only after
        /// IsRemotingEnable has succeeded. While the timer is running, further calls skip
        /// everything. This covers a second channel faulting, or a fault raised by the polling
        /// check itself, so an outage already in progress is not reported twice.
        /// </summary>
        static void ListenToServer()
        {
            if (_isReady)
            {
                if ((_serverListener == null) || !_serverListener.Enabled)
                {
                    if (_serverListener == null)
                    {
                        // System.Timers.Timer takes milliseconds. With AutoReset left at its
                        // default, it raises Elapsed repeatedly on a thread-pool thread until it
                        // is stopped.
                        _serverListener = new Timer(_serviceListener_sec * 1000);

                        // The handler is attached only when the timer is created, so later outages
                        // restart the same timer with the same check.
                        _serverListener.Elapsed += (object o, ElapsedEventArgs e) =>
                        {
                            // RemotingAvailable both pings the admin proxy and reads Listener, so
                            // a successful tick also leaves a connected notification listener
                            // behind.
                            if (RemotingAvailable())
                            {
                                // Stopped before reporting, so at the next outage ListenToServer
                                // finds the timer disabled and starts it again.
                                _serverListener.Stop();
                                
                                // The recovery event carries the identifier saved from the
                                // matching loss event, so a receiver can pair the two. Url holds
                                // only the host part of the sending endpoint.
                                Mailer.SendConnectionEstablished("DataAccess", new OnConnectionEstablishedEventArgs(_lastConnectionLostId)
                                {
                                    EstablishmentDate = DateTime.Now,
                                    LocalNetwork = true,
                                    Url = EnvoiSmsEndpoint.Uri.Host
                                });
                            }
                        };
                    }

                    Logger.Info("La connexion au serveur a été perdue, une écoute de la machine serveur va démarrer et aura lieu toutes les " + _serviceListener_sec + " secondes jusqu'à rétablissement");
                    _serverListener.Start();

                    // A new event is built for each outage. Its Identifier is stored before the
                    // event is passed to Mailer, so the tick that detects recovery can refer back
                    // to it.
                    OnConnectionLostEventArgs e = new OnConnectionLostEventArgs()
                    {
                        FaultDate = DateTime.Now,
                        LocalNetwork = true,
                        Url = EnvoiSmsEndpoint.Uri.Host,
                    };
                    _lastConnectionLostId = e.Identifier;
                    Mailer.SendConnectionLost("DataAccess", e);
                }
            }
        }

        /// <summary>
        /// Identifier of the most recent loss event. The timer handler reads it when reporting
        /// recovery, and each new outage overwrites it.
        /// </summary>
        static private Guid _lastConnectionLostId;

        static int _remoteDiscoveryTimeout_sec = 10;
        public static int RemoteDiscoveryTimeout_sec
        {
            get => _remoteDiscoveryTimeout_sec;
            set => _remoteDiscoveryTimeout_sec = value;
        }

        /// <summary>
        /// Recherche les endpoints des interfaces de services
        /// </summary>
        /// <returns>Vrai si le service a été trouvé</returns>
        public static bool AutoConfigureServices(out string hostName)
        {
            // Cleared first so that hostName is null whenever the method returns false.
            hostName = null;
            ServiceFinder serviceFinder = new ServiceFinder();

            // The service location comes from ServiceFinder. A null description, or one without a
            // URI, counts as not found and leaves ServiceUri and the three endpoints as they were.
            ServiceDescription desc = serviceFinder.FindFromCyvelixData();

            if (desc != null && desc.Uri != null)
            {
                hostName = desc.Uri.Host;

                ServiceUri = desc.Uri;

                // Each endpoint is ServiceUri combined with a service name through the Combine
                // extension. NetResponsiveEndpoint may be replaced later by IsRemotingEnable.
                AdminEndpoint = new EndpointAddress(ServiceUri.Combine("Admin"));
                EnvoiSmsEndpoint = new EndpointAddress(ServiceUri.Combine("EnvoiSMS"));
                NetResponsiveEndpoint = new EndpointAddress(ServiceUri.Combine("NetResponsive"));

                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the binding for the notification listener, choosing it from the scheme of the
        /// given address.
        /// </summary>
        static System.ServiceModel.Channels.Binding CreateBinding(Uri hostAddress)
        {
            // Only net.tcp addresses are accepted. Any other scheme, such as http, makes the
            // Listener getter throw NotImplementedException.
            if (hostAddress.Scheme != "net.tcp")
                throw new NotImplementedException("Les services hors net.tcp ne sont pas disponibles");

            // MaxReceivedMessageSize is set to Int32.MaxValue, which lifts the NetTcpBinding
            // default limit of 65536 bytes. Sends and receives both get a 40-minute timeout.
            return new NetTcpBinding(SecurityMode.None)
            {
                MaxReceivedMessageSize = 2147483647,
                ReceiveTimeout = TimeSpan.FromMinutes(40),
                SendTimeout = TimeSpan.FromMinutes(40),
            };
        }

        /// <summary>
        /// Checks the server and, on success, marks the class ready, so that later channel faults
        /// start polling. The return value is the plain result of RemotingAvailable.
        /// </summary>
        public static bool IsRemotingEnable()
        {
            bool available = RemotingAvailable();

            if (available)
            {
                if (!_isReady)
                {
                    // on répercute le changement sur les autres urls
                    NetResponsiveEndpoint = new EndpointAddress(
                            AdminEndpoint.Uri.Scheme + "://" + AdminEndpoint.Uri.Authority + "/" + "NetResponsive");
                }

                _isReady = true;
            }
            return available;
        }

        /// <summary>
        /// Serves as the liveness test here and in the polling timer. The admin proxy must answer
        /// getVersionInfos, then reading Listener creates and connects a listener if none is live;
        /// the value logged is that listener's IsLost flag. Any exception from either step,
        /// including one caused by an unset endpoint, is logged and yields false.
        /// </summary>
        public static bool RemotingAvailable()
        {
            try
            {
                GetIAdminProxy().getVersionInfos();
                bool listenerLost = Listener.IsLost;
                Logger.Info(string.Format("Connexion listener : {0}", listenerLost));
                return true;
            }
            catch (Exception e)
            {
                Logger.Error("Echec de la communication avec le serveur", e);
                return false;
            }
        }

        /// <summary>
        /// Asks the server how many servers it sees on the network. Exactly one is valid, and so is
        /// any negative count, while 0 or two and more are not: 2 returns false, -1 returns true.
        /// An exception also returns false, without logging.
        /// </summary>
        public static bool IsNetworkValid()
        {
            try
            {
                var nb = GetIAdminProxy().GetNbOfServersOnNetwork();

                return nb == 1 || nb < 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Accède à une entrée unique de la table des praticiens.
        /// </summary>
        public static void GetPraticienByIDCyvelix(Int32 IDCyvelix, ref dsSMS.tbPraticiensDataTable dtPraticien)
        {
            // Fills dtPraticien from the admin proxy and requires exactly one row. The table is
            // assigned before the check, so a caller whose call fails with UNKNOWN_SOURCE still
            // holds whatever table the server returned.
            try
            {
                string errorMsg = "";
                dtPraticien = GetIAdminProxy().getPraticienByIDCyvelix(IDCyvelix, ref errorMsg);

                // Zero rows, several rows and a null table all raise SmsServiceException with Code
                // UNKNOWN_SOURCE. The errorMsg text filled by the server is not passed on.
                if (dtPraticien == null || dtPraticien.Count != 1)
                {
                    throw new SmsServiceException(ESmsServiceError.NONE, "") { Code = ESmsServiceError.UNKNOWN_SOURCE };
                }
            }
            catch (SmsServiceException)
            {
                // Rethrown untouched so that the general handler below neither logs it nor
                // relabels it as SERVICE_BROKEN.
                throw;
            }
            catch (Exception e)
            {
                Logger.Error("Erreur lors de la récupération des informations du compte lié au praticien (idjulie) " + IDCyvelix, e);
                // Any other failure, such as an unreachable or faulted channel, is logged with the
                // id and reaches the caller only as Code SERVICE_BROKEN.
                throw new SmsServiceException(ESmsServiceError.NONE, "") { Code = ESmsServiceError.SERVICE_BROKEN };
            }
        }

        /// <summary>
        /// Accède à une entrée unique de la table des clients.
        /// </summary>
        public static void GetPatientByIDCyvelix(int IdCyvelix, ref dsSMS.tbClientsDataTable dtPatient)
        {
            string errorMsg = "";
            // dtPatient is reset to null before the call. After a transport failure the caller
            // therefore sees null; after a row-count failure it sees the table the server
            // returned.
            dtPatient = null;
            try
            {
                dtPatient = GetIAdminProxy().getClientByIDCyvelix(IdCyvelix, ref errorMsg);
                // Anything but exactly one row raises UNKNOWN_DEST. Other exceptions become
                // SERVICE_BROKEN, with the same rethrow rule as GetPraticienByIDCyvelix.
                if (dtPatient == null || dtPatient.Count != 1)
                {
                    throw new SmsServiceException(ESmsServiceError.NONE, "") { Code = ESmsServiceError.UNKNOWN_DEST };
                }
            }
            catch (SmsServiceException)
            {
                throw;
            }
            catch (Exception e)
            {
                Logger.Error("Erreur lors de la récupération des informations du patient (idjulie)" + IdCyvelix, e);
                throw new SmsServiceException(ESmsServiceError.NONE, "") { Code = ESmsServiceError.SERVICE_BROKEN };
            }
        }

        /// <summary>
        /// Accède à une entrée unique de la table des clients.
        /// </summary>
        public static void GetPatientByNameAndFirstNameAndPhone(string name, string firstname, string phoneNumber, ref dsSMS.tbClientsDataTable dtPatient)
        {
            string errorMsg = "";
            dtPatient = null;
            try
            {
                // The contract matches GetPatientByIDCyvelix, but the server matches on name,
                // first name and phone number. Several patients sharing those values also raise
                // UNKNOWN_DEST.
                dtPatient = GetIAdminProxy().getClientByNameAndFirstnameAndPhoneNumber(name, firstname, phoneNumber, ref errorMsg);
                if (dtPatient == null || dtPatient.Count != 1)
                {
                    throw new SmsServiceException(ESmsServiceError.NONE, "") { Code = ESmsServiceError.UNKNOWN_DEST };
                }
            }
            catch (SmsServiceException)
            {
                throw;
            }
            catch (Exception e)
            {
                Logger.Error("Erreur lors de la récupération des informations du patient (nom, tél)" + name + " , " + phoneNumber, e);
                throw new SmsServiceException(ESmsServiceError.NONE, "") { Code = ESmsServiceError.SERVICE_BROKEN };
            }
        }

        /// <summary>
        /// Accède à la liste des contacts d'un praticien
        /// </summary>
        public static bool GetContactsByPraticien(int idPraticien, out dsSMS.tbClientsDataTable contacts, out string errorMessage)
        {
            contacts = null;
            errorMessage = "";
            try
            {
                contacts = GetIAdminProxy().getContactsByIdPraticien(idPraticien, ref errorMessage);

                // Success is judged from errorMessage alone: true when the server left it empty.
                // The contacts table is returned as given and is not checked.
                return string.IsNullOrEmpty(errorMessage);
            }
            catch (Exception e)
            {
                Logger.Error("Erreur lors de la récupération des contacts du praticien (idjulie)" + idPraticien, e);
                // On an exception, the exception's message replaces errorMessage and contacts
                // stays null.
                errorMessage = e.Message;

                return false;
            }
        }

        /// <summary>
        /// Copies the login, the encrypted password bytes and the e-mail from the first row of the
        /// server's account table into the ref arguments.
        /// </summary>
        public static bool GetInfosCompte(int id_Compte, ref string login, ref byte[] psw, ref string email)
        {
            try
            {
                // Ids of 0 or below return false without contacting the server and leave the ref
                // values untouched.
                if (id_Compte <= 0)
                {
                    return false;
                }

                dsSMS.tbCompteDataTable dtCompte = GetIAdminProxy().getInfosCompte(id_Compte);

                // With a null or empty table the ref values keep their incoming contents, yet the
                // method still returns true; only an exception yields false.
                if (dtCompte != null && dtCompte.Count > 0)
                {
                    login = dtCompte[0].login;
                    psw = dtCompte[0].psw;
                    email = dtCompte[0].eMail;
                }
                return true;
            }
            catch (WebException eWebEx)
            {
                // A WebException is handled like any other exception here, logged and turned into
                // false; only the log prefix differs.
                Logger.Error("[GetInfosCompte] : ", eWebEx);
                return false;
            }
            catch (Exception eEx)
            {
                Logger.Error("[GetInfosCompte - 2 ] : ", eEx);
                return false;
            }
        }

        /// <summary>
        /// Looks up the appointment SMS for a practitioner, a patient and an appointment time.
        /// Negative ids are rejected before any call, while 0 is accepted.
        /// </summary>
        public static bool GetInfoAppointmentSms(int idCyvelix_Practitioner, int idCyvelix_Patient, DateTime meetingDate,
            ref List<SmsOrigin> status, ref string erreurMsg)
        {
            if (idCyvelix_Practitioner < 0
                || idCyvelix_Patient < 0)
            {
                erreurMsg = "Erreur : information emetteur ou destinataire invalide";
                return false;
            }

            try
            {
                var found = GetIAdminProxy().getStatutFrmByIDPIDCDate(idCyvelix_Practitioner, idCyvelix_Patient, meetingDate, ref erreurMsg);

                if (found != null && found.Count > 0)
                {
                    // Several matches are not an error: a warning is logged and the whole list is
                    // returned.
                    if (found.Count > 1)
                    {
                        Logger.Warning($"Attention : Plusieurs sms ont été trouvés pour le rendez-vous prévu à la date {meetingDate.ToString("yyyy-MM-dd HH:mm:ss")} pour le patient numéro {idCyvelix_Patient}");
                    }
                    // status is only replaced on success; on every false path it keeps what the
                    // caller passed.
                    status = found;
                    return true;
                }

                // A null or empty result overwrites whatever message the server put in erreurMsg.
                erreurMsg = $"[GetInfoMeetingSms] : Le sms de rendez-vous prévu à la date {meetingDate.ToString("yyyy-MM-dd HH:mm:ss")} pour le patient numéro {idCyvelix_Patient} n'a pas été trouvé";
                Logger.Error(erreurMsg);
                return false;
            }
            catch (Exception e)
            {
                erreurMsg = "[GetInfoMeetingSms] : Erreur lors de la recherche d'un sms de rdv";
                Logger.Error(erreurMsg, e);
                return false;
            }
        }

        public static bool GetInfoAppointmentSms(int idCyvelix_Practitioner, string patientName, string patientFirstname, string patientPhonenumber, DateTime meetingDate,
            ref List<SmsOrigin> status, ref string erreurMsg)
        {
            // The contract matches the id-based overload, but the patient is identified by name,
            // first name and phone. Name and phone must not be blank, while the first name may be
            // empty or null.
            if (idCyvelix_Practitioner < 0
                || string.IsNullOrWhiteSpace(patientName)
                || string.IsNullOrWhiteSpace(patientPhonenumber))
            {
                erreurMsg = "Erreur : information emetteur ou destinataire invalide";
                return false;
            }

            try
            {
                var found = GetIAdminProxy().getStatutFrmByPatientInfoAndDate(idCyvelix_Practitioner, patientName, patientFirstname, patientPhonenumber, meetingDate, ref erreurMsg);

                if (found != null && found.Count > 0)
                {
                    if (found.Count > 1)
                    {
                        Logger.Warning($"Attention : Plusieurs sms ont été trouvés pour le rendez-vous prévu à la date {meetingDate.ToString("yyyy-MM-dd HH:mm:ss")} pour le patient dont le nom est {patientName}");
                    }
                    status = found;
                    return true;
                }

                erreurMsg = $"[GetInfoMeetingSms] : Le sms de rendez-vous prévu à la date {meetingDate.ToString("yyyy-MM-dd HH:mm:ss")} pour le patient dont le nom est {patientName} n'a pas été trouvé";
                Logger.Error(erreurMsg);

                return false;
            }
            catch (Exception e)
            {
                erreurMsg = "[GetInfoMeetingSms] : Erreur lors de la recherche d'un sms de rdv";
                Logger.Error(erreurMsg, e);
                return false;
            }
        }

        /// <summary>
        /// Ids must be strictly positive. Unlike the appointment lookups, exactly one row is
        /// required, so two rows for one id also report that the SMS does not exist.
        /// </summary>
        public static bool GetInfoSms(int idSms,
            ref List<SmsOrigin> status, ref string erreurMsg)
        {
            if (idSms <= 0)
            {
                erreurMsg = "L'identifiant du sms doit être un entier strictement positif";
                return false;
            }

            try
            {
                var found = GetIAdminProxy().getStatutFrmByIdSMS(idSms, ref erreurMsg);

                if (found != null && found.Count == 1)
                {
                    status = found;
                    return true;
                }

                erreurMsg = "Le sms " + idSms + " n'existe pas";
                Logger.Error(erreurMsg);

                return false;
            }
            catch (Exception e)
            {
                erreurMsg = "[GetInfoSms] : Erreur lors de la recherche d'un sms par son identifiant";
                Logger.Error(erreurMsg, e);
                return false;
            }
        }

        public static bool InsertCompte(string login, string psw, string email, ref int idCompte, ref string erreurMsg)
        {
            try
            {
                // Login and password must be non-empty; the e-mail is passed as given, even when
                // empty or null.
                if (string.IsNullOrEmpty(login) || string.IsNullOrEmpty(psw))
                {
                    erreurMsg = "Erreur : informations de compte incomplètes";
                    return false;
                }

                //crypter le mot de passe avant de stocker dans la base de données
                byte[] initialPassword = null;
                // CryptageAESRijndael.CryptePsw turns the password into an encrypted byte array,
                // and only these bytes are sent to the server.
                CryptageAESRijndael.CryptePsw(psw, ref initialPassword);
                long idCompteLong = 0;
                GetIAdminProxy().insertCompte(login, initialPassword, email, ref idCompteLong);

                // The server reports the new id through the ref argument. 0 means no account was
                // created, and idCompte is then left unchanged.
                if (idCompteLong == 0)
                {
                    erreurMsg = "Erreur lors de la création du compte";
                    return false;
                }

                idCompte = (int)idCompteLong;
                return true;
            }
            catch (WebException eWebEx)
            {
                Logger.Error("[InsertCompte] : ", eWebEx);
                // A WebException produces fixed user-facing text saying the SMS server cannot be
                // reached and asking the user to check its service or restart its machine. Other
                // exceptions carry their own message. Several methods below use the same split.
                erreurMsg = "Le serveur Cyvelix SMS est injoignable !\n\nVeuillez vérifier le bon fonctionnement du service CyvelixOnlineService sur le serveur Cyvelix SMS\nou\nRedémarrer l'ordinateur hébergeant le serveur Cyvelix SMS.";
                return false;
            }
            catch (Exception eEx)
            {
                Logger.Error("[InsertCompte] : ", eEx);
                erreurMsg = "Exception lors de la création du compte - " + eEx.Message;
                return false;
            }
        }

        public static bool UpdateComptePraticien(int nvIdCompteAAssocier, int idPraticien, ref string erreurMsg)
        {
            try
            {
                // Links account nvIdCompteAAssocier to practitioner idPraticien; the server's
                // boolean answer decides the result.
                if (!GetIAdminProxy().updateComptePraticien(nvIdCompteAAssocier, idPraticien))
                {
                    erreurMsg = "Erreur lors de la modification du compte du praticien";
                    return false;
                }
                return true;
            }
            catch (WebException eWebEx)
            {
                Logger.Error("[UpdateComptePraticien] : ", eWebEx);
                erreurMsg = "Le serveur Cyvelix SMS est injoignable !\n\nVeuillez vérifier le bon fonctionnement du service CyvelixOnlineService sur le serveur Cyvelix SMS\nou\nRedémarrer l'ordinateur hébergeant le serveur Cyvelix SMS.";
                return false;
            }
            catch (Exception eEx)
            {
                Logger.Error("[UpdateComptePraticien] : ", eEx);
                erreurMsg = "Exception lors de la modification du compte du praticien - " + eEx.Message;
                return false;
            }
        }

        public static bool UpdateCompte(int? id_Compte, string login, string psw, string email, ref string erreurMsg)
        {
            try
            {
                // A null id, an empty login or an empty password is refused before any call.
                if ((id_Compte == null) || string.IsNullOrEmpty(login) || string.IsNullOrEmpty(psw))
                {
                    erreurMsg = "Erreur : informations de compte incomplètes";
                    return false;
                }

                //crypter le mot de passe avant de stocker dans la base de données
                byte[] initialPassword = null;
                // The password is encrypted exactly as in InsertCompte, so the server always
                // receives encrypted bytes.
                CryptageAESRijndael.CryptePsw(psw, ref initialPassword);

                if (!GetIAdminProxy().updateCompte(id_Compte.Value, login, initialPassword, email))
                {
                    erreurMsg = "Erreur lors de la modification du compte";
                    return false;
                }
                return true;
            }
            catch (WebException eWebEx)
            {
                Logger.Error("[UpdateCompte] : ", eWebEx);
                erreurMsg = "Le serveur Cyvelix SMS est injoignable !\n\nVeuillez vérifier le bon fonctionnement du service CyvelixOnlineService sur le serveur Cyvelix SMS\nou\nRedémarrer l'ordinateur hébergeant le serveur Cyvelix SMS.";
                return false;
            }
            catch (Exception eEx)
            {
                Logger.Error("[UpdateCompte] : ", eEx);
                erreurMsg = "Exception lors de la modification du compte - " + eEx.Message;
                return false;
            }
        }

        /// <summary>
        /// Looks an account up by login. The return value only says whether the call worked;
        /// whether the account exists is reported through finding.
        /// </summary>
        public static bool FindCompte(string sLogin, ref bool finding, ref int idCompte, ref byte[] bPsw, ref string sEMail, ref string erreurMsg)
        {
            try
            {
                // Only null is refused here, so an empty login is still sent to the server.
                if (sLogin == null)
                {
                    erreurMsg = "Erreur : informations de compte incomplètes";
                    return false;
                }

                int id = 0;

                // sLogin is not a ref parameter of this method, so any change the server makes to
                // the login stays local. finding, bPsw and sEMail are filled directly for the
                // caller, while the id goes through a local first.
                if (GetIAdminProxy().findCompte(ref sLogin, ref finding, ref id, ref bPsw, ref sEMail))
                {
                    // idCompte is written only when the account was found with a positive id;
                    // otherwise it keeps the caller's value.
                    if (finding)
                    {
                        if (id > 0)
                        {
                            idCompte = id;
                        }
                    }
                }
                else
                {
                    erreurMsg = "Erreur lors de la recherche du compte";
                    return false;
                }

                return true;
            }
            catch (WebException eWebEx)
            {
                Logger.Error("[FindCompte] : ", eWebEx);
                erreurMsg = "Le serveur Cyvelix SMS est injoignable !\n\nVeuillez vérifier le bon fonctionnement du service CyvelixOnlineService sur le serveur Cyvelix SMS\nou\nRedémarrer l'ordinateur hébergeant le serveur Cyvelix SMS.";
                return false;
            }
            catch (Exception eEx)
            {
                Logger.Error("[FindCompte] : ", eEx);
                erreurMsg = "Exception lors de la recherche du compte - " + eEx.Message;
                return false;
            }
        }

        public static bool ArchiveSMS(string idSMSList)
        {
            try
            {
                // A null or empty list counts as nothing to archive and returns true without a
                // server call. Otherwise the string is passed through unchanged and the server's
                // answer is returned.
                if (string.IsNullOrEmpty(idSMSList))
                {
                    return true;
                }

                return GetIEnvoiSMSProxy().ArchiveSMS(idSMSList);
            }
            catch (WebException eWebEx)
            {
                Logger.Error("[ArchiveSMS] : ", eWebEx);
                return false;
            }
            catch (Exception eEx)
            {
                Logger.Error("[ArchiveSMS] : ", eEx);
                return false;
            }
        }

        /// <summary>
        /// Loads the message templates of a practitioner. The result is the data set, or null on
        /// any failure, with erreurMsg giving the reason: no practitioner id, a null answer, an
        /// unreachable server or another exception.
        /// </summary>
        public static dsSMS ChargeModèles(int? IDPraticienCyvelix, ref string erreurMsg)
        {
            bool bISError = false;
            dsSMS dsSMS = null;

            try
            {
                if (IDPraticienCyvelix != null)
                {
                    dsSMS = GetIEnvoiSMSProxy().ChargeModèlesPourId(IDPraticienCyvelix.Value, ref bISError);
                    if (dsSMS == null)
                    {
                        erreurMsg = "Erreur détectée lors de la récupération des modèles de messages prédéfinis sur le serveur.";
                        Logger.Info("[ChargeModèles] : " + erreurMsg);
                    }
                }
                else
                {
                    erreurMsg = "Opération non disponible : pas de praticien sélectionné.\n\nVeuillez vous identifier pour accéder à cette fonctionnalité.";
                    Logger.Info("[ChargeModèles] : " + erreurMsg);
                }
            }
            catch (WebException eWebEx)
            {
                Logger.Error("[ChargeModèles] : ", eWebEx);
                erreurMsg = "Le serveur Cyvelix SMS est injoignable !\n\nVeuillez vérifier le bon fonctionnement du service CyvelixOnlineService sur le serveur Cyvelix SMS\nou\nRedémarrer l'ordinateur hébergeant le serveur Cyvelix SMS.";
            }
            catch (Exception eEx)
            {
                Logger.Error("[ChargeModèles] : ", eEx);
                erreurMsg = eEx.Message;
            }

            return dsSMS;
        }

        /// <summary>
        /// Sends one SMS right away for a practitioner, tagged with the Windows user name of the
        /// current process. A null idReceiver is sent as 0.
        /// </summary>
        public static bool EnvoiSMS(int idPraticien, string phoneNumber, string content, int? idReceiver, ref string erreurMsg)
        {
            erreurMsg = "";
            try
            {
                // The server answers with an error text, and a blank answer means it accepted the
                // message.
                erreurMsg = GetIEnvoiSMSProxy().EnvoiSMSTphFromCyvelix(idPraticien, Environment.UserName, phoneNumber, content, System.DateTime.MinValue, false, idReceiver != null ? idReceiver.Value : 0);

                if (string.IsNullOrWhiteSpace(erreurMsg))
                {
                    try //Envoi du signal
                    {
                        // After a successful send, other clients are told through the listener
                        // that this sender has new messages. A failure of that notification is
                        // logged and does not change the result.
                        Listener.SendAddMessages(new MessagesChanged()
                        {
                            IdSender = idPraticien
                        });
                    }
                    catch (Exception e)
                    {
                        Logger.Error("Echec du relai d'envoi d'un message", e);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Envoi d'un sms direct au " + phoneNumber + " a échoué", ex);
                erreurMsg = ex.Message;
            }

            // The result comes from erreurMsg alone: a blank server answer gives true, and an
            // exception, whose message was stored, gives false.
            return string.IsNullOrWhiteSpace(erreurMsg);
        }

        public static bool MAJModèles(dsSMS dsModif, ref string erreurMsg)
        {
            try
            {
                // The server's boolean decides success; the notification below is sent only after
                // a true answer.
                bool ok = GetIEnvoiSMSProxy().MiseAJourModèles(dsModif);
                if (!ok)
                {
                    erreurMsg = "Erreur détectée lors de la mise à jour des modèles de messages prédéfinis.";
                    return false;
                }

                try
                {
                    // The sender id comes from the first row of dsModif.tbPraticiens. If that
                    // table is empty, the indexer throws inside this inner try; the failure is
                    // logged and the method still returns true, because the update itself
                    // succeeded.
                    Listener.SendModelsChanged(new ModelPool()
                    {
                        IdSender = (int)dsModif.tbPraticiens[0].IdCyvelix
                    });
                }
                catch (Exception e)
                {
                    Logger.Error("Le relai de changement de modèles a échoué", e);
                }

                return true;
            }
            catch (WebException eWebEx)
            {
                Logger.Error("[MAJModèles] : ", eWebEx);
                erreurMsg = "Le serveur Cyvelix SMS est injoignable !\n\nVeuillez vérifier le bon fonctionnement du service CyvelixOnlineService sur le serveur Cyvelix SMS\nou\nRedémarrer l'ordinateur hébergeant le serveur Cyvelix SMS.";
                return false;
            }
            catch (Exception eEx)
            {
                Logger.Error("[MAJModèles] : ", eEx);
                erreurMsg = eEx.Message;
                return false;
            }
        }

        public static bool GetChampsFusionByModelType(string modelType, out dsSMS.tbChampFusionDataTable champsfusion, out string erreurMsg)
        {
            erreurMsg = "";
            champsfusion = null;

            try
            {
                champsfusion = GetIEnvoiSMSProxy().ObtientChampFusionList(modelType);

                // Returns true exactly when the server returns a table. A null table gives false
                // with erreurMsg left empty.
                return champsfusion != null;
            }
            catch (WebException eWebEx)
            {
                Logger.Error("[GetChampsFusionByModelType] : ", eWebEx);
                erreurMsg = "Le serveur Cyvelix SMS est injoignable !\n\nVeuillez vérifier le bon fonctionnement du service CyvelixOnlineService sur le serveur Cyvelix SMS\nou\nRedémarrer l'ordinateur hébergeant le serveur Cyvelix SMS.";
                return false;
            }
            catch (Exception eEx)
            {
                Logger.Error("[GetChampsFusionByModelType] : ", eEx);
                erreurMsg = eEx.Message;
                return false;
            }
        }

        public static bool GetAllModelTypes(out List<Model> models, out string erreurMsg)
        {
            erreurMsg = "";
            // models starts as a new empty list, so callers never receive null. Success is decided
            // only by whether the server returns a type table.
            models = new List<Model>();
            try
            {
                dsSMS.tbTypeModèlesDataTable dtModels = GetIEnvoiSMSProxy().ObtientTypeModelList();

                if (dtModels != null)
                {
                    return true;
                }
                else
                {
                    erreurMsg = "La recherche des modèles types a échoué";
                    models.Clear();
                    return false;
                }
            }
            catch (WebException eWebEx)
            {
                Logger.Error("[GetChampFusion] : ", eWebEx);
                erreurMsg = "Le serveur Cyvelix SMS est injoignable !\n\nVeuillez vérifier le bon fonctionnement du service CyvelixOnlineService sur le serveur Cyvelix SMS\nou\nRedémarrer l'ordinateur hébergeant le serveur Cyvelix SMS.";
                models.Clear();
                return false;
            }
            catch (Exception eEx)
            {
                Logger.Error("[GetChampFusion] : ", eEx);
                erreurMsg = eEx.Message;
                models.Clear();
                return false;
            }
        }

        public static bool GetSmsStatusbyPraticien(int IdPraticienCyvelix, out List<SmsOrigin> smsStatus, out string errorMessage)
        {
            errorMessage = "";
            smsStatus = null;

            try
            {
                smsStatus = GetIAdminProxy().getSMSStatutByIDPraticien(IdPraticienCyvelix, ref errorMessage);

                // A null list from the server becomes false, with a message naming the
                // practitioner.
                if (smsStatus != null)
                    return true;
                else
                {
                    errorMessage = $"La recherche des sms pour le praticien {IdPraticienCyvelix} a échoué";
                    return false;
                }
            }
            catch (WebException eWebEx)
            {
                Logger.Error("[GetSmsStatusbyPraticien.WebException] : ", eWebEx);
                errorMessage = "Le serveur Cyvelix SMS est injoignable !\n\nVeuillez vérifier le bon fonctionnement du service CyvelixOnlineService sur le serveur Cyvelix SMS\nou\nRedémarrer l'ordinateur hébergeant le serveur Cyvelix SMS.";
                return false;
            }
            catch (Exception eEx)
            {
                Logger.Error("[GetSmsStatusbyPraticien.Exception] : ", eEx);
                errorMessage = eEx.Message;
                return false;
            }
        }

        public static bool GetRecentActivityBySender(int IdPraticienCyvelix, out List<SmsOrigin> smsStatus)
        {
            smsStatus = null;

            try
            {
                string errorMessage;
                // Unlike GetSmsStatusbyPraticien, the server's error text is only logged, not
                // returned, and every exception is handled alike.
                smsStatus = GetIAdminProxy().getRecentActivityByIDSender(IdPraticienCyvelix, out errorMessage);

                if (smsStatus != null)
                    return true;
                else
                {
                    Logger.Error($"La recherche de l'activité récente pour le praticien {IdPraticienCyvelix} a échoué pour la raison suivante : {errorMessage}");
                    return false;
                }
            }
            catch (Exception eEx)
            {
                Logger.Error($"La recherche de l'activité récente pour le praticien {IdPraticienCyvelix} a échoué", eEx);
                return false;
            }
        }

        /// <summary>
        /// Reads one page of a practitioner's SMS history. where and orderby are passed through as
        /// given, and index goes by reference so the server can update it.
        /// </summary>
        public static bool GetHistoryBySender(int IdPraticienCyvelix, string where, string orderby, out List<SmsOrigin> smsStatus
            , int pageSize, bool usePages, ref int index, out int nbPages)
        {
            smsStatus = null;
            // nbPages stays -1 unless the server call completes, for example when the proxy cannot
            // even be created.
            nbPages = -1;

            try
            {
                // Page sizes below 1 are raised to 1, so 0 and -5 both become 1.
                pageSize = Math.Max(pageSize, 1);

                string errorMessage;
                smsStatus = GetIAdminProxy().getHistoryByIDSender(IdPraticienCyvelix, where, orderby, out errorMessage, pageSize, usePages, ref index, out nbPages);

                if (smsStatus != null)
                    return true;
                else
                {
                    Logger.Error($"La recherche de l'historique pour le praticien {IdPraticienCyvelix} a échoué pour la raison suivante : {errorMessage}");
                    return false;
                }
            }
            catch (Exception eEx)
            {
                Logger.Error($"La recherche de l'historique pour le praticien {IdPraticienCyvelix} a échoué", eEx);
                return false;
            }
        }

        internal static string GetServeurDllsVersion()
        {
            string currentServeurDllsVersion = string.Empty;

            try
            {
                // Returns an empty string when the call fails.
                currentServeurDllsVersion = GetIAdminProxy().getServeurDLLsVersion();
            }
            catch (WebException eWebEx)
            {
                Logger.Error("[getServeurDLLsVersion] WebException : ", eWebEx);
            }
            catch (Exception eEx)
            {
                Logger.Error("[getServeurDLLsVersion] Exception : ", eEx);
            }

            return currentServeurDllsVersion;
        }

        public static bool VerifierCompte(string login, string psw, ref int nombreSMSReste
            , ref bool estCompteValide, ref bool isWebNotResponding, ref string erreurMsg)
        {
            try
            {
                // Returns the server's verdict; the remaining SMS count, the account validity and
                // the web status come back through the ref arguments. The password is passed as
                // given, without the CryptePsw step used by InsertCompte and UpdateCompte.
                return GetIAdminProxy().VerifierCompte(login, psw, ref nombreSMSReste, ref estCompteValide, ref isWebNotResponding, ref erreurMsg);
            }
            catch (WebException eWebEx)
            {
                Logger.Error("[VerfierCompte] : ", eWebEx);
                erreurMsg = "Le serveur Cyvelix SMS est injoignable !\n\nVeuillez vérifier le bon fonctionnement du service CyvelixOnlineService sur le serveur Cyvelix SMS\nou\nRedémarrer l'ordinateur hébergeant le serveur Cyvelix SMS.";
                return false;
            }
            catch (Exception eEx)
            {
                Logger.Error("[VerfierCompte] : ", eEx);
                erreurMsg = "Exception lors de la vérification du compte SMS - " + eEx.Message;
                return false;
            }
        }

        public static string GetVersionSMSServeur()
        {
            string VersionSMSServeurEnBaseDeDonnées = "";

            try
            {
                // Uses the same server call as the liveness check in RemotingAvailable and returns
                // its text, or an empty string on failure.
                VersionSMSServeurEnBaseDeDonnées = GetIAdminProxy().getVersionInfos();
            }
            catch (WebException eWebEx)
            {
                Logger.Error("[getVersionInfo] WebException : ", eWebEx);
            }
            catch (Exception eEx)
            {
                Logger.Error("[getVersionInfo] Exception : ", eEx);
            }

            return VersionSMSServeurEnBaseDeDonnées;
        }

        public static string GetVersionSMSClient()
        {
            // Reads ProductVersion from the file version resource of the assembly that contains
            // this class.
            return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
        }

        public static string GetServerMachineName()
        {
            string serverMachineName;
            // Returns the host of AdminEndpoint: an empty string when the endpoints were never
            // configured, and null if reading the host throws.
            if (AdminEndpoint != null)
            {
                try
                {
                    serverMachineName = AdminEndpoint.Uri.Host;
                }
                catch (Exception ep)
                {
                    Logger.Error("impossible de récupérer le nom de la machine hébergeant le serveur", ep);
                    serverMachineName = null;
                }
            }
            else
            {
                return "";
            }
            return serverMachineName;
        }

        public static string GetWebUrl(string site)
        {
            try
            {
                // Asks the server for the address of the site of the given kind; an empty string
                // stands for any failure.
                return GetIAdminProxy().GetWebActionUrl(site);
            }
            catch (Exception ep)
            {
                Logger.Error("impossible de récupérer l'adresse du site de type " + site, ep);
                return "";
            }
        }

        /// <summary>
        /// Compare deux versions de type 1.47.2.1221
        /// </summary>
        /// <param name="version1"></param>
        /// <param name="version2"></param>
        /// <param name="maj_min_only">Si vrai, seuls la version majeure et la version mineure sont comparées</param>
        /// <returns>
        ///     1 si (version1 &lt; version2)
        ///     0 si (version1 == version2)
        ///     -1 si (version1 > version2)
        /// </returns>
        public static int CompareVersion(string version1, string version2, bool maj_min_only)
        {
            // Compares dotted numeric versions part by part from the left and stops at the first
            // difference. Only as many parts as the shorter string has are compared, so 1.2 and
            // 1.2.5 are equal.
            char[] delim = { '.' };
            var versions1 = version1.Split(delim);
            var versions2 = version2.Split(delim);

            // If either string has fewer than two parts, the method returns 999, which is neither
            // 1, 0 nor -1; "12" against "1.2" is one example.
            if (versions1.Length < 2 || versions2.Length < 2)
                return 999;

            var minLen = Math.Min(versions1.Length, versions2.Length);
            // With maj_min_only, only indices 0 and 1 are compared: 1.47.9 against 1.47.2 gives 0.
            // Without it, index 2 decides and the result is -1.
            for (int i = 0; (i < minLen) && (!maj_min_only || i < 2); ++i)
            {
                try
                {
                    // Trace for 1.47.2.1221 against 1.48.0: index 0 holds 1 and 1, which are
                    // equal, and index 1 holds 47 < 48, so 1 is returned.
                    if (Int32.Parse(versions1[i]) < Int32.Parse(versions2[i]))
                        return 1;
                    if (Int32.Parse(versions1[i]) > Int32.Parse(versions2[i]))
                        return -1;
                }
                catch
                {
                    // A part that is not an integer, such as "4b", ends the comparison with 999. A
                    // null version1 or version2 is not covered here, because Split runs before the
                    // try.
                    return 999;
                }
            }

            return 0;
        }

        /// <summary>
        /// Sends an array of messages, recipients or senders to the server, picking the call from
        /// the runtime type of objet. Any other object, including null, returns true without a
        /// call.
        /// </summary>
        public static bool SendSmsActorObjets(object objet)
        {
            try
            {
                bool succeed = true;

                if (objet is SmsBody[])
                {
                    var smses = objet as SmsBody[];
                    // ProcessMessages answers with a dictionary of outcomes. The batch succeeds
                    // only if none of its values is false, so three true and one false give false.
                    succeed = !GetIEnvoiSMSProxy().ProcessMessages(smses).ContainsValue(false);

                    // A single message notifies other clients only if it succeeded, a batch of two
                    // or more always notifies, and an empty array never does. The sender id comes
                    // from the first message.
                    if ((smses.Length == 1 && succeed) || smses.Length > 1)
                    {
                        //Envoi du signal
                        Listener.SendAddMessages(new MessagesChanged()
                        {
                            IdSender = (int)smses[0].Emetteur.IdCyvelix,
                            Added = 1
                        });
                    }
                }
                else if (objet is Recipient[])
                {
                    var recipients = objet as Recipient[];
                    succeed = GetIEnvoiSMSProxy().ProcessRecipients(recipients);

                    // Recipients follow the same rule: notify after one successful recipient or
                    // after any batch of two or more. The id sent is the first recipient's
                    // idClientCyvelix.
                    if ((recipients.Length == 1 && succeed) || recipients.Length > 1)
                    {
                        //Envoi du signal
                        Listener.SendReceiversListChanged(new ReceiversList()
                        {
                            IdSender = (int)recipients[0].idClientCyvelix
                        });
                    }
                }
                else if (objet is Transmitter[])
                {
                    var transmitters = objet as Transmitter[];
                    // Senders are processed without any notification.
                    succeed = GetIEnvoiSMSProxy().ProcessSenders(transmitters);
                }

                // An exception from a notification falls into the catch below and makes the result
                // false, even when the server processed the data.
                return succeed;
            }
            catch (Exception eEx)
            {
                Logger.Error("[SendSmsActorObjets] : ", eEx);
                return false;
            }
        }

        public static List<SmsOrigin> GetReminders(DateTime appointmentDate_locale, int practitionerPosition, int fauteuilIndex, int recipientId,
                string recipientName, string recipientFirstName, string recipientPhoneNumber)
        {
            try
            {
                // The appointment is identified by date, practitioner position, chair index and
                // recipient; null means the read failed.
                return GetIAdminProxy().getReminders(appointmentDate_locale, practitionerPosition, fauteuilIndex, recipientId, recipientName, recipientFirstName, recipientPhoneNumber);
            }
            catch (Exception e)
            {
                Logger.Error($"Erreur lors de la lecture des rappels pour le rdv {appointmentDate_locale.ToString("yyyy-MM-dd HH:mm")}", e);
                return null;
            }
        }

        public static async Task<Tuple<long, long>> CountRemindersAsync(int? practitionerPosition, DateTime? from, DateTime? to)
        {
            try
            {
                // Appel asynchrone
                return  await GetIAdminProxy().countRemindersWithDurationAsync(practitionerPosition, from, to);
            }
            catch (Exception e)
            {
                Logger.Error($"Erreur lors du comptage des rappels de rdv", e);
                return new Tuple<long, long>(-1, -1);
            }
        }

        /// <summary>
        /// Crée les rappels d'un rendez-vous
        /// </summary>
        /// <returns>
        ///     -1 	: erreur
        ///     0 	: KO mais rdv supprimé
        ///     1 	: OK
        /// </returns>
        public static int CreateReminders(DateTime appointmentDate_locale, int duration_minutes, int practitionerPosition, int fauteuilIndex, int recipientId, string recipientCiv, string recipientName,
                    string recipientFirstName, string recipientPhoneNumber, Author author)
        {
            try
            {
                // The server's code is returned unchanged and an exception gives -1. Codes of 0
                // and above are logged as success and anything below as failure, both at Warning
                // level.
                int ret = GetIEnvoiSMSProxy().AddReminders(appointmentDate_locale, duration_minutes, practitionerPosition, fauteuilIndex, recipientId, recipientCiv, recipientName,
                            recipientFirstName, recipientPhoneNumber, author);

                if (ret >= 0)
                {
                    Logger.Warning($"Création des rappels réussie pour le rdv {appointmentDate_locale.ToString("yyyy-MM-dd HH:mm")}");
                }
                else
                {
                    Logger.Warning($"Echec de la création des rappels pour le rdv {appointmentDate_locale.ToString("yyyy-MM-dd HH:mm")}");
                }

                return ret;
            }
            catch (Exception e)
            {
                Logger.Error($"Erreur lors de la création des rappels pour le rdv {appointmentDate_locale.ToString("yyyy-MM-dd HH:mm")}", e);
                return -1;
            }
        }

        public static List<SmsOrigin> DropReminders(DateTime appointmentDate_locale, int practitionerPosition, int fauteuilIndex, int recipientId,
            string recipientName, string recipientFirstName, string recipientPhoneNumber)
        {
            try
            {
                // Returns whatever the server returns; null means the call failed.
                return GetIEnvoiSMSProxy().DropReminders(appointmentDate_locale, practitionerPosition, fauteuilIndex, recipientId, recipientName, recipientFirstName, recipientPhoneNumber);
            }
            catch (Exception e)
            {
                Logger.Error($"Erreur lors de la suppression des rappels pour le rdv {appointmentDate_locale.ToString("yyyy-MM-dd HH:mm")}", e);
                return null;
            }
        }

        /// <summary>
        /// Demande au serveur de supprimer tout les sms du praticien identifié par son Id Cyvelix
        /// </summary>
        /// <param name="senderIdCyvelix"></param>
        /// <returns></returns>
        public static bool RemoveAllMessagesIdCyvelix(int senderIdCyvelix)
        {
            // The method returns true only when the server reports more than zero deleted
            // messages, so a count of 0 gives false.
            int nbRow = -1;

            try
            {
                // nbRow holds 1 while the call runs, so if the proxy throws, the exception is
                // logged and the method returns true.
                nbRow = 1;
                string err;
                nbRow = GetIAdminProxy().RemoveAllMessagesForPraticienIdCyvelix(senderIdCyvelix, out err);
                if(nbRow >= 0)
                {
                    Logger.Info("Nombre de messages supprimés : " + nbRow);
                }
                else
                {
                    Logger.Error($"Une erreur s'est produite lors de la tentative de suppression des messages de l'émetteur {senderIdCyvelix}. Err: {err}");
                }
            }
            catch(Exception e)
            {
                Logger.Error("Erreur lors de la suppression des messages pour l'émetteur " + senderIdCyvelix, e);
            }

            return (nbRow > 0);
        }

        public static SmsBody GetSmsById(long idSms, out string errorMessage)
        {
            try
            {
                // On an exception the result is null and errorMessage holds the exception's
                // message.
                return GetIAdminProxy().GetSmsById(idSms, out errorMessage);
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                return null;
            }
        }

        public static async Task<List<SmsBody>> GetSmsByIdsAsync(long[] idSms)
        {
            List<SmsBody> res = new List<SmsBody>();
            try
            {
                // The server is asked only if the array is non-null and holds at least one
                // positive id; non-positive ids are then sent along with the positive ones.
                // Otherwise, and on any failure, the empty list is returned.
                if (idSms != null && idSms.Any(x => x > 0))
                {
                    res = await GetIAdminProxy().GetSmsByIdsAsync(idSms);
                }
            }
            catch (Exception e)
            {
                _logger?.Error("GetSmsByIdsAsync : Echec lors de la lecture d'une liste de sms par Id", e);
            }

            return res;
        }

        public static SmsBody GetSmsAnswerById(int smsAnswerId, out string errorMessage)
        {
            try
            {
                // Follows the same contract as GetSmsById, for replies to an SMS.
                return GetIAdminProxy().GetSmsAnswerById(smsAnswerId, out errorMessage);
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                return null;
            }
        }

        public static bool GetAllMessages(int senderIdCyvelix, DateTime from, DateTime to, bool dateFiltersOnEvents, int pageIndex, int pageSize, out List<SmsBody> sms)
        {
            // Reversed bounds are swapped first, so from is never after to.
            if (to < from)
            {
                var swap = from;
                from = to;
                to = swap;
            }

            string errorMsg = "";
            sms = new List<SmsBody>();

            try
            {
                // Times are dropped and the upper bound moves to midnight after to's day, so the
                // whole last day is included: 15:30 on day D1 through 09:00 on day D3 queries from
                // 00:00 on D1 up to 00:00 on D4. dateFiltersOnEvents, pageIndex and pageSize are
                // passed through.
                var rdvMessages = GetIAdminProxy().GetSmsBySenderInPeriod(senderIdCyvelix, from.Date, to.Date.AddDays(1), dateFiltersOnEvents, pageIndex, pageSize, out errorMsg);
                if (string.IsNullOrWhiteSpace(errorMsg))
                {
                    foreach (var msg in rdvMessages)
                    {
                        // Each result is rebuilt as a new SmsBody from its sender, recipient and
                        // message parts. A non-blank error from the server returns false with the
                        // list empty.
                        sms.Add(new SmsBody(msg.Emetteur, msg.Destinataire, msg.Sms));
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Logger.Error("Erreur lors de la lecture de tous les messages de l'émetteur " + senderIdCyvelix, e);
                return false;
            }
        }

        public static bool HasPendingAd(int senderIdCyvelix, string adCode)
        {
            try
            {
                // The ad code is upper-cased before the call, so the lookup ignores its case. A
                // null code throws inside the try and gives false.
                return GetIAdminProxy().HasPendingAd(senderIdCyvelix, adCode.ToUpper());
            }
            catch (Exception e)
            {
                Logger.Error("Erreur de lecture des publicités", e);
                return false;
            }
        }

        public static void UpdateAds(string code, int? senderIdCyvelix, bool dontAskAgain)
        {
            try
            {
                // The server is called only when dontAskAgain is true, so a false value is never
                // sent.
                if (dontAskAgain)
                    GetIAdminProxy().UpdateAds(code, senderIdCyvelix, dontAskAgain);
            }
            catch (Exception e)
            {
                Logger.Error("Impossible de mettre à jour le parametre de présentation des réponses", e);
            }
        }

        public static bool GetSettings(int practitionerPosition, out PractitionerSettings settings)
        {
            settings = null;
            try
            {
                string errorMsg = null;
                settings = GetIAdminProxy().GetSettingsForPractitioner(practitionerPosition, out errorMsg);

                // Only a null error text counts as success; an empty string returns false.
                return errorMsg == null;
            }
            catch (Exception e)
            {
                Logger.Error($"La récupération du paramétrage pour le praticien {practitionerPosition} a échoué", e);
                return false;
            }
        }

        public static bool SetSettings(int position, PractitionerSettings settings)
        {
            try
            {
                string errorMsg;
                // Sends a copy holding only the nine fields listed here, so other properties of
                // settings, if any, are not copied. A null settings throws inside the try and
                // gives false.
                var set = new PractitionerSettings()
                {
                    PraticienId = settings.PraticienId,
                    ActivFirstReminder = settings.ActivFirstReminder,
                    FirstReminderDelay_hour = settings.FirstReminderDelay_hour
                    ,
                    ActivSecondReminder = settings.ActivSecondReminder,
                    SecondReminderDelay_hour = settings.SecondReminderDelay_hour
                    ,
                    ActivConfirmation = settings.ActivConfirmation,
                    ConfirmationDelay_minute = settings.ConfirmationDelay_minute
                    ,
                    RemindFutureAppointments = settings.RemindFutureAppointments,
                    MinimizeSendingByDurationThreshold_minute = settings.MinimizeSendingByDurationThreshold_minute
                };

                if (!GetIAdminProxy().SetSettingsForPractitioner(position, set, out errorMsg))
                {
                    Logger.Error($"La mise à jour du paramétrage pour le praticien {position} a échoué : " + errorMsg);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                Logger.Error($"La mise à jour du paramétrage pour le praticien {position} a échoué (1)", e);
                return false;
            }
        }
    }
}

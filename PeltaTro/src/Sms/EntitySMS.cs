/*
 * Declares the SMS vocabulary and the WCF contracts that carry it. ESmsType and EMessageStatus
 * classify messages and their states, and Author tags the reminders passed to AddReminders. IAdmin
 * exposes lookups and account operations, and IEnvoiSMS exposes sending, templates, batch
 * processing and reminder creation or removal. INetResponsive is a session-bound duplex contract:
 * a client calls its one-way operations and receives one-way notifications on the
 * INetResponsiveCallback it supplies. Many operations return results through ref and out
 * parameters, which WCF carries back in the reply message.
 */
using PeltaTro.OblaDor;
using System;
using System.ServiceModel;

namespace PeltaTro.Sms
{
    /// <summary>
    /// Défini les différents types de SMS qui sont envoyés
    /// Utilisé côté SmsWeb et SmsClient
    /// </summary>
    public enum ESmsType
    {
        /// <summary>
        /// Every value here is implicit, counting up from NONE at 0, which is also
        /// default(ESmsType); UNKNOWN lands on 9 and the last member, Anonymise, on 25. Adding a
        /// member anywhere but the end shifts every later value, so an integer already stored or
        /// sent would then name another member.
        /// </summary>
        NONE,
        /// <summary>
        /// REMINDER (1) and AppointmentReminder (10) are separate values, so a test against one
        /// never matches the other.
        /// </summary>
        REMINDER,
        MULTICRITERIA,
        FIRST_DATE,
        /// <summary>
        /// INVITATION (5) and RECALL (8) reappear below in mixed case as Invitation (23) and Recall
        /// (16); these are distinct members, not aliases.
        /// </summary>
        CONFIRMATION,
        //for hypnoz
        INVITATION,
        //for unavailability
        UNAVAILABILITY,
        /// <summary>
        /// Hypnoz
        /// </summary>
        REMINDER_ONE_WEEK_BEFORE,
        /// <summary>
        /// Hypnoz, pour les relances
        /// </summary>
        RECALL,
        /// <summary>
        /// Type not known to this version; it starts a conversation.
        /// </summary>
        UNKNOWN,
        // Names the SMS screens (040) give to the types of the reminders, invitations and instant messages.
        AppointmentReminder, Budget, ConfirmationFirstReminder, ConfirmationSecondReminder, Individual, InternalReminder, Recall, ConfirmationRecall, ShortNoticeList, RappelAvecReponse, RappelSansReponse, RappelMultiple, VcardVisio, Invitation, Libre, Anonymise
    }

    /// <summary>
    /// Etat des messages, différent en fonction du contexte d'utilisation.
    /// Pour certains cas il est nécessaire de compléter l'information sur
    /// le statut du message par les codes SmsModem.
    /// 
    /// Utilisé au niveau SmsWeb, SmsClient.
    /// 
    /// 05/08/2014: Ajout de OUT_OF_DATE, qui est utilisé pour filtrer les
    /// Messages non envoyés mais également pour lesquels il n'est pas
    /// opportun de les envoyer (date dépassée).
    /// </summary>
    public enum EMessageStatus
    {
        /// <summary>
        /// Every status value is explicit, so the members can be reordered without changing any
        /// number. FINISHED is 0, so a status left at its default reads as FINISHED rather than
        /// WAITING.
        /// </summary>
        FINISHED = 0,
        ERROR = 1,
        WAITING = 2,
        INSUFFICIENT_FUNDS = 3,
        CANCELED = 4,
        OUT_OF_DATE = 5,
        // States of the message after sending, that need no further tracking.
        HANDLED = 6,
        CONFIRMED = 7,
        DELIVERED = 8,
        SENDING_FAILED = 9
    }
    #region WcfSmsRestService

    public enum Author
    {
        Cyvelix,
        OblaDor,
        TechnicalSupport,
        /// <summary>
        /// Members after an explicit value count on from it: Cabinet takes the first member's 0,
        /// and PatientMassive then takes 1, the same value as OblaDor. Those two compare equal, and
        /// Enum.ToString on that value may return either name.
        /// </summary>
        Cabinet = Cyvelix, PatientMassive
    }

    /// <summary>
    /// Marked as a WCF service contract; only members carrying OperationContract are exposed, and
    /// here every member does.
    /// </summary>
    [ServiceContract]
    public interface IAdmin
    {
        /// <summary>
        /// Both arguments are ref, so whatever the service leaves in the table and in the message
        /// string travels back to the caller in the reply.
        /// </summary>
        [OperationContract]
        void getAllPraticien(ref dsSMS.tbPraticiensDataTable tbPraticien, ref string erreurMsg);
        [OperationContract]
        dsSMS.tbPraticiensDataTable getPraticienByID(int IDPraticien);
        [OperationContract]
        dsSMS.tbPraticiensDataTable getPraticienByUserName(string userName, ref string erreurMsg);
        [OperationContract]
        dsSMS.tbSMSDataTable getSMSByIDPraticien(int IDPraticien, ref string erreurMsg);
        /// <summary>
        /// The message string comes back through an out parameter beside the returned body;
        /// GetSmsById below has the same shape but takes a long id where this one takes an int.
        /// </summary>
        [OperationContract]
        SmsBody GetSmsAnswerById(int smsAnswerId, out string errorMessage);
        [OperationContract]
        SmsBody GetSmsById(long smsId, out string errorMessage);
        /// <summary>
        /// Task-returning operation, so the caller can await one list for all the given ids instead
        /// of calling GetSmsById once per id.
        /// </summary>
        [OperationContract]
        System.Threading.Tasks.Task<System.Collections.Generic.List<SmsBody>> GetSmsByIdsAsync(long[] smsIds);
        [OperationContract]
        dsSMS.tbSMSDataTable getSMSByTél(int IDPraticien, string tél);
        [OperationContract]
        dsSMS.tbSMSDataTable getSMSbySoumission(DateTime début, DateTime Fin, int IDPraticien);
        [OperationContract]
        dsSMS.tbSMSDataTable getSMSbyPrévisionEnvoi(DateTime début, DateTime Fin, int IDPraticien);
        [OperationContract]
        dsSMS updatePraticien(dsSMS dsSMSLogin, ref string erreurMsg);
        [OperationContract]
        dsSMS.tbSMSDataTable getTélsDistinct(int p, ref string erreurMsg);
        [OperationContract]
        void update(dsSMS.tbPraticiensDataTable tbP, ref string erreurMsg);
        [OperationContract]
        System.Collections.Generic.List<SmsOrigin> getSMSStatutByIDPraticien(int IDP, ref string erreurMsg);
        /// <summary>
        /// pageOffset travels both ways as ref, while nbPages and errorMsg only come back, so a
        /// caller sends a starting offset and reads the values the service set. The where and
        /// orderby arguments are plain strings whose syntax the contract does not fix.
        /// </summary>
        [OperationContract]
        System.Collections.Generic.List<SmsOrigin> getHistoryByIDSender(int idSender, string where, string orderby, out string errorMsg, int pageSize, bool usePages, ref int pageOffset, out int nbPages);
        [OperationContract]
        System.Collections.Generic.List<SmsOrigin> getRecentActivityByIDSender(int idSender, out string errorMessage);
        [OperationContract]
        System.Collections.Generic.List<SmsOrigin> getStatutFrmByIDPIDCDate(int numPraticienCyvelix, int numClientCyvelix, DateTime dateRDV, ref string erreurMsg);
        [OperationContract]
        System.Collections.Generic.List<SmsOrigin> getStatutFrmByPatientInfoAndDate(int numPraticienCyvelix, string clientName, string clientFirstname, string clientPhonenumber, DateTime dateRDV, ref string erreurMsg);
        [OperationContract]
        System.Collections.Generic.List<SmsOrigin> getSMSStatutByIdCyvelix(int idCyvelix, ref string erreurMsg);
        [OperationContract]
        dsSMS.tbPraticiensDataTable getPraticienByIDCyvelix(int IdPraticienCyvelix, ref string erreurMsg);
        [OperationContract]
        dsSMS.tbClientsDataTable getClientByIDCyvelix(int IdClientCyvelix, ref string erreurMsg);
        [OperationContract]
        dsSMS.tbClientsDataTable getClientByNameAndFirstnameAndPhoneNumber(string name, string firstname, string phoneNumber, ref string erreurMsg);
        [OperationContract]
        dsSMS.tbClientsDataTable getContactsByIdPraticien(int idPraticien, ref string erreurMsg);
        [OperationContract]
        dsSMS.tbCompteDataTable getInfosCompte(int idCompte);
        [OperationContract]
        void insertCompte(string login, byte[] psw, string email, ref long id_Compte);
        [OperationContract]
        bool updateCompte(int id_compte, string login, byte[] bPsw, string email);
        [OperationContract]
        bool insertPraticien(int id_Compte, string name, string userName, ref int id_Praticien, ref long id_PraticienCyvelix);
        /// <summary>
        /// Every parameter is ref, so the service can change the login, found flag, id, password
        /// bytes and email, and all of them return to the caller.
        /// </summary>
        [OperationContract]
        bool findCompte(ref string login, ref bool finding, ref int id_Compte, ref byte[] bPsw, ref string email);
        [OperationContract]
        bool updateComptePraticien(int id_Compte, int id_Praticien);
        [OperationContract]
        System.Collections.Generic.List<SmsOrigin> getStatutFrmByIdSMS(int idSMS, ref string erreurMsg);
        [OperationContract]
        System.Collections.Generic.List<SmsOrigin> getReminders(DateTime appointmentDate_locale, int practitionerPosition, int fauteuilIndex, int recipientId, string recipientName, string recipientFirstName, string recipientPhoneNumber);
        [OperationContract]
        System.Threading.Tasks.Task<long> countRemindersAsync(int? practitionerPosition, DateTime? from, DateTime? to);
        [OperationContract]
        System.Threading.Tasks.Task<Tuple<long, long>> countRemindersWithDurationAsync(int? practitionerPosition, DateTime? from, DateTime? to);
        [OperationContract]
        string getLibInfoCompte(string login, string psw, out bool bPasDeConnexion, out bool bAutreErreur, out bool bLoginPswInvalide, out int iCredit);
        [OperationContract]
        System.Collections.Generic.List<string> getPhysicalDataPath();
        [OperationContract]
        string getVersionInfos();
        [OperationContract]
        string getServeurDLLsVersion();
        [OperationContract]
        bool VerifierCompte(string login, string psw, ref int nombreSMSReste, ref bool estCompteValide, ref bool bPasDeConnexion, ref string erreurMsg);
        [OperationContract]
        string GetWebActionUrl(string action);
        [OperationContract]
        int RemoveAllMessagesForPraticienIdCyvelix(int idCyvelix, out string errorMessage);
        [OperationContract]
        SmsBody[] GetSmsBySenderInPeriod(int idCyvelix, DateTime from, DateTime to, bool dateFiltersOnEvents, int pageIndex, int pageSize, out string errorMessage);
        [OperationContract]
        int GetNbOfServersOnNetwork();
        [OperationContract]
        bool HasPendingAd(int idCyvelix, string advertissementCode);
        /// <summary>
        /// This operation and SetSettingsForPractitioner both key on practitionerPosition and
        /// return a message string through out.
        /// </summary>
        [OperationContract]
        PractitionerSettings GetSettingsForPractitioner(int practitionerPosition, out string errorMessage);
        [OperationContract]
        bool SetSettingsForPractitioner(int practitionerPosition, PractitionerSettings settings, out string errorMessages);
        [OperationContract]
        void UpdateAds(string code, int? practitionerPosition, bool dontShowAgain);
        [OperationContract]
        void SetCyvelixWebApiUri(Uri uri);
    }
    #endregion

    #region ServiceEnvoiSMS

    /// <summary>
    /// ServiceKnownType registers Transmitter and Recipient with the serializer, so instances can
    /// travel where a parameter is declared more loosely, such as the object of RetourneObjet.
    /// </summary>
    [ServiceContract]
    [ServiceKnownType(typeof(Transmitter))]
    [ServiceKnownType(typeof(Recipient))]
    public interface IEnvoiSMS
    {
        [OperationContract]
        string Message(int n);
        [OperationContract]
        string EnvoiSMSControl(int nIdPraticien, string sNomPraticien, string sTélPraticien, string sEmailPraticien, string sTélClient, string sSMS, DateTime dtPrévue, bool bFlash, int nIdDest);
        [OperationContract]
        string EnvoiSMSTphFromPhone(string userName, string sTél, string sSMS, DateTime dtPrévue, bool bFlash, int nIdDest);
        [OperationContract]
        string EnvoiSMSTphFromCyvelix(int IDPraticienCyvelix, string userName, string sTél, string sSMS, DateTime dtPrévue, bool bFlash, int nIdDest);
        [OperationContract]
        void SetSMS(string sSMS);
        [OperationContract]
        string GetSMS();
        [OperationContract]
        string GetLoginPsw(int nIdPrat, out string sLogin, out string sPsw, out string sTéléphone);
        [OperationContract]
        ConfigurationSMS LitCompte(int nID);
        [OperationContract]
        string EcritConfiguration(ConfigurationSMS configuration);
        [OperationContract]
        SuiviSMS LitSuivi(int nID, DateTime dtDébut, DateTime dtFin);
        /// <summary>
        /// Takes one SmsBody. ProcessMessages below takes an array and returns a Dictionary keyed
        /// by SmsBody; after WCF deserialization those keys are new objects, so finding an entry by
        /// the caller's own instance depends on how SmsBody defines equality.
        /// </summary>
        [OperationContract]
        bool EnvoiMessageSMS(SmsBody envoiSMS);

        [OperationContract]
        dsSMS ChargeModèlesPourId(int nId, ref bool bRésultat);
        [OperationContract]
        bool MiseAJourModèles(dsSMS dsModifs);
        [OperationContract]
        dsSMS.tbChampFusionDataTable ObtientChampFusionList(string txtTypeModele);
        [OperationContract]
        dsSMS.tbTypeModèlesDataTable ObtientTypeModelList();


        /// <summary>
        /// This operation and ProcessSenders take arrays of the two types registered as known types
        /// on this contract.
        /// </summary>
        [OperationContract]
        bool ProcessRecipients(Recipient[] destinataires);
        /// <summary>
        /// Traite un lot d'envois en bloc.
        /// </summary>
        /// <param name="sms"></param>
        /// <returns></returns>
        [OperationContract]
        System.Collections.Generic.Dictionary<SmsBody, bool> ProcessMessages(SmsBody[] sms);
        [OperationContract]
        bool ProcessSenders(Transmitter[] emetteurs);
        /// <summary>
        /// Creation takes the appointment's local date, a duration in minutes, the recipient's
        /// identity fields and an Author value.
        /// </summary>
        [OperationContract]
        int AddReminders(DateTime appointmentDate_locale, int duration_minutes, int practitionerPosition, int fauteuilIndex, int recipientId, string recipientCiv, string recipientName, string recipientFirstName, string recipientPhoneNumber, Author author);
        [OperationContract]
        System.Collections.Generic.List<SmsOrigin> DropReminders(DateTime appointmentDate_locale, int practitionerPosition, int fauteuilIndex, int recipientId, string recipientName, string recipientFirstName, string recipientPhoneNumber);


        [OperationContract]
        bool TraiteDestinataires(Online.Sms.Remotable.Destinataire[] destinataires);
        [OperationContract]
        bool TraiteEnvoi(Online.Sms.Remotable.EnvoiSMS[] objet);
        [OperationContract]
        bool TraiteEnvoisSms(Online.Sms.Remotable.EnvoiSMS[] sms);
        [OperationContract]
        bool TraiteEmetteurs(Online.Sms.Remotable.Emetteur[] emetteurs);
        /// <summary>
        /// Declared as object both ways, so only types the serializer knows, such as primitives or
        /// the registered known types, can pass through.
        /// </summary>
        [OperationContract]
        object RetourneObjet(object objet);
        [OperationContract]
        int RécupèreDélaisRappel(int nIdDest);
        [OperationContract]
        bool ArchiveSMS(string idSMSList);
    }

    #endregion

    #region
    /// <summary>
    /// Child has this same interface type and a setter, so items link one to the next into a chain.
    /// </summary>
    public interface IConversationTreeItem
    {
        /// <summary>
        /// Indique à l'item auquel plus haut niveau doit descendre
        /// le traitement de construction de l'arbre
        /// </summary>
        IConversationTreeItem Child { get; set; }
    }
    #endregion

    #region net.tcp service juliew
    /// <summary>
    /// SessionMode.Required needs a binding that supports sessions, and CallbackContract makes the
    /// contract duplex. Clients must therefore open a duplex channel that supplies an
    /// INetResponsiveCallback implementation.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(INetResponsiveCallback), SessionMode = SessionMode.Required)]
    public interface INetResponsive
    {
        /// <summary>
        /// Both calls are one-way: the client returns at once and gets neither a result nor a
        /// service-side error back.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void ConnectToNetworkEvents();
        [OperationContract(IsOneWay = true)]
        void DisconnectFromNetworkEvents();

        /// <summary>
        /// Each Relay operation passes one payload one-way. The callback contract has matching On
        /// notifications that take the same types: ModelPool, MessagesChanged, ReceiversList and
        /// SettingsChanged.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void RelayModelsChanged(ModelPool models);
        [OperationContract(IsOneWay = true)]
        void RelayNewMessages(MessagesChanged changes);
        [OperationContract(IsOneWay = true)]
        void RelayReceiversListChanged(ReceiversList receivers);
        [OperationContract(IsOneWay = true)]
        void RelaySettingsChanged(SettingsChanged settings);
    }

    /// <summary>
    /// Needs no ServiceContract attribute because INetResponsive names it as its CallbackContract;
    /// its operations run on the client when the service calls them.
    /// </summary>
    public interface INetResponsiveCallback
    {
        #region Client sms related messages

        /// <summary>
        /// Every callback is one-way, so the service never waits for the client to handle a
        /// notification.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void WebConnectionLost(bool webserviceLost);
        [OperationContract(IsOneWay = true)]
        void WebConnectionBack(bool webserviceBack);

        #endregion

        [OperationContract(IsOneWay = true)]
        void NetworkConfigurationFailed();
        [OperationContract(IsOneWay = true)]
        void NetworkConfigurationSuccess();

        [OperationContract(IsOneWay = true)]
        void OnAuthentificationInformationUpdated(Authentication authentication);

        [OperationContract(IsOneWay = true)]
        void OnMessagesStatusChanged(MessagesChanged changes);

        [OperationContract(IsOneWay = true)]
        void OnModelsChanged(ModelPool models);

        [OperationContract(IsOneWay = true)]
        void OnAppointmentCancelled(CancelledAppointment appointment);

        [OperationContract(IsOneWay = true)]
        void OnNewMessages(MessagesChanged changes);
       
        [OperationContract(IsOneWay = true)]
        void OnReceiversListChanged(ReceiversList receivers);

       
        [OperationContract(IsOneWay = true)]
        void OnPractitionerSettingsChanged(SettingsChanged settings);
    }
    #endregion
}

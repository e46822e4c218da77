// Stand-in for the SMS server: server information, the network events relayed between the client
// stations (INetResponsive) and the operations no client code calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using PeltaTro.Sms;

namespace SmsServer
{
    public partial class SmsServer
    {
        // ---------------------------------------------------------------- server
        public string getVersionInfos() => Assembly.GetExecutingAssembly().GetName().Version.ToString();

        public string getServeurDLLsVersion() => getVersionInfos();

        /// <summary>
        /// This stand-in is the one server on the network.
        /// </summary>
        public int GetNbOfServersOnNetwork() => 1;

        public void SetCyvelixWebApiUri(Uri uri) => CyvelixWebApiUri = uri;

        /// <summary>
        /// No web site: no address.
        /// </summary>
        public string GetWebActionUrl(string action) => "";

        /// <summary>
        /// No ads are served.
        /// </summary>
        public bool HasPendingAd(int idCyvelix, string advertissementCode) => false;

        public void UpdateAds(string code, int? practitionerPosition, bool dontShowAgain) { }

        // ---------------------------------------------------------------- network events
        public void ConnectToNetworkEvents()
        {
            var cb = OperationContext.Current.GetCallbackChannel<INetResponsiveCallback>();
            lock (_listeners)
                if (!_listeners.Contains(cb)) _listeners.Add(cb);
        }

        public void DisconnectFromNetworkEvents()
        {
            var cb = OperationContext.Current.GetCallbackChannel<INetResponsiveCallback>();
            lock (_listeners)
                _listeners.Remove(cb);
        }

        /// <summary>
        /// Sends a change to every station listening, the one it came from included (each station
        /// drops what it sent itself).
        /// </summary>
        private void Relay(Action<INetResponsiveCallback> send)
        {
            List<INetResponsiveCallback> all;
            lock (_listeners)
                all = _listeners.ToList();
            foreach (var cb in all)
            {
                try { send(cb); }
                catch { lock (_listeners) _listeners.Remove(cb); }
            }
        }

        public void RelayModelsChanged(ModelPool models) => Relay(cb => cb.OnModelsChanged(models));

        public void RelayNewMessages(MessagesChanged changes) => Relay(cb => cb.OnNewMessages(changes));

        public void RelayReceiversListChanged(ReceiversList receivers) => Relay(cb => cb.OnReceiversListChanged(receivers));

        public void RelaySettingsChanged(SettingsChanged settings) => Relay(cb => cb.OnPractitionerSettingsChanged(settings));

        // ---------------------------------------------------------------- not called by the client
        public void getAllPraticien(ref dsSMS.tbPraticiensDataTable tbPraticien, ref string erreurMsg) => throw new NotSupportedException();
        public dsSMS.tbPraticiensDataTable getPraticienByID(int IDPraticien) => throw new NotSupportedException();
        public dsSMS.tbPraticiensDataTable getPraticienByUserName(string userName, ref string erreurMsg) => throw new NotSupportedException();
        public dsSMS.tbSMSDataTable getSMSByIDPraticien(int IDPraticien, ref string erreurMsg) => throw new NotSupportedException();
        public SmsBody GetSmsAnswerById(int smsAnswerId, out string errorMessage) => throw new NotSupportedException();
        public dsSMS.tbSMSDataTable getSMSByTél(int IDPraticien, string tél) => throw new NotSupportedException();
        public dsSMS.tbSMSDataTable getSMSbySoumission(DateTime début, DateTime Fin, int IDPraticien) => throw new NotSupportedException();
        public dsSMS.tbSMSDataTable getSMSbyPrévisionEnvoi(DateTime début, DateTime Fin, int IDPraticien) => throw new NotSupportedException();
        public dsSMS updatePraticien(dsSMS dsSMSLogin, ref string erreurMsg) => throw new NotSupportedException();
        public dsSMS.tbSMSDataTable getTélsDistinct(int p, ref string erreurMsg) => throw new NotSupportedException();
        public void update(dsSMS.tbPraticiensDataTable tbP, ref string erreurMsg) => throw new NotSupportedException();
        public List<SmsOrigin> getSMSStatutByIdCyvelix(int idCyvelix, ref string erreurMsg) => throw new NotSupportedException();
        public bool insertPraticien(int id_Compte, string name, string userName, ref int id_Praticien, ref long id_PraticienCyvelix) => throw new NotSupportedException();
        public string getLibInfoCompte(string login, string psw, out bool bPasDeConnexion, out bool bAutreErreur, out bool bLoginPswInvalide, out int iCredit) => throw new NotSupportedException();
        public List<string> getPhysicalDataPath() => throw new NotSupportedException();
        public string Message(int n) => throw new NotSupportedException();
        public string EnvoiSMSControl(int nIdPraticien, string sNomPraticien, string sTélPraticien, string sEmailPraticien, string sTélClient, string sSMS, DateTime dtPrévue, bool bFlash, int nIdDest) => throw new NotSupportedException();
        public string EnvoiSMSTphFromPhone(string userName, string sTél, string sSMS, DateTime dtPrévue, bool bFlash, int nIdDest) => throw new NotSupportedException();
        public void SetSMS(string sSMS) => throw new NotSupportedException();
        public string GetSMS() => throw new NotSupportedException();
        public string GetLoginPsw(int nIdPrat, out string sLogin, out string sPsw, out string sTéléphone) => throw new NotSupportedException();
        public ConfigurationSMS LitCompte(int nID) => throw new NotSupportedException();
        public string EcritConfiguration(ConfigurationSMS configuration) => throw new NotSupportedException();
        public SuiviSMS LitSuivi(int nID, DateTime dtDébut, DateTime dtFin) => throw new NotSupportedException();
        public bool EnvoiMessageSMS(SmsBody envoiSMS) => throw new NotSupportedException();
        public bool TraiteDestinataires(Online.Sms.Remotable.Destinataire[] destinataires) => throw new NotSupportedException();
        public bool TraiteEnvoi(Online.Sms.Remotable.EnvoiSMS[] objet) => throw new NotSupportedException();
        public bool TraiteEnvoisSms(Online.Sms.Remotable.EnvoiSMS[] sms) => throw new NotSupportedException();
        public bool TraiteEmetteurs(Online.Sms.Remotable.Emetteur[] emetteurs) => throw new NotSupportedException();
        public object RetourneObjet(object objet) => throw new NotSupportedException();
        public int RécupèreDélaisRappel(int nIdDest) => throw new NotSupportedException();
    }
}

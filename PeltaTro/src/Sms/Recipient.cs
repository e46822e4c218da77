using System;
using System.Runtime.Serialization;

namespace PeltaTro.Sms
{
    #region Destinataire

    /// <summary>
    /// Under DataContract only members marked DataMember are serialized, so the private fields
    /// travel only through their public properties.
    /// </summary>
    [DataContract()]
    public class Recipient
    {
        private Transmitter.enumAction eAction;
        private long iIdClient;
        private uint uidClientCyvelix;

        /// <summary>
        /// String fields start empty rather than null, so a recipient built with the empty
        /// constructor serializes empty strings; the full constructor can still store nulls passed
        /// in.
        /// </summary>
        private string sTél = String.Empty;
        private string sCiv = String.Empty;
        private string sPrénom = String.Empty;
        private string sNom = String.Empty;
        private string sEMail = String.Empty;
        private string sLibre1 = String.Empty;
        private string sLibre2 = String.Empty;
        private string sLibre3 = String.Empty;
        private int nDélaisDeRappel;

        //Contructors
        public Recipient()
        {
        }
        public Recipient(string sTél)
        {
            this.sTél = sTél;
        }
        /// <summary>
        /// A negative id wraps around when cast to uint, for example -1 becomes 4294967295.
        /// </summary>
        public Recipient(int nidClientCyvelix)
        {
            this.idClientCyvelix = (uint)nidClientCyvelix;
        }
        /// <summary>
        /// IdClient, Action, Supprimé and DélaisDeRappel are not set here and keep their defaults.
        /// </summary>
        public Recipient(string sTél, uint uidClientCyvelix, 
                                      string sCiv, 
                                      string sPrénom, 
                                      string sNom,
                                      string sEMail,
                                      string sLibre1,
                                      string sLibre2,
                                      string sLibre3)
        {
            this.sTél = sTél;
            this.idClientCyvelix = uidClientCyvelix;
            this.sCiv = sCiv;
            this.sPrénom = sPrénom;
            this.sNom = sNom;
            this.sEMail = sEMail;
            this.sLibre1 = sLibre1;
            this.sLibre2 = sLibre2;
            this.sLibre3 = sLibre3;
        }
        //Code de la classe destinataire:
        private bool bSupprimé = false;

        /// <summary>
        /// Utilisation de la propriété booléenne  Supprimé
        /// </summary>
        [DataMember()]
        public bool Supprimé
        {
            get { return this.bSupprimé; }
            set { this.bSupprimé = value; }
        }
        /// <summary>
        /// Utilisation de la propriété Transmitter.enumAction
        /// </summary>
        [DataMember()]
        public Transmitter.enumAction Action
        {
            get { return this.eAction; }
            set { this.eAction = value; }
        }
        /// <summary>
        /// Utilisation de la propriété sTél
        /// </summary>
        [DataMember()]
        public string Téléphone
        {
            get { return this.sTél; }
            set { this.sTél = value; }
        }

        /// <summary>
        /// Utilisation de la propriété idClientCyvelix
        /// </summary>
        [DataMember()]
        public uint idClientCyvelix
        {
            get { return this.uidClientCyvelix; }
            set { this.uidClientCyvelix = value; }
        }

        /// <summary>
        /// Utilisation de la propriété iIdClient
        /// </summary>
        [DataMember()]
        public long IdClient
        {
            get { return this.iIdClient; }
            set { this.iIdClient = value; }
        }

        /// <summary>
        /// Utilisation de la propriété sCiv
        /// </summary>
        [DataMember()]
        public string Civilité
        {
            get { return this.sCiv; }
            set { this.sCiv = value; }
        }

        /// <summary>
        /// Utilisation de la propriété sPrénom
        /// </summary>
        [DataMember()]
        public string Prénom
        {
            get { return this.sPrénom; }
            set { this.sPrénom = value; }
        }

        /// <summary>
        /// Utilisation de la propriété sNom
        /// </summary>
        [DataMember()]
        public string Nom
        {
            get { return this.sNom; }
            set { this.sNom = value; }
        }

        /// <summary>
        /// Utilisation de la propriété sEMail
        /// </summary>
        [DataMember()]
        public string EMail
        {
            get { return this.sEMail; }
            set { this.sEMail = value; }
        }

        /// <summary>
        /// Utilisation de la propriété sLibre1
        /// </summary>
        [DataMember()]
        public string Libre1
        {
            get { return this.sLibre1; }
            set { this.sLibre1 = value; }
        }

        /// <summary>
        /// Utilisation de la propriété sLibre2
        /// </summary>
        [DataMember()]
        public string Libre2
        {
            get { return this.sLibre2; }
            set { this.sLibre2 = value; }
        }

        /// <summary>
        /// Utilisation de la propriété sLibre3
        /// </summary>
        [DataMember()]
        public string Libre3
        {
            get { return this.sLibre3; }
            set { this.sLibre3 = value; }
        }
        /// <summary>
        /// Utilisation de la propriété nDélaisDeRappel
        /// </summary>
        [DataMember()]
        public int DélaisDeRappel
        {
            get { return this.nDélaisDeRappel; }
            set { this.nDélaisDeRappel = value; }
        }

    }
    #endregion
}

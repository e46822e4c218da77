using System;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using PeltaTro.Extensions;
using PeltaTro.OblaDor;
using Newtonsoft.Json;

namespace PeltaTro.Sms
{
    /// <summary>
    /// Sender of SMS messages. Only properties marked DataMember are serialized, and the backing
    /// fields start empty or false.
    /// </summary>
    [DataContract()]
    public class Transmitter
    {
        #region "Enumérations"

        /// <summary>
        /// Values follow declaration order from zero, and Ajout is the default, so reordering the
        /// members changes what stored or exchanged numbers mean.
        /// </summary>
        public enum enumAction
        {
            Ajout,
            Modification,
            Suppression,
            ADD = Ajout, EDIT = Modification, DELETE = Suppression, DELETE_REMINDER
        }

        #endregion

        #region <Attributs DataContract>

        private enumAction eAction;
        int nbPayés;
        int nbSoumis;
        int nbSupprimés;

        uint uId;
        uint uIdCyvelix;
        uint nbSMS;

        string sTitre = String.Empty;
        string sCivilité = String.Empty;
        string sPrénom = String.Empty;
        string sNom = String.Empty;
        string sUserName = String.Empty;
        string sTél = String.Empty;
        string sEMail = String.Empty;
        string sLogin = String.Empty;
        string sPsw = String.Empty;
        bool bSupprimé = false;
        bool bStatutOK = false;
        bool bVérificationFaite = false;

        #endregion
        //Contructors
        public Transmitter()
        {
        }
        /// <summary>
        /// The flag decides which id slot receives the value; the other slot stays 0, so callers
        /// must know which kind of id they pass.
        /// </summary>
        public Transmitter(uint uId, bool bIdCyvelix)
        {
            if (bIdCyvelix)
            {
                uIdCyvelix = uId;
            }
            else
            {
                this.uId = uId;
            }
        }
        /// <summary>
        /// Same id routing as above. Titre through Téléphone are copied as given, so nulls passed
        /// in replace the empty defaults.
        /// </summary>
        public Transmitter(uint _uId, bool _bIdCyvelix,
                                                 string _sTitre,
                                                 string _sCivilité,
                                                 string _sPrénom,
                                                 string _sNom,
                                                 string _sEmail,
                                                 string _sTéléphone)
        {
            if (_bIdCyvelix)
            {
                uIdCyvelix = _uId;
            }
            else
            {
                uId = _uId;
            }
            sTitre = _sTitre;
            sCivilité = _sCivilité;
            sPrénom = _sPrénom;
            sNom = _sNom;
            sEMail = _sEmail;
            sTél = _sTéléphone;
        }
        /// <summary>
        /// Utilisation de la propriété booléenne  VérificationFaite
        /// </summary>
        [DataMember()]
        public bool VérificationFaite
        {
            get { return this.bVérificationFaite; }
            set { this.bVérificationFaite = value; }
        }

        /// <summary>
        /// Utilisation de la propriété booléenne  bStatutOK
        /// </summary>
        [DataMember()]
        public bool StatutOK
        {
            get { return this.bStatutOK; }
            set { this.bStatutOK = value; }
        }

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
        /// Utilisation de la propriété qui determine l'action à réaliser
        /// </summary>
        [DataMember()]
        public enumAction Action
        {
            get { return this.eAction; }
            set { this.eAction = value; }
        }

        /// <summary>
        /// Utilisation de la propriété uIdCyvelix
        /// </summary>
        [DataMember()]
        public uint IdCyvelix
        {
            get { return this.uIdCyvelix; }
            set { this.uIdCyvelix = value; }
        }

        /// <summary>
        /// L'Id est declaré en tant que uinteger.
        /// </summary>
        [DataMember()]
        public uint Id
        {
            get { return this.uId; }
            set
            {
                this.uId = value;
            }
        }

        /// <summary>
        /// Utilisation de la propriété sTitre
        /// </summary>
        [DataMember()]
        public string Titre
        {
            get { return this.sTitre; }
            set { this.sTitre = value; }
        }
        /// <summary>
        /// Utilisation de la propriété sCivilité
        /// </summary>
        [DataMember()]
        public string Civilité
        {
            get { return this.sCivilité; }
            set { this.sCivilité = value; }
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
        /// Utilisation de la propriété sUserName
        /// </summary>
        [DataMember()]
        public string UserName
        {
            get { return this.sUserName; }
            set { this.sUserName = value; }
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
        /// Utilisation de la propriété nbSMS
        /// </summary>
        [DataMember()]
        public uint NbSMS
        {
            get { return this.nbSMS; }
            set { this.nbSMS = value; }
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
        /// Utilisation de la propriété sLogin
        /// </summary>
        [DataMember()]
        public string Login
        {
            get { return this.sLogin; }
            set { this.sLogin = value; }
        }

        /// <summary>
        /// Utilisation de la propriété sPsw
        /// </summary>
        [DataMember()]
        public string Psw
        {
            get { return this.sPsw; }
            set { this.sPsw = value; }
        }

        /// <summary>
        /// Utilisation de la propriété nbPayés
        /// </summary>
        [DataMember()]
        public int NbPayés
        {
            get { return this.nbPayés; }
            set { this.nbPayés = value; }
        }

        /// <summary>
        /// Utilisation de la propriété nbSoumis
        /// </summary>
        [DataMember()]
        public int NbSoumis
        {
            get { return this.nbSoumis; }
            set { this.nbSoumis = value; }
        }

        /// <summary>
        /// Utilisation de la propriété nbSupprimés
        /// </summary>
        [DataMember()]
        public int NbSupprimés
        {
            get { return this.nbSupprimés; }
            set { this.nbSupprimés = value; }
        }

    }
}

/*
 * Holds one SMS account record (ID, first and last name, phone, SMS quota, sent count, login and
 * password) together with a text result in Msg. An instance is either left empty, copied from
 * another one, or loaded by ID through ChargeConfigurationSMS. Loading goes through FetchCompte
 * and writing through UpdateCompte; their bool result decides whether Msg gets a multi-line
 * summary of the account or an error text carrying the reason from the out parameter. The summary
 * text includes the login and password values.
 */
using System;
using System.Runtime.Serialization;

namespace PeltaTro.Sms
{
	[DataContract()]
	public class ConfigurationSMS
	{
		/// <summary>
		/// Result text of the last load or write; starts empty rather than null, so Msg can be read
		/// before either method runs.
		/// </summary>
		string sMsg = string.Empty;
		int nID;
		string sNom = string.Empty;
		string sPrénom= string.Empty;
		string sTéléphone= string.Empty;
		int nMaxSMS;
		int nbEnvoyés;
		string sLogin= string.Empty;
		string sPassWord= string.Empty;

		public ConfigurationSMS()
		{
		}
		/// <summary>
		/// Delegates to ChargeConfigurationSMS, so Msg already holds the load outcome once
		/// construction returns.
		/// </summary>
		public ConfigurationSMS(int nID)
		{
			this.ChargeConfigurationSMS(nID);
		}
		/// <summary>
		/// Copies every backing field through the other instance's public properties, so later
		/// edits to either object leave the other unchanged; a null argument throws on the first
		/// property read.
		/// </summary>
		public ConfigurationSMS(ConfigurationSMS compte)
		{
			this.sMsg = compte.Msg;
			this.nID = compte.ID;
			this.sNom = compte.Nom;
			this.sPrénom = compte.Prénom;
			this.sTéléphone = compte.Téléphone;
			this.nMaxSMS = compte.MaxSMS;
			this.nbEnvoyés = compte.NbEnvoyés;
			this.sLogin = compte.Login;
			this.sPassWord = compte.PassWord;
		}
	
		/// <summary>
		/// The ID is stored before the fetch, so it is kept even when the fetch fails. On success
		/// the summary is built from the fields as they stand at that moment; for example, ID 12
		/// gives a text that starts with "Compte de 12 pour". On failure, the error text from
		/// FetchCompte appears between brackets.
		/// </summary>
		public void ChargeConfigurationSMS (int nID)
		{
			this.nID = nID;
			string sErreur;

			if (this.FetchCompte(nID, out sErreur))
			{
				this.sMsg = String.Format ("Compte de {0} pour {1} {2}\nTél: {3}\nMax SMS: {4}\nSMS envoyés: {5}\nLogin: {6}\npsw: {7}.\n",
					nID, this.sPrénom, this.sNom, 
					this.sTéléphone, this.nMaxSMS, this.nbEnvoyés, 
					this.sLogin, this.sPassWord);
			}
			else
			{
				this.sMsg = "Erreur de lecture du compte pour le praticien " + nID.ToString () + " : [" + sErreur + "]";
			}
		}
		/// <summary>
		/// Only Msg on this instance changes here. The success summary is read from cpt's fields,
		/// but the error branch prints this instance's ID, which can differ from cpt.ID.
		/// </summary>
		public void EcritCompte (ConfigurationSMS cpt)
		{
			string sErreur;

			if (this.UpdateCompte(cpt, out sErreur))
			{
				this.sMsg = String.Format ("**Mise à jour du compte de {0} pour {1} {2}\nTél: {3}\nMax SMS: {4}\nSMS envoyés: {5}\nLogin: {6}\npsw: {7}.\n",
					cpt.nID, cpt.sPrénom, cpt.sNom, 
					cpt.sTéléphone, cpt.nMaxSMS, cpt.nbEnvoyés, 
					cpt.sLogin, cpt.sPassWord);
			}
			else
			{
				this.sMsg = "Erreur de mise à jour du compte pour le praticien " + nID.ToString () + " : [" + sErreur + "]";
			}
		}
		/// <summary>
		/// Contract used by the callers: true means the fetch worked; on false, sErreur holds the
		/// reason that ChargeConfigurationSMS puts into Msg. The out parameter is set to empty
		/// before returning.
		/// </summary>
		protected bool FetchCompte (int nID, out string sErreur)
		{
			sErreur = string.Empty;
			return true;
		}

		/// <summary>
		/// Same contract as FetchCompte; EcritCompte reads the bool and the error text.
		/// </summary>
		protected bool UpdateCompte (ConfigurationSMS compte, out string sErreur)
		{
			sErreur = string.Empty;
			return true;
		}




		[DataMember()]
        public string Msg
        {
            get
            {
                return this.sMsg;
            }
            set
            {
                this.sMsg = value;
            }
        }
        [DataMember()]
        public string PassWord
        {
            get
            {
                return this.sPassWord;
            }
            set
            {
                this.sPassWord = value;
            }
        }
        [DataMember()]
        public string Login
        {
            get
            {
                return this.sLogin;
            }
            set
            {
                this.sLogin = value;
            }
        }
        [DataMember()]
        public int NbEnvoyés
        {
            get
            {
                return this.nbEnvoyés;
            }
            set
            {
                this.nbEnvoyés = value;
            }
        }
        [DataMember()]
        public int MaxSMS
        {
            get
            {
                return this.nMaxSMS;
            }
            set
            {
                this.nMaxSMS = value;
            }
        }
        [DataMember()]
        public string Nom
        {
            get
            {
                return this.sNom;
            }
            set
            {
                this.sNom = value;
            }
        }
        [DataMember()]
        public string Téléphone
        {
            get
            {
                return this.sTéléphone;
            }
            set
            {
                this.sTéléphone = value;
            }
        }
        [DataMember()]
        public string Prénom
        {
            get
            {
                return this.sPrénom;
            }
            set
            {
                this.sPrénom = value;
            }
        }
		[DataMember()]
		public int ID
		{
			get
			{
				return this.nID;
			}
			set
			{
				this.nID = value;
			}
		}
	}
}

/*
 * Data-contract classes carry a text-message request across a service boundary and convert it to
 * internal models. EnvoiSMS bundles one Emetteur, one Destinataire and one SMS. Its ToModel calls
 * each part's ToModel to build an SmsBody made of a Transmitter, a Recipient and a Message. Each
 * part copies its DataMember properties one by one and maps its nested enums through
 * OnlineExtensions. Only members marked DataMember are serialized, so computed properties such as
 * MessagePrédéfini and MultiParties are worked out again from the serialized values.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using PeltaTro.Sms;
using OnlineExtensions = Online.Sms.Remotable.OnlineExtensions;

namespace Online.Sms.Remotable
{
	[DataContract]
	public class Emetteur
	{
		/// <summary>
		/// Builds a new Transmitter field by field. Action goes through ToAction and every other
		/// value is copied as is, so a new DataMember here reaches the model only if it is also
		/// added to this initializer.
		/// </summary>
		public Transmitter ToModel() {
			return new Transmitter() {
				Action = this.Action.ToAction(), Civilité = this.Civilité, Téléphone = this.Téléphone, EMail = this.EMail, Id = this.Id, IdCyvelix = this.IdCyvelix, Login = this.Login, NbPayés = this.NbPayés, NbSMS = this.NbSMS,
				NbSoumis = this.NbSoumis, NbSupprimés = this.NbSupprimés, Nom = this.Nom, Prénom = this.Prénom, Psw = this.Psw, StatutOK = this.StatutOK, Supprimé = this.Supprimé, Titre = this.Titre, UserName = this.UserName,
				VérificationFaite = this.VérificationFaite
			};
		}

		/// <summary>
		/// Destinataire and SMS use this enum too; Ajout is the first member, so an Action that was
		/// never set reads as Ajout.
		/// </summary>
		public enum enumAction
		{
			Ajout,
			Modification,
			Suppression
		}

		private enumAction eAction;
		[DataMember]
		public bool VérificationFaite
		{
			get { return this.bVérificationFaite; }
			set { this.bVérificationFaite = value; }
		}

		[DataMember]
		public bool StatutOK
		{
			get { return this.bStatutOK; }
			set { this.bStatutOK = value; }
		}

		[DataMember]
		public bool Supprimé
		{
			get { return this.bSupprimé; }
			set { this.bSupprimé = value; }
		}

		[DataMember]
		public enumAction Action
		{
			get { return this.eAction; }
			set { this.eAction = value; }
		}

		[DataMember]
		public uint IdCyvelix
		{
			get { return this.uIdCyvelix; }
			set { this.uIdCyvelix = value; }
		}

		[DataMember]
		public uint Id
		{
			get { return this.uId; }
			set
			{
				if (value < 0) { this.uId = 0; }
				this.uId = value;
			}
		}

		[DataMember]
		public string Titre
		{
			get { return this.sTitre; }
			set { this.sTitre = value; }
		}

		[DataMember]
		public string Civilité
		{
			get { return this.sCivilité; }
			set { this.sCivilité = value; }
		}

		[DataMember]
		public string Prénom
		{
			get { return this.sPrénom; }
			set { this.sPrénom = value; }
		}

		[DataMember]
		public string Nom
		{
			get { return this.sNom; }
			set { this.sNom = value; }
		}

		[DataMember]
		public string UserName
		{
			get { return this.sUserName; }
			set { this.sUserName = value; }
		}

		[DataMember]
		public string Téléphone
		{
			get { return this.sTél; }
			set { this.sTél = value; }
		}

		[DataMember]
		public uint NbSMS
		{
			get { return this.nbSMS; }
			set { this.nbSMS = value; }
		}

		[DataMember]
		public string EMail
		{
			get { return this.sEMail; }
			set { this.sEMail = value; }
		}

		[DataMember]
		public string Login
		{
			get { return this.sLogin; }
			set { this.sLogin = value; }
		}

		[DataMember]
		public string Psw
		{
			get { return this.sPsw; }
			set { this.sPsw = value; }
		}

		[DataMember]
		public int NbPayés
		{
			get { return this.nbPayés; }
			set { this.nbPayés = value; }
		}

		[DataMember]
		public int NbSoumis
		{
			get { return this.nbSoumis; }
			set { this.nbSoumis = value; }
		}

		[DataMember]
		public int NbSupprimés
		{
			get { return this.nbSupprimés; }
			set { this.nbSupprimés = value; }
		}

		/// <summary>
		/// Strings start empty rather than null and counts start at zero, so an Emetteur built by a
		/// constructor has no null strings unless a caller passes or assigns one.
		/// </summary>
		private uint uId;
		private uint uIdCyvelix;
		private string sTitre = string.Empty;
		private string sCivilité = string.Empty;
		private string sPrénom = string.Empty;
		private string sNom = string.Empty;
		private string sUserName = string.Empty;
		private string sTél = string.Empty;
		private uint nbSMS = 0;
		private string sEMail = string.Empty;
		private string sLogin = string.Empty;
		private string sPsw = string.Empty;
		private int nbPayés = 0;
		private int nbSoumis = 0;
		private int nbSupprimés = 0;
		private bool bSupprimé = false;
		private bool bStatutOK = false;
		private bool bVérificationFaite = false;

		public Emetteur() { }

		/// <summary>
		/// The flag chooses which identifier receives uId: Emetteur(42, true) sets IdCyvelix to 42
		/// and leaves Id at 0, while Emetteur(42, false) does the reverse.
		/// </summary>
		public Emetteur(uint uId, bool bIdCyvelix)
		{
			if (bIdCyvelix) { this.uIdCyvelix = uId; }
			else { this.uId = uId; }
		}

		/// <summary>
		/// Uses the same identifier choice as the two-argument constructor, then assigns the
		/// contact strings as given, so null arguments replace the empty-string defaults with null.
		/// </summary>
		public Emetteur(uint _uId, bool _bIdCyvelix, string _sTitre, string _sCivilité, string _sPrénom, string _sNom, string _sEmail, string _sTéléphone)
		{
			if (_bIdCyvelix)
			{
				this.uIdCyvelix = _uId;
			}
			else
			{
				this.uId = _uId;
			}
			this.sTitre = _sTitre;
			this.sCivilité = _sCivilité;
			this.sPrénom = _sPrénom;
			this.sNom = _sNom;
			this.sEMail = _sEmail;
			this.sTél = _sTéléphone;
		}
	}

	/// <summary>
	/// Wire contract for the recipient of a text message; IdClient is a long while idClientCyvelix
	/// is a uint, and both are copied into Recipient.
	/// </summary>
	[DataContract]
	public class Destinataire
    {
		/// <summary>
		/// Copies every DataMember into a new Recipient and maps Action through ToAction; IdClient
		/// and idClientCyvelix keep separate values.
		/// </summary>
		public Recipient ToModel() {
			return new Recipient() {
				Action = this.Action.ToAction(), Civilité = this.Civilité, DélaisDeRappel = this.DélaisDeRappel, EMail = this.EMail, IdClient = this.IdClient, idClientCyvelix = this.idClientCyvelix, Libre1 = this.Libre1, Libre2 = this.Libre2, Libre3 = this.Libre3,
				Nom = this.Nom, Prénom = this.Prénom, Supprimé = this.Supprimé, Téléphone = this.Téléphone
			};
		}

		[DataMember]
		public bool Supprimé
		{
			get { return this.bSupprimé; }
			set { this.bSupprimé = value; }
		}

		[DataMember]
		public Emetteur.enumAction Action
		{
			get { return this.eAction; }
			set { this.eAction = value; }
		}

		[DataMember]
		public string Téléphone
		{
			get { return this.sTél; }
			set { this.sTél = value; }
		}

		[DataMember]
		public uint idClientCyvelix
		{
			get { return this.uidClientCyvelix; }
			set { this.uidClientCyvelix = value; }
		}

		[DataMember]
		public long IdClient
		{
			get { return this.iIdClient; }
			set { this.iIdClient = value; }
		}

		[DataMember]
		public string Civilité
		{
			get { return this.sCiv; }
			set { this.sCiv = value; }
		}

		[DataMember]
		public string Prénom
		{
			get { return this.sPrénom; }
			set { this.sPrénom = value; }
		}

		[DataMember]
		public string Nom
		{
			get { return this.sNom; }
			set { this.sNom = value; }
		}

		[DataMember]
		public string EMail
		{
			get { return this.sEMail; }
			set { this.sEMail = value; }
		}

		[DataMember]
		public string Libre1
		{
			get { return this.sLibre1; }
			set { this.sLibre1 = value; }
		}

		[DataMember]
		public string Libre2
		{
			get { return this.sLibre2; }
			set { this.sLibre2 = value; }
		}

		[DataMember]
		public string Libre3
		{
			get { return this.sLibre3; }
			set { this.sLibre3 = value; }
		}

		[DataMember]
		public int DélaisDeRappel
		{
			get { return this.nDélaisDeRappel; }
			set { this.nDélaisDeRappel = value; }
		}

		/// <summary>
		/// As in Emetteur, strings start empty and numbers at zero; eAction has no initializer, so
		/// it holds Ajout until it is assigned.
		/// </summary>
		private Emetteur.enumAction eAction;
		private long iIdClient = 0;
		private uint uidClientCyvelix = 0;
		private string sTél = string.Empty;
		private string sCiv = string.Empty;
		private string sPrénom = string.Empty;
		private string sNom = string.Empty;
		private string sEMail = string.Empty;
		private string sLibre1 = string.Empty;
		private string sLibre2 = string.Empty;
		private string sLibre3 = string.Empty;
		private int nDélaisDeRappel = 0;
		private bool bSupprimé = false;

		public Destinataire()
		{ }

		public Destinataire(string sTél) { this.sTél = sTél; }
		/// <summary>
		/// The int is cast to uint without a check; in the default unchecked context a negative
		/// value wraps, so -1 becomes 4294967295.
		/// </summary>
		public Destinataire(int nidClientCyvelix) { this.idClientCyvelix = (uint)nidClientCyvelix; }
		/// <summary>
		/// Sets the telephone, idClientCyvelix and contact fields only; IdClient, DélaisDeRappel,
		/// Supprimé and Action keep their defaults.
		/// </summary>
		public Destinataire(string sTél, uint uidClientCyvelix, string sCiv, string sPrénom, string sNom, string sEMail, string sLibre1, string sLibre2, string sLibre3)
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
	}

	[DataContract]
	public class SMS
	{

		/// <summary>
		/// Builds a Message from this contract; Duration_minutes and FauteuilIndex are always null
		/// here, and Type comes from SmsType.Parse applied to TypePrédéfini. Rid and sRid, Sid and
		/// sSid, Statut and sStatut, and PasDeConnexion and bPasDeCnx each read the same storage,
		/// so both members of each pair carry the same value.
		/// </summary>
		public Message ToModel() {
			return new Message() {
				Action = this.Action.ToAction(), AncienneDate = this.AncienneDate, bPasDeCnx = this.bPasDeCnx, CodePrédéfini = this.CodePrédéfini, DateEnvoiProgrammé = this.DateEnvoiProgrammé, DateRendezVous = this.DateRendezVous,
				Duration_minutes = null, FauteuilIndex = null, Encodage = this.Encodage.ToEncodage(), IdSMS = this.IdSMS, MessageDifféré = this.MessageDifféré, ModeFlash = this.ModeFlash, NbPayés = this.NbPayés, NbSoumis = this.NbSoumis,
				NbTentatives = this.NbTentatives, NombreDeParties = this.NombreDeParties, PasDeConnexion = this.PasDeConnexion, Rid = this.Rid, Sid = this.Sid, sRid = this.sRid, sSid = this.sSid, sStatut = this.sStatut,
				Statut = this.Statut, StatutLogique = this.StatutLogique, Texte = this.Texte, Type = SmsType.Parse(this.TypePrédéfini),
			};
		}

		[DataMember]
		public int StatutLogique
		{
			get { return nStatutLogique; }
			set { this.nStatutLogique = value; }
		}
		[DataMember]
		public int NbTentatives
		{
			get { return this.nbTentatives; }
			set { this.nbTentatives = value; }
		}

		[DataMember]
		public long IdSMS
		{
			get { return this.idSMS; }
			set { this.idSMS = value; }
		}

		[DataMember]
		public Emetteur.enumAction Action
		{
			get { return this.eAction; }
			set { this.eAction = value; }
		}

		[DataMember]
		public bool ModeFlash
		{
			get { return this.bFlash; }
			set { this.bFlash = value; }
		}

		[DataMember]
		public string Texte
		{
			get { return this.sTexte; }
			set { this.sTexte = value; }
		}

		[DataMember]
		public bool MessageDifféré
		{
			get { return this.bDifféré; }
			set { this.bDifféré = value; }
		}

		[DataMember]
		public DateTime DateRendezVous
		{
			get { return this.dtRendezVous; }
			set { this.dtRendezVous = value; }
		}

		[DataMember]
		public DateTime DateEnvoiProgrammé
		{
			get { return this.dtEnvoiProgrammé; }
			set { this.dtEnvoiProgrammé = value; }
		}

		[DataMember]
		public DateTime AncienneDate
		{
			get { return this.dtAncienne; }
			set { this.dtAncienne = value; }
		}

		public bool MessagePrédéfini
		{
			// True when either a code or a type is set; a null type counts as not set.
			get { return this.uCodePrédéfini > 0 || !string.IsNullOrEmpty(sTypePrédéfini); }
		}

		[DataMember]
		public string TypePrédéfini
		{
			get { return this.sTypePrédéfini; }
			set { this.sTypePrédéfini = value; }
		}

		[DataMember]
		public uint CodePrédéfini
		{
			get { return this.uCodePrédéfini; }
			set { this.uCodePrédéfini = value; }
		}

		/// <summary>
		/// Derived from NombreDeParties and not serialized: 0 or 1 gives false, and 2 or more gives
		/// true.
		/// </summary>
		public bool MultiParties
		{
			get { return this.uNbParties > 1; }
		}

		[DataMember]
		public uint NombreDeParties
		{
			get { return this.uNbParties; }
			set { this.uNbParties = value; }
		}

		/// <summary>
		/// ToEncodage maps each member to its namesake in Message.enumEncodage; eEncodage starts as
		/// GSM.
		/// </summary>
		public enum enumEncodage
		{
			GSM,
			UTF16
		}

		[DataMember]
		public enumEncodage Encodage
		{
			get { return this.eEncodage; }
			set { this.eEncodage = value; }
		}

		[DataMember]
		public string Rid
		{
			get { return this.sRid; }
			set { this.sRid = value; }
		}

		[DataMember]
		public string Sid
		{
			get { return this.sSid; }
			set { this.sSid = value; }
		}

		[DataMember]
		public string Statut
		{
			get { return this.sStatut; }
			set { this.sStatut = value; }
		}

		[DataMember]
		public bool PasDeConnexion
		{
			get { return this.bPasDeCnx; }
			set { this.bPasDeCnx = value; }
		}

		[DataMember]
		public uint NbPayés
		{
			get { return this.uNbPayés; }
			set { this.uNbPayés = value; }
		}

		[DataMember]
		public uint NbSoumis
		{
			get { return this.uNbSoumis; }
			set { this.uNbSoumis = value; }
		}

		private Emetteur.enumAction eAction;
		private long idSMS = 0;
		private bool bFlash = false;
		private string sTexte = string.Empty;
		private bool bDifféré = false;
		/// <summary>
		/// Dates start at DateTime.MinValue, and ToModel passes that value on unchanged when no
		/// date was set.
		/// </summary>
		private DateTime dtRendezVous = DateTime.MinValue;
		private DateTime dtEnvoiProgrammé = DateTime.MinValue;
		private DateTime dtAncienne = DateTime.MinValue;
		private string sTypePrédéfini = string.Empty;
		private uint uCodePrédéfini = 0;
		/// <summary>
		/// Starts at 1, so MultiParties stays false until a caller sets more parts.
		/// </summary>
		private uint uNbParties = 1;
		/// <summary>
		/// Starts at -1 rather than 0, so a new SMS reports NbTentatives as -1 until a value is
		/// set.
		/// </summary>
		private int nbTentatives = -1;
		/// <summary>
		/// Public fields behind Rid, Sid, Statut and PasDeConnexion; they have no DataMember of
		/// their own, so they reach the wire only through those properties.
		/// </summary>
		public string sRid = null;
		public string sSid = null;
		public string sStatut = null;
		public bool bPasDeCnx = false;
		private uint uNbPayés = 0;
		private uint uNbSoumis = 0;
		private int nStatutLogique = 0;
		private enumEncodage eEncodage = enumEncodage.GSM;



		public SMS()
		{ }

		/// <summary>
		/// Leaves NombreDeParties at 1 and CodePrédéfini at 0, so MessagePrédéfini depends only on
		/// sTypePrédéfini being non-empty.
		/// </summary>
		public SMS(bool bFlash, string sTexte, bool bDifféré, DateTime dtEnvoiProgrammé, string sTypePrédéfini)
		{
			this.bFlash = bFlash;
			this.sTexte = sTexte;
			this.bDifféré = bDifféré;
			this.dtEnvoiProgrammé = dtEnvoiProgrammé;
			this.sTypePrédéfini = sTypePrédéfini;
		}

		/// <summary>
		/// Same as the five-argument constructor, but it also sets the part count that drives
		/// MultiParties.
		/// </summary>
		public SMS(bool bFlash, string sTexte, bool bDifféré, DateTime dtEnvoiProgrammé, string sTypePrédéfini, uint uNbParties)
		{
			this.bFlash = bFlash;
			this.sTexte = sTexte;
			this.bDifféré = bDifféré;
			this.dtEnvoiProgrammé = dtEnvoiProgrammé;
			this.sTypePrédéfini = sTypePrédéfini;
			this.uNbParties = uNbParties;
        }
    }

	/// <summary>
	/// KnownType registers the three part types with the data-contract serializer.
	/// </summary>
	[DataContract]
	[KnownType(typeof(Emetteur))]
	[KnownType(typeof(Destinataire))]
	[KnownType(typeof(SMS))]
	public class EnvoiSMS
	{
		/// <summary>
		/// All three parts must be set, because each one is dereferenced to call its ToModel; a
		/// null Emetteur, Destinataire or Sms throws NullReferenceException.
		/// </summary>
		public SmsBody ToModel() {
			return new SmsBody() {
				Destinataire = this.Destinataire.ToModel(), Emetteur = this.Emetteur.ToModel(), Sms = this.Sms.ToModel()
			}; 
		}


		/// <summary>
		/// Private and not a DataMember, so this status is never serialized.
		/// </summary>
		private enum enumStatut { EnvoiOK, EnvoiErreur };

		private Emetteur emetteur;
		private Destinataire destinataire;
		private SMS sms;
		private enumStatut eStatut;

		[DataMember]
		public Emetteur Emetteur
		{
			get
			{
				return emetteur;
			}
			set
			{
				emetteur = value;
			}
		}

		[DataMember]
		public Destinataire Destinataire
		{
			get
			{
				return destinataire;
			}
			set
			{
				destinataire = value;
			}
		}

		[DataMember]
		public SMS Sms
		{
			get
			{
				return sms;
			}
			set
			{
				sms = value;
			}
		}

		private enumStatut Statut { get { return eStatut; } set { this.eStatut = value; } }

		public EnvoiSMS()
		{
		}

		/// <summary>
		/// Stores the three references as given, so later changes to those objects show through
		/// this EnvoiSMS.
		/// </summary>
		public EnvoiSMS(Emetteur emetteur, Destinataire destinataire, SMS sms)
		{
			this.emetteur = emetteur;
			this.destinataire = destinataire;
			this.sms = sms;
		}
	}

	/// <summary>
	/// Translate the wire enums into the model enums by member name; the ToModel methods above call
	/// them.
	/// </summary>
	public static class OnlineExtensions {
		/// <summary>
		/// Each named member maps to its namesake; a value outside the three, which a cast can
		/// produce, falls back to Ajout.
		/// </summary>
		public static Transmitter.enumAction ToAction(this Emetteur.enumAction x) {
			switch(x) {
				case Emetteur.enumAction.Ajout:
					return Transmitter.enumAction.Ajout;
				case Emetteur.enumAction.Modification:
					return Transmitter.enumAction.Modification;
				case Emetteur.enumAction.Suppression:
					return Transmitter.enumAction.Suppression;
            }
			return Transmitter.enumAction.Ajout;
        }
		/// <summary>
		/// GSM and UTF16 map to their namesakes; any other numeric value falls back to GSM.
		/// </summary>
		public static Message.enumEncodage ToEncodage(this SMS.enumEncodage x) {
			switch(x) {
				case SMS.enumEncodage.GSM:
					return Message.enumEncodage.GSM;
				case SMS.enumEncodage.UTF16:
					return Message.enumEncodage.UTF16;
			}
			return Message.enumEncodage.GSM;
		}
	}

}

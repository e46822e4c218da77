/*
 * Describes one SMS and the reminder settings around it. Message holds the text, the flash and
 * deferred flags, the appointment and schedule dates, the predefined code or type, the part count,
 * the encoding, the Rid, Sid and Statut strings, and the counters. MessagePrédéfini and
 * MultiParties are derived from the fields and carry no DataMember. SmsConfiguration pairs an
 * Account with a RemindConfiguration. RemindConfiguration's Services array holds
 * IRemindServiceConfiguration objects, and each of those identifies itself through a fixed Service
 * constant and carries its own delay default.
 */
using System;
using System.Runtime.Serialization;

namespace PeltaTro.Sms
{
    [DataContract()]
    public class Message
    {
        [DataMember()]
		public int StatutLogique
		{
			get
			{
				return this.nStatutLogique;
			}
			set
			{
				this.nStatutLogique = value;
			}
		}
        /// <summary>
        /// Backed by a field that starts at -1, not 0, so a never-set count differs from an
        /// explicit zero.
        /// </summary>
        [DataMember()]
        public int NbTentatives
        {
            get
            {
                return this.nbTentatives;
            }
            set
            {
                this.nbTentatives = value;
            }
        }
        [DataMember()]
        public long IdSMS
		{
			get
			{
				return this.idSMS;
			}
			set
			{
				this.idSMS = value;
			}
		}
		[DataMember()]
		public Transmitter.enumAction Action
		{
			get
			{
				return this.eAction;
			}
			set
			{
				this.eAction = value;
			}
		}
		[DataMember()]
		public bool ModeFlash// Type of message
		{
			get
			{
				return this.bFlash;
			}
			set
			{
				this.bFlash = value;
			}
		}

        /// <summary>
        /// Starts empty, but the constructors assign whatever they are given, null included.
        /// </summary>
        [DataMember()]
        public string Texte { get => sTexte; set => sTexte = value; }
        private string sTexte = string.Empty;

        [DataMember()]
        public bool MessageDifféré
        {
            get
            {
                return bDifféré;
            }
            set
            {
                bDifféré = value;
            }
        }
		
		/// <summary>
		/// Defaults to DateTime.MinValue, not the current time, so an unassigned date can be
		/// detected by comparing against MinValue; the same holds for the other two dates.
		/// </summary>
		[DataMember()]
		public DateTime DateRendezVous
		{
			get
			{
				return this.dtRendezVous;
			}
			set
			{
				this.dtRendezVous = value;
			}
		}

        [DataMember()]
        public DateTime DateEnvoiProgrammé
        {
            get
            {
                return this.dtEnvoiProgrammé;
            }
            set
            {
                this.dtEnvoiProgrammé = value;
            }
        }
        [DataMember()]
        public DateTime AncienneDate
        {
            get
            {
                return this.dtAncienne;
            }
            set
            {
                this.dtAncienne = value;
            }
        }

        /// <summary>
        /// Computed only and not serialized. It is true when the code is above zero or the type
        /// string is non-empty: code 0 with type "" gives false, code 3 gives true, and code 0 with
        /// type "x" gives true.
        /// </summary>
        public bool MessagePrédéfini
		{
			get
			{
				return this.uCodePrédéfini > 0 || !string.IsNullOrEmpty(this.sTypePrédéfini);
			}
		}

		[DataMember()]
		public uint CodePrédéfini
		{
			get
			{
				return this.uCodePrédéfini;
			}
			set
			{
				this.uCodePrédéfini = value;
			}
		}
        [DataMember()]
        public long? PreferModelId
        {
            get
            {
                return this.preferModelId;
            }
            set
            {
                this.preferModelId = value;
            }
        }

        /// <summary>
        /// Computed from NombreDeParties: the default of 1 gives false, 2 gives true, and 0 also
        /// gives false.
        /// </summary>
        public bool MultiParties
		{
			get
			{
				return this.uNbParties > 1;
			}
		}

        [DataMember()]
        public int? Duration_minutes { get; set; }

        [DataMember()]
        public int? FauteuilIndex { get; set; }

        [DataMember()]
        public uint NombreDeParties
		{
			get
			{
				return this.uNbParties;
			}
			set
			{
				this.uNbParties = value;
			}
		}

        /// <summary>
        /// Has no property; only the constructors set it, and it shows only through
        /// MessagePrédéfini.
        /// </summary>
        private string sTypePrédéfini = string.Empty;
        private uint uNbParties = 1;

        /// <summary>
        /// Defaults to value 0, which is GSM.
        /// </summary>
        private enumEncodage eEncodage;
		/// <summary>
		/// GSM_7BIT is an alias with the same value as GSM, so a switch cannot have separate cases
		/// for the two names.
		/// </summary>
		public enum enumEncodage
		{
			GSM = 0,
			UTF16 = 1,
			GSM_7BIT = GSM,
        }

        [DataMember()]
        public Message.enumEncodage Encodage
        {
            get
            {
                return this.eEncodage;
            }
            set
            {
                this.eEncodage = value;
            }
        }

        /// <summary>
        /// Backed by the public field sRid, which starts null; Sid and Statut work the same way.
        /// </summary>
        [DataMember()]
        public string Rid
        {
            get
            {
                return this.sRid;
            }
            set
            {
                this.sRid = value;
            }
        }

        [DataMember()]
        public string Sid
        {
            get
            {
                return this.sSid;
            }
            set
            {
                this.sSid = value;
            }
        }

        [DataMember()]
        public string Statut
        {
            get
            {
                return this.sStatut;
            }
            set
            {
                this.sStatut = value;
            }
        }

        // POSSIBILITE DE TEST SANS CONNEXION SERVEUR
        [DataMember()]
        public bool PasDeConnexion
        {
            get
            {
                return this.bPasDeCnx;
            }
            set
            {
                this.bPasDeCnx = value;
            }
        }

        [DataMember()]
        public uint NbPayés
        {
            get
            {
                return this.uNbPayés;
            }
            set
            {
                this.uNbPayés = value;
            }
        }
        [DataMember()]
        public uint NbSoumis
        {
            get
            {
                return this.uNbSoumis;
            }
            set
            {
                this.uNbSoumis = value;
            }
        }
        [DataMember()]
        public ESmsType Type
        {
            get
            {
                return this.msgType;
            }
            set
            {
                this.msgType = value;
            }
        }



        private Transmitter.enumAction eAction;
		private bool bFlash;
		private long idSMS;
		private bool bDifféré;
		private System.DateTime dtRendezVous = System.DateTime.MinValue;
        private System.DateTime dtEnvoiProgrammé = System.DateTime.MinValue;
        private System.DateTime dtAncienne = System.DateTime.MinValue;

        /// <summary>
        /// Public fields, so they can be changed directly as well as through Rid, Sid and Statut.
        /// </summary>
        public string sRid;
        public string sSid;
        public string sStatut;

        // POSSIBILITE DE TEST SANS CONNEXION SERVEUR
        public bool bPasDeCnx;

        private uint uCodePrédéfini;

        private ESmsType msgType;
        /// <summary>
        /// Null until set; PreferModelId exposes it unchanged.
        /// </summary>
        private System.Nullable<long> preferModelId = null;
        private uint uNbPayés;
        private uint uNbSoumis;
        

        // STATUT LOGIQUE DU MESSAGE
        private int nStatutLogique;
        // NOMBRE DE TENTATIVES POUR ENVOYER LE MESSAGE
        private int nbTentatives = -1;

        public Message()
        {
        }
        /// <summary>
        /// Leaves uNbParties at its default of 1. The overload below also sets the part count, and
        /// passing 0 there makes MultiParties false.
        /// </summary>
        public Message(bool bFlash, string sTexte, bool bDifféré, DateTime dtEnvoiProgrammé, string sTypePrédéfini)
        {
            this.bFlash = bFlash;
            this.sTexte = sTexte;
            this.bDifféré = bDifféré;
            this.dtEnvoiProgrammé = dtEnvoiProgrammé;
            this.sTypePrédéfini = sTypePrédéfini;
        }
        public Message(bool bFlash, string sTexte, bool bDifféré, DateTime dtEnvoiProgrammé, string sTypePrédéfini, uint uNbParties)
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
    /// Groups an account with its reminder configuration.
    /// </summary>
    public class SmsConfiguration
    {
        public Account Account { get; set; }
        public RemindConfiguration Configuration { get; set; }
    }

    /// <summary>
    /// Services holds one configuration object per reminder service, each identified by its Service
    /// string.
    /// </summary>
    public class RemindConfiguration
    {
        public bool Activ { get; set; }

        public IRemindServiceConfiguration[] Services { get; set; }

        public int SmsConfig { get; set; }

        public int SmsModeRdv { get; set; }

        public bool SendToNextAppointments { get; set; }

        public bool ApplyRule { get; set; }

        public int MinimizeSendingByDurationThreshold_minute { get; set; }
    }

    /// <summary>
    /// Service is fixed by the class, so the concrete type alone decides which service an entry
    /// stands for. Activ starts false, and the delay defaults to 15 minutes.
    /// </summary>
    public class ConfirmationServiceConfiguration : IRemindServiceConfiguration
    {
        private bool _activ;

        public string Service
        {
            get
            {
                return RemindService.CONFIRMATION;
            }
        }

        public bool Activ
        {
            get
            {
                return this._activ;
            }
            set
            {
                this._activ = value;
            }
        }

        public int ConfirmationDelay_minute { get; set; } = 15;
    }

    /// <summary>
    /// Activ starts false, and the delay defaults to 7 hours.
    /// </summary>
    public class FirstReminderServiceConfiguration : IRemindServiceConfiguration
    {
        private bool _activ;

        public string Service
        {
            get
            {
                return RemindService.FIRST_REMINDER;
            }
        }

        public bool Activ
        {
            get
            {
                return this._activ;
            }
            set
            {
                this._activ = value;
            }
        }

        public int Delay_hour { get; set; } = 7;
    }

    /// <summary>
    /// Activ starts false, and the delay defaults to 7 * 24 = 168 hours.
    /// </summary>
    public class LastReminderServiceConfiguration : IRemindServiceConfiguration
    {
        private bool _activ;

        public string Service
        {
            get
            {
                return RemindService.LAST_REMINDER;
            }
        }

        public bool Activ
        {
            get
            {
                return this._activ;
            }
            set
            {
                this._activ = value;
            }
        }

        public int Delay_hour { get; set; } = 7 * 24;
    }
}

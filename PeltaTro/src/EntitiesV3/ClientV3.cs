using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

using Newtonsoft.Json;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Entité représentant un patient dans CyvelixV2
    /// </summary>
    public class ClientV3
	{
		/// <summary>
		/// Numéro du client
		/// </summary>
		[MaxLength(6)]
		[CaldelixConversion("numPerso")]
        public string NumeroClient { get; set; }

		/// <summary>
		/// Etat civil du client
		/// </summary>
		[CaldelixConversion("etCiv")]
        public EtatCivilV3 EtatCivil { get; set; }

		/// <summary>
		/// Numéro du cabinet
		/// </summary>
		[CaldelixConversion("cabinet")]
        public ushort NumeroCabinet { get; set; }

		/// <summary>
		/// Numéro d'inscription au Répertoire des Personnes Physiques
		/// </summary>
		[MaxLength(6)]
		[CaldelixConversion("snir")]
        public string SNIR { get; set; }

		/// <summary>
		/// Code du choix de la teinte des dents
		/// </summary>
		[MaxLength(5)]
		[CaldelixConversion("teinte")]
		public string TeinteDents { get; set; }

		/// <summary>
		/// Contre-indications médicales
		/// </summary>
		[MaxLength(8)]
		[CaldelixConversion("contrInd")]
        public string ContreIndication { get; set; }

		/// <summary>
		/// Liste des jours de rappel
		/// </summary>
		[CaldelixConversion("dateRV", "heureRV", CaldelixTypeV3 = "DATE_HEURE_RV")]
        [MaxLength(10)]
        public List<DateTime> ListeDateHeureRV { get; set; }

		/// <summary>
		/// Cabinet des RV
		/// </summary>
		[CaldelixConversion("cabinetRV")]
		[MaxLength(10)]
		public List<char> CabinetRV { get; set; }

		/// <summary>
		/// Références planches radiographiques en attente 
		/// </summary>
		[CaldelixConversion("plancheRadio")]
		[MaxLength(20)]
		public List<ushort> PlancheRadio { get; set; }

		/// <summary>
		/// Référence de l'image scannée associée au patient
		/// </summary>
		[CaldelixConversion("ImgScan")]
        public ushort ImgScan { get; set; }

		/// <summary>
		/// Adresse
		/// </summary>
		[MaxLength(30)]
		[CaldelixConversion("adresse1")]
		public string Adresse1 { get; set; }

		/// <summary>
		/// Adresse (suite)
		/// </summary>
		[MaxLength(30)]
		[CaldelixConversion("adresse2")]
		public string Adresse2 { get; set; }

		/// <summary>
		/// Code postal
		/// </summary>
		[MaxLength(5)]
		[CaldelixConversion("codePost")]
		public string CodePostal { get; set; }

		/// <summary>
		/// Ville
		/// </summary>
		[MaxLength(30)]
		[CaldelixConversion("ville")]
		public string Ville { get; set; }

		/// <summary>
		/// Téléphone personnel
		/// </summary>
		[MaxLength(18)]
		[CaldelixConversion("telPers")]
		public string TelephonePerso { get; set; }

		/// <summary>
		/// Téléphone professionnel
		/// </summary>
		[MaxLength(18)]
		[CaldelixConversion("telProf")]
		public string TelephoneProf { get; set; }

		/// <summary>
		/// Profession
		/// </summary>
		[MaxLength(15)]
		[CaldelixConversion("profes")]
		public string Profession { get; set; }

		/// <summary>
		/// Cod CMU
		/// </summary>
		[CaldelixConversion("CMUFlag")]
		[CaldelixConversionReverseBoolean(TrueValue="O", FalseValue="N")]
		public bool EstCMU { get; set; }

		/// <summary>
		/// Tiers payant
		/// </summary>
		[CaldelixConversion("tierP")]
		public bool EstTiersPayant { get; set; }

		/// <summary>
		/// Numéro de sécurité sociale
		/// </summary>
		[MaxLength(20)]
		[CaldelixConversion("numSS")]
		public string NumeroSS { get; set; }

		/// <summary>
		/// Taux de remboursement régime de base Soin
		/// </summary>
		[CaldelixConversion("ssTauxS", CaldelixTypeV3 = "JTAUX")]
		public Decimal TauxRembSecuSoin { get; set; }

		/// <summary>
		/// Taux de remboursement régime de base Proth.Adj.
		/// </summary>
		[CaldelixConversion("ssTauxA", CaldelixTypeV3 = "JTAUX")]
        public Decimal TauxRembSecuPrAdj { get; set; }

		/// <summary>
		/// Taux de remboursement régime de base Proth.Conj.
		/// </summary>
		[CaldelixConversion("ssTauxC", CaldelixTypeV3 = "JTAUX")]
        public Decimal TauxRembSecuPrCnj { get; set; }

		/// <summary>
		/// Taux de remboursement mutuelle soin
		/// </summary>
		[CaldelixConversion("muTauxS", CaldelixTypeV3 = "JTAUX")]
		public Decimal TauxRembMutSoin { get; set; }

		/// <summary>
		/// Taux de remboursement mutuelle Proth.Adj.
		/// </summary>
		[CaldelixConversion("muTauxA", CaldelixTypeV3 = "JTAUX")]
		public Decimal TauxRembMtuPrAdj { get; set; }

		/// <summary>
		/// Taux de remboursement mutuelle Proth.Cnj.
		/// </summary>
		[CaldelixConversion("muTauxC", CaldelixTypeV3 = "JTAUX")]
        public Decimal TauxRembMutPrCnj { get; set; }

		/// <summary>
		/// Taux de remboursement tiers payant soin
		/// </summary>
		[CaldelixConversion("tpTauxS", CaldelixTypeV3 = "JTAUX")]
		public Decimal TauxRembTpSoin { get; set; }

		/// <summary>
		/// Taux de remboursement tiers payant Proth.Adj.
		/// </summary>
		[CaldelixConversion("tpTauxA", CaldelixTypeV3 = "JTAUX")]
		public Decimal TauxRembTpPrAdj { get; set; }

		/// <summary>
		/// Taux de remboursement tiers payant Proth.Cnj.
		/// </summary>
		[CaldelixConversion("tpTauxC", CaldelixTypeV3 = "JTAUX")]
		public Decimal TauxRembTpPrCnj { get; set; }

		/// <summary>
		/// Numéro du centre gestionnaire
		/// </summary>
		[CaldelixConversion("numMut")]
		public ushort NumeroMutuelle { get; set; }

		/// <summary>
		/// Nom du Centre Gestionnaire
		/// </summary>
		[MaxLength(30)]
		[CaldelixConversion("mutuel")]
		public string NomMutuelle { get; set; }

		/// <summary>
		/// Date de naissance du patient
		/// </summary>
		[CaldelixConversion("dateNais", CaldelixTypeV3 = "JDATL")]
		public DateTime DateNaissance { get; set; }

		/// <summary>
		/// Date de naissance du patient
		/// </summary>
		[CaldelixConversion("dateNais")]
		public int DateNaissanceSV { get; set; }

		/// <summary>
		/// Date du premier soin effectué
		/// </summary>
		[CaldelixConversion("dateHisto")]
		public DateTime DatePremierSoin { get; set; }

		/// <summary>
		/// Date du dernier soin effectué
		/// </summary>
		[CaldelixConversion("dateDernSoin")]
		public DateTime DateDernierSoin { get; set; }

		/// <summary>
		/// Date du dernier devis
		/// </summary>
		[CaldelixConversion("dateDevis")]
		public DateTime DateDernierDevis { get; set; }

		/// <summary>
		/// Date de la dernière relance
		/// </summary>
		[CaldelixConversion("dateDernRel")]
		public DateTime DateDernierRelance { get; set; }

		/// <summary>
		/// Nombre de relances effectuées
		/// </summary>
		[CaldelixConversion("nbrRel")]
		public ushort NombreRelance { get; set; }

		/// <summary>
		/// Débit TTC en soin
		/// </summary>
		[CaldelixConversion("debitSoin", CaldelixTypeV3 = "JMONT")]
		public Decimal DebitSoin { get; set; }

		/// <summary>
		/// Débit TTC en PrAdj
		/// </summary>
		[CaldelixConversion("debitPAdj", CaldelixTypeV3 = "JMONT")]
		public Decimal DebitProthAdjointes { get; set; }

		/// <summary>
		/// Débit TTC en PrCnj
		/// </summary>
		[CaldelixConversion("debitPCnj", CaldelixTypeV3 = "JMONT")]
		public Decimal DebitProthConjointes { get; set; }

		/// <summary>
		/// Top traitement en cours
		/// </summary>
		[CaldelixConversion("enTrait")]
		public bool EstEnTraitement { get; set; }

		/// <summary>
		/// Indication cabinet secondaire
		/// </summary>
		[CaldelixConversion("obsSec")]
		public bool ExisteObsSecondaire { get; set; }

		/// <summary>
		/// Indication plan traitement
		/// </summary>
		[CaldelixConversion("planTrait")]
        public bool ExistePlanTraitement { get; set; }

		/// <summary>
		/// Etat civil du third payant
		/// </summary>
		[CaldelixConversion("etCivPay")]
        public EtatCivilV3 EtatCivilPayeur { get; set; }

		/// <summary>
		/// Liste des status du client
		/// </summary>
		[CaldelixConversion("famPat")]
        [MaxLength(5)]
		public List<uint> ListeFamillePatient1 { get; set; }

		/// <summary>
		/// Liste des FAMILLEDECISION
		/// </summary>
		[CaldelixConversion("famPat2")]
		[MaxLength(5)]
		public List<uint> ListeFamillePatient2 { get; set; }

		/// <summary>
		/// Texte personnalisable 1
		/// </summary>
		[MaxLength(10)]
		[CaldelixConversion("txtPerso1")]
		public string TextePerso1 { get; set; }

		/// <summary>
		/// Texte personnalisable 2
		/// </summary>
		[MaxLength(10)]
		[CaldelixConversion("txtPerso2")]
		public string TextePerso2 { get; set; }

		/// <summary>
		/// Texte personnalisable 3
		/// </summary>
		[MaxLength(10)]
		[CaldelixConversion("txtPerso3")]
		public string TextePerso3 { get; set; }

		/// <summary>
		/// Observations diverses concernant le patient
		/// </summary>
		[MaxLength(60)]
		[CaldelixConversion("remarques")]
		public string Observations { get; set; }

		/// <summary>
		/// TAB,il correspondants (ETATCIVIL)
		/// </summary>
		[CaldelixConversion("etCivCor")]
		[MaxLength(4)]
		public List<EtatCivilV3> ListeCorrespondant { get; set; }
		
		/// <summary>
		/// Demande de prothèse en cours
		/// </summary>
		[CaldelixConversion("fProtEC")]
	    public bool ExisteDemandeProthEnCours { get; set; }

		/// <summary>
		/// Devis en cours
		/// </summary>
		[CaldelixConversion("devisEC")]
	    public bool ExisteDevisEncours { get; set; }

		/// <summary>
		/// Echéancier en cours
		/// </summary>
		[CaldelixConversion("echeanEC")]
		public bool ExisteEcheancierEncours { get; set; }

		/// <summary>
		/// Résident de Monaco
		/// </summary>
		[CaldelixConversion("monacoIdent")]
	    public Char EstMonaco { get; set; }

	    /// <summary>
	    /// Top lettre à envoyer
	    /// </summary>
	    [CaldelixConversion("lettre")]
	    [MaxLength(4)]
	    public List<LettreEnvoiV3> Lettres { get; set; }

		/// <summary>
		/// Heure de début de période de rappel
		/// </summary>
		[CaldelixConversion("debprefrv", CaldelixTypeV3 = "JHEURC")]
		public DateTime HeurePrefDebutRV { get; set; }

		/// <summary>
		/// Heure de fin de période de rappel
		/// </summary>
		[CaldelixConversion("finprefrv", CaldelixTypeV3 = "JHEURC")]
		public DateTime HeurePrefFinRV { get; set; }

		/// <summary>
		/// Jour de la semaine des rappels
		/// </summary>
		[CaldelixConversion("semprefrv")]
		public Char PrefJourSemaineRV { get; set; }

		/// <summary>
		/// Téléphone professionnel part 2
		/// </summary>
		[MaxLength(2)]
		[CaldelixConversion("rsrv1")]
		public string ExtTelephoneProf { get; set; }

		/// <summary>
		/// Matérnité dans les 6 mois
		/// </summary>
		[CaldelixConversion("IsMater")]
		public Boolean EstMaternite { get; set; }

		/// <summary>
		/// Date de la maternité
		/// </summary>
		[CaldelixConversion("DateMater")]
		public DateTime DateMaternite { get; set; }

		/// <summary>
		/// Checksum sur les champs CALDELIX
		/// </summary>
		[CaldelixConversion("jwCheck")]
		public ushort CheckSum { get; set; }

		/// <summary>
		/// Flag SMS rappel
		/// </summary>
		[CaldelixConversion("IsSMS")]
		public Char EnvoiSMS { get; set; }

		/// <summary>
		/// Mode SMS rappel
		/// </summary>
		[CaldelixConversion("modeSmsRdv")]
		public Char ModeEnvoiSMS { get; set; }

		/// <summary>
		/// Délai SMS rappel
		/// </summary>
		[MaxLength(4)]
		[CaldelixConversion("DelaiSmsRdv")]
		public string DelaiSMS { get; set; }

		/// <summary>
		/// Date dernier devis valide
		/// </summary>
		[CaldelixConversion("dateDevisValide")]
		public DateTime DateDernierDevisValide { get; set; }

		/// <summary>
		/// Patient archivé
		/// </summary>
		[CaldelixConversion("patientarchive")]
		public Char EstArchive { get; set; }

	    ///<summary>
	    /// Indique si le patient utilise le web dentiste
	    ///</summary>
	    [CaldelixConversion("IsWebDentiste")]
	    public bool EstWebDentiste { get; set; }

	    ///<summary>
	    /// Profession conjoint
	    ///</summary>
	    [MaxLength(10)]
	    [CaldelixConversion("profes2")]
	    public string Profession2 { get; set; }

	    ///<summary>
	    /// Nouvelle teinte des dents
	    ///</summary>
	    [CaldelixConversion("newteinte")]
	    public uint NewTeinteId { get; set; }

	    /// <summary>
	    /// Maps the noSchemaLacteal column as a plain bool; unlike the CMU flag, no reverse boolean
	    /// mapping with explicit O/N values is declared here.
	    /// </summary>
	    [CaldelixConversion("noSchemaLacteal")]
	    public bool HasNoSchemaLacteal { get; set; }


	    ///<summary>
	    /// Flag d'alerte sur l'état Observation
	    ///</summary>
	    [CaldelixConversion("alerteObserv")]
	    public Char AlerteObserv { get; set; }

	    /// <summary>
	    /// Date de dernière modification du dossier patient
	    /// On concat date et heure dans un DateTime de l'entité
	    /// </summary>
	    [CaldelixConversion("lastModificationDate", "lastModificationHour", CaldelixTypeV3 = "DATEL_HEURE")]
	    public DateTime DerniereModificationDateTime { get; set; }

		///<summary>
		/// Reserve cabinet
		///</summary>
		[MaxLength(2)]
		[CaldelixConversion("reserve")]
		public string Reserve { get; set; }


        /// <summary>
        /// Summary line built only from the civil status; used wherever a patient is shown as text.
        /// </summary>
        public override string ToString()
        {
            // Throws NullReferenceException when EtatCivil is null, so a patient must carry a
            // civil status before being formatted.
            return $"{EtatCivil.Numero} - {EtatCivil.Civilite} {EtatCivil.Nom} {EtatCivil.Prenom}";
        }

		/// <summary>
		/// Retourne une copie profonde de l'instance '<see cref="ClientV3"/>'.
		/// </summary>
		/// <returns>Copie profonde</returns>
		public ClientV3 DeepCopy()
        {
            // MemberwiseClone copies every value-type field and shares every reference, including
            // ListeDateHeureRV, CabinetRV, PlancheRadio and both famPat lists. Those lists are then
            // copied into new lists (null stays null), so the copy no longer shares them with the
            // original.
            var clientV3 = (ClientV3)this.MemberwiseClone();
            clientV3.ListeDateHeureRV = this.ListeDateHeureRV == null ? null : new List<DateTime>(this.ListeDateHeureRV);
            clientV3.CabinetRV = this.CabinetRV == null ? null : new List<char>(this.CabinetRV);
            clientV3.PlancheRadio = this.PlancheRadio == null ? null : new List<ushort>(this.PlancheRadio);
            clientV3.ListeFamillePatient1 = this.ListeFamillePatient1 == null ? null : new List<uint>(this.ListeFamillePatient1);
            clientV3.ListeFamillePatient2 = this.ListeFamillePatient2 == null ? null : new List<uint>(this.ListeFamillePatient2);

            // The null-conditional keeps a null civil status null instead of throwing; otherwise
            // the copy gets its own instance so edits to the name do not reach the source.
            clientV3.EtatCivil = this.EtatCivil?.DeepCopy();
			clientV3.EtatCivilPayeur = this.EtatCivilPayeur?.DeepCopy();

            // Fresh lists are always assigned, so the copy never shares the source list object. A
            // null list on the source therefore becomes an empty list on the copy, not null.
            clientV3.ListeCorrespondant = new List<EtatCivilV3>();
            clientV3.Lettres = new List<LettreEnvoiV3>();

            // Skips the loop when the source has no correspondents; the copy keeps the empty list
            // created above.
            if (this.ListeCorrespondant != null)
            {
                // Each correspondent is copied one by one; a null element in the source list would
                // throw here, since DeepCopy is called on it without a null check.
                this.ListeCorrespondant.ForEach(lc => clientV3.ListeCorrespondant.Add(lc.DeepCopy()));
            }

            // Same rule as the correspondents: a null source list leaves the copy with an empty
            // list.
            if (this.Lettres != null)
            {
                // Letters are copied element by element, so a null entry in Lettres throws a
                // NullReferenceException.
                this.Lettres.ForEach(l => clientV3.Lettres.Add(l.DeepCopy()));
            }

            // The returned copy may differ from the source only in turning null correspondent or
            // letter lists into empty ones.
            return clientV3;
        }
    }
}

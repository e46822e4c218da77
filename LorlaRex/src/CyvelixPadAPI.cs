/*
 * Declares the COM-facing contract for a pad session: integer error codes, a patient record read
 * back after data comes in, session operations, and licence fields. The session operations create
 * a patient, open a session, bind or unbind a device, show forms, and send or fetch PDF files. The
 * three interfaces are dual with fixed GUIDs, so callers can reach them early-bound through the
 * vtable or late-bound through IDispatch. Session methods return an int in which the negative
 * values named in CyvelixPadError report failure, and PDF paths come back through out parameters.
 * The message delegate is hidden from COM and serves managed callers only.
 */
using System.Windows.Forms;
using Newtonsoft.Json;

namespace LorlaRex
{
	/*
	**	Erreur renvoyée par l'interface COM (propriétés ou méthodes)
	*/
    public enum CyvelixPadError
    {
        /// <summary>
        /// Codes are grouped in bands by operation: -10 for the device list, -4x for the session
        /// life cycle, -5x for opening, -6x for forms and data, -7x for binding, -8x for unbinding,
        /// -10x and -110 for PDF retrieval, and -201 for a communication reset. Every value is
        /// negative, which keeps them apart from zero or positive results.
        /// </summary>
        JPERR_GetDevicesList = -10,         // Erreur lors de la récupération de la liste des modules
        /// <summary>
        /// The enum's underlying type is int, so a status from a session method can be cast to
        /// CyvelixPadError. A value with no member, such as 0, casts without error but has no name,
        /// and Enum.IsDefined returns false for it.
        /// </summary>
        JPERR_FailOpenSession = -42,        // Erreur lors de l'initialisation de la session
        /// <summary>
        /// -43 is a general no-session code, while the later bands each carry their own no-session
        /// value (-62, -71, -81, -101), so the code also tells which operation was refused.
        /// </summary>
        JPERR_NoOpenSession = -43,          // Pas de session ouverte
        JPERR_DeleteSession = -48,          // Erreur lors de la suppression de la session

        /// <summary>
        /// -51 and -52 both belong to opening a session: -51 when no patient was created
        /// beforehand, -52 when the session file cannot be found.
        /// </summary>
        JPERR_OpenSessionNoPatient = -51,   // Veuillez créer un patient avant d'ouvrir la session
        JPERR_OpenSessionNoSession = -52,   // Le fichier de session n'a pas été trouvé

        /// <summary>
        /// The four form codes run -64 to -67 and are declared before -62 and -63. Each member has
        /// an explicit value, so this order has no effect on the numbers, but the members do not
        /// appear in numeric order.
        /// </summary>
        JPERR_CreatePatientForm = -64,      // Erreur lors de la création du formulaire Infos perso
        JPERR_CreateQMedicalForm = -65,     // Erreur lors de la création du questionnaire médical
        JPERR_CreateCEclaireForm = -66,     // Erreur lors de la création du consentement éclairé
        JPERR_CreateQMedicalForm2 = -67,    // Erreur lors de la création du second questionnaire médical

        /// <summary>
        /// -62 and -63 pair by name with GetData: the first when no session is open, the second
        /// when reading fails.
        /// </summary>
        JPERR_GetDataNoSession = -62,       // Erreur : Pas de session ouverte
        JPERR_FailGetData = -63,            // Erreur lors de la lecture des données

        JPERR_BindNoSession = -71,          // Pas de session ouverte
        /// <summary>
        /// -72 is for a missing device argument, distinct from -73 where the pairing itself fails.
        /// BindToDevice takes the device as a GUID string.
        /// </summary>
        JPERR_BindToDevice = -72,           // Pas de module spécifié
        JPERR_FailBindToDevice = -73,       // Erreur lors de l'appairage au module

        JPERR_UnbindNoSession = -81,        // Pas de session ouverte
        /// <summary>
        /// The unbind band mirrors the bind band one step lower: -81, -82 and -83 line up with -71,
        /// -72 and -73.
        /// </summary>
        JPERR_UnbindFromDevice = -82,       // Pas de module spécifié
        JPERR_FailUnbindFromDevice = -83,   // Erreur lors de la déconnexion au module

        /// <summary>
        /// -101 to -104 are named for PDF retrieval, whose paths reach the caller through out
        /// parameters. -103 reports a failure while writing the data out.
        /// </summary>
        JPERR_GetPdfNoSession = -101,       // Veuillez ouvrir une session avant
        JPERR_GetPdfPatientNoFound = -102,  // Aucune donnée trouvée pour ce patient
        JPERR_GetPdfWriteFile = -103,       // Erreur lors de l'écriture des données
        JPERR_FailGetPdf = -104,            // Erreur lors de la récupération des données

        /// <summary>
        /// -110 sits outside the -10x band and reports that no data at all was found, as opposed to
        /// -102 where the given patient has none.
        /// </summary>
        JPERR_GetPdfNoData = -110,          // Aucune donnée trouvée

        /// <summary>
        /// -201 is the only code in the -2xx range. Its text asks the caller to wait before calling
        /// the desired function again.
        /// </summary>
        JPERR_ResetBinding = -201,          // Une erreur de communication avec le pad a été détectée lors de la soumission de votre requète.\nVeuillez patienter avant d'appeler de nouveau la fonction désirée ou contactez le support technique.
    }

    /*
    **	Personnes : pour consultation des données envoyées par le pad
    */
    [System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.GuidAttribute("2BDB6451-005E-4401-BEB2-3C78BA69958B")]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
	public interface ICyvelixPadPatientData
	{
        /* Données Info perso */
        [System.Runtime.InteropServices.DispId(1)]
		int Id { get; set; }

		/// <summary>
		/// DispIds run without gaps from 1 to 186 across this interface, and late-bound clients may
		/// call by these numbers. An existing id must therefore not be renumbered or reused, and a
		/// new property takes 187.
		/// </summary>
		[System.Runtime.InteropServices.DispId(2)]
		string Nom { get; set; }

		[System.Runtime.InteropServices.DispId(3)]
		string Prenom { get; set; }

		/// <summary>
		/// Dates here and in the questionnaire properties are plain strings. The interface imposes
		/// no format, so any parsing or validation falls to the code that fills or reads them.
		/// </summary>
		[System.Runtime.InteropServices.DispId(4)]
		string DateNaissance { get; set; }

		[System.Runtime.InteropServices.DispId(5)]
		string NumeroSecu { get; set; }

		[System.Runtime.InteropServices.DispId(6)]
		string Civilite { get; set; }

		/// <summary>
		/// Sexe is an int while Civilite is a string, and the interface does not define which
		/// numbers are valid.
		/// </summary>
		[System.Runtime.InteropServices.DispId(7)]
		int Sexe { get; set; }

		[System.Runtime.InteropServices.DispId(8)]
		string Adresse1 { get; set; }

		[System.Runtime.InteropServices.DispId(9)]
		string Adresse2 { get; set; }
		
		/// <summary>
		/// As a string, a postal code such as "01000" keeps its leading zero, which an int field
		/// would lose.
		/// </summary>
		[System.Runtime.InteropServices.DispId(10)]
		string CodePostal { get; set; }
		
		[System.Runtime.InteropServices.DispId(11)]
		string Ville { get; set; }
		
		/// <summary>
		/// The three phone numbers are independent strings, with no rule about which one must be
		/// filled first.
		/// </summary>
		[System.Runtime.InteropServices.DispId(12)]
		string Tel1 { get; set; }
		
		[System.Runtime.InteropServices.DispId(13)]
		string Tel2 { get; set; }
		
		[System.Runtime.InteropServices.DispId(14)]
		string Tel3 { get; set; }
		
		[System.Runtime.InteropServices.DispId(15)]
		string Email { get; set; }
		
		[System.Runtime.InteropServices.DispId(16)]
		string ConsentementPDF { get; set; }
		
		[System.Runtime.InteropServices.DispId(17)]
		string QMedicalPDF { get; set; }

        /* Général */
		[System.Runtime.InteropServices.DispId(18)]
		bool IsPatientData { get; set; }
         
        /// <summary>
        /// The Is* flags are plain bool properties. Over IDispatch a bool travels as VARIANT_BOOL,
        /// where true is -1, so a client testing for 1 will miss it.
        /// </summary>
        [System.Runtime.InteropServices.DispId(19)]
        bool IsCEclaireData { get; set; }
		
		[System.Runtime.InteropServices.DispId(20)]
        bool IsQMedicalData { get; set; }

        /* Données Questionnaire Médical page 1 */
		[System.Runtime.InteropServices.DispId(21)]
        string QM_MotifConsultation { get; set; }

		[System.Runtime.InteropServices.DispId(22)]
		string QM_MotifChangePrat { get; set; }

		[System.Runtime.InteropServices.DispId(23)]
        string QM_MedTraitant { get; set; }
				
		[System.Runtime.InteropServices.DispId(24)]
        string QM_MedVille { get; set; }
				
		[System.Runtime.InteropServices.DispId(25)]
        string QM_TelMed { get; set; }
				
		[System.Runtime.InteropServices.DispId(26)]
        string QM_DateSang { get; set; }
		
		[System.Runtime.InteropServices.DispId(27)]
        string QM_DateCtrlDent { get; set; }
				
		[System.Runtime.InteropServices.DispId(28)]
        string QM_DateDetartrage { get; set; }

		/// <summary>
		/// QM_PriseMedicament is an int next to the text fields QM_Medicaments, QM_DebutMedicament
		/// and QM_CauseMedicament. Nothing in the interface ties the text fields to the int, so
		/// each can be set on its own.
		/// </summary>
		[System.Runtime.InteropServices.DispId(29)]
        int QM_PriseMedicament { get; set; }
				
		[System.Runtime.InteropServices.DispId(30)]
        string QM_Medicaments { get; set; }

		[System.Runtime.InteropServices.DispId(31)]
		string QM_DebutMedicament { get; set; }

		[System.Runtime.InteropServices.DispId(32)]
		string QM_CauseMedicament { get; set; }

		/// <summary>
		/// The page 1 condition fields from here on are int, whereas page 2 uses byte and bool for
		/// comparable questions, so a client mapping both pages must handle all three types.
		/// </summary>
		[System.Runtime.InteropServices.DispId(33)]
		int QM_Cardio { get; set; }

		[System.Runtime.InteropServices.DispId(34)]
        int QM_Poumon { get; set; }
				
		[System.Runtime.InteropServices.DispId(35)]
        int QM_Nerveux { get; set; }
				
		[System.Runtime.InteropServices.DispId(36)]
        int QM_Digestif { get; set; }
				
		[System.Runtime.InteropServices.DispId(37)]
        int QM_Circulatoire { get; set; }
				
		[System.Runtime.InteropServices.DispId(38)]
        int QM_Dialyse { get; set; }
				
		[System.Runtime.InteropServices.DispId(39)]
        int QM_Ablation { get; set; }
				
		[System.Runtime.InteropServices.DispId(40)]
        int QM_Greffe { get; set; }
				
		[System.Runtime.InteropServices.DispId(41)]
        int QM_Glaucome { get; set; }
				
		[System.Runtime.InteropServices.DispId(42)]
        int QM_DLMA { get; set; }

		[System.Runtime.InteropServices.DispId(43)]
		int QM_Type1 { get; set; }

		[System.Runtime.InteropServices.DispId(44)]
		int QM_Type2 { get; set; }

		[System.Runtime.InteropServices.DispId(45)]
        int QM_Thyroide { get; set; }

		[System.Runtime.InteropServices.DispId(46)]
		int QM_HepatA { get; set; }

		[System.Runtime.InteropServices.DispId(47)]
		int QM_HepatB { get; set; }

		[System.Runtime.InteropServices.DispId(48)]
		int QM_HepatC { get; set; }
				
		[System.Runtime.InteropServices.DispId(49)]
        int QM_Immuno { get; set; }
				
		[System.Runtime.InteropServices.DispId(50)]
        int QM_Herpes { get; set; }
				
		[System.Runtime.InteropServices.DispId(51)]
        int QM_Menopause { get; set; }

		[System.Runtime.InteropServices.DispId(52)]
		int QM_Osteoporose { get; set; }

		[System.Runtime.InteropServices.DispId(53)]
		int QM_Biphos { get; set; }

		[System.Runtime.InteropServices.DispId(54)]
		int QM_Paget { get; set; }
				
		/// <summary>
		/// QM_AutreProb is a free text field placed among the int condition fields, so a client
		/// iterating by id must switch type here.
		/// </summary>
		[System.Runtime.InteropServices.DispId(55)]
        string QM_AutreProb { get; set; }
				
		[System.Runtime.InteropServices.DispId(56)]
        int QM_Hospital { get; set; }

		[System.Runtime.InteropServices.DispId(57)]
		int QM_Irradie { get; set; }

		[System.Runtime.InteropServices.DispId(58)]
		string QM_DateIrradie { get; set; }

		[System.Runtime.InteropServices.DispId(59)]
		int QM_Sport { get; set; }

		[System.Runtime.InteropServices.DispId(60)]
		int QM_Cigarette { get; set; }

		/// <summary>
		/// QM_NbCigarette is a string, while the page 2 count QM2_NombreCigarettes is a short.
		/// Moving a value between them needs parsing, and a non-numeric string will not convert.
		/// </summary>
		[System.Runtime.InteropServices.DispId(61)]
		string QM_NbCigarette { get; set; }

		[System.Runtime.InteropServices.DispId(62)]
		int QM_Enceinte { get; set; }

		[System.Runtime.InteropServices.DispId(63)]
		string QM_DateAccouch { get; set; }

		[System.Runtime.InteropServices.DispId(64)]
		string QM_Contraception { get; set; }

		[System.Runtime.InteropServices.DispId(65)]
		int QM_Allaitement { get; set; }

		[System.Runtime.InteropServices.DispId(66)]
		int QM_Antibio { get; set; }
				
		[System.Runtime.InteropServices.DispId(67)]
        int QM_Aspirine { get; set; }
				
		[System.Runtime.InteropServices.DispId(68)]
        int QM_Ibupro { get; set; }
				
		[System.Runtime.InteropServices.DispId(69)]
        int QM_AnesDent { get; set; }
				
		[System.Runtime.InteropServices.DispId(70)]
        int QM_Divers { get; set; }
				
		[System.Runtime.InteropServices.DispId(71)]
        string QM_ProduitAllergie { get; set; }
				
		[System.Runtime.InteropServices.DispId(72)]
        string QM_TypeAllergie { get; set; }
				
		[System.Runtime.InteropServices.DispId(73)]
        int QM_PlaqueRouge { get; set; }
				
		[System.Runtime.InteropServices.DispId(74)]
        int QM_OedemeQuinck { get; set; }
				
		[System.Runtime.InteropServices.DispId(75)]
        int QM_Diarrhee { get; set; }
				
		[System.Runtime.InteropServices.DispId(76)]
        int QM_CrampeEstomac { get; set; }
				
		[System.Runtime.InteropServices.DispId(77)]
        int QM_Vertige { get; set; }
				
		[System.Runtime.InteropServices.DispId(78)]
        int QM_Transfusion { get; set; }
				
		[System.Runtime.InteropServices.DispId(79)]
        string QM_DateTransfusion { get; set; }

		[System.Runtime.InteropServices.DispId(80)]
		int QM_Saignement { get; set; }

		[System.Runtime.InteropServices.DispId(81)]
		int QM_Anticoag { get; set; }

		/// <summary>
		/// QM_INR is stored as a string, so a value such as 2.5 keeps whatever decimal separator
		/// the writer used.
		/// </summary>
		[System.Runtime.InteropServices.DispId(82)]
		string QM_INR { get; set; }

		/* Dentaire */
		[System.Runtime.InteropServices.DispId(83)]
        int QM_Ecchymose { get; set; }
				
		[System.Runtime.InteropServices.DispId(84)]
        int QM_Extraction { get; set; }
				
		[System.Runtime.InteropServices.DispId(85)]
        int QM_SensiChaud { get; set; }
				
		[System.Runtime.InteropServices.DispId(86)]
        int QM_SensiFroid { get; set; }
				
		[System.Runtime.InteropServices.DispId(87)]
        int QM_Bruxisme { get; set; }
				
		[System.Runtime.InteropServices.DispId(88)]
        int QM_Craquement { get; set; }
				
		[System.Runtime.InteropServices.DispId(89)]
        int QM_Gingivorragie { get; set; }
				
		[System.Runtime.InteropServices.DispId(90)]
        int QM_Luxation { get; set; }
				
		[System.Runtime.InteropServices.DispId(91)]
        string QM_InfoMedSupp { get; set; }
				
		[System.Runtime.InteropServices.DispId(92)]
        string QM_Laboratoire { get; set; }
				
		/// <summary>
		/// EnvoiSMS and Profession lack the QM_ prefix yet take ids 93 and 95 inside the page 1
		/// block. Ids follow declaration order, not the name prefix.
		/// </summary>
		[System.Runtime.InteropServices.DispId(93)]
        string EnvoiSMS { get; set; }
				
		[System.Runtime.InteropServices.DispId(94)]
        string QM_GreffeTexte { get; set; }
				
		[System.Runtime.InteropServices.DispId(95)]
        string Profession { get; set; }
				
		[System.Runtime.InteropServices.DispId(96)]
        string QM_EchelleDouleur { get; set; }
				
		[System.Runtime.InteropServices.DispId(97)]
        string QM_DateGreffeRein { get; set; }

		/// <summary>
		/// QM_BiphosphonatesVoieOrale and QM_BiphosphonatesVoieInjectable are two separate ints,
		/// and nothing in the interface makes them exclusive of each other or of QM_Biphos.
		/// </summary>
		[System.Runtime.InteropServices.DispId(98)]
		int QM_BiphosphonatesVoieOrale { get; set; }

		[System.Runtime.InteropServices.DispId(99)]
		int QM_BiphosphonatesVoieInjectable { get; set; }

		[System.Runtime.InteropServices.DispId(100)]
		string QM_AnneHospitalisation { get; set; }

		[System.Runtime.InteropServices.DispId(101)]
		string QM_DureeHospitalisation { get; set; }

		[System.Runtime.InteropServices.DispId(102)]
		string QM_SportPratique { get; set; }

		[System.Runtime.InteropServices.DispId(103)]
		int QM_PacthCigarette { get; set; }

		[System.Runtime.InteropServices.DispId(104)]
		int QM_ECigarette { get; set; }

		[System.Runtime.InteropServices.DispId(105)]
		int QM_BruxismeGrinceNuit { get; set; }

		[System.Runtime.InteropServices.DispId(106)]
		int QM_BruxismeSerreFortDent { get; set; }

		[System.Runtime.InteropServices.DispId(107)]
		int QM_CraquementOreilleDroite { get; set; }

		[System.Runtime.InteropServices.DispId(108)]
		int QM_CraquementOreilleGauche { get; set; }

		[System.Runtime.InteropServices.DispId(109)]
		int QM_GingiSaignementBrossage { get; set; }

		[System.Runtime.InteropServices.DispId(110)]
		int QM_GingiSaignementCroqueFruit { get; set; }

		/// <summary>
		/// Id 111 closes page 1 and page 2 starts at 112, so nothing can be inserted between them
		/// without renumbering. Additions go after 186.
		/// </summary>
		[System.Runtime.InteropServices.DispId(111)]
		int QM_AllergieIode { get; set; }


		/* Données Questionnaire Médical page 2 */
		[System.Runtime.InteropServices.DispId(112)]
		short QM2_Taille { get; set; }

		/// <summary>
		/// QM2_Taille and QM2_Poids are short, a 16-bit signed integer marshaled as VT_I2, so
		/// values range from -32768 to 32767. The interface does not state a unit.
		/// </summary>
		[System.Runtime.InteropServices.DispId(113)]
		short QM2_Poids { get; set; }

		/// <summary>
		/// Most page 2 answers are byte, marshaled as VT_UI1, so each holds 0 to 255 only.
		/// </summary>
		[System.Runtime.InteropServices.DispId(114)]
		byte QM2_RaisonDouleur { get; set; }

		[System.Runtime.InteropServices.DispId(115)]
		byte QM2_RaisonControle { get; set; }

		[System.Runtime.InteropServices.DispId(116)]
		byte QM2_RaisonTraitement { get; set; }

		[System.Runtime.InteropServices.DispId(117)]
		byte QM2_RaisonGencive { get; set; }

		[System.Runtime.InteropServices.DispId(118)]
		string QM2_DateDernierControl { get; set; }

		[System.Runtime.InteropServices.DispId(119)]
		byte QM2_ExtractionDentaire { get; set; }

		[System.Runtime.InteropServices.DispId(120)]
		byte QM2_SaignementGencives { get; set; }

		[System.Runtime.InteropServices.DispId(121)]
		byte QM2_SensibiliteGencives { get; set; }

		[System.Runtime.InteropServices.DispId(122)]
		byte QM2_MauvaiseHaleine { get; set; }

		[System.Runtime.InteropServices.DispId(123)]
		byte QM2_Orthodontie { get; set; }

		[System.Runtime.InteropServices.DispId(124)]
		byte QM2_GeneSourire { get; set; }

		[System.Runtime.InteropServices.DispId(125)]
		byte QM2_MiroirDefautDents { get; set; }

		[System.Runtime.InteropServices.DispId(126)]
		byte QM2_BesoinDentBlanche { get; set; }

		[System.Runtime.InteropServices.DispId(127)]
		byte QM2_DouleurArticaulation { get; set; }

		[System.Runtime.InteropServices.DispId(128)]
		byte QM2_BruitOpenCloseMachoire { get; set; }

		[System.Runtime.InteropServices.DispId(129)]
		byte QM2_OuvertureLimiteBouche { get; set; }

		[System.Runtime.InteropServices.DispId(130)]
		byte QM2_DentsMobiles { get; set; }

		[System.Runtime.InteropServices.DispId(131)]
		byte QM2_SensibiliteChaudFroid { get; set; }

		[System.Runtime.InteropServices.DispId(132)]
		byte QM2_GrincementDents { get; set; }

		[System.Runtime.InteropServices.DispId(133)]
		byte QM2_Ronflement { get; set; }

		[System.Runtime.InteropServices.DispId(134)]
		byte QM2_Insomnie { get; set; }

		[System.Runtime.InteropServices.DispId(135)]
		byte QM2_ProblemeSante { get; set; }

		/// <summary>
		/// QM2_ProblemeSante and QM2_ProblemeSanteTexte are two independent properties. Nothing in
		/// the interface keeps the byte and its text in step, and the same holds for the other byte
		/// and text pairs below.
		/// </summary>
		[System.Runtime.InteropServices.DispId(136)]
		string QM2_ProblemeSanteTexte { get; set; }

		[System.Runtime.InteropServices.DispId(137)]
		byte QM2_MedecinTraitant { get; set; }

		[System.Runtime.InteropServices.DispId(138)]
		string QM2_NomMedecinTraitantTexte { get; set; }

		[System.Runtime.InteropServices.DispId(139)]
		string QM2_PrenomMedecinTraitantTexte { get; set; }

		[System.Runtime.InteropServices.DispId(140)]
		string QM2_VilleMedecinTraitantTexte { get; set; }

		[System.Runtime.InteropServices.DispId(141)]
		byte QM2_ChangementSanteDerniereAnnee { get; set; }

		[System.Runtime.InteropServices.DispId(142)]
		byte QM2_PriseMedicaments { get; set; }

		[System.Runtime.InteropServices.DispId(143)]
		string QM2_PriseMedicamentsTexte { get; set; }

		[System.Runtime.InteropServices.DispId(144)]
		byte QM2_PriseAntibiotiques { get; set; }

		[System.Runtime.InteropServices.DispId(145)]
		byte QM2_PriseAntiInflammatoires { get; set; }

		[System.Runtime.InteropServices.DispId(146)]
		byte QM2_PriseAntiDepresseurs { get; set; }

		[System.Runtime.InteropServices.DispId(147)]
		byte QM2_AllergieMedicaments { get; set; }

		[System.Runtime.InteropServices.DispId(148)]
		string QM2_AllergieMedicamentsTexte { get; set; }

		[System.Runtime.InteropServices.DispId(149)]
		string QM2_AutreAllergiesTexte { get; set; }

		/// <summary>
		/// From id 150 to 169 the condition fields are bool, so unlike the byte fields they hold
		/// only two states.
		/// </summary>
		[System.Runtime.InteropServices.DispId(150)]
		bool QM2_Cardiaque { get; set; }

		[System.Runtime.InteropServices.DispId(151)]
		bool QM2_RhumatismeArticulaire { get; set; }

		[System.Runtime.InteropServices.DispId(152)]
		bool QM2_AccidentVasculaireCerebral { get; set; }

		[System.Runtime.InteropServices.DispId(153)]
		bool QM2_Asthme { get; set; }

		[System.Runtime.InteropServices.DispId(154)]
		bool QM2_TransfusionSanguine { get; set; }

		[System.Runtime.InteropServices.DispId(155)]
		bool QM2_Poumons { get; set; }

		[System.Runtime.InteropServices.DispId(156)]
		bool QM2_Sang { get; set; }

		[System.Runtime.InteropServices.DispId(157)]
		bool QM2_Epilepsie { get; set; }

		[System.Runtime.InteropServices.DispId(158)]
		bool QM2_Hypertension { get; set; }

		[System.Runtime.InteropServices.DispId(159)]
		bool QM2_Thyroide { get; set; }

		[System.Runtime.InteropServices.DispId(160)]
		bool QM2_Reins { get; set; }

		[System.Runtime.InteropServices.DispId(161)]
		bool QM2_Cancer { get; set; }

		[System.Runtime.InteropServices.DispId(162)]
		bool QM2_UlcereEstomac { get; set; }

		[System.Runtime.InteropServices.DispId(163)]
		bool QM2_Yeux { get; set; }

		[System.Runtime.InteropServices.DispId(164)]
		bool QM2_Diabete { get; set; }

		[System.Runtime.InteropServices.DispId(165)]
		bool QM2_HepatiteB { get; set; }

		[System.Runtime.InteropServices.DispId(166)]
		bool QM2_HepatiteC { get; set; }

		[System.Runtime.InteropServices.DispId(167)]
		bool QM2_Os { get; set; }

		[System.Runtime.InteropServices.DispId(168)]
		bool QM2_Osteoporose { get; set; }

		[System.Runtime.InteropServices.DispId(169)]
		bool QM2_DeficitImmunitaire { get; set; }
		
		[System.Runtime.InteropServices.DispId(170)]
        byte QM2_Fumeur { get; set; }
		
		/// <summary>
		/// QM2_NombreCigarettes and QM2_NombreAnneesFumeur are short counts, separate from the byte
		/// QM2_Fumeur. Both can be set whatever QM2_Fumeur holds.
		/// </summary>
		[System.Runtime.InteropServices.DispId(171)]
        short QM2_NombreCigarettes { get; set; }
		
		[System.Runtime.InteropServices.DispId(172)]
        short QM2_NombreAnneesFumeur { get; set; }
		
		[System.Runtime.InteropServices.DispId(173)]
        byte QM2_AnesthesieLocale { get; set; }
		
		[System.Runtime.InteropServices.DispId(174)]
        byte QM2_ProblemeAnesthesie { get; set; }
		
		[System.Runtime.InteropServices.DispId(175)]
        string QM2_ProblemeAnesthesieTexte { get; set; }
		
		[System.Runtime.InteropServices.DispId(176)]
        byte QM2_SaignementProlonge { get; set; }
		
		[System.Runtime.InteropServices.DispId(177)]
        byte QM2_Enceinte { get; set; }
		
		[System.Runtime.InteropServices.DispId(178)]
        byte QM2_Allaitement { get; set; }
		
		[System.Runtime.InteropServices.DispId(179)]
        string QM2_DateDernieresRegles { get; set; }
		
		/// <summary>
		/// QM2_Question1 to 3 and QM2_Reponse1 to 3 are free string pairs matched only by their
		/// number suffix. The interface holds exactly three such pairs.
		/// </summary>
		[System.Runtime.InteropServices.DispId(180)]
        string QM2_Question1 { get; set; }
		
		[System.Runtime.InteropServices.DispId(181)]
        string QM2_Reponse1 { get; set; }
		
		[System.Runtime.InteropServices.DispId(182)]
        string QM2_Question2 { get; set; }
		
		[System.Runtime.InteropServices.DispId(183)]
        string QM2_Reponse2 { get; set; }
		
		[System.Runtime.InteropServices.DispId(184)]
        string QM2_Question3 { get; set; }
		
		[System.Runtime.InteropServices.DispId(185)]
        string QM2_Reponse3 { get; set; }

		/// <summary>
		/// IsQMedicalData2 takes the last id, 186, apart from the other Is* flags at 18 to 20, so a
		/// client must read it by this id.
		/// </summary>
		[System.Runtime.InteropServices.DispId(186)]
		bool IsQMedicalData2 { get; set; }
	}


    /*
    **	Session : envoie et récupération des données depuis le CyvelixPad via la classe PadLinkClient
    */
    [System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.GuidAttribute("CCF12713-E026-402F-ADCF-5D15C5C3FD30")]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
	public interface ICyvelixPadSession
    {
        /* Propriétés */
		[System.Runtime.InteropServices.DispId(1)]
		string SessionGuid { get; }

        /* Méthodes */        
        [System.Runtime.InteropServices.DispId(2)]
		ICyvelixPadPatientData CreatePatient(int IdPatient);

        /// <summary>
        /// The method returns an int status. Failures map to the CyvelixPadError codes such as -42,
        /// -51 and -52. Code -51 shows that a patient must be created with CreatePatient before
        /// this call.
        /// </summary>
        [System.Runtime.InteropServices.DispId(3)]
		int OpenSession(string praticien, string cabinet, string adresse1, string adresse2, string adresse3, string adresse4, string numFacturation);

        /// <summary>
        /// BindToDevice and UnbindFromDevice take the device as a GUID in string form and return a
        /// status. The enum names -71 to -73 and -81 to -83 for their failures, including calls
        /// made with no session open.
        /// </summary>
        [System.Runtime.InteropServices.DispId(4)]
		int BindToDevice(string deviceGuid);

        [System.Runtime.InteropServices.DispId(5)]
		int UnbindFromDevice(string deviceGuid);
		
        /// <summary>
        /// GetPatientData returns a managed array, which COM interop exposes as a SAFEARRAY of the
        /// patient interface. It returns records rather than an int status, so its signature
        /// carries no error code.
        /// </summary>
        [System.Runtime.InteropServices.DispId(6)]
		ICyvelixPadPatientData[] GetPatientData();

        /// <summary>
        /// GetData has no out parameter, so it hands back only a status; GetPatientData is the
        /// member whose return type carries patient records.
        /// </summary>
        [System.Runtime.InteropServices.DispId(7)]
		int GetData();

        /// <summary>
        /// The form methods each return an int status, and the enum's creation codes -64 to -67 are
        /// named for these forms.
        /// </summary>
        [System.Runtime.InteropServices.DispId(8)]
        int ShowFormConsentementEclaire();
		
        [System.Runtime.InteropServices.DispId(9)]
        int ShowFormQMedical();
		
        [System.Runtime.InteropServices.DispId(10)]
        int ShowFormTest();
		
        [System.Runtime.InteropServices.DispId(11)]
        int ShowFormPatient();
		
        /// <summary>
        /// The out string appears to COM as a BSTR written back by reference, so a late-bound
        /// caller must pass a variable, not a literal, to receive the path.
        /// </summary>
        [System.Runtime.InteropServices.DispId(12)]
        int GetPdfPathCEclaire(int IdPatient, out string pathPdf);
		
        [System.Runtime.InteropServices.DispId(13)]
        int GetPdfPathQMedical(int IdPatient, out string pathPdf);
		
        /// <summary>
        /// SendPdfFile takes a patient id, a ContentId, a file name, a page, a rectangle x, y, w,
        /// h, a title and a bRequired flag. The interface fixes neither the unit of the rectangle
        /// nor whether pages count from 0 or 1.
        /// </summary>
        [System.Runtime.InteropServices.DispId(14)]
        int SendPdfFile(int IdPatient, string ContentId, string FileName, int page, int x, int y, int w, int h, string title, bool bRequired);
		
        /// <summary>
        /// GetPdfFile is keyed by both IdPatient and ContentId, the same pair SendPdfFile takes,
        /// and returns the path through its out parameter.
        /// </summary>
        [System.Runtime.InteropServices.DispId(15)]
        int GetPdfFile(int IdPatient, string ContentId, out string pathPdf);
		
		/// <summary>
		/// ShowFormQMedical2 takes id 16, after the other form methods at 8 to 11. Its name matches
		/// JPERR_CreateQMedicalForm2 at -67.
		/// </summary>
		[System.Runtime.InteropServices.DispId(16)]
		int ShowFormQMedical2();
	}
	
	/*
	**	Déclaration des paramètres de licence
	*/
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.GuidAttribute("985B2284-EA39-4A7C-8092-7B6FBE4B28BA")]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
	public interface ICyvelixTabLicence
	{
		/// <summary>
		/// This interface has no DispId attributes, so its dispatch ids are assigned automatically
		/// from member order. Reordering or inserting members changes them for late-bound callers.
		/// </summary>
		string Id { get; set; }
		string Customer { get; set; }
		/// <summary>
		/// Devices and Trial_days are plain ints with setters, and the interface sets no bounds, so
		/// zero or negative values are not rejected here.
		/// </summary>
		int Devices { get; set; }
		int Trial_days { get; set; }
		/// <summary>
		/// Expired is stored apart from Trial_days, and nothing in the interface derives one from
		/// the other, so both must be set consistently.
		/// </summary>
		bool Expired { get; set; }
	}
	

	/*
	**	Callback vers l'application appelante pour affichage d'un message.
	*/
	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void MessageDisplayedDelegate(string message);
}

/*
 * Wraps a CyvelixPadLinkClient.Session so a caller can queue patients, push prefilled forms to the
 * tablet, and read back the answers and signed PDFs. The expected order is CreatePatient for each
 * patient, then the Show* methods to choose the forms, then OpenSession, which builds the session
 * from the queued patients and adds the chosen forms for each one; BindToDevice, GetPatientData,
 * the PDF getters and Delete come after. A patient's position in _listePatientData is the patient
 * index passed to every Session call, so lookups rely on the list keeping the order it had when
 * OpenSession ran. Outgoing values are flattened into string dictionaries, and incoming JSON is
 * parsed back into PatientData through paired converters for the yes/no, three-choice and
 * breastfeeding scales. Most public methods return 0 on success or a negative CyvelixPadError
 * code.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LorlaRex
{
    /// <summary>
    /// Objet de session permettant la création et l'envoi des différents formulaires préremplis au serveur Lanmetec
    /// </summary>
    public class CyvelixPadSession : ICyvelixPadSession
    {
        /// <summary>Formulaire de donées du patient</summary>
        private const string FORM_PATIENT_DATA = "PatCyvelix";
        /// <summary>Formulaire de consentement eclairé</summary>
        private const string FORM_CONS_ECLAIRE = "Consentement";
        /// <summary>Questionaire medical</summary>
        private const string FORM_QUES_MEDICAL = "QuestionnaireMed";
        /// <summary>Questionaire medical V2 homme et femme</summary>
        private const string FORM_QUES_MEDICAL2 = "QuestionnaireMed2";
        /// <summary>Formulaire de test</summary>
        private const string FORM_TEST_RCO = "TestRCO";

        /// <summary>Journal de la session</summary>
        private static readonly CyvelixPadLinkClient.DummyLog.Log log = CyvelixPadLinkClient.DummyLog.Log.GetLogger();

        /// <summary>Guid de la session courante</summary>
        private Guid _sessionGuid;
        /// <summary>La session correspondant à la session du patient</summary>
        private CyvelixPadLinkClient.Session _sessionAldador = null;
        /// <summary>Coordonnées du praticien</summary>
        private CyvelixPadLinkClient.DentalServiceProviderDetails _prov = null;

        /// <summary>Indicateur formulaire patient</summary>
        private bool _isFormPatient;
        /// <summary>Indicateur formulaire consentement eclairé</summary>
        private bool _isFormConsentementEclaire;
        /// <summary>Indicateur formulaire questionnaire médical Cyvelix</summary>
        private bool _isFormQMedical;
        /// <summary>Indicateur formulaire questionnaire médical Cyvelix V2</summary>
        private bool _isFormQMedical2;
        /// <summary>Indicateur formulaire de test</summary>
        private bool _isFormTest;
        /// <summary>Liste interne des patients à envoyer</summary>
        private List<PatientData> _listePatientData = new List<PatientData>();
        /// <summary>Liste des données du patient Cyvelix renvoyées par Lanmetec</summary>
        private List<PatientData> _listePatientDataRetour = new List<PatientData>();

        /// <summary>
        /// Constructeur par défaut de la classe CyvelixPadSession.
        /// </summary>
        public CyvelixPadSession()
        {
            // Each instance draws its own random Guid, so sessions created one after another have
            // distinct identifiers, exposed as text through SessionGuid.
            this._sessionGuid = Guid.NewGuid();

            // Bool fields already start false, so these assignments only make explicit that no
            // form is sent until the matching Show* method has been called before OpenSession.
            _isFormConsentementEclaire = false;
            _isFormQMedical = false;
            _isFormQMedical2 = false;
            _isFormPatient = false;
        }

        /// <summary>
        /// Gets or sets the session unique identifier.
        /// </summary>
        /// <value>
        /// The session unique identifier.
        /// </value>
        public string SessionGuid
        {
            get
            {
                // Guid.ToString() with no format gives 32 lower-case hex digits split by hyphens
                // into groups of 8-4-4-4-12, 36 characters in all.
                return this._sessionGuid.ToString();
            }
            private set
            {
                // Guid.TryParse writes its out argument even when parsing fails, so a string that
                // is not a Guid still replaces the stored identifier, and no exception is raised.
                Guid.TryParse(value, out this._sessionGuid);
            }
        }

        /// <summary>
        /// Ajout d'un patient à la session.
        /// </summary>
        /// <param name="IdPatient">Identifiant du patient</param>
        /// <returns>
        /// l'objet de persistance du patient
        /// </returns>
        public ICyvelixPadPatientData CreatePatient(int IdPatient)
        {
            // Creation du patient
            PatientData pat = new PatientData { Id = IdPatient };
            // Patients are only appended. Adding the same IdPatient twice keeps both entries, but
            // every lookup by id goes through FindIndex, which only ever reaches the first.
            // OpenSession reads this list once, so a patient must be created before that call for
            // its position to become a session index.
            _listePatientData.Add(pat);

            return pat;
        }

        /// <summary>
        /// Ouverture de la session
        /// </summary>
        /// <param name="praticien">Praticien.</param>
        /// <param name="cabinet">Cabinet.</param>
        /// <param name="adresse1">Adresse1.</param>
        /// <param name="adresse2">Adresse2.</param>
        /// <param name="adresse3">Adresse3.</param>
        /// <param name="adresse4">Adresse4.</param>
        /// <param name="numFacturation">Num facturation.</param>
        /// <returns>Session</returns>
        public int OpenSession(String praticien, String cabinet, String adresse1, String adresse2, String adresse3, String adresse4, String numFacturation)
        {
            // The practice address is packed into four lines: adresse1 and adresse2 joined by one
            // space, then adresse3, adresse4 and an empty string. Example: ("A", "B", "C", "D")
            // gives {"A B", "C", "D", ""}. The consent and medical forms read PracticeAddress[2]
            // as the town, and in this array that position holds adresse4. DateTime.Today, taken
            // from the local clock, is passed as the last argument.
            _prov = new CyvelixPadLinkClient.DentalServiceProviderDetails(praticien, // Provider -> nom praticien
                                                                                     cabinet,  // PracticeName -> nom cabinet
                                                                                     new string[] { adresse1 + " " + adresse2, adresse3, adresse4, "" },   // Adresse du cabinet
                                                                                     numFacturation, // Numero du praticien
                                                                                     DateTime.Today  // Licence Start Date du praticien
                                                                                     );

            // Patients are converted in list order, so the session's patient at position n comes
            // from _listePatientData[n]. FillPatientForms, SendPdfFile and CopyPDfToTempPath rely
            // on this when they pass a list index to the session.
            List<CyvelixPadLinkClient.PatientDetails> patientDetails = new List<CyvelixPadLinkClient.PatientDetails>();
            foreach (PatientData pat in _listePatientData)
            {
                DateTime dt = new DateTime(2999, 01, 01);
                // DateTime.TryParse without a format provider uses the current culture, so the
                // same DateNaissance text can be read differently on machines with different
                // regional settings. A text that does not parse raises no exception.
                DateTime.TryParse(pat.DateNaissance, out dt);
                // The patient id is passed twice as decimal text, once as the reference and once
                // further down the argument list. The casts give the two explicit nulls a type.
                patientDetails.Add(new CyvelixPadLinkClient.ExactPatientDetails(
                    pat.Id.ToString(),   // Reference patient
                    dt,                  // Date de naissance
                    pat.Civilite,
                    pat.Nom,
                    pat.Prenom,
                    pat.Sexe,
                    pat.Id.ToString(),
                    pat.NumeroSecu,
                    new string[] { pat.Adresse1, pat.Adresse2 },
                    pat.CodePostal,
                    pat.Tel1,
                    (string[])null,
                    (string)null,
                    pat.Tel3,
                    pat.Email,
                    pat.Tel2));
            }
            // Only the Session constructor is guarded. A failure there is logged at Fatal with the
            // message alone, without the stack trace that the form builders log. _sessionAldador
            // then stays as it was, which is null on a first call, so later calls report their
            // no-session codes.
            try
            {
                // The session is created with the provider and every queued patient at once. No
                // method in this class adds patients to it later.
                _sessionAldador = new CyvelixPadLinkClient.Session(_prov, patientDetails);
            }
            catch (Exception ex)
            {
                log.Fatal(ex.Message);
                return (int)CyvelixPadError.JPERR_FailOpenSession;
            }

            if (this._sessionAldador == null) { return (int)CyvelixPadError.JPERR_NoOpenSession; }

            // Fill the patient form with received data
            return FillPatientForms(_prov);
        }

        /// <summary>
        /// Bind the session to a Lanmetec device
        /// </summary>
        /// <param name="deviceGuid">Serial number of device</param>
        /// <returns>
        ///	<c>0</c> Success  <br/>
        ///	<c>-71</c> _sessionAldador is null  <br/>
        ///	<c>-72</c> "_sessionAldador.BindToDevice(deviceGUID)" return an error  <br/>
        ///	<c>-73</c> Exception <br/>
        /// </returns>
        public int BindToDevice(string deviceGuid)
        {
            if (this._sessionAldador == null) { return (int)CyvelixPadError.JPERR_BindNoSession; }
            try
            {
                // new Guid(deviceGuid) sits inside the try, so a malformed string
                // (FormatException) or a null one (ArgumentNullException) is caught below and
                // gives -73. A false result from the session, meaning the bind was refused without
                // an exception, gives -72 instead.
                if (!_sessionAldador.BindToDevice(new Guid(deviceGuid)))
                {
                    return (int)CyvelixPadError.JPERR_BindToDevice;
                }
            }
            catch (Exception ex)
            {
                log.Fatal(ex.Message);
                return (int)CyvelixPadError.JPERR_FailBindToDevice;
            }

            return 0;
        }

        /// <summary>
        /// Unbind the session from a Lanmetec device
        /// </summary>
        /// <param name="deviceGuid">Serial number of device</param>
        /// <returns>
        ///	<c>0</c> Success  <br/>
        ///	<c>-81</c> _sessionAldador is null  <br/>
        ///	<c>-82</c> "_sessionAldador.UnBindFromDevice(deviceGUID)" return an error  <br/>
        ///	<c>-83</c> Exception <br/>
        /// </returns>
        public int UnbindFromDevice(string deviceGuid)
        {
            if (this._sessionAldador == null) { return (int)CyvelixPadError.JPERR_UnbindNoSession; }
            try
            {
                // Mirrors BindToDevice. Parsing the text inside the try turns a bad deviceGuid
                // into -83, while a false return from UnBindFromDevice gives -82.
                if (!_sessionAldador.UnBindFromDevice(new Guid(deviceGuid)))
                {
                    return (int)CyvelixPadError.JPERR_UnbindFromDevice;
                }
            }
            catch (Exception ex)
            {
                log.Fatal(ex.Message);
                return (int)CyvelixPadError.JPERR_FailUnbindFromDevice;
            }

            return 0;
        }

        /// <summary>
        /// Gets the patient data (all).
        /// </summary>
        /// <returns>
        ///	<c>ICyvelixPadPatientData[]</c> Array of ICyvelixPadPatientData  <br/>
        ///	<c>null</c> The process failed  <br/>
        /// </returns>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SafeArray)]
        public ICyvelixPadPatientData[] GetPatientData()
        {
            // Without a session, null is returned. A session that returns no usable patients also
            // yields null, so callers cannot tell the two cases apart from the result.
            if (this._sessionAldador == null) { return null; }

            // The return list is rebuilt on every call, so each call reflects only the latest JSON
            // from the session. Arrays returned by earlier calls keep their own objects.
            _listePatientDataRetour.Clear();

            // The fetch and the JSON deserialization are not inside a try, so a failure in either
            // propagates to the caller instead of becoming a null return.
            String patientDataProvisional = _sessionAldador.GetData();
            // Parsing Gson object which was sent from client and assign to local collection object.
            FormData.RootObject receivedPatients = JsonConvert.DeserializeObject<FormData.RootObject>(patientDataProvisional);

            // Parsing the collection  of patients object.
            if ((receivedPatients != null) && (receivedPatients.result != null && receivedPatients.result.Count > 0) && (receivedPatients.result[0] != null && receivedPatients.result[0].Count > 0))
            {
                // The JSON holds a list of lists under result, and only the first inner list is
                // read. Example: {"result":[[A,B],[C]]} yields patients A and B, while C is
                // ignored. Entries that are null or that lack a PatientData object are skipped
                // without error.
                for (var idx = 0; idx < receivedPatients.result[0].Count; idx++)
                {
                    // Get the received patient object.
                    FormData.PatientDataExchange aPatient = receivedPatients.result[0][idx];
                    if ((aPatient != null) && aPatient.PatientData != null)
                    {
                        PatientData newpatient = new PatientData();

                        int id = 0;
                        // The id arrives as text. A value that is not a 32-bit integer, such as an
                        // empty string or "12a", leaves id at 0 and does not reject the patient.
                        Int32.TryParse(aPatient.PatientData.Id, out id);
                        newpatient.Id = id;
                        newpatient.Nom = aPatient.PatientData.LastName;
                        newpatient.Prenom = aPatient.PatientData.FirstName;
                        // The birth date is kept as the received text. OpenSession parses
                        // DateNaissance only when sending.
                        newpatient.DateNaissance = aPatient.PatientData.dob;

                        // Read all forms data !
                        // Form 1
                        FormData.Form aForm = aPatient.Forms.Where(f => f.Name.Equals(FORM_PATIENT_DATA)).SingleOrDefault();
                        // SingleOrDefault returns null when no form has exactly this name and
                        // throws InvalidOperationException when two do; this method does not catch
                        // that exception. The received patient must carry a Forms list for these
                        // lookups.
                        if (aForm != null)
                        {
                            // IsPatientData and the other Is* flags record which forms came back.
                            // A false flag means that form's fields were left at their defaults,
                            // not answered empty.
                            newpatient.IsPatientData = true;
                            newpatient.Civilite = aForm.Data.Civilite;
                            newpatient.NumeroSecu = aForm.Data.NumeroSS;
                            int sexe = 0;
                            // Sexe comes back as text and is parsed as an integer. Anything
                            // non-numeric, such as an empty value, yields 0.
                            Int32.TryParse(aForm.Data.Sexe, out sexe);
                            newpatient.Sexe = sexe;
                            newpatient.Adresse1 = aForm.Data.Adresse1;
                            newpatient.Adresse2 = aForm.Data.Adresse2;
                            newpatient.CodePostal = aForm.Data.CodePostal;
                            newpatient.Ville = aForm.Data.Ville;
                            newpatient.Tel1 = aForm.Data.Tel1;
                            newpatient.Tel2 = aForm.Data.Tel2;
                            newpatient.Tel3 = aForm.Data.Tel3;
                            newpatient.Email = aForm.Data.Email;
                            newpatient.Profession = aForm.Data.Profession;
                            newpatient.EnvoiSMS = aForm.Data.EnvoiSMS;
                        }
                        // Form 2
                        aForm = aPatient.Forms.Where(f => f.Name.Equals(FORM_CONS_ECLAIRE)).SingleOrDefault();
                        if (aForm != null)
                        {
                            // The consent form only contributes its signed PDF payload; no field
                            // data is read from it.
                            newpatient.IsCEclaireData = true;
                            newpatient.ConsentementPDF = aForm.SignedPDF;
                        }
                        // Form 3
                        aForm = aPatient.Forms.Where(f => f.Name.Equals(FORM_QUES_MEDICAL)).SingleOrDefault();
                        if (aForm != null)
                        {
                            // On prend le numero de secu du forulaire Medical en plus du formulaire patient                        
                            newpatient.NumeroSecu = aForm.Data.NumeroSS;

                            // Yes/no answers go through Convert4StatesStringToInteger. "true" in
                            // any case becomes 1, and every other value becomes 0, including
                            // "false", an empty value or a missing field. Free-text and date
                            // answers are copied as they arrive.
                            newpatient.IsQMedicalData = true;
                            newpatient.QMedicalPDF = aForm.SignedPDF;
                            newpatient.QM_MotifConsultation = aForm.Data.MotifConsultation;
                            newpatient.QM_MotifChangePrat = aForm.Data.MotifChangePrat;
                            newpatient.QM_MedTraitant = aForm.Data.MedTraitant;
                            newpatient.QM_MedVille = aForm.Data.MedVille;
                            newpatient.QM_TelMed = aForm.Data.TelMed;
                            newpatient.QM_DateSang = aForm.Data.DateSang;
                            newpatient.QM_DateCtrlDent = aForm.Data.DateCtrlDent;
                            newpatient.QM_DateDetartrage = aForm.Data.DateDetartrage;
                            newpatient.QM_PriseMedicament = Convert4StatesStringToInteger(aForm.Data.PriseMedicament);
                            newpatient.QM_Medicaments = aForm.Data.Medicaments;
                            newpatient.QM_DebutMedicament = aForm.Data.DebutMedicament;
                            newpatient.QM_CauseMedicament = aForm.Data.CauseMedicament;
                            newpatient.QM_Cardio = Convert4StatesStringToInteger(aForm.Data.Cardio);
                            newpatient.QM_Poumon = Convert4StatesStringToInteger(aForm.Data.Poumon);
                            newpatient.QM_Nerveux = Convert4StatesStringToInteger(aForm.Data.Nerveux);
                            newpatient.QM_Digestif = Convert4StatesStringToInteger(aForm.Data.Digestif);
                            newpatient.QM_Circulatoire = Convert4StatesStringToInteger(aForm.Data.Circulatoire);
                            newpatient.QM_Dialyse = Convert4StatesStringToInteger(aForm.Data.Dialyse);
                            newpatient.QM_Ablation = Convert4StatesStringToInteger(aForm.Data.Ablation);
                            newpatient.QM_Greffe = Convert4StatesStringToInteger(aForm.Data.Greffe);
                            newpatient.QM_GreffeTexte = aForm.Data.GreffeTexte;
                            newpatient.QM_Glaucome = Convert4StatesStringToInteger(aForm.Data.Glaucome);
                            newpatient.QM_DLMA = Convert4StatesStringToInteger(aForm.Data.DLMA);
                            newpatient.QM_Type1 = Convert4StatesStringToInteger(aForm.Data.Type1);
                            newpatient.QM_Type2 = Convert4StatesStringToInteger(aForm.Data.Type2);
                            newpatient.QM_Thyroide = Convert4StatesStringToInteger(aForm.Data.Thyroide);
                            newpatient.QM_HepatA = Convert4StatesStringToInteger(aForm.Data.HepatA);
                            newpatient.QM_HepatB = Convert4StatesStringToInteger(aForm.Data.HepatB);
                            newpatient.QM_HepatC = Convert4StatesStringToInteger(aForm.Data.HepatC);
                            newpatient.QM_Immuno = Convert4StatesStringToInteger(aForm.Data.Immuno);
                            newpatient.QM_Herpes = Convert4StatesStringToInteger(aForm.Data.Herpes);
                            newpatient.QM_Menopause = Convert4StatesStringToInteger(aForm.Data.Menopause);
                            newpatient.QM_Osteoporose = Convert4StatesStringToInteger(aForm.Data.Osteoporose);
                            newpatient.QM_Biphos = Convert4StatesStringToInteger(aForm.Data.Biphos);
                            newpatient.QM_Paget = Convert4StatesStringToInteger(aForm.Data.Paget);
                            newpatient.QM_AutreProb = aForm.Data.AutreProb;
                            newpatient.QM_Hospital = Convert4StatesStringToInteger(aForm.Data.Hospital);
                            newpatient.QM_Irradie = Convert4StatesStringToInteger(aForm.Data.Irradie);
                            newpatient.QM_DateIrradie = aForm.Data.DateIrradie;
                            newpatient.QM_Sport = Convert4StatesStringToInteger(aForm.Data.Sport);
                            newpatient.QM_Cigarette = Convert4StatesStringToInteger(aForm.Data.Cigarette);
                            newpatient.QM_NbCigarette = aForm.Data.NbCigarette;
                            newpatient.QM_Enceinte = Convert4StatesStringToInteger(aForm.Data.Enceinte);
                            newpatient.QM_DateAccouch = aForm.Data.DateAccouch;
                            newpatient.QM_Contraception = aForm.Data.Contraception;
                            newpatient.QM_Allaitement = Convert4StatesStringToInteger(aForm.Data.Allaitement);
                            newpatient.QM_Antibio = Convert4StatesStringToInteger(aForm.Data.Antibio);
                            newpatient.QM_Aspirine = Convert4StatesStringToInteger(aForm.Data.Aspirine);
                            newpatient.QM_Ibupro = Convert4StatesStringToInteger(aForm.Data.Ibupro);
                            newpatient.QM_AnesDent = Convert4StatesStringToInteger(aForm.Data.AnesDent);
                            newpatient.QM_Divers = Convert4StatesStringToInteger(aForm.Data.Divers);
                            newpatient.QM_ProduitAllergie = aForm.Data.ProduitAllergie;
                            newpatient.QM_TypeAllergie = aForm.Data.TypeAllergie;
                            newpatient.QM_PlaqueRouge = Convert4StatesStringToInteger(aForm.Data.PlaqueRouge);
                            newpatient.QM_OedemeQuinck = Convert4StatesStringToInteger(aForm.Data.OedemeQuinck);
                            newpatient.QM_Diarrhee = Convert4StatesStringToInteger(aForm.Data.Diarrhee);
                            newpatient.QM_CrampeEstomac = Convert4StatesStringToInteger(aForm.Data.CrampeEstomac);
                            newpatient.QM_Vertige = Convert4StatesStringToInteger(aForm.Data.Vertige);
                            newpatient.QM_Transfusion = Convert4StatesStringToInteger(aForm.Data.Transfusion);
                            newpatient.QM_DateTransfusion = aForm.Data.DateTransfusion;
                            newpatient.QM_Saignement = Convert4StatesStringToInteger(aForm.Data.Saignement);
                            newpatient.QM_Anticoag = Convert4StatesStringToInteger(aForm.Data.Anticoag);
                            newpatient.QM_INR = aForm.Data.INR;
                            newpatient.QM_Ecchymose = Convert4StatesStringToInteger(aForm.Data.Ecchymose);
                            newpatient.QM_Extraction = Convert4StatesStringToInteger(aForm.Data.Extraction);
                            newpatient.QM_SensiChaud = Convert4StatesStringToInteger(aForm.Data.SensiChaud);
                            newpatient.QM_SensiFroid = Convert4StatesStringToInteger(aForm.Data.SensiFroid);
                            newpatient.QM_Bruxisme = Convert4StatesStringToInteger(aForm.Data.Bruxisme);
                            newpatient.QM_Craquement = Convert4StatesStringToInteger(aForm.Data.Craquement);
                            newpatient.QM_Gingivorragie = Convert4StatesStringToInteger(aForm.Data.Gingivorragie);
                            newpatient.QM_Luxation = Convert4StatesStringToInteger(aForm.Data.Luxation);
                            newpatient.QM_InfoMedSupp = aForm.Data.InfoMedSupp;
                            newpatient.QM_Laboratoire = aForm.Data.Laboratoire;

                            // The fields from here on mirror the second block of keys that
                            // CreateFormQMedical sends after DateDocu. VilleDocu and DateDocu are
                            // sent but not read back.
                            newpatient.QM_EchelleDouleur = aForm.Data.EchelleDouleur;
                            newpatient.QM_DateGreffeRein = aForm.Data.DateGreffeRein;
                            newpatient.QM_BiphosphonatesVoieOrale = Convert4StatesStringToInteger(aForm.Data.BiphosphonatesVoieOrale);
                            newpatient.QM_BiphosphonatesVoieInjectable = Convert4StatesStringToInteger(aForm.Data.BiphosphonatesVoieInjectable);
                            newpatient.QM_AnneHospitalisation = aForm.Data.AnneHospitalisation;
                            newpatient.QM_DureeHospitalisation = aForm.Data.DureeHospitalisation;
                            newpatient.QM_SportPratique = aForm.Data.SportPratique;
                            newpatient.QM_PacthCigarette = Convert4StatesStringToInteger(aForm.Data.PacthCigarette);
                            newpatient.QM_ECigarette = Convert4StatesStringToInteger(aForm.Data.ECigarette);
                            newpatient.QM_BruxismeGrinceNuit = Convert4StatesStringToInteger(aForm.Data.BruxismeGrinceNuit);
                            newpatient.QM_BruxismeSerreFortDent = Convert4StatesStringToInteger(aForm.Data.BruxismeSerreFortDent);
                            newpatient.QM_CraquementOreilleDroite = Convert4StatesStringToInteger(aForm.Data.CraquementOreilleDroite);
                            newpatient.QM_CraquementOreilleGauche = Convert4StatesStringToInteger(aForm.Data.CraquementOreilleGauche);
                            newpatient.QM_GingiSaignementBrossage = Convert4StatesStringToInteger(aForm.Data.GingiSaignementBrossage);
                            newpatient.QM_GingiSaignementCroqueFruit = Convert4StatesStringToInteger(aForm.Data.GingiSaignementCroqueFruit);
                            newpatient.QM_AllergieIode = Convert4StatesStringToInteger(aForm.Data.AllergieIode);
                        }
                        // Form QuestionnaireMed2 and QuestionnaireMed2H
                        aForm = aPatient.Forms.Where(f => f.Name.StartsWith(FORM_QUES_MEDICAL2)).SingleOrDefault();
                        // The StartsWith test matches both "QuestionnaireMed2" and the
                        // "QuestionnaireMed2H" variant that CreateFormQMedical2 sends when Sexe is
                        // 1. The Equals test above for "QuestionnaireMed" matches neither. If a
                        // patient returns both variants, SingleOrDefault throws.
                        if (aForm != null)
                        {
                            newpatient.IsQMedicalData2 = true;
                            // Both medical questionnaires write QMedicalPDF. This block runs after
                            // the first questionnaire's, so when both are present this PDF is the
                            // one kept.
                            newpatient.QMedicalPDF = aForm.SignedPDF;
                            short sh = 0;
                            // Int16.TryParse yields 0 for empty text or for values outside
                            // -32768..32767, such as "40000". CreateFormQMedical2 sends 0 as an
                            // empty string, so an unanswered height goes out and comes back as 0.
                            Int16.TryParse(aForm.Data.QM2_Taille, out sh);
                            newpatient.QM2_Taille = sh;
                            sh = 0;
                            Int16.TryParse(aForm.Data.QM2_Poids, out sh);
                            newpatient.QM2_Poids = sh;
                            // Three-choice answers map "oui", "non" and "ne sait pas", in any
                            // case, to 1, 2 and 3. Anything else becomes 0, including text with
                            // extra spaces.
                            newpatient.QM2_RaisonDouleur = ConvertStringToNewQM(aForm.Data.QM2_RaisonDouleur);
                            newpatient.QM2_RaisonControle = ConvertStringToNewQM(aForm.Data.QM2_RaisonControle);
                            newpatient.QM2_RaisonTraitement = ConvertStringToNewQM(aForm.Data.QM2_RaisonTraitement);
                            newpatient.QM2_RaisonGencive = ConvertStringToNewQM(aForm.Data.QM2_RaisonGencive);
                            newpatient.QM2_DateDernierControl = aForm.Data.QM2_DateDernierControl;
                            newpatient.QM2_ExtractionDentaire = ConvertStringToNewQM(aForm.Data.QM2_ExtractionDentaire);
                            newpatient.QM2_SaignementGencives = ConvertStringToNewQM(aForm.Data.QM2_SaignementGencives);
                            newpatient.QM2_SensibiliteGencives = ConvertStringToNewQM(aForm.Data.QM2_SensibiliteGencives);
                            newpatient.QM2_MauvaiseHaleine = ConvertStringToNewQM(aForm.Data.QM2_MauvaiseHaleine);
                            newpatient.QM2_Orthodontie = ConvertStringToNewQM(aForm.Data.QM2_Orthodontie);
                            newpatient.QM2_GeneSourire = ConvertStringToNewQM(aForm.Data.QM2_GeneSourire);
                            newpatient.QM2_MiroirDefautDents = ConvertStringToNewQM(aForm.Data.QM2_MiroirDefautDents);
                            newpatient.QM2_BesoinDentBlanche = ConvertStringToNewQM(aForm.Data.QM2_BesoinDentBlanche);
                            newpatient.QM2_DouleurArticaulation = ConvertStringToNewQM(aForm.Data.QM2_DouleurArticaulation);
                            newpatient.QM2_BruitOpenCloseMachoire = ConvertStringToNewQM(aForm.Data.QM2_BruitOpenCloseMachoire);
                            newpatient.QM2_OuvertureLimiteBouche = ConvertStringToNewQM(aForm.Data.QM2_OuvertureLimiteBouche);
                            newpatient.QM2_DentsMobiles = ConvertStringToNewQM(aForm.Data.QM2_DentsMobiles);
                            newpatient.QM2_SensibiliteChaudFroid = ConvertStringToNewQM(aForm.Data.QM2_SensibiliteChaudFroid);
                            newpatient.QM2_GrincementDents = ConvertStringToNewQM(aForm.Data.QM2_GrincementDents);
                            newpatient.QM2_Ronflement = ConvertStringToNewQM(aForm.Data.QM2_Ronflement);
                            newpatient.QM2_Insomnie = ConvertStringToNewQM(aForm.Data.QM2_Insomnie);
                            newpatient.QM2_ProblemeSante = ConvertStringToNewQM(aForm.Data.QM2_ProblemeSante);
                            newpatient.QM2_ProblemeSanteTexte = aForm.Data.QM2_ProblemeSanteTexte;
                            newpatient.QM2_MedecinTraitant = ConvertStringToNewQM(aForm.Data.QM2_MedecinTraitant);
                            newpatient.QM2_NomMedecinTraitantTexte = aForm.Data.QM2_NomMedecinTraitantTexte;
                            newpatient.QM2_PrenomMedecinTraitantTexte = aForm.Data.QM2_PrenomMedecinTraitantTexte;
                            newpatient.QM2_VilleMedecinTraitantTexte = aForm.Data.QM2_VilleMedecinTraitantTexte;
                            newpatient.QM2_ChangementSanteDerniereAnnee = ConvertStringToNewQM(aForm.Data.QM2_ChangementSanteDerniereAnnee);
                            newpatient.QM2_PriseMedicaments = ConvertStringToNewQM(aForm.Data.QM2_PriseMedicaments);
                            newpatient.QM2_PriseMedicamentsTexte = aForm.Data.QM2_PriseMedicamentsTexte;
                            newpatient.QM2_PriseAntibiotiques = ConvertStringToNewQM(aForm.Data.QM2_PriseAntibiotiques);
                            newpatient.QM2_PriseAntiInflammatoires = ConvertStringToNewQM(aForm.Data.QM2_PriseAntiInflammatoires);
                            newpatient.QM2_PriseAntiDepresseurs = ConvertStringToNewQM(aForm.Data.QM2_PriseAntiDepresseurs);
                            newpatient.QM2_AllergieMedicaments = ConvertStringToNewQM(aForm.Data.QM2_AllergieMedicaments);
                            newpatient.QM2_AllergieMedicamentsTexte = aForm.Data.QM2_AllergieMedicamentsTexte;
                            newpatient.QM2_AutreAllergiesTexte = aForm.Data.QM2_AutreAllergiesTexte;
                            // A QM2 boolean field missing from the received data gives false. The
                            // comparison ignores case, so "True" and "TRUE" both give true.
                            newpatient.QM2_Cardiaque = (aForm.Data.QM2_Cardiaque ?? "").ToLower() == "true" ? true : false;
                            newpatient.QM2_RhumatismeArticulaire = (aForm.Data.QM2_RhumatismeArticulaire ?? "").ToLower() == "true" ? true : false;
                            newpatient.QM2_AccidentVasculaireCerebral = (aForm.Data.QM2_AccidentVasculaireCerebral ?? "").ToLower() == "true" ? true : false;
                            newpatient.QM2_Asthme = (aForm.Data.QM2_Asthme ?? "").ToLower() == "true" ? true : false;
                            newpatient.QM2_TransfusionSanguine = (aForm.Data.QM2_TransfusionSanguine ?? "").ToLower() == "true" ? true : false;
                            newpatient.QM2_Poumons = (aForm.Data.QM2_Poumons ?? "").ToLower() == "true" ? true : false;
                            newpatient.QM2_Sang = (aForm.Data.QM2_Sang ?? "").ToLower() == "true" ? true : false;
                            newpatient.QM2_Epilepsie = (aForm.Data.QM2_Epilepsie ?? "").ToLower() == "true" ? true : false;
                            newpatient.QM2_Hypertension = (aForm.Data.QM2_Hypertension ?? "").ToLower() == "true" ? true : false;
                            newpatient.QM2_Thyroide = (aForm.Data.QM2_Thyroide ?? "").ToLower() == "true" ? true : false;
                            newpatient.QM2_Reins = (aForm.Data.QM2_Reins ?? "").ToLower() == "true" ? true : false;
                            newpatient.QM2_Cancer = (aForm.Data.QM2_Cancer ?? "").ToLower() == "true" ? true : false;
                            newpatient.QM2_UlcereEstomac = (aForm.Data.QM2_UlcereEstomac ?? "").ToLower() == "true" ? true : false;
                            newpatient.QM2_Yeux = (aForm.Data.QM2_Yeux ?? "").ToLower() == "true" ? true : false;
                            newpatient.QM2_Diabete = (aForm.Data.QM2_Diabete ?? "").ToLower() == "true" ? true : false;
                            newpatient.QM2_HepatiteB = (aForm.Data.QM2_HepatiteB ?? "").ToLower() == "true" ? true : false;
                            newpatient.QM2_HepatiteC = (aForm.Data.QM2_HepatiteC ?? "").ToLower() == "true" ? true : false;
                            newpatient.QM2_Os = (aForm.Data.QM2_Os ?? "").ToLower() == "true" ? true : false;
                            newpatient.QM2_Osteoporose = (aForm.Data.QM2_Osteoporose ?? "").ToLower() == "true" ? true : false;
                            newpatient.QM2_DeficitImmunitaire = (aForm.Data.QM2_DeficitImmunitaire ?? "").ToLower() == "true" ? true : false;
                            // Like the other booleans, this comparison ignores case, so
                            // "True" gives 1.
                            newpatient.QM2_Fumeur = (byte)((aForm.Data.QM2_Fumeur ?? "").ToLower() == "true" ? 1 : 0);
                            sh = 0;
                            Int16.TryParse(aForm.Data.QM2_NombreCigarettes, out sh);
                            newpatient.QM2_NombreCigarettes = sh;
                            sh = 0;
                            Int16.TryParse(aForm.Data.QM2_NombreAnneesFumeur, out sh);
                            newpatient.QM2_NombreAnneesFumeur = sh;
                            newpatient.QM2_AnesthesieLocale = ConvertStringToNewQM(aForm.Data.QM2_AnesthesieLocale);
                            newpatient.QM2_ProblemeAnesthesie = ConvertStringToNewQM(aForm.Data.QM2_ProblemeAnesthesie);
                            newpatient.QM2_ProblemeAnesthesieTexte = aForm.Data.QM2_ProblemeAnesthesieTexte;
                            newpatient.QM2_SaignementProlonge = ConvertStringToNewQM(aForm.Data.QM2_SaignementProlonge);
                            newpatient.QM2_Enceinte = ConvertStringToNewQM(aForm.Data.QM2_Enceinte);
                            // Breastfeeding uses its own scale, so "Non" becomes 1 here, whereas
                            // ConvertStringToNewQM would give 2.
                            newpatient.QM2_Allaitement = AllaitementConvertStringToNewQM(aForm.Data.QM2_Allaitement);
                            // A missing last-period date becomes an empty string rather than null;
                            // QM2_DateDernierControl, by contrast, is copied as received.
                            newpatient.QM2_DateDernieresRegles = aForm.Data.QM2_DateDernieresRegles == null ? "" : aForm.Data.QM2_DateDernieresRegles;
                            // This reverses the escaping done in CreateFormQMedical2, where '"' is
                            // sent as "&quot;". A null question gives an empty string.
                            newpatient.QM2_Question1 = (aForm.Data.QM2_Question1 ?? "").Replace("&quot;", "\"");
                            // Answers are copied unchanged; only the questions go through the
                            // &quot; reversal.
                            newpatient.QM2_Reponse1 = aForm.Data.QM2_Reponse1;
                            newpatient.QM2_Question2 = (aForm.Data.QM2_Question2 ?? "").Replace("&quot;", "\"");
                            newpatient.QM2_Reponse2 = aForm.Data.QM2_Reponse2;
                            newpatient.QM2_Question3 = (aForm.Data.QM2_Question3 ?? "").Replace("&quot;", "\"");
                            newpatient.QM2_Reponse3 = aForm.Data.QM2_Reponse3;
                        }

                        // Add the Patient object to collection by looping
                        _listePatientDataRetour.Add(newpatient);
                    }
                }
            }
            // An empty result becomes null, not an empty array, so callers must test for null
            // before indexing.
            if (_listePatientDataRetour.Count > 0)
            {
                // ToArray copies the list into a new array, so the Clear at the start of the next
                // call does not empty the array handed out here.
                return _listePatientDataRetour.ToArray();
            }
            else
                return null;
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <returns>
        ///	<c>0</c> Success  <br/>
        ///	<c>-62</c> _sessionAldador is null  <br/>
        ///	<c>-63</c> Exception <br/>
        /// </returns>
        public int GetData()
        {
            if (this._sessionAldador == null) { return (int)CyvelixPadError.JPERR_GetDataNoSession; }

            string patientDataJson = String.Empty;
            try
            {
                // The result code reflects only whether this fetch throws. To obtain the patients,
                // GetPatientData performs its own fetch.
                patientDataJson = _sessionAldador.GetData();
            }
            catch (Exception)
            {
                return (int)CyvelixPadError.JPERR_FailGetData;
            }
            return 0;
        }

        /// <summary>
        /// Shows the form patient data. (Legacy browser)
        /// </summary>
        /// <returns>
        ///	0 <br/>
        /// </returns>
        public int ShowFormPatient()
        {
            // The Show* methods only raise flags, and nothing is sent until OpenSession runs
            // FillPatientForms. Calling one after OpenSession does not add that form to a session
            // already built.
            _isFormPatient = true;

            return 0;
        }

        /// <summary>
        /// Shows the form consentement eclaire.
        /// </summary>
        /// <returns>
        ///	0 <br/>
        /// </returns>
        public int ShowFormConsentementEclaire()
        {
            _isFormConsentementEclaire = true;

            return 0;
        }

        /// <summary>
        /// Shows the form questionnaire medical.
        /// </summary>
        /// <returns>
        ///	0 <br/>
        /// </returns>
        public int ShowFormQMedical()
        {
            _isFormQMedical = true;

            return 0;
        }

        /// <summary>
        /// Shows the form2 questionnaire medical.
        /// </summary>
        /// <returns>
        ///	0 <br/>
        /// </returns>
        public int ShowFormQMedical2()
        {
            // Besides selecting the second questionnaire in FillPatientForms, this flag makes
            // GetPdfPathQMedical request the QM2 PDF instead of the first questionnaire's.
            _isFormQMedical2 = true;

            return 0;
        }

        /// <summary>
        /// Shows the form test.
        /// </summary>
        /// <returns>
        ///	0 <br/>
        /// </returns>
        public int ShowFormTest()
        {
            _isFormTest = true;

            return 0;
        }

        /// <summary>
        /// Gets the path of the pdf file 'ConsentementEclaire' signed by the patient
        /// </summary>
        /// <param name="IdPatient">Identifiant du patient</param>
        /// <param name="pathPdf">Path de la PDF récupérée</param>
        /// <returns>
        /// <c>0</c> Success <br/>
        /// <c>-101</c> _sessionAldador is null <br/>
        /// <c>-102</c> Patient not found <br/>
        /// <c>-103</c> Exception on SystemIO while writing the pdf file <br/>
        /// <c>-104</c> Exception while writing the pdf file <br/>
        /// <c>-110</c> No file found <br/>
        /// </returns>
        public int GetPdfPathCEclaire(int IdPatient, out string pathPdf)
        {
            pathPdf = String.Empty;

            // The consent PDF is requested under the same id its form was sent with,
            // FORM_CONS_ECLAIRE, and is written to a temp file whose name starts with
            // ConsentementEclaire.
            return CopyPDfToTempPath(IdPatient, FORM_CONS_ECLAIRE, ref pathPdf);
        }

        /// <summary>
        /// Gets the path of the pdf file 'Questionnaire Medical' signed by the patient
        /// </summary>
        /// <param name="IdPatient">Identifiant du patient</param>
        /// <param name="pathPdf">Path de la PDF récupérée</param>
        /// <returns>
        /// <c>0</c> Success <br/>
        /// <c>-101</c> _sessionAldador is null <br/>
        /// <c>-102</c> Patient not found <br/>
        /// <c>-103</c> Exception on SystemIO while writing the pdf file <br/>
        /// <c>-104</c> Exception while writing the pdf file <br/>
        /// <c>-110</c> No file found <br/>
        /// </returns>
        public int GetPdfPathQMedical(int IdPatient, out string pathPdf)
        {
            pathPdf = String.Empty;

            // The index is used here only to read the patient's Sexe, so that the requested id
            // matches the one CreateFormQMedical2 used: Sexe 1 gives "QuestionnaireMed2H", and any
            // other value gives "QuestionnaireMed2". An unknown patient gets no suffix, and
            // CopyPDfToTempPath then returns -102.
            int index = _listePatientData.FindIndex(p => p.Id == IdPatient);
            if (_isFormQMedical2)
            {
                return CopyPDfToTempPath(IdPatient, FORM_QUES_MEDICAL2 + (index != -1 && _listePatientData[index].Sexe == 1 ? "H" : ""), ref pathPdf);
            }
            else
            {
                // The choice depends only on the QM2 flag, not on which forms the patient actually
                // returned.
                return CopyPDfToTempPath(IdPatient, FORM_QUES_MEDICAL, ref pathPdf);
            }
        }

        /// <summary>
        /// Sends a custom PDF file to be signed by the patient.
        /// </summary>
        /// <param name="IdPatient">Identifiant du patient</param>
        /// <param name="ContentId">The form identifier.</param>
        /// <param name="FileName">The file local path.</param>
        /// <param name="page">The PDF page to be signed.</param>
        /// <param name="x">The left position of signature field.</param>
        /// <param name="y">The top position of signature field.</param>
        /// <param name="w">The width of the signature field.</param>
        /// <param name="h">The height of the signature field.</param>
        /// <param name="title">The text of the signature field.</param>
        /// <param name="bRequired">if set to <c>true</c> the signature is required.</param>
        /// <returns>
        ///	<c>0</c> Success  <br/>
        ///	<c>-43</c> _sessionAldador is null  <br/>
        ///	<c>-102</c> Patient not found  <br/>
        /// </returns>
        public int SendPdfFile(int IdPatient, string ContentId, string FileName, int page, int x, int y, int w, int h, string title, bool bRequired)
        {
            if (this._sessionAldador == null) { return (int)CyvelixPadError.JPERR_NoOpenSession; }

            // The patient index is the list position, which is also the session's patient index as
            // built by OpenSession. A duplicate IdPatient resolves to its first entry.
            int index = _listePatientData.FindIndex(p => p.Id == IdPatient);
            if (index == -1) { return (int)CyvelixPadError.JPERR_GetPdfPatientNoFound; }

            CyvelixPadLinkClient.CPFilePdf cpFile = null;
            cpFile = new CyvelixPadLinkClient.CPFilePdf();
            // ContentId serves as display name, form id and the key under which GetPdfFile later
            // retrieves the signed copy. CopyPDfToTempPath also uses it as the temp file's base
            // name unless it equals one of the built-in form ids.
            cpFile.displayName = ContentId;
            cpFile.Id = ContentId;
            // One signature box is placed on the given page: x maps to left, y to top, and w and h
            // to width and height.
            cpFile.signatureBoxes = new List<CyvelixPadLinkClient.SignatureBox> { new CyvelixPadLinkClient.SignatureBox { page = page, top = y, left = x, width = w, height = h, title = title, required = bRequired } };

            // The file is registered as content first and then marked for signing under the same
            // ContentId and patient index. Neither call is inside a try, so exceptions from them
            // reach the caller.
            _sessionAldador.AddContentFile(index, ContentId, FileName);
            _sessionAldador.AddContentPDFToSign(index, cpFile);

            return 0;
        }

        /// <summary>
        /// Gets the path of an external PDF file
        /// </summary>
        /// <param name="IdPatient">Identifiant du patient</param>
        /// <param name="ContentId">The form identifier.</param>
        /// <param name="pathPdf">Path de la PDF récupérée</param>
        /// <returns></returns>
        public int GetPdfFile(int IdPatient, string ContentId, out string pathPdf)
        {
            pathPdf = String.Empty;

            // External PDFs are retrieved by the ContentId given to SendPdfFile. Unless that id
            // matches a built-in form id, the temp file is named after it.
            return CopyPDfToTempPath(IdPatient, ContentId, ref pathPdf);
        }

        /// <summary>
        /// Deletes this session instance.
        /// </summary>
        /// <returns>
        ///	<c>0</c> Success  <br/>
        ///	<c>-48</c> Exception <br/>
        /// </returns>
        public int Delete()
        {
            // The local patient list is cleared before the remote delete is attempted, so the
            // queue is already empty even when the session reports failure. When there is no
            // session, the method returns 0.
            _listePatientData.Clear();

            // Only a false result from Session.Delete gives JPERR_DeleteSession.
            if ((_sessionAldador != null) && !_sessionAldador.Delete())
                return (int)CyvelixPadError.JPERR_DeleteSession;

            return 0;
        }

        #region Private functions

        /// <summary>
        /// Fills the patient forms.
        /// </summary>
        /// <param name="prov">The dental service provider details.</param>
        /// <returns>
        ///	<c>0</c> Success  <br/>
        ///	<c>-51</c> No patient object  <br/>
        ///	<c>-52</c> _sessionAldador is null  <br/>
        ///	<c>-64 to -67</c> Create forms returned an error  <br/>
        /// </returns>
        private int FillPatientForms(CyvelixPadLinkClient.DentalServiceProviderDetails prov)
        {
            if (_listePatientData == null) { return (int)CyvelixPadError.JPERR_OpenSessionNoPatient; }
            if (this._sessionAldador == null) { return (int)CyvelixPadError.JPERR_OpenSessionNoSession; }

            // index counts every patient in list order, whichever forms are enabled, so it always
            // equals the patient's position and therefore its session index.
            int index = 0;
            // Forms for one patient are added in a fixed order: patient data, consent, first
            // questionnaire, second questionnaire. The first negative result stops the whole loop,
            // so the remaining forms of that patient and every later patient are skipped. Forms
            // already added stay in the session.
            foreach (PatientData pat in _listePatientData)
            {
                // Form PatientData
                if (_isFormPatient)
                {
                    int ret = CreateFormPatientData(index, prov, pat);
                    if (ret < 0)
                        return ret;
                }

                // Form Consentement eclaire
                if (_isFormConsentementEclaire)
                {
                    int ret = CreateFormConsentementEclaire(index, prov, pat);
                    if (ret < 0)
                        return ret;
                }

                // Form Questionnaire medical
                if (_isFormQMedical)
                {
                    // If both questionnaire flags are set, both questionnaires are sent. They
                    // carry different ids, so they coexist in the session.
                    int ret = CreateFormQMedical(index, prov, pat);
                    if (ret < 0)
                        return ret;

                    // This logs the name of every property of the patient at Debug level.
                    foreach (System.Reflection.PropertyInfo pi in new List<System.Reflection.PropertyInfo>(pat.GetType().GetProperties()))
                    {
                        log.Debug(pi.Name);
                    }
                }

                // Form Questionnaire medical Cyvelix ou Cyvelix H
                if (_isFormQMedical2)
                {
                    int ret = CreateFormQMedical2(index, prov, pat);
                    if (ret < 0)
                        return ret;

                    foreach (System.Reflection.PropertyInfo pi in new List<System.Reflection.PropertyInfo>(pat.GetType().GetProperties()))
                    {
                        log.Debug(pi.Name);
                    }
                }

                index++;
            }
            return 0;
        }

        /// <summary>
        /// Copy PDFs to temporary path
        /// </summary>
        /// <param name="IdPatient">Identifiant du patient</param>
        /// <param name="formId">The form identifier.</param>
        /// <param name="pathPdf">Path de la PDF récupérée</param>
        /// <returns>
        /// <c>0</c> Success <br/>
        /// <c>-101</c> _sessionAldador is null <br/>
        /// <c>-102</c> Patient not found <br/>
        /// <c>-103</c> Exception on SystemIO while writing the pdf file <br/>
        /// <c>-104</c> Exception while writing the pdf file <br/>
        /// <c>-110</c> No file found <br/>
        /// </returns>
        private int CopyPDfToTempPath(int IdPatient, string formId, ref string pathPdf)
        {
            // The session check comes before the patient lookup, so without a session -101 is
            // returned even for an unknown patient.
            if (this._sessionAldador == null) { return (int)CyvelixPadError.JPERR_GetPdfNoSession; }

            int index = _listePatientData.FindIndex(p => p.Id == IdPatient);
            if (index == -1) { return (int)CyvelixPadError.JPERR_GetPdfPatientNoFound; }
            try
            {
                // GetSignedPDF takes the session's patient index and the id under which the form
                // or file was sent. A null or empty result leads to -110.
                byte[] pdfByte = _sessionAldador.GetSignedPDF(index, formId);
                if (pdfByte != null && pdfByte.Count() > 0)
                {
                    String fileName = String.Empty;
                    // The switch picks the file's base name. The consent id maps to
                    // ConsentementEclaire; all three questionnaire ids, QuestionnaireMed,
                    // QuestionnaireMed2 and the constant label QuestionnaireMed2H, map to
                    // QuestionnaireMedical; any other id, such as a SendPdfFile ContentId, is used
                    // unchanged. Characters not allowed in a file name end in an exception that is
                    // caught below.
                    switch (formId)
                    {
                        case FORM_CONS_ECLAIRE:
                            fileName = "ConsentementEclaire";
                            break;
                        case FORM_QUES_MEDICAL:
                        case FORM_QUES_MEDICAL2:
                        case FORM_QUES_MEDICAL2 + "H":
                            fileName = "QuestionnaireMedical";
                            break;
                        default:
                            fileName = formId;
                            break;
                    }

                    // A unique suffix keeps two copies made within the same second on separate
                    // paths.
                    string file = Path.Combine(Path.GetTempPath(), string.Format("{0}_{1}_{2}.pdf", fileName, DateTime.Now.ToString("yyyyMMdd_HHmmss"), Guid.NewGuid().ToString("N")));
                    // The file lands in the user's temp folder under a name such as
                    // QuestionnaireMedical_yyyyMMdd_HHmmss_ followed by 32 hex digits and .pdf,
                    // using local time. Closing the BinaryWriter also closes the stream opened by
                    // File.OpenWrite.
                    BinaryWriter writer = new BinaryWriter(File.OpenWrite(file));
                    writer.Write(pdfByte);
                    writer.Close();

                    // The caller receives the full temp path. Nothing in this class deletes the
                    // file, so cleanup is left to the caller.
                    pathPdf = file;
                    return 0;
                }
                else
                    return (int)CyvelixPadError.JPERR_GetPdfNoData;
            }
            catch (IOException ex)
            {
                // On failure pathPdf carries the exception message instead of a path, so callers
                // must check the return code before treating pathPdf as a file. IOException covers
                // disk and path errors and gives -103. Any other exception, including errors
                // raised inside GetSignedPDF, gives -104.
                pathPdf = ex.Message;
                return (int)CyvelixPadError.JPERR_GetPdfWriteFile;
            }
            catch (Exception ex1)
            {
                pathPdf = ex1.Message;
                return (int)CyvelixPadError.JPERR_FailGetPdf;
            }
        }

        /// <summary>
        /// Creates the form patient data.
        /// </summary>
        /// <param name="idxPatient">The index of patient object.</param>
        /// <param name="prov">The dental service provider details.</param>
        /// <param name="pat">The pat object - contains data of patient.</param>
        /// <returns>
        ///	<c>0</c> Success  <br/>
        ///	<c>-64</c> Exception <br/>
        /// </returns>
        private int CreateFormPatientData(int idxPatient, CyvelixPadLinkClient.DentalServiceProviderDetails prov, PatientData pat)
        {
            // Each form builder creates a CPForm whose Id is the name GetPatientData later matches
            // against the returned forms and the id the PDF getters request, so the constant must
            // stay identical on all sides.
            CyvelixPadLinkClient.CPForm formPatient = new CyvelixPadLinkClient.CPForm();
            formPatient.displayName = "Fiche Patient";
            formPatient.isBuiltIn = false;
            formPatient.Id = FORM_PATIENT_DATA;
            formPatient.signParams = null;

            // Sexe 1 is sent as "Masculin" and 2 as "Feminin". Any other value, including 0, is
            // sent as a single space.
            string sexe = " ";
            if (pat.Sexe == 1) sexe = "Masculin";
            else if (pat.Sexe == 2) sexe = "Feminin";

            try
            {
                // Every text value is normalised so the dictionary holds no null. Null or empty
                // fields become "", except EnvoiSMS, which defaults to "0". The keys match the
                // names GetPatientData reads back from the returned form data.
                _sessionAldador.AddContentForm(idxPatient, formPatient, new Dictionary<String, String>{
                { "Civilite",String.IsNullOrEmpty(pat.Civilite)?"":pat.Civilite},
                { "NumeroSS",String.IsNullOrEmpty(pat.NumeroSecu)?"":pat.NumeroSecu},
                { "Sexe", sexe },
                { "Adresse1", String.IsNullOrEmpty(pat.Adresse1)?"":pat.Adresse1},
                { "Adresse2", String.IsNullOrEmpty(pat.Adresse2)?"":pat.Adresse2},
                { "CodePostal", String.IsNullOrEmpty(pat.CodePostal)?"":pat.CodePostal},
                { "Ville", String.IsNullOrEmpty(pat.Ville)?"": pat.Ville},
                { "Tel1", String.IsNullOrEmpty(pat.Tel1)?"":pat.Tel1},
                { "Tel2", String.IsNullOrEmpty(pat.Tel2)?"":pat.Tel2},
                { "Tel3", String.IsNullOrEmpty(pat.Tel3)?"":pat.Tel3},
                { "Email", String.IsNullOrEmpty(pat.Email)?"":pat.Email},
                { "Profession", String.IsNullOrEmpty(pat.Profession)?"":pat.Profession},
                { "EnvoiSMS", String.IsNullOrEmpty(pat.EnvoiSMS)?"0":pat.EnvoiSMS}
            });

            }
            catch (Exception ex)
            {
                // The form builders log the full exception text, stack trace included, before
                // returning their own error code.
                log.Fatal(ex.ToString());
                return (int)CyvelixPadError.JPERR_CreatePatientForm;
            }

            return 0;
        }

        /// <summary>
        /// Creates the form consentement eclaire.
        /// </summary>
        /// <param name="idxPatient">The index of patient object.</param>
        /// <param name="prov">The dental service provider details.</param>
        /// <param name="pat">The pat object - contains data of patient.</param>
        /// <returns>
        ///	<c>0</c> Success  <br/>
        ///	<c>-66</c> Exception <br/>
        /// </returns>
        private int CreateFormConsentementEclaire(int idxPatient, CyvelixPadLinkClient.DentalServiceProviderDetails prov, PatientData pat)
        {
            CyvelixPadLinkClient.CPForm formConsentementEclaire = new CyvelixPadLinkClient.CPForm();
            // The display names use HTML entities without a closing semicolon, such as "&eacute".
            // They are kept exactly as the tablet receives them.
            formConsentementEclaire.displayName = "Consentement &eacuteclair&eacute";
            formConsentementEclaire.isBuiltIn = false;
            formConsentementEclaire.Id = FORM_CONS_ECLAIRE;
            formConsentementEclaire.signParams = null;

            // The patient address is assembled from four parts joined by single spaces and then
            // trimmed at both ends only. Example: Adresse1 "A", Adresse2 empty, CodePostal "C",
            // Ville "V" gives "A  C V", keeping two inner spaces. If all four are empty, the
            // result is an empty string.
            string adressePatient = String.IsNullOrEmpty(pat.Adresse1) ? "" : pat.Adresse1;
            adressePatient += " " + (String.IsNullOrEmpty(pat.Adresse2) ? "" : pat.Adresse2);
            adressePatient += " " + (String.IsNullOrEmpty(pat.CodePostal) ? "" : pat.CodePostal);
            adressePatient += " " + (String.IsNullOrEmpty(pat.Ville) ? "" : pat.Ville);
            adressePatient = adressePatient.Trim();

            // The practitioner address joins every PracticeAddress line with a space. With the
            // four-line array built by OpenSession, the last empty line leaves a trailing space.
            // Without an address, the value stays a single space.
            string adressePraticien = " ";
            if (prov != null && prov.PracticeAddress != null)
                adressePraticien = string.Join(" ", prov.PracticeAddress);

            try
            {
                // prov.Provider and PracticeAddress[2] are read inside the try, so a null prov or
                // an address with fewer than three lines raises an exception that ends in -66
                // rather than escaping. DateJour uses the local clock formatted as yyyy-MM-dd.
                // PatientNomPrenom puts the last name before the first name, separated by one
                // space.
                _sessionAldador.AddContentForm(idxPatient, formConsentementEclaire, new Dictionary<String, String>{
                { "Praticien", prov.Provider},
                { "PatientNomPrenom", pat.Nom + " " + pat.Prenom},
                { "Ville", prov.PracticeAddress[2]},
                { "DateJour", DateTime.Now.ToString("yyyy-MM-dd")},
                { "AdressePatient", adressePatient},
                { "AdressePraticien", adressePraticien}
            });
            }
            catch (Exception ex)
            {
                log.Fatal(ex.ToString());
                return (int)CyvelixPadError.JPERR_CreateCEclaireForm;
            }

            return 0;
        }

        /// <summary>
        /// Creates the form questionnaire medical.
        /// </summary>
        /// <param name="idxPatient">The index of patient object.</param>
        /// <param name="prov">The dental service provider details.</param>
        /// <param name="pat">The pat object - contains data of patient.</param>
        /// <returns>
        ///	<c>0</c> Success  <br/>
        ///	<c>-65</c> Exception <br/>
        /// </returns>
        private int CreateFormQMedical(int idxPatient, CyvelixPadLinkClient.DentalServiceProviderDetails prov, PatientData pat)
        {
            CyvelixPadLinkClient.CPForm formQMedical = new CyvelixPadLinkClient.CPForm();
            formQMedical.displayName = "Questionnaire M&eacutedical";
            formQMedical.isBuiltIn = false;
            formQMedical.Id = FORM_QUES_MEDICAL;
            formQMedical.signParams = null;

            // The dictionary is built inside the try, so an exception from reading
            // prov.PracticeAddress[2] for VilleDocu is also reported as -65. DateDocu is today's
            // local date formatted as yyyy-MM-dd.
            try
            {
                // The keys match the field names GetPatientData reads back from the returned form
                // data, so renaming one side alone would lose that answer on return. Text fields
                // turn null into "", and date fields are also trimmed. Yes/no fields become "true"
                // only for the value 1, so a stored 2 goes out as "false".
                _sessionAldador.AddContentForm(idxPatient, formQMedical, new Dictionary<String, String>{
                { "MotifConsultation",  pat.QM_MotifConsultation==null?"":pat.QM_MotifConsultation},
                { "MotifChangePrat",  pat.QM_MotifChangePrat==null?"":pat.QM_MotifChangePrat},
                { "MedTraitant",  pat.QM_MedTraitant==null?"":pat.QM_MedTraitant},
                { "MedVille",  pat.QM_MedVille==null?"":pat.QM_MedVille},
                { "TelMed",  pat.QM_TelMed==null?"":pat.QM_TelMed},
                { "DateSang",  pat.QM_DateSang==null?"":pat.QM_DateSang.Trim()},
                { "DateCtrlDent",  pat.QM_DateCtrlDent==null?"":pat.QM_DateCtrlDent.Trim()},
                { "DateDetartrage",  pat.QM_DateDetartrage==null?"":pat.QM_DateDetartrage.Trim()},
                { "PriseMedicament",  ConvertIntegerTo4StatesString(pat.QM_PriseMedicament)},
                { "Medicaments",  pat.QM_Medicaments==null?"":pat.QM_Medicaments},
                { "DebutMedicament",  pat.QM_DebutMedicament==null?"":pat.QM_DebutMedicament.Trim()},
                { "CauseMedicament",  pat.QM_CauseMedicament==null?"":pat.QM_CauseMedicament.Trim()},
                { "Cardio",  ConvertIntegerTo4StatesString(pat.QM_Cardio)},
                { "Poumon",  ConvertIntegerTo4StatesString(pat.QM_Poumon)},
                { "Nerveux",  ConvertIntegerTo4StatesString(pat.QM_Nerveux)},
                { "Digestif",  ConvertIntegerTo4StatesString(pat.QM_Digestif)},
                { "Circulatoire",  ConvertIntegerTo4StatesString(pat.QM_Circulatoire)},
                { "Dialyse",  ConvertIntegerTo4StatesString(pat.QM_Dialyse)},
                { "Ablation",  ConvertIntegerTo4StatesString(pat.QM_Ablation)},
                { "Greffe",  ConvertIntegerTo4StatesString(pat.QM_Greffe)},
                { "GreffeTexte",  pat.QM_GreffeTexte==null?"":pat.QM_GreffeTexte},
                { "Glaucome",  ConvertIntegerTo4StatesString(pat.QM_Glaucome)},
                { "DLMA",  ConvertIntegerTo4StatesString(pat.QM_DLMA)},
                { "Type1",  ConvertIntegerTo4StatesString(pat.QM_Type1)},
                { "Type2",  ConvertIntegerTo4StatesString(pat.QM_Type2)},
                { "Thyroide",  ConvertIntegerTo4StatesString(pat.QM_Thyroide)},
                { "HepatA",  ConvertIntegerTo4StatesString(pat.QM_HepatA)},
                { "HepatB",  ConvertIntegerTo4StatesString(pat.QM_HepatB)},
                { "HepatC",  ConvertIntegerTo4StatesString(pat.QM_HepatC)},
                { "Immuno",  ConvertIntegerTo4StatesString(pat.QM_Immuno)},
                { "Herpes",  ConvertIntegerTo4StatesString(pat.QM_Herpes)},
                { "Menopause",  ConvertIntegerTo4StatesString(pat.QM_Menopause)},
                { "Osteoporose",  ConvertIntegerTo4StatesString(pat.QM_Osteoporose)},
                { "Biphos",  ConvertIntegerTo4StatesString(pat.QM_Biphos)},
                { "Paget",  ConvertIntegerTo4StatesString(pat.QM_Paget)},
                { "AutreProb",  pat.QM_AutreProb==null?"":pat.QM_AutreProb},
                { "Hospital",  ConvertIntegerTo4StatesString(pat.QM_Hospital)},
                { "Irradie",  ConvertIntegerTo4StatesString(pat.QM_Irradie).ToString()},
                { "DateIrradie",  pat.QM_DateIrradie==null?"":pat.QM_DateIrradie.Trim()},
                { "Sport",  ConvertIntegerTo4StatesString(pat.QM_Sport).ToString()},
                { "Cigarette",  ConvertIntegerTo4StatesString(pat.QM_Cigarette).ToString()},
                { "NbCigarette",  pat.QM_NbCigarette==null?"":pat.QM_NbCigarette},
                { "Enceinte",  ConvertIntegerTo4StatesString(pat.QM_Enceinte)},
                { "DateAccouch",  pat.QM_DateAccouch==null?"":pat.QM_DateAccouch.Trim()},
                { "Contraception",  pat.QM_Contraception==null?"":pat.QM_Contraception},
                { "Allaitement",  ConvertIntegerTo4StatesString(pat.QM_Allaitement)},
                { "Antibio",  ConvertIntegerTo4StatesString(pat.QM_Antibio)},
                { "Aspirine",  ConvertIntegerTo4StatesString(pat.QM_Aspirine)},
                { "Ibupro",  ConvertIntegerTo4StatesString(pat.QM_Ibupro)},
                { "AnesDent",  ConvertIntegerTo4StatesString(pat.QM_AnesDent)},
                { "Divers",  ConvertIntegerTo4StatesString(pat.QM_Divers)},
                { "ProduitAllergie",  pat.QM_ProduitAllergie==null?"":pat.QM_ProduitAllergie},
                { "TypeAllergie",  pat.QM_TypeAllergie==null?"":pat.QM_TypeAllergie},
                { "PlaqueRouge",  ConvertIntegerTo4StatesString(pat.QM_PlaqueRouge)},
                { "OedemeQuinck",  ConvertIntegerTo4StatesString(pat.QM_OedemeQuinck)},
                { "Diarrhee",  ConvertIntegerTo4StatesString(pat.QM_Diarrhee)},
                { "CrampeEstomac",  ConvertIntegerTo4StatesString(pat.QM_CrampeEstomac)},
                { "Vertige",  ConvertIntegerTo4StatesString(pat.QM_Vertige)},
                { "Transfusion",  ConvertIntegerTo4StatesString(pat.QM_Transfusion)},
                { "DateTransfusion",  pat.QM_DateTransfusion==null?"":pat.QM_DateTransfusion.Trim()},
                { "Saignement",  ConvertIntegerTo4StatesString(pat.QM_Saignement)},
                { "Anticoag",  ConvertIntegerTo4StatesString(pat.QM_Anticoag)},
                { "INR",  pat.QM_INR==null?"":pat.QM_INR},
                { "Ecchymose",  ConvertIntegerTo4StatesString(pat.QM_Ecchymose)},
                { "Extraction",  ConvertIntegerTo4StatesString(pat.QM_Extraction)},
                { "SensiChaud",  ConvertIntegerTo4StatesString(pat.QM_SensiChaud)},
                { "SensiFroid",  ConvertIntegerTo4StatesString(pat.QM_SensiFroid)},
                { "Bruxisme",  ConvertIntegerTo4StatesString(pat.QM_Bruxisme)},
                { "Craquement",  ConvertIntegerTo4StatesString(pat.QM_Craquement)},
                { "Gingivorragie",  ConvertIntegerTo4StatesString(pat.QM_Gingivorragie)},
                { "Luxation",  ConvertIntegerTo4StatesString(pat.QM_Luxation)},
                { "InfoMedSupp",  pat.QM_InfoMedSupp==null?"":pat.QM_InfoMedSupp},
                { "Laboratoire",  pat.QM_Laboratoire==null?"":pat.QM_Laboratoire},
                { "VilleDocu",  prov.PracticeAddress[2]},
                { "DateDocu",  DateTime.Now.ToString("yyyy-MM-dd")},

                { "EchelleDouleur",  pat.QM_EchelleDouleur==null?"":pat.QM_EchelleDouleur},
                {"DateGreffeRein",  pat.QM_DateGreffeRein== null?"":pat.QM_DateGreffeRein},
                { "BiphosphonatesVoieOrale",  ConvertIntegerTo4StatesString(pat.QM_BiphosphonatesVoieOrale)},
                { "BiphosphonatesVoieInjectable",  ConvertIntegerTo4StatesString(pat.QM_BiphosphonatesVoieInjectable)},
                { "AnneHospitalisation",  pat.QM_AnneHospitalisation==null?"":pat.QM_AnneHospitalisation},
                { "DureeHospitalisation",  pat.QM_DureeHospitalisation==null?"":pat.QM_DureeHospitalisation},
                { "SportPratique",  pat.QM_SportPratique==null?"":pat.QM_SportPratique},
                { "PacthCigarette",  ConvertIntegerTo4StatesString(pat.QM_PacthCigarette)},
                { "ECigarette",  ConvertIntegerTo4StatesString(pat.QM_ECigarette)},
                { "BruxismeGrinceNuit",  ConvertIntegerTo4StatesString(pat.QM_BruxismeGrinceNuit)},
                { "BruxismeSerreFortDent",  ConvertIntegerTo4StatesString(pat.QM_BruxismeSerreFortDent)},
                { "CraquementOreilleDroite",  ConvertIntegerTo4StatesString(pat.QM_CraquementOreilleDroite)},
                { "CraquementOreilleGauche",  ConvertIntegerTo4StatesString(pat.QM_CraquementOreilleGauche)},
                { "GingiSaignementBrossage",  ConvertIntegerTo4StatesString(pat.QM_GingiSaignementBrossage)},
                { "GingiSaignementCroqueFruit",  ConvertIntegerTo4StatesString(pat.QM_GingiSaignementCroqueFruit)},
                { "AllergieIode",  ConvertIntegerTo4StatesString(pat.QM_AllergieIode)},
                { "NumeroSS",String.IsNullOrEmpty(pat.NumeroSecu)?"":pat.NumeroSecu},
               });
            }
            catch (Exception ex)
            {
                log.Fatal(ex.ToString());
                return (int)CyvelixPadError.JPERR_CreateQMedicalForm;
            }
            return 0;
        }

        /// <summary>
        /// Creates the form questionnaire medical.
        /// </summary>
        /// <param name="idxPatient">The index of patient object.</param>
        /// <param name="prov">The dental service provider details.</param>
        /// <param name="pat">The pat object - contains data of patient.</param>
        /// <returns>
        ///	<c>0</c> Success  <br/>
        ///	<c>-67</c> Exception <br/>
        /// </returns>
        private int CreateFormQMedical2(int idxPatient, CyvelixPadLinkClient.DentalServiceProviderDetails prov, PatientData pat)
        {
            CyvelixPadLinkClient.CPForm formQMedical = new CyvelixPadLinkClient.CPForm();
            formQMedical.displayName = "Questionnaire M&eacutedical";
            formQMedical.isBuiltIn = false;
            // The second questionnaire has a male variant: Sexe 1 sends id "QuestionnaireMed2H",
            // and any other value sends "QuestionnaireMed2". GetPdfPathQMedical repeats this rule
            // to find the signed PDF, and GetPatientData accepts both ids through StartsWith.
            formQMedical.Id = FORM_QUES_MEDICAL2 + (pat.Sexe == 1 ? "H" : "");
            formQMedical.signParams = null;

            try
            {
               // Numeric fields equal to 0 are sent as empty strings. Three-choice bytes become
               // "Oui", "Non", "Ne sait pas" or "". Booleans go through bool.ToString, which
               // yields "True" or "False"; GetPatientData lowercases before comparing, so they
               // read back unchanged. QM2_Fumeur is sent as "True" only when it is exactly 1.
               // Double quotes in the three free questions become &quot;. A null
               // QM2_DateDernierControl is passed as null, not "".
               _sessionAldador.AddContentForm(idxPatient, formQMedical, new Dictionary<String, String>{
                    { "QM2_Taille", pat.QM2_Taille == 0 ? "" : pat.QM2_Taille.ToString()},
                    { "QM2_Poids", pat.QM2_Poids == 0 ? "" : pat.QM2_Poids.ToString()},
                    { "QM2_RaisonDouleur", ConvertNewQMToString(pat.QM2_RaisonDouleur) },
                    { "QM2_RaisonControle", ConvertNewQMToString(pat.QM2_RaisonControle) },
                    { "QM2_RaisonTraitement", ConvertNewQMToString(pat.QM2_RaisonTraitement) },
                    { "QM2_RaisonGencive", ConvertNewQMToString(pat.QM2_RaisonGencive) },
                    { "QM2_DateDernierControl", (pat.QM2_DateDernierControl == null? null : pat.QM2_DateDernierControl.Trim()) },
                    { "QM2_ExtractionDentaire", ConvertNewQMToString(pat.QM2_ExtractionDentaire) },
                    { "QM2_SaignementGencives", ConvertNewQMToString(pat.QM2_SaignementGencives) },
                    { "QM2_SensibiliteGencives", ConvertNewQMToString(pat.QM2_SensibiliteGencives) },
                    { "QM2_MauvaiseHaleine", ConvertNewQMToString(pat.QM2_MauvaiseHaleine) },
                    { "QM2_Orthodontie", ConvertNewQMToString(pat.QM2_Orthodontie) },
                    { "QM2_GeneSourire", ConvertNewQMToString(pat.QM2_GeneSourire) },
                    { "QM2_MiroirDefautDents", ConvertNewQMToString(pat.QM2_MiroirDefautDents) },
                    { "QM2_BesoinDentBlanche", ConvertNewQMToString(pat.QM2_BesoinDentBlanche) },
                    { "QM2_DouleurArticaulation", ConvertNewQMToString(pat.QM2_DouleurArticaulation) },
                    { "QM2_BruitOpenCloseMachoire", ConvertNewQMToString(pat.QM2_BruitOpenCloseMachoire) },
                    { "QM2_OuvertureLimiteBouche", ConvertNewQMToString(pat.QM2_OuvertureLimiteBouche) },
                    { "QM2_DentsMobiles", ConvertNewQMToString(pat.QM2_DentsMobiles) },
                    { "QM2_SensibiliteChaudFroid", ConvertNewQMToString(pat.QM2_SensibiliteChaudFroid) },
                    { "QM2_GrincementDents", ConvertNewQMToString(pat.QM2_GrincementDents) },
                    { "QM2_Ronflement", ConvertNewQMToString(pat.QM2_Ronflement) },
                    { "QM2_Insomnie", ConvertNewQMToString(pat.QM2_Insomnie) },
                    { "QM2_ProblemeSante", ConvertNewQMToString(pat.QM2_ProblemeSante) },
                    { "QM2_ProblemeSanteTexte", (pat.QM2_ProblemeSanteTexte == null ? "" : pat.QM2_ProblemeSanteTexte) },
                    { "QM2_MedecinTraitant", ConvertNewQMToString(pat.QM2_MedecinTraitant) },
                    { "QM2_NomMedecinTraitantTexte", (pat.QM2_NomMedecinTraitantTexte == null ? "" : pat.QM2_NomMedecinTraitantTexte ) },
                    { "QM2_PrenomMedecinTraitantTexte", (pat.QM2_NomMedecinTraitantTexte == null ? "" : pat.QM2_PrenomMedecinTraitantTexte )},
                    { "QM2_VilleMedecinTraitantTexte", (pat.QM2_NomMedecinTraitantTexte == null ? "" : pat.QM2_VilleMedecinTraitantTexte )},
                    { "QM2_ChangementSanteDerniereAnnee", ConvertNewQMToString(pat.QM2_ChangementSanteDerniereAnnee) },
                    { "QM2_PriseMedicaments", ConvertNewQMToString(pat.QM2_PriseMedicaments) },
                    { "QM2_PriseMedicamentsTexte", (pat.QM2_PriseMedicamentsTexte == null ? "" : pat.QM2_PriseMedicamentsTexte) },
                    { "QM2_PriseAntibiotiques", ConvertNewQMToString(pat.QM2_PriseAntibiotiques) },
                    { "QM2_PriseAntiInflammatoires", ConvertNewQMToString(pat.QM2_PriseAntiInflammatoires) },
                    { "QM2_PriseAntiDepresseurs", ConvertNewQMToString(pat.QM2_PriseAntiDepresseurs) },
                    { "QM2_AllergieMedicaments", ConvertNewQMToString(pat.QM2_AllergieMedicaments) },
                    { "QM2_AllergieMedicamentsTexte", (pat.QM2_AllergieMedicamentsTexte == null ? "" : pat.QM2_AllergieMedicamentsTexte) },
                    { "QM2_AutreAllergiesTexte", (pat.QM2_AutreAllergiesTexte == null ? "" : pat.QM2_AutreAllergiesTexte) },
                    { "QM2_Cardiaque", pat.QM2_Cardiaque.ToString() },
                    { "QM2_RhumatismeArticulaire", pat.QM2_RhumatismeArticulaire.ToString() },
                    { "QM2_AccidentVasculaireCerebral", pat.QM2_AccidentVasculaireCerebral.ToString() },
                    { "QM2_Asthme", pat.QM2_Asthme.ToString() },
                    { "QM2_TransfusionSanguine", pat.QM2_TransfusionSanguine.ToString() },
                    { "QM2_Poumons", pat.QM2_Poumons.ToString() },
                    { "QM2_Sang", pat.QM2_Sang.ToString() },
                    { "QM2_Epilepsie", pat.QM2_Epilepsie.ToString() },
                    { "QM2_Hypertension", pat.QM2_Hypertension.ToString() },
                    { "QM2_Thyroide", pat.QM2_Thyroide.ToString() },
                    { "QM2_Reins", pat.QM2_Reins.ToString() },
                    { "QM2_Cancer", pat.QM2_Cancer.ToString() },
                    { "QM2_UlcereEstomac", pat.QM2_UlcereEstomac.ToString() },
                    { "QM2_Yeux", pat.QM2_Yeux.ToString() },
                    { "QM2_Diabete", pat.QM2_Diabete.ToString() },
                    { "QM2_HepatiteB", pat.QM2_HepatiteB.ToString() },
                    { "QM2_HepatiteC", pat.QM2_HepatiteC.ToString() },
                    { "QM2_Os", pat.QM2_Os.ToString() },
                    { "QM2_Osteoporose", pat.QM2_Osteoporose.ToString() },
                    { "QM2_DeficitImmunitaire", pat.QM2_DeficitImmunitaire.ToString() },
                    { "QM2_Fumeur", (pat.QM2_Fumeur == 1).ToString() },
                    { "QM2_NombreCigarettes", pat.QM2_NombreCigarettes == 0 ? "" : pat.QM2_NombreCigarettes.ToString() },
                    { "QM2_NombreAnneesFumeur", pat.QM2_NombreAnneesFumeur == 0 ? "" : pat.QM2_NombreAnneesFumeur.ToString() },
                    { "QM2_AnesthesieLocale", ConvertNewQMToString(pat.QM2_AnesthesieLocale) },
                    { "QM2_ProblemeAnesthesie", ConvertNewQMToString(pat.QM2_ProblemeAnesthesie) },
                    { "QM2_ProblemeAnesthesieTexte", (pat.QM2_ProblemeAnesthesieTexte == null ? "" : pat.QM2_ProblemeAnesthesieTexte ) },
                    { "QM2_SaignementProlonge", ConvertNewQMToString(pat.QM2_SaignementProlonge) },
                    { "QM2_Enceinte", ConvertNewQMToString(pat.QM2_Enceinte) },
                    { "QM2_Allaitement", AllaitementConvertNewQMToString(pat.QM2_Allaitement) },
                    { "QM2_DateDernieresRegles", (pat.QM2_DateDernieresRegles == null ? "" : pat.QM2_DateDernieresRegles )},
                    { "QM2_Question1", (pat.QM2_Question1 == null ? "" : pat.QM2_Question1.Replace("\"", "&quot;"))},
                    { "QM2_Reponse1", (pat.QM2_Reponse1 == null ? "" : pat.QM2_Reponse1 )},
                    { "QM2_Question2", (pat.QM2_Question2 == null ? "" : pat.QM2_Question2.Replace("\"", "&quot;"))},
                    { "QM2_Reponse2", (pat.QM2_Reponse2 == null ? "" : pat.QM2_Reponse2 )},
                    { "QM2_Question3", (pat.QM2_Question3 == null ? "" : pat.QM2_Question3.Replace("\"", "&quot;"))},
                    { "QM2_Reponse3", (pat.QM2_Reponse3 == null ? "" : pat.QM2_Reponse3 )},

                    { "NumeroSS", String.IsNullOrEmpty(pat.NumeroSecu)?"":pat.NumeroSecu},
                    { "NomPrenom", pat.Nom + " " + pat.Prenom}
                });
            }
            catch (Exception ex)
            {
                log.Fatal(ex.ToString());
                return (int)CyvelixPadError.JPERR_CreateQMedicalForm2;
            }
            return 0;
        }

        /// <summary>
        /// Converts string to true = 1 | other = 0
        /// </summary>
        /// <param name="value">string to convert</param>
        /// <returns>
        /// True = 1, others = 0 <br/>
        /// </returns>
        private byte Convert4StatesStringToInteger(string value)
        {
            // Despite the name, only two results exist: "true" in any case gives 1, and null,
            // blank, "false" or any other text gives 0. Example: "TRUE" gives 1, "yes" gives 0.
            if (String.IsNullOrWhiteSpace(value))
                return 0;
            else if (value.ToLower() == "true")
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// Converts integer to a string as tre = 1, false = 0
        /// </summary>
        /// <param name="value">Integer as string to convert</param>
        /// <returns>
        /// True as 'true', any other integer as 'false'
        /// </returns>
        private string ConvertIntegerTo4StatesString(int value)
        {
            // This reverses Convert4StatesStringToInteger for 0 and 1: only 1 gives "true", and 0,
            // 2 or any other value gives "false". A stored value above 1 therefore reads back as 0
            // after a round trip.
            if (value == 1)
                return "true";
            else
                return "false";
        }

        /// <summary>
        /// Converts the string to new qm number: <br/>
        /// 1: Oui 2: Non 3: Ne sait pas
        /// </summary>
        /// <param name="value">The data string.</param>
        /// <returns>
        /// byte
        /// </returns>
        private byte ConvertStringToNewQM(string value)
        {
            // Blank input maps to 0, the same as unrecognised text. The comparison lowercases but
            // does not trim, so "Oui" gives 1 while " oui" gives 0.
            if (String.IsNullOrWhiteSpace(value))
                return 0;
            string val = value.ToLower();
            if (val == "oui")
                return 1;
            else if (val == "non")
                return 2;
            else if (val == "ne sait pas")
                return 3;
            else
                return 0;
        }

        /// <summary>
        /// Converts the new qm byte to string
        /// </summary>
        /// <param name="value">The data byte.</param>
        /// <returns></returns>
        private string ConvertNewQMToString(byte value)
        {
            // The output is capitalised, as in "Oui", and ConvertStringToNewQM accepts it because
            // it lowercases first. 0 and any value above 3 become "", which reads back as 0. Round
            // trip example: 2 gives "Non", which gives 2 again.
            switch (value)
            {
                case 1:
                    return "Oui";
                case 2:
                    return "Non";
                case 3:
                    return "Ne sait pas";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Converts the string to new QM allaitement number: <br/>
        /// 0: Inconnu 1: Non 2: Enfant moins 1 mois 3: Enfant plus 1 mois
        /// </summary>
        /// <param name="value">The string to convert.</param>
        /// <returns>
        /// byte
        /// </returns>
        private byte AllaitementConvertStringToNewQM(string value)
        {
            if (String.IsNullOrWhiteSpace(value))
                return 0;

            string val = value.ToLower();
            // The matching rules are the same as in ConvertStringToNewQM (lowercase, no trim), but
            // the scale differs: "non" is 1 here, while "enfant moins 1 mois" and "enfant plus 1
            // mois" give 2 and 3. "oui" is not recognised and gives 0.
            if (val == "non")
                return 1;
            else if (val == "enfant moins 1 mois")
                return 2;
            else if (val == "enfant plus 1 mois")
                return 3;

            return 0;
        }

        /// <summary>
        /// Converts the new QM allaitement byte to string: <br/>
        /// 0: Inconnu 1: Non 2: Enfant moins 1 mois 3: Enfant plus 1 mois
        /// </summary>
        /// <param name="value">The value byte.</param>
        /// <returns></returns>
        private string AllaitementConvertNewQMToString(byte value)
        {
            // This reverses AllaitementConvertStringToNewQM. 0 and values above 3 become "", so an
            // unknown state round-trips as 0.
            switch (value)
            {
                case 1:
                    return "Non";
                case 2:
                    return "Enfant moins 1 mois";
                case 3:
                    return "Enfant plus 1 mois";
                default:
                    return "";
            }
        }

        #endregion
    }
}

/*
 * Models a medical questionnaire record. QMHeaderV3 holds the identifying data: patient,
 * questionnaire and practice numbers, entry and initial dates, state bytes and a deletion flag.
 * QMedicalV3 adds the answers, mostly yes/no items kept as bytes, plus free-text fields capped by
 * MaxLength and several DateTime fields. Every value is a plain auto-property. The only logic is
 * in the header: ToString formats both number/date pairs and the practice number into one line,
 * and IsNewQM tests the runtime type.
 */
using System.ComponentModel.DataAnnotations;
using System;

namespace PeltaTro.EntitiesV3
{
    /// <summary>
    /// Inherits every header field, so one QMedicalV3 instance carries the patient, numbers, dates
    /// and states as well as the answers below.
    /// </summary>
    public class QMedicalV3 : QMHeaderV3
    {
        /// <summary>
        /// Free-text answers are capped by MaxLength: 64 for the reasons and the attending doctor's
        /// name and town, 32 for the phone. A longer value does not fit the stored field.
        /// </summary>
        [MaxLength(64)]
        [CaldelixConversion("motifConsultation")]
        public string MotifConsultation
        {
            get;
            set;
        }

        [MaxLength(64)]
        [CaldelixConversion("motifChangementPrat")]
        public string MotifChangementPrat
        {
            get;
            set;
        }

        [MaxLength(64)]
        [CaldelixConversion("nomMedecinTraitant")]
        public string NomMedecinTraitant
        {
            get;
            set;
        }

        [MaxLength(64)]
        [CaldelixConversion("villeMedecinTraitant")]
        public string VilleMedecinTraitant
        {
            get;
            set;
        }

        /// <summary>
        /// Kept as text, so leading zeros and separators in a phone number are preserved rather
        /// than lost to numeric conversion.
        /// </summary>
        [MaxLength(32)]
        [CaldelixConversion("telMedecinTraitant")]
        public string TelMedecinTraitant
        {
            get;
            set;
        }

        /// <summary>
        /// Dates tagged JDATL in CaldelixTypeV3 go through that stored date format; DateTime defaults to
        /// DateTime.MinValue when unset.
        /// </summary>
        [CaldelixConversion("dateDernPriseSang", CaldelixTypeV3 = "JDATL")]
        public DateTime DateDernierePriseSang
        {
            get;
            set;
        }

        [CaldelixConversion("dateDernCtrl", CaldelixTypeV3 = "JDATL")]
        public DateTime DateDerniereCtrl
        {
            get;
            set;
        }

        [CaldelixConversion("dateDernDetartrage", CaldelixTypeV3 = "JDATL")]
        public DateTime dateDerniereDetartrage
        {
            get;
            set;
        }

        /// <summary>
        /// Every yes/no answer in this class is a byte rather than a bool, unlike IsSupprime in the
        /// header. Nothing here limits it to 0 and 1, so any value from 0 to 255 can be set.
        /// </summary>
        [CaldelixConversion("medicamentPris")]
        public byte IsPriseMedicament
        {
            get;
            set;
        }

        /// <summary>
        /// Unlike the other dates, this one has no CaldelixTypeV3 = "JDATL", so it goes through whatever
        /// default conversion applies.
        /// </summary>
        [CaldelixConversion("dateMedicamentPris")]
        public DateTime DatePriseMedicament
        {
            get;
            set;
        }

        [MaxLength(128)]
        [CaldelixConversion("raisonMedicamentPris")]
        public string RaisonPriseMedicament
        {
            get;
            set;
        }

        [CaldelixConversion("cardiovasculaire")]
        public byte IsPbCardiovasculaire
        {
            get;
            set;
        }

        [CaldelixConversion("pulmonaire")]
        public byte IsPbPulmonaire
        {
            get;
            set;
        }

        [CaldelixConversion("nerveux")]
        public byte IsPbNerveux
        {
            get;
            set;
        }

        [CaldelixConversion("digestifs")]
        public byte IsPbDigestifs
        {
            get;
            set;
        }

        [CaldelixConversion("circulatoires")]
        public byte IsPbCirculatoires
        {
            get;
            set;
        }

        [CaldelixConversion("dialyseRenal")]
        public byte IsPbDialyseRenale
        {
            get;
            set;
        }

        [CaldelixConversion("ablationRenal")]
        public byte IsPbAblationRenale
        {
            get;
            set;
        }

        /// <summary>
        /// The kidney-graft flag has its own text detail (InfoSuppGreffeRenale) and, further down,
        /// a JDATL date (DateGreffeRein). The three are independent fields.
        /// </summary>
        [CaldelixConversion("greffRenal")]
        public byte IsPbGreffeRenale
        {
            get;
            set;
        }

        [MaxLength(64)]
        [CaldelixConversion("greffRenalTxt")]
        public string InfoSuppGreffeRenale
        {
            get;
            set;
        }

        [CaldelixConversion("glaucome")]
        public byte IsGlaucome
        {
            get;
            set;
        }

        [CaldelixConversion("DLMA")]
        public byte IsDLMA
        {
            get;
            set;
        }

        [CaldelixConversion("diabeteT1")]
        public byte IsDiabeteT1
        {
            get;
            set;
        }

        [CaldelixConversion("diabeteT2")]
        public byte IsDiabeteT2
        {
            get;
            set;
        }

        [CaldelixConversion("diabeteHypo")]
        public byte IsDiabeteHypo
        {
            get;
            set;
        }

        [CaldelixConversion("hepatiteA")]
        public byte IsHepatiteA
        {
            get;
            set;
        }

        [CaldelixConversion("hepatiteB")]
        public byte IsHepatiteB
        {
            get;
            set;
        }

        [CaldelixConversion("hepatiteC")]
        public byte IsHepatiteC
        {
            get;
            set;
        }

        [CaldelixConversion("immunologique")]
        public byte IsImmunologique
        {
            get;
            set;
        }

        [CaldelixConversion("boutonFievre")]
        public byte IsBoutonFievre
        {
            get;
            set;
        }

        [CaldelixConversion("menopause")]
        public byte IsMenopause
        {
            get;
            set;
        }

        [CaldelixConversion("osteoporose")]
        public byte IsOsteoporose
        {
            get;
            set;
        }

        /// <summary>
        /// IsBiphosphonate sits beside two later flags for the oral and injectable routes; each is
        /// a separate byte and none is derived from the others.
        /// </summary>
        [CaldelixConversion("biphosphonate")]
        public byte IsBiphosphonate
        {
            get;
            set;
        }

        [CaldelixConversion("maladiePaget")]
        public byte IsMaladiePaget
        {
            get;
            set;
        }

        [MaxLength(128)]
        [CaldelixConversion("pbSanteAutre")]
        public string AutreProblemeSante
        {
            get;
            set;
        }

        /// <summary>
        /// The year and duration of a hospitalisation appear further down as short strings of 5 and
        /// 6 characters, not as numbers or dates.
        /// </summary>
        [CaldelixConversion("hospitalisation")]
        public byte IsHospitalisation
        {
            get;
            set;
        }

        /// <summary>
        /// The irradiation flag and its JDATL date are separate fields, so either can be set
        /// without the other.
        /// </summary>
        [CaldelixConversion("irradiation")]
        public byte IsIrradiation
        {
            get;
            set;
        }

        [CaldelixConversion("irradieQuand", CaldelixTypeV3 = "JDATL")]
        public DateTime DateIrradiation
        {
            get;
            set;
        }

        [CaldelixConversion("sport")]
        public byte IsPratiqueSport
        {
            get;
            set;
        }

        [CaldelixConversion("fumeur")]
        public byte IsFumeur
        {
            get;
            set;
        }

        /// <summary>
        /// The cigarette count is text of up to four characters, so no numeric parsing or range
        /// check happens here.
        /// </summary>
        [MaxLength(4)]
        [CaldelixConversion("fumeur_ParJour")]
        public string NombreCigarettePArJour
        {
            get;
            set;
        }

        /// <summary>
        /// IsEnceinte and DateAccouchement are separate, so the date can hold a value while the
        /// flag is 0.
        /// </summary>
        [CaldelixConversion("enceinte")]
        public byte IsEnceinte
        {
            get;
            set;
        }

        [CaldelixConversion("dateAccouchement", CaldelixTypeV3 = "JDATL")]
        public DateTime DateAccouchement
        {
            get;
            set;
        }

        [MaxLength(64)]
        [CaldelixConversion("moyenContraception")]
        public string MoyenContraception
        {
            get;
            set;
        }

        [CaldelixConversion("allaitement")]
        public byte IsAllaitement
        {
            get;
            set;
        }

        [CaldelixConversion("allergiAntiBiotique")]
        public byte IsAllergieAntiBiotique
        {
            get;
            set;
        }

        [CaldelixConversion("allergiAspirine")]
        public byte IsAllergieAspirine
        {
            get;
            set;
        }

        [CaldelixConversion("allergiIbuprofene")]
        public byte IsAllergieIbuprofene
        {
            get;
            set;
        }

        [CaldelixConversion("allergiAnesthesieDentaire")]
        public byte IsAllergieAnesthesieDentaire
        {
            get;
            set;
        }

        [CaldelixConversion("allergiPollen")]
        public byte IsAllergiePollen
        {
            get;
            set;
        }

        [MaxLength(128)]
        [CaldelixConversion("allergieAutreProduits")]
        public string AllergieAutreProduits
        {
            get;
            set;
        }

        /// <summary>
        /// Contraindications fit in eight characters only.
        /// </summary>
        [MaxLength(8)]
        [CaldelixConversion("contrInd")]
        public string ContreIndications
        {
            get;
            set;
        }

        [CaldelixConversion("plaqueRouge")]
        public byte IsPlaqueRouge
        {
            get;
            set;
        }

        [CaldelixConversion("oedemeQUINCK")]
        public byte IsOedemeQUINCK
        {
            get;
            set;
        }

        [CaldelixConversion("diarrhee")]
        public byte IsDiarrhee
        {
            get;
            set;
        }

        [CaldelixConversion("crampeEstomac")]
        public byte IsCrampeEstomac
        {
            get;
            set;
        }

        [CaldelixConversion("vertige")]
        public byte IsVertige
        {
            get;
            set;
        }

        [CaldelixConversion("transfusion")]
        public byte IsTransfusion
        {
            get;
            set;
        }

        /// <summary>
        /// Transfusion dates are one free-text field of up to 64 characters, not DateTime values.
        /// Several dates can be written there, but none is converted.
        /// </summary>
        [MaxLength(64)]
        [CaldelixConversion("datesTransfusion")]
        public string DatesTransfusion
        {
            get;
            set;
        }

        [CaldelixConversion("saignement")]
        public byte IsSaignement
        {
            get;
            set;
        }

        [CaldelixConversion("anticoagulant")]
        public byte IsAnticoagulant
        {
            get;
            set;
        }

        /// <summary>
        /// INR is up to six characters of text, so a value such as 2.5 is kept as typed and never
        /// parsed here.
        /// </summary>
        [MaxLength(6)]
        [CaldelixConversion("INR")]
        public string INR
        {
            get;
            set;
        }

        [CaldelixConversion("ecchymoses")]
        public byte IsEcchymoses
        {
            get;
            set;
        }

        [CaldelixConversion("extractionDentaire")]
        public byte IsExtractionDentaire
        {
            get;
            set;
        }

        [CaldelixConversion("sensibleAuChaud")]
        public byte IsSensibleAuChaud
        {
            get;
            set;
        }

        [CaldelixConversion("sensibleAuFroid")]
        public byte IsSensibleAuFroid
        {
            get;
            set;
        }

        [CaldelixConversion("bruxisme")]
        public byte IsBruxisme
        {
            get;
            set;
        }

        [CaldelixConversion("craquement")]
        public byte IsCraquement
        {
            get;
            set;
        }

        [CaldelixConversion("gingivorragie")]
        public byte IsGingivorragie
        {
            get;
            set;
        }

        [CaldelixConversion("luxation")]
        public byte IsLuxation
        {
            get;
            set;
        }

        [MaxLength(128)]
        [CaldelixConversion("txtAutreInfoMedicale")]
        public string AutreInfoMedicale
        {
            get;
            set;
        }

        [MaxLength(256)]
        [CaldelixConversion("ResultatLabo")]
        public string ResultatLabo
        {
            get;
            set;
        }

        /// <summary>
        /// Both signature states are byte flags like the answers, with the same 0 to 255 range.
        /// </summary>
        [CaldelixConversion("signaturePatient")]
        public byte IsSignaturePatient
        {
            get;
            set;
        }

        [CaldelixConversion("signaturePraticien")]
        public byte IsSignaturePraticien
        {
            get;
            set;
        }

        /// <summary>
        /// Capped at 11 characters.
        /// </summary>
        [MaxLength(11)]
        [CaldelixConversion("DirSessionScan")]
        public string DirSessionScan
        {
            get;
            set;
        }

        /// <summary>
        /// The pain scale is text of up to three characters, not a number.
        /// </summary>
        [MaxLength(3)]
        [CaldelixConversion("EchelleDouleur")]
        public string EchelleDouleur
        {
            get;
            set;
        }

        [CaldelixConversion("DateGreffeRein", CaldelixTypeV3 = "JDATL")]
        public DateTime DateGreffeRein
        {
            get;
            set;
        }

        [CaldelixConversion("BiphosphonatesVoieOrale")]
        public byte IsBiphosphonatesVoieOrale
        {
            get;
            set;
        }

        [CaldelixConversion("BiphosphonatesVoieInjectable")]
        public byte IsBiphosphonatesVoieInjectable
        {
            get;
            set;
        }

        [MaxLength(5)]
        [CaldelixConversion("HospitaliseAnnee")]
        public string HospitaliseAnnee
        {
            get;
            set;
        }

        [MaxLength(6)]
        [CaldelixConversion("HospitaliseDuree")]
        public string HospitaliseDuree
        {
            get;
            set;
        }

        [MaxLength(32)]
        [CaldelixConversion("TypeSport")]
        public string TypeSport
        {
            get;
            set;
        }

        /// <summary>
        /// The later sub-flags (patches and e-cigarettes, night grinding and clenching, right and
        /// left ear clicking, bleeding when brushing or biting fruit) are separate bytes. None is
        /// computed from the general flags above.
        /// </summary>
        [CaldelixConversion("Patch_cigarette")]
        public byte IsPatchCigarette
        {
            get;
            set;
        }

        [CaldelixConversion("E_cigarette")]
        public byte IsECigarette
        {
            get;
            set;
        }

        [CaldelixConversion("BruxismeGrinceNuit")]
        public byte IsBruxismeGrinceNuit
        {
            get;
            set;
        }

        [CaldelixConversion("BruxismeSerreFortDent")]
        public byte IsBruxismeSerreFortDent
        {
            get;
            set;
        }

        [CaldelixConversion("CraquementOreilleDroite")]
        public byte IsCraquementOreilleDroite
        {
            get;
            set;
        }

        [CaldelixConversion("CraquementOreilleGauche")]
        public byte IsCraquementOreilleGauche
        {
            get;
            set;
        }

        [CaldelixConversion("GingiSaignementBrossage")]
        public byte IsGingiSaignementBrossage
        {
            get;
            set;
        }

        [CaldelixConversion("GingiSaignementCroqueFruit")]
        public byte IsGingiSaignementCroqueFruit
        {
            get;
            set;
        }

        /// <summary>
        /// Iodine allergy is a byte flag like the other allergy answers above.
        /// </summary>
        [CaldelixConversion("allergiIode")]
        public byte IsAllergieIode
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Not abstract, so it can be created on its own as well as through QMedicalV3.
    /// </summary>
    public class QMHeaderV3
    {
        /// <summary>
        /// The patient number is a signed int, the questionnaire numbers are uint and the practice
        /// number is ushort, so practice numbers stop at 65535.
        /// </summary>
        [CaldelixConversion("client")]
        public int NumeroPatient
        {
            get;
            set;
        }

        [CaldelixConversion("date", CaldelixTypeV3 = "JDATL")]
        public DateTime DateEnregistrement
        {
            get;
            set;
        }

        [CaldelixConversion("numQues")]
        public uint NumeroQM
        {
            get;
            set;
        }

        [CaldelixConversion("cabinet")]
        public ushort NumeroCabinet
        {
            get;
            set;
        }

        /// <summary>
        /// The recorded, printed and scanned states and Type are bytes with no range check, while
        /// IsSupprime is a bool.
        /// </summary>
        [CaldelixConversion("EtatEnrg")]
        public byte IsEnregistre
        {
            get;
            set;
        }

        [CaldelixConversion("EtatImpr")]
        public byte EtatImpr
        {
            get;
            set;
        }

        [CaldelixConversion("EtatScan")]
        public byte EtatScan
        {
            get;
            set;
        }

        [CaldelixConversion("Type")]
        public byte Type
        {
            get;
            set;
        }

        [CaldelixConversion("supprime")]
        public bool IsSupprime
        {
            get;
            set;
        }

        /// <summary>
        /// DateInitial and NumeroQMInitial form the second number/date pair, which ToString prints
        /// after "QM initial".
        /// </summary>
        [CaldelixConversion("dateInitial", CaldelixTypeV3 = "JDATL")]
        public DateTime DateInitial
        {
            get;
            set;
        }

        [CaldelixConversion("numQuesInitial")]
        public uint NumeroQMInitial
        {
            get;
            set;
        }

        /// <summary>
        /// Builds a one-line label from both number/date pairs and the practice number. The dates
        /// use ToShortDateString, so their format follows the current culture.
        /// </summary>
        public override string ToString()
        {
            // For NumeroQM 12, NumeroQMInitial 3 and NumeroCabinet 1, this reads "N° 12 du <date>,
            // QM initial: 3 du <date> - cabinet: 1". An unset date prints as DateTime.MinValue in
            // short form.
            return $"N° {NumeroQM} du {DateEnregistrement.ToShortDateString()}, QM initial: {NumeroQMInitial} du {DateInitial.ToShortDateString()} - cabinet: {NumeroCabinet}";
        }


        /// <summary>
        /// True only when the runtime object passes the "is NewQMedicalV3" test; a plain QMHeaderV3
        /// or QMedicalV3 instance gives false. The property has only a getter and no
        /// CaldelixConversion attribute.
        /// </summary>
        public bool IsNewQM
        {
            get
            {
                return this is NewQMedicalV3;
            }
        }
    }
}

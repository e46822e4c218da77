using System;
using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
{
    /// <summary>
    /// Record of one patient medical questionnaire. Each property maps to the legacy field named in
    /// its CaldelixConversion attribute, and string lengths follow the legacy text field sizes given in
    /// MaxLength.
    /// </summary>
    public class QMedicalV3
    {
        [CaldelixConversion("client")]
        public int Numero { set; get; }

        [CaldelixConversion("date", CaldelixTypeV3 = "JDATL")]
        public DateTime DateEnregistrement { set; get; }

        [CaldelixConversion("numQues")]
        public uint NumeroQM { get; set; }

        [CaldelixConversion("cabinet")]
        public UInt16 NumeroCabinet { get; set; }

        /// <summary>
        /// Tri-state answer: 1 maps to true, 2 to false and 0 to null, so null means "unanswered"
        /// rather than "no". Assigning false when the answer is unknown would store 2 instead of 0.
        /// </summary>
        [CaldelixConversion("EtatEnrg")]
        //true=Enregistré(=1) false=Non Enregistré(=2) ou (=0)
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsEnregistre { set; get; }

        /// <summary>
        /// Maps its own legacy field, "EtatImpr", separate from the dialysis answer
        /// IsPbDialyseRenale below.
        /// </summary>
        [CaldelixConversion("EtatImpr")]
        public byte EtatImpr { set; get; }

        [CaldelixConversion("EtatScan")]
        public byte EtatScan { set; get; }

        [CaldelixConversion("Type")]
        public byte Type { set; get; }

        [CaldelixConversion("supprime")]
        public bool IsSupprime { set; get; }


        #region 1 OnBit

        [CaldelixConversion("dateInitial", CaldelixTypeV3 = "JDATL")]
        public DateTime DateInitial { set; get; }

        /// <summary>
        /// Together with DateInitial, refers back to the first questionnaire of the series.
        /// NumeroQM and DateEnregistrement identify this record.
        /// </summary>
        [CaldelixConversion("numQuesInitial")]
        public uint NumeroQMInitial { set; get; }

        /// <summary>
        /// Champ txt[64]
        /// </summary>
        [MaxLength(64)]
        [CaldelixConversion("motifConsultation")]
        public string MotifConsultation { set; get; }

        /// <summary>
        /// Champ txt[64]
        /// </summary>
        [MaxLength(64)]
        [CaldelixConversion("motifChangementPrat")]
        public string MotifChangementPrat { set; get; }


        /// <summary>
        /// Champ txt[64]
        /// </summary>
        [MaxLength(64)]
        [CaldelixConversion("nomMedecinTraitant")]
        public string NomMedecinTraitant { set; get; }

        /// <summary>
        /// Champ txt[64]
        /// </summary>
        [MaxLength(64)]
        [CaldelixConversion("villeMedecinTraitant")]
        public string VilleMedecinTraitant { set; get; }


        /// <summary>
        /// Champ txt[32]
        /// </summary>
        [MaxLength(32)]
        [CaldelixConversion("telMedecinTraitant")]
        public string TelMedecinTraitant { set; get; }

        [CaldelixConversion("dateDernPriseSang", CaldelixTypeV3 = "JDATL")]
        public DateTime DateDernierePriseSang { set; get; }

        [CaldelixConversion("dateDernCtrl", CaldelixTypeV3 = "JDATL")]
        public DateTime DateDerniereCtrl { set; get; }

        [CaldelixConversion("dateDernDetartrage", CaldelixTypeV3 = "JDATL")]
        public DateTime dateDerniereDetartrage { set; get; }

        /// <summary>
        /// Same 1/2/0 encoding as IsEnregistre: null is written as 0, not as "no".
        /// </summary>
        [CaldelixConversion("medicamentPris")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? mIsPriseMedicament { set; get; }

        /// <summary>
        /// This DateTime carries the yes/no/unanswered attribute used on the bool? answers and no
        /// JDATL date type, unlike the other dates here. Any change must keep the value readable by
        /// whatever converter handles this pairing.
        /// </summary>
        [CaldelixConversion("dateMedicamentPris")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public DateTime DatePriseMedicament { set; get; }

        /// <summary>
        /// Champ Txt[128]
        /// </summary>
        [MaxLength(128)]
        [CaldelixConversion("raisonMedicamentPris")]
        public string RaisonPriseMedicament { set; get; }

        /// <summary>
        /// All the illness, allergy and habit answers below use the tri-state encoding: 1 = yes, 2
        /// = no, 0 = unanswered (null).
        /// </summary>
        [CaldelixConversion("cardiovasculaire")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsPbCardiovasculaire { set; get; }


        [CaldelixConversion("pulmonaire")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsPbPulmonaire { set; get; }

        [CaldelixConversion("nerveux")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsPbNerveux { set; get; }

        [CaldelixConversion("digestifs")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsPbDigestifs { set; get; }

        [CaldelixConversion("circulatoires")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsPbCirculatoires { set; get; }

        [CaldelixConversion("dialyseRenal")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsPbDialyseRenale { set; get; }

        [CaldelixConversion("ablationRenal")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsPbAblationRenale { set; get; }

        [CaldelixConversion("greffRenal")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsPbGreffeRenale { set; get; }

        /// <summary>
        /// Champ Txt[64]
        /// </summary>
        [MaxLength(64)]
        [CaldelixConversion("greffRenalTxt")]
        public string InfoSuppGreffeRenale { set; get; }

        [CaldelixConversion("glaucome")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsGlaucome { set; get; }

        [CaldelixConversion("DLMA")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsDLMA { set; get; }

        [CaldelixConversion("diabeteT1")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsDiabeteT1 { set; get; }

        [CaldelixConversion("diabeteT2")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsDiabeteT2 { set; get; }

        [CaldelixConversion("diabeteHypo")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsDiabeteHypo { set; get; }

        [CaldelixConversion("hepatiteA")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? hepatiteA { set; get; }

        [CaldelixConversion("hepatiteB")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsHepatiteB { set; get; }

        [CaldelixConversion("hepatiteC")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsHepatiteC { set; get; }

        [CaldelixConversion("immunologique")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsImmunologique { set; get; }

        [CaldelixConversion("boutonFievre")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsBoutonFievre { set; get; }

        [CaldelixConversion("menopause")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsMenopause { set; get; }

        [CaldelixConversion("osteoporose")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsOsteoporose { set; get; }

        [CaldelixConversion("biphosphonate")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsBiphosphonate { set; get; }

        [CaldelixConversion("maladiePaget")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsMaladiePaget { set; get; }

        /// <summary>
        /// Champ Txt[128]
        /// </summary>
        [MaxLength(128)]
        [CaldelixConversion("pbSanteAutre")]
        public string AutreProblemeSante { set; get; }

        [CaldelixConversion("hospitalisation")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsHospitalisation { set; get; }

        [CaldelixConversion("irradiation")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsIrradiation { set; get; }

        /// <summary>
        /// Legacy date fields tagged JDATL are converted by that legacy date type. Non-nullable
        /// DateTime cannot express "no date", so an absent date comes through as whatever the
        /// converter produces.
        /// </summary>
        [CaldelixConversion("irradieQuand", CaldelixTypeV3 = "JDATL")]
        public DateTime DateIrradiation { set; get; }

        [CaldelixConversion("sport")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsPratiqueSport { set; get; }

        [CaldelixConversion("fumeur")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsFumeur { set; get; }

        /// <summary>
        /// Champ Txt[4]
        /// </summary>
        [MaxLength(4)]
        [CaldelixConversion("fumeur_ParJour")]
        public string NombreCigarettePArJour { set; get; }

        [CaldelixConversion("enceinte")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? enceinte { set; get; }

        [CaldelixConversion("dateAccouchement", CaldelixTypeV3 = "JDATL")]
        public DateTime DateAccouchement { set; get; }

        /// <summary>
        /// Champ Txt[64]
        /// </summary>
        [MaxLength(64)]
        [CaldelixConversion("moyenContraception")]
        public string MoyenContraception { set; get; }

        [CaldelixConversion("allaitement")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsAllaitement { set; get; }

        [CaldelixConversion("allergiAntiBiotique")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsAllergieAntiBiotique { set; get; }

        [CaldelixConversion("allergiAspirine")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsAllergieAspirine { set; get; }

        [CaldelixConversion("allergiIbuprofene")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsAllergieIbuprofene { set; get; }

        [CaldelixConversion("allergiAnesthesieDentaire")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsAllergieAnesthesieDentaire { set; get; }

        [CaldelixConversion("allergiPollen")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsAllergiePollen { set; get; }

        /// <summary>
        /// Champ txt[128]
        /// </summary>
        [MaxLength(128)]
        [CaldelixConversion("allergieAutreProduits")]
        public string AllergieAutreProduits { set; get; }

        /// <summary>
        /// Champ txt[8]
        /// </summary>
        [MaxLength(8)]
        [CaldelixConversion("contrInd")]
        public string ContreIndications{set;get;}

        [CaldelixConversion("plaqueRouge")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsPlaqueRouge { set; get; }

        [CaldelixConversion("oedemeQUINCK")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsOedemeQUINCK { set; get; }

        [CaldelixConversion("diarrhee")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsDiarrhee { set; get; }

        [CaldelixConversion("crampeEstomac")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsCrampeEstomac { set; get; }

        [CaldelixConversion("vertige")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsVertige { set; get; }

        [CaldelixConversion("transfusion")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsTransfusion { set; get; }

        /// <summary>
        /// Champ Txt[64]
        /// </summary>
        [MaxLength(64)]
        [CaldelixConversion("datesTransfusion")]
        public string DatesTransfusion { set; get; }

        [CaldelixConversion("saignement")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsSaignement { set; get; }

        [CaldelixConversion("anticoagulant")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsAnticoagulant { set; get; }

        /// <summary>
        /// Champ Txt[6]
        /// </summary>
        [MaxLength(6)]
        [CaldelixConversion("INR")]
        public string INR { set; get; }

        [CaldelixConversion("ecchymoses")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsEcchymoses { set; get; }

        [CaldelixConversion("extractionDentaire")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsExtractionDentaire { set; get; }

        [CaldelixConversion("sensibleAuChaud")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsSensibleAuChaud { set; get; }

        [CaldelixConversion("sensibleAuFroid")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsSensibleAuFroid { set; get; }

        [CaldelixConversion("bruxisme")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsBruxisme { set; get; }

        [CaldelixConversion("craquement")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsCraquement { set; get; }

        [CaldelixConversion("gingivorragie")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsGingivorragie { set; get; }

        [CaldelixConversion("luxation")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsLuxation { set; get; }

        /// <summary>
        /// Champ Txt[128]
        /// </summary>
        [MaxLength(128)]
        [CaldelixConversion("txtAutreInfoMedicale")]
        public string AutreInfoMedicale { set; get; }

        /// <summary>
        /// Champ Txt[256]
        /// </summary>
        [MaxLength(256)]
        [CaldelixConversion("ResultatLabo")]
        public string ResultatLabo { set; get; }

        /// <summary>
        /// Non-nullable, with no NoValue given: only 1 (true) and 2 (false) are declared, so a
        /// signature is always either present or absent in this model.
        /// </summary>
        [CaldelixConversion("signaturePatient")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1)]
        public bool IsSignaturePatient { set; get; }

        [CaldelixConversion("signaturePraticien")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1)]
        public bool IsSignaturePraticien { set; get; }

        /// <summary>
        /// Champ Txt[11]
        /// </summary>
        [MaxLength(11)]
        [CaldelixConversion("DirSessionScan")]
        public string DirSessionScan { set; get; }

        /// <summary>
        /// Champ Txt[3]
        /// </summary>
        [MaxLength(3)]
        [CaldelixConversion("EchelleDouleur")]
        public string EchelleDouleur { set; get; }

        #endregion

        [CaldelixConversion("DateGreffeRein", CaldelixTypeV3 = "JDATL")]
        public DateTime DateGreffeRein { set; get; }

        [CaldelixConversion("BiphosphonatesVoieOrale")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsBiphosphonatesVoieOrale { set; get; }

        [CaldelixConversion("BiphosphonatesVoieInjectable")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsBiphosphonatesVoieInjectable { set; get; }

        /// <summary>
        /// Champ Txt[5]
        /// </summary>
        [MaxLength(5)]
        [CaldelixConversion("HospitaliseAnnee")]
        public string HospitaliseAnnee { set; get; }

        /// <summary>
        /// Champ Txt[6]
        /// </summary>
        [MaxLength(6)]
        [CaldelixConversion("HospitaliseDuree")]
        public string HospitaliseDuree { set; get; }


        /// <summary>
        /// Champ Txt[32]
        /// </summary>
        [MaxLength(32)]
        [CaldelixConversion("TypeSport")]
        public string TypeSport { set; get; }

        [CaldelixConversion("Patch_cigarette")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsPatchCigarette { set; get; }

        [CaldelixConversion("E_cigarette")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsECigarette { set; get; }

        [CaldelixConversion("BruxismeGrinceNuit")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsBruxismeGrinceNuit { set; get; }

        [CaldelixConversion("BruxismeSerreFortDent")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsBruxismeSerreFortDent { set; get; }

        [CaldelixConversion("CraquementOreilleDroite")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsCraquementOreilleDroite { set; get; }

        [CaldelixConversion("CraquementOreilleGauche")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsCraquementOreilleGauche { set; get; }

        [CaldelixConversion("GingiSaignementBrossage")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsGingiSaignementBrossage { set; get; }

        [CaldelixConversion("GingiSaignementCroqueFruit")]
        [CaldelixConversionReverseBoolean(FalseValue = 2, TrueValue = 1, NoValue = 0)]
        public bool? IsGingiSaignementCroqueFruit { set; get; }

    }
}

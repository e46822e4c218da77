using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace CaldelixNetModel.EntitiesV3
{
   // LSTCLIENTS1
   public class ClientV3
   {
      /// <summary>
      /// Six-character patient key, shared with numPerso in Client3V3.
      /// </summary>
      [MaxLength(6), CaldelixConversion("numPerso")]
      public string NumeroClient { get; set; }

      [CaldelixConversion("etCiv")]
      public EtatCivilV3 EtatCivil { get; set; }          // sGuiIdent.etcivil

      [CaldelixConversion("cabinet")]
      public ushort NumeroCabinet { get; set; }

      [MaxLength(6), CaldelixConversion("snir")]
      public string SNIR { get; set; }

      /// <summary>
      /// Up to five characters, holding a shade number from 1 to 14 as text; NewTeinteId is meant
      /// to take its place.
      /// </summary>
      [MaxLength(5), CaldelixConversion("teinte")]           // "teinte" remplacé par newTeinte à terme (teinte stocke n° string 1 à 14)
      public string TeinteDents { get; set; }

      [MaxLength(8), CaldelixConversion("contrInd")]
      public string ContreIndication { get; set; }        // numeriqueAMC

      /// <summary>
      /// One list built from two stored fields, dateRV and heureRV, through the DATE_HEURE_RV type;
      /// at most 10 appointments.
      /// </summary>
      [CaldelixConversion("dateRV", "heureRV", null, null, null, CaldelixTypeV3 = "DATE_HEURE_RV"), MaxLength(10)]
      public List<DateTime> ListeDateHeureRV { get; set; }

      /// <summary>
      /// Up to 10 entries, one cabinet code per appointment, so it is read alongside
      /// ListeDateHeureRV.
      /// </summary>
      [CaldelixConversion("cabinetRV"), MaxLength(10)]
      public List<char> CabinetRV { get; set; }

      /// <summary>
      /// At most 20 pending radio plate numbers.
      /// </summary>
      [CaldelixConversion("plancheRadio"), MaxLength(20)]     // liste des numéros de planches radio non encore traitées
      public List<ushort> PlancheRadio { get; set; }

      [CaldelixConversion("ImgScan")]
      public ushort ImgScan { get; set; }

      // 30 chars
      [MaxLength(30), CaldelixConversion("adresse1")]
      public string Adresse1 { get; set; }

      // 30 chars
      [MaxLength(30), CaldelixConversion("adresse2")]
      public string Adresse2 { get; set; }

      // 5 chars
      [MaxLength(5), CaldelixConversion("codePost")]
      public string CodePostal { get; set; }

      // 30 chars max
      [MaxLength(30), CaldelixConversion("ville")]
      public string Ville { get; set; }

      // 18 chars max
      [MaxLength(18), CaldelixConversion("telPers")]
      public string TelephonePerso { get; set; }

      // 18 chars max
      [MaxLength(18), CaldelixConversion("telProf")]
      public string TelephoneProf { get; set; }

      [MaxLength(15), CaldelixConversion("profes")]
      public string Profession { get; set; }

      //groupe="A" (assurable)
      // NOTE: attention CMUCaisse ne donne pas l'age de la validité de la caisse CMU, soit en général 5 ans après !

      [CaldelixConversion("CMUFlag"), CaldelixConversionReverseBoolean(TrueValue = "O", FalseValue = "N")]
      public bool EstCMU { get; set; }

      [CaldelixConversion("tierP")]
      public bool EstTiersPayant { get; set; }

      [MaxLength(20), CaldelixConversion("numSS")]
      public string NumeroSS { get; set; }    // numero securite sociale du patient

      /// <summary>
      /// All nine rates use the JTAUX type; they come in three groups of three (social security,
      /// mutual, third payer), each for care, removable prosthesis and fixed prosthesis.
      /// </summary>
      [CaldelixConversion("ssTauxS", null, null, null, null, CaldelixTypeV3 = "JTAUX")]
      public decimal TauxRembSecuSoin { get; set; }

      [CaldelixConversion("ssTauxA", null, null, null, null, CaldelixTypeV3 = "JTAUX")]
      public decimal TauxRembSecuPrAdj { get; set; }

      [CaldelixConversion("ssTauxC", null, null, null, null, CaldelixTypeV3 = "JTAUX")]
      public decimal TauxRembSecuPrCnj { get; set; }

      [CaldelixConversion("muTauxS", null, null, null, null, CaldelixTypeV3 = "JTAUX")]
      public decimal TauxRembMutSoin { get; set; }

      [CaldelixConversion("muTauxA", null, null, null, null, CaldelixTypeV3 = "JTAUX")]
      public decimal TauxRembMtuPrAdj { get; set; }

      [CaldelixConversion("muTauxC", null, null, null, null, CaldelixTypeV3 = "JTAUX")]
      public decimal TauxRembMutPrCnj { get; set; }

      [CaldelixConversion("tpTauxS", null, null, null, null, CaldelixTypeV3 = "JTAUX")]
      public decimal TauxRembTpSoin { get; set; }

      [CaldelixConversion("tpTauxA", null, null, null, null, CaldelixTypeV3 = "JTAUX")]
      public decimal TauxRembTpPrAdj { get; set; }

      [CaldelixConversion("tpTauxC", null, null, null, null, CaldelixTypeV3 = "JTAUX")]
      public decimal TauxRembTpPrCnj { get; set; }

      /// <summary>
      /// Unsigned here, while ClientMutuelleV3 keeps the mutual number in a signed short.
      /// </summary>
      [CaldelixConversion("numMut")]
      public ushort NumeroMutuelle { get; set; }

      /// <summary>
      /// LSTCLIENTS2 : NomContrat
      /// </summary>
      [MaxLength(30), CaldelixConversion("mutuel")]
      public string NomMutuelle { get; set; }

      /// <summary>
      /// Both this and DateNaissanceSV read the same dateNais field: this one as a date through
      /// JDATL, the other as a raw integer.
      /// </summary>
      [CaldelixConversion("dateNais", null, null, null, null, CaldelixTypeV3 = "JDATL")]
      public DateTime DateNaissance { get; set; }

      [CaldelixConversion("dateNais")]
      public int DateNaissanceSV { get; set; }

      /// <summary>
      /// Records when the patient was created, despite the property name.
      /// </summary>
      [CaldelixConversion("dateHisto")]
      public DateTime DatePremierSoin { get; set; }       // indique la date à laquelle le patient a été créé

      // les 3 dates suivantes sont identiques au niveau de la SV
      [CaldelixConversion("dateDernSoin")]
      public DateTime DateDernierSoin { get; set; } // date du dernier soin du patient

      [CaldelixConversion("dateDevis")]
      public DateTime DateDernierDevis { get; set; } // date du dernier devis du patient

      [CaldelixConversion("dateDernRel")]
      public DateTime DateDernierRelance { get; set; }    // date de la dernière relance d'un devis

      [CaldelixConversion("nbrRel")]
      public ushort NombreRelance { get; set; }

      /// <summary>
      /// Amount in the JMONT type; the two prosthesis debits follow the same format.
      /// </summary>
      [CaldelixConversion("debitSoin", null, null, null, null, CaldelixTypeV3 = "JMONT")]
      public decimal DebitSoin { get; set; }              // 4 derniers chiffres de la normale

      [CaldelixConversion("debitPAdj", null, null, null, null, CaldelixTypeV3 = "JMONT")]
      public decimal DebitProthAdjointes { get; set; }

      [CaldelixConversion("debitPCnj", null, null, null, null, CaldelixTypeV3 = "JMONT")]
      public decimal DebitProthConjointes { get; set; }

      [CaldelixConversion("enTrait")]
      public bool EstEnTraitement { get; set; }          // indique si le patient est toujours en cours de traitement

      [CaldelixConversion("obsSec")]
      public bool ExisteObsSecondaire { get; set; }      // indique si le patient a une observation secondaire

      [CaldelixConversion("planTrait")]
      public bool ExistePlanTraitement { get; set; }     // indique si le patient a un plan de traitement a proposer à la TS

      [CaldelixConversion("etCivPay")]
      public EtatCivilV3 EtatCivilPayeur { get; set; }     // etat civil d'un payeur si ce n'est pas le patient

      // 5 chars max
      [MaxLength(5), CaldelixConversion("famPat")]
      public List<uint> ListeFamillePatient1 { get; set; }   // Numero Premiere Famille à laquelle appartient le patient

      // 5 chars max
      [MaxLength(5), CaldelixConversion("famPat2")]
      public List<uint> ListeFamillePatient2 { get; set; } // Numero Deuxieme Famille à laquelle appartient le patient

      // txtPerso1
      [MaxLength(10), CaldelixConversion("txtPerso1")]
      public string TextePerso1 { get; set; }    // 10 chars max

      // txtPerso2
      [MaxLength(10), CaldelixConversion("txtPerso2")]
      public string TextePerso2 { get; set; }    // 10 chars max

      // txtPerso3
      [MaxLength(10), CaldelixConversion("txtPerso3")]
      public string TextePerso3 { get; set; }    // 10 chars max

      [MaxLength(60), CaldelixConversion("remarques")]
      public string Observations { get; set; }   // 60 chars max

      /// <summary>
      /// Up to four contacts, matching the fixed four-entry civil-status array noted at the end of
      /// the line.
      /// </summary>
      [MaxLength(4), CaldelixConversion("etCivCor")]
      public List<EtatCivilV3> ListeCorrespondant { get; set; } // JCivilV3[4] décharge de reponsabilité

      [CaldelixConversion("fProtEC")]
      public bool ExisteDemandeProthEnCours { get; set; }  // indique o/n si le patient a une demande de prothèse en cours

      [CaldelixConversion("devisEC")]
      public bool ExisteDevisEncours { get; set; }       // indique o/n si le patient a un devis en cours

      [CaldelixConversion("echeanEC")]
      public bool ExisteEcheancierEncours { get; set; }  // indique o/n si le patient a un échéancier en cours

      /// <summary>
      /// Character flag rather than a boolean.
      /// </summary>
      [CaldelixConversion("monacoIdent")]
      public char EstMonaco { get; set; }

      /// <summary>
      /// At most four letters kept per patient.
      /// </summary>
      [MaxLength(4), CaldelixConversion("lettre")]
      public List<LettreEnvoiV3> Lettres { get; set; }

      /// <summary>
      /// Heure pref RV : champ 1
      /// </summary>
      [CaldelixConversion("debprefrv", null, null, null, null, CaldelixTypeV3 = "JHEURC")]
      public DateTime HeurePrefDebutRV { get; set; }

      /// <summary>
      /// Heure pref RV : champ 2
      /// </summary>
      [CaldelixConversion("finprefrv", null, null, null, null, CaldelixTypeV3 = "JHEURC")]
      public DateTime HeurePrefFinRV { get; set; }

      [CaldelixConversion("semprefrv")]
      public char PrefJourSemaineRV { get; set; }

      /// <summary>
      /// The reserved field rsrv1 is reused to hold a two-character extension for the work phone.
      /// </summary>
      [MaxLength(2), CaldelixConversion("rsrv1")]
      public string ExtTelephoneProf { get; set; }

      [CaldelixConversion("IsMater")]
      public bool EstMaternite { get; set; }

      [CaldelixConversion("DateMater")]
      public DateTime DateMaternite { get; set; }

      /// <summary>
      /// The setter is internal, so only this assembly can set the check word.
      /// </summary>
      [CaldelixConversion("jwCheck")]
      public ushort CheckSum { get; internal set; }

      [CaldelixConversion("IsSMS")]
      public char EnvoiSMS { get; set; }

      [CaldelixConversion("modeSmsRdv")]
      public char ModeEnvoiSMS { get; set; }

      /// <summary>
      /// The delay is kept as text of up to four characters, not as a number.
      /// </summary>
      [CaldelixConversion("DelaiSmsRdv")]
      [MaxLength(4)]
      public string DelaiSMS { get; set; }

      [CaldelixConversion("dateDevisValide")]
      public DateTime DateDernierDevisValide { get; set; }

      [CaldelixConversion("patientarchive")]
      public char EstArchive { get; set; }

      [CaldelixConversion("IsWebDentiste")]
      public bool EstWebDentiste { get; set; }

      [MaxLength(10), CaldelixConversion("profes2")]
      public string Profession2 { get; set; }

      /// <summary>
      /// Numeric shade id meant to replace the text in TeinteDents.
      /// </summary>
      [CaldelixConversion("newteinte")]
      public uint NewTeinteId { get; set; }

      [CaldelixConversion("noSchemaLacteal")]
      public bool HasNoSchemaLacteal { get; set; }

      /// <summary>
      /// Nine-character reserve field that actually carries a mutual code.
      /// </summary>
      [MaxLength(9), CaldelixConversion("reserve")]
      public string Reserve { get; set; }    // NOTE: contient code mutuelle (bonibase)
   }
}

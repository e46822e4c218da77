/*
 * Wraps one binary invoice buffer. The constructor fills Groupes from the bytes, builds a
 * PatientSSV from the patient groups, and gathers act groups into DicoActeFSE by prestation
 * number. Nearly every property looks up a group by type in Groupes on each read, so nothing is
 * cached and later changes to Groupes show through. Properties for groups that may be absent check
 * for null and fall back to false, null or zero. The rest read the group directly and need it to
 * be present. IsFichierOk reports whether parsing produced at least one group without throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaTro.GroupeB2;
using Newtonsoft.Json;

namespace PeltaTro.EntitySV
{
    public class FseFileSV
    {
        /// <summary>
        /// Set only by the constructor: true when at least one group was parsed, false when none
        /// was or when any step threw.
        /// </summary>
        public bool IsFichierOk { get; internal set; }
        public string Name { get; internal set; }

        #region G1110_IdentFacture

        /// <summary>
        /// Reads the group without a null check, as do the G1120, G1410, G0101, G0104 and G1310
        /// properties below, so the invoice must contain that group.
        /// </summary>
        public Int32 NumeroFacture
        {
            get { return Groupes.GetGroupe<G1110_IdentFacture>().NumeroFacture; }
        }

        #endregion

        #region Patient

        /// <summary>
        /// Assigned by the constructor; it stays null if parsing threw before this point.
        /// </summary>
        public PatientSSV Patient { get; internal set; }

        #endregion

        #region G1120_IdentPS

        public string NumeroFacturationPS
        {
            get { return Groupes.GetGroupe<G1120_IdentPS>().NumeroFacturationPS; }
        }
        public string CleFacturationPS
        {
            get { return Groupes.GetGroupe<G1120_IdentPS>().CleFacturationPS; }
        }
        public string NomPraticien
        {
            get { return Groupes.GetGroupe<G1120_IdentPS>().NomPS; }
        }
        public string PrenomPraticien
        {
            get { return Groupes.GetGroupe<G1120_IdentPS>().PrenomPS; }
        }

        #endregion

        #region G1511_AssuranceMaladie

        /// <summary>
        /// Indique le cas d'absence de droit d'un assuré social en situation de constations de soins.
        /// </summary>
        public bool EstAVP
        {
            get 
            { 
                var g = Groupes.GetGroupe<G1511_AssuranceMaladie>(); 
                // True only when the G1511 group exists and carries a DateAVP; a missing group
                // gives false.
                return g != null ? g.DateAVP.HasValue : false;
            }
        }

        /// <summary>
        /// Date d'ouverture de droit à la date des soins (en cas d'AVP)
        /// </summary>
        public DateTime? DateAVP
        {
            get 
            { 
                var g = Groupes.GetGroupe<G1511_AssuranceMaladie>(); 
                return g != null ? g.DateAVP : null;
            }
        }

        #endregion

        #region G1515_AssuranceSMG

        /// <summary>
        /// Soins soumis au SMG
        /// </summary>
        public bool EstSMG
        {
            // Presence alone decides: any G1515 group makes this true, whatever it holds.
            get { return Groupes.GetGroupe<G1515_AssuranceSMG>() != null; }
        }

        #endregion

        #region G1513_AssuranceAT

        /// <summary>
        /// Accident du travail
        /// </summary>
        public bool EstAT
        {
            // The flag depends only on whether the AT group is present, while DateAT, NumeroAT and
            // CleAT return null when it is absent.
            get { return Groupes.GetGroupe<G1513_AssuranceAT>() != null; }
        }

        /// <summary>
        /// Date de l'accident du travail
        /// </summary>
        public DateTime? DateAT
        {
            get 
            { 
                var g = Groupes.GetGroupe<G1513_AssuranceAT>(); 
                return g != null ? g.DateAT : null;
            }
        }

        /// <summary>
        /// Numéro d'accident du travail
        /// </summary>
        public string NumeroAT
        {
            get 
            { 
                var g = Groupes.GetGroupe<G1513_AssuranceAT>(); 
                return g != null ? g.NumeroAT : null;
            }
        }

        /// <summary>
        /// Cléde controle du numéro d'accident du travail
        /// </summary>
        public string CleAT
        {
            get
            {
                var g = Groupes.GetGroupe<G1513_AssuranceAT>();
                return g != null ? g.CleAT : null;
            }
        }

        #endregion

        #region G1512_AssuranceMaternite

        /// <summary>
        /// Maternité
        /// </summary>
        public bool EstMaternite
        {
            get { return Groupes.GetGroupe<G1512_AssuranceMaternite>() != null; }
        }

        /// <summary>
        /// Date de maternité
        /// </summary>
        public DateTime? DateMaternite
        {
            get
            {
                var g = Groupes.GetGroupe<G1512_AssuranceMaternite>();
                return g != null ? g.DateMaternite : null;
            }
        }

        #endregion

        #region G1410_CadreRemboursement

        /// <summary>
        /// Part de responsabilité AMO
        /// </summary>
        public bool TPAMO
        {
            // TPAMO and TPAMC both read G1410 directly, so the group must exist for either to
            // answer.
            get { return Groupes.GetGroupe<G1410_CadreRemboursement>().TPAMO; }
        }

        /// <summary>
        /// Part de responsabilité AMC
        /// </summary>
        public bool TPAMC
        {
            get { return Groupes.GetGroupe<G1410_CadreRemboursement>().TPAMC; }
        }

        #endregion

        #region G1180_MedecinTraitant

        /// <summary>
        /// True si le patient a un médecin traitant
        /// </summary>
        public bool aParcoursDeSoins
        {
            // True as soon as a G1180 group exists; NomMT, PrenomMT and IndicateurPS return null
            // without it.
            get { return Groupes.GetGroupe<G1180_MedecinTraitant>() != null; }
        }

        /// <summary>
        /// Nom médecin traitant
        /// </summary>
        public string NomMT
        {
            get 
            { 
                var g = Groupes.GetGroupe<G1180_MedecinTraitant>(); 
                return g != null ? g.NomMT : null;
            }
        }

        /// <summary>
        /// Prénom médecin traitant
        /// </summary>
        public string PrenomMT
        {
            get 
            { 
                var g = Groupes.GetGroupe<G1180_MedecinTraitant>(); 
                return g != null ? g.PrenomMT : null;
            }
        }

        /// <summary>
        /// Indicateur de la qualification du praticien si médecin traitant
        /// </summary>
        public string IndicateurPS
        {
            get 
            { 
                var g = Groupes.GetGroupe<G1180_MedecinTraitant>(); 
                return g != null ? g.IndicateurPS : null;
            }
        }

        #endregion

        #region G1110_IdentFacture

        /// <summary>
        /// Date de facturation
        /// </summary>
        public DateTime? DateFacture
        {
            get { return Groupes.GetGroupe<G1110_IdentFacture>().DateFacture; }
        }

        #endregion

        #region G1910_TotalFacture

        /// <summary>
        /// Montant total facturé
        /// </summary>
        public decimal MontantTotal
        {
            // Uses the last G1910 group when several are present, and zero when there is none; the
            // AMO, AMC and patient totals below follow the same rule.
            get { var g = Groupes.GetGroupes<G1910_TotalFacture>().LastOrDefault(); return g != null ? g.TotalMontantsFactures : Decimal.Zero; }
        }

        /// <summary>
        /// Montant total AMO
        /// </summary>
        public decimal MontantTotalAMO
        {
            get { var g = Groupes.GetGroupes<G1910_TotalFacture>().LastOrDefault(); return g != null ? g.TotalMontantsAMO : Decimal.Zero; }
        }

        /// <summary>
        /// Montant total AMC
        /// </summary>
        public decimal MontantTotalAMC
        {
            get { var g = Groupes.GetGroupes<G1910_TotalFacture>().LastOrDefault(); return g != null ? g.TotalMontantsAMC : Decimal.Zero; }
        }

        /// <summary>
        /// Montant total patient
        /// </summary>
        public decimal MontantTotalPatient
        {
            get { var g = Groupes.GetGroupes<G1910_TotalFacture>().LastOrDefault(); return g != null ? g.TotalMontantsPatient : Decimal.Zero; }
        }

        #endregion

        #region G0101_Assure

        public string NomPatient
        {
            // Both patient names come from the beneficiary group G0104, not from G0101.
            get { return Groupes.GetGroupe<G0104_Beneficiaire>().NomUsuelBeneficiaire; }
        }
        public string PrenomPatient
        {
            get { return Groupes.GetGroupe<G0104_Beneficiaire>().PrenomBeneficiaire; }
        }
        public string NumeroSS
        {
            // Joins the number and its key with no separator; a null key adds nothing to the
            // result.
            get { return Groupes.GetGroupe<G0101_Assure>().NumeroSecu + Groupes.GetGroupe<G0101_Assure>().CleNumeroSecu; }
        }

        #endregion

        #region G0104_Beneficiaire
        /// <summary>
        /// Date de naissance
        /// </summary>
        public string DateNaissanceSV
        {
            get { return Groupes.GetGroupe<G0104_Beneficiaire>().DateNaissanceSV; }
        }
        /// <summary>
        /// Date de naissance
        /// </summary>
        public DateTime? DateNaissance
        {
            get { return Groupes.GetGroupe<G0104_Beneficiaire>().DateNaissance; }
        }

        #endregion

        #region G1310_AMO
        /// <summary>
        /// Code Régime
        /// </summary>
        public string CodeRegime
        {
            get { return Groupes.GetGroupe<G1310_AMO>().CodeRegime; }
        }
        /// <summary>
        /// Code Caisse
        /// </summary>
        public string CodeCaisse
        {
            get { return Groupes.GetGroupe<G1310_AMO>().CodeCaisse; }
        }
        /// <summary>
        /// Code Centre
        /// </summary>
        public string CodeCentre
        {
            get { return Groupes.GetGroupe<G1310_AMO>().CodeCentre; }
        }
        #endregion

        #region G3700_Tarification_AMC
        /// <summary>
        /// Couverture maladie universelle : surcomplémentaire
        /// </summary>
        public bool EstCMU
        {
            get
            {
                var g = Groupes.GetGroupe<G3700_Tarification_AMC>();
                // Only the exact text "1" counts; any other TopCMU value, or no G3700 group, gives
                // false.
                return g != null ? (g.TopCMU == "1") : false;
            }
        }
        #endregion

        #region G1321_AMC / G1330_Compl_AMC

        /// <summary>
        /// Faux si le numéro AMC est identique au numéro d'opérateur ou d'AMC complémentaire
        /// </summary>
        public bool IsGestionUnique
        {
            get
            {
                // Stays true whenever either the G1330 or the G1321 group is missing.
                bool retVal = true;
                var gCompl = Groupes.GetGroupe<G1330_Compl_AMC>();
                var gAmc = Groupes.GetGroupe<G1321_AMC>();
                if (gCompl != null && gAmc != null)
                {
                    // Both numbers are trimmed before an ordinal, case-sensitive comparison, so "
                    // 12345" and "12345 " count as equal and make this false.
                    retVal = !gAmc.NumeroAMC.Trim().Equals(gCompl.NumeroOperateurOuAMC.Trim());
                }
                return retVal;
            }
        }

        /// <summary>
        /// Numéro de mutuelle
        /// </summary>
        public string NumeroMutuelle
        {
            get
            {
                // With G1321 "111" and G1330 "222", NumeroMutuelle is "111" and NumeroAMC is
                // "222". With both set to "111", gestion is not unique, so NumeroMutuelle is null
                // and NumeroAMC is "111".
                if (IsGestionUnique)
                {
                    var g = Groupes.GetGroupe<G1321_AMC>();
                    if (g != null)
                    {
                        return g.NumeroAMC.Trim();
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Numéro AMC
        /// </summary>
        public string NumeroAMC
        {
            get
            {
                if (IsGestionUnique)
                {
                    var gCompl = Groupes.GetGroupe<G1330_Compl_AMC>();
                    if (gCompl != null)
                    {
                        // The operator number is returned untrimmed, unlike the G1321 values.
                        return gCompl.NumeroOperateurOuAMC;
                    }
                }
                else
                {
                    // This branch runs only when both groups exist and their numbers match, so
                    // G1321 is present here.
                    var gAmc = Groupes.GetGroupe<G1321_AMC>();
                    if (gAmc != null)
                    {
                        return gAmc.NumeroAMC.Trim();
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Numéro d'adhérent
        /// </summary>
        public string NumeroAdherent
        {
            get
            {
                var g = Groupes.GetGroupe<G1321_AMC>();
                // Trimmed adherent number, or null when there is no G1321 group.
                return g != null ? g.NumeroAdherent.Trim() : null;
            }
        }

        #endregion

        #region G1420_Ident_justif

        /// <summary>
        /// Nature de la pièce justificative
        /// </summary>
        public string NaturePieceJustificative
        {
            get
            {
                var g = Groupes.GetGroupe<G1420_Ident_justif>();
                return g != null ? g.NaturePieceJustificative : null;
            }
        }

        #endregion

        #region DicoActe

        /// <summary>
        /// Keyed by NumeroPrestation; each ActeFSE holds every act group with that number, in file
        /// order.
        /// </summary>
        public Dictionary<int, ActeFSE> DicoActeFSE { get; internal set; } = new Dictionary<int, ActeFSE>();

        #endregion

        /// <summary>
        /// Initialised before the constructor body runs, so InitFromBuffer always has a collection
        /// to fill.
        /// </summary>
        public GroupeCollection Groupes { get; internal set; } = new GroupeCollection();

        public FseFileSV(byte[] arDatas, string name = null)
        {
            Name = name;
            try
            {
                // Any exception from here on, including while building Patient or DicoActeFSE, is
                // caught below and shows only as IsFichierOk being false.
                Groupes.InitFromBuffer(arDatas);

                // A parse that yields no groups marks the file as not OK even when nothing throws.
                IsFichierOk = Groupes.Any();

                // Patient
                Patient = new PatientSSV();
                Patient.Assure = Groupes.GetGroupe<G0101_Assure>();
                Patient.ServiceAMO = Groupes.GetGroupe<G0102_ServiceAMO>();
                Patient.AccidentTravail = Groupes.GetGroupe<G0103_AT>();
                Patient.Beneficiaire = Groupes.GetGroupe<G0104_Beneficiaire>();
                Patient.PeriodesAMO = Groupes.GetGroupes<G0105_PeriodesAMO>();
                Patient.PeriodesCouverture = Groupes.GetGroupes<G0106_PeriodesCouverture>();
                Patient.Mutuelle = Groupes.GetGroupe<G0107_Mutuelle>();
                Patient.PeriodesMutuelle = Groupes.GetGroupes<G0108_PeriodesMutuelle>();
                Patient.AMC = Groupes.GetGroupe<G0109_Complementaire>();

                // Acte et/ou verrou
                foreach (var item in Groupes)
                {
                    var g = item as GroupeActeBase;
                    if (g != null)
                    {
                        ActeFSE acte = null;
                        // The act for this prestation number is created the first time the number
                        // is seen, so groups numbered 1, 1, 2 yield two acts, holding two groups
                        // and one group.
                        DicoActeFSE.TryGetValue(g.NumeroPrestation, out acte);
                        if (acte == null)
                        {
                            acte = new ActeFSE();
                            DicoActeFSE.Add(g.NumeroPrestation, acte);
                        }
                        acte.GroupesActeFSE.Add(g);
                    }
                }
            }
            catch
            {
                // Partial results remain: Patient and DicoActeFSE keep whatever was built before
                // the failure.
                IsFichierOk = false;
            }
        }
    }
}

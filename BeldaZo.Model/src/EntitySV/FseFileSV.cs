/*
 * Reads an invoice from a byte buffer and exposes its fields as read-only properties. The
 * constructor fills Groupes, then builds Patient from the G01xx groups and DicoActeFSE from the
 * act groups. Every other property queries Groupes each time it is read, so nothing is cached and
 * values track the collection. Optional groups (AVP, AT, maternity, treating doctor, AMC,
 * justification) are null-checked and give null, false or 0 when absent. Invoice, practitioner,
 * beneficiary, insured, AMO and G1410 properties read their group directly, so they need that
 * group in the buffer.
 */
using PeltaTro.GroupeB2;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaTro.EntitySV
{
    public class FseFileSV
    {
        /// <summary>
        /// Set only by the constructor. It is true when parsing produced at least one group, and
        /// false when it produced none or threw.
        /// </summary>
        public bool IsFichierOk { get; internal set; }

        public string Name { get; internal set; }

        public int NumeroFacture => Groupes.GetGroupe<G1110_IdentFacture>().NumeroFacture;

        public PatientSSV Patient { get; internal set; }

        public string NumeroFacturationPS => Groupes.GetGroupe<G1120_IdentPS>().NumeroFacturationPS;

        public string CleFacturationPS => Groupes.GetGroupe<G1120_IdentPS>().CleFacturationPS;

        public string NomPraticien => Groupes.GetGroupe<G1120_IdentPS>().NomPS;

        public string PrenomPraticien => Groupes.GetGroupe<G1120_IdentPS>().PrenomPS;

        public bool EstAVP
        {
            get
            {
                var avp = Groupes.GetGroupe<G1511_AssuranceMaladie>();
                // True only when G1511 exists and carries a DateAVP, so a G1511 with no date
                // counts as not AVP.
                return avp != null ? avp.DateAVP != null : false;
            }
        }

        public DateTime? DateAVP
        {
            get
            {
                var avp = Groupes.GetGroupe<G1511_AssuranceMaladie>();
                return avp != null ? avp.DateAVP : null;
            }
        }

        /// <summary>
        /// Only the presence of the group decides, with no field checked; EstAT, EstMaternite and
        /// aParcoursDeSoins follow the same rule.
        /// </summary>
        public bool EstSMG => Groupes.GetGroupe<G1515_AssuranceSMG>() != null;

        public bool EstAT => Groupes.GetGroupe<G1513_AssuranceAT>() != null;

        public DateTime? DateAT
        {
            get
            {
                var at = Groupes.GetGroupe<G1513_AssuranceAT>();
                return at != null ? at.DateAT : null;
            }
        }

        public string NumeroAT
        {
            get
            {
                var at = Groupes.GetGroupe<G1513_AssuranceAT>();
                return at != null ? at.NumeroAT : null;
            }
        }

        public string CleAT
        {
            get
            {
                var at = Groupes.GetGroupe<G1513_AssuranceAT>();
                return at != null ? at.CleAT : null;
            }
        }


        public bool EstMaternite => Groupes.GetGroupe<G1512_AssuranceMaternite>() != null;

        public DateTime? DateMaternite
        {
            get
            {
                var matter = Groupes.GetGroupe<G1512_AssuranceMaternite>();
                return matter != null ? matter.DateMaternite : null;
            }
        }

        /// <summary>
        /// Reads G1410 with no null check, as TPAMC does, so both need that group to be present.
        /// </summary>
        public bool TPAMO => Groupes.GetGroupe<G1410_CadreRemboursement>().TPAMO;

        public bool TPAMC => Groupes.GetGroupe<G1410_CadreRemboursement>().TPAMC;

        public bool aParcoursDeSoins => Groupes.GetGroupe<G1180_MedecinTraitant>() != null;

        public string NomMT
        {
            get
            {
                var parcours = Groupes.GetGroupe<G1180_MedecinTraitant>();
                return parcours != null ? parcours.NomMT : null;
            }
        }


        public string PrenomMT
        {
            get
            {
                var parcours = Groupes.GetGroupe<G1180_MedecinTraitant>();
                return parcours != null ? parcours.PrenomMT : null;
            }
        }


        public string IndicateurPS
        {
            get
            {
                var parcours = Groupes.GetGroupe<G1180_MedecinTraitant>();
                return parcours != null ? parcours.IndicateurPS : null;
            }
        }

        public DateTime? DateFacture => Groupes.GetGroupe<G1110_IdentFacture>().DateFacture;

        public decimal MontantTotal
        {
            get
            {
                // Takes the last G1910 group when several are present and gives 0 when there is
                // none. The three totals below apply the same rule to their own amount.
                var total = Groupes.GetGroupes<G1910_TotalFacture>().LastOrDefault();
                return total != null ? total.TotalMontantsFactures : 0;
            }
        }

        public decimal MontantTotalAMO
        {
            get
            {
                var total = Groupes.GetGroupes<G1910_TotalFacture>().LastOrDefault();
                return total != null ? total.TotalMontantsAMO : 0;
            }
        }

        public decimal MontantTotalAMC
        {
            get
            {
                var total = Groupes.GetGroupes<G1910_TotalFacture>().LastOrDefault();
                return total != null ? total.TotalMontantsAMC : 0;
            }
        }

        public decimal MontantTotalPatient
        {
            get
            {
                var total = Groupes.GetGroupes<G1910_TotalFacture>().LastOrDefault();
                return total != null ? total.TotalMontantsPatient : 0;
            }
        }

        public string NomPatient => Groupes.GetGroupe<G0104_Beneficiaire>().NomUsuelBeneficiaire;

        public string PrenomPatient => Groupes.GetGroupe<G0104_Beneficiaire>().PrenomBeneficiaire;

        /// <summary>
        /// Joins number and key with no separator, so "1234" and "56" give "123456".
        /// </summary>
        public string NumeroSS => Groupes.GetGroupe<G0101_Assure>().NumeroSecu + Groupes.GetGroupe<G0101_Assure>().CleNumeroSecu;

        public string DateNaissanceSV => Groupes.GetGroupe<G0104_Beneficiaire>().DateNaissanceSV;

        public DateTime? DateNaissance => Groupes.GetGroupe<G0104_Beneficiaire>().DateNaissance;

        public String CodeRegime => Groupes.GetGroupe<G1310_AMO>().CodeRegime;

        public String CodeCaisse => Groupes.GetGroupe<G1310_AMO>().CodeCaisse;

        public String CodeCentre => Groupes.GetGroupe<G1310_AMO>().CodeCentre;

        public bool EstCMU
        {
            get
            {
                var groupCmu = Groupes.GetGroupe<G3700_Tarification_AMC>();
                // Only the exact string "1" in TopCMU counts as CMU, and a missing G3700 gives
                // false.
                return (groupCmu != null) ? groupCmu.TopCMU == "1" : false;
            }
        }

        /// <summary>
        /// False only when G1321 and G1330 both exist and carry the same number after trimming. It
        /// is true when either group is missing or the numbers differ. NumeroMutuelle and NumeroAMC
        /// branch on it.
        /// </summary>
        public bool IsGestionUnique
        {
            get
            {
                bool bResult = true;
                var g1330 = Groupes.GetGroupe<G1330_Compl_AMC>();
                var g1321 = Groupes.GetGroupe<G1321_AMC>();
                if ((g1330 != null) && (g1321 != null))
                {
                    // Trimming on both sides makes " 123 " and "123" equal, which gives false.
                    bResult = !g1321.NumeroAMC.Trim().Equals(g1330.NumeroOperateurOuAMC.Trim());
                }

                return bResult;
            }
        }

        public string NumeroMutuelle
        {
            get
            {
                // Returns the trimmed G1321 number only in the IsGestionUnique case, and null
                // otherwise or when G1321 is absent.
                if (IsGestionUnique)
                {
                    var grp = Groupes.GetGroupe<G1321_AMC>();
                    if (grp != null)
                    {
                        return grp.NumeroAMC.Trim();
                    }
                }
                return null;
            }
        }

        public string NumeroAMC
        {
            get
            {
                if (IsGestionUnique)
                {
                    var grp = Groupes.GetGroupe<G1330_Compl_AMC>();
                    if (grp != null)
                    {
                        // Returned untrimmed, unlike the G1321 values.
                        return grp.NumeroOperateurOuAMC;
                    }
                }
                else
                {
                    // IsGestionUnique is false here only when both groups exist with equal trimmed
                    // numbers, so this gives the same trimmed value.
                    var grp = Groupes.GetGroupe<G1321_AMC>();
                    if (grp != null)
                    {
                        return grp.NumeroAMC.Trim();
                    }
                }
                return null;
            }
        }

        public string NumeroAdherent
        {
            get
            {
                var grp = Groupes.GetGroupe<G1321_AMC>();
                if (grp != null)
                {
                    return grp.NumeroAdherent.Trim();
                }
                return null;
            }
        }

        public string NaturePieceJustificative
        {
            get
            {
                var grp = Groupes.GetGroupe<G1420_Ident_justif>();
                if (grp != null)
                {
                    return grp.NaturePieceJustificative;
                }
                return null;
            }
        }

        /// <summary>
        /// Both collections are created by initializers, which run before the constructor body, so
        /// the constructor can fill them directly.
        /// </summary>
        public Dictionary<int, ActeFSE> DicoActeFSE { get ; internal set; }  = new Dictionary<int, ActeFSE>();

        public GroupeCollection Groupes { get; internal set; } = new GroupeCollection();

        #region Constructors / destructors

        public FseFileSV(byte[] arDatas, string name = null)
        {
            // Set before the try so the name is kept even when parsing fails.
            Name = name;

            try
            {
                Groupes.InitFromBuffer(arDatas);
                // The bool from InitFromBuffer is not used; success is judged by the group count
                // alone.
                IsFichierOk = Groupes.Count > 0;
                Patient = new PatientSSV();
                Patient.Assure = Groupes.GetGroupe<G0101_Assure>();
                Patient.ServiceAMO = Groupes.GetGroupe<G0102_ServiceAMO>();
                Patient.AccidentTravail = Groupes.GetGroupe<G0103_AT>();
                Patient.Beneficiaire = Groupes.GetGroupe<G0104_Beneficiaire>();
                Patient.PeriodesAMO = Groupes.GetGroupes<G0105_PeriodesAMO>();
                Patient.PeriodesCouverture =
                    Groupes.GetGroupes<G0106_PeriodesCouverture>();
                Patient.Mutuelle = Groupes.GetGroupe<G0107_Mutuelle>();
                Patient.PeriodesMutuelle =
                    Groupes.GetGroupes<G0108_PeriodesMutuelle>();
                Patient.AMC = Groupes.GetGroupe<G0109_Complementaire>();

                #region Dictionnaire d'actes d'origine
                // Groups the act groups by NumeroPrestation in collection order. Prestations 1, 1,
                // 2 give two entries, and entry 1 holds its two groups in order.
                foreach (var grp in Groupes)
                {
                    var acte = grp as GroupeActeBase;

                    if (acte != null)
                    {
                        ActeFSE state = null;
                        // TryGetValue leaves state null for a new prestation, which triggers
                        // creation of the entry below.
                        DicoActeFSE.TryGetValue(acte.NumeroPrestation, out state);

                        if (state == null)
                        {
                            state = new ActeFSE();
                            DicoActeFSE.Add(acte.NumeroPrestation, state);
                        }

                        state.GroupesActeFSE.Add(acte);
                    }
                } 
                #endregion
            }
            catch
            {
                // Any exception ends parsing here. Patient and DicoActeFSE may then hold only what
                // was built before the failure.
                IsFichierOk = false;
            }
        }

        #endregion
    }
}

/*
 * Turns received RSP files into transfer view models, links those transfers back to the invoices
 * in ListeFse, and scores payment lines that no invoice claims against invoices still waiting.
 * GestionVirements builds VirementVM objects from _listeFichierRSP580 and returns them sorted.
 * TraitementFactureAvecRspRecus and GestionFactureNonRapproche both read ListeVirement, so they
 * give useful results only once that list holds such transfers. TraitementFactureAvecRspRecus also
 * changes invoice part statuses in place.
 */
using GalaSoft.MvvmLight;
using SuiviTPLib.Logging;
using SuiviTPLib.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SuiviTPLib.ViewModel
{
    public partial class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Builds one VirementVM for each transfer index of each RSP file whose NumeroPS equals
        /// NumeroPSValue, then returns them newest first. An exception inside one file is logged
        /// and the remaining files are still processed; an exception outside that loop is logged
        /// and yields an empty collection.
        /// </summary>
        private ObservableCollection<VirementVM> GestionVirements()
        {
            try
            {
                List<VirementVM> lst = new List<VirementVM>();
                this._listeFichierRSP580.ForEach(delegate (RspVM x)
                {
                    try
                    {
                        // When the payer is blank, both the payer name and the payer number fall
                        // back to the emitting organism. This writes into the file's own
                        // ReferenceVirement, so every transfer built from this file afterwards
                        // sees the filled value.
                        if (string.IsNullOrWhiteSpace(x.ReferenceVirement.OrganismePayeur))
                        {
                            x.ReferenceVirement.OrganismePayeur = x.OrganismeEmetteur;
                            x.ReferenceVirement.OrganismePayeurNumero = x.OrganismeEmetteur;
                        }
                        // A file with NombreVirements of 0 produces no transfer.
                        for (int idxVir = 0; idxVir < x.NombreVirements; idxVir++)
                        {
                            // The test does not depend on idxVir, so a file yields either all of
                            // its transfers or none.
                            if (x.NumeroPS == NumeroPSValue)
                            {
                                // Keeps only the invoices carrying the current transfer index,
                                // leaving out returns whose TypeRSP is "03".
                                List<HeaderFactureVM> lstVir = x.FacturesRsp.Where(f => f.Retour.TypeRSP != "03" && f.IndexVirementDansRSP == idxVir).ToList();

                                // For a single-transfer file, the VirementVM shares the file's
                                // ReferenceVirement object rather than a copy.
                                VirementVM v = new VirementVM
                                {
                                    ReferenceVirement = x.ReferenceVirement,
                                    VirementEncaisse = x.VirementEncaisse
                                };
                                // Each invoice header is converted into an FseVM through
                                // GetFseVirementFromL102, using the file-level reference.
                                v.ListFact102 = (from f in lstVir
                                                 select this.GetFseVirementFromL102(f, x.ReferenceVirement)).ToList();
                                if (v.ListFact102.Where(f102 => f102.IsPaiements).Any())
                                {
                                    // Payments are matched by RSP file number only, so every
                                    // transfer of the same file receives the same payment list.
                                    v.ListPaiementsPonctuels = ListePaiementsPonctuels.Where(p => p.ReferenceVirement.NumeroFichierRsp == x.ReferenceVirement.NumeroFichierRsp).ToList();
                                }
                                (from f102 in v.ListFact102
                                 select f102.Retenues).SelectMany(z => z).ToList();
                                // Same file-number matching as the payments above, applied to
                                // retentions and gated on at least one line flagged IsRetenues.
                                if (v.ListFact102.Where(f102 => f102.IsRetenues).Any())
                                {
                                    v.ListRetenuesPonctuelles = ListeRetenues.Where(p => p.ReferenceVirement.NumeroFichierRsp == x.ReferenceVirement.NumeroFichierRsp).ToList();
                                }
                                // With several transfers in one file, each gets its own copy of
                                // the reference so that the per-transfer label and amount below do
                                // not overwrite the shared object. For example, with
                                // NombreVirements = 2, indexes 0 and 1 each get a separate copy.
                                if (x.NombreVirements > 1)
                                {
                                    v.ReferenceVirement = new ReferenceVirement
                                    {
                                        DateEmissionVirement = x.ReferenceVirement.DateEmissionVirement,
                                        OrganismePayeur = x.ReferenceVirement.OrganismePayeur,
                                        OrganismePayeurSansEspace = x.ReferenceVirement.OrganismePayeurSansEspace,
                                        OrganismePayeurNumero = x.ReferenceVirement.OrganismePayeurNumero,
                                        NumeroMandataire = x.ReferenceVirement.NumeroMandataire,
                                        NumeroFichierRsp = x.ReferenceVirement.NumeroFichierRsp,
                                        DateReceptionVirement = x.ReferenceVirement.DateReceptionVirement
                                    };
                                    HeaderFactureVM premiereFacture = lstVir.FirstOrDefault();
                                    // The label joins LibelleVirement1 and LibelleVirement2 of the
                                    // first invoice of this transfer. When the transfer has no
                                    // invoice, the label is empty and the amount is 0.
                                    v.ReferenceVirement.LibelleVirement = ((premiereFacture != null) ? (premiereFacture.LibelleVirement1 + premiereFacture.LibelleVirement2) : string.Empty);
                                    v.ReferenceVirement.MontantVirementSigne = ((premiereFacture != null) ? premiereFacture.MontantVirement : 0m);
                                }
                                lst.Add(v);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.ErrorException(string.Format("Erreur sur la gestion du virement du fichier '{0}'.", x.NumeroFichier), ex);
                    }
                });
                // The transfers are ordered by emission date descending, and by RSP file number
                // descending when dates tie. LINQ ordering is stable, so transfers with equal keys
                // keep their build order.
                ObservableCollection<VirementVM> lstVirement = new ObservableCollection<VirementVM>();
                (from x in lst
                 orderby x.ReferenceVirement.DateEmissionVirement descending, x.ReferenceVirement.NumeroFichierRsp descending
                 select x).ToList().ForEach(delegate (VirementVM x)
                 {
                     lstVirement.Add(x);
                 });
                return lstVirement;
            }
            catch (Exception e)
            {
                Logger.ErrorException("Erreur sur la gestion des virements.", e);
            }
            return new ObservableCollection<VirementVM>();
        }

        /// <summary>
        /// For each invoice in ListeFse, gathers the transfer lines that carry its number and have
        /// a paid part. From those lines it copies the insured person and AMC organism, promotes
        /// paid parts to Encaisse, and rebuilds the invoice's rejections and retentions. A failure
        /// on one invoice is logged and the loop moves on to the next.
        /// </summary>
        private void TraitementFactureAvecRspRecus()
        {
            foreach (FseVM x in this.ListeFse)
            {
                try
                {
                    // One invoice number can appear in several transfers, or several times in one
                    // transfer. Each occurrence becomes its own VirementFactureVM, and only
                    // occurrences whose AMO or AMC part is Paye are kept.
                    x.VirementsFacture = (from v in this.ListeVirement
                                          where v.ListFact102.Any(f => f.Numero == x.Numero)
                                          select v).SelectMany(vir => (from z in vir.ListFact102
                                                                                    where z.Numero == x.Numero
                                                                                    select new VirementFactureVM
                                                                                    {
                                                                                        ReferenceVirement = vir.ReferenceVirement,
                                                                                        Facture102 = z,
                                                                                        VirementEncaisse = vir.VirementEncaisse
                                                                                    }).ToList())
                                          .Where(f => (f.Facture102.PartAMO != null && f.Facture102.PartAMO.Statut == EnumStatutFSE.Paye) || (f.Facture102.PartAMC != null && f.Facture102.PartAMC.Statut == EnumStatutFSE.Paye))
                                          .ToList();
                    if (x.VirementsFacture != null && x.VirementsFacture.Count > 0)
                    {
                        // The insured person's identity is taken from the first retained line.
                        FseVM fse102 = x.VirementsFacture.First<VirementFactureVM>().Facture102;
                        x.NomAssure = fse102.NomAssure;
                        x.PrenomAssure = fse102.PrenomAssure;
                        x.NIRAssure = fse102.NIRAssure;
                        // The AMC organism comes from the first line with a non-zero AMC payment.
                        // OrganismeAMCNumero keeps that raw value, and OrganismeAMC is replaced by
                        // the name from GetNomOrganismeAMC only when that lookup returns text.
                        fse102 = (from f in x.VirementsFacture
                                  where (f.Facture102.PartAMC != null) && f.Facture102.PartAMC.MontantPaye != 0
                                  select f).FirstOrDefault()?.Facture102;
                        if (fse102 != null)
                        {
                            x.OrganismeAMC = fse102.OrganismeAMC;
                            x.OrganismeAMCNumero = x.OrganismeAMC;

                            if (!string.IsNullOrEmpty(x.OrganismeAMCNumero))
                            {
                                string organismeAMC = GetNomOrganismeAMC(x.OrganismeAMCNumero);
                                if (!string.IsNullOrEmpty(organismeAMC))
                                {
                                    x.OrganismeAMC = organismeAMC;
                                }
                            }
                        }
                        List<VirementFactureVM> lignesPartPayee = (from v in x.VirementsFacture
                                                                  where v.Facture102.TPAMO && v.Facture102.PartAMO.Statut == EnumStatutFSE.Paye
                                                                  select v).ToList();
                        // AMO counts as cashed only if at least one paid TPAMO line exists and
                        // every such line either has a signed transfer amount of zero or is
                        // VirementEncaisse. For example, with two lines where one amount is 0 and
                        // the other is not yet cashed, the result is false.
                        bool amoEncaisse = lignesPartPayee.Count > 0 && lignesPartPayee.All(v => v.ReferenceVirement.MontantVirementSigne == decimal.Zero || v.VirementEncaisse);
                        lignesPartPayee = (from v in x.VirementsFacture
                                          where v.Facture102.TPAMC && v.Facture102.PartAMC.Statut == EnumStatutFSE.Paye
                                          select v).ToList();
                        // Same rule as for AMO, applied to the paid TPAMC lines.
                        bool amcEncaisse = lignesPartPayee.Count > 0 && lignesPartPayee.All(v => v.ReferenceVirement.MontantVirementSigne == decimal.Zero || v.VirementEncaisse);
                        if (amoEncaisse || amcEncaisse)
                        {
                            // Only a part still at Paye moves to Encaisse; other statuses are left
                            // as they are.
                            if (amoEncaisse && x.PartAMO?.Statut == EnumStatutFSE.Paye)
                            {
                                x.PartAMO.Statut = EnumStatutFSE.Encaisse;
                            }
                            if (amcEncaisse && x.PartAMC?.Statut == EnumStatutFSE.Paye)
                            {
                                x.PartAMC.Statut = EnumStatutFSE.Encaisse;
                            }
                            // UpdateStatutEncaisseOrAnomalieFSE runs only when each part is either
                            // not third-party or already Encaisse. For example, with TPAMO true,
                            // TPAMC false and AMO now Encaisse, it is called.
                            if (!x.TPAMO || x.PartAMO?.Statut == EnumStatutFSE.Encaisse)
                            {
                                if (!x.TPAMC || x.PartAMC?.Statut == EnumStatutFSE.Encaisse)
                                {
                                    this.UpdateStatutEncaisseOrAnomalieFSE(x);
                                }
                            }
                        }
                    }

                    x.Rejets = new List<RejetVM>();
                    // Takes the transfers holding a rejected line for this invoice, then collects
                    // the rejections of every line with this invoice number in those transfers.
                    x.Rejets = (from v in this.ListeVirement
                                where v.ListFact102.Any(f => f.Numero == x.Numero && f.IsRejets)
                                select v).SelectMany(vir => vir.ListFact102.Where(f => f.Numero == x.Numero).SelectMany(f => f.Rejets)).ToList();

                    x.Retenues = new List<RetenuePonctuelleVM>();
                    // Retentions are gathered the same way as the rejections, keyed on IsRetenues.
                    x.Retenues = (from v in this.ListeVirement
                                  where v.ListFact102.Any(f => f.Numero == x.Numero && f.IsRetenues)
                                  select v).SelectMany(vir => vir.ListFact102.Where(f => f.Numero == x.Numero).SelectMany(f => f.Retenues)).ToList();
                }
                catch (Exception ex)
                {
                    Logger.ErrorException(string.Format("Erreur sur le traitement de la Facture '{0}' avec les Rsp recus.", x.Numero), ex);
                }
            }
        }

        /// <summary>
        /// Returns the payment lines whose number is 0 or absent from ListeFse, each carrying a
        /// score against every invoice whose status is EnCours or EnAttenteRSP. A line appears in
        /// the result even when no invoice scores against it.
        /// </summary>
        private ObservableCollection<FseVM> GestionFactureNonRapproche()
        {
            try
            {
                ObservableCollection<FseVM> lstRet = new ObservableCollection<FseVM>();
                // This pending list is computed once and reused for every unmatched line.
                List<FseVM> lstFseEnCours = (from x in this.ListeFse
                                             where x.StatutFSE == EnumStatutFSE.EnCours || x.StatutFSE == EnumStatutFSE.EnAttenteRSP
                                             select x).ToList();
                (from v in this.ListeVirement
                 from f in v.ListFact102AvecPart
                 where f.Numero == 0U || !this.ListeFse.Any(x => x.Numero == f.Numero)
                 orderby f.NumeroFichier descending, f.NomBeneficiaire, f.PrenomBeneficiaire
                 select f).ToList().ForEach(delegate (FseVM x)
                 {
                     x.ListeFactureMatchScore = new List<FseMatchDictionaryVM>();
                     lstFseEnCours.ForEach(delegate (FseVM f)
                     {
                         EnumMathFacture matchScore = EnumMathFacture.None;
                         if (f.NIRBeneficiaire == x.NIRBeneficiaire)
                         {
                             matchScore |= EnumMathFacture.NumeroSS;
                         }
                         if (f.NomBeneficiaire == x.NomBeneficiaire)
                         {
                             matchScore |= EnumMathFacture.NomPatient;
                         }
                         if (f.PrenomBeneficiaire == x.PrenomBeneficiaire)
                         {
                             matchScore |= EnumMathFacture.PrenomPatient;
                         }
                         // An invoice is recorded as a candidate only when the social security
                         // number, last name and first name all match. Date and amounts then only
                         // add flags to that score.
                         if (matchScore == (EnumMathFacture.NumeroSS | EnumMathFacture.NomPatient | EnumMathFacture.PrenomPatient))
                         {
                             DateTime? dateFacture = f.DateFacture;
                             DateTime? dateFactureLigne = x.DateFacture;
                             // Dates match when both are null, or when both have a value and the
                             // values are equal.
                             if (dateFacture.HasValue == dateFactureLigne.HasValue && (!dateFacture.HasValue || dateFacture.GetValueOrDefault() == dateFactureLigne.GetValueOrDefault()))
                             {
                                 matchScore |= EnumMathFacture.DateFacture;
                             }
                             decimal montantAMOAttendu = f.MontantAMOAttendu;
                             decimal? montantPaye = x.PartAMO?.MontantPaye;
                             // The expected amount is compared with a nullable value, so a missing
                             // PartAMO never matches. A value of 25.00 expected against 25 paid
                             // does match, because decimal equality ignores trailing zeros.
                             if (montantAMOAttendu == montantPaye)
                             {
                                 matchScore |= EnumMathFacture.MontantAMO;
                             }
                             decimal montantAMCAttendu = f.MontantAMCAttendu;
                             montantPaye = x.PartAMC?.MontantPaye;
                             if (montantAMCAttendu == montantPaye)
                             {
                                 matchScore |= EnumMathFacture.MontantAMC;
                             }
                             x.ListeFactureMatchScore.Add(new FseMatchDictionaryVM
                             {
                                 Facture = f,
                                 MatchScore = matchScore
                             });
                         }
                     });
                     lstRet.Add(x);
                 });
                return lstRet;
            }
            catch (Exception e)
            {
                // On an error, the lines already scored are discarded and an empty collection is
                // returned.
                Logger.ErrorException("Erreur sur la gestion des factures non rapprochées.", e);
            }
            return new ObservableCollection<FseVM>();
        }
    }
}

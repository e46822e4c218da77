/*
 * Builds the list of invoice view-models by matching each invoice file against the payment return
 * lines held in _listeFichierRSP580 and deriving a status for the AMO and AMC parts. GetFSEs reads
 * each FSE file, sums the signed paid amounts of its return lines, copies forced-cash and
 * litigation flags from _lstFichierFseCaldelix, and picks part statuses through ordered rule
 * chains. When DRE files are also passed, FetchDREOnly builds AMC-only entries of type code "D",
 * which are appended after the FSE entries. Each file runs in its own try block, so a file that
 * throws is logged and left out.
 */
using PeltaTro;
using PeltaTro.EntitiesV3;
using PeltaTro.EntitySV;
using PeltaTro.GroupeB2;
using CalbeVo;
using BeldaZo.Manager;
using SuiviTPLib.Logging;
using SuiviTPLib.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SuiviTPLib.ViewModel
{
    public partial class MainViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region Methods

        /// <summary>
        /// Returns one FseVM per FSE file that processed without an exception, followed by the
        /// DRE-only entries when listeFichierDRE is given; failures go to the log and are not
        /// returned.
        /// </summary>
        public List<FseVM> GetFSEs(ObservableCollection<FseFileSV> _listeFichierFSE, out List<FseVM> lstError, IEnumerable<FseFileSV> listeFichierDRE = null)
        {
            lstError = new List<FseVM>();
            var lstFseVM = new List<FseVM>();
            foreach (var x in _listeFichierFSE)
            {
                try
                {
                    // Gathers, across every RSP file, the return lines whose return type is not
                    // "03" and whose invoice number equals this file's number; all totals and
                    // statuses below read only this list.
                    var listeHeaderUneAnnee = this._listeFichierRSP580
                        .SelectMany(fa => fa.FacturesRsp.Where(f => f.Retour.TypeRSP != "03"))
                        .Where(fa => fa.Facture.NumeroFacture == x.NumeroFacture).ToList();

                    // Sum over nullable decimals ignores lines with no AMO part and gives 0 when
                    // there are none, so a file with no returns has a paid total of 0; signed
                    // amounts of 50 and -20 net to 30.
                    var montantTotalPayeAMO = listeHeaderUneAnnee.Sum(s=> s.PartAMO?.MontantPayeAMOSigne);
                    var montantTotalPayeAMC = listeHeaderUneAnnee.Sum(s => s.PartAMC?.MontantPayeAMCSigne);

                    // A part is created only when its third-party flag is set; a null part skips
                    // all of its status rules below.
                    FseVM fse = new FseVM
                    {
                        Numero = x.NumeroFacture,
                        NumeroString = x.NumeroFacture.ToString(),
                        FileName = x.Name,
                        DateFacture = x.DateFacture,
                        NomBeneficiaire = x.NomPatient,
                        PrenomBeneficiaire = x.PrenomPatient,
                        NIRBeneficiaire = x.NumeroSS,
                        Type = BeldaZo.Manager.ParamSVRepository.TypeFactureRSPs.Where(p => p.Code == "F").FirstOrDefault(),

                        OrganismeAMO = x.CodeRegime + " " + x.CodeCaisse + " " + x.CodeCentre,
                        OrganismeAMOSansEspace = x.CodeRegime + x.CodeCaisse + x.CodeCentre,
                        OrganismeAMONumero = x.CodeRegime + x.CodeCaisse + x.CodeCentre,

                        OrganismeAMC = x.Groupes.GetGroupe<G1321_AMC>()?.NumeroAMC,
                        OrganismeAMCNumero = x.Groupes.GetGroupe<G1321_AMC>()?.NumeroAMC,
                        MontantAMOAttendu = x.MontantTotalAMO,
                        MontantAMCAttendu = x.MontantTotalAMC,
                        TPAMO = x.TPAMO,
                        TPAMC = x.TPAMC,
                        PartAMO = x.TPAMO ? new PartVM
                        {
                            Statut = EnumStatutFSE.EnCours,
                            MontantPaye = montantTotalPayeAMO
                        } : null,
                        PartAMC = x.TPAMC ? new PartVM
                        {
                            Statut = EnumStatutFSE.EnCours,
                            MontantPaye = montantTotalPayeAMC 
                        } : null
                    };

                    // Only the AMO and AMC part statuses are derived below; the overall status
                    // stays in progress.
                    fse.StatutFSE = EnumStatutFSE.EnCours;

                    // A file without an AMC third-party flag still gets an AMC part when
                    // _lstFichierDreCaldelix has an entry with the same number; the type then
                    // switches to code "FD" so the rule on code "F" further down no longer
                    // applies.
                    if (fse.TPAMC == false && this._lstFichierDreCaldelix.Any(d => d.NumeroFSE == fse.Numero))
                    {
                        fse.TPAMC = true;
                        fse.Type = BeldaZo.Manager.ParamSVRepository.TypeFactureRSPs.Where(p => p.Code == "FD").FirstOrDefault();
                        fse.PartAMC = new PartVM
                        {
                            MontantPaye = montantTotalPayeAMC
                        };
                    }

                    //Recherche la FSE de la DRE
                    var fseDelaDre = this._lstFichierFseCaldelix.Where(z => z.NumeroFSE == fse.Numero).FirstOrDefault();

                    // Forcing data comes from the first matching entry in _lstFichierFseCaldelix;
                    // with no match the forced flags stay unset.
                    if (fseDelaDre != null)
                    {
                        fse.IsEtatEncaisseForce = fseDelaDre.IsForceEtatEncaisse;
                        if (fseDelaDre.IsForceEtatEncaisse)
                        {
                            // A forcing date equal to DateTime.MinValue counts as not recorded and
                            // is replaced by today's date.
                            fse.DateForcageEncaisse = fseDelaDre.DateForceEtatEncaisse == DateTime.MinValue ? DateTime.Now.Date : fseDelaDre.DateForceEtatEncaisse;
                            // A forced amount of 0 is shown as null, yet the part's paid amount
                            // below still receives the raw value, 0 included.
                            fse.MontantAMOForceEncaisse = fseDelaDre.MontantAMOForce == 0 ? (decimal?)null : fseDelaDre.MontantAMOForce;
                            fse.MontantAMCForceEncaisse = fseDelaDre.MontantAMCForce == 0 ? (decimal?)null : fseDelaDre.MontantAMCForce;

                            if (fse.PartAMO != null)
                                fse.PartAMO.MontantPaye = fseDelaDre.MontantAMOForce;

                            if (fse.PartAMC != null)
                                fse.PartAMC.MontantPaye = fseDelaDre.MontantAMCForce;
                        }

                        // The litigation flag is copied whether or not the cash state is forced.
                        fse.IsFactureEnLitige = fseDelaDre.IsInscritLitige;
                    }
                    if (fse.PartAMO != null)
                    {
                        // Rule order matters: forced cash wins, then any "R" line rejects even
                        // when the total is covered, then a "P" line with a shortfall is an
                        // anomaly, then full coverage is paid, then "D" defers. With 100 expected,
                        // one "P" line of 60 gives an anomaly, and lines of 60 and 40 give paid;
                        // with 0 expected and no returns, 0 ≥ 0 gives paid.
                        if (fse.IsEtatEncaisseForce == true)
                            fse.PartAMO.Statut = EnumStatutFSE.Encaisse;
                        else if (listeHeaderUneAnnee.Any(r => r.PartAMO?.EtatPaiementAMO == "R"))
                            fse.PartAMO.Statut = EnumStatutFSE.Rejete;
                        else if (listeHeaderUneAnnee.Any(r => r.PartAMO?.EtatPaiementAMO == "P") && montantTotalPayeAMO < x.MontantTotalAMO)
                            fse.PartAMO.Statut = EnumStatutFSE.EnAnomalie;
                        else if (montantTotalPayeAMO >= x.MontantTotalAMO)
                            fse.PartAMO.Statut = EnumStatutFSE.Paye;
                        else if (listeHeaderUneAnnee.Any(r => r.PartAMO?.EtatPaiementAMO == "D"))
                            fse.PartAMO.Statut = EnumStatutFSE.Differe;
                        else
                            fse.PartAMO.Statut = EnumStatutFSE.EnCours;
                    }

                    // Rentre dans ce traitement s'il y a une de facture AMC associé à la FSE (ou) s'il y a une DRE
                    if (fse.PartAMC != null)
                    {
                        // Stays null when no forcing entry was found, which the == true test
                        // treats as not forced.
                        fse.IsPartAmcForce = fseDelaDre?.IsForcePartAMCPaye;

                        // The forced AMC payment applies only while nothing has been paid; it then
                        // reports the full expected AMC amount. If something was already paid, the
                        // regular rules decide.
                        if (fse.IsEtatEncaisseForce == true)
                            fse.PartAMC.Statut = EnumStatutFSE.Encaisse;
                        else if (fse.IsPartAmcForce == true && fse.PartAMC.MontantPaye == 0)
                        {
                            fse.PartAMC.Statut = EnumStatutFSE.Paye;
                            fse.PartAMC.MontantPaye = x.MontantTotalAMC;
                        }
                        else
                        {
                            //Recherche la DRE correspondant à la FSE courante
                            var dreCourante = this._lstFichierDreCaldelix.SingleOrDefault(d => d.NumeroFSE == fse.Numero);

                            // SingleOrDefault throws when two DRE entries share the number; the
                            // catch then logs and this FSE is left out of the list. The Count > 0
                            // guards are needed because All is true on an empty list, which would
                            // mark a file with no returns as rejected or deferred. A "D" status
                            // needs every line deferred, unlike the AMO rule, which needs only
                            // one. NonClassable is used when the AMO part has moved past
                            // in-progress but the AMC side has no conclusive return.
                            if (dreCourante != null && dreCourante.TypeDRE == 1)
                                fse.PartAMC.Statut = EnumStatutFSE.Annule;
                            else if (listeHeaderUneAnnee.Count > 0 && listeHeaderUneAnnee.All(r => r.PartAMC?.EtatPaiementAMC == "R"))
                                fse.PartAMC.Statut = EnumStatutFSE.Rejete;
                            else if (fse.Type.Code == "F" && fse.PartAMO?.Statut == EnumStatutFSE.Rejete)
                                fse.PartAMC.Statut = EnumStatutFSE.Rejete;
                            else if (listeHeaderUneAnnee.Any(r => r.PartAMC?.EtatPaiementAMC == "P") && montantTotalPayeAMC < x.MontantTotalAMC)
                                fse.PartAMC.Statut = EnumStatutFSE.EnAnomalie;
                            else if (listeHeaderUneAnnee.Count > 0 && listeHeaderUneAnnee.All(r => r.PartAMC?.EtatPaiementAMC == "D"))
                                fse.PartAMC.Statut = EnumStatutFSE.Differe;
                            else if (montantTotalPayeAMC >= x.MontantTotalAMC)
                                fse.PartAMC.Statut = EnumStatutFSE.Paye;
                            else if (listeHeaderUneAnnee.Any(r => r.PartAMC?.EtatPaiementAMC == "R"))
                                fse.PartAMC.Statut = EnumStatutFSE.Rejete;
                            else if (fse.PartAMO != null && fse.PartAMO.Statut != EnumStatutFSE.EnCours)
                                fse.PartAMC.Statut = EnumStatutFSE.NonClassable;
                            else fse.PartAMC.Statut = EnumStatutFSE.EnCours;
                        }
                    }
 
                    // Added only after every step succeeded, so a partly built entry never reaches
                    // the list.
                    lstFseVM.Add(fse);
                }
                catch (Exception ex)
                {
                    // The invoice number in the message identifies which file was skipped.
                    Logger.ErrorException($"Erreur sur la gestion de la FSE de la facture '{x.NumeroFacture}'.", ex);
                }
            }

            // DRE-only entries always come after the FSE entries in the returned list.
            if (listeFichierDRE != null)
                lstFseVM.AddRange(FetchDREOnly(listeFichierDRE));

            return lstFseVM;
        }

        /// <summary>
        /// Builds AMC-only entries for DRE files: there is never an AMO part, and the AMC part and
        /// the TPAMC flag depend on a non-zero expected AMC amount, not on the file's flag. ToUpper
        /// on a null first name throws, and the catch then drops that entry.
        /// </summary>
        private List<FseVM> FetchDREOnly(IEnumerable<FseFileSV> listeFichierDRE)
        {
            List<FseVM> lstFseVM = new List<FseVM>();

            foreach (var f in listeFichierDRE)
            {
                try
                {
                    var listeHeaderUneAnnee = this._listeFichierRSP580
                        .SelectMany(fa => fa.FacturesRsp.Where(fac => fac.Retour.TypeRSP != "03"))
                        .Where(fa => fa.Facture.NumeroFacture == f.NumeroFacture).ToList();

                    // Same return-line filter and signed sum as in GetFSEs, limited to the AMC
                    // part.
                    var montantTotalPayeAMC = listeHeaderUneAnnee.Sum(s => s.PartAMC?.MontantPayeAMCSigne);

                    FseVM fse =  new FseVM
                    {
                        Numero = f.NumeroFacture,
                        DateFacture = f.DateFacture,
                        NIRBeneficiaire = f.NumeroSS,
                        NomBeneficiaire = f.NomPatient,
                        PrenomBeneficiaire = f.PrenomPatient.ToUpper(),
                        MontantAMOAttendu = f.MontantTotalAMO,
                        MontantAMCAttendu = f.MontantTotalAMC,
                        TPAMO = f.TPAMO,
                        TPAMC = f.MontantTotalAMC != 0,
                        PartAMO = null,
                        PartAMC = f.MontantTotalAMC != 0 ? new PartVM
                        {
                            Statut = EnumStatutFSE.EnCours,
                            MontantDemande = f.MontantTotalAMC,
                            MontantPaye = montantTotalPayeAMC 
                        } : null,
                        Type = BeldaZo.Manager.ParamSVRepository.TypeFactureRSPs.Where(p => p.Code == "D").FirstOrDefault()
                    };

                    // Unlike GetFSEs, forcing and litigation data for these entries come from
                    // _lstFichierDreCaldelix.
                    var fseDelaDre = this._lstFichierDreCaldelix.Where(z => z.NumeroFSE == fse.Numero).FirstOrDefault();

                    if (fseDelaDre != null)
                    {
                        fse.IsEtatEncaisseForce = fseDelaDre.IsForceEtatEncaisse;
                        if (fseDelaDre.IsForceEtatEncaisse)
                        {
                            // Same defaults as in GetFSEs: a MinValue date becomes today, and zero
                            // forced amounts are shown as null.
                            fse.DateForcageEncaisse = fseDelaDre.DateForceEtatEncaisse == DateTime.MinValue ? DateTime.Now.Date : fseDelaDre.DateForceEtatEncaisse;
                            fse.MontantAMOForceEncaisse = fseDelaDre.MontantAMOForce == 0 ? (decimal?)null : fseDelaDre.MontantAMOForce;
                            fse.MontantAMCForceEncaisse = fseDelaDre.MontantAMCForce == 0 ? (decimal?)null : fseDelaDre.MontantAMCForce;

                            if (fse.PartAMO != null)
                                fse.PartAMO.MontantPaye = fseDelaDre.MontantAMOForce;
                            if (fse.PartAMC != null)
                                fse.PartAMC.MontantPaye = fseDelaDre.MontantAMCForce;
                        }
                        // Copied whether or not the cash state is forced.
                        fse.IsFactureEnLitige = fseDelaDre.IsInscritLitige;
                    }

                    // Rentre dans ce traitement s'il y a une de facture AMC associé à la DRE

                    if (fse.PartAMC != null)
                    {
                        fse.IsPartAmcForce = fseDelaDre?.IsForcePartAMCPaye;

                        // Here a forced AMC payment marks the part paid at the full expected
                        // amount even when some amount was already paid. There is no cancelled or
                        // NonClassable outcome and no rule on the AMO status. With 80 expected and
                        // all returns "D", the status is deferred even if they cover 80, because
                        // that rule comes before the coverage test.
                        if (fse.IsEtatEncaisseForce == true)
                            fse.PartAMC.Statut = EnumStatutFSE.Encaisse;
                        else if (fse.IsPartAmcForce == true)
                        {
                            fse.PartAMC.Statut = EnumStatutFSE.Paye;
                            fse.PartAMC.MontantPaye = f.MontantTotalAMC;
                        }
                        else if (listeHeaderUneAnnee.Count > 0 && listeHeaderUneAnnee.All(r => r.PartAMC?.EtatPaiementAMC == "R"))
                            fse.PartAMC.Statut = EnumStatutFSE.Rejete;
                        else if (listeHeaderUneAnnee.Any(r => r.PartAMC?.EtatPaiementAMC == "P") && montantTotalPayeAMC < f.MontantTotalAMC)
                            fse.PartAMC.Statut = EnumStatutFSE.EnAnomalie;
                        else if (listeHeaderUneAnnee.Count > 0 && listeHeaderUneAnnee.All(r => r.PartAMC?.EtatPaiementAMC == "D"))
                            fse.PartAMC.Statut = EnumStatutFSE.Differe;
                        else if (montantTotalPayeAMC >= f.MontantTotalAMC)
                            fse.PartAMC.Statut = EnumStatutFSE.Paye;
                        else if (listeHeaderUneAnnee.Any(r => r.PartAMC?.EtatPaiementAMC == "R"))
                            fse.PartAMC.Statut = EnumStatutFSE.Rejete;
                        else
                            fse.PartAMC.Statut = EnumStatutFSE.EnCours;
                    }
                    // Added only when the entry was built and classified without an exception.
                    lstFseVM.Add(fse);
                }
                catch (Exception ex)
                {
                    // The invoice number in the message identifies the DRE file that was skipped.
                    Logger.ErrorException($"Erreur sur la gestion de la DRE seule de la factures '{f.NumeroFacture}'.", ex);
                }
            }
            // May be empty when every DRE file failed or none was given.
            return lstFseVM;
        }
        #endregion

    }
}

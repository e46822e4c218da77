/*
 * Handles four user actions on the main view model: exporting filtered transfers and invoices to
 * CSV files, posting selected unpaid transfers to accounting, hiding a paper-sheet invoice, and
 * recording a dispute on an invoice. The methods share ListeVirement, ListeFse, the cached
 * _lstFichierFspCaldelix, _lstFichierDreCaldelix and _lstFichierFseCaldelix lists and the
 * repositories of CaldelixNetDALManager. Failures are logged with Logger and, in most paths, sent
 * as a SuiviTPErrorMessage on SUIVITP_VIREMENT_TOKEN or SUIVITP_FACTURE_TOKEN. Posting goes out
 * through OnValidateVirementEventHandler and ends by running GetDataCommand so the lists are
 * reloaded.
 */
using CaldelixNetDAL;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using PeltaTro.EntitiesV3;
using PeltaTro.EntitySV;
using SuiviTPLib.Logging;
using SuiviTPLib.Helpers;
using SuiviTPLib.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using Telerik.Windows.Controls;
using CaldelixNetDAL.Services.Abstract;
using CaldelixNetLib.Converter;

namespace SuiviTPLib.ViewModel
{
    /// <summary>
    /// This class contains properties that the main View can data bind to.
    /// </summary>
    public partial class MainViewModel : ViewModelBase
    {
        #region Events

        /// <summary>
        /// Item1 and Item2 are inclusive emission-date bounds, where null means no bound, Item3 is
        /// a payer prefix and Item4 is the output folder. Four CSV files are written there in
        /// UTF-8, and each call overwrites the previous ones.
        /// </summary>
        private void OnExportData(Tuple<DateTime?, DateTime?, string, string> param)
        {
            // Keeps transfers whose emission date lies in the range and whose payer starts with
            // Item3; an empty Item3 matches every payer, because StartsWith("") is true.
            List<VirementVM> listVirement = ListeVirement.Where(v => (param.Item1 == null || v.ReferenceVirement.DateEmissionVirement.Value >= param.Item1.Value) && (param.Item2 == null || v.ReferenceVirement.DateEmissionVirement <= param.Item2.Value) && v.ReferenceVirement.OrganismePayeur.StartsWith(param.Item3)).ToList();
            // An invoice is kept if at least one of its transfers passes the same date and payer
            // test as above.
            List<FseVM> lstFseExport = ListeFse.Where(f => f.VirementsFacture.Any((v => (param.Item1 == null || v.ReferenceVirement.DateEmissionVirement.Value >= param.Item1.Value) && (param.Item2 == null || v.ReferenceVirement.DateEmissionVirement <= param.Item2.Value) && v.ReferenceVirement.OrganismePayeur.StartsWith(param.Item3)))).ToList();
            // This narrows each kept invoice's transfer list in place for the export; the original
            // lists are put back once the export ends.
            var virementsOrigine = lstFseExport.Select(f => f.VirementsFacture).ToList();
            lstFseExport.ForEach((f) => {f.VirementsFacture = f.VirementsFacture.Where(v => (param.Item1 == null || v.ReferenceVirement.DateEmissionVirement.Value >= param.Item1.Value) && (param.Item2 == null || v.ReferenceVirement.DateEmissionVirement <= param.Item2.Value) && v.ReferenceVirement.OrganismePayeur.StartsWith(param.Item3)).ToList();});
            try
            {
                // Each file is the header, a newline, then the rows joined by newlines, so the
                // last row has no trailing newline and an empty selection gives a header-only
                // file.
                var csv = FseVM.HeaderExport + System.Environment.NewLine;
                csv += string.Join(Environment.NewLine, lstFseExport.Select(y => y.ToString()).ToArray());
                System.IO.File.WriteAllText(Path.Combine(param.Item4, "PartAmoAmc.csv"), csv, Encoding.UTF8);

                csv = PaiementPonctuelVM.HeaderExport + System.Environment.NewLine;
                // Flattens the one-off payments of all kept transfers into one row each, in
                // transfer order.
                csv += string.Join(Environment.NewLine, listVirement.SelectMany(x => x.ListPaiementsPonctuels.Select(y => y.ToString())).ToArray());
                System.IO.File.WriteAllText(Path.Combine(param.Item4, "PaiementsPonctuels.csv"), csv, Encoding.UTF8);

                csv = RetenuePonctuelleVM.HeaderExport + System.Environment.NewLine;
                csv += string.Join(Environment.NewLine, listVirement.SelectMany(x => x.ListRetenuesPonctuelles.Select(y => y.ToString())).ToArray());
                System.IO.File.WriteAllText(Path.Combine(param.Item4, "RetenuesPonctuelles.csv"), csv, Encoding.UTF8);

                // Seven columns of its own come before the transfer reference columns; unlike the
                // other files, each row here ends with its own newline.
                csv = "N° Facture;Date Facture;Type;Montant régul.;Réf. Dette;Nature Opération;Libellé Nature Opération;" + ReferenceVirement.HeaderExport + System.Environment.NewLine;
                // Only invoice lines with RSP type "04" or "05" go into the regularisation file,
                // taken across all kept transfers.
                listVirement.Select(v => v.ListFact102AvecPart.Where(f => f.TypeRSPFacture == "04" || f.TypeRSPFacture == "05")).SelectMany(f => f).ToList().ForEach((f) => 
                {
                    // If two exported invoices share a number, SingleOrDefault throws, the catch
                    // below reports it, and Regularisation.csv is not written.
                    var fverif = lstFseExport.Where(fe => fe.Numero == f.Numero).SingleOrDefault();
                    // A line with a number that appears in the exported invoices gets a full row.
                    // Any other line gets a row with number 0 and only the amount and transfer
                    // reference filled in.
                    if (f.Numero > 0 && fverif != null)
                    {
                        csv += fverif.Numero.ToString() + ";" + (fverif.DateFacture.HasValue ? fverif.DateFacture.Value.ToShortDateString() : "") + ";" + fverif.Type?.ToString() + ";" + f.MontantPaye.ToString() + ";";
                        // For a negative amount, the debt columns come from the invoice's
                        // deduction on the same RSP file with nature code "CIN". In every other
                        // case, three empty columns keep the row aligned with the header.
                        if (f.MontantPaye < 0.0m)
                        {
                            var rpAMO = fverif.Retenues.Where(r => r.ReferenceVirement.NumeroFichierRsp == f.RefVirementNonRapproche.NumeroFichierRsp && r.NatureOperation.Code == "CIN").SingleOrDefault();
                            if (rpAMO != null)
                                csv +=  rpAMO.ReferenceDette + ";" + rpAMO.NatureOperation.Code + ";" + rpAMO.NatureOperation.Libelle + ";";
                            else
                                csv += ";;;";
                        }
                        else
                        {
                            csv += ";;;";
                        }
                        csv += f.RefVirementNonRapproche.ToString();
                    }
                    else
                    {
                        // The column count matches the header. "0;;;" fills number, date and type,
                        // then comes the amount, and ";;;;" closes the amount and the three debt
                        // columns.
                        csv += "0;;;" + f.MontantPaye.ToString() + ";;;;" + f.RefVirementNonRapproche.ToString();
                    }
                    csv += System.Environment.NewLine;
                });
                System.IO.File.WriteAllText(Path.Combine(param.Item4, "Regularisation.csv"), csv, Encoding.UTF8);
            }
            catch (Exception exp)
            {
                var message = "Erreur sur l'enregistrement des fichiers d'exports : " + Environment.NewLine + exp.Message;
                // Files written before the failing one stay on disk; only the step that threw and
                // the ones after it are lost.
                Messenger.Default.Send(new SuiviTPErrorMessage(this, SuiviTPLib.Helpers.MvvmMessengerHelper.SUIVITP_ERROR_MESSAGE) { ErrorMessage = message }, SUIVITP_VIREMENT_TOKEN);
            }
            finally
            {
                // Restores by index, which relies on virementsOrigine having been built from
                // lstFseExport in the same order.
                for (int i = 0; i < lstFseExport.Count; i++)
                    lstFseExport[i].VirementsFacture = virementsOrigine[i];
            }
        }
        /// <summary>
        /// Posts every selected transfer that is not yet cashed. A transfer that is posted
        /// successfully is marked cashed both in its RSP file record and on the view model. The
        /// first failure stops the loop.
        /// </summary>
        private void OnValidateVirement()
        {
            List<VirementVM> listVirement = ListeVirement.Where(v => v.VirementEncaisse == false && v.IsSelected).ToList();
            if (listVirement.Count > 0)
            {
                // All RSP580 file records of the cabinet are loaded once and searched for each
                // transfer.
                var lstRSP = CaldelixNetDALManager.FichierSesamRepository.GetAllRSP580((UInt32)CabinetId);
                foreach (var virement in listVirement)
                {
                    try
                    {
                        // A zero-amount transfer is skipped only when none of its invoices has a
                        // non-zero payment. A zero total that covers offsetting payments is still
                        // posted.
                        if (virement.ReferenceVirement.MontantVirementSigne == 0.0m)
                        {
                            if (!virement.ListFact102.Any(f => f.MontantPaye != 0.0m))
                                continue;
                        }
                        // Converts to cents, and the decimal-to-int cast truncates toward zero:
                        // 1234.567 becomes 123456.
                        int montantTotal = (int)(virement.ReferenceVirement.MontantVirementSigne * 100);
                        // The record must match the emission date, and its file name, upper-cased,
                        // must equal the file number written in hexadecimal; for an integer file
                        // number of 255, the name must be "FF".
                        var fichierSesam = lstRSP.Where(x => x.DateVirement == virement.ReferenceVirement.DateEmissionVirement && x.NomFichier.ToUpper() == string.Format("{0:X}",virement.ReferenceVirement.NumeroFichierRsp)).FirstOrDefault();
                        if (fichierSesam != null)
                        {
                            List<Tuple<int, int>> lstSoin = new List<Tuple<int, int>>();
                            // Collects the patient tuple of each numbered invoice; invoices with
                            // no patient sheet found are left out of lstSoin.
                            foreach (var f in virement.ListFact102?.Where(f => f.Numero != 0))
                            {
                                var fiche = GetFichePatientMontantFacture(f);
                                if (fiche != null)
                                    lstSoin.Add(fiche);
                            }
                            // Each entry holds the invoice number (0 for one-off items), a label,
                            // a kind ("AMO", "AMC", "Ponctuel" or "Retenue") and an amount in
                            // cents. One invoice can give both an AMO and an AMC entry.
                            List<Tuple<int, string, string, int>> lstCodeOp = new List<Tuple<int, string, string, int>>();
                            foreach (var f in virement.ListFact102AvecPart)
                            {
                                int numero = f.Numero;
                                var client = f.NomBeneficiaire + " " + f.PrenomBeneficiaire;
                                // Only non-null, non-zero shares are posted, each truncated to
                                // cents the same way as the total.
                                if (f.PartAMO != null && f.PartAMO.MontantPaye != null && f.PartAMO.MontantPaye != 0.0m)
                                    lstCodeOp.Add(new Tuple<int, string, string, int>(numero, client, "AMO", (int)(f.PartAMO.MontantPaye.Value * 100m)));
                                if (f.PartAMC != null && f.PartAMC.MontantPaye != null && f.PartAMC.MontantPaye != 0.0m)
                                    lstCodeOp.Add(new Tuple<int, string, string, int>(numero, client, "AMC", (int)(f.PartAMC.MontantPaye.Value * 100m)));
                            }
                            if (virement.IsPaiementsPonctuels)
                            {
                                foreach (var pp in virement.ListPaiementsPonctuels)
                                {
                                    lstCodeOp.Add(new Tuple<int, string, string, int>(0, pp.LibellePaiement, "Ponctuel", (int)(pp.MontantPaiement * 100m)));
                                }
                            }
                            if (virement.IsRetenuesPonctuelles)
                            {
                                // Deductions are posted only when their sum is non-zero, so a set
                                // such as +10.00 and -10.00 adds no entries at all.
                                if (virement.ListRetenuesPonctuelles.Sum(x => x.MontantRetenue) != 0.0m)
                                {
                                    foreach (var rp in virement.ListRetenuesPonctuelles)
                                    {
                                        lstCodeOp.Add(new Tuple<int, string, string, int>(0, rp.NatureOperation.Libelle, "Retenue", (int)(rp.MontantRetenue * 100.0m)));
                                    }
                                }
                            }

                            // Only an explicit true counts as success; with no subscriber the call
                            // yields null, which takes the error branch. The date passed is the
                            // reception date when there is one, otherwise the emission date.
                            if (OnValidateVirementEventHandler?.Invoke(montantTotal, virement.ReferenceVirement.LibelleVirement, CaldelixHelper.GetDateLongueV3(virement.ReferenceVirement.DateReceptionVirement ?? virement.ReferenceVirement.DateEmissionVirement.Value), virement.ReferenceVirement.OrganismePayeur, lstSoin, lstCodeOp, this.Banque.Numero) == true)
                            {
                                // The record is flagged and saved with the reception date, or
                                // DateTime.MinValue when none is known. The view-model flag is set
                                // after Update, so the next reload shows the transfer as cashed.
                                fichierSesam.VirementEncaisse = 1;
                                fichierSesam.DateReceptionVirement = virement.ReferenceVirement.DateReceptionVirement ?? DateTime.MinValue;
                                CaldelixNetDALManager.FichierSesamRepository.Update(fichierSesam);
                                virement.VirementEncaisse = true;
                            }
                            else
                            {
                                var errorMessage = "Une erreur est survenue lors de l'écriture dans la comptabilité de Cyvelix.";
                                Messenger.Default.Send(new SuiviTPErrorMessage(this, SuiviTPLib.Helpers.MvvmMessengerHelper.SUIVITP_ERROR_MESSAGE) { ErrorMessage = errorMessage }, SUIVITP_VIREMENT_TOKEN);
                                // Stops the remaining transfers; transfers posted earlier in this
                                // run keep their cashed state.
                                break;
                            }
                        }
                        else
                        {
                            var errorMessage = "Impossible de trouver le fichier de retour (RSP) correspondant au virement";
                            Messenger.Default.Send(new SuiviTPErrorMessage(this, SuiviTPLib.Helpers.MvvmMessengerHelper.SUIVITP_ERROR_MESSAGE) { ErrorMessage = errorMessage }, SUIVITP_VIREMENT_TOKEN);
                            // A transfer with no matching RSP record also stops the whole run
                            // rather than only being skipped.
                            break;
                        }
                    }
                    catch (Exception exp)
                    {
                        Logger.ErrorException("Erreur sur l'enregistrement du virement dans la comptabilité", exp);
                        var message = "Erreur sur l'enregistrement du virement dans la comptabilité : " + Environment.NewLine + exp.Message;
                        Messenger.Default.Send(new SuiviTPErrorMessage(this, SuiviTPLib.Helpers.MvvmMessengerHelper.SUIVITP_ERROR_MESSAGE) { ErrorMessage = message }, SUIVITP_VIREMENT_TOKEN);
                        // Any exception for one transfer is logged, reported and ends the run in
                        // the same way.
                        break;
                    }
                }
                // Reloads data after the loop whether it finished or stopped early, so the lists
                // reflect what was actually saved.
                GetDataCommand?.Execute(null);
            }
        }
        /// <summary>
        /// Sets the selection flag on every transfer, which decides what OnValidateVirement will
        /// post.
        /// </summary>
        private void OnSelectAllVirement(bool isChecked)
        {
            foreach (VirementVM v in ListeVirement)
            {
                v.IsSelected = isChecked;
            }
        }
        /// <summary>
        /// Hides a paper-sheet invoice by flagging its cached FSP record. The invoice leaves
        /// ListeFse only when the repository update returns true. If no record has the invoice's
        /// number, nothing changes and nothing is reported.
        /// </summary>
        private void OnMasqueFeuillePapier(FseVM f)
        {
            try
            {
                FspV3 fseFspCaldelix = _lstFichierFspCaldelix.Where(x => x.Numero == f.Numero).FirstOrDefault();
                if (fseFspCaldelix != null)
                {
                    fseFspCaldelix.IsMasquerSuiviTP = true;
                    if (CaldelixNetDALManager.FspRepository.Update(fseFspCaldelix))
                    {
                        ListeFse.Remove(f);
                        RaisePropertyChanged(() => ListeFse);
                    }
                    else
                    {
                        // A false return is only logged; the invoice stays in the list and no
                        // message is sent.
                        Logger.Error("Erreur sur la mise ajour de la feuille papier.");
                    }
                }
            }
            catch (Exception exp)
            {
                Logger.ErrorException("Erreur sur la modification de la feuille papier.", exp);
                var message = "Erreur sur la modification de la feuille papier. : " + Environment.NewLine + exp.Message;
                // Exceptions are reported on the invoice token, unlike the transfer actions above.
                Messenger.Default.Send(new SuiviTPErrorMessage(this, SuiviTPLib.Helpers.MvvmMessengerHelper.SUIVITP_ERROR_MESSAGE) { ErrorMessage = message }, SUIVITP_FACTURE_TOKEN);
            }
        }
        /// <summary>
        /// Records a dispute in three steps. It adds a care entry for the patient dated today,
        /// attaches an observation describing the amounts, then flags the invoice's stored record.
        /// Each step runs only if the one before it succeeded.
        /// </summary>
        private void OnInscritLitige(FseVM f)
        {
            // Item1 of the returned tuple is the client number and Item2 is an amount in cents,
            // which is why it is divided by 100 below.
            var fiche = GetFichePatientMontantFacture(f);
            if (fiche == null)
            {
                Logger.Error("OnInscritLitige : Fiche patient introuvable");
                return;
            }

            // The label shows expected minus recorded: with MontantAttendu 50.00 and Item2 3000,
            // it reads "Litige TP" followed by 20.00 formatted in the current culture's currency.
            Soin1V3 newSoin = new Soin1V3()
            {
                NumeroCabinet = (UInt16)this.CabinetId,
                NumeroClient = (UInt32)fiche.Item1,
                DateDuSoin = DateTime.Now.Date,
                StatutPaiement = ' ',
                LibelleActe = string.Format("Litige TP {0:C}", f.MontantAttendu - (fiche.Item2 / 100m)),
                IsEuro = true
            };
            // The observation is built only after the care entry is added, and it reuses the
            // entry's keys, including NumeroSoin as it stands after Add.
            if (_soin1Service.Add(newSoin))
            {
                var sb = new StringBuilder(1024);
                sb.AppendLine($"Litige sur la facture {f.Numero} du {f.DateFacture?.ToShortDateString()}");
                sb.AppendLine(string.Format("Montant attendu: {0:C}, montant payé: {1:C}", f.MontantAttendu, f.MontantPaye));
                if (f.PartAMO != null)
                {
                    sb.AppendLine(" - Organisme AMO: " + f.OrganismeAMO + " (" + f.OrganismeAMONumero + ")");
                    sb.AppendLine(string.Format("       Montant attendu: {0:C}, montant payé: {1:C}", f.MontantAMOAttendu, f.PartAMO.MontantPaye));
                }
                if (f.PartAMC != null)
                {
                    sb.AppendLine(" - Organisme AMC: " + f.OrganismeAMC + " (" + f.OrganismeAMCNumero + ")");
                    sb.AppendLine(string.Format("       Montant attendu: {0:C}, montant payé: {1:C}", f.MontantAMCAttendu, f.PartAMC.MontantPaye));
                }

                SoinObsV3 newObs = new SoinObsV3()
                {
                    NumeroCabinet = newSoin.NumeroCabinet,
                    NumeroClient = newSoin.NumeroClient,
                    DateDuSoin = newSoin.DateDuSoin,
                    NumeroSoin = newSoin.NumeroSoin,
                    Longueur = (short)sb.Length,
                    Observation = sb.ToString()
                };
                // HasObservation is set and saved only when the observation is stored. A failure
                // here is logged, but the dispute still goes on to the flagging step.
                if (_soinObsService.AddorUpdate(newObs))
                {
                    newSoin.HasObservation = true;
                    _soin1Service.Update(newSoin);
                }
                else
                {
                    Logger.Error("OnInscritLitige : Erreur sur SoinObsService AddorUpdate");
                }

                // The type code picks the cached list to search. "P" uses the FSP records matched
                // on Numero, "D" uses DRE records and any other code uses FSE records, the last
                // two matched on NumeroFSE.
                switch (f.Type.Code)
                {
                    case "P":
                        FspV3 fseFspCaldelix = _lstFichierFspCaldelix.Where(x => x.Numero == f.Numero).FirstOrDefault();
                        if (fseFspCaldelix != null)
                        {
                            fseFspCaldelix.IsInscritLitige = true;
                            if (!CaldelixNetDALManager.FspRepository.Update(fseFspCaldelix))
                            {
                                Logger.Error("OnInscritLitige : Erreur sur FspRepository.Update");
                                // Returning here leaves the view-model flags unset even though the
                                // care entry and observation are already stored.
                                return;
                            }
                        }
                        break;
                    case "D":
                        DreV3 fseDreCaldelix = _lstFichierDreCaldelix.Where(x => x.NumeroFSE == f.Numero).FirstOrDefault();
                        if (fseDreCaldelix != null)
                        {
                            fseDreCaldelix.IsInscritLitige = true;
                            if (!CaldelixNetDALManager.DreRepository.Update(fseDreCaldelix))
                            {
                                Logger.Error("OnInscritLitige : Erreur sur DreRepository.Update");
                                return;
                            }
                        }
                        break;
                    default:
                        FseV3 fseEntity = _lstFichierFseCaldelix.Where(x => x.NumeroFSE == f.Numero).FirstOrDefault();
                        if (fseEntity != null)
                        {
                            fseEntity.IsInscritLitige = true;
                            if (!CaldelixNetDALManager.FseRepository.Update(fseEntity))
                            {
                                Logger.Error("OnInscritLitige : Erreur sur FseRepository.Update");
                                return;
                            }
                        }
                        break;
                }
                // The view-model state changes last, and also when no stored record was found to
                // flag.
                f.IsFactureEnLitige = true;
                f.StatutFSE = EnumStatutFSE.EnAnomalie;
            }
            else
            {
                // When the care entry cannot be added, nothing else is written and the invoice
                // keeps its status.
                Logger.Error("OnInscritLitige : Erreur sur l'ajout d'un soin SoinService Add");
            }

        }
        #endregion

    }
}

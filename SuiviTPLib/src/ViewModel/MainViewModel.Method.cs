/*
 * Finds RSP files in cabinet receive folders, parses them, and turns each parsed file into
 * per-invoice header records saved against its Sesam file record. It also refreshes cabinet and
 * payment-centre statistics, copies or deletes RSP files, and filters the displayed RSP list by
 * invoice payment status. AnalyseRspModuleAsync builds full paths from the Sesam file list and
 * hands them to _rspManager. ConvertRspFilesToFactures then matches the parsed results back to the
 * Sesam records by file name before writing to the database. Long operations set IsBusy around
 * their awaits, and UI-bound collections are replaced inside Dispatcher.ExecOnDispatcher.
 * SearchFiltreStatutFacture narrows whatever list ListeFichierRspToDisplay currently holds.
 */
using CaldelixNetDAL;
using CyvelixRegManager.Contract;
using CyvelixRegManager.Contract.ServicesObjetsMetiers.V3;
using CyvelixRegManager.ServicesObjetsMetiers;
using PeltaTro.EntitiesV1;
using PeltaTro.EntitiesV3;
using PeltaTro.EntitySV;
using PeltaTro.Noemie;
using Cyvelix.CalbeVo.Helper;
using Cyvelix.CalbeVo.Service;
using PeltaTro.Noemie;
using PeltaTro.Wrapper;
using CyvelixRegManager;
using CyvelixRegManager.ServiceManagers;
using SuiviTPLib.Logging;
using SuiviTPLib.Models;
using SuiviTPLib.Properties;
using SuiviTPLib.Service;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using JCFrameworkUILib._Base;
using JCFrameworkUILib;
using SuiviTPLib.Common;

namespace SuiviTPLib.ViewModel
{
    public partial class MainViewModel : ViewModelBase
    {
        #region Methodes

        /// <summary>
        /// Builds one receive-folder path for each RSP Sesam file whose cabinet was found, doing
        /// this on a worker thread, then converts all paths in one batch while reporting progress
        /// through _progressHandler. Every path has the form
        /// PathBtrieve\IRIS\cab{_cabinetId}\rcv\{NomFichier}, so all paths use the single
        /// _cabinetId field.
        /// </summary>
        private async Task<List<RspFileSV>> AnalyseRspModuleAsync()
        {
            var rspFiles = new List<string>();
            // The list is filled inside Task.Run and read only after the await, so every worker
            // write is finished before conversion starts.
            await Task.Run(() =>
            {
                var lstFilecabinetExist = _fichierSesamV3Service.GetFichierSesamFromExistingFolder().Where(pp => pp.GetTypeConsolide() == TypeConsolide.RSP && pp.CabinetTrouve).ToList();
                lstFilecabinetExist.ForEach(x => rspFiles.Add($"{CaldelixNetDALManager.PathBtrieve}\\IRIS\\cab{_cabinetId}\\rcv\\{x.NomFichier}"));
            });

            // CancellationToken.None means the batch conversion cannot be cancelled once it has
            // started.
            var results = await _rspManager.ConvertListFilesAsync(rspFiles, CancellationToken.None, _progressHandler);

            return results;
        }

        /// <summary>
        /// Synchronous counterpart that takes explicit paths. No progress handler is passed, so
        /// nothing is reported.
        /// </summary>
        public List<RspFileSV> TestAnalyseRsp(List<string> listeFile)
        {
            return _rspManager.ConvertFiles(listeFile, CancellationToken.None);
        }

        /// <summary>
        /// For each Sesam record, finds its parsed RSP by exact file name. It copies the mandataire
        /// and destinataire numbers and the transfer totals onto the record, and builds one
        /// HeaderFactureRspV3 for each L102 invoice, together with its raw lines. The record is
        /// saved with status "O" only when every built header's Facture is valid. All returns true
        /// on an empty list, so a matched file with no invoices is also marked. A failure on one
        /// file is logged, and the loop moves on to the next file.
        /// </summary>
        private void ConvertRspFilesToFactures(List<FichierSesamV3> lstFichierSesam, List<RspFileSV> lstRsp)
        {
            #region Variables
            var _position = 0;
            int progressPercentage = 0, lastProgressPercentage = 0, _totalFichiers = lstFichierSesam.Count;
            var listeFileError = new List<string>();
            #endregion
            foreach (var x in lstFichierSesam)
            {
                try
                {
                    #region Progression traitement
                    if (_progressHandler != null)
                    {
                        _position++;
                        // Integer percentage. For example, the 3rd of 8 files gives 3*100/8 = 37.
                        // The division is safe because this line runs only inside the loop, so
                        // _totalFichiers is at least 1.
                        progressPercentage = _position * 100 / _totalFichiers;
                        // A report is sent only when the whole-number percentage rises. With more
                        // than 100 files, several files therefore share one report, and the last
                        // file always reports 100.
                        if (progressPercentage > lastProgressPercentage)
                        {
                            lastProgressPercentage = progressPercentage;
                            _progressHandler.Report(lastProgressPercentage);
                        }
                    }
                    #endregion

                    // SingleOrDefault throws if two parsed files share this name; the outer catch
                    // then logs and skips this record. A record with no parsed match is left
                    // untouched.
                    var rspFile = lstRsp.Where(y => y.Name.Equals(x.NomFichier)).SingleOrDefault();
                    if (rspFile != null)
                    {
                        var ListeHeaderFacture = new List<HeaderFactureRspV3>();

                        #region Gestion MandataireDestinataire
                        uint numeroMandataire;
                        // The file must contain exactly one L020 line for this to succeed. With
                        // none, reading the number from the null result throws into the outer
                        // catch; with several, SingleOrDefault throws. A non-numeric value does
                        // not throw: TryParse leaves 0.
                        uint.TryParse(rspFile.GetLines<L020_Mandataire>().SingleOrDefault().NumeroMandataire, out numeroMandataire);
                        x.NumeroMandataire = numeroMandataire;
                        uint numeroDestinataire;
                        uint.TryParse(rspFile.GetLines<L040_Destinataire>().SingleOrDefault().NumeroDestinataireReglement, out numeroDestinataire);
                        x.NumeroDestinataire = numeroDestinataire;
                        #endregion
                        // Reset before the amounts are added up, so processing the same record
                        // again does not add to a total from an earlier run.
                        x.MontantVirement = 0;
                        var lstVirements = rspFile.GetLines<L071_DateCompta_RefVirement>().ToList();
                        // The transfer count is stored as a 16-bit value.
                        x.NombreVirements = (Int16)lstVirements.Count;

                        #region Boucle sur les virements
                        // idxFacture keeps counting across all transfers of the file, so each
                        // invoice gets an index unique within the file. idxVirement is the
                        // position of the current transfer, starting at 0.
                        short idxVirement = 0, idxFacture = 0;
                        foreach (var virement in lstVirements)
                        {
                            // On cumul le montant du virament 
                            var mntVirement =
                                (virement.ControlLine != null ? (virement.ControlLine as L990_Controle).CumulMontantNivInfSigne : 0);

                            // After the loop, DateVirement holds the last transfer's date, while
                            // the two labels keep the first non-empty values seen.
                            x.DateVirement = virement.DateComptaVirement;
                            x.MontantVirement += mntVirement;
                            x.LibelleVirement1 = string.IsNullOrEmpty(x.LibelleVirement1) ? virement.Ligne1 : x.LibelleVirement1;
                            x.LibelleVirement2 = string.IsNullOrEmpty(x.LibelleVirement2) ? virement.Ligne2 : x.LibelleVirement2;
                            // With several transfers, payer and emitter type are overwritten by
                            // each transfer that has a label, or by each transfer seen once the
                            // running total (including this transfer) is non-zero. The last such
                            // transfer therefore wins. With a single transfer, these fields are
                            // not set here.
                            if (lstVirements.Count > 1)
                            {
                                if (!string.IsNullOrWhiteSpace(virement.LibelleVirement) ||
                                    x.MontantVirement != 0M)
                                {
                                    x.OrganismePayeur = virement.OrganismePayeur;
                                    x.TypeEmetteur = ((FichierRSPBase)rspFile.Header).TypeEmetteur;
                                }
                            }
                            #region Boucle sur les factures
                            foreach (var retour in virement.GetLines<L081_TypeRetour_LieuExec>())
                            {
                                retour.GetLines<L102_Facture>().ForEach(f =>
                                {
                                    // MontantVirement on each header is this transfer's own
                                    // amount, not the file's running total. A non-numeric invoice
                                    // number becomes 0, and a missing invoice or lot date becomes
                                    // DateTime.MinValue.
                                    var header = new HeaderFactureRspV3
                                    {
                                        NumeroFichier = x.NumeroFichier,
                                        Cabinet = x.NumeroCabinet,
                                        IndexFacture = idxFacture++,
                                        IndexVirementDansRSP = idxVirement,
                                        LibelleVirement1 = virement.Ligne1,
                                        LibelleVirement2 = virement.Ligne2,
                                        MontantVirement = mntVirement,
                                        Retour = new RetourRsp { TypeRSP = retour.TypeRSP, NumeroLieuExec = retour.IdentifiantLieuExec },
                                        Facture = new FactureRsp
                                        {
                                            NumeroFacture = uint.TryParse(f.NumeroFacture, out uint num) ? num : (uint)0,
                                            DateFacture = f.DateFacture ?? DateTime.MinValue,
                                            TypeFacture = f.TypeFacture,
                                            NumeroLot = f.NumeroLot,
                                            DateLot = f.DateCreationLot ?? DateTime.MinValue,
                                            TypeTraitementAMC = f.TraitementAMC,
                                            NatureAssurance = f.NatureAssurance
                                        }
                                    };
                                    // Line numbering restarts at 0 for each invoice.
                                    var idxLigne = 0;
                                    header.Lignes = new List<LigneFactureRspV3>();
                                    f.Children.ForEach(l =>
                                    {
                                        var ligneHeader = new LigneFactureRspV3
                                        {
                                            NumeroFichier = header.NumeroFichier,
                                            Cabinet = header.Cabinet,
                                            IndexFacture = header.IndexFacture,
                                            IndexLigne = (short)idxLigne++,
                                            TypeLigneFacture = (short)l.TypeLigne,
                                        };
                                        // Array.Copy does not allocate, so DatasLigne must already
                                        // exist with room for Datas.Length elements. Otherwise the
                                        // exception reaches the outer catch, and the whole file is
                                        // skipped.
                                        Array.Copy(l.Datas.ToArray(), ligneHeader.DatasLigne, l.Datas.Length);
                                        header.Lignes.Add(ligneHeader);
                                    });
                                    ListeHeaderFacture.Add(header);
                                });
                            }
                            #endregion
                            // Incremented only after all of this transfer's invoices are built, so
                            // every header from one transfer shares the same index.
                            idxVirement++;
                        }
                        #endregion
                        #region Mise à jour dans la BD

                        // A failed database update is caught here, so it skips the logging catch
                        // below; only the file name is collected in listeFileError.
                        try
                        {
                            if (ListeHeaderFacture.All(f => f.Facture.IsValid))
                            {
                                x.StatutRspTraitement = "O";
                                CaldelixNetDALManager.FichierSesamRepository.Update(x);
                            }
                        }
                        catch (Exception)
                        {
                            listeFileError.Add(x.NomFichier);
                        }
                        #endregion
                    }
                }
                catch (Exception e)
                {
                    // This per-file catch keeps one bad file from stopping the rest of the batch.
                    LogExtensions.ErrorException(Logger, $"Erreur sur le traitement du fichier Rsp '{x.NomFichier}'", e);
                }
            }
        }

        /// <summary>
        /// Traitement des tCentresPaiement loggé dans un tout fichier sessam
        /// </summary>
        ///
        public async Task ComUpdateAllTCentrePaiementWithFichierSessamFromCabinetAsync()
        {
            // Uses the same RSP and cabinet-found filter as the analysis, through
            // _fichierSesamService. The payment-centre update receives only the file names, while
            // the SIREN step receives the full records.
            var listRsps = _fichierSesamService.GetFichierSesamFromExistingFolder().Where(pp => pp.GetTypeConsolide() == TypeConsolide.RSP && pp.CabinetTrouve).ToList();
            List<string> listeRspFile = new List<string>();
            foreach (var fileSesamRsp in listRsps)
            {
                listeRspFile.Add(fileSesamRsp.NomFichier);
            }
            // Both service calls run one after the other on a worker thread. The cabinet
            // statistics refresh starts only after both have finished.
            await Task.Run(async () =>
            {
                await _fichierSesamComService.ComUpdateAllTCentrePaiementWithFichierSessamFromCabinetAsync(listeRspFile);
                _tPtCabinetNoSIRENService.ComAddTCabinetNoSIRENFromFichierSesam(listRsps);
            });
            var cabinetStatService = new RspCabinetStatService();
            await cabinetStatService.UpdateStatRspCabinetAsync();
        }

        public async Task ComUpdateAllTCentrePaiementWithFichierSessamAsync()
        {
            // IsBusy covers the payment-centre update, the cabinet additions and the statistics
            // refresh, which are awaited one after another in that order.
            IsBusy = true;
            // Task Mise à jour des cabinet depuis les fichiers sessam
            var cntTCentrePaiementsUpdated = await _rspManager.ComUpdateAllTCentrePaiementWithFichierSessamAsync();
            var cntTCabinetsAdded = await _rspManager.ComAddTCabinetFromFichierSesamAsync();
            // Task Initian Statistique tcabinetsatst
            var cabinetStatService = new RspCabinetStatService();
            await cabinetStatService.UpdateStatRspCabinetAsync();
            IsBusy = false;
        }

        /// <summary>
        /// Initialiser les statistiques dans la table TRSPCENTRAUXPAIEMENTSTATS
        /// </summary>
        public void CreateStatRspCentrauxPaiement()
        {
            var service = new RspCentralPaiementStatService();
            // The returned task is not awaited, so this method returns before the statistics have
            // been written.
            service.UpdateStatRspCentralAsync();
        }

        /// <summary>
        /// Initialiser les statistiques dans la table TRSPCABINETSTATS
        /// </summary>
        public async Task UpdateStatRspCabinetAsync()
        {
            // IsBusy is set around the awaited refresh so the view can show activity while it
            // runs.
            IsBusy = true;
            var service = new RspCabinetStatService();
            await service.UpdateStatRspCabinetAsync();
            IsBusy = false;
        }

        /// <summary>
        /// Copie des rsp depuis les cabinets et les TP vers le folder RSP
        /// </summary>
        public void CopyRspToRspFolderAction()
        {
            // At least one SelectableFolderVM must be present in Files before copying. If there is
            // none, an error is shown and the method stops.
            if (Files.OfType<SelectableFolderVM>().FirstOrDefault() == null)
            {
                ShowMessageError("Choisir le dossier de synchronisation");
                return;
            }

            // The transfer runs synchronously inside the dispatcher action, so the UI thread is
            // held until it returns. IsBusy is set to true and back to false within that same
            // action.
            Dispatcher.ExecOnDispatcher(() =>
            {
                IsBusy = true;
                var result = CaldelixNetDALManager.TRspFichierHistoService.TransferFichierSivToRspHisto();
                IsBusy = false;
                ShowMessageInfo("Réussi");
            });


        }

        public async Task CopyTPOnlyToFolderAsync(Func<string, string> mapper)
        {
        }

        public async Task AnalyseCompleteFactureFolderAsync(int noLot, DateTime dDebut, DateTime dFin, Func<string, string> mapper)
        {
        }


        public async Task ExecuteCopyExeRspToolSendToRsp()
        {
            // Reads the script template from the log exe directory and replaces the literal
            // Cyvelix.Exe.exe with _logExeFile. It writes the result as a "Change."-prefixed copy,
            // runs that copy in a separate unloadable domain, and then deletes it.
            string filePath = Path.Combine(_logExeDirectory, EntitySettings.CopyRecouvRspToReseau);
            string text = File.ReadAllText(filePath);
            text = text.Replace("Cyvelix.Exe.exe", _logExeFile);

            //Saving the text to file again
            string newFile = Path.Combine(_logExeDirectory, "Change." + EntitySettings.CopyRecouvRspToReseau);
            File.WriteAllText(newFile, text);

            // The copy was just written, so this branch is the normal path. The else message names
            // the template path, not the copy.
            if (File.Exists(newFile))
            {
                // The using block disposes the context after the await, so the domain is released
                // before the temporary file is deleted.
                using (AppDomainHelper.UnloadingAssemblyContext context = new AppDomainHelper.UnloadingAssemblyContext(_logExeDirectory))
                {
                    await context.Domain.ExecuteClassMethodAsync(_setupPath, newFile);
                }
                File.Delete(newFile);
            }
            else
                ShowMessageInfo($"{filePath} n'existe pas!");
        }

        public async Task SupprimerAsync()
        {
            IsBusy = true;
            // Each selected row is resolved back to its Sesam record by cabinet and file number.
            // The list is searched again only if at least one file was deleted.
            var listFilesSelected = ListeFichierRspToDisplay.Where(r => r.FichierRspSesamSelected.Selected).Select(rsp => _fichierSesamService.GetByKey(rsp.FichierRspSesamSelected.Cabinet, rsp.FichierRspSesamSelected.NumeroFichier)).ToList();
            if (listFilesSelected.Count > 0)
            {
                await _fichierSesamService.SupprimeAllFilesFromFichierSesamAsync(listFilesSelected);
                SearchRspAction();
            }
            IsBusy = false;
        }

        public void Dispose()
        {
            // Logger is the static LoggerHelper.Logger, so disposing it here affects every user of
            // that shared instance.
            IsCanceled = true;
            Logger.Dispose();
        }

        #region Methode des commandes
        private void ExecuteSelectAll(object p)
        {
            // _pendingSelectAll blocks nested calls while the rows are being changed. CanSelectAll
            // also returns false during that time.
            if (!_pendingSelectAll)
            {
                _pendingSelectAll = true;
                // The as-cast gives null for a collection that does not implement
                // IReadOnlyCollection<RspVM>. ObservableCollection does implement it, so a
                // non-null list is walked.
                var lstRspVMs = ListeFichierRspToDisplay as IReadOnlyCollection<RspVM>; ;
                // The command parameter must be a bool; null or any other type throws on this
                // cast.
                var isSelect = (bool)p;
                if (lstRspVMs != null)
                {
                    foreach (var x in lstRspVMs)
                    {
                        x.Selected = isSelect;
                        // Deselecting also clears every invoice header of the row, while selecting
                        // leaves the headers as they were.
                        if (!isSelect)
                        {
                            foreach (var header in x.FacturesRsp)
                            {
                                header.Selected = false;
                            }
                        }
                    }
                }
                _pendingSelectAll = false;

            }
        }
        private bool CanSelectAll(object arg)
        {
            return ListeFichierRspToDisplay != null && ListeFichierRspToDisplay.Any() && !_pendingSelectAll;
        }

        public void SearchRspFiltreAction(string period, string codeAxe, string typeFichier,
            int etatPaiementFacture)
        {
            // Replaces the displayed RSP list on the UI thread. It then raises
            // ListeHeaderRspToDisplay so bindings to the invoice list read it again.
            Dispatcher.ExecOnDispatcher(
                    () =>
                    {
                        ListeFichierRspToDisplay =
                            GetFichierRspSesamFilteredRspFilteredWithParams(period, codeAxe, typeFichier, etatPaiementFacture);
                        RaisePropertyChanged(
                            () => ListeHeaderRspToDisplay);
                    });
        }

        private void SearchFiltreStatutFacture()
        {
            // The filter runs only in detail mode, with a non-empty list and a chosen status code.
            // Each recognised code builds a new list of matching rows and assigns it, and any
            // other code leaves the list unchanged.
            try
            {
                Dispatcher.ExecOnDispatcher(() =>
                {
                    if (ListeFichierRspToDisplay != null && ListeFichierRspToDisplay.Count() > 0 && SelectRspValueFiltreStatutFacture != null && SelectDetail)
                    {
                        // Keeps a file only if all of these hold: it has an invoice whose return
                        // type is not "03"; the AMO/AMC paid and requested sums over those
                        // invoices are all zero; it carries file type F or FD; and no invoice has
                        // AMO or AMC payment state F, R, P or D.
                        if (SelectRspValueFiltreStatutFacture == "FDEPOSEE")
                        {
                            var NewListeRspToDisplay = new List<RspVM>();
                            foreach (var elem in ListeFichierRspToDisplay)
                            {
                                RspVM rspValue = new RspVM();
                                // Sum over nullable amounts skips nulls and gives 0 when every
                                // value is null. For example, two invoices without a PartAMO give
                                // an AMO sum of 0.
                                if (elem.FacturesRsp.Where(fa => fa.Retour.TypeRSP != "03").FirstOrDefault() != null
                                    && elem.FacturesRsp.Where(fa => fa.Retour.TypeRSP != "03")
                                                       .Sum(s => s.PartAMO?.MontantPayeAMOSigne) == 0
                                        && elem.FacturesRsp.Where(fa => fa.Retour.TypeRSP != "03")
                                                           .Sum(s => s.PartAMC?.MontantPayeAMCSigne) == 0
                                        && elem.FacturesRsp.Where(fa => fa.Retour.TypeRSP != "03")
                                                           .Sum(s => s.PartAMO?.MontantDemandeAMO) == 0
                                        && elem.FacturesRsp.Where(fa => fa.Retour.TypeRSP != "03")
                                                           .Sum(s => s.PartAMC?.MontantDemandeAMC) == 0
                                        && elem.TypeFichier.Any(p => p.Code == "F" || p.Code == "FD")
                                        && elem.FacturesRsp.Where(r => r.PartAMO?.EtatPaiementAMO == "F").ToList()?.Count == 0
                                        && elem.FacturesRsp.Where(r => r.PartAMO?.EtatPaiementAMO == "R").ToList()?.Count == 0
                                        && elem.FacturesRsp.Where(r => r.PartAMO?.EtatPaiementAMO == "P").ToList()?.Count == 0
                                        && elem.FacturesRsp.Where(r => r.PartAMO?.EtatPaiementAMO == "D").ToList()?.Count == 0
                                        && elem.FacturesRsp.Where(r => r.PartAMC?.EtatPaiementAMC == "F").ToList()?.Count == 0
                                        && elem.FacturesRsp.Where(r => r.PartAMC?.EtatPaiementAMC == "R").ToList()?.Count == 0
                                        && elem.FacturesRsp.Where(r => r.PartAMC?.EtatPaiementAMC == "P").ToList()?.Count == 0
                                        && elem.FacturesRsp.Where(r => r.PartAMC?.EtatPaiementAMC == "D").ToList()?.Count == 0 && elem.FacturesRsp.Where(r => r.PartAMC?.EtatPaiementAMC == "R").ToList()?.Count == 0)
                                {
                                    rspValue = elem;
                                    NewListeRspToDisplay.Add(rspValue);
                                }
                            }
                            // A new collection is assigned so the setter raises change
                            // notification. The filter always starts from whatever list is
                            // current.
                            ListeFichierRspToDisplay = new ObservableCollection<RspVM>(NewListeRspToDisplay);
                        }
                        // Same shape as the previous filter, but all four sums must be strictly
                        // positive. Payment state F is allowed here, while R, P and D are still
                        // excluded.
                        if (SelectRspValueFiltreStatutFacture == "FDESTOCK")
                        {
                            var NewListeRspToDisplay = new List<RspVM>();
                            foreach (var elem in ListeFichierRspToDisplay)
                            {
                                RspVM rspValue = new RspVM();
                                if (elem.FacturesRsp.Where(fa => fa.Retour.TypeRSP != "03").FirstOrDefault() != null
                                    && elem.FacturesRsp.Where(fa => fa.Retour.TypeRSP != "03")
                                                       .Sum(s => s.PartAMO?.MontantPayeAMOSigne) > 0
                                        && elem.FacturesRsp.Where(fa => fa.Retour.TypeRSP != "03")
                                                           .Sum(s => s.PartAMC?.MontantPayeAMCSigne) > 0
                                        && elem.FacturesRsp.Where(fa => fa.Retour.TypeRSP != "03")
                                                           .Sum(s => s.PartAMO?.MontantDemandeAMO) > 0
                                        && elem.FacturesRsp.Where(fa => fa.Retour.TypeRSP != "03")
                                                           .Sum(s => s.PartAMC?.MontantDemandeAMC) > 0
                                        && elem.TypeFichier.Any(p => p.Code == "F" || p.Code == "FD")
                                        && elem.FacturesRsp.Where(r => r.PartAMO?.EtatPaiementAMO == "R").ToList()?.Count == 0
                                        && elem.FacturesRsp.Where(r => r.PartAMO?.EtatPaiementAMO == "P").ToList()?.Count == 0
                                        && elem.FacturesRsp.Where(r => r.PartAMO?.EtatPaiementAMO == "D").ToList()?.Count == 0
                                        && elem.FacturesRsp.Where(r => r.PartAMC?.EtatPaiementAMC == "R").ToList()?.Count == 0
                                        && elem.FacturesRsp.Where(r => r.PartAMC?.EtatPaiementAMC == "P").ToList()?.Count == 0
                                        && elem.FacturesRsp.Where(r => r.PartAMC?.EtatPaiementAMC == "D").ToList()?.Count == 0 
                                        && elem.FacturesRsp.Where(r => r.PartAMC?.EtatPaiementAMC == "R").ToList()?.Count == 0)
                                {
                                    rspValue = elem;
                                    NewListeRspToDisplay.Add(rspValue);
                                }
                            }
                            ListeFichierRspToDisplay = new ObservableCollection<RspVM>(NewListeRspToDisplay);
                        }
                        // Keeps F or FD files with an invoice whose return type is not "03" and at
                        // least one invoice in AMO or AMC state F. Amounts are not checked.
                        if (SelectRspValueFiltreStatutFacture == "FDEPOSEESTOCK")
                        {
                            var NewListeRspToDisplay = new List<RspVM>();
                            foreach (var elem in ListeFichierRspToDisplay)
                            {
                                RspVM rspValue = new RspVM();
                                if (elem.FacturesRsp.Where(fa => fa.Retour.TypeRSP != "03").FirstOrDefault() != null
                                    && elem.TypeFichier.Any(p => p.Code == "F" || p.Code == "FD")
                                        && ((elem.FacturesRsp.Where(r => r.PartAMO?.EtatPaiementAMO == "F").ToList()?.Count > 0)
                                        || (elem.FacturesRsp.Where(r => r.PartAMC?.EtatPaiementAMC == "F").ToList()?.Count > 0)))
                                {
                                    rspValue = elem;
                                    NewListeRspToDisplay.Add(rspValue);
                                }
                            }
                            ListeFichierRspToDisplay = new ObservableCollection<RspVM>(NewListeRspToDisplay);
                        }
                    }
                });
            }
            catch (Exception e)
            {
                // The message names the selected file, or is left blank after the prefix when no
                // file is selected.
                Logger.ErrorException("Erreur lors de l'ouverture du fichier rsp selectionné " + SelectedFileRsp?.NomFichier, e);
                ShowMessageWarning("Erreur lors de l'ouverture du fichier rsp selectionné " + SelectedFileRsp?.NomFichier + " : " + e.Message);
            }
        }
        #endregion
       
        #endregion
    }
}

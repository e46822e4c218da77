/*
 * Loads the practice's billing data and turns it into view-model collections. FSE and standalone
 * DRE files are read from the cabinet's fse and dre folders through the FSE manager, and RSP
 * return files through the RSP manager. The results feed the invoice, withholding and one-off
 * payment lists. The readers are asynchronous, but each caller blocks on the task, so a method
 * returns only after every file is converted, reporting progress through _progressHandler.
 * GetFichiersDRESeules reads _lstFichierDreCaldelix and _listeFichierFSE as already loaded,
 * GestionFactures reads _listeFichierFSE and _listeFichierDRE, and the withholding and payment
 * builders read _listeFichierRSP580.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using PeltaTro;
using PeltaTro.EntitiesV3;
using PeltaTro.EntitySV;
using PeltaTro.GroupeB2;
using CalbeVo;
using BeldaZo.Manager;
using BeldaZo.Manager.Abstract;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SuiviTPLib.Logging;
using SuiviTPLib.Helpers;
using CaldelixNetDAL;
using SuiviTPLib.Models;

namespace SuiviTPLib.ViewModel
{
    /// <summary>
    /// This class contains properties that a View can data bind to.
    /// <para>
    /// Use the <strong>mvvminpc</strong> snippet to add bindable properties to this ViewModel.
    /// </para>
    /// <para>
    /// You can also use Blend to data bind with the tool's support.
    /// </para>
    /// <para>
    /// See http://www.galasoft.ch/mvvm
    /// </para>
    /// </summary>
    public partial class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Reads the cabinet's FSE records, converts the matching files and keeps the ones billed
        /// under this practice with third-party payment. As a side effect, _lstFichierFseCaldelix
        /// is left holding only the records with a positive lot number.
        /// </summary>
        private List<FseFileSV> GetFichierFSE()
        {
            try
            {
                _lstFichierFseCaldelix = CaldelixNetDAL.CaldelixNetDALManager.FseRepository.GetAllFse(CabinetId);
                // Records with a NumeroLOT of zero or less are dropped before any file is read, so
                // their files are never opened.
                _lstFichierFseCaldelix = _lstFichierFseCaldelix.Where(x => x.NumeroLOT > 0).ToList();
                // Each name is NumeroFSE padded to nine digits followed by "00.fse" under
                // IRIS\cab{id}\fse. For example, FSE 42 gives 00000004200.fse.
                var fileNames = _lstFichierFseCaldelix.Select(x => $"{CaldelixNetDAL.CaldelixNetDALManager.PathBtrieve}\\IRIS\\cab{_cabinetId}\\fse\\{x.NumeroFSE:000000000}00.fse").ToList();
                // Task.Run plus Wait blocks the calling thread until every file is converted, and
                // CancellationToken.None means the read cannot be stopped. A reader failure
                // surfaces from Wait as an AggregateException and reaches the catch below.
                var fseTask = Task.Run(async () => { return await _fseManager.ConvertListFilesAsync(fileNames, CancellationToken.None, _progressHandler); });
                fseTask.Wait();
                // A file is kept only when it is billed under _numeroPS and TPAMO or TPAMC is set.
                // A file with neither flag is left out.
                return fseTask.Result.Where(x => x.NumeroFacturationPS == _numeroPS && (x.TPAMO || x.TPAMC)).ToList();
            }
            catch(Exception ex)
            {
                Logger.ErrorException("Erreur sur la lecture des fichiers FSE.", ex);
                // Any failure discards everything read so far, so callers get an empty list rather
                // than a partial one.
                return new List<FseFileSV>();
            }
        }

        /// <summary>
        /// Returns the DRE files that have no matching FSE. These are records with TypeDRE 0 whose
        /// NumeroFSE matches no NumeroFacture in _listeFichierFSE, and whose AMC data passes the
        /// check below.
        /// </summary>
        private List<FseFileSV> GetFichiersDRESeules()
        {
            try
            {
                // Each candidate DRE is checked against every loaded FSE, so the cost grows with
                // the product of the two list sizes.
                var listDreFiles = _lstFichierDreCaldelix.Where(d => d.TypeDRE == 0 && !_listeFichierFSE.Any(f => f.NumeroFacture == d.NumeroFSE)).ToList();
                // Same naming scheme as the FSE files, but in the dre folder with a .dre
                // extension.
                var fileNames = listDreFiles.Select(x => $"{CaldelixNetDAL.CaldelixNetDALManager.PathBtrieve}\\IRIS\\cab{_cabinetId}\\dre\\{x.NumeroFSE:000000000}00.dre").ToList();
                var fseTask = Task.Run(async () => { return await _fseManager.ConvertListFilesAsync(fileNames, CancellationToken.None, _progressHandler); });
                fseTask.Wait();

                // Only the practice number is checked here. Unlike GetFichierFSE, the TPAMO and
                // TPAMC flags are not required.
                var lstDre = fseTask.Result.Where(x => x.NumeroFacturationPS == _numeroPS).ToList();
                // A DRE is kept when the third character of the AMC complementary data is 'T'; a
                // DRE without that group or with a shorter zone is left out on its own.
                return lstDre.Where(d => d.Groupes.GetGroupe<G1321_AMC>()?.DonneesComplZone2?.ElementAtOrDefault(2) == 'T').ToList();
            }
            catch (Exception e)
            {
                Logger.ErrorException("Erreur sur la lecture des fichiers DRE seules.", e);
                return new List<FseFileSV>();
            }
        }

        /// <summary>
        /// Reindexe les fichiers Rsp,
        /// Reindexe la base Rsp
        /// </summary>
        void TraitementNewFileRsp()
        {
            try
            {
                // Gets one line for each file that has no converted result. After the loop, these
                // lines are joined into a single message.
                var listeFileError = new List<string>();
                // Only RSP files not yet processed for this practice are loaded here; each one is
                // read, and errors are gathered so the user gets a single message at the end.
                // (Their reindexing belonged to another version's SQL service, not held here.)
                var lstFichierRspCaldelix = CaldelixNetDAL.CaldelixNetDALManager.FichierSesamRepository.GetAllRSP580NonTraite((uint)CabinetId);
                // Holds one path per record, in the same order as lstFichierRspCaldelix.
                var rspFiles = new List<string>();

                // Both passes name a file by its NumeroFichier, so the second pass finds each
                // file the first pass read; a file that could not be read goes on the error list.
                lstFichierRspCaldelix.ForEach(r => {
                    // Afin de palier a l'existance de fichier portant le même numéro (notamment sur l'OD précédemment rencontré)
                    var numFichier = r.NumeroFichier.ToString().PadLeft(9, '0');
                    var rspPath = $@"{CaldelixNetDAL.CaldelixNetDALManager.PathBtrieve}\IRIS\cab{CabinetId}\rsp\{numFichier}00.rsp";
                    rspFiles.Add(rspPath);
                });
                // Blocks until the RSP reader has converted every file. A failure here goes to the
                // outer catch, so no file is checked and no message is sent.
                var rspTask = Task.Run(async () => { return await _rspManager.ConvertListFilesAsync(rspFiles, CancellationToken.None, _progressHandler); });
                rspTask.Wait();
                int i = 0;
                int total = lstFichierRspCaldelix.Count;
                // The value passed in is not used. Each call pre-increments i and reports i/total
                // as a percentage, so the 3rd of 12 files reports 25 and the last reports 100.
                // With no records the loop never runs, so no division by zero takes place.
                void SetProgress(int value)
                {
                    _progressHandler?.Report((int)(((double)++i / total) * 100));
                }

                var lstRsp = rspTask.Result;
                lstFichierRspCaldelix.ForEach(r => {
                    RspFileSV fichierCourantSv = null;
                    try
                    {
                        var numFichier = r.NumeroFichier.ToString().PadLeft(9, '0');
                        // The path must be built exactly like the paths passed to the RSP reader,
                        // nine digits padded with zeros and then "00.rsp", because Find compares
                        // the file names. For example, file 1234 becomes 00000123400.rsp.
                        var rspPath = $@"{CaldelixNetDAL.CaldelixNetDALManager.PathBtrieve}\IRIS\cab{CabinetId}\rsp\{numFichier}00.rsp";
                        // Find returns the first converted file whose Name matches this path's
                        // file name, or null when none does.
                        fichierCourantSv = lstRsp.Find(f => f.Name == System.IO.Path.GetFileName(rspPath));
                        // A file that could not be read, or whose path does not match, is reported
                        // to the user instead of stopping the loop, so the remaining files are
                        // still read.
                        if (fichierCourantSv == null)
                        {
                            listeFileError.Add($"numéro du PS : {NumeroPS}, Date de création : {r.DateCreation}, numéro de fichier {r.NumeroFichier}");
                            // This return leaves only the current lambda call, like continue, so
                            // the loop goes on to the next record.
                            return;
                        }
                        fichierCourantSv = null;
                    }
                    catch (Exception ex)
                    {
                        // A file that throws is logged here but not added to listeFileError, so
                        // the user's message lists only files with no result.
                        Logger.ErrorException($@"Erreur sur le traitement du fichier Rsp '{r.NumeroFichier}'.", ex);
                    }
                    finally
                    {
                        fichierCourantSv = null;
                        // Running in finally means progress advances once per record, whether the
                        // file was found, missing or failed, including the early return above.
                        SetProgress(0);
                    }
                   
                });
                if (listeFileError.Count > 0)
                {
                    // Aggregate without a seed throws on an empty list, which is why the Count
                    // check above is needed. Entries are separated by new lines.
                    string mssg = "Erreur sur le traitement des fichiers rsp : " + Environment.NewLine + listeFileError.Aggregate((s, s1) => s + Environment.NewLine + s1);
                    // The message goes out with SUIVITP_VIREMENT_TOKEN, so only recipients
                    // registered with that token receive it.
                    Messenger.Default.Send(new SuiviTPErrorMessage(this, MvvmMessengerHelper.SUIVITP_ERROR_MESSAGE) { ErrorMessage = mssg }, SUIVITP_VIREMENT_TOKEN);
                }

            }
            catch (Exception ex)
            {
                Logger.ErrorException("Erreur sur le traitement des nouveaux fichiers Rsp.", ex);
            }
        }



        /// <summary>
        /// Liste les fichiers RSP 580 pour les virements
        /// 590, 581, 582, 584, 585 (rejets, paiements partiels...)
        /// </summary>
        /// <returns></returns>
        private List<RspVM> GetFichierRSP()
        {
            // There is no outer try here, so a failure in GetAllRSP580 or in building a reference
            // propagates to the caller. Only the per-file invoice lookup is caught.
            var lstRspVM = new List<RspVM>();

            var lstFichierRspCaldelix = CaldelixNetDAL.CaldelixNetDALManager.FichierSesamRepository.GetAllRSP580((uint)CabinetId);
            // A null result from the repository gives an empty list.
            if (lstFichierRspCaldelix != null)
            {
                // A file is kept when its recipient number divided by 10 equals NumeroPSValue. A
                // recipient of 0 is kept whatever the practice.
                lstFichierRspCaldelix = lstFichierRspCaldelix.Where(r => r.NumeroDestinataire == 0 || (r.NumeroDestinataire / 10) == NumeroPSValue).ToList();
                lstFichierRspCaldelix.ForEach(r => {
                    // DateTime.MinValue marks a missing date and is turned into null for both
                    // dates.
                    var refVir = new ReferenceVirement
                    {
                        NumeroMandataire = r.NumeroMandataire,
                        MontantVirementSigne = r.MontantVirement,
                        DateEmissionVirement = r.DateVirement == DateTime.MinValue ? (DateTime?)null : r.DateVirement,
                        NumeroFichierRsp = r.NumeroFichier,
                        LibelleVirement = r.LibelleVirement1 + r.LibelleVirement2,
                        DateReceptionVirement = r.DateReceptionVirement == DateTime.MinValue ? (DateTime?)null : r.DateReceptionVirement,
                    };
                    // "OC" and "CS" emitters use OrganismePayeur, falling back to
                    // LibelleVirement1. Organism numbers longer than two characters that start
                    // with "01" use LibelleVirement1, falling back to the number, and keep only
                    // LibelleVirement2 as the label. Any other emitter shows the raw organism
                    // number.
                    if (r.TypeEmetteur == "OC" || r.TypeEmetteur == "CS")
                    {
                        refVir.OrganismePayeur = string.IsNullOrWhiteSpace(r.OrganismePayeur) 
                                                    ? r.LibelleVirement1 
                                                    : r.OrganismePayeur;
                    }
                    else if (!string.IsNullOrWhiteSpace(r.NumeroOrganisme)
                        && r.NumeroOrganisme.Length > 2 && r.NumeroOrganisme.Substring(0, 2) == "01")
                    {
                        refVir.OrganismePayeur = string.IsNullOrWhiteSpace(r.LibelleVirement1)
                                                    ? r.NumeroOrganisme
                                                    : r.LibelleVirement1;
                        refVir.LibelleVirement = r.LibelleVirement2;
                    }
                    else
                    {
                        refVir.OrganismePayeur = r.NumeroOrganisme;
                    }
                    // The null-conditional is needed because the chosen payer can be null when its
                    // source fields are.
                    refVir.OrganismePayeurSansEspace = refVir.OrganismePayeur?.Replace(" ", string.Empty);
                    refVir.OrganismePayeurNumero = r.NumeroOrganisme;

                    var rsp = new RspVM
                    {
                        NumeroPS = r.NumeroDestinataire / 10,
                        NumeroFichier = r.NumeroFichier,
                        NomFichier = r.NomFichier,
                        TypeEmetteur = r.TypeEmetteur,
                        OrganismeEmetteur = r.NumeroOrganisme,
                        ReferenceVirement = refVir,
                        VirementEncaisse = r.VirementEncaisse == 1,
                        NombreVirements = r.NombreVirements

                    };

                    try
                    {
                        // Every invoice header is built with this file's ReferenceVirement, and
                        // CabinetId is narrowed to short for the lookup.
                        rsp.FacturesRsp = CaldelixNetDAL.CaldelixNetDALManager.FichierSesamRepository.GetFacturesFile(r.NumeroFichier, (short)CabinetId).Select(x => new HeaderFactureVM(x, rsp.ReferenceVirement)).ToList();

                        // All is true for an empty list, so a file without invoices enters this
                        // branch too. The inner Any then stops it.
                        if (rsp.FacturesRsp.All(x => x.PartAMO == null))
                        {
                            //On récupère le numero de l'organisme AMC de la facture
                            if (rsp.FacturesRsp.Any(x => x.PartAMC != null))
                            {
                                // Only the first invoice with an AMC part supplies the organism
                                // number for the whole file.
                                var numOrgAMC = rsp.FacturesRsp.Where(x => x.PartAMC != null).First().PartAMC.NumeroAMC;
                                var nomOrgAMC = GetNomOrganismeAMC(numOrgAMC);
                                // The payer shown is replaced only when a name is found for that
                                // AMC number; otherwise the earlier choice stays.
                                if (!string.IsNullOrEmpty(nomOrgAMC))
                                {
                                    rsp.ReferenceVirement.OrganismePayeurNumero = numOrgAMC;
                                    rsp.ReferenceVirement.OrganismePayeur = nomOrgAMC;
                                    rsp.ReferenceVirement.OrganismePayeurSansEspace = nomOrgAMC?.Replace(" ", String.Empty);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error($"Erreur sur recherche des factures du rsp, numéro de fichier {rsp.NomFichier} : {ex.Message}"); 
                        // The file is still added below, with no invoices, so a failed lookup does
                        // not hide the transfer itself.
                        rsp.FacturesRsp = new List<HeaderFactureVM>();
                    }
                        
                    lstRspVM.Add(rsp);
                });
            }
            return lstRspVM;
        }

        /// <summary>
        /// Gestion des factures.
        /// Priorité des statut : Rejete > EnAnomalie > Paye > Encaissé > Envoyé
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<FseVM> GestionFactures()
        {
            
            try
            {
                // Returns null when no FSE list has been loaded, while failures in the catch below
                // return an empty collection.
                if (_listeFichierFSE == null) return null;
                var lstFseVM = GetFSEs(new ObservableCollection<FseFileSV>(_listeFichierFSE), out var lstError, _listeFichierDRE);

                lstFseVM.ForEach(f =>
                {
                    // Rejete applies in two cases. First, when the invoice is not disputed, AMO is
                    // rejected, and AMC is either not third-party or is paid, rejected or
                    // cancelled. Second, when AMC is rejected while AMO is paid or not
                    // third-party, even if the invoice is disputed. The checks run in priority
                    // order, and an invoice that matches none keeps its current StatutFSE.
                    try
                    {
                        //Pour l'instant si une facture est passée en anomalie et n'est pas dans le fichier RSP, elle garde cette anomalie.
                        if ((!f.IsFactureEnLitige && (f.PartAMO?.Statut == EnumStatutFSE.Rejete && (!f.TPAMC || f.PartAMC?.Statut == EnumStatutFSE.Paye || f.PartAMC?.Statut == EnumStatutFSE.Rejete || f.PartAMC?.Statut == EnumStatutFSE.Annule))) || ((f.PartAMO?.Statut == EnumStatutFSE.Paye || !f.TPAMO) && f.PartAMC?.Statut == EnumStatutFSE.Rejete))
                        {
                            f.StatutFSE = EnumStatutFSE.Rejete;
                        }
                        else if (f.IsFactureEnLitige || (f.PartAMO?.Statut == EnumStatutFSE.EnAnomalie || f.PartAMC?.Statut == EnumStatutFSE.EnAnomalie))
                        {
                            // Reached only when Rejete did not apply. A disputed invoice, or
                            // either part in anomaly, gives EnAnomalie.
                            f.StatutFSE = EnumStatutFSE.EnAnomalie;
                        }
                        else if ((!f.TPAMO || f.PartAMO?.Statut == EnumStatutFSE.Paye) && (!f.TPAMC || f.PartAMC?.Statut == EnumStatutFSE.Paye))
                        {
                            // Each part must be either not third-party or paid. For example, an
                            // AMO-only invoice with AMO paid becomes Paye even if PartAMC is null.
                            f.StatutFSE = EnumStatutFSE.Paye;
                        }
                        else if ((!f.TPAMO || f.PartAMO?.Statut == EnumStatutFSE.Encaisse) && (!f.TPAMC || f.PartAMC?.Statut == EnumStatutFSE.Encaisse))
                        {
                            // When both relevant parts are cashed,
                            // UpdateStatutEncaisseOrAnomalieFSE makes the final choice.
                            UpdateStatutEncaisseOrAnomalieFSE(f);
                        }
                    }
                    catch(Exception e)
                    {
                        // A failure leaves the status as it was, and the organism name lookups
                        // below still run for this invoice.
                        Logger.ErrorException($"Erreur sur la gestion des statuts de la factures '{f.Numero}'.", e);
                    }

                    // Organism numbers are replaced by names only when the lookup returns text.
                    // OrganismeAMOSansEspace is set only on the AMO side.
                    if (!String.IsNullOrEmpty(f.OrganismeAMCNumero))
                    {
                        string nomOrgAMC = GetNomOrganismeAMC(f.OrganismeAMCNumero);
                        if (!string.IsNullOrEmpty(nomOrgAMC))
                        {
                            f.OrganismeAMC = nomOrgAMC;
                        }
                    }
                    if (!String.IsNullOrEmpty(f.OrganismeAMONumero))
                    {
                        string nomOrgAMO = GetNomOrganismeAMO(f.OrganismeAMONumero);
                        if (!string.IsNullOrEmpty(nomOrgAMO))
                        {
                            f.OrganismeAMO = nomOrgAMO;
                            f.OrganismeAMOSansEspace = nomOrgAMO.Replace(" ", String.Empty);
                        }
                    }
                });
                // Newest invoice date first, with invoice numbers in descending order among
                // invoices of the same date.
                return new ObservableCollection<FseVM>(lstFseVM.OrderByDescending(x => x.DateFacture).ThenByDescending(x => x.Numero));

            }
            catch(Exception ex)
            {
                Logger.ErrorException("Erreur sur la gestion des Factures.", ex);
                return new ObservableCollection<FseVM>();
            }
        }

        /// <summary>
        /// Permet de Gérer l'affichage des Retenues
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<RetenuePonctuelleVM> GestionRetenues()
        {
            try
            {
                // Keeps the files where any invoice has TypeRSP "05", then takes every invoice of
                // those files. An invoice of another type adds entries only if it carries
                // withholdings.
                var lstFactures = _listeFichierRSP580.Where(x => x.FacturesRsp.Any(f => f.Retour.TypeRSP == "05")).SelectMany(x => x.FacturesRsp).ToList();

                var lst = new List<RetenuePonctuelleVM>();
                lstFactures.ForEach(x => {

                    try
                    {
                        // First throws when no loaded RSP file has this number. The catch below
                        // then logs the error and skips the invoice.
                        var rsp = _listeFichierRSP580.Where(z => z.NumeroFichier == x.NumeroFichier).First();
                        var lstRetenuesFacture = x.Retenues;

                        var commentaire = "";
                        if (x.Commentaires.Any())
                        {
                            // Comments are joined with spaces. Aggregate is reached only when at
                            // least one comment exists, since it throws on an empty sequence.
                            commentaire = x.Commentaires.Select(c => c.Commentaire).Aggregate((c, n) => c + " " + n);
                        }
                        // Adds one entry per withholding, so an invoice without withholdings adds
                        // nothing. A code with no match in the parameter tables gives a null
                        // nature.
                        lstRetenuesFacture.ForEach(y =>
                        {
                            lst.Add(new RetenuePonctuelleVM
                            {
                                ReferenceDette = y.ReferenceDette,
                                NatureDette = ParamSVRepository.NatureOppositionDettes.Where(d => d.Code == y.NatureDette).FirstOrDefault(),
                                NatureOperation = ParamSVRepository.NatureOpeRecuperations.Where(d => d.Code == y.NatureOperationRecuperation).FirstOrDefault(),
                                MontantRetenue = y.MontantSigne,
                                ReferenceVirement = x.Virement,
                                OrganismeEmetteur = rsp.OrganismeEmetteur,
                                Commentaire = commentaire,
                                NumeroFacture = x.Facture.NumeroFacture,
                            });
                        });
                    }
                    catch(Exception ex)
                    {
                        Logger.ErrorException($"Erreur sur la gestion de la retenue du fichier '{x.NumeroFichier}'.", ex);
                    }
                });
                var lstRetenues = new ObservableCollection<RetenuePonctuelleVM>();
                (lst.OrderByDescending(x=>x.ReferenceVirement.DateEmissionVirement)).ToList().ForEach(x => lstRetenues.Add(x));
                return lstRetenues;
            }
            catch (Exception ex)
            {
                Logger.ErrorException("Erreur sur la gestion des Retenues.", ex);
                return new ObservableCollection<RetenuePonctuelleVM>();
            }
        }

        /// <summary>
        /// METHODE OBSELETE VERSION 3 
        /// Permet de Gérer l'affichage des Paiements Ponctuels
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<PaiementPonctuelVM> GestionPaiementsPonctuels()
        {
            try
            {
                // Same selection as the withholdings, but for files that contain an invoice with
                // TypeRSP "03". All invoices of those files are taken.
                var lstFactures = _listeFichierRSP580.Where(x => x.FacturesRsp.Any(f => f.Retour.TypeRSP == "03"))
                                                      .SelectMany(x => x.FacturesRsp).ToList();

                var lst = new List<PaiementPonctuelVM>();
                lstFactures.ForEach(x =>
                {
                    try
                    {
                        // The RSP file is matched on the mandatary number rather than the file
                        // number, so the first file of that mandatary supplies the emitter and
                        // organism number.
                        RspVM rsp = _listeFichierRSP580.Where(z => z.ReferenceVirement.NumeroMandataire == x.Virement.NumeroMandataire).First();
                        // Only the first one-off payment is used. An invoice with none makes First
                        // throw, and the catch logs the error and skips that invoice.
                        var paiement = x.PaiementsPonctuels.First();

                        lst.Add(new PaiementPonctuelVM
                        {
                            NumeroFacture = x.Facture.NumeroFacture,
                            MontantVirement = x.Virement.MontantVirementSigne,
                            MontantPaiement = paiement.MontantPaiement,
                            ReferenceVirement = x.Virement,
                            OrganismeEmetteur = rsp.OrganismeEmetteur,
                            NumeroOrganisme = rsp.ReferenceVirement.OrganismePayeurNumero
                        });
                    }
                    catch (Exception ex)
                    {
                        Logger.ErrorException($"Erreur sur la gestion des paiements ponctuel du fichier '{x.NumeroFichier}'.", ex);
                    }
                });
                var lstPaiements = new ObservableCollection<PaiementPonctuelVM>();
                (lst.OrderByDescending(x => x.ReferenceVirement.DateEmissionVirement)).ToList().ForEach(x => lstPaiements.Add(x));
                return lstPaiements;
            }
            catch (Exception ex)
            {
                Logger.ErrorException("Erreur sur la gestion des paiements ponctuels.", ex);
                return new ObservableCollection<PaiementPonctuelVM>();
            }
        }
    }
}

/*
 * Backs the reconciliation and manual-status commands of the main view model: linking an unmatched
 * SESAM response to an invoice, undoing that link, forcing an invoice to "cashed" or its AMC share
 * to "paid" and back, and requesting a DRE cancellation. Association and forced cashing first ask
 * the user through an MVVM Light messenger message whose callback does the work only on Yes. The
 * other commands act at once. Each change is written through the CaldelixNetDALManager
 * repositories and then reflected either by re-running GetDataCommand or by editing the FseVM in
 * place. Records are found in the cached _lstFichierFspCaldelix, _lstFichierDreCaldelix and
 * _lstFichierFseCaldelix lists, chosen by the invoice type code, and errors go to the view as
 * SuiviTPErrorMessage on the matching token.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using JCFrameworkUILib.MessageBox;
using System.Linq;
using System;
using System.Collections.Generic;
using SuiviTPLib.Models;
using PeltaTro.EntitiesV3;
using CaldelixNetDAL;
using CaldelixNetLib.Converter;
using SuiviTPLib.Helpers;
using SuiviTPLib.Logging;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Threading;

namespace SuiviTPLib.ViewModel
{
    public partial class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Links a response invoice to a candidate invoice after user confirmation, stamping the
        /// SESAM header with the candidate's number.
        /// </summary>
        private void OnAssociate(AssociateCommandParameterVM associateParam)
        {
            // Both the parameter and its two invoices are required; any null leaves the command
            // without effect and without a message.
            if (associateParam == null) return;
            if (associateParam.FactureARapproche == null || associateParam.FactureQuiMacth == null) return;

            // Tallies the matching criteria carried in the MatchScore flags, one point each, with
            // the AMO and AMC amounts worth a single point only when both match; e.g. date,
            // patient name and AMO alone give 2, and the most possible is 5.
            int nbPointForScore = 0;
            if ((associateParam.FactureQuiMacth.MatchScore & EnumMathFacture.DateFacture) == EnumMathFacture.DateFacture)
                nbPointForScore++;
            if ((associateParam.FactureQuiMacth.MatchScore & EnumMathFacture.NumeroSS) == EnumMathFacture.NumeroSS)
                nbPointForScore++;
            if ((associateParam.FactureQuiMacth.MatchScore & EnumMathFacture.NomPatient) == EnumMathFacture.NomPatient)
                nbPointForScore++;
            if ((associateParam.FactureQuiMacth.MatchScore & EnumMathFacture.PrenomPatient) == EnumMathFacture.PrenomPatient)
                nbPointForScore++;
            if ((associateParam.FactureQuiMacth.MatchScore & EnumMathFacture.MontantAMO) == EnumMathFacture.MontantAMO
                && (associateParam.FactureQuiMacth.MatchScore & EnumMathFacture.MontantAMC) == EnumMathFacture.MontantAMC)
                nbPointForScore++;

            // The real work sits in the callback, so nothing is stored until the view that
            // receives this message on SUIVITP_RSPRAPPROCHE_TOKEN answers.
            Messenger.Default.Send(
                new ConfirmationAssociationMessage<JCMessageBoxResult>(this, MvvmMessengerHelper.CONFIRMATION_ASSOCIATION,
                x =>
                {
                    // Any answer other than Yes, including a closed dialog, cancels without
                    // writing.
                    if (x != JCMessageBoxResult.Yes)
                    {
                        return;
                    }
                    // Every exception from loading or saving the header is caught below and shown
                    // to the user instead of escaping the callback.
                    try
                    {
                        // The header is located by file number, cabinet and index of the invoice
                        // being reconciled, not by the candidate invoice.
                        HeaderFactureRspV3 headerRecherchee = CaldelixNetDALManager.FichierSesamRepository
                            .GetFacture(associateParam.FactureARapproche.NumeroFichier,
                                        associateParam.FactureARapproche.Cabinet,
                                        associateParam.FactureARapproche.IndexFacture);

                        //On complete le header de la facture sesam avec le code de la facture tiers payant
                        headerRecherchee.Facture.NumeroFacture = (uint)associateParam.FactureQuiMacth.Facture.Numero;
                        // The reconciliation date and flag go with the number so the header reads
                        // as reconciled on the next query.
                        headerRecherchee.DateRapprochement = DateTime.Now;
                        headerRecherchee.IsFactureRapproche = true;

                        // Only a true return counts as saved; on false the user is told and the
                        // list is not refreshed.
                        if (!CaldelixNetDALManager.FichierSesamRepository.AddorUpdateHeaderFacture(headerRecherchee))
                        {
                            //Envoyer un message à l'utilisateur pour lui dire que la mise a jour ne s'est pas faite correctement
                            string message = $"Erreur sur l'enregistremnt de l'association du rsp non rapproché avec sa facture d'origine : ";
                            // Errors go on the same token as the confirmation, so the same view
                            // shows them.
                            Messenger.Default.Send(
                                new SuiviTPErrorMessage(this, MvvmMessengerHelper.SUIVITP_ERROR_MESSAGE)
                                { ErrorMessage = message },
                                SUIVITP_RSPRAPPROCHE_TOKEN);
                            return;
                        }
                        else
                        {
                            //Refraichir l'interface: relance de la requete
                            //Il vaut mieux refaire une requete pour avoir les nouvelles valeurs (facture qui n'apparaissent plus dans la liste des NDF non rapproche
                            GetDataCommand?.Execute(null);
                        }
                    }
                    catch (Exception ex)
                    {
                        //Envoyer un message à l'utilisateur pour lui dire que la mise a jour ne s'est pas faite correctement
                        string errorMessage = "Erreur sur l'association du rsp non rapproché avec sa facture d'origine : " + Environment.NewLine +
                            ex.Message;
                        // The exception text is appended on a new line after the fixed prefix so
                        // the user sees the cause.
                        Messenger.Default.Send(new SuiviTPErrorMessage(this, MvvmMessengerHelper.SUIVITP_ERROR_MESSAGE)
                        { ErrorMessage = errorMessage },
                            SUIVITP_RSPRAPPROCHE_TOKEN);
                        return;
                    }
                })
            {
                // The candidate's number travels with the confirmation request so the dialog can
                // show which invoice will be linked.
                NumeroFacture = associateParam.FactureQuiMacth.Facture.Numero
            }
            , SUIVITP_RSPRAPPROCHE_TOKEN);
        }

        /// <summary>
        /// Undoes an association at once, without asking for confirmation, by clearing the number,
        /// date and flag that OnAssociate set on the SESAM header.
        /// </summary>
        private void OnDissociate(VirementFactureVM factDissociee)
        {
            // A null selection does nothing.
            if (factDissociee == null) return;

            try
            {
                // The header is found from the Facture102 data of the selected transfer row.
                HeaderFactureRspV3 headerRecherchee = CaldelixNetDALManager.FichierSesamRepository
                    .GetFacture(factDissociee.Facture102.NumeroFichier,
                                factDissociee.Facture102.Cabinet,
                                factDissociee.Facture102.IndexFacture);

                //On complete le header de la facture sesam avec le code de la facture tiers payant
                headerRecherchee.Facture.NumeroFacture = 0;
                // DateTime.MinValue and a number of 0 stand for "no reconciliation", the reverse
                // of the values OnAssociate writes.
                headerRecherchee.DateRapprochement = DateTime.MinValue;
                headerRecherchee.IsFactureRapproche = false;

                // As in OnAssociate, a false return is reported and the list is left as loaded;
                // only success triggers a new query.
                if (!CaldelixNetDALManager.FichierSesamRepository.AddorUpdateHeaderFacture(headerRecherchee))
                {
                    //Envoyer un message à l'utilisateur pour lui dire que la mise a jour ne s'est pas faite correctement
                    string message = $"Erreur sur l'enregistremnt de l'annulation de l'association du rsp avec la facture: ";
                    Messenger.Default.Send(
                        new SuiviTPErrorMessage(this, MvvmMessengerHelper.SUIVITP_ERROR_MESSAGE)
                        { ErrorMessage = message },
                        SUIVITP_RSPRAPPROCHE_TOKEN);
                    return;
                }
                else
                {
                    //Refraichir l'interface: relance de la requete
                    //Il vaut mieux refaire une requete pour avoir les nouvelles valeurs (facture qui n'apparaissent plus dans la liste des NDF non rapproche
                    GetDataCommand?.Execute(null);
                }
            }
            catch (Exception ex)
            {
                //Envoyer un message à l'utilisateur pour lui dire que la mise a jour ne s'est pas faite correctement
                string errorMessage = "Erreur sur l'annulation de l'association du rsp avec la facture : " + Environment.NewLine +
                    ex.Message;
                // Exceptions, including any from the repository lookup, are reported on the
                // reconciliation token rather than rethrown.
                Messenger.Default.Send(new SuiviTPErrorMessage(this, MvvmMessengerHelper.SUIVITP_ERROR_MESSAGE)
                { ErrorMessage = errorMessage },
                    SUIVITP_RSPRAPPROCHE_TOKEN);
                return;
            }
        }

        /// <summary>
        /// After confirmation, forces an invoice to cashed: it builds accounting entries from the
        /// forced AMO/AMC amounts, sends them through OnValidateVirementEventHandler, persists the
        /// forcing on the matching record, then updates the FseVM.
        /// </summary>
        private void OnForceEtatEncaisse(FseVM f)
        {
            // The invoice travels in FeuilleaForcee so the view can show or edit its forced
            // amounts before answering.
            Messenger.Default.Send(
                new ForcageComptabiliteMessage<JCMessageBoxResult>(this, MvvmMessengerHelper.FORCAGE_COMPTABILITE,
                x =>
                {
                    // Only Yes proceeds; otherwise nothing is sent to accounting or stored.
                    if (x != JCMessageBoxResult.Yes)
                    {
                        return;
                    }

                    // Running total in euros of the forced shares; converted to cents only when
                    // passed on.
                    decimal montantForce = 0M;
                    bool isAmoEncaisse = false;
                    bool isAmcEncaisse = false;
                    // Each tuple holds the invoice number, the beneficiary's full name, the share
                    // label and the amount in cents, one per forced share.
                    var lstEcrituresCyvelix = new List<Tuple<int, string, string, int>>();
                    // The AMO share is forced only while it is still in progress.
                    if(f.PartAMO != null && f.PartAMO.Statut == EnumStatutFSE.EnCours)
                    {
                        // A null forced amount compares as false here, so a missing amount is
                        // treated like zero and no AMO entry is made.
                        if(f.MontantAMOForceEncaisse > 0)
                        {
                            montantForce += f.MontantAMOForceEncaisse.GetValueOrDefault();
                            isAmoEncaisse = true;
                            // The cast to int truncates toward zero, so 12.505 becomes 1250 cents.
                            lstEcrituresCyvelix.Add(new Tuple<int, string, string, int>(f.Numero,
                                f.NomBeneficiaire + " " + f.PrenomBeneficiaire, "AMO",
                                (int)(f.MontantAMOForceEncaisse.GetValueOrDefault() * 100)));
                        }
                    }

                    // The AMC share qualifies while in progress or awaiting a response, or when
                    // already paid only because OnForceAMCPaye forced it; a positive forced amount
                    // is required in every case.
                    if(f.PartAMC != null && 
                        (f.PartAMC.Statut == EnumStatutFSE.EnCours ||
                        f.PartAMC.Statut == EnumStatutFSE.EnAttenteRSP || 
                        (f.PartAMC.Statut == EnumStatutFSE.Paye && f.IsPartAmcForce == true)) && 
                        f.MontantAMCForceEncaisse > 0)
                    {
                        // montantForce accumulates both shares, so the patient
                        // entry and the accounting total carry AMO plus AMC; e.g. AMO 12.50 and
                        // AMC 7.30 give 19.80, sent as 1980 cents.
                        montantForce += f.MontantAMCForceEncaisse.GetValueOrDefault();
                        isAmcEncaisse = true;
                        lstEcrituresCyvelix.Add(new Tuple<int, string, string, int>(f.Numero,
                                f.NomBeneficiaire + " " + f.PrenomBeneficiaire, "AMC",
                                (int)(f.MontantAMCForceEncaisse.GetValueOrDefault() * 100)));
                    }

                    // Holds the patient-record accounting lines: record identifier paired with the
                    // total forced amount in cents.
                    List<Tuple<int, int>> lstEnvoiCompta = new List<Tuple<int, int>>();

                    // Only Item1, the record identifier, is used; without a record no patient line
                    // is sent and the validation call still runs.
                    Tuple<int, int> fichePatient = GetFichePatientMontantFacture(f);
                    if (fichePatient != null)
                    {
                        // Uses the combined total, so with only AMO forced at 15.00 this line
                        // carries 1500.
                        lstEnvoiCompta.Add(new Tuple<int, int>(fichePatient.Item1, (int)(montantForce * 100)));
                    }

                    // The user-chosen forcing date wins; otherwise today's date at midnight is
                    // used for both the accounting date and the stored forcing date.
                    DateTime dateFacture = f.DateForcageEncaisse ?? DateTime.Now.Date;

                    // With no handler attached the null result falls back to false and is handled
                    // as a failure, so nothing is persisted.
                    if (!(OnValidateVirementEventHandler?.Invoke((int)(montantForce * 100), f.NomBeneficiaire + " " + f.PrenomBeneficiaire,
                        CaldelixHelper.GetDateLongueV3(dateFacture), "Règlement TP manuel", lstEnvoiCompta, lstEcrituresCyvelix,
                                     Banque.Numero) ?? false))
                    {
                        // On failure the method stops before touching any record, leaving the
                        // invoice in its previous state.
                        Logger.Error("OnForceEtatEncaisse : Erreur sur l'envoi en compta");

                        //Envoyer un message d'erreur à l'utilisateur pour lui dire que l'ecriture comptable ne s'est pas faite

                        var msg = "Une erreur est survenue lors de l'écriture dans la comptabilité de Cyvelix.";
                        // This error goes on the invoice token, unlike the reconciliation errors
                        // above.
                        Messenger.Default.Send(
                            new SuiviTPErrorMessage(this, MvvmMessengerHelper.SUIVITP_ERROR_MESSAGE)
                            { ErrorMessage = msg },
                            SUIVITP_FACTURE_TOKEN);

                        return;
                    }

                    // The type code picks which cached list and repository hold the record; "P"
                    // records match on Numero, the others on NumeroFSE.
                    switch (f.Type.Code)
                    {
                        case "P":
                            // When no cached record matches, the switch stores nothing but the
                            // view model below is still marked as forced.
                            var fsePyxvital = _lstFichierFspCaldelix.Where(y => y.Numero == f.Numero).FirstOrDefault();
                            if (fsePyxvital != null)
                            {
                                fsePyxvital.IsForceEtatEncaisse = true;
                                fsePyxvital.DateForceEtatEncaisse = dateFacture;
                                fsePyxvital.MontantAMOForce = f.MontantAMOForceEncaisse.GetValueOrDefault();
                                fsePyxvital.MontantAMCForce = f.MontantAMCForceEncaisse.GetValueOrDefault();

                                // A failed update is logged and the method returns, leaving the
                                // view model unchanged.
                                if (!CaldelixNetDALManager.FspRepository.Update(fsePyxvital))
                                {
                                    Logger.Error("OnForceEtatEncaisse : Erreur sur FspRepository.Update");
                                    return;
                                }
                            }
                            break;
                        case "D":
                            var fseDre = _lstFichierDreCaldelix.Where(y => y.NumeroFSE == f.Numero).FirstOrDefault();
                            if (fseDre != null)
                            {
                                fseDre.IsForceEtatEncaisse = true;
                                fseDre.DateForceEtatEncaisse = dateFacture;
                                fseDre.MontantAMOForce = f.MontantAMOForceEncaisse.GetValueOrDefault();
                                fseDre.MontantAMCForce = f.MontantAMCForceEncaisse.GetValueOrDefault();

                                if (!CaldelixNetDALManager.DreRepository.Update(fseDre))
                                {
                                    Logger.Error("OnForceEtatEncaisse : Erreur sur DreRepository.Update");
                                    return;
                                }
                            }
                            break;
                        default:
                            {
                                var fse = _lstFichierFseCaldelix.Where(y => y.NumeroFSE == f.Numero).FirstOrDefault();
                                if (fse != null)
                                {
                                    fse.IsForceEtatEncaisse = true;
                                    fse.DateForceEtatEncaisse = dateFacture;
                                    fse.MontantAMOForce = f.MontantAMOForceEncaisse.GetValueOrDefault();
                                    fse.MontantAMCForce = f.MontantAMCForceEncaisse.GetValueOrDefault();

                                    if (!CaldelixNetDALManager.FseRepository.Update(fse))
                                    {
                                        Logger.Error("OnForceEtatEncaisse : Erreur sur FseRepository.Update");
                                        return;
                                    }
                                }
                                break;
                            }
                    }

                    // From here only the in-memory view model changes; shares are marked cashed
                    // only if they produced an accounting entry.
                    f.IsEtatEncaisseForce = true;
                    if (isAmoEncaisse)
                    {
                        f.PartAMO.Statut = EnumStatutFSE.Encaisse;
                    }
                    if (isAmcEncaisse)
                    {
                        f.PartAMC.Statut = EnumStatutFSE.Encaisse;
                    }

                    // Paid amounts take the forced values even for a share that was not cashed, so
                    // a null forced amount makes that share's paid amount null.
                    if (f.PartAMO != null)
                    {
                        f.PartAMO.MontantPaye = f.MontantAMOForceEncaisse;
                    }

                    if (f.PartAMC != null)
                    {
                        f.PartAMC.MontantPaye = f.MontantAMCForceEncaisse;
                    }

                    // Called last so the status recomputation sees the updated shares and paid
                    // amounts.
                    UpdateStatutEncaisseOrAnomalieFSE(f);
                }
                )
            { FeuilleaForcee = f }, SUIVITP_FACTURE_TOKEN);

        }

        /// <summary>
        /// Marks the AMC share as paid without a response, persisting the flag on the matching
        /// record and setting the view model to paid with the expected AMC amount.
        /// </summary>
        private void OnForceAMCPaye(FseVM f)
        {
            switch (f.Type.Code)
            {
                // For "P" and "D" a failed update is logged, yet the view model is still switched
                // to paid.
                case "P":
                    var fsePyxvital = _lstFichierFspCaldelix.Where(x => x.Numero == f.Numero).FirstOrDefault();
                    if (fsePyxvital != null)
                    {
                        fsePyxvital.IsForcePartAMCPaye = true;

                        if (!CaldelixNetDALManager.FspRepository.Update(fsePyxvital))
                        {
                            Logger.Error("OnForceAMCPaye : Erreur sur FspRepository.Update");
                        }
                        // The forced flag set here is what lets OnForceEtatEncaisse still treat a
                        // paid AMC share as forceable.
                        f.PartAMC.Statut = EnumStatutFSE.Paye;
                        f.IsPartAmcForce = true;
                        f.StatutFSE = EnumStatutFSE.Paye;
                        f.PartAMC.MontantPaye = f.MontantAMCAttendu;
                    }
                    break;
                case "D":
                    var dre = _lstFichierDreCaldelix.Where(x => x.NumeroFSE == f.Numero).FirstOrDefault();
                    if (dre != null)
                    {
                        dre.IsForcePartAMCPaye = true;

                        if (!CaldelixNetDALManager.DreRepository.Update(dre))
                        {
                            Logger.Error("OnForceAMCPaye : Erreur sur DreRepository.Update");
                        }
                        f.PartAMC.Statut = EnumStatutFSE.Paye;
                        f.IsPartAmcForce = true;
                        f.StatutFSE = EnumStatutFSE.Paye;
                        f.PartAMC.MontantPaye = f.MontantAMCAttendu;
                    }
                    break;
                // The other types persist without checking the result; the view model changes the
                // same way.
                default:
                    var fse = _lstFichierFseCaldelix.Where(x => x.NumeroFSE == f.Numero).FirstOrDefault();
                    if (fse != null)
                    {
                        fse.IsForcePartAMCPaye = true;
                        CaldelixNetDALManager.FseRepository.Update(fse);
                        f.PartAMC.Statut = EnumStatutFSE.Paye;
                        f.IsPartAmcForce = true;
                        f.StatutFSE = EnumStatutFSE.Paye;
                        f.PartAMC.MontantPaye = f.MontantAMCAttendu;
                    }
                    break;
            }
        }

        /// <summary>
        /// Reverses OnForceAMCPaye: clears the stored flag, resets the paid amount and steps the
        /// statuses back, with the target status depending on the invoice type.
        /// </summary>
        private void OnCancelForceAMCPaye(FseVM f)
        {
            switch (f.Type.Code)
            {
                // "P" invoices go back to awaiting a response, while "D" invoices go back to in
                // progress.
                case "P":
                    var fsePyxvital = _lstFichierFspCaldelix.Where(x => x.Numero == f.Numero).FirstOrDefault();
                    if (fsePyxvital != null)
                    {
                        fsePyxvital.IsForcePartAMCPaye = false;

                        if (!CaldelixNetDALManager.FspRepository.Update(fsePyxvital))
                        {
                            Logger.Error("OnCancelForceAMCPaye : Erreur sur FspRepository.Update");
                        }
                        f.PartAMC.Statut = EnumStatutFSE.EnAttenteRSP;
                        f.IsPartAmcForce = false;
                        f.StatutFSE = EnumStatutFSE.EnCours;
                        f.PartAMC.MontantPaye = 0;
                    }
                    break;
                case "D":
                    var dre = _lstFichierDreCaldelix.Where(x => x.NumeroFSE == f.Numero).FirstOrDefault();
                    if (dre != null)
                    {
                        dre.IsForcePartAMCPaye = false;

                        if (!CaldelixNetDALManager.DreRepository.Update(dre))
                        {
                            Logger.Error("OnCancelForceAMCPaye : Erreur sur DreRepository.Update");
                        }
                        f.PartAMC.Statut = EnumStatutFSE.EnCours;
                        f.IsPartAmcForce = false;
                        f.StatutFSE = EnumStatutFSE.EnCours;
                        f.PartAMC.MontantPaye = 0;
                    }
                    break;
                // The other types keep their paid status when the transfers already cover the
                // expected AMC; only the forced flag is cleared.
                default:
                    var fse = _lstFichierFseCaldelix.Where(x => x.NumeroFSE == f.Numero).FirstOrDefault();
                    if (fse != null)
                    {
                        fse.IsForcePartAMCPaye = false;
                        CaldelixNetDALManager.FseRepository.Update(fse);
                        // Null AMC parts are skipped by the nullable Sum; e.g. transfers of 12 and
                        // 8 against 20 expected keep the share paid, while 12 alone resets it.
                        if (f.VirementsFacture.Sum(v => v.Facture102.PartAMC?.MontantPaye) != f.MontantAMCAttendu)
                        {
                            f.PartAMC.Statut = EnumStatutFSE.EnAttenteRSP;
                            f.StatutFSE = EnumStatutFSE.EnCours;
                            f.PartAMC.MontantPaye = 0;
                        }
                        f.IsPartAmcForce = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Requests cancellation of a DRE by flagging the cached record, then launches the Pyxvital
        /// program.
        /// </summary>
        private void OnCancelDRE(FseVM fse)
        {
            if (fse == null) return;

            // DRE records match on NumeroFSE; when none matches, neither the flag nor the launch
            // happens.
            DreV3 dre = _lstFichierDreCaldelix.Where(d => d.NumeroFSE == fse.Numero).FirstOrDefault();
            if (dre != null)
            {
                // The flag is set in the cached record first, so it stays set in memory even if
                // the save below fails.
                dre.IsAnnulationDemande = true;

                try
                {
                    // Save failures and exceptions are only logged; the launch below runs either
                    // way.
                    if (!CaldelixNetDALManager.DreRepository.Update(dre))
                    {
                        Logger.Error(String.Format(" Erreur OnCancelDRE sur la mise à jour btrieve de la DRE {0} ", fse.Numero));
                    }
                }
                catch (Exception ex)
                {
                    Logger.ErrorException(String.Format("Erreur OnCancelDRE sur la mise à jour btrieve de la DRE {0}", fse.Numero), ex);
                }

                // On lance Pyxvital
                try
                {
                    // The directory comes from a native call returning an ANSI string pointer,
                    // which is read as a managed string.
                    var pyxvitalDir = Marshal.PtrToStringAnsi(pxGetPyxvitalPath());
                    var psiExpVital = new ProcessStartInfo
                    {
                        FileName = System.IO.Path.Combine(pyxvitalDir, "pyxvital.exe")
                    };
                    // The process is started without waiting for it; launch errors, such as a
                    // missing executable, are only logged.
                    Process.Start(psiExpVital);
                }
                catch (Exception ex)
                {
                    Logger.ErrorException("Erreur OnCancelDRE : impossible de lancer pyxvitale", ex);
                }
            }
        }
    }
}

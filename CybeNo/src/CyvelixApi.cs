/*
 * Connects the desktop program to the central hubs and to local services through one IApi object.
 * Most methods are thin wrappers that log a failure and rethrow it. The constructor stores every
 * dependency and hooks reconnect and logging handlers to the Cyvelix and install hubs. When the
 * data path is found, it also blocks until the PyxVital tables are read, so later ceiling lookups
 * can use them. PrepareDevis2020DataAsync is the heavy path: it gathers devis, patient, cabinet
 * and practitioner data, then builds one printable Devis2020 per selected proposition. For each
 * line it uses GetActeParamAsync, GetPlafondConventionActe and the private fee and NIR helpers.
 */
using CalbeVo.Diagnostic;
using CalbeVo.Helpers;
using PeltaTro.AssistantCCAM.Settings;
using PeltaTro.EntitiesV3;
using PeltaTro.ElviMex.AMCPyx;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.HubClients;
using Cyvelix.WebApi.Client.Resources;
using Cyvelix.WebApi.Client.Services;
using Cyvelix.WebApi.Client.Services.Devis;
using Cyvelix.WebApi.Client.Services.Cyvelix;
using BeldaZo.Manager.Managers.Abstract;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using LordaLin.Services;
using LordaLin.ViewModel;
using LordaLin.Windows;
using AssistantBiblioCCAMLib.Datas;

namespace CybeNo
{
    /// <summary>
    /// Bridge between the desktop program and the central Cyvelix hubs and local services. Hub events
    /// are wired in the constructor, and the PyxVital tables are loaded there before any ceiling
    /// lookup.
    /// </summary>
    public class CyvelixApi : IApi
    {
        #region Constants

        /// <summary>
        /// Section and key read from the Cabinet{praticienId}.ini file in the data folder by
        /// PrepareDevis2020DataAsync. The value is a month count added to the devis date to give
        /// its validity date. A missing key reads as "0", which gives no validity date.
        /// </summary>
        private const string SectionDevis = "Devis";
        private const string KeyValiditeDevisMois = "ValiditeDevisMois";

        /// <summary>
        /// Values start at 1 and rise by one in declaration order, so Adjudant is 1, Amiral 2 and
        /// Docteur 13. PrepareDevis2020DataAsync parses the practitioner's Civil text as a number
        /// and prints the matching member name. A number with no member gives a null name, and the
        /// practitioner's name then starts with a space, because the surname is appended with " ".
        /// </summary>
        public enum Civilite : int
        {
            Adjudant = 1,
            Amiral,
            Aspirant,
            Aumônier,
            Capitaine,
            Cardinal,
            Chanoine,
            Colonel,
            Commandant,
            Commissaire,
            Conseiller,
            Directeur,
            Docteur,
            Douanier,
            Epoux,
            Evêque,
            Général,
            Gouverneur,
            Ingénieur,
            Inspecteur,
            Lieutenant,
            Madame,
            Mademoiselle,
            Maître,
            Maréchal,
            Médecin,
            Mesdames,
            Mesdemoiselles,
            Messieurs,
            Monseigneur,
            Monsieur,
            NotreDame,
            Pasteur,
            Préfet,
            Président,
            Professeur,
            Recteur,
            Sergent,
            SousPréfet,
            Technicien,
            Veuve,
        }

        /// <summary>
        /// Numbered from 0, so Adeli is 0 and SIRET_Employe 5; RPPS is set to 8, and no member
        /// holds 6 or 7. Enum.TryParse accepts a member name or a number. When it fails, the out
        /// value is 0, which is Adeli, so unreadable text falls into the Adeli branch of
        /// PrepareDevis2020DataAsync.
        /// </summary>
        public enum TypeIdentification : int
        {
            Adeli,
            Cabinet_Employe,
            DRASS,
            FINESS_Employe,
            SIREN_Employe,
            SIRET_Employe,
            RPPS = 8
        }

        /// <summary>
        /// Aucun is -1 and the others count up from 1, so Modere is 2, Libre 3 and CSS 4. A devis
        /// line prints its basket as the raw number only when it is at least Sante100, so -1 and 0
        /// both print as an empty string.
        /// </summary>
        public enum CodePanier : int
        {
            Aucun = -1,
            Sante100 = 1,
            Modere,
            Libre,
            CSS
        }
        #endregion

        #region Private fields

        private readonly ICyvelixLogManager _logger;
        /// <summary>
        /// Hub whose connection result becomes ConnectAsync's result. Its disconnect and
        /// connection-failed events schedule a reconnect, and every patient and appointment
        /// notification in this class is sent through it.
        /// </summary>
        private readonly ICyvelixHubClient _hubClient;
        private readonly IFeedjiHubClient _feedjiHubClient;
        private readonly IInstallHubClient _installHubClient;
        /// <summary>
        /// Read only by StartWaitingRoomIfConfiguredAsync, to fetch this machine's settings.
        /// </summary>
        private readonly IRecallService _recallService;
        /// <summary>
        /// Backs the four bridge methods (installed bridges, send patient, shortcut type check and
        /// shortcut launch).
        /// </summary>
        private readonly IBridgesService _bridgesService;
        private readonly IThirdPartyService _thirdPartyService;
        private readonly IAgreement2018Service _agreementService;
        private readonly IDevisExtraInfo _devisExtraInfoService;
        private readonly IPrintDevis2020Service _printDevis2020Service;
        /// <summary>
        /// Source of the devis, its propositions and lines in PrepareDevis2020DataAsync.
        /// </summary>
        private readonly IDevisService _devisService;
        private readonly IPatientService _patientService;
        private readonly ICabinetService _cabinetSevice;
        /// <summary>
        /// Holds per-practitioner settings: custom devis text, signature image path, the
        /// open-after-creation flag and the alternatives JSON. Each setter in this class reads the
        /// whole settings object, changes one field and saves it back.
        /// </summary>
        private readonly IAssistantCCAMSettingsService _assistantCCAMSettingsService;
        private readonly IActeParamService _acteParamService;
        /// <summary>
        /// Initialised once by the constructor from the pxdatas\TABLES folder. While its
        /// ListePlafondCD2018 is null, GetPlafondConventionActe returns null without searching.
        /// </summary>
        private readonly ITablePyxVitalManager _tablePyxVitalManager;
        /// <summary>
        /// Used only by GetActeNomenclatureById. A null instance or act list makes that lookup
        /// return null.
        /// </summary>
        private readonly INomenclatureCCAM _nomenclatureCCAM;

        #endregion

        #region Public methods

        /// <summary>
        /// Renvoi la liste des informations des bridges images installés
        /// </summary>
        public async Task<List<PeltaTro.Link.BridgeInfo>> GetInstalledBridgesInfo()
        {
            try
            {
                return await _bridgesService?.GetInstalledBridgesInfo();
            }
            catch (Exception ex)
            {
                _logger?.Error("Erreur lors de la récupération des bridges imagerie installés", ex);
                // The failure is logged and then rethrown, so the caller still has to handle it.
                // The same log-then-rethrow pattern wraps the bridge, devis extra info, settings,
                // hub notification and waiting room calls.
                throw ex;
            }
        }

        /// <summary>
        /// Envoi le patient actuel au bridge en paramètre
        /// </summary>
        /// <param name="patientId">Id du patient</param>
        /// <param name="bridgeKey">Clé (EBridgeType) du shortcut imagerie (null pour le premier trouvé via l'api cyvelix centrale)</param>
        public async Task<bool> SendPatient2BridgeAsync(uint patientId, string bridgeKey = null)
        {
            try
            {
                return await _bridgesService?.SendPatient2BridgeAsync(patientId, bridgeKey);
            }
            catch (Exception ex)
            {
                // The bridge key is interpolated into the log text; a null key leaves that part of
                // the message empty.
                _logger?.Error($"Erreur lors de l'envoi du patient vers bridge {bridgeKey}", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Questionne le service sur un path donnée afin de savoir si il est un shortcut affectable
        /// </summary>
        /// <param name="path">Chemin d'accès</param>
        /// <returns>Un tableau de bridge</returns>
        public async Task<List<PeltaTro.Link.BridgeInfo>> IsShortcutImage(string path)
        {
            try
            {
                return await _bridgesService?.IsShorcutImage(path);
            }
            catch (Exception ex)
            {
                // The path is logged as given, so the log shows which shortcut the check failed
                // on.
                _logger?.Error($"Erreur lors de la demande du type image shorcut {path}", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Lance le shortcut avec en parametre le chemin d'accès
        /// </summary>
        /// <param name="bridgeKey">Clé du bridge (EBridgeType)</param>
        /// <param name="path">Chemin d'accès</param>
        /// <returns>true si succès</returns>
        public async Task<bool> LaunchShortcut(string bridgeKey, string path)
        {
            try
            {
                return await _bridgesService?.LaunchShorcut(bridgeKey, path);
            }
            catch (Exception ex)
            {
                // Logs the path but not the bridge key, then rethrows to the caller.
                _logger?.Error($"Erreur lors de l'appel du shorcut {path}", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Récupère les parametres de l'acte dans les tables du PS en fonction du code acte Cyvelix  
        /// </summary>
        /// <param name="RefActe">Code de l'acte Cyvelix</param>
        /// <returns></returns>
        public async Task<ActeParamV3> GetActeParamAsync(int cabinet, string RefActe)
        {
            // cabinet goes straight to the service. PrepareDevis2020DataAsync passes the
            // practitioner id here, so the lookup uses that id's act tables.
            var actes = await _acteParamService.GetActesByCyvelixCodeAsync(cabinet, RefActe);
            // Zero or several matches for the Cyvelix code both return null, so callers only ever
            // receive an unambiguous act.
            if(actes.Count == 1)
            {
                return actes.First();
            }
            return null;
        }

        /// <summary>
        /// Récupère les parametres des actes dans les tables du PS en fonction des codes donnés  
        /// </summary>
        /// <param name="codes">Codes des actes</param>
        /// <returns></returns>
        public async Task<List<ActeParamV3>> GetActesByCodesAsync(int cabinet, params string[] codes)
        {
            // codes is a params array, so a caller may pass none or several. The service's list is
            // returned as it comes, with no filtering and no error handling here.
            var actes = await _acteParamService.GetActesByCodesAsync(cabinet, codes);
            return actes;
        }

        /// <summary>
        /// Récupère le plafond en fonction de la convention et du code ccam de l'acte donnée
        /// </summary>
        /// <param name="codeCCAM">Code ccam de l'acte</param>
        /// <param name="IsCSS">La convention client</param>
        /// <returns>Le plafond</returns>
        public CeilingCcamCode GetPlafondConventionActe(string codeCCAM, bool IsCSS, DateTime dateSoin)
        {
            try
            {
                // A null ceiling table means no ceiling data is available. The lookup is skipped
                // and null is returned, which callers must accept as "no ceiling".
                if (_tablePyxVitalManager.ListePlafondCD2018 != null)
                {
                    // IsCSS and dateSoin are passed through unchanged. PrepareDevis2020DataAsync
                    // passes the devis date here, so the ceiling is looked up at the date of the
                    // devis, not at the current date.
                    return _tablePyxVitalManager.GetCeilingByCcamCode(codeCCAM, IsCSS, dateSoin);
                }
                return null;
            }
            catch (Exception ex)
            {
                // Unlike the bridge wrappers, errors are not rethrown. The caller gets null, which
                // PrepareDevis2020DataAsync turns into a null HonoraireLimite for that line.
                _logger?.Error($"GetPlafondConventionActe: Erreur sur la recherche du plafond de l'acte: {codeCCAM}", ex);
                return null;
            }
        }

        /// <summary>
        /// Récupération de la progression pour le praticien cible
        /// </summary>
        /// <param name="practitionerPosition"></param>
        /// <returns></returns>
        public async Task<PeltaTro.Agreement.Agreement2018Progression> GetProgressionByPractitionerAsync(int practitionerPosition)
        {
            // No try block: exceptions from the agreement service reach the caller without being
            // logged here.
            return await _agreementService.GetProgressionByPractitionerAsync(practitionerPosition);
        }

        /// <summary>
        /// Récupération de toutes les progressions pour tout les praticiens
        /// </summary>
        /// <returns></returns>
        public async Task<List<PeltaTro.Agreement.Agreement2018Progression>> GetProgressionsAsync()
        {
            // Same pass-through as the single-practitioner version, with no logging of failures.
            return await _agreementService.GetAllProgressionsAsync();
        }

        /// <summary>
        /// Récupère les infos extra associées au devis
        /// </summary>
        public async Task<List<PeltaTro.Devis.DevisInfo>> GetDevisExtraInfo(int? praticienIndex = null, int? patientId = null, int? devisIndex = null)
        {
            try
            {
                // All three filters are optional and forwarded as given, null included. Which
                // combination narrows the result is decided by the extra-info service.
                return await _devisExtraInfoService?.GetDevisExtraInfos(praticienIndex, patientId, devisIndex);
            }
            catch (Exception ex)
            {
                _logger?.Error("Erreur lors de la récupération des infos associées au devis", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Force la sauvegarde des infos extra associées au devis
        /// </summary>
        public async Task<bool> SaveDevisExtraInfo(PeltaTro.Devis.DevisInfo inf)
        {
            try
            {
                // Returns the service's own success flag. Failures are logged and rethrown.
                return await _devisExtraInfoService?.SaveDevisExtrasInfo(inf);
            }
            catch (Exception ex)
            {
                _logger?.Error("Erreur lors de la récupération des infos associées au devis", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Récupère le texte personnalisé associé au praticien
        /// </summary>
        public async Task<string> GetPractitionerCustomTextForDevis(int praticienIndex)
        {
            try
            {
                // Returns null both when the practitioner has no stored settings and when those
                // settings carry no custom text.
                var settings = await _assistantCCAMSettingsService.GetAssistantCCAMPraticienSettingsAsync(praticienIndex);
                return settings?.CustomTextForDevis;
            }
            catch (Exception ex)
            {
                _logger?.Error("Erreur lors de la récupération des settings", ex);
                throw ex;
            }
        } 
        
        /// <summary>
        /// Sauvegarde le texte personnalisé de fin de document devis associé au praticien
        /// </summary>
        public async Task<bool> SetPractitionerCustomTextForDevis(int praticienIndex, string strCustomText)
        {
            try
            {
                // Read-modify-write: the current settings are fetched first so that saving this
                // one field keeps every other field already stored for the practitioner.
                var settings = await _assistantCCAMSettingsService.GetAssistantCCAMPraticienSettingsAsync(praticienIndex);
                // With no stored settings, a fresh object holding only the practitioner id is
                // built. The save below then writes it with just this field set, and the other
                // fields at their defaults.
                if(settings == null)
                    settings = new AssistantCCAMPraticienSettings { PraticienId = praticienIndex };
                settings.CustomTextForDevis = strCustomText;

                // The object returned by the save replaces the local one. Only whether it is null
                // matters afterwards.
                settings = await _assistantCCAMSettingsService.SaveAssistantCCAMPraticienSettingsAsync(settings);
                if(settings != null)
                {
                    // The return value is true when the save returns the settings, and false when
                    // the save returns null.
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                _logger?.Error("Erreur lors de la récupération des infos associées au devis", ex);
                throw ex;
            }
        }
        
        /// <summary>
        /// Récupère le chemin de l'image de signature du praticien
        /// </summary>
        public async Task<string> GetPractitionerPathForSignature(int praticienIndex)
        {
            try
            {
                // Null when no settings exist or no path was stored; PrepareDevis2020DataAsync
                // then prints no signature.
                var settings = await _assistantCCAMSettingsService.GetAssistantCCAMPraticienSettingsAsync(praticienIndex);
                return settings?.PathForSignatureImage;
            }
            catch (Exception ex)
            {
                _logger?.Error("Erreur lors de la récupération des settings praticien - Signature", ex);
                throw ex;
            }
        } 
        
        /// <summary>
        /// Sauvegarde le chemin de l'image de signature pour le praticien
        /// </summary>
        public async Task<bool> SetPractitionerPathForSignature(int praticienIndex, string strPath)
        {
            try
            {
                var settings = await _assistantCCAMSettingsService.GetAssistantCCAMPraticienSettingsAsync(praticienIndex);
                if(settings == null)
                    settings = new AssistantCCAMPraticienSettings { PraticienId = praticienIndex };
                // Same read-modify-write as SetPractitionerCustomTextForDevis, changing only the
                // signature path. The path is stored as given, without checking the file.
                // PrepareDevis2020DataAsync checks that it exists before loading the image.
                settings.PathForSignatureImage = strPath;

                settings = await _assistantCCAMSettingsService.SaveAssistantCCAMPraticienSettingsAsync(settings);
                if(settings != null)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                _logger?.Error("Erreur lors de l'update des settings praticien - Signature", ex);
                throw ex;
            }
        } 
        
        /// <summary>
        /// Returns null, not false, when the practitioner has no settings, so callers can tell a
        /// missing setting from one explicitly set to false.
        /// </summary>
        public async Task<bool?> GetOpenDevisNameDialogAfterCreationSetting(int praticienIndex)
        {
            try
            {
                var settings = await _assistantCCAMSettingsService.GetAssistantCCAMPraticienSettingsAsync(praticienIndex);
                return settings?.IsDevisExtraInfoSettingsToOpenAfterCreation;
            }
            catch (Exception ex)
            {
                _logger?.Error("Erreur lors de la récupération des settings", ex);
                throw ex;
            }
        }

        public async Task<bool> SetOpenDevisNameDialogAfterCreationSetting(int praticienIndex, bool showDevisNameDialogSetting)
        {
            try
            {
                // Same read-modify-write pattern as the other setters; only the
                // open-after-creation flag changes before the save.
                var settings = await _assistantCCAMSettingsService.GetAssistantCCAMPraticienSettingsAsync(praticienIndex);
                if(settings == null)
                    settings = new AssistantCCAMPraticienSettings { PraticienId = praticienIndex };
                settings.IsDevisExtraInfoSettingsToOpenAfterCreation = showDevisNameDialogSetting;

                settings = await _assistantCCAMSettingsService.SaveAssistantCCAMPraticienSettingsAsync(settings);
                if(settings != null)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                _logger?.Error("Erreur lors de la récupération des infos associées au devis", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Prépare les données ViewModel Devis2020 pour répondre au besoin de l'impression
        /// </summary>
        /// <param name="praticienId"></param>
        /// <param name="patientId"></param>
        /// <param name="devisId"></param>
        /// <param name="propositions"></param>
        /// <returns></returns>
        public async Task<List<Devis2020>> PrepareDevis2020DataAsync(int praticienId, int patientId, int devisId, int[] propositions, bool IsCSS = false)
        {
            // Builds one Devis2020 per proposition whose number is listed in propositions. Each
            // carries practitioner, patient, header, manufacturing, subcontracting and line data.
            // IsCSS only changes which ceiling each line shows.
            string LogPrefix = "CyvelixApi - PrepareDevis2020DataAsync";
            try
            {
                // Filled in the order of dataDevis.Propositions, not in the order of the
                // propositions array, because the Where below keeps the source order.
                List<Devis2020> Propositions = new List<Devis2020>();
                //Récupération des informations
                _logger.Info($"{LogPrefix} : Récupération des données...");
                // The four reads run one after another. A failure in any of them reaches the outer
                // catch, which logs it and returns null for the whole devis.
                var dataDevis = await this._devisService.GetDevisPatientByKeyWithExtraInfoAsync(praticienId, patientId, devisId);
                var dataPatient = await this._patientService.GetFullAsync(patientId);
                var dataCab = await this._cabinetSevice.GetCabinetAsync();
                var pratSettings = await this._assistantCCAMSettingsService.GetAssistantCCAMPraticienSettingsAsync(praticienId);
                var customText = pratSettings?.CustomTextForDevis;
                var signaturePath = pratSettings?.PathForSignatureImage;


                // Keeps propositions by number: for example, propositions {1, 3} keeps only those
                // two. Numbers absent from the devis are ignored, and an empty array gives an
                // empty result list.
                var propositionsToPrint = dataDevis.Propositions.Where(x => propositions.Contains((int)x.NumeroProposition));
                // Each title is read from the devis indexer at the position of the proposition
                // in dataDevis.Propositions.
                foreach (var proposition in propositionsToPrint)
                {
                    // Second act table for the codes of every line in this proposition; it feeds
                    // only the manufacturing and subcontracting fields below. praticienId is
                    // narrowed to ushort here, so it must fit in 0 to 65535.
                    List<ActeParam2V3> dataActeParam2 = await this._acteParamService.GetActesParam2ByCyvelixCodesAsync((ushort)praticienId, proposition.Lignes.Select(y => y.Devis1.Soin.CodeActe).ToArray());
                    Image sign = null;
                    // The signature file is read again for each proposition, so each Devis2020
                    // gets its own Image. File.Exists returns false for a null or missing path,
                    // and no signature is set in that case.
                    if (File.Exists(signaturePath))
                        sign = Image.FromFile(signaturePath);

                    var devis2020 = new Devis2020()
                    {
                        Title = dataDevis.Title,
                        PropositionTitle = dataDevis[dataDevis.Propositions.ToList().IndexOf(proposition)].Title,
                        CustomText = customText,
                        Signature = sign
                    };
                    _logger.Info($"{LogPrefix} : Remplissage des données praticien");
                    // Practitioner ids are 1-based positions in the cabinet list, so id 1 reads
                    // Praticiens[0]. An id outside the list skips the whole practitioner and
                    // address block, and those fields stay unset.
                    int pratIndex = praticienId - 1;
                    if (pratIndex >= 0 && pratIndex < dataCab.Praticiens.Count)
                    {
                        var dataPrat = dataCab.Praticiens[pratIndex];

                        int valCivilite;
                        // A numeric Civil value becomes the Civilite member name, for example "13"
                        // gives "Docteur". Non-numeric text leaves the name field untouched before
                        // the surname and first name are appended.
                        if (int.TryParse(dataPrat.PratW2V3.IdentPraticien.Civil, out valCivilite))
                            devis2020.NomPrenomPraticien = Enum.GetName(typeof(Civilite), valCivilite);
                        if (!string.IsNullOrWhiteSpace(dataPrat.PratW2V3.IdentPraticien.Nom))
                            devis2020.NomPrenomPraticien += " " + dataPrat.PratW2V3.IdentPraticien.Nom;
                        if (!string.IsNullOrWhiteSpace(dataPrat.PratW2V3.IdentPraticien.Prenom))
                            devis2020.NomPrenomPraticien += " " + dataPrat.PratW2V3.IdentPraticien.Prenom;
                        // The identification number and its key are joined with no separator, for
                        // example number "123" and key "4" give "1234".
                        devis2020.RPPSPraticien = dataPrat.PratW2V3.IdentPraticien.NumeroIdent + dataPrat.PratW2V3.IdentPraticien.Cle;

                        TypeIdentification valTypeIdent;
                        Enum.TryParse(dataPrat.PratW2V3.IdentPraticien.TypeIdentification, out valTypeIdent);

                        // Only FINESS_Employe prints a structure number. Every other type,
                        // including RPPS and any undefined number, prints the PS number in the
                        // Adeli field.
                        if (valTypeIdent == TypeIdentification.FINESS_Employe)
                        {
                            // Both parts come from the current situation, chosen by
                            // IdxCouranteSituation, which must be a valid index into
                            // ListeSituation.
                            devis2020.FINESSPraticien = dataPrat.PratW2V3.ListeSituation[dataPrat.PratW2V3.IdxCouranteSituation]
                                                                        .NumeroIdentStructure
                                                      + dataPrat.PratW2V3.ListeSituation[dataPrat.PratW2V3.IdxCouranteSituation]
                                                                        .CleIdentStructure;
                        }
                        else // Adeli
                        {
                            devis2020.AdeliPraticien = dataPrat.PratW2V3.ListeSituation[dataPrat.PratW2V3.IdxCouranteSituation]
                                                                        .NumeroIdentPS
                                                     + dataPrat.PratW2V3.ListeSituation[dataPrat.PratW2V3.IdxCouranteSituation]
                                                                        .CleidentPS;
                        }

                        // The company name also comes from the current situation, whatever the
                        // identification type.
                        devis2020.RaisonSocialPraticien = dataPrat.PratW2V3.ListeSituation[dataPrat.PratW2V3.IdxCouranteSituation]
                                                                        .NomStructure;

                        // Each of the four address lines is trimmed and joined with single spaces,
                        // so an empty middle line leaves a double space. If all four are empty the
                        // result is three spaces, which the whitespace test below rejects. Each
                        // line must be non-null for Trim.
                        var adresse = dataCab.CabinetCommun.Adresse1.Trim() 
                                    + " " + dataCab.CabinetCommun.Adresse2.Trim() 
                                    + " " + dataCab.CabinetCommun.Adresse3.Trim() 
                                    + " " + dataCab.CabinetCommun.Adresse4.Trim();
                        if (!string.IsNullOrWhiteSpace(adresse))
                            devis2020.AdressePraticien = adresse;

                        // Postal code and city are copied only when they hold text, so blank
                        // values keep the Devis2020 defaults.
                        if (!string.IsNullOrWhiteSpace(dataCab.CabinetCommun.CodePostal))
                            devis2020.CodePostalPraticien = dataCab.CabinetCommun.CodePostal;

                        if (!string.IsNullOrWhiteSpace(dataCab.CabinetCommun.Ville))
                            devis2020.VillePraticien = dataCab.CabinetCommun.Ville;
                    }
                    _logger.Info($"{LogPrefix} : Remplissage des données patient");
                    // Surname then first name, always separated by one space, even when either
                    // part is empty.
                    devis2020.NomPrenomPatient = dataPatient.Client3.Patient.Nom + " "
                                                + dataPatient.Client3.Patient.Prenom;
                    // DateTime.MinValue marks an unset birth date, so the field stays unset
                    // instead of printing 01/01/0001.
                    if (dataPatient.Client.DateNaissance != DateTime.MinValue)
                        devis2020.DateNaissancePatient = dataPatient.Client.DateNaissance.ToShortDateString();

                    // The social security number is spaced into groups by NIRConverter. It must be
                    // non-null, since the converter calls ToString on it.
                    devis2020.NumSecuPatient = NIRConverter(dataPatient.Client3.NumeroSS);
                    _logger.Info($"{LogPrefix} : Remplissage des données d'entête");

                    // The devis date uses a fixed dd/MM/yyyy pattern, while the birth and validity
                    // dates use the current culture's short date format.
                    if (dataDevis.DateDevis != DateTime.MinValue)
                    {
                        devis2020.DateDevis = dataDevis.DateDevis.ToString("dd/MM/yyyy");
                        try
                        {
                            string dataPath;
                            // The validity lookup is best-effort. An unreadable data path or INI
                            // file is logged by the inner catch, and the devis is still built
                            // without a validity date.
                            if (CalbeVo.Juliew.Configuration.ReadDatasPath(out dataPath))
                            {
                                var ini = new CalbeVo.File.IniFile(Path.Combine(dataPath, $@"Cabinet{praticienId}.ini"));
                                int nbMois;
                                // Example: DateDevis 15/01 with ValiditeDevisMois 6 gives 15/07.
                                // AddMonths clamps the day, so 31/08 plus 6 months gives 28/02 or
                                // 29/02. Zero, negative or non-numeric values give no validity
                                // date.
                                if (int.TryParse(ini.GetStringValue(SectionDevis, KeyValiditeDevisMois, "0"), out nbMois) && nbMois > 0)
                                {
                                    devis2020.DateValidite = dataDevis.DateDevis.AddMonths(nbMois).ToShortDateString();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            _logger.Error($"{LogPrefix} : Erreur sur la lecture de la durée en mois de la validité du devis 2020 dans le fichier Cabinet{praticienId}.ini", ex);
                        }
                    }

                    // These fields are reset first. When no act parameters are found, the devis
                    // shows no manufacturing place and ticks neither the with-subcontracting nor
                    // the without-subcontracting box.
                    devis2020.EstFabriqueFrance = false;
                    devis2020.EstFabriqueUE = false;
                    devis2020.EstFabriqueHorsUE = false;
                    devis2020.PaysFabrique = "";
                    devis2020.SansSousTraitance = false;
                    devis2020.AvecSousTraitance = false;
                    devis2020.EstSousTraitanceFrance = false;

                    if (dataActeParam2?.Count > 0)
                    {
                        // Each place flag is true if at least one act uses that code, so a
                        // proposition mixing 'F' and 'E' acts sets both flags.
                        devis2020.EstFabriqueFrance = dataActeParam2.Any(x => x.LieuFabrication == 'F');
                        devis2020.EstFabriqueUE = dataActeParam2.Any(x => x.LieuFabrication == 'E');
                        devis2020.EstFabriqueHorsUE = dataActeParam2.Any(x => x.LieuFabrication == 'H');

                        if (devis2020.EstFabriqueHorsUE)
                        {
                            // Countries come from every act that names one, not only the 'H' ones.
                            // They are de-duplicated in first-seen order and joined with ';', for
                            // example X, Y, X gives "X;Y".
                            var tmp = dataActeParam2.Where(x => !String.IsNullOrEmpty(x.PaysFabrication)).ToList();
                            
                            devis2020.PaysFabrique = tmp.Count == 0 
                                                   ? "" 
                                                   : tmp.Select(x => x.PaysFabrication).Distinct().Aggregate((cur, next) => cur + ";" + next);

                        }

                        // Subcontracting places follow the same any-act rule as manufacturing:
                        // 'F', 'E' and 'H' each set their own flag.
                        devis2020.EstSousTraitanceFrance = dataActeParam2.Any(x => x.LieuSousTraitance == 'F');
                        devis2020.EstSousTraitanceUE = dataActeParam2.Any(x => x.LieuSousTraitance == 'E');
                        devis2020.EstSousTraitanceHorsUE = dataActeParam2.Any(x => x.LieuSousTraitance == 'H');

                        if (devis2020.EstSousTraitanceHorsUE)
                        {
                            var tmp = dataActeParam2.Where(x => !String.IsNullOrEmpty(x.PaysSousTraitance)).ToList();
                            // Same gathering as the manufacturing countries: distinct non-empty
                            // values from all acts, joined with ';'.
                            devis2020.PaysSousTraitance = tmp.Count == 0
                                                        ? ""
                                                        : tmp.Select(x => x.PaysSousTraitance).Distinct().Aggregate((cur, next) => cur + ";" + next);
                        }

                        // Once act data exists, the with and without flags are exact opposites.
                        // For example, a single act subcontracted with 'E' gives AvecSousTraitance
                        // true and SansSousTraitance false.
                        devis2020.AvecSousTraitance = devis2020.EstSousTraitanceFrance ||
                            devis2020.EstSousTraitanceUE ||
                            devis2020.EstSousTraitanceHorsUE;

                        devis2020.SansSousTraitance = !devis2020.AvecSousTraitance;
                    }

                    _logger.Info($"{LogPrefix} : Remplissage des lignes de devis");
                    // Line numbers restart at 1 for each proposition and rise by one per line,
                    // following the order of proposition.Lignes.
                    int index = 1;
                    foreach (var l in proposition.Lignes)
                    {
                        string RefActeCyvelix = l.Devis1.Soin.CodeActe;
                        string materiaux = string.Empty;
                        // A blank Cyvelix code skips the lookup and keeps an empty materials
                        // string.
                        if (!string.IsNullOrWhiteSpace(RefActeCyvelix))
                        {
                            // Materials are filled only when the Cyvelix code maps to exactly one
                            // act parameter.
                            var acteP = await this.GetActeParamAsync(praticienId, RefActeCyvelix);
                            // The lookup returns null unless the code matches exactly one act.
                            // When it matches, zero material numbers are dropped and the rest
                            // joined with '-', for example 12, 0, 7 gives "12-7".
                            if (acteP != null)
                                materiaux = string.Join("-", acteP.DepassementCMU.ListeNumeroMateriau.Where(mat => mat != 0));
                        }
                        // CodeActe uses Devis2's CCAM code when present. Otherwise it uses the
                        // Sécu code with the integer part of its coefficient appended, unless the
                        // code is HN or NPC: SC with 12.5 gives SC12, and NPC stays NPC. The
                        // non-AMO amount is the fee minus the Sécu refund, for example 100 - 30 =
                        // 70. HonoraireLimite is null when no ceiling is found.
                        var lDevis = new LigneDevis2020(index++)
                        {
                            NumeroTraitement = (int)l.NumeroLigne,
                            NumeroDents = LordaLin.Helpers.DecryptDentsHelper.SoinToDentsV2(l.Devis1, l.Devis2),
                            CodeActe = string.IsNullOrEmpty(l.Devis2.Soin.CodeCCAM)
                                         ? ((l.Devis1.Soin.CodeSecuActe != "HN" && l.Devis1.Soin.CodeSecuActe != "NPC")
                                            ? $"{l.Devis1.Soin.CodeSecuActe}{(int)l.Devis1.Soin.CoeffiActe}"
                                            : l.Devis1.Soin.CodeSecuActe)
                                         : l.Devis2.Soin.CodeCCAM,
                            Libelle = l.Devis1.Soin.LibelleActe,
                            Panier = l.Devis2.Soin3.PanierDeSoin >= (sbyte)CodePanier.Sante100 ? l.Devis2.Soin3.PanierDeSoin.ToString() : "",
                            HonoraireLimite = (decimal?)GetPlafondConventionActe(l.Devis2.Soin.CodeCCAM, IsCSS, dataDevis.DateDevis)?.Plafond,
                            Honoraire = GetMontantPrestation(l.Devis1.Soin),
                            BaseDeRemboursement = l.Devis2.Soin.MontantBaseRemboursement,
                            MontantRembourseAMO = l.Devis1.RemboursementSecu,
                            MontantNonRembourseAMO = GetMontantPrestation(l.Devis1.Soin) - l.Devis1.RemboursementSecu,
                            Materiaux = materiaux,
                            EstRealiseParPraticien = true
                        };
                        devis2020.LignesDevis.Add(lDevis);
                    }
                    Propositions.Add(devis2020);
                    // Clears only the local variable; the Image stays referenced by the Devis2020
                    // added above.
                    sign = null;
                }
                return Propositions;
            }
            catch (Exception ex)
            {
                // Any failure discards every proposition built so far: the caller receives null,
                // not a partial list.
                _logger.Error($"{LogPrefix ?? ""}", ex);
                return null;
            }
        }

        /// <summary>
        /// Récupère les données des alternatives pour devis
        /// </summary>
        public async Task<List<ConfigAlternative>> GetAlternativesDataAsync(int praticienId)
        {
            string LogPrefix = "CyvelixApi - GetAlternativesDataAsync";
            _logger.Info($"{LogPrefix} : Récupération des données d'alternatives");
            // The alternatives are stored as a JSON string in the practitioner settings. A null
            // string means none are stored, and the default-building branch runs instead.
            var dataAlternatives_json = await _assistantCCAMSettingsService.GetAssistantCCAMPraticienSettings_AlternativesAsync(praticienId);
            if (dataAlternatives_json != null)
            {
                try
                {
                    // Malformed JSON is logged and returns null. It does not fall back to
                    // rebuilding the defaults.
                    return JsonConvert.DeserializeObject<List<ConfigAlternative>>(dataAlternatives_json);
                }
                catch (Exception ex)
                {
                    _logger.Error($"{LogPrefix} : Récupération des données d'alternatives", ex);
                    return null;
                }
            }
            else
            {
                _logger.Info($"{LogPrefix} : Aucune donnée d'alternatives trouvée.");

                var configs = new List<ConfigAlternative>();
                //Création des valeurs par défaut quand aucune donnée n'est retournée
                AlternativesDevisPaniersDeSoins alternativeWindow = null;
                AlternativesDevisViewModel altVM = null;
                CancellationTokenSource cancellationTokenSource;
                try
                {
                    // WPF windows belong to their dispatcher thread, so the window and its view
                    // model are created there. Awaiting the dispatcher operation makes sure altVM
                    // is set before it is tested below.
                    await DispatcherService.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                          new Action(() =>
                                          {
                                              alternativeWindow = new AlternativesDevisPaniersDeSoins();
                                              if (alternativeWindow != null && alternativeWindow.DataContext != null && alternativeWindow.DataContext is AlternativesDevisViewModel)
                                                  altVM = alternativeWindow.DataContext as AlternativesDevisViewModel;
                                          }));
                    if (altVM != null)
                    {
                        _logger.Info($"{LogPrefix} : Construction des données par défaut");
                        // The view model computes the defaults for this practitioner: its context
                        // is set first, then LoadDataAsync fills Configurations, which are cast to
                        // ConfigAlternative and copied into configs.
                        altVM.SetContextElements(praticienId);
                        cancellationTokenSource = new CancellationTokenSource();
                        await altVM.LoadDataAsync(cancellationTokenSource.Token);
                        // copie des données du vm dans la liste retournée
                        configs = new List<ConfigAlternative>(altVM.Configurations.ToList().Select(confVM => (ConfigAlternative)confVM));
                        _logger.Info($"{LogPrefix} : Sauvegarde...");
                        // The defaults are saved through the view model, using the same
                        // practitioner context set above.
                        altVM.SaveDataAsync();
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error($"{LogPrefix} : Création des alternatives par défaut", ex);
                }
                finally
                {
                    // Cleanup also runs on the dispatcher because it touches the window's
                    // DataContext. It clears the references and forces a full garbage collection
                    // to release the window.
                    await DispatcherService.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                          new Action(() =>
                                          {
                                              altVM = null;
                                              alternativeWindow.DataContext = null;
                                              alternativeWindow = null;
                                              System.GC.Collect();
                                          }));
                }
                // An empty default list is reported as null, the same result as a failure.
                if (configs.Count > 0)
                    return configs;
                return null;
            }
        }

        /// <summary>
        /// Imprime le devis d'un patient avec PEL
        /// </summary>
        /// <param name="devis2020"></param>
        /// <param name="propositionId"></param>
        /// <param name="patientId"></param>
        /// <param name="devisId"></param>
        /// <param name="name"></param>
        public bool PrintDevisReglementaire2020(Devis2020 devis2020, int propositionId, int patientId, int devisId, string name)
        {
            string LogPrefix = "CyvelixApi - PrintDevisReglementaire2020Async";
            try
            {
                _logger.Info($"{LogPrefix} : Envoi de l'impression");
                // The service's boolean is returned as is. Any exception is logged and also
                // reported as false, so callers cannot tell a thrown error from a refused print.
                return this._printDevis2020Service.GenerateDevis2020(devis2020, propositionId, patientId, devisId, name);
            }
            catch (Exception ex)
            {
                _logger.Error($"{LogPrefix ?? ""}", ex);
                return false;
            }
        }

        #endregion

        #region Private helpers

        /// <summary>
        /// Chooses the fee by act type: 'C' uses MontantProthCnj, 'A' uses MontantProthAdj, and any
        /// other type uses MontantSoin. PrepareDevis2020DataAsync uses this value both as the line
        /// fee and as the base for the non-reimbursed amount.
        /// </summary>
        private static decimal GetMontantPrestation(Soin1V3 soin)
        {
            if (soin.TypeActe == 'C')
                return soin.MontantProthCnj;
            if (soin.TypeActe == 'A')
                return soin.MontantProthAdj;
            return soin.MontantSoin;
        }

        private static string NIRConverter(string value)
        {
            string nir = value.ToString();
            // Only 13- and 15-character values are spaced; any other length, empty included, comes
            // back unchanged.
            if (nir.Length != 13 && nir.Length != 15)
                return nir;

            // Groups the first 13 characters as 1-2-2-2-3-3, for example 1234567890123 becomes "1
            // 23 45 67 890 123".
            string result = string.Format("{0} {1}{2} {3}{4} {5}{6} {7}{8}{9} {10}{11}{12}",
                nir[0], nir[1], nir[2], nir[3], nir[4], nir[5], nir[6], nir[7], nir[8], nir[9], nir[10], nir[11], nir[12]);
            // The last two characters of a 15-character value form a final group, for example
            // 123456789012345 ends in "123 45".
            if (nir.Length == 15)
                result += $" {nir[13]}{nir[14]}";
            return result;
        }

        #endregion

        public AssistantBiblioCCAMLib.Models.Acte GetActeNomenclatureById(int ActeId)
        {
            // Returns the first act whose ID matches, or null when none matches or when the
            // nomenclature or its act list is null.
            return _nomenclatureCCAM?.Actes?.Find(act => act.ID == ActeId);
        }

        public async Task<bool?> GetIsThirdPartyActivAsync(PeltaTro.ThirdParty.EThirdPartyApplication application, int? practitionerPosition)
        {
            // Pass-through with no logging; a null practitioner position is forwarded as is.
            return await _thirdPartyService.IsApplicationActivAsync(application, practitionerPosition);
        }

        public async Task<PeltaTro.ThirdParty.Feedji.FeedjiDevisResource> GetFeedjiDevisAsync(int practitionerPosition, int patientId, int devisId)
        {
            // Pass-through to the third-party service; exceptions reach the caller unlogged.
            return await _thirdPartyService.GetFeedjiDevisAsync(practitionerPosition, patientId, devisId);
        }

        #region Constructor

        /// <summary>
        /// Every dependency is stored as given, without null checks. The Cyvelix and install hub
        /// clients must be non-null, because their events are subscribed here during construction.
        /// </summary>
        public CyvelixApi(
            ICyvelixLogManager logger,
            ICyvelixHubClient hubClient,
            IFeedjiHubClient feedjiHubClient,
            IInstallHubClient installHubClient,
            IRecallService recallService,
            IBridgesService bridgesService,
            IThirdPartyService thirdPartyService,
            IAgreement2018Service agreementService,
            IDevisService devisService,
            IDevisExtraInfo devisExtraInfService,
            IPrintDevis2020Service printDevis2020Service,
            IPatientService patientService,
            ICabinetService cabinetService,
            IAssistantCCAMSettingsService assistantCCAMSettingsService,
            IActeParamService acteParamService,
             ITablePyxVitalManager tablePyxVitalManager,
             INomenclatureCCAM nomenclatureCCAM)
        {
            _logger = logger;
            _hubClient = hubClient;
            _feedjiHubClient = feedjiHubClient;
            _installHubClient = installHubClient;
            _recallService = recallService;
            _bridgesService = bridgesService;
            _thirdPartyService = thirdPartyService;
            _agreementService = agreementService;
            _devisExtraInfoService = devisExtraInfService;
            _devisService = devisService;
            _printDevis2020Service = printDevis2020Service;
            _patientService = patientService;
            _cabinetSevice = cabinetService;
            _assistantCCAMSettingsService = assistantCCAMSettingsService;
            _acteParamService = acteParamService;
            _tablePyxVitalManager = tablePyxVitalManager;
            _nomenclatureCCAM = nomenclatureCCAM;

            // Failures and disconnections of the Cyvelix hub schedule a reconnection. Errors are
            // only logged.
            _hubClient.OnError += CyvelixApi_OnError;
            _hubClient.OnConnectionFailed += CyvelixApi_OnConnectionFailed;
            _hubClient.OnDisconnected += _hubClient_OnDisconnected;
            _hubClient.OnConnected += _hubClient_OnConnected;

            // Gestion des événements de connexion du hub install.
            _installHubClient.OnError += (Exception ex) => { _logger?.Error("Erreur sur hub INSTALL", ex); };
            // Install hub events are only logged. Unlike the Cyvelix hub, a failure or
            // disconnection here schedules no retry.
            _installHubClient.OnConnectionFailed += (System.Exception ex) => { _logger?.Error("Echec de connexion sur hub INSTALL", ex); };
            _installHubClient.OnDisconnected += () => { _logger?.Error("Déconnexion du hub INSTALL"); };
            _installHubClient.OnConnected += () => { _logger?.Info("La connexion au hub INSTALL a été établie"); };

            // récupération du dossier de program data de CybeNo.
            if (CalbeVo.Juliew.Configuration.ReadDatasPath(out var localDatas))
            {
                // initialisation des données de tables PyxVital.
                SyncAsyncHelper.RunSync(async () =>
                {
                    // RunSync blocks the constructor until the tables are read from
                    // <data>\pxdatas\TABLES, so ceiling lookups after construction see the loaded
                    // tables. A read failure is only logged, and a missing data path skips the
                    // load entirely.
                    try
                    {
                        // Exécution en asynchrone.
                        await _tablePyxVitalManager.InitAsync(Path.Combine(localDatas, @"pxdatas\TABLES"));
                    }
                    catch (Exception ex)
                    {
                        _logger?.Error("Impossible d'accéder aux fichiers tables de pyxvital", ex);
                    }
                });
            }

           
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Ouvre les connexions aux hubs
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ConnectAsync()
        {
             // The Feedji and install hub results are ignored. Only the Cyvelix hub result decides
             // the return value.
             await _feedjiHubClient.ConnectAsync();
            // On ne check pas le résultat de connexion au hub install
            // fonction de la présence de la clé du cabinet.
            await _installHubClient.ConnectAsync();
            // On check le résultat de la connexion sur le hub cyvelix.
            return await _hubClient.ConnectAsync();
        }

        #endregion

        #region Private methods

        private void _hubClient_OnConnected()
        {
            // Logs only; a connection needs no further setup here.
            _logger?.Info("La connexion au hub CYVELIX a été établie");
        }

        private void _hubClient_OnDisconnected()
        {
            _logger?.Error("La connexion au hub CYVELIX a été perdue");
            // The retry runs on the thread pool so the event handler returns at once. After 10000
            // ms it calls ConnectAsync, which reconnects the Feedji and install hubs before the
            // Cyvelix hub.
            Task.Run(async () =>
            {
                _logger?.Info("Nouvelle tentative de connexion au hub CYVELIX");
                await Task.Delay(10000);
                await ConnectAsync();
            });
        }

        private void CyvelixApi_OnConnectionFailed(Exception ex)
        {
            _logger?.Error("La connexion au hub CYVELIX n'a pas pu être établie", ex);
            // Same delayed retry as after a disconnection: wait 10000 ms off the event thread,
            // then call ConnectAsync for all three hubs.
            Task.Run(async () =>
            {
                _logger?.Info("Nouvelle tentative de connexion au hub CYVELIX");
                await Task.Delay(10000);
                await ConnectAsync();
            });
        }

        private void CyvelixApi_OnError(Exception ex)
        {
            // Errors are only logged; reconnection is left to the disconnect and connection-failed
            // handlers.
            _logger?.Error("Une erreur s'est produite sur le hub CYVELIX", ex);
        }

        #endregion



        /// <summary>
        /// Demande l'ouverture de la fiche d'un patient
        /// </summary>
        public async Task ShowPatientFolderAsync(uint patientId, Guid? machineId)
        {
            try
            {
                // machineId is forwarded unchanged, null included.
                await _hubClient.ShowPatientFolderAsync(patientId, machineId);
            }
            catch (Exception ex)
            {
                _logger?.Error($"Erreur lors de l'envoi de la demande d'ouverture de la fiche patient {patientId}", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Transmet l'information de création d'un patient
        /// </summary>
        public async Task PatientCreatedAsync(uint patientId)
        {
            try
            {
                // Patient notifications go only to the Cyvelix hub; a failure is logged and
                // rethrown.
                await _hubClient.PatientCreatedAsync(patientId);
            }
            catch (Exception ex)
            {
                _logger?.Error($"Erreur lors de l'envoi de l'information d'un nouveau patient", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Transmet l'information de modification d'un patient
        /// </summary>
        public async Task PatientUpdatedAsync(uint patientId, uint modifiedPatientId)
        {
            try
            {
                // Both ids are forwarded in this order, the patient id first and the modified
                // patient id second.
                await _hubClient.PatientUpdatedAsync(patientId, modifiedPatientId);
            }
            catch (Exception ex)
            {
                _logger?.Error($"Erreur lors de l'envoi de l'information d'une modification de patient", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Transmet l'information de suppression d'un patient
        /// </summary>
        public async Task PatientDeletedAsync(uint patientId)
        {
            try
            {
                await _hubClient.PatientDeletedAsync(patientId);
            }
            catch (Exception ex)
            {
                _logger?.Error($"Erreur lors de l'envoi de l'information d'une suppression d'un patient", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Transmet l'information de création d'un rendez-vous
        /// </summary>
        public async Task AppointementCreatedAsync(PeltaTro.EntitiesV3.Rdv appointement)
        {
            try
            {
                await _hubClient.AppointementCreatedAsync(appointement);
            }
            catch (Exception ex)
            {
                _logger?.Error($"Erreur lors de l'envoi de l'information d'un nouveau rdv", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Transmet l'information de modification d'un rendez-vous
        /// </summary>
        public async Task AppointementUpdatedAsync(PeltaTro.EntitiesV3.Rdv oldAppointement, PeltaTro.EntitiesV3.Rdv modifiedAppointement)
        {
            try
            {
                // Both the previous and the modified appointment objects are forwarded, in that
                // order.
                await _hubClient.AppointementUpdatedAsync(oldAppointement, modifiedAppointement);
            }
            catch (Exception ex)
            {
                _logger?.Error($"Erreur lors de l'envoi de l'information d'une modification de rdv", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Transmet l'information de modification du statut d'un rendez-vous
        /// </summary>
        public async Task StatusOfAppointementUpdatedAsync(PeltaTro.EntitiesV3.Rdv appointement, PeltaTro.EntitiesV3.EnumRdvFlags oldStatus)
        {
            try
            {
                // The appointment and its previous status flags are forwarded together to the hub.
                await _hubClient.StatusOfAppointementUpdatedAsync(appointement, oldStatus);
            }
            catch (Exception ex)
            {
                _logger?.Error($"Erreur lors de l'envoi de l'information d'un changement de statut d'un rdv", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Transmet l'information de suppression d'un rendez-vous
        /// </summary>
        public async Task AppointementDeletedAsync(PeltaTro.EntitiesV3.Rdv appointement)
        {
            try
            {
                await _hubClient.AppointementDeletedAsync(appointement);
            }
            catch (Exception ex)
            {
                _logger?.Error($"Erreur lors de l'envoi de l'information d'une suppression d'un rdv", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Démarre la salle d'attente si configurée pour le faire au démarrage de Cyvelix
        /// </summary>
        public async Task StartWaitingRoomIfConfiguredAsync()
        {
            try
            {
                var machineSettings = await _recallService.GetMachineSettingsAsync();
                // Missing machine settings count as configured to start, so only settings with
                // ShowWaitingRoomAtStartup false skip the waiting room.
                if (machineSettings == null || machineSettings.ShowWaitingRoomAtStartup)
                {
                    if (CalbeVo.Juliew.Configuration.ReadPrgPath(out var prgPath))
                    {
                        // The executable is looked up in the program folder. A missing file or an
                        // unknown folder is logged rather than thrown.
                        var wrPath = Path.Combine(prgPath, "WaitingRoom.exe");
                        if (File.Exists(wrPath))
                            Process.Start(wrPath);
                        else
                            _logger?.Error($"L'exécutable salle d'attente n'a pas été trouvé dans le dossier {prgPath}");
                    }
                    else
                        _logger?.Error($"La salle d'attente ne peut pas démarrer. Le dossier Prg de Cyvelix est indéterminé");
                }
                else
                    _logger?.Info("La salle d'attente n'est pas configurée pour démarrer avec Cyvelix sur cette machine");
            }
            catch (Exception ex)
            {
                _logger?.Error("Erreur lors de la demande d'ouverture de la salle d'attente", ex);
                // Exceptions from the settings read or Process.Start are logged and rethrown to
                // the caller.
                throw ex;
            }
        }
    }
}

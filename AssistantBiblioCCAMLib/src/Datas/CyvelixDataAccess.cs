/*
 * Serves CCAM and NGAP act data, favourites, patient care records, quotes and CCAM assistant
 * settings to the CCAM assistant by delegating to injected services, and keeps a per-instance
 * in-memory cache of acts in DataActes. Act lookups first search that cache, call the act-param
 * service on a miss, convert each result with ToActeParam and add it back to DataActes. Access to
 * the cache is serialised by semaphoreActeP, with separate semaphores for family loading and for
 * act-by-family loading. Messenger CLOSE and REFRESHDATA notifications empty the caches through
 * ResetData, and REFRESHDATA also reloads the practitioner's settings and then broadcasts
 * DATACHANGED.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AssistantBiblioCCAMLib.Models;
using PeltaTro.EntitiesV3;
using AssistantContext;
using PeltaTro.ElviMex.AMCPyx;
using Newtonsoft.Json;
using AssistantBiblioCCAMLib.ViewModel;
using AssistantBiblioCCAMLib.Extensions;
using System.Threading;
using CalbeVo.Diagnostic;
using CalbeVo.Helpers;
using static CalbeVo.Juliew;
using PeltaTro.AssistantCCAM.Favoris;
using PeltaTro.AssistantCCAM.Settings;
using PeltaTro.Agreement;
using PeltaTro.EntitySV;
using Cyvelix.WebApi.Client.Services;
using Cyvelix.WebApi.Client.Resources;
using BeldaZo.Manager.Managers.Abstract;
using GalaSoft.MvvmLight.Messaging;
using System.IO;

namespace AssistantBiblioCCAMLib.Datas
{
    public class CyvelixDataAccess : IDataAccess
    {
        #region Services
        /// <summary>
        /// All injected services are stored as given; most public methods return an empty list,
        /// null or false when their service is null, but the nomenclature, patient, settings and
        /// table calls below do not all check for this.
        /// </summary>
        private readonly CalbeVo.Diagnostic.ILogManager _logger;
        private readonly AssistantContext.IContext _context;
        private readonly ISoinService _soinService;
        private readonly IAssistantCCAMService _assistantService;
        private readonly IActeParamService _acteParamService;
        private readonly INomenclatureCCAM _nomenclatureCCAM;
        private readonly IPatientService _patientService;
        private readonly ITablePyxVitalManager _tablepyxManager;
        private readonly IAgreement2018Service _agreementService;
        private readonly IAssistantCCAMSettingsService _assistantSettingsService;
        private readonly IDevisService _devisService;
        private readonly ICcamSRTService _ccamService;
        #endregion

        #region Favoris

        /// <summary>
        /// Récupère les groupes de favoris
        /// </summary>
        public async Task<List<FavoriGroup>> GetFavoriGroupsAsync()
        {
            List<FavoriGroup> result = new List<FavoriGroup>();

            if (_assistantService == null)
            {
                return result;
            }

            var groups = await _assistantService.GetFavoriGroupsAsync(_context.IDUtilisateur);
            if (groups != null && groups.Count > 0)
            {
                result.AddRange(groups);
            }

            return result;
        }

        /// <summary>
        /// Récupère les favoris d'un utilisateur
        /// </summary>
        public async Task<List<FavoriContainer>> GetFavorisAsync()
        {
            List<FavoriContainer> result = new List<FavoriContainer>();

            if (_assistantService == null)
            {
                return result;
            }

            var favoris = await _assistantService.GetAllFavorisAsync(_context.IDUtilisateur);
            if (favoris != null && favoris.Count > 0)
            {
                result.AddRange(favoris);
            }

            return result;
        }

        /// <summary>
        /// Récupère les favoris non affectés à un groupe
        /// </summary>
        public async Task<List<FavoriContainer>> GetLonelyFavorisAsync()
        {
            List<FavoriContainer> result = new List<FavoriContainer>();

            if (_assistantService == null)
            {
                return result;
            }

            var favoris = await _assistantService.GetLonelyFavorisAsync(_context.IDUtilisateur);
            if (favoris != null && favoris.Count > 0)
            {
                result.AddRange(favoris);
            }

            return result;
        }

        /// <summary>
        /// Sauvegarde un favori
        /// </summary>
        public async Task<FavoriContainer> SaveFavoriAsync(FavoriContainer favori)
        {
            if (_assistantService == null)
            {
                return null;
            }

            return await _assistantService.SaveFavori(favori);
        }

        /// <summary>
        /// Sauvegarde un groupe
        /// </summary>
        public async Task<FavoriGroup> SaveGroupAsync(FavoriGroup group)
        {
            if (_assistantService == null)
            {
                return null;
            }

            return await _assistantService.SaveGroup(group);
        }

        /// <summary>
        /// Suppression d'un favori
        /// </summary>
        public async Task<bool> RemoveFavoriAsync(int favoriId)
        {
            if (_assistantService == null)
            {
                return false;
            }

            return await _assistantService.RemoveFavori(favoriId);
        }

        /// <summary>
        /// Suppression d'un groupe
        /// </summary>
        public async Task<bool> RemoveFavoriGroupAsync(int groupId)
        {
            if (_assistantService == null)
            {
                return false;
            }

            return await _assistantService.RemoveGroup(groupId);
        }
        #endregion

        #region PV3
        /// <summary>
        /// semaphoreFamPV3 guards FamillesParam; semaphoreActePV3 serialises GetActesParamAsync;
        /// semaphoreActeP guards every read and write of DataActes in the async act methods. Each
        /// allows one holder at a time.
        /// </summary>
        SemaphoreSlim semaphoreFamPV3 = new SemaphoreSlim(1, 1);
        SemaphoreSlim semaphoreActePV3 = new SemaphoreSlim(1, 1);
        SemaphoreSlim semaphoreActeP = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Shared list that GetNomenclatureRElements clears and refills on each call and then
        /// returns as the same instance.
        /// </summary>
        private List<ElementRechercheActe> LElementsRecherche = new List<ElementRechercheActe>();

        /// <summary>
        /// Lower-cased, trimmed family ids whose acts GetActesParamAsync has fetched from the
        /// service, so acts cached through code lookups alone do not count as a fully loaded
        /// family.
        /// </summary>
        private HashSet<string> FamillesActesChargees = new HashSet<string>();

        /// <summary>
        /// Cache of acts built from service results; entries are matched by RefActe, CodeCCAM,
        /// CodeNGAP, IdFamille or CodeGraphique depending on the lookup.
        /// </summary>
        public List<ActeParam> DataActes { get; private set; } = new List<ActeParam>();

        #endregion

        #region Constructeur - Destructeur
        public CyvelixDataAccess(CalbeVo.Diagnostic.ILogManager logger, AssistantContext.IContext context, ISoinService soinService, IAssistantCCAMService ACCAMService, IActeParamService acteParamService, INomenclatureCCAM nomenclatureCCAM,
                               IPatientService patientService, ITablePyxVitalManager tablepyxManager, IAgreement2018Service agreementService, IAssistantCCAMSettingsService assistantSettingsService, IDevisService devisService,
                               ICcamSRTService ccamService)
        {
            _logger = logger;
            _context = context;
            _soinService = soinService;
            _assistantService = ACCAMService;
            _acteParamService = acteParamService;
            _nomenclatureCCAM = nomenclatureCCAM;
            _patientService = patientService;
            _tablepyxManager = tablepyxManager;
            _agreementService = agreementService;
            _assistantSettingsService = assistantSettingsService;
            _devisService = devisService;
            _ccamService = ccamService;

            _logger?.Info("Création de CyvelixDataAccess");

            #region Register Messages

            _logger?.Info("CyvelixDataAccess - Register msg CLOSE");
            // Registered with _context.ContextName as token, so only CLOSE messages sent with this
            // context's token reach this handler.
            Messenger.Default.Register<NotificationMessage>(this, _context.ContextName, (x) =>
            {
                if (x.Notification == MvvmMessengerHelper.CLOSE)
                {
                    _logger?.Info($"CyvelixDataAccess - Réception d'un message CLOSE, purge des actes Cyvelix.");
                    ResetData();
                }
            });
            
            _logger?.Info("CyvelixDataAccess - Register msg REFRESHDATA");
            // Registered without a token, so it receives REFRESHDATA notifications sent without
            // one; the caches are emptied before the settings reload so later lookups go back to
            // the services.
            Messenger.Default.Register<NotificationMessage>(this, (x) =>
            {
                if (x.Notification == MvvmMessengerHelper.REFRESHDATA)
                {
                    _logger?.Info($"CyvelixDataAccess - Réception d'un message REFRESHDATA, purge des actes Cyvelix.");
                    ResetData();

                    // The handler is synchronous, so the async settings reload is driven through
                    // SyncAsyncHelper.RunSync before DATACHANGED is sent.
                    SyncAsyncHelper.RunSync(async () =>
                    {
                        await this.ReloadAssistantCcamSettingsPraticienAsync();
                    });

                    _logger?.Info("CyvelixDataAccess - Envoi d'un message DATACHANGED.");
                    Messenger.Default.Send(new NotificationMessage(this, MvvmMessengerHelper.DATACHANGED));
                }
            });
            
            
            string datasPath;
            // The pyxvital tables are initialised only when a data path is configured; an
            // initialisation failure is logged and construction still completes.
            if (Configuration.ReadDatasPath(out datasPath))
            {                
                SyncAsyncHelper.RunSync(async () =>
                {
                    try
                    {
                        await _tablepyxManager.InitAsync(Path.Combine(datasPath, "pxdatas\\TABLES"));
                    }
                    catch (Exception ex)
                    {
                        _logger?.Error("Impossible d'accéder aux fichiers tables de pyxvital", ex);
                    }
                });
            }

            #endregion

            _logger?.Info("Création de CyvelixDataAccess => OK");
        }
        #endregion

        private const string LogPrefix = "CyvelixDataAccess";

        #region RefreshData
        /// <summary>
        /// Re-fetches every cached act and returns the cache size afterwards, or 0 if any step
        /// throws.
        /// </summary>
        public async Task<int> RefreshDataAsync()
        {
            // Iterates over a copy because RefreshDataForCodeAsync removes acts from DataActes and
            // adds new ones, which would break enumeration of the live list.
            var list = new List<ActeParam>(DataActes);
            try
            {
                _logger?.Info($"CyvelixDataAccess - Démarrage RefreshData");
                _logger?.Info(string.Format("{0} - {1} acte(s) à mettre à jour.", LogPrefix, DataActes.Count));
                foreach (var act in list)
                {
                    // NGAP actes pass an empty CCAM code so they are reloaded by their Cyvelix
                    // code; CCAM actes are reloaded by their CCAM code, which takes precedence in
                    // RefreshDataForCodeAsync.
                    await RefreshDataForCodeAsync(act.RefActe, !act.EstNGAP ? act.CodeCCAM : "", act.DateReference);
                }
                // The count logged and returned is the size of the rebuilt cache, which can differ
                // from the number of acts refreshed when a code now yields more or fewer acts.
                _logger?.Info(string.Format("{0} - Fin RefreshData - {1} acte(s) mis à jour.", LogPrefix, DataActes.Count));
                return DataActes.Count;
            }
            catch (Exception ex)
            {
                _logger?.Error("CyvelixDataAccess - RefreshDataAsync" + ex.Message);
                return 0;
            }
        }

        /// <summary>
        /// Rafraichit les données d'un acte
        /// </summary>
        /// <param name="CodeCyvelix">Code Cyvelix</param>
        public async Task<bool> RefreshDataForCodeAsync(string CodeCyvelix, string CodeCCAM, DateTime dateSoin)
        {
            // Returns false when both codes are blank or the removal throws; otherwise it returns
            // true even if the reload finds nothing.
            bool hasju = !string.IsNullOrWhiteSpace(CodeCyvelix);
            bool hasCcam = !string.IsNullOrWhiteSpace(CodeCCAM);
            await semaphoreActeP.WaitAsync();
            try
            {
                if (!hasju && !hasCcam)
                    return false;

                List<ActeParam> actes = new List<ActeParam>();
                if (hasju)
                    actes.AddRange(DataActes.FindAll((a) => a.RefActe.MinimalForm() == CodeCyvelix.MinimalForm()));
                if (hasCcam)
                    actes.AddRange(DataActes.FindAll((a) => a.EstNGAP == false && a.CodeCCAM.MinimalForm() == CodeCCAM.MinimalForm() && !actes.Contains(a)));

                // Removing the matched acts forces the following lookup to miss the cache and
                // fetch fresh data for dateSoin.
                actes?.ForEach(a => DataActes.Remove(a));
            }
            catch (Exception ex)
            {
                _logger?.Error("CyvelixDataAccess - RefreshDataForCodeAsync" + ex.Message);
                return false;
            }
            finally
            {
                semaphoreActeP.Release();
            }

            // The reload runs after the semaphore is released because GetActesFromCodeAsync and
            // GetActesFromCyvelixCodeAsync take semaphoreActeP themselves; SemaphoreSlim is not
            // reentrant, so calling them inside the try would deadlock.
            if (hasCcam)
                await this.GetActesFromCodeAsync(CodeCCAM, dateSoin, false);
            else
                await this.GetActesFromCyvelixCodeAsync(CodeCyvelix, dateSoin);
            return true;
        }

        #endregion

        #region ResetData
        public void ResetData()
        {
            try
            {
                _logger?.Info("CyvelixDataAccess - ResetData => Purge des actes enregistrés.");
                DataActes?.Clear();
                FamillesParam?.Clear();
                LElementsRecherche?.Clear();
                FamillesActesChargees?.Clear();
            }
            catch (Exception ex)
            {
                _logger?.Error("CyvelixDataAccess - ResetData", ex);
            }
        }
        #endregion

        /// <summary>
        /// Valorise les settings ccamassistant du praticien
        /// </summary>
        public async Task ReloadAssistantCcamSettingsPraticienAsync()
        {
            try
            {
                // Default list of seven CCAM codes, stored as a JSON array string in the same form
                // that ListeActeCcamFactNonValider deserialises.
                string defaultListe = "[\"HBGD011\", \"HBGD027\", \"HBJA003\", \"HBJA171\", \"HBJA634\", \"HBLD045\", \"HBQD001\"]";
                var settings = await this.GetAssistantCCAMPraticienSettingsAsync(_context.IDUtilisateur);
                // si les settings du pratcien ou la liste est vide - on prend les defaults
                if (settings == null || (settings != null && string.IsNullOrWhiteSpace(settings.ListeActeCcamFactNonValider_json)))
                {
                    if (settings == null)
                        settings = new AssistantCCAMPraticienSettings { PraticienId = _context.IDUtilisateur };
                    settings.ListeActeCcamFactNonValider_json = defaultListe;
                    await this.SaveAssistantCCAMPraticienSettingsAsync(settings);
                }

                // The local settings object is kept, not the value returned by the save; if an
                // exception occurs before this line, SettingsCcamPraticien keeps its previous
                // value.
                SettingsCcamPraticien = settings;

            }
            catch (Exception ex)
            {
                _logger?.Error("CyvelixDataAccess - ReloadAssistantCcamSettingsPraticienAsync", ex);
            }
        }

        #region Nomenclatures CCAM

        public List<Famille> GetFamillesNomenclatures()
        {
            return _nomenclatureCCAM?.Familles;
        }

        public Famille GetFamilleNomenclatureById(int FamilleID)
        {
            return _nomenclatureCCAM?.Familles?.Find((F) => F.ID == FamilleID);
        }

        public List<Acte> GetActesNomenclatures()
        {
            return _nomenclatureCCAM?.Actes;
        }

        public Acte GetActeNomenclatureById(int ActeID)
        {
            return _nomenclatureCCAM?.Actes?.Find(act => act.ID == ActeID);
        }

        public bool GetActeNomenclatureByCode(string CodeCCAM, DateTime dateReference, out Acte acteCCAM)
        {
            // Matches acts whose ActeDirect code contains CodeCCAM as a substring, or that have a
            // decision whose act code equals it exactly.
            var list = _nomenclatureCCAM?.Actes?.Where(act => (!string.IsNullOrWhiteSpace(act.ActeDirect?.Code) && act.ActeDirect.Code.Contains(CodeCCAM)) || act.Decisions.Exists(d => d.Acte.Code == CodeCCAM)).ToList();
            // Validity bounds are inclusive on both ends, the same test used in
            // GetNomenclatureRElements.
            var result = list.Find(act => act.DateDebut <= dateReference && dateReference <= act.DateFin);
            // When no match is valid at dateReference, the first match is still returned through
            // acteCCAM, but the method returns false; the return value is true only when a
            // date-valid act was found.
            acteCCAM = result ?? list.FirstOrDefault();
            return result != null;
        }
        #endregion

        /// <summary>
        /// Retourne une collection d'ElementRechercheActe pour la méthode en Recherche
        /// </summary>
        public List<ElementRechercheActe> GetNomenclatureRElements(DateTime dateReference)
        {
            // Callers that kept the list from a previous call see its content replaced, because
            // the same list instance is reused.
            LElementsRecherche.Clear();

            foreach (Famille fam in _nomenclatureCCAM?.Familles)
            {
                foreach (SousFamille sfam in fam.SousFamilles)
                {
                    // Each act id is resolved through GetActeNomenclatureById, a linear Find over
                    // all nomenclature acts, and only acts valid at dateReference (bounds
                    // inclusive) are listed.
                    foreach (int ace in sfam.ActesIDs)
                    {
                        Acte act = GetActeNomenclatureById(ace);
                        if (act != null && act.DateDebut <= dateReference && dateReference <= act.DateFin)
                            LElementsRecherche.Add(new ElementRechercheActe(_context)
                            {
                                Color = fam.Color, Libelle = act.Libelle, FamilleName = fam.ConcatLibelle(), ParentFamID = (int)fam.ID, SFamilleName = sfam.ConcatLibelle(), ParentSFamID = (int)sfam.ID, ActeID = act.ID
                            });
                    }
                }
            }

            return LElementsRecherche;
        }

        #region API V3

        /// <summary>
        /// Retourne une liste de Actes accessibles au patient
        /// </summary>
        /// <param name="code">Code de l'acte recherché</param>
        /// <param name="EstNGAP">Acte NGAP oui/non</param>
        /// <param name="dateSoin">La date du soin</param>
        /// <returns>La liste des actes correspondants</returns>
        public async Task<List<ActeParam>> GetActesFromCodeAsync(string code, DateTime dateSoin, bool EstNGAP = false)
        {
            await semaphoreActeP.WaitAsync();

            try
            {
                // EstNGAP selects whether the cache is matched on CodeNGAP or on CodeCCAM; the
                // service fetch below uses the same code either way.
                var result = DataActes.Where((acte) =>
                {
                    return String.Compare(
                            EstNGAP ? acte.CodeNGAP.MinimalForm() : acte.CodeCCAM.MinimalForm(),
                            code.MinimalForm()) == 0;
                }).ToList();

                // Cached acts are reused only when the first match was built for the same calendar
                // day as dateSoin. For example, acts cached for one day and requested for the next
                // are removed and fetched again, so each act's DateReference and the data derived
                // from it follow the requested date.
                if (result == null || result.Count == 0 || result[0].DateReference.Date != dateSoin.Date)
                {
                    if (result?.Count > 0)
                        foreach (var act in result)
                            DataActes.Remove(act);

                    result = new List<ActeParam>();
                    var actesV3 = await _acteParamService.GetActesByCodesAsync(_context.IDUtilisateur, new[] { code });

                    // Each service act is converted with dateSoin, so the plafond, regroupement
                    // and opposable data are computed for that date.
                    actesV3.ForEach(a => result.Add(ToActeParam(a, dateSoin)));

                    DataActes.AddRange(result);
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any failure, including a failed service call, is logged and turned into an empty
                // list; the semaphore is still released in finally.
                _logger?.Error("CyvelixDataAccess - GetActesFromCode" + ex.Message);
                return new List<ActeParam>();
            }
            finally
            {
                semaphoreActeP.Release();
            }
        }

        /// <summary>
        /// Retourne les actes par défaut pour un code cyvelix donné
        /// </summary>
        public async Task<List<ActeParam>> GetActesFromCyvelixCodeAsync(string code, DateTime dateSoin, bool remember = true)
        {
            await semaphoreActeP.WaitAsync();

            try
            {
                // Cache hits are not checked against dateSoin, unlike GetActesFromCodeAsync, so
                // acts cached for another date are returned as they are.
                var result = DataActes.Where((acte) =>
                {
                    return String.Compare(acte.RefActe.MinimalForm(), code.MinimalForm()) == 0;
                }).ToList();

                if (result == null || result.Count == 0)
                {
                    result = new List<ActeParam>();

                    (await _acteParamService.GetActesByCyvelixCodeAsync(_context.IDUtilisateur, code))?.ForEach(a => result.Add(ToActeParam(a, dateSoin)));
                    // With remember set to false, the fetched acts are returned without being
                    // added to DataActes, so the next call fetches them again.
                    if (remember)
                        DataActes.AddRange(result);
                }

                return result;
            }
            catch (Exception ex)
            {
                _logger?.Error("CyvelixDataAccess - GetActesFromCyvelixCodeAsync" + ex.Message);
                return new List<ActeParam>();
            }
            finally
            {
                semaphoreActeP.Release();
            }
        }

        /// <summary>
        /// Converts a service act through the ActeParamV3-to-ActeParam assignment and sets
        /// DateReference to dateSoin, or to DateTime.MinValue when no date is given.
        /// </summary>
        private ActeParam ToActeParam(ActeParamV3 actV3, DateTime? dateSoin = null)
        {
            ActeParam act = actV3;
            act.DateReference = dateSoin != null ? dateSoin.GetValueOrDefault() : DateTime.MinValue;
            // Enrichment needs both a care date and the pyxvital tables; without a date, as in
            // GetActesParamAsync, the act keeps its converted values.
            if (dateSoin != null && act != null && _tablepyxManager != null)
            {
                // Acts with a CMU overrun CCAM code get the full CCAM enrichment of AddDataCcam;
                // the others only get TarifOpposable from the opposable regroupement table, looked
                // up by CodeSecu.
                if(!string.IsNullOrWhiteSpace(actV3.DepassementCMU?.CodeCCAM))
                     this.AddDataCcam(act, dateSoin.Value);
                else
                {
                    var regroupement = _tablepyxManager.ListeRegroupementOpposable.FirstOrDefault(x => x.CodeRegroupement == actV3.CodeSecu);
                    // si on a pas de regroupement - on met false ... ca n'arrive pas normalement
                    act.TarifOpposable = regroupement?.Opposable == true;
                }
            }
            return act;
        }

        #region FAMILLES
        /// <summary>
        /// Lazily filled by GetFamillesParamV3Async and set back to empty by ResetData.
        /// </summary>
        private List<ActeFamilleV3> FamillesParam { get; set; }
        public async Task<List<ActeFamilleV3>> GetFamillesParamV3Async()
        {
            await semaphoreFamPV3.WaitAsync();

            try
            {
                // A null or empty cache triggers a fetch, so an empty result from the service is
                // requested again on the next call.
                if (FamillesParam == null || FamillesParam.Count == 0)
                {
                    FamillesParam = await _acteParamService.GetFamsAsync(_context.IDUtilisateur);
                }

                return FamillesParam;
            }
            catch (Exception e)
            {
                _logger?.Error("CyvelixDataAccess - GetFamillesParamAsync", e);
            }
            finally
            {
                semaphoreFamPV3.Release();
            }

            // Reached only after an exception, so callers get null rather than an empty list on
            // failure.
            return null;
        }
        #endregion

        #region ACTES


        /// <summary>
        /// Retourne une liste de toutes les Actes
        /// </summary>
        /// <returns>Une liste de tous les actes</returns>
        public async Task<List<ActeParam>> GetActesParamAsync(String IdFamille, DateTime dateSoin)
        {
            // Takes semaphoreActePV3 and then semaphoreActeP; the act-by-code methods take only
            // semaphoreActeP.
            await semaphoreActePV3.WaitAsync();
            await semaphoreActeP.WaitAsync();

            try
            {
                string id_family = IdFamille;
                // One-character family ids are padded with a leading zero, e.g. "5" becomes "05",
                // before being compared with IdFamille after trimming and lower-casing both sides.
                if (id_family.Length == 1)
                {
                    id_family = "0" + id_family;
                }

                var actes = DataActes.Where((acte) =>
                {
                    return String.Compare(
                        acte.IdFamille.Trim().ToLowerInvariant(),
                        id_family.Trim().ToLowerInvariant()) == 0;
                }).ToList();

                string familleKey = id_family.Trim().ToLowerInvariant();
                // Fetches when the family has no cached acts, or when its acts only came from code
                // lookups and the family was never loaded here.
                if (actes == null || actes.Count == 0 || !FamillesActesChargees.Contains(familleKey))
                {
                    _logger?.Info("CyvelixDataAccess - GetActesParamAsync : Lecture des actes pour la famille " + id_family);

                    List<ActeParamV3> actesV3 = await _acteParamService.GetActesByFamAsync(_context.IDUtilisateur, id_family);

                    // A null service result adds nothing and leaves the family unmarked, so the
                    // next call tries again.
                    if (actesV3 == null)
                    {
                    }
                    else
                    {
                        // Snapshot of the acts already cached for the family, so that service acts
                        // with the same RefActe (by MinimalForm) are not added a second time.
                        var actesEnCache = actes.ToList();
                        actesV3.Where(a => !a.CodeActeParam.StartsWith("\u0007")).ToList().ForEach(a =>
                        {
                            var acteParam = ToActeParam(a);
                            if (actesEnCache.Exists(c => c.RefActe.MinimalForm() == acteParam.RefActe.MinimalForm()))
                                return;
                            actes.Add(acteParam);
                            DataActes.Add(acteParam);
                        });
                        FamillesActesChargees.Add(familleKey);
                    }

                    // The logged count includes acts that were already cached as well as the ones
                    // added here.
                    _logger?.Info(string.Format("{0} - GetActesParamAsync : {1} acte(s) récupéré(s) après filtrage", LogPrefix, actes.Count));
                }

                return actes;
            }
            catch (Exception ex)
            {
                _logger?.Error("CyvelixDataAccess - GetActesFromCyvelixCodeAsync" + ex.Message);
                return new List<ActeParam>();
            }
            finally
            {
                semaphoreActePV3.Release();
                semaphoreActeP.Release();
            }
        }

        public async Task<List<ActeParam>> GetActesFromRepGraphAsync(ushort CodeGraphique, bool NGAP = true)
        {
            await semaphoreActeP.WaitAsync();

            try
            {
                // Reads only the cache and never calls a service; with NGAP true only NGAP acts
                // match, with NGAP false acts of every kind with that graphic code match.
                return DataActes.Where((acte) => (NGAP ? acte.EstNGAP : true) && acte.CodeGraphique == CodeGraphique).ToList();
            }
            catch (Exception ex)
            {
                _logger?.Error("CyvelixDataAccess - GetActesFromCyvelixCodeAsync" + ex.Message);
                return new List<ActeParam>();
            }
            finally
            {
                semaphoreActeP.Release();
            }
        }

        public void CompleteActeParam(ActeParam act, DateTime dateSoin)
        {
            // Only acts with a CCAM code are enriched; others are left unchanged.
            if (!string.IsNullOrEmpty(act.CodeCCAM))
            {
                this.AddDataCcam(act, dateSoin);
            }
        }

        /// <summary>
        /// Fills in plafond, panier, regroupement, opposable tariff, reimbursement code and notes
        /// for one act on dateSoin, calling the CCAM service once for each kind of data,
        /// synchronously, with a single-code array.
        /// </summary>
        private void AddDataCcam(ActeParam act, DateTime dateSoin)
        {
            if (act != null && _tablepyxManager != null)
            {
                if (_tablepyxManager.ListePlafondCD2018 != null)
                {
                    // The plafond depends on the context patient status; with no ceiling found,
                    // MontantPlafond becomes 0 and PyxPanier becomes Aucun.
                    var plaf = GetPlafondConventionActe(act.CodeCCAM, _context.PatientStatus, dateSoin);
                    act.MontantPlafond = (decimal)(plaf?.Plafond ?? 0);
                    act.PyxPanier = plaf?.Panier ?? PanierDeSoinPlafond.Aucun;
                }

                var rGroup = SyncAsyncHelper.RunSync(async () =>
                {
                    return await this._ccamService.GetCodeRegroupementActesAsync(dateSoin, new string[] { act.CodeCCAM });
                });
                if (rGroup != null)
                {
                    // The regroupement result is read back by the act's own CCAM code, which is
                    // the only code sent in the request.
                    act.CodeRegroupement = rGroup[act.CodeCCAM].Code;
                    // on met à jour aussi si l'acte est opposable
                    if (_tablepyxManager.ListeRegroupementOpposable != null)
                    {
                        var regroupement = _tablepyxManager.ListeRegroupementOpposable.FirstOrDefault(x => x.CodeRegroupement == act.CodeRegroupement);
                        // An act whose regroupement is not in the opposable table, or is there but
                        // not opposable, gets TarifOpposable false.
                        act.TarifOpposable = regroupement?.Opposable == true;
                    }
                }

                var rRemb = SyncAsyncHelper.RunSync(async () =>
                {
                    return await this._ccamService.GetCodeRemboursementActesAsync(dateSoin, new string[] { act.CodeCCAM });
                });
                // When the returned code does not parse as a CodeRemboursement name or value, the
                // act keeps its previous CodeRemboursement.
                if (rRemb != null && Enum.TryParse<CodeRemboursement>(rRemb[act.CodeCCAM].Code, out var r))
                    act.CodeRemboursement = r;

                var rNotes = SyncAsyncHelper.RunSync(async () =>
                {
                    return await this._ccamService.GetNotesActesAsync(dateSoin, new string[] { act.CodeCCAM });
                });

                if (rNotes != null)
                    act.NotesActe = rNotes[act.CodeCCAM];
                
            }
        }

        #endregion
        #endregion

        #region Soins
        public async Task<List<SoinPatient>> GetSoinsForDentAsync(int dent)
        {
            try
            {
                List<SoinPatient> result = new List<SoinPatient>();

                if (_soinService == null)
                {
                    return result;
                }

                List<SoinV3> soins = await _soinService.GetSoinsDentAsync(_context.IDPatient, dent);
                if (soins != null && soins.Count > 0)
                {
                    // Each SoinV3 becomes a SoinPatient through the conversion in
                    // SoinV3ToSoinPatient; a null or empty service result gives an empty list.
                    result.AddRange(soins.ConvertAll(SoinV3ToSoinPatient));
                }

                return result;
            }
            catch (Exception ex)
            {
                _logger?.Error("GetSoinsForDentAsync", ex);
                return new List<SoinPatient>();
            }
        }

        /// <summary>
        /// Converts through the SoinV3-to-SoinPatient assignment of the return statement.
        /// </summary>
        public static SoinPatient SoinV3ToSoinPatient(SoinV3 sV3)
        {
            return sV3;
        }

        public async Task<List<SoinPatient>> GetSoinsAsync()
        {
            try
            {
                List<SoinPatient> result = new List<SoinPatient>();

                if (_soinService == null)
                {
                    return result;
                }

                // Reads all care records of the context patient; errors are logged and give an
                // empty list instead of propagating.
                List<SoinV3> soins = await _soinService.GetAllAsync(_context.IDPatient);
                if (soins != null && soins.Count > 0)
                {
                    result.AddRange(soins.ConvertAll(SoinV3ToSoinPatient));
                }

                return result;
            }
            catch (Exception ex)
            {
                _logger?.Error("GetSoinsAsync", ex);

                return new List<SoinPatient>();
            }
        }
        #endregion

        #region Patient
        public async Task<PatientV3> GetPatientAsync(int idPatient)
        {
            return await _patientService.GetAsync(idPatient);
        }
        #endregion

        #region Actes erratiques
        private static List<Agreement2018FormerCode> FormerActes { get; set; }

        /// <summary>
        /// Retourne une liste d'actes erratiqyes à partir d'une date
        /// </summary>
        public async Task<List<Agreement2018FormerCode>> GetFormerActesAsync(DateTime formerAt)
        {
            // Uses the static FormerActes list when it is not null, otherwise the agreement
            // service's codes for formerAt; the fetched list is not stored here.
            return FormerActes ?? (await _agreementService.GetFormerCodes(formerAt));
        }
        #endregion

        #region PyxV3 Plafond
        /// <summary>
        /// Returns null when the ceiling table is missing or the lookup throws, so callers treat
        /// both cases as "no ceiling".
        /// </summary>
        public CeilingCcamCode GetPlafondConventionActe(string codeCCAM, PatientStatus statutPatient, DateTime dateSoin)
        {
            try
            {
                if (_tablepyxManager.ListePlafondCD2018 != null)
                    return _tablepyxManager.GetCeilingByCcamCode(codeCCAM, statutPatient == PatientStatus.Affilie || statutPatient == PatientStatus.AYD, dateSoin);
                else
                    return null;
            }
            catch (Exception ex)
            {
                _logger?.Error($"GetPlafondConventionActe: Erreur sur la recherche du plafond de l'acte: {codeCCAM}", ex);
                return null;
            }
        }
        #endregion

        #region CCAM ASSISTANT SETTINGS

        /// <summary>
        /// Set by ReloadAssistantCcamSettingsPraticienAsync and read by
        /// ListeActeCcamFactNonValider.
        /// </summary>
        public AssistantCCAMPraticienSettings SettingsCcamPraticien { get; private set; }

        public async Task<AssistantCCAMSettings> GetAssistantCCAMSettingsAsync(Guid machineId)
        {
            if (_assistantSettingsService == null)
            {
                return null;
            }

            return await _assistantSettingsService.GetAssistantCCAMSettingsAsync(machineId);
        }

        public async Task<AssistantCCAMSettings> SaveAssistantCCAMSettingsAsync(AssistantCCAMSettings settings)
        {
            if (_assistantSettingsService == null)
            {
                return null;
            }

            return await _assistantSettingsService.SaveAssistantCCAMSettingsAsync(settings);
        }

        /// <summary>
        /// Unlike the machine-level settings methods, the two practitioner methods have no null
        /// check on the settings service.
        /// </summary>
        public async Task<AssistantCCAMPraticienSettings> GetAssistantCCAMPraticienSettingsAsync(int praticienId)
        {
            return await _assistantSettingsService.GetAssistantCCAMPraticienSettingsAsync(praticienId);
        }

        public async Task<AssistantCCAMPraticienSettings> SaveAssistantCCAMPraticienSettingsAsync(AssistantCCAMPraticienSettings settings)
        {
            return await _assistantSettingsService.SaveAssistantCCAMPraticienSettingsAsync(settings);
        }

        public List<string> ListeActeCcamFactNonValider
        {
            get
            {
                try
                {
                    // The JSON is deserialised on every read, so a change to SettingsCcamPraticien
                    // shows at once; a missing or blank list gives an empty list, and malformed
                    // JSON is logged and gives an empty list too.
                    if (SettingsCcamPraticien != null && !string.IsNullOrWhiteSpace(SettingsCcamPraticien.ListeActeCcamFactNonValider_json))
                    {
                        return JsonConvert.DeserializeObject<List<string>>(SettingsCcamPraticien.ListeActeCcamFactNonValider_json);
                    }
                    return new List<string>();
                }
                catch (Exception e)
                {
                    _logger?.Error("ListeActeCcamFactNonValider", e);
                    return new List<string>();
                }
            }
        }
        #endregion

        #region Devis

        public async Task<List<DevisV3WithExtraInfo>> GetDevisByPatient(int practitionerPosition, int patientId)
        {
            try
            {
                List<DevisV3WithExtraInfo> result = new List<DevisV3WithExtraInfo>();

                if (_devisService == null)
                {
                    return result;
                }

                // The service list is returned as it comes, and the empty list built above is only
                // used when the devis service is null.
                var devisList = await _devisService.GetDevisPatientWithExtraInfoAsync(practitionerPosition, patientId);

                return devisList;
            }
            catch (Exception ex)
            {
                _logger?.Error("GetDevisByPatient", ex);
                return new List<DevisV3WithExtraInfo>();
            }
        }

        public async Task<List<DevisV3WithExtraInfo>> GetDevisByPatientContext()
        {
            // The context user id is passed as practitionerPosition and the context patient id as
            // patientId.
            return await GetDevisByPatient(this._context.IDUtilisateur, this._context.IDPatient);
        }
        #endregion
    }
}

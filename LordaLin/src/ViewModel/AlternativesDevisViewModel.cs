/*
 * Drives a WPF screen where the current practitioner chooses, for crown and bridge codes grouped
 * by tooth localisation, which alternative CCAM code to pair with each base code, whether that
 * alternative is practised, and which local procedure reference (RefActe) stands for it.
 * InitWindow starts LoadDataAsync. That load first builds code-to-procedure correspondences from
 * nomenclature decisions and bridge acts, then reads the saved configurations as JSON and adds a
 * default for every missing type/localisation/base combination. When a quote id is given, it also
 * collects the quote's codes and teeth for filtering. Selection commands cascade type →
 * localisation → base → alternative, each rebuilding the lists below it, while the
 * LoadingConfiguration and UpdatingAlternative flags stop the selection events these rebuilds
 * raise from re-entering the commands. SaveDataAsync writes Configurations back as JSON unless the
 * load failed.
 */
using AssistantBiblioCCAMLib.Datas;
using AssistantBiblioCCAMLib.Models;
using AssistantContext;
using BridgeToolLib.Methods;
using BridgeToolLib.Model;
using BridgeToolLib.ViewModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using Cyvelix.WebApi.Client.Services;
using Newtonsoft.Json;
using SchemaDentaireVectoriel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using LordaLin.Helpers;

using DataAccessBridges = BridgeToolLib.Data.IDataAccess;
using PanierDeSoin = AssistantBiblioCCAMLib.Models.PanierDeSoin;

namespace LordaLin.ViewModel
{
    /// <summary>
    /// View model behind the alternatives screen; all collections bound to the view are replaced or
    /// edited on the UI thread, while the loaders build their data in locals and hand it over
    /// through DispatcherHelper.
    /// </summary>
    public class AlternativesDevisViewModel : ViewModelBase
    {
        /// <summary>
        /// Prepended, with the method name, to every message this class logs.
        /// </summary>
        private const string LogPrefix = "AlternativesDevisViewModel";

        private readonly ILogManager _logger;
        private readonly IContext _context;
        private readonly IDataAccess _dataAccessNomenclature;
        private readonly DataAccessBridges _dataAccessBridges;
        private readonly IAssistantCCAMSettingsService _assistantCCAMSettingsService;
        private readonly IDevisService _devisService;

        /// <summary>
        /// Nomenclature act ids whose decisions supply the crown codes; static, so every instance
        /// reads the same list.
        /// </summary>
        private static List<int> NomenclatureIdsPaniers = new List<int>() { 129 };

        /// <summary>
        /// True for the whole of LoadDataAsync, including its cancelled and failed paths;
        /// SaveDataAsync refuses to run while it is set.
        /// </summary>
        private bool _LoadingData;
        public bool LoadingData { get { return _LoadingData; } set { Set(ref _LoadingData, value); } }

        /// <summary>
        /// Guards SaveDataAsync against a second overlapping save.
        /// </summary>
        private bool _SavingData;
        public bool SavingData { get { return _SavingData; } set { Set(ref _SavingData, value); } }

        /// <summary>
        /// Set by LoadDataAsync only when a positive quote id is passed; in that case the end of
        /// the load turns on the quote filter and opens the flyout.
        /// </summary>
        private bool _IsDevisMode;
        public bool IsDevisMode { get { return _IsDevisMode; } set { Set(ref _IsDevisMode, value); } }

        private bool _EnableDevisFiltering;
        public bool EnableDevisFiltering { get { return _EnableDevisFiltering; } set { Set(ref _EnableDevisFiltering, value); } }

        private bool _IsFlyoutOpened;
        public bool IsFlyoutOpened { get { return _IsFlyoutOpened; } set { Set(ref _IsFlyoutOpened, value); } }

        /// <summary>
        /// Full list of configurations, one per saved or default type/localisation/base
        /// combination; this is the list SaveDataAsync serialises.
        /// </summary>
        private ObservableCollection<ConfigurationViewModel> _Configurations = new ObservableCollection<ConfigurationViewModel>();
        public ObservableCollection<ConfigurationViewModel> Configurations { get { return _Configurations; } set { Set(ref _Configurations, value); } }

        /// <summary>
        /// Pairs of trimmed upper-case CCAM code and target tooth taken from the loaded quote,
        /// without duplicates; only read by the DevisElement filter.
        /// </summary>
        private List<(string codeCCAM, int dentNum)> CodesDevis { get; set; } = new List<(string codeCCAM, int dentNum)>();
        /// <summary>
        /// Bitmask of FilterType values currently active, changed by the enable and disable filter
        /// commands.
        /// </summary>
        private int CollectionViewFilterValue { get; set; }

        /// <summary>
        /// Grouped view shown in the list; it is built over a copy of Configurations, so it shares
        /// the configuration objects but not later additions to the collection.
        /// </summary>
        private ListCollectionView _ConfigurationsCollection;
        public ListCollectionView ConfigurationsCollection { get { return _ConfigurationsCollection; } set { Set(ref _ConfigurationsCollection, value); } }

        /// <summary>
        /// Configuration being edited; reset to null after every load, and LoadConfigurationCommand
        /// moves the four selectors to match it.
        /// </summary>
        private ConfigurationViewModel _ConfigurationCourante = new ConfigurationViewModel();
        public ConfigurationViewModel ConfigurationCourante { get { return _ConfigurationCourante; } set { Set(ref _ConfigurationCourante, value); } }

        /// <summary>
        /// One entry per ConfigType value, filled once in the constructor.
        /// </summary>
        private ObservableCollection<ConfigTypeViewModel> _ConfigTypes = new ObservableCollection<ConfigTypeViewModel>();

        public ObservableCollection<ConfigTypeViewModel> ConfigTypes
        {
            get { return _ConfigTypes; }
            set { Set(ref _ConfigTypes, value); }
        }

        /// <summary>
        /// Selection is held by the IsSelected flags of the items, not by a stored property, so
        /// this returns the first flagged type or null; change notifications must be raised by hand
        /// after flags change.
        /// </summary>
        public ConfigTypeViewModel SelectedType
        {
            get
            {
                return ConfigTypes.ToList().Find(c => c.IsSelected);
            }
        }

        private ObservableCollection<LocalisationViewModel> _ConfigLocalisations = new ObservableCollection<LocalisationViewModel>();

        public ObservableCollection<LocalisationViewModel> ConfigLocalisations
        {
            get { return _ConfigLocalisations; }
            set { Set(ref _ConfigLocalisations, value); }
        }

        /// <summary>
        /// First flagged localisation or null; its Localisation is the ConfigLocalisation bitmask
        /// that identifies a group of teeth.
        /// </summary>
        public LocalisationViewModel SelectedLocalisation
        {
            get
            {
                return ConfigLocalisations.ToList().Find(c => c.IsSelected);
            }
        }

        private ObservableCollection<BaseCCAMViewModel> _ConfigBases = new ObservableCollection<BaseCCAMViewModel>();

        public ObservableCollection<BaseCCAMViewModel> ConfigBases
        {
            get { return _ConfigBases; }
            set { Set(ref _ConfigBases, value); }
        }

        /// <summary>
        /// First flagged base code or null; BaseSelectionCommand reads it to find the stored
        /// configuration for the chosen type, localisation and base.
        /// </summary>
        public BaseCCAMViewModel SelectedBase
        {
            get
            {
                return ConfigBases.ToList().Find(c => c.IsSelected);
            }
        }

        private ObservableCollection<AlternativeCCAMViewModel> _ConfigAlternatives = new ObservableCollection<AlternativeCCAMViewModel>();

        public ObservableCollection<AlternativeCCAMViewModel> ConfigAlternatives
        {
            get { return _ConfigAlternatives; }
            set { Set(ref _ConfigAlternatives, value); }
        }

        /// <summary>
        /// First flagged alternative or null; the alternative commands read its NonPratiquee flag
        /// and selected procedure.
        /// </summary>
        public AlternativeCCAMViewModel SelectedAlternative
        {
            get
            {
                return ConfigAlternatives.ToList().Find(c => c.IsSelected);
            }
        }

        /// <summary>
        /// Nomenclature acts loaded from NomenclatureIdsPaniers; their decisions and criteria give
        /// the crown base codes.
        /// </summary>
        private List<Acte> _actesNomenclature { get; set; } = new List<Acte>();
        /// <summary>
        /// Bridge acts kept by the load filter, reduced to one act per CCAM code; they give the
        /// bridge base codes and their priorities.
        /// </summary>
        private List<ActeElementCCAM> _actesBridges { get; set; } = new List<ActeElementCCAM>();
        /// <summary>
        /// For each CCAM code, the local procedures (RefActe and label) that can stand for it; a
        /// code with no entry is treated as not practised by default.
        /// </summary>
        private List<CorrespondanceCyvelix> _CorrespondancesActesParam { get; set; } = new List<CorrespondanceCyvelix>();

        /// <summary>
        /// Alternatives for the selected type and localisation; LoadAlternativesFromBase removes
        /// the selected base's own code from them.
        /// </summary>
        private List<BaseCCAM> PossiblesAlternatives { get; set; } = new List<BaseCCAM>();

        /// <summary>
        /// Set while BaseSelectionCommand or LoadConfigurationCommand changes selections itself, so
        /// that the selection commands those changes fire return at once.
        /// </summary>
        private bool LoadingConfiguration { get; set; }
        /// <summary>
        /// Set while an alternative command writes into ConfigurationCourante, so that the other
        /// alternative commands fired by the same edits return at once.
        /// </summary>
        private bool UpdatingAlternative { get; set; }

        /// <summary>
        /// Time the last save attempt ended, successful or not; DateTime.MinValue until the first
        /// save.
        /// </summary>
        private DateTime SavingTime { get; set; }

        /// <summary>
        /// Set when the procedure mappings failed to load, so the empty screen is not saved over
        /// the stored configurations.
        /// </summary>
        private bool LoadFailed { get; set; }

        /// <summary>
        /// Stores the services; no data is loaded until InitWindow is called.
        /// </summary>
        public AlternativesDevisViewModel(ILogManager logger,
                                    IContext context,
                                    IDataAccess dataAccessNomenclature,
                                    DataAccessBridges dataAccessBridges,
                                    IAssistantCCAMSettingsService assistantCCAMSettingsService,
                                    IDevisService devisService)
        {
            _logger = logger;
            _context = context;
            _dataAccessBridges = dataAccessBridges;
            _dataAccessNomenclature = dataAccessNomenclature;
            _assistantCCAMSettingsService = assistantCCAMSettingsService;
            _devisService = devisService;

            // Builds the type selector from every ConfigType value through the explicit
            // conversion; nothing is selected at first.
            ConfigTypes = new ObservableCollection<ConfigTypeViewModel>(Enum.GetValues(typeof(ConfigType)).Cast<ConfigType>().Select(val => (ConfigTypeViewModel)val));
        }

        // UI

        public void SetContextElements(int PraticienId, int? PatientId = null)
        {
            // Writes the practitioner id only when it changes; the loads and the save use
            // _context.IDUtilisateur as the key for the settings and the quote.
            if (_context.IDUtilisateur != PraticienId)
                _context.IDUtilisateur = PraticienId;

            // A null PatientId leaves the current patient untouched; otherwise the patient is
            // written only when it differs.
            if (PatientId is int & PatientId != _context.IDPatient)
                _context.IDPatient = PatientId.Value;
        }

        /// <summary>
        /// Token source and task of the load started by the last InitWindow call, kept so that a
        /// new call can cancel a load still running.
        /// </summary>
        private CancellationTokenSource CurrentInitCancellationTokenSource;
        private Task CurrentInitTask;

        /// <summary>
        /// Fire-and-forget start of a load; the task is stored, not awaited, so callers watch
        /// LoadingData to know when it ends.
        /// </summary>
        public void InitWindow(int PraticienId, int? PatientId = null, int? DevisId = null)
        {
            SetContextElements(PraticienId, PatientId);

            // Cancels the previous load only while it is still running and not already cancelled.
            if (CurrentInitCancellationTokenSource != null && !CurrentInitCancellationTokenSource.IsCancellationRequested && CurrentInitTask != null && !CurrentInitTask.IsCompleted)
            {
                CurrentInitCancellationTokenSource.Cancel();
            }

            // Each load gets its own token source, so cancelling the previous one leaves the new
            // load untouched.
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            CurrentInitTask = LoadDataAsync(cancellationTokenSource.Token, DevisId);
            CurrentInitCancellationTokenSource = cancellationTokenSource;
        }

        /// <summary>
        /// Empties the three caches just before LoadDataActesPaniersAsync refills them on the UI
        /// thread.
        /// </summary>
        private void ClearData()
        {
            _actesNomenclature.Clear();

            _actesBridges.Clear();

            _CorrespondancesActesParam.Clear();
        }

        /// <summary>
        /// Lets the host ask whether to save: always false after a failed load, otherwise true once
        /// more than one second has passed since the last save attempt. Example: a save ends at
        /// 10:00:00.5; asked at 10:00:01.2, 0.7 s have passed and it returns false.
        /// </summary>
        public bool SaveNeeded
        {
            get
            {
                return !LoadFailed && (DateTime.Now - SavingTime).TotalSeconds > 1f;
            }
        }

        public async Task<bool> SaveDataAsync()
        {
            // Refuses while saving, while loading, or after a failed load, so an empty or
            // half-built screen never overwrites the stored settings.
            if (SavingData || LoadingData || LoadFailed)
                return false;

            try
            {
                SavingData = true;

                // Converts each view model back to ConfigAlternative through the explicit
                // conversion and serialises the whole list as one JSON string.
                string jsonString = JsonConvert.SerializeObject(new List<ConfigAlternative>(Configurations.ToList().Select(confVM => (ConfigAlternative)confVM)));

                // Stored per practitioner, under the same key LoadAlternativesFromDB reads.
                await _assistantCCAMSettingsService.SaveAssistantCCAMPraticienSettings_AlternativesAsync(_context.IDUtilisateur, jsonString);
            }
            catch (Exception ex)
            {
                // Save errors are logged and reported as false; the finally block still runs.
                _logger.Error($"{LogPrefix} - SaveDataAsync", ex);
                return false;
            }
            finally
            {
                // SavingTime is updated even when the save failed, so SaveNeeded stays false for
                // the next second either way.
                SavingData = false;
                SavingTime = DateTime.Now;
            }

            return true;
        }

        /// <summary>
        /// Order matters: the correspondences and acts must be loaded before
        /// LoadAlternativesFromDB, which builds defaults and checks saved procedure references
        /// against them; the quote comes last and only feeds the filter.
        /// </summary>
        public async Task LoadDataAsync(CancellationToken cancellationToken, int? DevisID = null)
        {
            LoadingData = true;
            // Cleared at each load, so a failed earlier load no longer blocks saving once a new
            // one succeeds.
            LoadFailed = false;

            try
            {
                await LoadDataActesPaniersAsync(cancellationToken);

                // Cancellation is checked between steps; returning here still runs the finally
                // block, which clears LoadingData.
                if (cancellationToken.IsCancellationRequested)
                    return;

                await LoadAlternativesFromDB(cancellationToken);

                // Any non-null, positive DevisID turns on quote mode; null or 0 leaves it off.
                IsDevisMode = DevisID is int && DevisID.Value > 0;

                if (IsDevisMode)
                    await LoadDataDevisAsync(DevisID.Value);
            }
            catch (Exception ex)
            {
                // Errors from any step are logged and not rethrown; only a failure in
                // LoadDataActesPaniersAsync sets LoadFailed.
                _logger.Error($"{LogPrefix} - LoadDataAsync", ex);
            }
            finally
            {
                // Runs on the UI thread because it changes bound properties and the filter of the
                // collection view.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    LoadingData = false;
                    if (IsDevisMode)
                    {
                        EnableDevisFiltering = true;
                        // Sets the DevisElement bit and applies the filter, so only configurations
                        // matching the quote's codes and teeth stay visible.
                        EnableListAlternativesFilterCommand.Execute(FilterType.DevisElement);
                        IsFlyoutOpened = true;
                    }
                });
            }
        }

        /// <summary>
        /// Builds every result in locals and swaps them into the fields in one UI-thread step at
        /// the end; a cancellation seen in the foreach returns before that swap, so the previous
        /// caches stay in place.
        /// </summary>
        private async Task LoadDataActesPaniersAsync(CancellationToken cancellationToken)
        {
            try
            {
                // One reference date for all procedure lookups, so every code is resolved at the
                // same instant.
                DateTime dateRef = DateTime.Now;
                var actesNomenclature = new List<Acte>();
                var actesBridges = new List<ActeElementCCAM>();
                var CorrespondancesActesParam = new List<CorrespondanceCyvelix>();

                // One nomenclature act per configured id.
                NomenclatureIdsPaniers.ForEach(id => actesNomenclature.Add(_dataAccessNomenclature.GetActeNomenclatureById(id)));

                // Maps each CCAM code found in the decisions to the care basket of its first
                // occurrence; later duplicates of a code are ignored.
                Dictionary<string, PanierDeSoin> dicoCodesCCAM = new Dictionary<string, PanierDeSoin>();
                actesNomenclature.ForEach(acte =>
                {
                    // A return inside ForEach only skips the current item; the loop goes on, and
                    // the foreach below returns from the method.
                    if (cancellationToken.IsCancellationRequested)
                        return;

                    acte.Decisions.ForEach(dec =>
                    {
                        if (cancellationToken.IsCancellationRequested)
                            return;

                        if (!dicoCodesCCAM.ContainsKey(dec.Acte.Code))
                            dicoCodesCCAM.Add(dec.Acte.Code, dec.Acte.PanierDeSoin);
                    });
                });

                foreach (var code in dicoCodesCCAM)
                {
                    if (cancellationToken.IsCancellationRequested)
                        return;

                    // Looks up the local procedures for the code at dateRef; codes without any
                    // procedure get no correspondence.
                    List<ActeParam> actes = await _dataAccessNomenclature.GetActesFromCodeAsync(code.Key, dateRef);

                    if (actes.Count > 0)
                        CorrespondancesActesParam.Add(new CorrespondanceCyvelix(code.Key, code.Value) { ActesCyvelix = actes.Select(a => new ElementParamActeCyvelix { RefActe = a.RefActe, Libelle = a.Libelle }).ToList() });
                }

                var actesBR = await _dataAccessBridges.GetDataActesAsync();
                // Keeps bridge acts of type Couronne that are not Lonely and that have a
                // TypeElementRequis rule asking for a Dent element at position 2.
                actesBridges = actesBR?.Where(acteBR => acteBR.Type == ActeType.Couronne &&
                                                        !acteBR.Lonely &&
                                                        acteBR.ValidationRules.Exists(rule => rule.RuleType == ActeValidationRuleType.TypeElementRequis && rule.ElementPosition == 2 && rule.ElementType == BridgeElementType.Dent))?.ToList();
                // Adds each bridge act that has a RefActe to the correspondence of its code,
                // creating one with the act's basket when the code has none yet; this runs before
                // Distinct, so every act of a duplicated code still adds its procedure.
                actesBridges.ForEach(acte =>
                {
                    if (cancellationToken.IsCancellationRequested)
                        return;

                    string codeCCAM = acte.CodeCCAMStr;
                    if (!string.IsNullOrWhiteSpace(acte.RefActe))
                    {
                        if (CorrespondancesActesParam.Exists(c => c.BaseCCAM.CodeCCAM == codeCCAM))
                            CorrespondancesActesParam.Find(c => c.BaseCCAM.CodeCCAM == codeCCAM).ActesCyvelix.Add(new ElementParamActeCyvelix() { RefActe = acte.RefActe, Libelle = acte.Libelle });
                        else
                            CorrespondancesActesParam.Add(new CorrespondanceCyvelix(codeCCAM, (PanierDeSoin)acte.Panier) { ActesCyvelix = new List<ElementParamActeCyvelix>() { new ElementParamActeCyvelix() { RefActe = acte.RefActe, Libelle = acte.Libelle } } });
                    }
                });
                // Keeps only the first act for each CodeCCAM, as judged by the nested comparer.
                actesBridges = actesBridges.Distinct(new ActeBridgeCodeCCAMEqualityComparer()).ToList();

                // The swap runs on the UI thread, after ClearData, so readers never see
                // half-filled lists.
                await DispatcherHelper.RunAsync(() =>
                {
                    ClearData();

                    _actesNomenclature.AddRange(actesNomenclature);
                    _actesBridges.AddRange(actesBridges);
                    _CorrespondancesActesParam.AddRange(CorrespondancesActesParam);
                });
            }
            catch (Exception ex)
            {
                // Marks the load as failed to block saving, then rethrows so LoadDataAsync skips
                // the remaining steps.
                _logger.Error($"{LogPrefix} - LoadDataActesPaniersAsync", ex);
                LoadFailed = true;
                throw;
            }
        }

        /// <summary>
        /// Merges the saved configurations with defaults built from the current acts, then repairs
        /// procedure references that no longer exist, and publishes the result to the view.
        /// </summary>
        private async Task LoadAlternativesFromDB(CancellationToken cancellationToken)
        {
            // Null when the practitioner has no saved settings.
            string jsonString = await _assistantCCAMSettingsService.GetAssistantCCAMPraticienSettings_AlternativesAsync(_context.IDUtilisateur);

            if (cancellationToken.IsCancellationRequested)
                return;

            List<ConfigAlternative> configsBase = new List<ConfigAlternative>();

            // With no JSON, or JSON that fails to parse (logged), the list starts empty and is
            // filled only with defaults.
            if (jsonString != null)
            {
                try
                {
                    configsBase = JsonConvert.DeserializeObject<List<ConfigAlternative>>(jsonString);
                }
                catch (Exception ex)
                {
                    _logger.Error($"{LogPrefix} - LoadAlternativesFromDB - application des alternatives lues dans la base", ex);
                }
            }

            // For every type, each of its localisations and each base code, the default
            // alternative is the first alternative whose code differs from the base; a base with
            // no such alternative gets no configuration.
            ConfigTypes.ToList().ForEach(configTypeVM =>
            {
                GetLocalisationsFromType(configTypeVM.Type).ForEach(localisation =>
                {
                    var (basesCCAM, alternativesCCAM) = GetBasesAndAlternativesFromTypeAndLocalisation(configTypeVM.Type, localisation);

                    basesCCAM.ForEach(baseCCAM =>
                    {
                        var alternative = alternativesCCAM.Where(alter => alter.CodeCCAM != baseCCAM.CodeCCAM).FirstOrDefault();
                        if (alternative is BaseCCAM)
                        {
                            // A default is marked not practised when no correspondence exists for
                            // the alternative code.
                            var conf = new ConfigAlternative() { Type = configTypeVM.Type, Localisation = localisation, Base = baseCCAM, Alternative = alternative, AlternativeNonPratiquee = !_CorrespondancesActesParam.Exists(corresp => corresp.BaseCCAM.CodeCCAM == alternative.CodeCCAM) };
                            // A default is added only when no saved configuration is equal to it,
                            // so saved choices always win over defaults.
                            if (!configsBase.Exists(c => c.Equals(conf)))
                            {
                                // Defaults take the first procedure of the alternative's
                                // correspondence, or null references when there is none.
                                var actes = _CorrespondancesActesParam.Find(corresp => corresp.BaseCCAM.CodeCCAM == alternative.CodeCCAM && corresp.ActesCyvelix != null && corresp.ActesCyvelix.Count > 0)?.ActesCyvelix;
                                conf.RefActeAlternative = actes?.First().RefActe;
                                conf.RefActeLibelle = actes?.First().Libelle;

                                configsBase.Add(conf);
                            }
                        }
                    });
                });
            });

            // Repair pass over saved and default configurations: a RefActeAlternative not found
            // among the alternative's procedures (compared trimmed and case-insensitive, so "abc "
            // matches "ABC") is replaced by the first procedure, or by empty strings when there is
            // none.
            configsBase.ForEach(conf =>
            {
                if (!_CorrespondancesActesParam.Exists(corresp => (corresp.BaseCCAM.CodeCCAM == conf.Alternative.CodeCCAM) && corresp.ActesCyvelix.Exists(acte => string.Compare(acte.RefActe.Trim().ToLowerInvariant(), conf.RefActeAlternative.Trim().ToLowerInvariant()) == 0)))
                {
                    var cor = _CorrespondancesActesParam.Find(c => c.BaseCCAM.CodeCCAM == conf.Alternative.CodeCCAM);
                    if (cor != null && cor.ActesCyvelix.Count > 0)
                    {
                        conf.RefActeAlternative = cor.ActesCyvelix.First().RefActe;
                        conf.RefActeLibelle = cor.ActesCyvelix.First().Libelle;
                    }
                    else
                        conf.RefActeAlternative = conf.RefActeLibelle = string.Empty;
                }
            });

            // Configurations and their view are rebuilt on the UI thread; the view is grouped by
            // Type.
            await DispatcherHelper.RunAsync(() =>
            {
                Configurations = new ObservableCollection<ConfigurationViewModel>(configsBase.Select(conf => (ConfigurationViewModel)conf));
                ConfigurationsCollection = new ListCollectionView(Configurations.ToList());
                ConfigurationsCollection.GroupDescriptions.Add(new PropertyGroupDescription(nameof(ConfigurationViewModel.Type)));

                // No configuration is current after a load, so the selectors start empty until the
                // user picks one.
                ConfigurationCourante = null;
                RaisePropertyChanged(() => ConfigurationsCollection);
            });
        }

        /// <summary>
        /// Reads the quote of the current practitioner and patient and keeps, for each line, its
        /// CCAM code and a single target tooth.
        /// </summary>
        private async Task LoadDataDevisAsync(int devisID)
        {
            DevisV3 devis = await _devisService.GetDevisPatientByKeyAsync(_context.IDUtilisateur, _context.IDPatient, devisID);

            var codesCCAMDevis = new List<(string codeCCAM, int dentNum)>();

            // A missing quote still replaces CodesDevis, with an empty list.
            if (devis is DevisV3)
            {
                devis.Propositions.ForEach(prop => prop.Lignes.ForEach(ldevis =>
                {
                    int dentcible = -1;
                    string dents = DecryptDentsHelper.SoinToDentsV2(ldevis.Devis1, ldevis.Devis2);
                    // Codes are trimmed and upper-cased to match the normalisation used by the
                    // filter.
                    string codeCCAM = ldevis.Devis2.Soin.CodeCCAM?.Trim().ToUpperInvariant();
                    if (!string.IsNullOrWhiteSpace(codeCCAM) && SchemaDBase.GetDentsFullList(dents, out var listeDents))
                    {
                        // Only lines covering one or three teeth count: one tooth gives that
                        // tooth, three teeth give the middle entry of the list, e.g. [14, 15, 16]
                        // gives 15; other counts are ignored.
                        if (listeDents.Count == 1 || listeDents.Count == 3)
                        {
                            dentcible = -1;
                            if (listeDents.Count == 1)
                                dentcible = listeDents.First();
                            else
                                dentcible = listeDents[1];

                            // Skips a pair whose code (ordinal comparison) and tooth are already
                            // listed.
                            if (!codesCCAMDevis.Exists(code => string.Compare(code.codeCCAM, codeCCAM) == 0 && code.dentNum == dentcible))
                                codesCCAMDevis.Add((codeCCAM: codeCCAM, dentNum: dentcible));
                        }
                    }
                }));
            }

            // CodesDevis is swapped on the UI thread because the filter predicate reads it.
            await DispatcherHelper.RunAsync(() =>
            {
                CodesDevis.Clear();
                CodesDevis.AddRange(codesCCAMDevis);
            });
        }

        /// <summary>
        /// Returns the base codes and alternative codes for a type and localisation. Candidates
        /// come from nomenclature decisions for crowns or from bridge acts for bridges, are thinned
        /// by priority when several share a material, and are then split by care basket.
        /// </summary>
        private (List<BaseCCAM> basesCCAM, List<BaseCCAM> alternativesCCAM) GetBasesAndAlternativesFromTypeAndLocalisation(ConfigType configType, int localisation)
        {
            var basesCCAM = new List<BaseCCAM>();
            var alternativesCCAM = new List<BaseCCAM>();

            // Teeth of quadrant 1 for the localisation bits, e.g. Premo_2 gives [15]; only their
            // last digit is used below.
            List<int> DentsNums = GetDentsNumsFromLocalisation(localisation);

            switch (configType)
            {
                case ConfigType.Couronne:
                    _actesNomenclature.ForEach(acte =>
                    {
                        foreach (var dec in acte.Decisions)
                        {
                            // Keeps the decision's conditions whose criterion is a tooth count or
                            // a tooth-number range; decisions with neither are skipped.
                            var conditions = dec.Conditions.Where(c => acte.Criteres.Find(crit => crit.ID == c.CritereID)?.Type == CritereType.Dents_Nombre || acte.Criteres.Find(crit => crit.ID == c.CritereID)?.Type == CritereType.Dents_Numeros).ToList();
                            var critsDecs = conditions.Select(c => acte.Criteres.Find(crit => crit.ID == c.CritereID)).ToList();

                            if (conditions.Count > 0)
                            {
                                var critDentNombre = critsDecs.Find(c => c.Type == CritereType.Dents_Nombre);
                                var critDentNumeros = critsDecs.Find(c => c.Type == CritereType.Dents_Numeros);

                                // A tooth-count criterion whose minimum is above 1 means a
                                // multi-tooth act, so the decision is left out.
                                if (!(critDentNombre is null) && critDentNombre.ValeurMin is int && critDentNombre.ValeurMin > 1)
                                    continue; // exemple : couronne provisoire sur 1 dent Unitaire

                                // With a tooth-number range, the code is added once if any tooth's
                                // last digit lies within the condition's bounds. Example: molars
                                // give 16, 17, 18; a range 6..8 matches at 16 and the loop stops.
                                if (critDentNumeros != null)
                                {
                                    foreach (var dentNum in DentsNums)
                                    {
                                        var condition = conditions.Find(c => c.CritereID == critDentNumeros.ID);
                                        int lastDigit = dentNum % 10;
                                        if (lastDigit >= condition.ValeurMin && lastDigit <= condition.ValeurMax)
                                        {
                                            basesCCAM.Add(new BaseCCAM(dec.Acte.Code, dec.Acte.PanierDeSoin));
                                            break;
                                        }
                                    }
                                }
                                else
                                    basesCCAM.Add(new BaseCCAM(dec.Acte.Code, dec.Acte.PanierDeSoin));
                            }
                        }
                    });
                    break;
                case ConfigType.Bridge:
                    _actesBridges.ForEach(acte =>
                    {
                        // A bridge act with a Dent localisation rule is kept when the rule accepts
                        // any tooth of the localisation, tested on a throwaway DentBridgeVM; acts
                        // without such a rule are kept for every localisation.
                        ActeValidationRule dentRule = acte.ValidationRules.Find(r => r.RuleType == ActeValidationRuleType.Localisation && r.ElementType == BridgeElementType.Dent);
                        if (dentRule != null)
                        {
                            foreach (var dentNum in DentsNums)
                            {
                                DentBridgeVM dent = new DentBridgeVM
                                {
                                    Numero = dentNum,
                                    ElementType = BridgeElementType.Dent
                                };
                                if (MBridges.TestLocalisationRule(dent, dentRule))
                                {
                                    basesCCAM.Add(new BaseCCAM(acte.CodeCCAMStr, (PanierDeSoin)acte.Panier));
                                    break;
                                }
                            }
                        }
                        else
                            basesCCAM.Add(new BaseCCAM(acte.CodeCCAMStr, (PanierDeSoin)acte.Panier));
                    });
                    break;
            }

            // Sorted by BaseCCAMComparer before grouping, so the order of the returned lists
            // follows that comparer.
            basesCCAM.Sort(new BaseCCAMComparer());
            var listGroup = basesCCAM.GroupBy(b => b.Materiau).Where(g => g.Count() > 1).ToList(); // on recherche les groupes de plus d'un élément
            if (listGroup.Count > 0)
            {
                // Only bridge groups are thinned; crown groups of the same material are kept as
                // they are.
                listGroup.ForEach(group =>
                {
                    switch (configType)
                    {
                        case ConfigType.Bridge:
                            // pour les bridges, on ne conserve que les codes prioritaires
                            var codesPriorities = new Dictionary<BaseCCAM, CodePriority>();
                            group.ToList().ForEach(baseCCAM =>
                            {
                                ActeElementCCAM acte = _actesBridges.Find(acte => acte.CodeCCAMStr == baseCCAM.CodeCCAM);
                                codesPriorities.Add(baseCCAM, acte.Priority);
                            });

                            // Within a bridge group of one material, if exactly one code has Haute
                            // priority every other code of the group is removed; with none or
                            // several Haute codes the group is kept whole. Example: two codes of
                            // one material, one Haute and one not, leaves only the Haute code.
                            if (codesPriorities.Count(c => c.Value == CodePriority.Haute) == 1) // on privilégie les codes les plus prioritaires
                                codesPriorities.Where(c => c.Value != CodePriority.Haute).ToList().ForEach(bC => basesCCAM.Remove(bC.Key));
                            break;
                    }
                });
            }

            // on supprime de la liste les codes précédemment alternatifs, non modifiables
            var FilteredbasesCCAM = basesCCAM.Where(B => B.Panier == PanierDeSoin.Libre || B.Panier == PanierDeSoin.Modere).ToList();
            // Bases are Libre or Modere codes and alternatives are Modere or Sante100 codes, so a
            // Modere code can appear in both lists; callers drop an alternative equal to its base.
            alternativesCCAM = basesCCAM.Where(B => B.Panier == PanierDeSoin.Modere || B.Panier == PanierDeSoin.Sante100).ToList();

            return (FilteredbasesCCAM, alternativesCCAM);
        }

        /// <summary>
        /// Fixed localisation groups per type, each a bitwise OR of ConfigLocalisation flags used
        /// as the group's identity: crowns have three groups, bridges two; any other type gets
        /// none.
        /// </summary>
        private static List<int> GetLocalisationsFromType(ConfigType configType)
        {
            var localisations = new List<int>();

            switch(configType)
            {
                case ConfigType.Couronne:
                    localisations.Add((int)(ConfigLocalisation.Ins_1 | ConfigLocalisation.Ins_2 | ConfigLocalisation.Can | ConfigLocalisation.Premo_1));
                    localisations.Add((int)ConfigLocalisation.Premo_2);
                    localisations.Add((int)(ConfigLocalisation.Mol_1 | ConfigLocalisation.Mol_2 | ConfigLocalisation.Mol_3));
                    break;
                case ConfigType.Bridge:
                    localisations.Add((int)(ConfigLocalisation.Ins_1 | ConfigLocalisation.Ins_2));
                    localisations.Add((int)(ConfigLocalisation.Can | ConfigLocalisation.Premo_1 | ConfigLocalisation.Premo_2 | ConfigLocalisation.Mol_1 | ConfigLocalisation.Mol_2 | ConfigLocalisation.Mol_3));
                    break;
            }

            return localisations;
        }

        /// <summary>
        /// Turns each set flag into the matching tooth of quadrant 1 (11 to 18), in enum value
        /// order; quadrant 1 is enough because callers only compare last digits. Example: Ins_1 |
        /// Ins_2 gives [11, 12].
        /// </summary>
        private static List<int> GetDentsNumsFromLocalisation(int localisation)
        {
            var dentsNums = new List<int>();
            Enum.GetValues(typeof(ConfigLocalisation)).Cast<ConfigLocalisation>().ToList().ForEach(L =>
            {
                // The flag is cast to byte before the test, so only flags that fit in one byte can
                // be matched.
                if (((byte)L & localisation) > 0)
                    switch (L)
                    {
                        case ConfigLocalisation.Ins_1:
                            dentsNums.Add(11);
                            break;
                        case ConfigLocalisation.Ins_2:
                            dentsNums.Add(12);
                            break;
                        case ConfigLocalisation.Can:
                            dentsNums.Add(13);
                            break;
                        case ConfigLocalisation.Premo_1:
                            dentsNums.Add(14);
                            break;
                        case ConfigLocalisation.Premo_2:
                            dentsNums.Add(15);
                            break;
                        case ConfigLocalisation.Mol_1:
                            dentsNums.Add(16);
                            break;
                        case ConfigLocalisation.Mol_2:
                            dentsNums.Add(17);
                            break;
                        case ConfigLocalisation.Mol_3:
                            dentsNums.Add(18);
                            break;
                    }
            });
            return dentsNums;
        }

        /// <summary>
        /// Fixed table from CCAM code to material; the match is exact and case-sensitive, and any
        /// other code gives Materiau.Indefini.
        /// </summary>
        public static Materiau GetMateriauFromCode(string CodeCCAM)
        {
            switch (CodeCCAM)
            {
                case "HBLD033":
                    return Materiau.Metal;
                case "HBLD040":
                    return Materiau.MetalMetalCeram;
                case "HBLD043":
                    return Materiau.MetalCeramCeram;
                case "HBLD491" or "HBLD734" or "HBLD634" or "HBLD227" or "HBLD785":
                    return Materiau.Ceramometallique;
                case "HBLD038":
                    return Materiau.AlliageNonPrecieux;
                case "HBLD350" or "HBLD073":
                    return Materiau.MonoZircone;
                case "HBLD158" or "HBLD680":
                    return Materiau.MonoHorsZircone;
                case "HBLD403" or "HBLD425":
                    return Materiau.Ceramoceramique;
                case "HBLD318" or "HBLD178":
                    return Materiau.AlliagePrecieux;
            }
            return Materiau.Indefini;
        }

        /// <summary>
        /// Changing type clears bases and alternatives and replaces the localisation list with the
        /// type's groups, none selected.
        /// </summary>
        private void PurgeAndLoadConfigurationsFromType(ConfigType type)
        {
            ConfigBases.Clear();
            ConfigAlternatives.Clear();

            var localisations = GetLocalisationsFromType(type);
            ConfigLocalisations = new ObservableCollection<LocalisationViewModel>(localisations.Select(l => (LocalisationViewModel)l));
        }

        /// <summary>
        /// Needs a selected type, since SelectedType is dereferenced; recomputes bases and
        /// alternatives for the localisation and resets the alternative list.
        /// </summary>
        private void PurgeAndLoadBasesFromLocalisation(int localisation)
        {
            PossiblesAlternatives.Clear();
            ConfigAlternatives.Clear();

            var (basesCCAM, alternativesCCAM) = GetBasesAndAlternativesFromTypeAndLocalisation(SelectedType.Type, localisation);
            PossiblesAlternatives.AddRange(alternativesCCAM);

            var basesCCAMViewModel = basesCCAM.Select(B => (BaseCCAMViewModel)B).ToList();
            ConfigBases = new ObservableCollection<BaseCCAMViewModel>(basesCCAMViewModel);
        }

        /// <summary>
        /// Alternatives shown for a base are the possible alternatives minus the base's own code;
        /// each one with known procedures gets that list and its first entry selected.
        /// </summary>
        private void LoadAlternativesFromBase(BaseCCAM baseCCAM)
        {
            var alternativesViewModel = PossiblesAlternatives.Where(alter => alter.CodeCCAM != baseCCAM.CodeCCAM).Select(alter => (AlternativeCCAMViewModel)alter).ToList();
            alternativesViewModel.ForEach(alt =>
            {
                var actes = _CorrespondancesActesParam.Find(corresp => corresp.BaseCCAM.CodeCCAM == alt.BaseCCAM.CodeCCAM)?.ActesCyvelix;
                if (actes != null && actes.Count > 0)
                {
                    alt.ActesCyvelix = actes;
                    alt.ActesCyvelixIndexSelection = 0;
                }
            });
            ConfigAlternatives = new ObservableCollection<AlternativeCCAMViewModel>(alternativesViewModel);
        }

        /// <summary>
        /// Practised state belongs to the alternative code, not to one configuration, so it is
        /// copied to every other configuration using the same alternative code;
        /// ConfigurationCourante must not be null.
        /// </summary>
        private void PropageAlternativeNonPratiqueeFromConfigurationCourante()
        {
            Configurations.ToList().Where(conf => conf.Alternative.CodeCCAM == ConfigurationCourante.Alternative.CodeCCAM && !(conf.Equals(ConfigurationCourante))).ToList().ForEach(conf =>
            {
                conf.AlternativeNonPratiquee = ConfigurationCourante.AlternativeNonPratiquee;
            });
        }

        /// <summary>
        /// The chosen procedure is likewise shared by every configuration with the same alternative
        /// code.
        /// </summary>
        private void PropageAlternativeChoixActeCyvelixFromConfigurationCourante()
        {
            Configurations.ToList().Where(conf => conf.Alternative.CodeCCAM == ConfigurationCourante.Alternative.CodeCCAM && !(conf.Equals(ConfigurationCourante))).ToList().ForEach(conf =>
            {
                conf.RefActeAlternative = ConfigurationCourante.RefActeAlternative;
                conf.RefActeLibelle = ConfigurationCourante.RefActeLibelle;
            });
        }

        /// <summary>
        /// The Selected* properties are computed from IsSelected flags and raise nothing
        /// themselves, so the view is told to read all four again.
        /// </summary>
        private void RaisePropertyChangedSelectedElements()
        {
            RaisePropertyChanged(() => SelectedType);
            RaisePropertyChanged(() => SelectedLocalisation);
            RaisePropertyChanged(() => SelectedBase);
            RaisePropertyChanged(() => SelectedAlternative);
        }

        /// <summary>
        /// With the DevisElement bit clear every configuration shows. Otherwise one shows when its
        /// trimmed, upper-cased base code equals a quote code and its localisation shares a bit
        /// with that quote tooth's localisation. Example: tooth 25 gives 5, so Premo_2; both a
        /// crown group holding Premo_2 and the bridge group from Can to Mol_3 match.
        /// </summary>
        private void FilterCollectionView()
        {
            ConfigurationsCollection.Filter = conf =>
            {
                return (CollectionViewFilterValue & (int)FilterType.DevisElement) == 0 || CodesDevis.Exists(code => string.Compare(code.codeCCAM, ((ConfigurationViewModel)conf).Base.CodeCCAM.Trim().ToUpperInvariant()) == 0 && (((ConfigurationViewModel)conf).Localisation & GetConfigurationFromDentNum(code.dentNum)) != 0);
            };
            RaisePropertyChanged(() => ConfigurationsCollection);
        }

        /// <summary>
        /// Localisation bits for a single tooth.
        /// </summary>
        public static int GetConfigurationFromDentNum(int dentsNums) => GetConfigurationFromDentsNums(new List<int> { dentsNums });

        /// <summary>
        /// ORs one flag per tooth from its last digit, so the quadrant is ignored (16, 26, 36 and
        /// 46 all give Mol_1); last digits 0 and 9 add nothing and an empty list gives 0. Example:
        /// [11, 13] gives Ins_1 | Can.
        /// </summary>
        public static int GetConfigurationFromDentsNums(List<int> dentsNums)
        {
            int conf = 0;

            dentsNums.ForEach(d =>
            {
                switch (d % 10)
                {
                    case 1:
                        conf |= (int)ConfigLocalisation.Ins_1;
                        break;
                    case 2:
                        conf |= (int)ConfigLocalisation.Ins_2;
                        break;
                    case 3:
                        conf |= (int)ConfigLocalisation.Can;
                        break;
                    case 4:
                        conf |= (int)ConfigLocalisation.Premo_1;
                        break;
                    case 5:
                        conf |= (int)ConfigLocalisation.Premo_2;
                        break;
                    case 6:
                        conf |= (int)ConfigLocalisation.Mol_1;
                        break;
                    case 7:
                        conf |= (int)ConfigLocalisation.Mol_2;
                        break;
                    case 8:
                        conf |= (int)ConfigLocalisation.Mol_3;
                        break;
                }
            });

            return conf;
        }

        private RelayCommand _TypeSelectionCommand;

        /// <summary>
        /// Created on first access and reused; runs when the user picks a type, and is ignored
        /// while LoadingConfiguration drives the selectors itself.
        /// </summary>
        public RelayCommand TypeSelectionCommand
        {
            get { return _TypeSelectionCommand ?? (_TypeSelectionCommand = new RelayCommand(() =>
            {
                if (SelectedType is null || LoadingConfiguration)
                    return;

                PurgeAndLoadConfigurationsFromType(SelectedType.Type);
                RaisePropertyChanged(() => SelectedType);
            })); }
        }

        private RelayCommand _LocalisationSelectionCommand;

        public RelayCommand LocalisationSelectionCommand
        {
            // Rebuilds the bases for the picked localisation; ignored without a selection or while
            // a configuration is being loaded into the selectors.
            get { return _LocalisationSelectionCommand ?? (_LocalisationSelectionCommand = new RelayCommand(() =>
            {
                if (SelectedLocalisation is null || LoadingConfiguration)
                    return;

                PurgeAndLoadBasesFromLocalisation(SelectedLocalisation.Localisation);
                RaisePropertyChanged(() => SelectedLocalisation);
            })); }
        }

        private RelayCommand _BaseSelectionCommand;

        public RelayCommand BaseSelectionCommand 
        { 
            // Shows the alternatives of the picked base, then looks for the stored configuration
            // with the selected type, localisation and base. Both the type and the localisation
            // must be selected, since they are dereferenced.
            get { return _BaseSelectionCommand ?? (_BaseSelectionCommand=new RelayCommand(() =>
            {
                if (SelectedBase is null || LoadingConfiguration)
                    return;

                LoadAlternativesFromBase(SelectedBase.BaseCCAM);

                var confVM = (ConfigurationViewModel)new ConfigAlternative() { Type = SelectedType.Type, Localisation = SelectedLocalisation.Localisation, Base = SelectedBase.BaseCCAM };
                var registeredConf = Configurations.ToList().Find(c => c.Equals(confVM));
                if (registeredConf != null)
                {
                    // When a stored configuration exists, its alternative is selected and its
                    // practised flag copied under LoadingConfiguration, so the selection events
                    // raised here do not run the other commands.
                    try
                    {
                        LoadingConfiguration = true;

                        var alter = ConfigAlternatives.ToList().Find(a => a.BaseCCAM.CodeCCAM == registeredConf.Alternative.CodeCCAM);
                        if (alter is not null)
                        {
                            alter.IsSelected = true;
                            alter.NonPratiquee = registeredConf.AlternativeNonPratiquee;
                        }

                        // Assigned only when different, so no change notification is raised for
                        // the same configuration.
                        if (!object.Equals(ConfigurationCourante, registeredConf))
                            ConfigurationCourante = registeredConf;
                    }
                    catch (Exception ex)
                    {
                        _logger.Error($"{LogPrefix} - BaseSelectionCommand - màj registeredConf", ex);
                    }
                    finally
                    {
                        LoadingConfiguration = false;
                    }
                }

                RaisePropertyChanged(() => SelectedBase);
            })); }
        }

        private RelayCommand _AlternativeSelectionCommand;

        public RelayCommand AlternativeSelectionCommand 
        { 
            // Writes the picked alternative, its practised flag and its selected procedure into
            // the current configuration; ignored during loads and nested alternative updates, and
            // does nothing without a current configuration.
            get { return _AlternativeSelectionCommand ?? (_AlternativeSelectionCommand=new RelayCommand(() =>
            {
                if (SelectedAlternative is null || LoadingConfiguration || UpdatingAlternative)
                    return;

                if (ConfigurationCourante is not null)
                {
                    UpdatingAlternative = true;

                    try
                    {
                        ConfigurationCourante.Alternative = (BaseCCAM)SelectedAlternative;
                        ConfigurationCourante.AlternativeNonPratiquee = SelectedAlternative.NonPratiquee;
                        ConfigurationCourante.RefActeAlternative = SelectedAlternative.ActeCyvelixSelection.RefActe;
                        ConfigurationCourante.RefActeLibelle = SelectedAlternative.ActeCyvelixSelection.Libelle;

                        // If another configuration already uses the same alternative code, its
                        // practised flag and procedure override the ones just picked, keeping all
                        // configurations of that code in agreement.
                        var conf = Configurations.ToList().Find(conf => conf.Alternative.CodeCCAM == ConfigurationCourante.Alternative.CodeCCAM && !conf.Equals(ConfigurationCourante));
                        if (conf != null)
                        {
                            ConfigurationCourante.AlternativeNonPratiquee = SelectedAlternative.NonPratiquee = conf.AlternativeNonPratiquee;
                            ConfigurationCourante.RefActeAlternative = conf.RefActeAlternative;
                            ConfigurationCourante.RefActeLibelle = conf.RefActeLibelle;

                            // Moves the alternative's procedure selection to the entry matching
                            // the shared reference, compared trimmed and case-insensitive; if
                            // several match, the last one wins.
                            foreach (var acte in SelectedAlternative.ActesCyvelix)
                                if (string.Compare(acte.RefActe.Trim().ToLowerInvariant(), ConfigurationCourante.RefActeAlternative.Trim().ToLowerInvariant()) == 0)
                                    SelectedAlternative.ActesCyvelixIndexSelection = SelectedAlternative.ActesCyvelix.IndexOf(acte);
                        }

                        RaisePropertyChanged(() => ConfigurationsCollection);
                    }
                    catch (Exception ex)
                    {
                        _logger?.Error($"{LogPrefix} - AlternativeSelectionCommand - UpdatingAlternative", ex);
                    }
                    finally
                    {
                        UpdatingAlternative = false;
                    }
                }
            })); }
        }

        private RelayCommand _AlternativeNonPratiqueeCommand;

        public RelayCommand AlternativeNonPratiqueeCommand 
        {
            // Copies the practised checkbox of the selected alternative into the current
            // configuration, then to every other configuration sharing that alternative code.
            get { return _AlternativeNonPratiqueeCommand ?? (_AlternativeNonPratiqueeCommand = new RelayCommand(() =>
            {
                if (SelectedAlternative is null || LoadingConfiguration || UpdatingAlternative)
                    return;

                if (ConfigurationCourante is not null && SelectedAlternative is not null)
                {
                    UpdatingAlternative = true;

                    try
                    {
                        ConfigurationCourante.AlternativeNonPratiquee = SelectedAlternative.NonPratiquee;
                        PropageAlternativeNonPratiqueeFromConfigurationCourante();

                        RaisePropertyChanged(() => ConfigurationsCollection);
                    }
                    catch (Exception ex)
                    {
                        _logger?.Error($"{LogPrefix} - AlternativeNonPratiqueeCommand", ex);
                    }
                    finally
                    {
                        UpdatingAlternative = false;
                    }
                }
            })); }
        }

        private RelayCommand _LoadConfigurationCommand;

        public RelayCommand LoadConfigurationCommand
        {
            // Moves the four selectors to match ConfigurationCourante; LoadingConfiguration stays
            // set for the whole run so the selection commands ignore the flag changes made here.
            get { return _LoadConfigurationCommand ?? (_LoadConfigurationCommand = new RelayCommand(() =>
            {
                if (UpdatingAlternative)
                    return;

                LoadingConfiguration = true;

                try 
                {
                    // With no current configuration, every selector is emptied; the return still
                    // passes through finally, which clears the flag and raises notifications.
                    if (ConfigurationCourante is null)
                    {
                        ConfigTypes.ToList().ForEach(t => t.IsSelected = false);
                        ConfigLocalisations.Clear();
                        ConfigBases.Clear();
                        ConfigAlternatives.Clear();

                        RaisePropertyChangedSelectedElements();
                        return;
                    }

                    // Levels are synced top-down because each rebuild clears the lists below it: a
                    // new type replaces the localisations, and a new localisation needs
                    // SelectedType and refills the bases.
                    if (SelectedType is null || ConfigurationCourante.Type != SelectedType.Type)
                    {
                        var confType = ConfigTypes.ToList().Find(c => c.Type == ConfigurationCourante.Type);
                        if (confType != null)
                        {
                            confType.IsSelected = true;
                            PurgeAndLoadConfigurationsFromType(ConfigurationCourante.Type);
                        }
                    }

                    if (SelectedLocalisation is null || ConfigurationCourante.Localisation != SelectedLocalisation.Localisation)
                    {
                        var l = ConfigLocalisations.ToList().Find(l => l.Localisation == ConfigurationCourante.Localisation);
                        if (l is not null)
                        {
                            l.IsSelected = true;
                            PurgeAndLoadBasesFromLocalisation(ConfigurationCourante.Localisation);
                        }
                    }

                    // Bases are compared by object.Equals to decide whether to rebuild, then
                    // looked up in the list by CCAM code.
                    if (SelectedBase is null || !object.Equals(ConfigurationCourante.Base, SelectedBase.BaseCCAM))
                    {
                        var b = ConfigBases.ToList().Find(b => b.BaseCCAM.CodeCCAM == ConfigurationCourante.Base.CodeCCAM);
                        if (b is not null)
                        {
                            b.IsSelected = true;
                            LoadAlternativesFromBase(b.BaseCCAM);
                        }
                    }

                    // Selects the alternative with the configuration's code and gives it the
                    // configuration's practised flag.
                    if (SelectedAlternative is null || !object.Equals(ConfigurationCourante.Alternative, SelectedAlternative.BaseCCAM))
                    {
                        var a = ConfigAlternatives.ToList().Find(a => a.BaseCCAM.CodeCCAM == ConfigurationCourante.Alternative.CodeCCAM);
                        if (a is not null)
                        {
                            a.IsSelected = true;
                            a.NonPratiquee = ConfigurationCourante.AlternativeNonPratiquee;
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger?.Error($"{LogPrefix} - LoadConfigurationCommand", ex);
                }
                finally
                {
                    LoadingConfiguration = false;
                    RaisePropertyChangedSelectedElements();
                }
            })); }
        }

        private RelayCommand _AlternativeNonPratiqueeFromConfigurationCommand;

        public RelayCommand AlternativeNonPratiqueeFromConfigurationCommand
        {
            // Reverse direction of AlternativeNonPratiqueeCommand: the flag edited on the
            // configuration is pushed to the selected alternative and to every other configuration
            // using the same alternative code.
            get { return _AlternativeNonPratiqueeFromConfigurationCommand ?? (_AlternativeNonPratiqueeFromConfigurationCommand = new RelayCommand(() =>
            {
                if (SelectedAlternative is null || LoadingConfiguration || UpdatingAlternative)
                    return;

                if (ConfigurationCourante is not null && SelectedAlternative is not null)
                {
                    UpdatingAlternative = true;

                    try
                    {
                        SelectedAlternative.NonPratiquee = ConfigurationCourante.AlternativeNonPratiquee;
                        PropageAlternativeNonPratiqueeFromConfigurationCourante();

                        RaisePropertyChanged(() => ConfigurationsCollection);
                    }
                    catch (Exception ex)
                    {
                        _logger?.Error($"{LogPrefix} - AlternativeNonPratiqueeFromConfigurationCommand", ex);
                    }
                    finally
                    {
                        UpdatingAlternative = false;
                    }
                }
            }));
            }
        }

        private RelayCommand _AlternativeChoixActeCyvelixCommand;

        public RelayCommand AlternativeChoixActeCyvelixCommand
        {
            // Stores the procedure picked for the selected alternative in the current
            // configuration and in every other configuration sharing that alternative code.
            get
            {
                return _AlternativeChoixActeCyvelixCommand ?? (_AlternativeChoixActeCyvelixCommand = new RelayCommand(() =>
                       {
                           if (SelectedAlternative is null || LoadingConfiguration || UpdatingAlternative)
                               return;

                           if (ConfigurationCourante is not null && SelectedAlternative is not null)
                           {
                               UpdatingAlternative = true;

                               try
                               {
                                   ConfigurationCourante.RefActeAlternative = SelectedAlternative.ActeCyvelixSelection.RefActe;
                                   ConfigurationCourante.RefActeLibelle = SelectedAlternative.ActeCyvelixSelection.Libelle;
                                   PropageAlternativeChoixActeCyvelixFromConfigurationCourante();

                                   RaisePropertyChanged(() => ConfigurationsCollection);
                               }
                               catch (Exception ex)
                               {
                                   _logger?.Error($"{LogPrefix} - AlternativeChoixActeCyvelixCommand - UpdatingAlternative", ex);
                               }
                               finally
                               {
                                   UpdatingAlternative = false;
                               }
                           }
                       }));
            }
        }

        private RelayCommand<FilterType> _EnableListAlternativesFilterCommand;

        public RelayCommand<FilterType> EnableListAlternativesFilterCommand
        {
            // Sets the given filter bit and reapplies the filter; ConfigurationsCollection must
            // already exist.
            get
            {
                return _EnableListAlternativesFilterCommand ?? (_EnableListAlternativesFilterCommand = new RelayCommand<FilterType>(Ftype =>
                {
                    CollectionViewFilterValue |= (int)Ftype;

                    FilterCollectionView();
                }));
            }
        }

        private RelayCommand<FilterType> _DisableListAlternativesFilterCommand;

        public RelayCommand<FilterType> DisableListAlternativesFilterCommand
        {
            // XOR flips the bit, which removes a bit set by the enable command, then reapplies the
            // filter.
            get
            {
                return _DisableListAlternativesFilterCommand ?? (_DisableListAlternativesFilterCommand = new RelayCommand<FilterType>(Ftype =>
                {
                    CollectionViewFilterValue ^= (int)Ftype;

                    FilterCollectionView();
                }));
            }
        }

        /// <summary>
        /// Equates bridge acts by CodeCCAM, so Distinct keeps one act per code; two nulls are
        /// equal, and one null is never equal to an act.
        /// </summary>
        private class ActeBridgeCodeCCAMEqualityComparer : IEqualityComparer<ActeElementCCAM>
        {
            public bool Equals(ActeElementCCAM a1, ActeElementCCAM a2)
            {
                if (ReferenceEquals(a1, null) && ReferenceEquals(a2, null))
                    return true;
                else if (ReferenceEquals(a1, null) || ReferenceEquals(a2, null))
                    return false;
                else
                    return a1.CodeCCAM == a2.CodeCCAM;
            }
            public int GetHashCode(ActeElementCCAM ax)
            {
                return ax.CodeCCAM.GetHashCode();
            }
        }
    }
}

/*
 * Drives the procedure assistant's list of practitioner choices for one patient. It takes tooth
 * selections from the vectorial dental chart over the MVVM Light messenger and adds choices from
 * sub-families, search results, favourites or associations. It keeps their Cyvelix procedures,
 * criteria and baskets of care in step, then turns valid choices into DataEnvoiActe lines raised
 * through OnActesValidation. The constructor registers the message handlers, which call
 * AddActeAsync, RemoveActeAsync, SendActes and the chart helpers; the host calls InitAssistant,
 * SetDentsSelection, UpdateDataAsync and the other public methods. ActesChoisis is the shared
 * state: additions and removals wait on semaphoreActesChoisis, and CheckValidation recomputes
 * CanValidate after most changes. A send starts in SendActes with a waiting panel and ends when
 * ENDOFVALIDATION resets the assistant and reloads the patient's care history for the chart.
 */
using SchemaDentaireVectoriel;
using SchemaDentaireZoneSelector;
using CaldelixNetLib.Converter;using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Helpers;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using CalbeVo.Diagnostic;
using CalbeVo.Helpers;
using PeltaTro.AssistantCCAM.Favoris;
using PeltaTro.EntitiesV3;
using PeltaTro.ElviMex.AMCPyx;
using Cyvelix.Presentation.Controls;
using CommonServiceLocator;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using AssistantBiblioCCAMLib.Converters;
using AssistantBiblioCCAMLib.Datas;
using AssistantBiblioCCAMLib.Extensions;
using AssistantBiblioCCAMLib.Models;
using BridgeToolLib.Model;
using BridgeToolLib.ViewModel;
using AssistantBiblioCCAMLib.Properties;
using SchemaDentaireVectoriel.Model;
using SchemaDentaireVectoriel.ViewModel;
using SelectionMode = SchemaDentaireVectoriel.ViewModel.SelectionMode;
using PanierDeSoin = AssistantBiblioCCAMLib.Models.PanierDeSoin;

namespace AssistantBiblioCCAMLib.ViewModel
{
    /// <summary>
    /// Most chart traffic is sent with the context name as messenger token, so only handlers
    /// registered with that same token receive it; the few token-less sends and registrations are
    /// shared with every listener.
    /// </summary>
    public class ABCLibMainVM : ViewModelBase
    {
        /// <summary>
        /// Cache for ActiveLogsPlus; null means the setting has not been read yet.
        /// </summary>
        private bool? _ActiveLogsPlus;
        /// <summary>
        /// Gates the verbose logs throughout the class, so turning it off removes logging only and
        /// never changes behaviour.
        /// </summary>
        private bool ActiveLogsPlus
        {
            get
            {
                // The setting is read once and then kept in the field, so a later change to the
                // settings is not seen by this instance.
                if (_ActiveLogsPlus == null)
                {
                    try
                    {
                        _ActiveLogsPlus = AssistantBiblioCCAMLib.Properties.Settings.Default.ActiveLogsPlus;
                    }
                    catch
                    {
                        // Any failure while reading the setting turns verbose logging off instead
                        // of breaking the property getter.
                        _ActiveLogsPlus = false;
                    }
                }
                return (bool)_ActiveLogsPlus;
            }
        }
        #region Messages and Events

        #region Messages
        /// <summary>
        /// Target name put on every ShowWaitingMessageArgs, so show and hide requests reach the
        /// same waiting control.
        /// </summary>
        private const string WaitingControlName = "WaitingMsg";
        /// <summary>
        /// Set by SendActes when the waiting panel is shown and cleared by the ENDOFVALIDATION
        /// handler once the minimum duration has passed.
        /// </summary>
        private DateTime? ProcessStartTime { get; set; }
        /// <summary>
        /// Minimum time the waiting panel stays up: if validation ends 400 ms after SendActes, the
        /// handler waits another 1100 ms before resetting.
        /// </summary>
        private const int ProcessMinimumDuration = 1500; // En millisecondes
        #endregion

        #region Events, Events handlers et Delegates

        /// <summary>
        /// Evenement pour demande d'envoi des actes
        /// </summary>
        public event EnvoiDataActesEventHandler OnActesValidation;
        /// <summary>
        /// SendActes raises it with only two arguments, so IsAssistantLight stays false on that
        /// path.
        /// </summary>
        public delegate void EnvoiDataActesEventHandler(Object sender, List<DataEnvoiActe> LActes, bool IsAssistantLight = false);

        /// <summary>
        /// Evenement pour demande d'ouverture du paramétrage de l'acte dans le menu contextuel
        /// </summary>
        public event ParamActeEventHandler OnOpenActeParamAction;
        /// <summary>
        /// Raised by OpenParamCommand with a DataEnvoiActe holding either a Cyvelix reference or
        /// the CCAM code, label and family.
        /// </summary>
        public delegate void ParamActeEventHandler(Object sender, DataEnvoiActe Acte, bool IsAssistantLight = false);

        /// <summary>
        /// Evenement pour notifier le changement de schéma dest
        /// </summary>
        public event SchemaDestSelectionEventHandler OnSchemaDestinationSelectionChanged;
        /// <summary>
        /// Raised from the CHANGE_SCHEMADESTSELECTION handler before SchemaDestination is updated
        /// and the care history is reloaded.
        /// </summary>
        public delegate void SchemaDestSelectionEventHandler(object sender, SchemaType schema);

        /// <summary>
        /// Evènement pour obtenir une base SECU
        /// </summary>
        public event GetBaseSecuActeCCAMEventHandler OnGetBaseSecuActeCCAM;
        /// <summary>
        /// Returns an amount in cents; when no handler is attached the null-conditional call yields
        /// null and nothing is applied.
        /// </summary>
        public delegate int GetBaseSecuActeCCAMEventHandler(string codeCCAM, int dateActe);

        /// <summary>
        /// Evenement pour obtenir un montant CYVELIX
        /// </summary>
        public event OnGetMontantActeCyvelixEventHandler OnGetMontantActeCyvelix;
        /// <summary>
        /// Also in cents; the GET_BASE_SECU_ACTE_CCAM handler passes the teeth string so the amount
        /// can depend on the teeth.
        /// </summary>
        public delegate int OnGetMontantActeCyvelixEventHandler(string codeCyvelix, int dateSoin, string dents);

        /// <summary>
        /// Evenement pour notifier les dents sélectionnées
        /// </summary>
        public event OnDentSelectionChangeEventHandler OnDentSelectionChange;
        /// <summary>
        /// Raised with LDentsSelection when the selection list changes and again when an external
        /// selection or a duplication ends.
        /// </summary>
        public delegate void OnDentSelectionChangeEventHandler(List<int> dents);

        /// <summary>
        /// True means cumulative tooth selection; raised from CHANGE_SELECTIONMODE messages and
        /// from InitAssistant with the setting value.
        /// </summary>
        public event SchemaDentaireSelectionModeEventHandler OnSchemaSelectionModeChanged;
        public delegate void SchemaDentaireSelectionModeEventHandler(bool SelectionCumulative);

        /// <summary>
        /// Evènement pour changement de devis-propositions via la sélection dans les panier des soins via le schéma de devis.
        /// </summary>
        public event DevisPropositionEventHandler OnDevisPropositionChanged;
        /// <summary>
        /// SendActes passes the quote number and the selected proposition index plus one, so the
        /// first proposition is reported as 1.
        /// </summary>
        public delegate void DevisPropositionEventHandler(int NumeroDevis, int NumeroProposition);

        public delegate void BridgeIntValidationEventHandler(object sender, List<List<ActeBridgeVM>> bridges, bool bDevis, int DateBridge);
        #endregion

        #endregion

        #region DataContext

        #region Services

        /// <summary>
        /// May be null; every use goes through the null-conditional operator.
        /// </summary>
        private readonly ILogManager _logger;
        /// <summary>
        /// Supplies the context name used as messenger token and holds the patient, user and
        /// ceiling flags that InitAssistant and NotifyCabinetChange update.
        /// </summary>
        private readonly AssistantContext.IContext _context;
        /// <summary>
        /// A null data access is only logged in the constructor; the methods that read it directly
        /// would then fail inside their own try blocks.
        /// </summary>
        private readonly IDataAccess _dataAccess;
        /// <summary>
        /// Optional: every read checks for null and falls back to the default behaviour (no
        /// automatic insertion, no demultiplication, cumulative selection).
        /// </summary>
        private readonly IAssistantSettingsAccessService _settingsService;
        /// <summary>
        /// Obtained from the service locator on the first OPEN_BRIDGETOOL message and reused
        /// afterwards; its three events are unsubscribed in the finalizer.
        /// </summary>
        private BridgeToolViewModel BridgeVM { get; set; }

        #endregion

        /// <summary>
        /// Backing field for SchemaDVM.
        /// </summary>
        private SchemaDentaireViewModel _SchemaDVM;
        /// <summary>
        /// Only resolved when the context is HISTORIQUEMEDICAL; in other contexts it stays null and
        /// no chart event is subscribed.
        /// </summary>
        public SchemaDentaireViewModel SchemaDVM
        {
            get
            {
                return _SchemaDVM;
            }
            set
            {
                Set(ref _SchemaDVM, value);
            }
        }

        /// <summary>
        /// Code of the free-text observation procedure: it is sent with an empty CCAM code and a
        /// zero tariff, and gets focus after being added.
        /// </summary>
        public static readonly string OBSERVATION_CODE = "OBS";

        #region Bridges
        /// <summary>
        /// Bridge :
        /// Liste des code pour le panier Modéré
        /// </summary>
        public static readonly string[] BridgesPanierModere = { "HBLD227", "HBLD043", "HBLD040" };

        /// <summary>
        /// Bridge :
        /// Liste des code pour le panier Libre
        /// </summary>
        public static readonly string[] BridgesPanierLibre = {
            "HBLD425",
            "HBLD178",
            "HBLD750",
            "HBLD411",
            "HBLD321",
            "HBLD465",
            "HBLD179",
            "HBLD466",
            "HBLD414",
            "HBLD453",
            "HBLD088",
            "HBLD093"
        };

        /// <summary>
        /// Backing field for ConfiguringBridge.
        /// </summary>
        private bool _ConfiguringBridge;
        /// <summary>
        /// True while the integrated bridge tool is open; ResetAssistant uses it to know whether
        /// the tool and the chart must be restored.
        /// </summary>
        public bool ConfiguringBridge
        {
            get { return _ConfiguringBridge; }
            set
            {
                Set(ref _ConfiguringBridge, value);
            }
        }
        /// <summary>
        /// Position in ActesChoisis of the choice being configured by the bridge tool, or -1;
        /// BridgeValidationAsync and CloseBridgeTool check it against the current count before use.
        /// </summary>
        private int ChoixPratConfBridgeIndex = -1;
        #endregion

        #region Private properties
        /// <summary>
        /// Backing field for CanValidate.
        /// </summary>
        private bool _CanValidate;
        /// <summary>
        /// Written by CheckValidation, and forced to false by SendActes while sending and by
        /// ResetAssistant; EnvoiSelectionCommand can only run while it is true.
        /// </summary>
        public bool CanValidate
        {
            get { return _CanValidate; }
            set
            {
                Set(ref _CanValidate, value);
            }
        }
        /// <summary>
        /// Computed on each read, so RaiseButtonsStates has to raise PropertyChanged for it after
        /// the list changes.
        /// </summary>
        public bool CanSaveFav
        {
            get { return ActesChoisis.Count > 0; }
        }
        /// <summary>
        /// Moving needs at least two choices; like CanSaveFav it is refreshed only through
        /// RaiseButtonsStates.
        /// </summary>
        public bool CanMove
        {
            get { return ActesChoisis.Count > 1; }
        }
        /// <summary>
        /// Message shown when there is nothing to validate, set by CheckValidation on an empty list
        /// and by ResetAssistant.
        /// </summary>
        private const string RNonValidationDefaultMsg = "Aucun acte en attente pour le patient.";
        private string _RaisonNonValidation;
        public string RaisonNonValidation
        {
            get { return _RaisonNonValidation; }
            set
            {
                Set(ref _RaisonNonValidation, value);
            }
        }

        /// <summary>
        /// Backing field for LDentsSelection; starts empty, never null unless a caller assigns
        /// null.
        /// </summary>
        private List<int> _LDentsSelection = new List<int>();
        /// <summary>
        /// Latest tooth selection received from the chart, used as default teeth for new choices
        /// and to restore the chart after bridge configuration.
        /// </summary>
        public List<int> LDentsSelection
        {
            get
            {
                return _LDentsSelection;
            }
            set
            {
                // Set compares with the default equality comparer, which for a List is reference
                // equality: a new list raises the event, while the same instance only re-raises
                // PropertyChanged.
                if (Set(ref _LDentsSelection, value))
                {
                    OnDentSelectionChange?.Invoke(_LDentsSelection);
                }
                else
                    RaisePropertyChanged(nameof(LDentsSelection));
            }
        }
        /// <summary>
        /// Zone string received with the last chart selection, passed to new choices alongside
        /// LDentsSelection.
        /// </summary>
        public string ZonesSelection { get; set; } = string.Empty;
        /// <summary>
        /// Set from the chart message; when true new choices take the selection as whole zones.
        /// </summary>
        public bool FullZoneSelection = false;

        /// <summary>
        /// Absent teeth from the chart or from SetSchemaDentsInfos, passed as a string to the
        /// bridge tool when a new bridge is configured.
        /// </summary>
        private List<int> LDentsAbsentes { get; set; } = new List<int>();
        /// <summary>
        /// Stored by SetSchemaDentsInfos; the shown code does not read it.
        /// </summary>
        private List<int> LDentsLacteales { get; set; } = new List<int>();

        /// <summary>
        /// Chart that receives the care history; changed by SetSchemaDestination and the
        /// destination selector message, read by SendActes and LoadPatientSoinsGraphAsync.
        /// </summary>
        private SchemaType SchemaDestination { get; set; } = SchemaType.Indefini;

        /// <summary>
        /// Cache of the patient's care history; LoadPatientSoinsGraphAsync reloads it only when
        /// asked to refresh or when it is empty.
        /// </summary>
        private List<SoinPatient> Soins { get; set; } = new List<SoinPatient>();
        #endregion

        #region Choix praticien
        /// <summary>
        /// Returns the single active choice, or null when IndexChoixActif is -1 or out of range.
        /// </summary>
        public ChoixPraticienViewModel ChoixActif
        {
            get
            {
                int index = IndexChoixActif;
                if (-1 != index && index < ActesChoisis.Count)
                    return ActesChoisis[index];

                return null;
            }
        }
        /// <summary>
        /// Returns -1 unless exactly one choice is active: with zero or two active choices nothing
        /// counts as active.
        /// </summary>
        public int IndexChoixActif
        {
            get
            {
                var actChoisis = ActesChoisis.Where(ac => ac.EstActif);
                if (actChoisis is null || actChoisis.Count() != 1)
                    return -1;
                return ActesChoisis.IndexOf(actChoisis.First());
            }
        }

        /// <summary>
        /// Backing field of the assistant-level buffer used when several new choices wait for teeth
        /// at once.
        /// </summary>
        private List<int> _DentsSelectionTampon = new List<int>();

        /// <summary>
        /// Set from the short code given to InitAssistant; passed along when the assistant is
        /// reset.
        /// </summary>
        public ModuleAppelantNotificationMessage.ModuleAppelantType ModuleAppelant { get; private set; }

        /// <summary>
        /// Display form of the buffered teeth, rebuilt whenever DentsSelectionTampon gets a new
        /// list.
        /// </summary>
        private string _DentsSelectionTamponStr = string.Empty;
        public string DentsSelectionTamponStr
        {
            get { return _DentsSelectionTamponStr; }
            set
            {
                Set(ref _DentsSelectionTamponStr, value);
            }
        }
        /// <summary>
        /// Teeth picked on the chart but not yet applied; UserClickedSomewhereInTheWindowAsync
        /// applies them to every choice still waiting for teeth.
        /// </summary>
        public List<int> DentsSelectionTampon
        {
            set
            {
                // The string is only rebuilt when a different list instance is assigned, since Set
                // compares references for lists.
                if (Set(ref _DentsSelectionTampon, value))
                {
                    DentsSelectionTamponStr = DentsToStringConverter.GetFormatedDentsStrFromList(_DentsSelectionTampon);
                }
            }
            get
            {
                return _DentsSelectionTampon;
            }
        }

        /// <summary>
        /// Backing field for SelectionDentsExterne.
        /// </summary>
        private bool _SelectionDentsExterne;
        /// <summary>
        /// True while an assistant-level external selection is pending;
        /// UserClickedSomewhereInTheWindowAsync clears it after applying the buffer.
        /// </summary>
        public bool SelectionDentsExterne
        {
            get { return _SelectionDentsExterne; }
            set
            {
                Set(ref _SelectionDentsExterne, value);
            }
        }
        #endregion

        #region Actes choisis
        /// <summary>
        /// Single-slot lock taken by AddActeAsync and RemoveActeAsync so two messages cannot add
        /// and remove choices at the same time.
        /// </summary>
        private SemaphoreSlim semaphoreActesChoisis = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Replaced by a new instance in ResetAssistant, so the setter raises PropertyChanged and
        /// bindings follow the new collection.
        /// </summary>
        private ObservableCollection<ChoixPraticienViewModel> _actesChoisis = new ObservableCollection<ChoixPraticienViewModel>();
        public ObservableCollection<ChoixPraticienViewModel> ActesChoisis
        {
            set
            {
                Set(ref _actesChoisis, value);
            }
            get
            {
                return _actesChoisis;
            }
        }
        #endregion
        #endregion
        #region MainTab methods
        /// <summary>
        /// Stores the services, loads the chart view model in the medical history context, then
        /// registers every messenger handler; failures are logged and the instance is still
        /// created.
        /// </summary>
        public ABCLibMainVM(ILogManager logger, AssistantContext.IContext context, IDataAccess dataAccess, IAssistantSettingsAccessService assistantSettingsAccessService)
        {
            _logger = logger;
            _logger?.Info("Creation du DataContext");
            // Contexte des appels
            _context = context;

            // Dataaccess
            _dataAccess = dataAccess;

            _settingsService = assistantSettingsAccessService;

            if (_context is null)
                _logger?.Warning("MainViewModel : Service context inexistant.");
            if (_dataAccess is null)
                _logger?.Warning("MainViewModel : Service dataV3 inexistant.");

            // Errors here are swallowed: a missing chart view model only means no chart events are
            // subscribed.
            try
            {
                // With a null context this line throws inside the try, and the next block then
                // fails too, so no messenger handler is registered.
                if (context.ContextName.Equals(AssistantContext.ContextNames.HISTORIQUEMEDICAL.ToString()))
                {
                    // Charger le ViewModel du schéma dentaire
                    SchemaDVM = ServiceLocator.Current.GetInstance<SchemaDentaireViewModel>("SchemaDLib");

                }

                // Deselections made directly on the chart come back through SetSchemaDSelection.
                if (SchemaDVM != null)
                    SchemaDVM.OnDentsSelectionChanged += SetSchemaDSelection;
            }
            catch { }

            try
            {
                // Chart messages scoped to this context: selection notifications, half-tooth
                // updates and absent teeth.
                MessengerInstance.Register<SchemaDMessageArgs>(this, _context.ContextName, (x) =>
                {
                    // Only selection-mode notifications update the current selection; deselections
                    // go through the chart view model event instead.
                    if (x.Action == SchemaDMessengerAction.NOTIFY_SELECTION)
                    {
                        if (x.SelectionMode == SelectionMode.Selection)
                        {
                            // Assigning a new list raises OnDentSelectionChange through the
                            // LDentsSelection setter.
                            LDentsSelection = x.DentsNumeros;
                            ZonesSelection = x.ZonesSelectionString;
                            FullZoneSelection = x.FullZoneSelection;
                            if (ActiveLogsPlus)
                            {
                                _logger?.Info($"==== Réception dents SchemaDV :");
                                string strDents = string.Empty;
                                LDentsSelection.ForEach(d => strDents += d.ToString() + ";");
                                _logger?.Info($"==== Dents : {strDents}");
                                _logger?.Info($"==== Zone : {ZonesSelection}");
                                _logger?.Info($"==== FullZoneSelection : {(FullZoneSelection ? "Oui" : "Non")}");
                            }
                        }
                    }

                    // Re-labels the teeth of the other choices between numbers above 50 and their
                    // counterparts 40 lower, so two choices on the same place do not both claim
                    // the same number.
                    if (x.Action == SchemaDMessengerAction.UPDATE_DEMIDENTS)
                    {
                        List<int> LDentsActes = new List<int>();
                        List<int> LDentsActesM = new List<int>();
                        // Choices are walked in list order, and each one with a graphic code of 1
                        // or 2 feeds LDentsActes or LDentsActesM, so earlier choices decide how
                        // later ones are relabelled.
                        foreach (var acte in ActesChoisis)
                        {
                            // The choice that sent the message keeps its own teeth; it still feeds
                            // the two lists below.
                            if (!Equals(acte.Identifier, x.SenderIdentifier))
                            {
                                // Zone procedures are not relabelled, because their teeth come
                                // from a zone rather than from single teeth.
                                if (!((acte.ActeSelection?.RefActe != null) && acte.ActeSelection.RefActe.SurZone))
                                {
                                    List<int> dents = acte.Dents.ToList();
                                    bool maj = false;
                                    for (int di = 0; di < dents.Count(); di++)
                                    {
                                        int dent = dents[di];
                                        // Example: tooth 54 is moved to 14 when 14 is not already
                                        // held by an earlier choice and 54 is either held by an
                                        // earlier choice or not in DentsNumeros_2.
                                        if (dent > 50 && !LDentsActes.Contains(dent - 40))
                                        {
                                            if (LDentsActesM.Contains(dent) || !x.DentsNumeros_2.Contains(dent))
                                            {
                                                dents[di] = dent - 40;
                                                maj = true;
                                                continue;
                                            }
                                        }
                                        // Example: tooth 14 is moved to 54 when 54 is not held by
                                        // an earlier choice and either 14 is already held or 54
                                        // appears in DentsNumeros_2.
                                        if (dent < 50 && !LDentsActesM.Contains(dent + 40))
                                        {
                                            if (LDentsActes.Contains(dent) || x.DentsNumeros_2.Contains(dent + 40))
                                            {
                                                dents[di] = dent + 40;
                                                maj = true;
                                            }
                                        }
                                    }
                                    // The choice is updated only when at least one tooth changed,
                                    // and the call is not awaited, so the loop goes on before the
                                    // update ends.
                                    if (maj)
                                        acte.ApplyDentSelectionAsync(dents, null, false, true, true);
                                }
                            }
                            // Graphic code 1 records teeth below 50, graphic code 2 teeth above
                            // 50; a matching entry 40 apart in the other list cancels out instead
                            // of being added.
                            if (acte.ActeCyvelixSelection != null)
                            {
                                if (acte.ActeCyvelixSelection.CodeGraphique == 1)
                                {
                                    foreach (int dent in acte.Dents)
                                    {
                                        if (dent < 50)
                                        {
                                            if (LDentsActesM.Contains(dent + 40))
                                                LDentsActesM.Remove(dent + 40);
                                            else
                                            {
                                                // Only the last digit counts: tooth 14 gives 4 and
                                                // is recorded, tooth 16 gives 6 and is not.
                                                int left = dent % 10;
                                                if (left <= 5)
                                                    LDentsActes.Add(dent);
                                            }
                                        }
                                    }
                                    continue;
                                }
                                if (acte.ActeCyvelixSelection.CodeGraphique == 2)
                                {
                                    foreach (int dent in acte.Dents)
                                    {
                                        if (dent > 50)
                                        {
                                            if (LDentsActes.Contains(dent - 40))
                                                LDentsActes.Remove(dent - 40);
                                            else
                                                LDentsActesM.Add(dent);
                                        }
                                    }
                                    continue;
                                }
                            }
                        }
                    }

                    // Kept for the bridge tool, which receives the absent teeth when a new bridge
                    // is configured.
                    if (x.Action == SchemaDMessengerAction.NOTIFY_DENT_ABSENTES)
                    {
                        LDentsAbsentes = x.DentsNumeros;
                    }
                });

                // Registered without token, so it hears mode changes sent by any chart.
                MessengerInstance.Register<SchemaDMessageArgs>(this, (x) =>
                {
                    if (x.Action == SchemaDMessengerAction.CHANGE_SELECTIONMODE)
                    {
                        bool selCumu = true;
                        // bool.TryParse sets its out value to false when parsing fails, so an
                        // unreadable value reports non-cumulative mode, not the initial true.
                        bool.TryParse(x.ActionValue.ToString(), out selCumu);

                        OnSchemaSelectionModeChanged?.Invoke(selCumu);
                    }
                });

                // Lets other components ask this assistant to recompute validity and refresh the
                // button states.
                MessengerInstance.Register<NotificationMessage>(this, _context.ContextName,
                    (x) =>
                    {
                        if (x.Notification == MvvmMessengerHelper.CONTROLVALIDATION)
                            RaiseButtonsStates();
                    });

                // After shared data changes, the Cyvelix procedures of every choice are reloaded
                // before validity is recomputed. The order matters because CheckValidation reads
                // the refreshed choices.
                MessengerInstance.Register<NotificationMessage>(this,
                    async (x) =>
                    {
                        if (x.Notification == MvvmMessengerHelper.DATACHANGED)
                        {
                            await ResetCyvelixV3ChoixSelectionAsync();
                            CheckValidation();
                        }
                    });

                // End of a send started by SendActes: waits out the minimum display time, resets
                // the assistant and reloads the care history.
                MessengerInstance.Register<ProcessResultNotificationMessage>(this,
                    async (x) =>
                    {
                        // Action de fin de validation
                        if (x.Notification == MvvmMessengerHelper.ENDOFVALIDATION)
                        {
                            if (ActiveLogsPlus)
                                _logger?.Info("Réception d'un message de fin de validation...");
                            if (ProcessStartTime != null)
                            {
                                // Example: 600 ms elapsed gives a 900 ms delay; 2000 ms elapsed
                                // gives no delay.
                                var dureeEcoulee = DateTime.Now - (DateTime)ProcessStartTime;
                                //Temporisaion
                                if (dureeEcoulee.TotalMilliseconds < ProcessMinimumDuration)
                                {
                                    await Task.Delay(ProcessMinimumDuration - (int)dureeEcoulee.TotalMilliseconds);
                                }
                                ProcessStartTime = null;
                            }

                            if (ActiveLogsPlus)
                                _logger?.Info(" => Réinitialisation de l'assistant.");
                            // Sent without token, so it reaches listeners outside this context.
                            MessengerInstance.Send(new NotificationMessage(this, MvvmMessengerHelper.PSEUDOMAXIMIZE));
                            // Broadcast is false so the reset after a send does not emit the RESET
                            // message to other modules.
                            ResetAssistant(ModuleAppelant, false);
                            RaiseButtonsStates();
                            // Recharger soins patient pour refresh avec les données actuelles.
                            LoadPatientSoinsGraphAsync(null, true);
                        }
                    });

                // Choice messages scoped to this context: removal of one choice and the end of an
                // external tooth selection.
                MessengerInstance.Register<ChoixPraticienNotificationMessage>(this, _context.ContextName, async x =>
                {
                    if (x.Notification == MvvmMessengerHelper.CHOIXPRATICIEN_SUPPRESSION)
                    {
                        // The choice must still be in the list, so a repeated removal message for
                        // the same choice does nothing.
                        if (x.Choix != null && ActesChoisis.Contains<IChoixPraticien>(x.Choix))
                        {
                            var choixVMSuppr = x.Choix as ChoixPraticienViewModel;
                            if (choixVMSuppr != null)
                            {
                                choixVMSuppr.Dispose();
                                await RemoveActeAsync(ActesChoisis.IndexOf(choixVMSuppr));
                            }
                        }
                    }
                    else if (x.Notification == MvvmMessengerHelper.SELECTION_EXTERNE_END)
                    {
                        // End of an external selection runs the same sequence as the end of a
                        // click in UserClickedSomewhereInTheWindowAsync: notify the teeth, restore
                        // the chart mode, recheck, and try an automatic send.
                        OnDentSelectionChange?.Invoke(LDentsSelection);
                        ResetSchemaDSelectionMode();
                        CheckValidation();
                        await TryAutomatedSendActesAsync();
                    }
                });

                // Handles the bridge tool opening and procedure additions; both carry a callback
                // or a choice from the sender.
                MessengerInstance.Register<ChoixPraticienNotificationMessageAction<SuccessCallbackArgs>>(this, _context.ContextName, async x =>
                {
                    if (x.Notification == MvvmMessengerHelper.OPEN_BRIDGETOOL)
                    {
                        if (x.Choix != null)
                        {
                            // The bridge view model is created once; a failure is logged and the
                            // message then does nothing since BridgeVM stays null.
                            if (BridgeVM is null)
                            {
                                try
                                {
                                    BridgeVM = ServiceLocator.Current.GetInstance<BridgeToolViewModel>("BridgeToolIntegratedVM");
                                    BridgeVM.OnBridgeValidation += BridgeValidationAsync;
                                    BridgeVM.CanCloseBridgeTool += CloseBridgeTool;
                                    BridgeVM.GetBaseSecuActeCCAM += BridgeVM_GetBaseSecuActeCCAM;
                                }
                                catch (Exception ex)
                                {
                                    _logger?.Error("MainViewModel : Impossible de récupérer le ViewModel de l'assistant bridges", ex);
                                }
                            }
                            if (BridgeVM != null)
                            {
                                IChoixPraticien choixBase = x.Choix;
                                var choixVM = choixBase as ChoixPraticienViewModel;
                                if (choixVM != null)
                                {
                                    #region Init TV - Envoi des informations de l'assistant actes vers le schéma dentaire vectoriel
                                    // Passer en demande de sélection bridge
                                    MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.CHANGE_DISPLAYMODE) { DisplayMode = (byte)SchemaDentaireVectoriel.ViewModel.DisplayMode.Bridges }, _context.ContextName);
                                    // Init TV schemaD - Envoi dents actes pour affichage
                                    MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.DISPLAY_SELECTION) { DentsNumeros = choixVM.Dents.ToList(), SelectionMode = SelectionMode.Deselection }, _context.ContextName);
                                    // Init TV schemaD - Tellwatcher sur mise à jour de la définition de l'acte
                                    MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.TELLWATCHER_ONDEFINITIONUPDATE) { SenderIdentifier = choixVM.Identifier }, _context.ContextName);
                                    #endregion
                                    // A choice that already has a bridge result reopens the tool
                                    // from the saved definition of its first bridge instead of
                                    // starting from the teeth.
                                    if (choixVM.SpecialActionResult is List<BridgeToolLib.ViewModel.BridgeValidationContent> validationContents)
                                    {
                                        BridgeVM.InitBridgeToolDataFromBridgeDefinition(validationContents.First().BridgeBase, choixVM.SelectionSurImplant, choixVM.DateSoin);
                                    }
                                    else
                                    {
                                        // Teeth and absent teeth are passed as
                                        // semicolon-terminated strings, such as "11;12;" for teeth
                                        // 11 and 12.
                                        await BridgeVM.InitBridgeToolDataAsync(GetDentsListeStr(choixVM.Dents.ToList()),
                                            GetDentsListeStr(LDentsAbsentes), false, choixVM.SelectionSurImplant, choixVM.DateSoin);
                                    }
                                    // Remembers which choice is being configured so
                                    // BridgeValidationAsync and CloseBridgeTool can find it later.
                                    ConfiguringBridge = true;
                                    ChoixPratConfBridgeIndex = ActesChoisis.IndexOf(choixVM);
                                }
                            }
                        }
                    }
                    else if (x.Notification == MvvmMessengerHelper.ADDACTE)
                    {
                        // Runs under the list semaphore; the observation check below only looks at
                        // the last choice, which is the new one when it was appended.
                        await AddActeAsync(x.ChoixBase, x.DateSoin);
                        if (ActesChoisis.Count > 0 && ActesChoisis.Last().IsObservation)
                        {
                            if (x.ChoixBase is ElementRechercheActe Ract && Ract.ActeID == ActesChoisis.Last().ActeSelection.ID)
                            {
                                // ContextIdle priority lets the new item be laid out before it
                                // takes focus.
                                await DispatcherHelper.UIDispatcher.BeginInvoke(new Action(() =>
                                {
                                    ActesChoisis.Last().IsFocused = true;
                                }), DispatcherPriority.ContextIdle);
                            }
                        }

                        // Callback
                        x.Execute(new SuccessCallbackArgs(true));
                    }
                });

                // A favourite container is loaded procedure by procedure, then the sender's
                // callback is run.
                MessengerInstance.Register<FavoriNotificationMessageAction<SuccessCallbackArgs>>(this, _context.ContextName, async x =>
                {
                    if (x.Notification == MvvmMessengerHelper.LOADFAVORI)
                    {
                        await LoadFavoriAsync(x.Favori, x.DateSoin);
                        // Callback
                        x.Execute(new SuccessCallbackArgs(true));
                    }
                });

                // Token-less registration: destination changes from any chart selector update this
                // assistant; the reload is not awaited.
                MessengerInstance.Register<SchemaSelectionMessage>(this, null, (x) =>
                {
                    if (x.Notification == MvvmMessengerHelper.CHANGE_SCHEMADESTSELECTION)
                    {
                        OnSchemaDestinationSelectionChanged?.Invoke(this, x.Selection);
                        SchemaDestination = x.Selection;
                        LoadPatientSoinsGraphAsync(x.Selection);
                    }
                });

                // Basket of care updates: changing or adding a procedure carries its material
                // choices over to choices on the same tooth, then the sender's callback runs.
                MessengerInstance.Register<UpdatePanierDeSoinNotificationMessage>(this, null,
                    async (x) =>
                    {
                        if (x.Notification == MvvmMessengerHelper.UPDATE_PANIERSOIN)
                        {
                            await OnUpdatePanierDeSoinAsync(x.Sender as ChoixPraticienViewModel);
                            x.Execute();
                        }
                        else if (x.Notification == MvvmMessengerHelper.ADD_ACTE_PANIERSOIN)
                        {
                            await CheckPanierDeSoinAjoutActe(x.Sender as ChoixPraticienViewModel);
                            x.Execute();
                        }
                    });

                // A VALIDATION message sent under this context behaves like the send button,
                // including its checks on every choice.
                MessengerInstance.Register<NotificationMessage>(this, _context.ContextName, x =>
                {
                    if (x.Notification == MvvmMessengerHelper.VALIDATION)
                        SendActes();
                });

                // Fills the reimbursement base and Cyvelix amount of each listed procedure; zero
                // or missing amounts leave the current values unchanged.
                MessengerInstance.Register<GetBaseSecuNotificationMessage>(this, null, x =>
                {
                    // Lancement d'une demande de base secu
                    if (x.Notification == MvvmMessengerHelper.GET_BASE_SECU_ACTE_CCAM)
                    {
                        foreach (ActeParamViewModel act in x.ListeActe)
                        {
                            // The CCAM code is preferred for the reimbursement base, falling back
                            // to the Cyvelix reference. Both amounts come back in cents and are only
                            // applied when positive.
                            int? MontantSecu = OnGetBaseSecuActeCCAM?.Invoke(string.IsNullOrEmpty(act.CodeCCAM) ? act.RefActe : act.CodeCCAM, x.DateSoin.GetDateLongueV3());
                            // Example: a base of 2500 becomes 25.00; a result of 0 or null leaves
                            // MontantActeCCAM unchanged.
                            if (MontantSecu.HasValue && MontantSecu > 0)
                                act.MontantActeCCAM = MontantSecu.Value / 100m;
                            MontantSecu = OnGetMontantActeCyvelix?.Invoke(act.RefActe, x.DateSoin.GetDateLongueV3(), x.Dents);
                            if (MontantSecu.HasValue && MontantSecu > 0)
                                act.MontantAdulte = MontantSecu.Value / 100m;

                            // The indicator is refreshed for every listed procedure, even when
                            // neither amount was applied.
                            act.UpdateFlagIndicateur(true);
                        }
                    }
                });
                // Splits one choice into several by teeth, then runs the end-of-selection steps so
                // validity and automatic sending reflect the new choices.
                MessengerInstance.Register<DuplicateActeUnitaireNotificationMessage>(this, null, async (x) =>
                {
                    if (x.Notification == MvvmMessengerHelper.DUPLICATE_ACTE_UNITAIRE)
                    {
                        if (x.ChoixToDuplicate is ChoixPraticienViewModel choixToD)
                        {
                            await DuplicateActeUnitaireAsync(choixToD, x.Dents);
                            OnDentSelectionChange?.Invoke(LDentsSelection);
                            CheckValidation();
                            if (x.TryValidate)
                                await TryAutomatedSendActesAsync();
                        }
                    }
                });
                // Reached only when every registration succeeded; any exception jumps to the catch
                // and skips the remaining registrations.
                _logger?.Info("Creation du DataContext => OK");
            }
            catch (Exception ex)
            {
                // Only the message text of the exception is logged here, without its stack.
                StringBuilder errMsg = new StringBuilder();
                errMsg.AppendLine("Erreur dans le constructeur du DataContext MainViewModel");
                errMsg.Append(ex.Message);
                _logger?.Error(errMsg.ToString());
            }
        }

        /// <summary>
        /// Detaches from the shared bridge view model so it does not keep calling this instance.
        /// </summary>
        ~ABCLibMainVM()
        {
            if (BridgeVM != null)
            {
                BridgeVM.OnBridgeValidation -= BridgeValidationAsync;
                BridgeVM.CanCloseBridgeTool -= CloseBridgeTool;
                BridgeVM.GetBaseSecuActeCCAM -= BridgeVM_GetBaseSecuActeCCAM;
            }
        }
        #region SchemaDentaire
        /// <summary>
        /// Deselections made on the chart are applied as non-external, so SetDentsSelection does
        /// not echo the selection back to the chart.
        /// </summary>
        private void SetSchemaDSelection(SchemaDMessageArgs x)
        {
            if (x.SelectionMode == SelectionMode.Deselection)
            {
                SetDentsSelection(x.DentsNumeros, SchemaDestination, false);
            }
        }
        /// <summary>
        /// Puts the chart back into natural display and normal selection mode after bridge or
        /// tooth-capture modes.
        /// </summary>
        private void ResetSchemaDSelectionMode()
        {
            MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.CHANGE_DISPLAYMODE)
            {
                SelectionMode = SelectionMode.Selection,
                DisplayMode = (byte)SchemaDentaireVectoriel.ViewModel.DisplayMode.Naturel
            }, _context.ContextName);
        }
        #endregion
        #region DuplicateActeUnitaire
        /// <summary>
        /// Keeps the first group of teeth on the original choice and inserts copies just after it,
        /// one per further group, the group size being the choice's Dents_Nombre maximum or 1.
        /// </summary>
        private async Task DuplicateActeUnitaireAsync(ChoixPraticienViewModel ChoixToDuplicate, IEnumerable<int> Dents)
        {
            List<int> arDents = Dents.ToList();
            // A choice without a Dents_Nombre criterion is treated as allowing one tooth per
            // choice.
            var critDent = ChoixToDuplicate.CriteresActeSelection?.FirstOrDefault(x => x.Type == CritereType.Dents_Nombre);
            if (critDent is null)
            {
                critDent = new CritereViewModel(ChoixToDuplicate, _logger, _context)
                {
                    Type = CritereType.Dents_Nombre,
                    ValeurMin = 1,
                    ValeurMax = 1
                };
            }

            // Each copy goes right after the previous one, so the copies keep the order of the
            // teeth.
            int indexInsertion = ActesChoisis.IndexOf(ChoixToDuplicate);

            // Nouveaux
            int skip = (int)critDent.ValeurMax;
            // Example with teeth 11,12,13,14,15 and a maximum of 2: copies get 13,14 then 15, and
            // the original is then reduced to 11,12.
            do
            {
                int take = Math.Min(arDents.Count - skip, (int)critDent.ValeurMax);
                var arDentsNonTraites = arDents.Skip(skip).Take(take).ToList();
                var newChoix = await DuplicateActeForDentAsync(ChoixToDuplicate, arDentsNonTraites);
                await AddNouveauChoixAsync(newChoix, ++indexInsertion);
                skip += take;
            } while (skip < arDents.Count);

            #region Facultatif - mais sinon radio ne fonctionne pas.
            //maj de l'acte
            await ChoixToDuplicate.ApplyDentSelectionAsync(arDents.Take(Math.Min(arDents.Count(), (int)critDent.ValeurMax)).ToList(), null, false, true, true);
            // The active choice re-sends its teeth so the chart shows the split result.
            ChoixActif.SendDentsSelection();
            #endregion
        }

        /// <summary>
        /// A catalogue-only procedure keeps its Cyvelix selection index. Any other procedure has its
        /// index reset to -1 before copying, so the copy chooses its Cyvelix procedure again from its
        /// own teeth.
        /// </summary>
        private async Task<ChoixPraticienViewModel> DuplicateActeForDentAsync(ChoixPraticienViewModel acteOrigin,
            List<int> dents)
        {
            if (!acteOrigin.FromCyvelixParamHN)
                acteOrigin.IndexActeCyvelixSelection = -1;

            // The copy is built from the original choice, then given only its own group of teeth.
            ChoixPraticienViewModel cpVM = new ChoixPraticienViewModel(
                acteOrigin,
                _logger, _dataAccess, _context, _settingsService);

            await cpVM.ApplyDentSelectionAsync(dents, null, false, true, false);

            return cpVM;
        }
        #endregion
        #region Save or Delete Actes
        /// <summary>
        /// Removes the choice at the given index under the list semaphore, hands activity to a
        /// neighbour, and clears the chart selection when no choice stays active.
        /// </summary>
        private async Task RemoveActeAsync(int index)
        {
            // Released in finally, so a failed removal cannot keep later additions or removals
            // waiting.
            await semaphoreActesChoisis.WaitAsync();

            try
            {
                // Si l'index est celui de l'acte actif
                if (index == IndexChoixActif)
                {
                    // When the index is -1 and no choice is active, this branch is taken with
                    // indexActif -1, so nothing is removed.
                    int indexActif = IndexChoixActif;
                    if (indexActif >= 0 && indexActif < ActesChoisis.Count)
                    {
                        var id = ActesChoisis[indexActif].Identifier;
                        ActesChoisis[indexActif].Dispose();
                        ActesChoisis.RemoveAt(indexActif);
                        // Tell Watcher sur mise à jour de la définition de l'acte
                        // Envoi dents actes supprimé pour désélection TV
                        MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.TELLWATCHER_ONDEFINITIONUPDATE) { SenderIdentifier = id }, _context.ContextName);
                    }

                    // S'il reste encore des actes => l'acte voisin devient actif
                    if (ActesChoisis.Count != 0)
                    {
                        // Example: with three choices and the last one active, removing it
                        // activates the new last one; removing the first one activates the choice
                        // that moved into index 0.
                        if (indexActif > (ActesChoisis.Count - 1))
                        {
                            ActesChoisis.Last().EstActif = true;
                        }
                        else
                        {
                            ActesChoisis[indexActif].EstActif = true;
                            RaisePropertyChanged(nameof(IndexChoixActif));
                        }
                    }
                }
                else
                {
                    // Tell Watcher sur mise à jour de la définition de l'acte
                    // Envoi dents actes supprimé pour désélection TV
                    var id = ActesChoisis[index].Identifier;
                    ActesChoisis[index].Dispose();
                    ActesChoisis.RemoveAt(index);
                    MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.TELLWATCHER_ONDEFINITIONUPDATE) { SenderIdentifier = id }, _context.ContextName);
                }
                // No active choice left: associations are reset and the chart selection is cleared
                // before the chart mode is restored.
                if (-1 == IndexChoixActif)
                {
                    MessengerInstance.Send(new NotificationMessage(this, MvvmMessengerHelper.RESETASSOCIATION), _context.ContextName);
                    MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.SET_SELECTION)
                    {
                        DentsNumeros = new List<int>(),
                        SelectionMode = SelectionMode.Deselection
                    }, _context.ContextName);
                    ResetSchemaDSelectionMode();
                }
                RaiseButtonsStates();
            }
            catch (Exception ex)
            {
                _logger?.Error("Erreur dans RemoveActeAsync...", ex);
            }
            finally
            {
                semaphoreActesChoisis.Release();
                // Runs after every removal attempt, successful or not.
                GC.Collect();
            }
        }

        /// <summary>
        /// When a procedure with a basket of care changes, its material criteria are copied to the
        /// other choices on the same single tooth, and their conditions are rechecked.
        /// </summary>
        private async Task OnUpdatePanierDeSoinAsync(ChoixPraticienViewModel acteUpdated)
        {
            if (acteUpdated is null)
                return;
            try
            {
                if (ActesChoisis?.Count > 0)
                {
                    foreach (var actChoisi in ActesChoisis)
                    {
                        // The tooth is compared through Dents[0] only, so only single-tooth
                        // choices match; the updated choice itself is skipped.
                        if (actChoisi != acteUpdated && acteUpdated.ActeDetermine.PanierDeSoin != PanierDeSoin.Aucun && actChoisi.Dents.Count == 1 && actChoisi.Dents[0] == acteUpdated.Dents[0])
                        {
                            await UpdateCritereActeSelectionByMaterialAsync(acteUpdated, actChoisi);
                            await actChoisi.CheckValeursConditionsAsync(true, false, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger?.Error("Erreur dans OnUpdatePanierDeSoinAsync...", ex);
            }
        }

        /// <summary>
        /// Maps 0, 1 and 2 to medical history, chart and quote; any other value falls back to
        /// medical history.
        /// </summary>
        public ModuleAppelantNotificationMessage.ModuleAppelantType ConvertModuleAppelantType(short ModuleAppelant)
        {
            switch (ModuleAppelant)
            {
                case 0: return ModuleAppelantNotificationMessage.ModuleAppelantType.HistoriqueMedical;
                case 1: return ModuleAppelantNotificationMessage.ModuleAppelantType.SchemaDentaire;
                case 2: return ModuleAppelantNotificationMessage.ModuleAppelantType.Devis;
                default: return ModuleAppelantNotificationMessage.ModuleAppelantType.HistoriqueMedical;
            }
        }

        /// <summary>
        /// Copies each selected generic radio criterion with a non-zero material code to the
        /// destination criterion of the same material, then rechecks the destination's criterion
        /// relations.
        /// </summary>
        private async Task UpdateCritereActeSelectionByMaterialAsync(ChoixPraticienViewModel acteSource, ChoixPraticienViewModel acteDest)
        {
            // Only source criteria that have a selected value are copied.
            foreach (var srcCas in acteSource.CriteresActeSelection.Where(x => x.Type == CritereType.GenericRadio && x.CritereMaterial != 0 && x.ValeurSelection.HasValue))
            {
                //recherche du critère correspondant au cas
                var cas = acteDest.CriteresActeSelection.FirstOrDefault(x => x.Type == CritereType.GenericRadio && x.CritereMaterial == srcCas.CritereMaterial);
                UpdateCritereActeSelection(cas, srcCas?.ValeurSelection);
            }
            await acteDest.CheckCriteresRelations(true, true);
        }

        /// <summary>
        /// A missing criterion is ignored; a null value resets the criterion instead of selecting
        /// one.
        /// </summary>
        private void UpdateCritereActeSelection(CritereViewModel cas, int? val)
        {
            if (!(cas is null))
            {
                if (val.HasValue)
                {
                    cas.SelectValue(val.Value);
                }
                else
                {
                    cas.Reset();
                }
            }
        }

        /// <summary>
        /// For a single-tooth choice with a basket of care, takes its materials from another
        /// decided choice on that tooth, or else from the latest matching care in the patient
        /// history.
        /// </summary>
        private async Task CheckPanierDeSoinAjoutActe(ChoixPraticienViewModel acteAdded)
        {
            try
            {
                if (!(acteAdded is null) && acteAdded.Dents.Count == 1)
                {
                    // The basket comes from the first decision of the reference procedure; with no
                    // decision it counts as none and nothing is done.
                    var dbPanier = acteAdded.ActeSelection.RefActe.Decisions;
                    var panDeSoin = dbPanier.Count == 0 ? PanierDeSoin.Aucun : dbPanier[0].Acte.PanierDeSoin;
                    if (panDeSoin == PanierDeSoin.Aucun)
                        return;
                    if (ActesChoisis?.Count > 0)
                    {
                        foreach (var actChoisi in ActesChoisis)
                        {
                            // Only the first matching decided choice with a basket is used; the
                            // method returns right after copying from it.
                            if (actChoisi != acteAdded && actChoisi.DecisionPrise && actChoisi.Dents.Count == 1 && actChoisi.Dents[0] == acteAdded.Dents[0])
                            {
                                if (actChoisi.ActeDetermine.PanierDeSoin != PanierDeSoin.Aucun)
                                {
                                    await UpdateCritereActeSelectionByMaterialAsync(actChoisi, acteAdded);
                                    await actChoisi.CheckValeursConditionsAsync(true, false, false);
                                    return; //sortie de la boucle dès qu'il y en a un dispo
                                }
                            }
                        }
                    }

                    // Pas d'acte ajouté
                    // Recherche dans l'historique. Sinon rien
                    // On charge les actes du patient
                    // recherche du dernier acte spécifique pour la dent

                    var soins = await _dataAccess.GetSoinsForDentAsync(acteAdded.Dents[0]);
                    // Filled by the catalogue lookup below; only used when the care history yields
                    // a procedure with a basket.
                    Acte acteHistoSrc = null;
                    foreach (SoinPatient soin in soins)
                    {
                        // A care counts when its date plus three months reaches the care date: two
                        // months before qualifies, four months before does not; a care without a
                        // date never counts.
                        if ((soin.Date?.AddMonths(3) ?? null) >= acteAdded.DateSoin && !string.IsNullOrWhiteSpace(soin.CodeCCAM))
                        {
                            // The care's CCAM code is looked up in the catalogue valid at the new
                            // choice's care date.
                            if (_dataAccess.GetActeNomenclatureByCode(soin.CodeCCAM, acteAdded.DateSoin, out acteHistoSrc))
                            {
                                var dbPanierHistoSrc = acteHistoSrc.Decisions;
                                var panDeSoinHistoSrc = dbPanierHistoSrc.Count == 0 ? PanierDeSoin.Aucun : dbPanierHistoSrc[0].Acte.PanierDeSoin;
                                if (panDeSoinHistoSrc != PanierDeSoin.Aucun)
                                {
                                    // Only the first qualifying care in the order returned by the
                                    // data access is used.
                                    CheckMaterialFromHisto(acteHistoSrc, acteAdded, soin.CodeCCAM);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger?.Error("Erreur dans CheckPanierDeSoinAjoutActe...", ex);
            }
        }

        /// <summary>
        /// Copies the material values of the history procedure's decision for the given code into
        /// the destination choice's generic radio criteria.
        /// </summary>
        private void CheckMaterialFromHisto(Acte acteSource, ChoixPraticienViewModel acteDest, string codeCCAM)
        {
            //On recherche la décision en fonction du code CCAM
            var dec = acteSource.Decisions.Where(x => x.Acte.Code == codeCCAM).ToList();
            ValeurDecisionnelle valDec;
            // With one decision for the code it is used directly; with several, the tooth position
            // picks one.
            if (dec.Count == 1)
                valDec = dec[0];
            else
            {
                //Si plusieurs, on cherche en prenant celui qui convient en fonction des dents car il peut y en avoir plusieurs
                CritereDecisionnel critNumDent = acteSource.Criteres.Find(x => x.Type == CritereType.Dents_Numeros);
                // The position is the last digit of the tooth: tooth 36 gives 6 and matches a
                // condition with bounds 4 to 7.
                valDec = dec.Where(d => d.Conditions.Exists(c => c.CritereID == critNumDent.ID && c.ValeurMin <= (acteDest.Dents[0] % 10) && (acteDest.Dents[0] % 10) <= c.ValeurMax)).FirstOrDefault();
                if (valDec is null) //si on a pas trouvé => on prend le premier de la liste
                    valDec = dec[0];
            }
            // Only criteria with a non-zero material code are considered.
            foreach (var src in acteSource.Criteres.Where(x => x.Type == CritereType.GenericRadio && (uint)x.CritereMaterial > 0))
            {
                var cond = valDec.Conditions.Find(x => x.CritereID == src.ID); //Condition valDec
                // Only conditions with exactly one value are copied; a value that does not parse
                // becomes 0 through int.TryParse.
                if (cond?.Valeurs.Count == 1)
                {
                    CritereViewModel cas = acteDest.CriteresActeSelection.FirstOrDefault(x => x.Type == CritereType.GenericRadio && x.CritereMaterial == src.CritereMaterial);
                    int.TryParse(cond.Valeurs[0], out int val);
                    UpdateCritereActeSelection(cas, val);
                }
            }
        }

        /// <summary>
        /// Procedures are added one after another, each taking the list semaphore, so their order
        /// in the favourite is kept.
        /// </summary>
        private async Task LoadFavoriAsync(FavorisContainerViewModel FavACharger, DateTime dateSoin)
        {
            foreach (FavoriElement el in FavACharger.Actes)
            {
                await AddActeAsync(el, dateSoin);
            }
        }

        /// <summary>
        /// Builds one DataEnvoiActe per procedure to send from the valid choices and raises
        /// OnActesValidation; the waiting panel stays up until the end-of-validation message.
        /// </summary>
        private void SendActes()
        {
            try
            {
                // Si impossible de valider tous les actes, on annule..
                if (ActesChoisis.Count == 0 || ActesChoisis.ToList().Exists(a => !a.ChoixValide && !a.Indetermine))
                    return;

                // Disabling validation first keeps the send button from starting a second send
                // while this one runs.
                CanValidate = false;
                Messenger.Default.Send(new ShowWaitingMessageArgs()
                {
                    Target = WaitingControlName,
                    Title = "Traitement en cours...",
                    Message = "Les actes sélectionnés sont en cours d'enregistrement.",
                    Show = true
                });
                // Start time for the minimum display duration checked by the end-of-validation
                // handler.
                ProcessStartTime = DateTime.Now;
                List<DataEnvoiActe> LEnvoi = new List<DataEnvoiActe>();
                // Undetermined choices pass the check above but are not sent, since only valid
                // choices are kept here.
                var actesL = ActesChoisis.ToList().Where(a => a.ChoixValide);

                // When the assistant was not opened from a quote but targets the quote chart, the
                // selected quote and proposition are reported and every sent choice takes the
                // quote date.
                if (ModuleAppelant != ModuleAppelantNotificationMessage.ModuleAppelantType.Devis
                    && SchemaDestination == SchemaType.Devis)
                {
                    SchemaDentaireElements slVM = ServiceLocator.Current.GetInstance<SchemaDentaireElements>();
                    if (slVM != null)
                    {
                        if (slVM.SchemaDentaires.Any(x => x is SchemaDentaireDevisElement))
                        {
                            var dentaireDevis = slVM.SchemaDentaires.First(x => x is SchemaDentaireDevisElement) as SchemaDentaireDevisElement;
                            // The proposition index is reported plus one, so index 0 is sent as
                            // proposition 1.
                            OnDevisPropositionChanged?.Invoke(dentaireDevis.NumeroDevisSelected, dentaireDevis.IndexPropositionSelected + 1);
                            foreach (ChoixPraticienViewModel chx in actesL)
                            {
                                chx.DateSoin = dentaireDevis.DateDevisSelected;
                            }
                        }
                    }
                }

                //Gestion des envois
                foreach (ChoixPraticienViewModel chx in actesL)
                {
                    // The care date is converted once per choice and reused by its main and
                    // complementary procedures.
                    int dateSoin = chx.DateSoin.GetDateLongueV3();
                    #region Gestion bridges
                    string dents = string.Empty;
                    bool BridgeTraite = false;
                    // A procedure with a multiplier sends one line per tooth listed for the
                    // selected criterion value, instead of one line for all teeth.
                    if (chx.ActeSelection.ActeMultiplicateur != null)
                    {
                        CritereViewModel crit = chx.CriteresActeSelection.ToList().Find(c => c.ID == chx.ActeSelection.ActeMultiplicateur.CritereID);
                        if (crit != null)
                        {
                            // The multiplier value is matched on the criterion's selected value;
                            // without a match the choice falls through to the normal send.
                            CritereValeurMultiplicateur val = chx.ActeSelection.ActeMultiplicateur.Valeurs.Find(v => v.CritereValeur == crit.ValeurSelection);
                            if (val != null)
                            {
                                foreach (int dent in val.DentsNumeros)
                                {
                                    DataEnvoiActe acte = new DataEnvoiActe
                                    {
                                        CodeCCAM = chx.ActeDetermine.Code,
                                        RefActe = chx.ActesCyvelix[chx.IndexActeCyvelixSelection].RefActeJFormat,
                                        Dents = dent.ToString(),
                                        DateSoin = dateSoin,
                                        Tarif = chx.MontantActeCyvelixSelection,
                                        IsBitewing = chx.IsBitewing,
                                        PanierDeSoin = chx.ActeCyvelixSelection.Indicateur == FlagIndicateur.NonRemboursable ? PanierDeSoin.Aucun : chx.PanierCourant,
                                        IndicateurRemboursement = chx.ActeCyvelixSelection.Indicateur,
                                        PrisEnCharge = (chx.ActeCyvelixSelection.RemboursementSpecifique == TypeRemboursementSpecifique.RemboursementExceptionel && chx.ActeCyvelixSelection.EstRembourseExceptionnel)
                                        || (chx.ActeCyvelixSelection.RemboursementSpecifique == TypeRemboursementSpecifique.NRD_RemboursementExceptionel && chx.ActeCyvelixSelection.AppliqueFacturationSpecifique)
                                    };
                                    LEnvoi.Add(acte);
                                }
                                // Marks the choice as handled so the normal single-line send below
                                // is skipped.
                                BridgeTraite = true;
                            }
                        }
                    }
                    #endregion
                    #region Envoi de l'acte
                    // A configured bridge sends every procedure of every bridge; overrun
                    // procedures (ACTE or ISACTE) carry the basket and a reimbursement flag, the
                    // others are sent as non-reimbursable.
                    if (chx.SpecialAction == SpecialActionType.ConfigurerBridge && chx.SpecialActionResult is List<BridgeValidationContent> validationContents)
                    {
                        validationContents.ForEach(bridge => bridge.Actes.ForEach(acteBridge =>
                        {
                            DataEnvoiActe acte = new DataEnvoiActe
                            {
                                CodeCCAM = acteBridge.CodeCCAM,
                                RefActe = acteBridge.RefActeJFormat,
                                PrisEnCharge = acteBridge.Depassement == DepassementBridge.ACTE
                                    || acteBridge.Depassement == DepassementBridge.ISACTE,
                                DateSoin = dateSoin,
                                Tarif = (decimal)acteBridge.Tarif,
                                Dents = acteBridge.NumerosDents,
                                CodeMateriaux = acteBridge.CodeMateriaux,
                                PanierDeSoin = (acteBridge.Depassement == DepassementBridge.ACTE || acteBridge.Depassement == DepassementBridge.ISACTE) ? (PanierDeSoin)(int)acteBridge.Panier : PanierDeSoin.Aucun,
                                IndicateurRemboursement = (acteBridge.Depassement == DepassementBridge.ACTE || acteBridge.Depassement == DepassementBridge.ISACTE) ? FlagIndicateur.PsReplacement : FlagIndicateur.NonRemboursable
                            };
                            LEnvoi.Add(acte);
                        }));
                    }
                    else if (!BridgeTraite && !chx.IsSpecial)
                    {
                        DataEnvoiActe acte;
                        // An observation carries only its text; it has no CCAM code, no tariff and
                        // no reimbursement indicator.
                        if (chx.ActeDetermine.Code == OBSERVATION_CODE)
                        {
                            acte = new DataEnvoiActe
                            {
                                CodeCCAM = "",
                                RefActe = OBSERVATION_CODE,
                                DateSoin = dateSoin,
                                IsBitewing = false,
                                Tarif = 0m,
                                LibelleObservation = chx.LibelleObservation,
                                IndicateurRemboursement = FlagIndicateur.Aucun,
                                PrisEnCharge = false
                            };
                        }
                        else
                        {
                            acte = new DataEnvoiActe
                            {
                                CodeCCAM = chx.ActeDetermine.Code,
                                RefActe = chx.ActesCyvelix[chx.IndexActeCyvelixSelection].RefActeJFormat,
                                DateSoin = dateSoin,
                                IsBitewing = chx.IsBitewing,
                                Tarif = chx.MontantActeCyvelixSelection,
                                LibelleObservation = chx.LibelleObservation,
                                FlagsFaceCouronneRacine = chx.ActeCyvelixSelection.FlagsFaceCouronneRacine,
                                PanierDeSoin = chx.ActeCyvelixSelection.Indicateur == FlagIndicateur.NonRemboursable ? PanierDeSoin.Aucun : chx.PanierCourant,
                                IndicateurRemboursement = chx.ActeCyvelixSelection.Indicateur,
                                PrisEnCharge = (chx.ActeCyvelixSelection.RemboursementSpecifique == TypeRemboursementSpecifique.RemboursementExceptionel && chx.ActeCyvelixSelection.EstRembourseExceptionnel)
                                || (chx.ActeCyvelixSelection.RemboursementSpecifique == TypeRemboursementSpecifique.NRD_RemboursementExceptionel && chx.ActeCyvelixSelection.AppliqueFacturationSpecifique)
                            };
                        }
                        // A full-zone selection is sent as its zone string, unless the choice
                        // comes from a Cyvelix procedure outside the official list.
                        if (chx.FullZoneSelection && !chx.FromCyvelixParamHN)
                        {
                            dents = chx.Zones;
                        }
                        else
                        {
                            // Teeth are joined with ";" into the dents string, which complementary
                            // procedures reuse below.
                            chx.Dents.ToList().ConvertToStr(";", ref dents);
                        }
                        acte.Dents = dents;
                        LEnvoi.Add(acte);
                    }
                    #endregion
                    #region Envoi des actes complémentaires
                    // Checked complementary procedures reuse the main choice's teeth string, which
                    // stays empty when the main choice went through the multiplier or bridge
                    // branch.
                    foreach (ChoixPratActeComplementaire compl in chx.ActesComplementaires)
                    {
                        if (compl.IsChecked)
                        {
                            DataEnvoiActe acte = new DataEnvoiActe
                            {
                                CodeCCAM = compl.ActeDetermine.Code,
                                RefActe = compl.ActesCyvelix[compl.IndexActeCyvelixSelection].RefActeJFormat,
                                Dents = dents,
                                DateSoin = dateSoin,
                                Tarif = compl.MontantActeCyvelixSelection,
                                IndicateurRemboursement = compl.ActeCyvelixSelection.CodeRemboursement == CodeRemboursement.NonRemboursable ? FlagIndicateur.NonRemboursable : chx.ActeCyvelixSelection.Indicateur,
                                PrisEnCharge = (chx.ActeCyvelixSelection.RemboursementSpecifique == TypeRemboursementSpecifique.RemboursementExceptionel && chx.ActeCyvelixSelection.EstRembourseExceptionnel)
                                || (chx.ActeCyvelixSelection.RemboursementSpecifique == TypeRemboursementSpecifique.NRD_RemboursementExceptionel && chx.ActeCyvelixSelection.AppliqueFacturationSpecifique)
                            };

                            // Assigns the same string already set above, so complementary
                            // procedures with or without a tooth relation end up with identical
                            // teeth.
                            if (compl.ActeSelection.RelationDents)
                            {
                                acte.Dents = dents;
                            }

                            LEnvoi.Add(acte);
                        }
                    }
                    #endregion
                }

                // The host does the saving; its end is expected as an ENDOFVALIDATION message.
                OnActesValidation?.Invoke(this, LEnvoi);
            }
            catch (Exception ex)
            {
                _logger?.Error("ABCLibMainVM - SendActes", ex);
                // On error the waiting message is sent with Show left unset, then validity is
                // recomputed so CanValidate is restored.
                Messenger.Default.Send(new ShowWaitingMessageArgs()
                {
                    Target = WaitingControlName
                });
                CheckValidation();
            }
        }

        /// <summary>
        /// Sends the chosen chart and the patient's care history as per-tooth DentActe entries;
        /// called without await from several places, so errors are only logged.
        /// </summary>
        private async Task LoadPatientSoinsGraphAsync(SchemaType? schema = null, bool refresh = false)
        {
            try
            {
                if (schema == null)
                    schema = SchemaDestination;

                // The chart is only switched when the destination name also exists in NomSchema.
                if (Enum.TryParse(schema.ToString(), out NomSchema nschema))
                    MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.SET_SCHEMA)
                    {
                        Schema = nschema,
                    }, _context.ContextName);

                List<SoinPatient> soins = new List<SoinPatient>();

                // The database is read again only on refresh or when the cache is empty.
                if (refresh || Soins.Count() == 0)
                    Soins = await _dataAccess.GetSoinsAsync();

                // Each destination also shows the layers below it: Actuel adds Initial, Devis and
                // Simulation add Initial and Actuel.
                List<SchemaType> schemas = new List<SchemaType>() { (SchemaType)schema };

                if (schema != null)
                {
                    switch ((SchemaType)schema)
                    {
                        case SchemaType.Actuel:
                            {
                                schemas.Add(SchemaType.Initial);
                                break;
                            }
                        case SchemaType.Devis:
                        case SchemaType.Simulation:
                            {
                                schemas.Add(SchemaType.Initial);
                                schemas.Add(SchemaType.Actuel);
                                break;
                            }
                        default: break;
                    }
                }
                // Cares outside the selected layers are dropped; an empty result gives an empty
                // list.
                soins = Soins != null && Soins.Exists(s => schemas.Contains(s.Schema)) ? Soins.Where(s => schemas.Contains(s.Schema)).ToList() : new List<SoinPatient>();

                // For a quote, the lines of the current proposition are added as cares of the
                // Devis layer.
                if (schema == SchemaType.Devis)
                {
                    SchemaDentaireElements slVM = ServiceLocator.Current.GetInstance<SchemaDentaireElements>();
                    if (slVM != null)
                    {
                        DevisPropositionV3 currentProp = slVM.GetCurrentProposition();
                        if (currentProp != null)
                        {
                            foreach (var ligne in currentProp.Lignes)
                            {
                                // Each quote line is converted from the first soin of Devis1, the
                                // soin of Devis2 and Soin3 of Devis2.
                                var soin = CyvelixDataAccess.SoinV3ToSoinPatient(new SoinV3() { Soin1 = ligne.Devis1.Soin, Soin2 = ligne.Devis2.Soin, Soin3 = ligne.Devis2.Soin3 });

                                soin.Schema = SchemaType.Devis;
                                soins.Add(soin);
                            }
                        }
                    }
                }
                // One entry per tooth of each care, so a care on three teeth gives three entries.
                List<DentActe> dataSchema = new List<DentActe>();
                soins.ForEach(s =>
                {
                    s.Dents.ForEach(d =>
                    {
                        // Cares without a specific code use their own graphic code and colour.
                        if (!s.Soin3Patient.HasSpecificite)
                        {
                            DentActe dAct = new DentActe(new Dent(d))
                            {
                                NumeroSoin = s.NumeroSoin,
                                CodeGraph = s.CodeGraph,
                                Couleur = s.CouleurActe,
                                DateSoin = s.Date,
                                FlagsFaceIndicateurs = s.FlagsFaceIndicateurs
                            };
                            if (Enum.TryParse((s.Schema).ToString(), out NomSchema snom))
                            {
                                dAct.Schema = snom;
                            }
                            dataSchema.Add(dAct);
                        }
                        else
                        {
                            // A tooth whose specific code matches none of the four cases keeps
                            // code 100 and the main colour.
                            ushort codeGraph = 100;
                            string Couleur = s.CouleurActe;
                            // The specific code is read per tooth from the care's dictionary of
                            // codes.
                            var codeSpecifique = s.Soin3Patient.CodesSpecifiques[d];
                            switch(codeSpecifique)
                            {
                                case Soin3CODEGR.INTER_MATERIAU_1:
                                    {
                                        codeGraph = 3;
                                        break;
                                    }
                                case Soin3CODEGR.INTER_MATERIAU_2:
                                    {
                                        codeGraph = 3;
                                        Couleur = s.Soin3Patient.CouleurSecondaire;
                                        break;
                                    }
                                case Soin3CODEGR.PILIER_MATERIAU_1:
                                    {
                                        codeGraph = 10;
                                        break;
                                    }
                                case Soin3CODEGR.PILIER_MATERIAU_2:
                                    {
                                        codeGraph = 10;
                                        Couleur = s.Soin3Patient.CouleurSecondaire;
                                        break;
                                    }
                            }
                            DentActe dAct = new DentActe(new Dent(d))
                            {
                                NumeroSoin = s.NumeroSoin,
                                CodeGraph = codeGraph,
                                Couleur = Couleur,
                                DateSoin = s.Date,
                                FlagsFaceIndicateurs = s.FlagsFaceIndicateurs
                            };
                            if (Enum.TryParse((s.Schema).ToString(), out NomSchema snom))
                            {
                                dAct.Schema = snom;
                            }
                            dataSchema.Add(dAct);
                        }
                    });
                });
                // The whole history is sent in one message, replacing what the chart showed.
                MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.DATA_SOINSPATIENT) { SoinsPatient = dataSchema }, _context.ContextName);
            }
            catch (Exception ex)
            {
                _logger?.Error("ABCLibMainVM - LoadPatientSoinsGraphAsync", ex);
            }
        }

        /// <summary>
        /// Answers the bridge tool's base request using the care date of the procedure library, or
        /// today when that view model is not found.
        /// </summary>
        private int? BridgeVM_GetBaseSecuActeCCAM(string codeCCAM)
        {
            var backActes = ServiceLocator.Current.GetInstance<BiblioActesViewModel>("BiblioActesLib");
            DateTime dateReference = backActes is null ? DateTime.Today : backActes.DateSoin;
            return OnGetBaseSecuActeCCAM?.Invoke(codeCCAM, dateReference.GetDateLongueV3());
        }
        #endregion
        #region Commandes
        /// <summary>
        /// True while a move command reorders the list; CheckValidation does nothing while it is
        /// set.
        /// </summary>
        private bool ActeMoving { get; set; }

        private RelayCommand _ActeMoveUp;
        /// <summary>
        /// Swaps the active choice with the one above it; the first choice does not move.
        /// </summary>
        public RelayCommand ActeMoveUp
        {
            get
            {
                return _ActeMoveUp ?? (_ActeMoveUp = new RelayCommand(() =>
                {
                    try
                    {
                        ActeMoving = true;
                        // Taking the item above and reinserting it after the active one moves the
                        // active choice up by one.
                        if ((-1 != IndexChoixActif) && (IndexChoixActif != 0))
                        {
                            int ActeMoveIndex = IndexChoixActif - 1;
                            var data = ActesChoisis[ActeMoveIndex];
                            ActesChoisis.RemoveAt(ActeMoveIndex);
                            ActesChoisis.Insert(ActeMoveIndex + 1, data);
                        }
                    }
                    catch (Exception ex)
                    {
                        ActeMoving = false;
                        _logger?.Error($"Erreur dans ActeMoveUp : {ex.Message}");
                    }
                    finally
                    {
                        ActeMoving = false;
                        // After any move every choice is renumbered by position times 100 (0, 100,
                        // 200...) and re-sends its graphic code to the chart.
                        ActesChoisis.ToList().ForEach(a => { a.NumSoinsBase = (uint)(ActesChoisis.IndexOf(a) * 100); });
                        ActesChoisis.ToList().ForEach(a => { a.SendCodeGraph(); });
                    }
                }));
            }
        }

        private RelayCommand _ActeMoveDown;
        /// <summary>
        /// Swaps the active choice with the one below it; the last choice does not move.
        /// </summary>
        public RelayCommand ActeMoveDown
        {
            get
            {
                return _ActeMoveDown ?? (_ActeMoveDown = new RelayCommand(() =>
                {
                    try
                    {
                        ActeMoving = true;
                        // Taking the item below and reinserting it before the active one moves the
                        // active choice down by one.
                        if ((-1 != IndexChoixActif) && (IndexChoixActif < (ActesChoisis.Count - 1)))
                        {
                            int ActeMoveIndex = IndexChoixActif + 1;
                            var data = ActesChoisis[ActeMoveIndex];
                            ActesChoisis.RemoveAt(ActeMoveIndex);
                            ActesChoisis.Insert(ActeMoveIndex - 1, data);
                        }
                    }
                    catch (Exception ex)
                    {
                        ActeMoving = false;
                        _logger?.Error($"Erreur dans ActeMoveDown : {ex.Message}");

                    }
                    finally
                    {
                        ActeMoving = false;
                        ActesChoisis.ToList().ForEach(a => { a.NumSoinsBase = (uint)(ActesChoisis.IndexOf(a) * 100); });
                        ActesChoisis.ToList().ForEach(a => { a.SendCodeGraph(); });
                    }
                }));
            }
        }

        private RelayCommand _AddFavCommand;
        /// <summary>
        /// Asks for a favourite container to be created from the current choices; undetermined
        /// choices are left out.
        /// </summary>
        public RelayCommand AddFavCommand
        {
            get
            {
                return _AddFavCommand ?? (_AddFavCommand = new RelayCommand(() =>
                {
                    if (ActesChoisis.Count > 0)
                    {
                        // The callback does nothing, so the result of the favourite creation is
                        // not handled here.
                        MessengerInstance.Send(new FavoriNotificationMessageAction<SuccessCallbackArgs>(MvvmMessengerHelper.ADD_FAVORICONTAINER, (response) =>
                       { return; })
                        { PourFavoris = ActesChoisis.Where(x => !x.Indetermine).ToList() }, _context.ContextName);
                    }
                }));
            }
        }

        private RelayCommand _DeleteAllCommand;
        /// <summary>
        /// Disposes and removes every choice, clears the chart selection, puts the chart back into
        /// selection mode and refreshes the buttons.
        /// </summary>
        public RelayCommand DeleteAllCommand
        {
            get
            {
                return _DeleteAllCommand ?? (_DeleteAllCommand = new RelayCommand(() =>
                 {
                     try
                     {
                         // Disposal runs on a copy of the list so that clearing the collection
                         // does not interfere with the loop.
                         ActesChoisis.ToList().ForEach(a => a.Dispose());
                         ActesChoisis.Clear();
                         MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.SET_SELECTION)
                         {
                             DentsNumeros = new List<int>(),
                             SelectionMode = SelectionMode.Deselection
                         }, _context.ContextName);
                         MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.CHANGE_DISPLAYMODE)
                         {
                             SelectionMode = SelectionMode.Selection
                         }, _context.ContextName);
                         // Sent without an identifier, so watchers are told the definitions
                         // changed without naming a choice.
                         MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.TELLWATCHER_ONDEFINITIONUPDATE), _context.ContextName);
                         RaiseButtonsStates();
                     }
                     finally
                     {
                         GC.Collect();
                     }
                 }));
            }
        }

        private RelayCommand<object[]> _OpenParamCommand;
        public RelayCommand<object[]> OpenParamCommand
        {
            get
            {
                // Expects four parameters: the Cyvelix reference, the CCAM code, the CCAM label and
                // the catalogue procedure ID. Any other count does nothing. When a Cyvelix reference
                // is present, the CCAM parameters are ignored.
                return _OpenParamCommand ?? (_OpenParamCommand = new RelayCommand<object[]>((object[] param) =>
                 {
                     if (param.Length == 4)
                     {
                         DataEnvoiActe acte = new DataEnvoiActe();

                         // Logging here uses _logger directly, unlike the rest of the class, so a
                         // null logger throws at this point.
                         _logger.Info($"Demande d'ouverture du paramétrage d'acte de Cyvelix pour : ");
                         if (ChoixActif == null)
                         {
                             _logger.Info($"Echec ! ChoixActif est null ");
                             return;
                         }

                         if (param[0] is string codeRefActeCyvelix)
                         {
                             _logger.Info($"Acte Cyvelix: {codeRefActeCyvelix}");
                             acte.RefActe = codeRefActeCyvelix;
                             if (ChoixActif.FromCyvelixParam)
                                 acte.FamilleName = ChoixActif.LibelleFamille;
                         }
                         // The CCAM parameters are only read when no Cyvelix reference was given.
                         if (string.IsNullOrWhiteSpace(acte.RefActe))
                         {
                             int actID = -1;
                             if (param[1] is string codeCCAM)
                             {
                                 _logger.Info($"Code CCAM: {codeCCAM}");
                                 acte.CodeCCAM = codeCCAM;
                             }
                             if (param[2] is string libelleCCAM)
                             {
                                 _logger.Info($"Libelle CCAM: {libelleCCAM}");
                                 acte.LibelleCCAM = libelleCCAM;
                             }
                             if (param[3] is int id)
                             {
                                 actID = id;

                                 if (string.IsNullOrWhiteSpace(acte.FamilleName))
                                 {
                                     // Looks for the family whose sub-families list the given
                                     // catalogue ID, and only when no family name was set yet.
                                     Famille currentFamille = _dataAccess.GetFamillesNomenclatures()?.Find(F => F.SousFamilles.Exists(SF => SF.ActesIDs.Contains(actID)));
                                     if (currentFamille != null)
                                     {
                                         string familleName = "Assistant_Actes";
                                         _logger.Info($"Famille: {familleName}");
                                         // The label is padded with spaces to 20 characters:
                                         // "Assistant_Actes" has 15, so five spaces are added.
                                         while (familleName.Length < 20)
                                             familleName += " ";
                                         acte.FamilleName = familleName;
                                     }
                                 }
                             }
                         }
                         OnOpenActeParamAction?.Invoke(this, acte);
                     }
                 }));
            }
        }

        private RelayCommand _EnvoiSelectionCommand;
        /// <summary>
        /// The send button; it is enabled only while CanValidate is true.
        /// </summary>
        public RelayCommand EnvoiSelectionCommand
        {
            get
            {
                return _EnvoiSelectionCommand ?? (_EnvoiSelectionCommand = new RelayCommand(() =>
                {
                    // SendActes still checks every choice itself, so a stale enabled state cannot
                    // send an invalid list.
                    SendActes();
                }, () => CanValidate));
            }
        }
        #region Gestion des commandes actes
        private RelayCommand _CheckValidationCommand;
        /// <summary>
        /// Lets the view ask for a validity recompute after a user edit.
        /// </summary>
        public RelayCommand CheckValidationCommand
        {
            get
            {
                return _CheckValidationCommand ?? (_CheckValidationCommand = new RelayCommand(() =>
                {
                    CheckValidation();
                }));
            }
        }
        #endregion
        #region Gestion des commandes des 3 outils
        private RelayCommand _sendCloseCommand;
        /// <summary>
        /// Asks the host, through a message under this context, to close the assistant.
        /// </summary>
        public RelayCommand SendCloseCommand
        {
            get
            {
                return _sendCloseCommand ?? (_sendCloseCommand = new RelayCommand(() =>
                {
                    MessengerInstance.Send(new NotificationMessage(this, MvvmMessengerHelper.CLOSE), _context.ContextName);
                }));
            }
        }
        private RelayCommand _OnHidingCommand;
        /// <summary>
        /// Hiding the assistant resets it and broadcasts the reset so other modules start from zero
        /// too.
        /// </summary>
        public RelayCommand OnHidingCommand
        {
            get
            {
                return _OnHidingCommand ?? (_OnHidingCommand = new RelayCommand(() =>
                {
                    // L'ajout d'acte doit reprendre à 0
                    ResetAssistant(ModuleAppelant, true);
                }));
            }
        }
        #endregion
        #region Gestion des commandes schema dentaire

        private RelayCommand _initSchemaD;
        /// <summary>
        /// Puts the chart back to its natural display and clears its selection.
        /// </summary>
        public RelayCommand InitSchemaD
        {
            get
            {
                return _initSchemaD ?? (_initSchemaD = new RelayCommand(() =>
                 {
                     MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.NATURAL_SCHEMA), _context.ContextName);
                     MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.RESET_SELECTION), _context.ContextName);
                 }));
            }
        }

        private RelayCommand<KeyEventArgs> _KeyPressedCommand;
        /// <summary>
        /// Forwards key presses to the chart and other listeners of this context.
        /// </summary>
        public RelayCommand<KeyEventArgs> KeyPressedCommand
        {
            get
            {
                return _KeyPressedCommand ?? (_KeyPressedCommand = new RelayCommand<KeyEventArgs>((args) =>
                {
                    // Keys typed in the tooth entry box stay in that box and are not forwarded.
                    TextBox motif = args.OriginalSource as TextBox;
                    if (motif != null && motif.Name.Equals("DentsSaisieTB"))
                        return;

                    MessengerInstance.Send(new KeyPressedNotificationMessage(MvvmMessengerHelper.KEYPRESSED) { key = args.Key }, _context.ContextName);
                }));
            }
        }
        #endregion
        #region Gestion des commandes bridge
        private RelayCommand _CloseBridgeToolCommand;
        /// <summary>
        /// Closes the bridge tool from a button without validating a bridge.
        /// </summary>
        public RelayCommand CloseBridgeToolCommand
        {
            get
            {
                return _CloseBridgeToolCommand ?? (_CloseBridgeToolCommand = new RelayCommand(() =>
                {
                    CloseBridgeTool();
                }));

            }
        }

        /// <summary>
        /// Closes the bridge tool, restores the configured choice's graphic code and resets the
        /// chart display.
        /// </summary>
        private void CloseBridgeTool()
        {
            ConfiguringBridge = false;
            // Emptied as its host's close does, the tool leaves the chart alone until opened again.
            BridgeVM?.SendCloseMessage();
            // The stored index is checked against the current count because choices may have been
            // removed while the tool was open.
            if (ChoixPratConfBridgeIndex >= 0 && ChoixPratConfBridgeIndex < ActesChoisis.Count())
            {
                ActesChoisis[ChoixPratConfBridgeIndex].SendCodeGraph();
            }
            RestoreSchema();
        }

        /// <summary>
        /// Called by the bridge tool on validation: stores the result on the configured choice,
        /// builds its visual lines with colour, ceiling and indicator, sets its total tariff and
        /// marks it valid.
        /// </summary>
        private async void BridgeValidationAsync(Object sender, List<BridgeToolLib.ViewModel.BridgeValidationContent> bridges, bool bDevis)
        {
            ChoixPraticienViewModel choixBase = null;
            if (ChoixPratConfBridgeIndex >= 0 && ChoixPratConfBridgeIndex < ActesChoisis.Count)
            {
                choixBase = ActesChoisis[ChoixPratConfBridgeIndex];
            }
            if (choixBase != null)
            {
                int dateSoin = choixBase.DateSoin.GetDateLongueV3();
            }
            // Without a configured choice the validated bridges are dropped.
            if (choixBase == null)
                return;
            choixBase.SpecialActionResult = bridges;
            // The previous visual lines are cleared before rebuilding, so a second validation
            // replaces the first.
            choixBase.SpecialActionResultContent.Clear();
            double Tarif = 0;
            // Visual lines and the total tariff come from the first bridge only, while SendActes
            // sends the procedures of every bridge.
            foreach (var acte in bridges.First().Actes)
            {
                SpecialActionActeResultVisualizationViewModel sActe = new SpecialActionActeResultVisualizationViewModel(acte, _context, _logger);

                List<ActeParam> acteParams = await _dataAccess.GetActesFromCyvelixCodeAsync(sActe.RefActe, choixBase.DateSoin, true);
                // The colour is only taken when exactly one Cyvelix procedure matches the
                // reference.
                if (acteParams != null && acteParams.Count() == 1) //si un seul de trouvé ou null on ne touche pas
                {
                    int couleurInt;
                    if (int.TryParse(acteParams.First().Color.ToString(), out couleurInt))
                    {
                        //On met les bonnes valeurs (plein les 2 bits valeurs couleur devant les 1er bits
                        int _red = couleurInt / (256 * 256);
                        // The colour value is read as three bytes and its high and low bytes are
                        // swapped: 0x123456 gives "#FF563412".
                        int _green = couleurInt / 256 % 256;
                        int _blue = couleurInt % 256 * 256 * 256 + _green * 256 + _red;
                        string param = "#FF" + _blue.ToString("X6");
                        sActe.ActeParamColor = param;
                    }
                }
                // The ceiling depends on the CCAM code, the patient status and the care date; no
                // ceiling counts as 0 and caps nothing.
                var plafond = _dataAccess.GetPlafondConventionActe(acte.CodeCCAM, _context.PatientStatus, choixBase.DateSoin);
                sActe.MontantPlafond = plafond is null ? 0 : (decimal)plafond.Plafond;
                // Example: a tariff of 900 with a ceiling of 800 is lowered to 800, and the CMU or
                // standard tariff of the bridge procedure follows.
                if (sActe.MontantPlafond > 0m && sActe.Tarif > (double)sActe.MontantPlafond)
                {
                    sActe.Tarif = (double)sActe.MontantPlafond;
                    if (acte.CMU)
                        acte.TarifCMU = sActe.Tarif;
                    else
                        acte.TarifStandard = sActe.Tarif;
                }

                // A CSS ceiling shows the line in the CSS basket and moves the bridge element
                // to the free basket.
                if (plafond != null && plafond.Panier == PanierDeSoinPlafond.CSS)
                {
                    sActe.PanierCourant = PanierDeSoin.CSS;
                    acte.Panier = BridgeToolLib.Model.PanierDeSoin.PanierLibre;
                }

                // Overrun procedures are flagged as ceiling-bound or practitioner-replaced, a
                // requested PACTE is non-reimbursable, the rest have no indicator.
                if (acte.Depassement == DepassementBridge.ACTE || acte.Depassement == DepassementBridge.ISACTE)
                {
                    sActe.Indicateur = sActe.ActePlafonne ? FlagIndicateur.Plafond : FlagIndicateur.PsReplacement;
                }
                else if (acte.Depassement == DepassementBridge.PACTEDemande)
                {
                    sActe.Indicateur = FlagIndicateur.NonRemboursable;
                }
                else
                {
                    sActe.Indicateur = FlagIndicateur.Aucun;
                }

                choixBase.SpecialActionResultContent.Add(sActe);
                Tarif += acte.Tarif;
            }
            // The choice lists each basket and each indicator once, whatever the number of lines.
            choixBase.SpecialActionResultPaniers = new ObservableCollection<PanierDeSoin>(choixBase.SpecialActionResultContent.ToList().Select(res => res.PanierCourant).Distinct());
            choixBase.SpecialActionResultIndicateurs = new ObservableCollection<FlagIndicateur>(choixBase.SpecialActionResultContent.ToList().Select(res => res.Indicateur).Distinct());
            // The total sums the tariffs of the first bridge's procedures.
            choixBase.MontantActeCyvelixSelection = (decimal)Tarif;
            choixBase.NotifySpecialActionPropertyChanged();

            // A validated bridge makes the choice valid; the tool is then closed and validity
            // recomputed for the whole list.
            choixBase.ChoixValide = true;
            CloseBridgeTool();
            CheckValidation();
        }

        /// <summary>
        /// Joins teeth with a trailing ";": 11, 12 and 21 give "11;12;21;".
        /// </summary>
        private string GetDentsListeStr(List<int> dentsNums)
        {
            string dents = string.Empty;
            dentsNums.ForEach(d => { dents += $"{d};"; });
            return dents;
        }
        #endregion

        private RelayCommand _ValidationSelectionExterneCommand;
        /// <summary>
        /// Bound to clicks outside the assistant's controls; it ends a pending external tooth
        /// selection.
        /// </summary>
        public RelayCommand ValidationSelectionExterneCommand
        {
            get
            {
                return _ValidationSelectionExterneCommand ?? (_ValidationSelectionExterneCommand = new RelayCommand(async () =>
                {
                    await UserClickedSomewhereInTheWindowAsync();
                }));
            }
        }

        #endregion #region DataContext

        #region MainTab methods

        /// <summary>
        /// Prepares the assistant for a patient: sets the calling module, refreshes data,
        /// initialises the chart and its selection, reloads patient data if the patient changed,
        /// and chooses the destination chart.
        /// </summary>
        public void InitAssistant(int cabID, int patientID, bool IsDesactivePlafond, short patientStatus, List<int> dentsLacteales, List<int> dentsAbsentes,
            List<int> dentsSelection, SchemaType SchemaDestination, short moduleAppelant)
        {
            #region Initialisation
            // Set before NotifyCabinetChange so the reset it triggers broadcasts the right calling
            // module.
            ModuleAppelant = ConvertModuleAppelantType(moduleAppelant);
            NotifyCabinetChange(cabID, IsDesactivePlafond);

            // Gestion du schéma dentaire vectoriel
            // Initialisation du schéma sur l'onglet Historique Medical
            MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.PROPOSITION_SCHEMA), _context.ContextName);
            MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.SET_SELECTION) { DentsNumeros = dentsSelection }, _context.ContextName);
            AssistantContext.PatientStatus pStatus = AssistantContext.PatientStatus.Inconnu;
            // An unknown status value leaves the status at Inconnu.
            Enum.TryParse(patientStatus.ToString(), out pStatus);
            // Patient data is only refreshed when the patient or the status differs from the
            // context.
            if (_context.IDPatient != patientID || _context.PatientStatus != pStatus)
            {
                _context.IDPatient = patientID;
                _context.PatientStatus = pStatus;

                // Waits on the patient lookup through SyncAsyncHelper.RunSync so the date of birth
                // is in the context before the refresh message is sent.
                var patientInfos = SyncAsyncHelper.RunSync(() => _dataAccess?.GetPatientAsync(_context.IDPatient));
                if (patientInfos != null)
                    _context.PatientDateNaissance = patientInfos.Client?.DateNaissance;
                _logger?.Info($"MainViewModel - Envoi d'une demande de rafraîchissement des données Patient.");
                MessengerInstance.Send(new PatientChangeNotificationMessage(this, MvvmMessengerHelper.REFRESH_PATIENT, _context.IDPatient));
            }
            #endregion
            #region Gestion du schéma dentaire
            // Display schemaD gestion image & texte patient
            SetSchemaDestination(SchemaDestination, true);

            // Without the settings service selection is cumulative.
            OnSchemaSelectionModeChanged?.Invoke(_settingsService != null ? _settingsService.SelectionDentsCumulative : true);
            #endregion
        }

        /// <summary>
        /// Records the user and ceiling flag in the context, asks every listener to refresh data,
        /// then resets the assistant with broadcast.
        /// </summary>
        public void NotifyCabinetChange(int cabID, bool isDesactivePlafond)
        {
            _logger?.Info($"MainViewModel - Changement de cabinet dans Cyvelix.");
            // Context values are written only when they change.
            if (_context.IDUtilisateur != cabID)
                _context.IDUtilisateur = cabID;
            if (_context.IsDesactivePlafond != isDesactivePlafond)
                _context.IsDesactivePlafond = isDesactivePlafond;
            _logger?.Info($"MainViewModel - Envoi d'une demande de rafraîchissement des données.");
            // Sent without token, so it reaches listeners of every context.
            MessengerInstance.Send(new NotificationMessage(this, MvvmMessengerHelper.REFRESHDATA));
            ResetAssistant(ModuleAppelant, true);
        }

        /// <summary>
        /// Buffers a tooth selection from the host or the chart; it is applied when the user clicks
        /// elsewhere, through UserClickedSomewhereInTheWindowAsync.
        /// </summary>
        public void SetDentsSelection(List<int> dentsSelection, SchemaType SchemaDestination, bool externe = true)
        {
            try
            {
                if (ChoixActif != null)
                {
                    // Teeth are sorted with the chart's comparer before being buffered.
                    dentsSelection.Sort(new SchemaDentaireVectoriel.DentNumComparer());
                    // With at most one new choice still waiting for teeth, the active choice holds
                    // the buffer; with several, the assistant holds it so every waiting choice
                    // gets the same teeth.
                    if (ActesChoisis.ToList().Where(a => a.JustInserted && string.IsNullOrEmpty(a.DentsStr) && (a.FromCyvelixParamHN || a.ActeSelection.RelationDents)).ToList().Count <= 1)
                    {
                        ChoixActif.SelectionDentsExterne = true;
                        ChoixActif.DentsSelectionTampon = dentsSelection;
                    }
                    else
                    {
                        SelectionDentsExterne = true;
                        DentsSelectionTampon = dentsSelection;
                    }
                    // A pending external selection makes CheckValidation report the list as not
                    // valid until it is applied.
                    CheckValidation();
                }
            }
            catch (Exception ex)
            {
                _logger?.Error("ABCLibMainVM - TryValidateAfterToothSelection", ex);
            }
            finally
            {
                // Runs even when the selection fails, so the destination selector is always
                // refreshed.
                Messenger.Default.Send(new SchemaSelectionMessage(MvvmMessengerHelper.DISPLAY_SCHEMADESTSELECTION, SchemaDestination));
                // Selections that came from the chart itself are not sent back to it.
                if (externe)
                {
                    MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.SET_SELECTION)
                    {
                        DentsNumeros = dentsSelection
                    }, _context.ContextName);
                }
            }
        }

        /// <summary>
        /// Applies a pending buffered tooth selection, either to every new choice still waiting for
        /// teeth or to the active choice, then runs the end-of-selection steps.
        /// </summary>
        public async Task UserClickedSomewhereInTheWindowAsync()
        {
            bool SelectionEnded = false;
            try
            {
                // Assistant-level buffer: each new choice without teeth, coming from a Cyvelix
                // procedure outside the official list or with a tooth relation, gets the buffered
                // teeth.
                if (SelectionDentsExterne)
                {
                    var actesIneligibles = ActesChoisis.ToList().Where(a => a.JustInserted && string.IsNullOrEmpty(a.DentsStr) && (a.FromCyvelixParamHN || a.ActeSelection.RelationDents)).ToList();
                    foreach (var acWDents in actesIneligibles)
                    {
                        acWDents.JustInserted = false;
                        // With demultiplication on, a choice that accepts it and more than one
                        // tooth is split into several choices instead of taking all teeth.
                        if (_settingsService != null && _settingsService.AjoutDemultiplicateActe && acWDents.CheckDemultiplicate(DentsSelectionTampon) && DentsSelectionTampon.Count > 1)
                        {
                            await DuplicateActeUnitaireAsync(acWDents, DentsSelectionTampon);
                        }
                        else
                            await acWDents.ApplyDentSelectionAsync(DentsSelectionTampon, null, false, true, true);
                    }
                    SelectionDentsExterne = false;
                    SelectionEnded = true;
                }
                else if (ChoixActif != null)
                {
                    // Choice-level buffer: same apply-or-split rule for the active choice, then
                    // its special action runs when it has one; a choice only waiting for selection
                    // is switched out of selection mode.
                    if (ChoixActif.SelectionDentsExterne)
                    {
                        ChoixActif.SelectionDentsExterne = false;
                        SelectionEnded = true;
                        if (_settingsService != null && _settingsService.AjoutDemultiplicateActe && ChoixActif.CheckDemultiplicate(ChoixActif.DentsSelectionTampon) && ChoixActif.DentsSelectionTampon.Count > 1)
                        {
                            await DuplicateActeUnitaireAsync(ChoixActif, ChoixActif.DentsSelectionTampon);
                        }
                        else
                            await ChoixActif.ApplyDentSelectionAsync(ChoixActif.DentsSelectionTampon, null, false, true, true);
                        if (ChoixActif.IsSpecial)
                            ChoixActif.InvokeSpecialActionCommand.Execute(null);
                    }
                    else if (ChoixActif.WaitingForSelection)
                        ChoixActif.SendSelectionMode(false);
                }

                // Only a selection that was applied triggers notification, chart reset, validation
                // and automatic sending.
                if (SelectionEnded)
                {
                    OnDentSelectionChange?.Invoke(LDentsSelection);
                    ResetSchemaDSelectionMode();
                    CheckValidation();
                    await TryAutomatedSendActesAsync();
                }
            }
            catch (Exception ex)
            {
                _logger?.Error("ABCLibMainVM - UserClickedSomewhereInTheWindowAsync", ex);
            }
            finally
            {
                // Runs even after an error, so no choice stays flagged as new and a later click
                // does not treat it as waiting for teeth.
                ActesChoisis.ToList().Where(a => a.JustInserted).ToList().ForEach(a => a.JustInserted = false);
            }
        }

        /// <summary>
        /// Automatic sending only happens when the setting is on, validation is allowed, and no
        /// choice has several Cyvelix procedures with zero or several preferences. In that case the
        /// practitioner still has to pick.
        /// </summary>
        private async Task TryAutomatedSendActesAsync()
        {
            if (_settingsService != null && _settingsService.InsertionAutomatique && CanValidate)
            {
                _logger?.Info("ABCLibMainVM - UserClickedSomewhereInTheWindowAsync - Tentative de validation automatique...");
                // Example: a choice with three Cyvelix procedures and one preference passes; a
                // choice with two procedures and no preference, or with two preferences, blocks
                // sending.
                if (!ActesChoisis.ToList().Exists(chx => chx.ActesCyvelix.Count() > 1 && ((chx.PrefsActesCyvelix.Count() == 0 || chx.PrefsActesCyvelix.Count() > 1))))
                {
                    _logger?.Info("ABCLibMainVM - UserClickedSomewhereInTheWindowAsync - Validation automatique OK, envoi de la requête.");
                    // The send runs on the UI dispatcher because it updates bindings and sends
                    // messages.
                    await DispatcherHelper.RunAsync(() =>
                    {
                        SendActes();
                    });
                }
            }
        }

        /// <summary>
        /// Forwards primary and absent teeth to the chart and keeps local copies; the absent teeth
        /// are later given to the bridge tool.
        /// </summary>
        public void SetSchemaDentsInfos(List<int> dentsLacteales, List<int> dentsAbsentes)
        {
            MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.SET_DENT_LACTALS) { DentsNumeros = dentsLacteales }, _context.ContextName);
            LDentsLacteales = dentsLacteales;
            MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.SET_DENT_ABSENTES) { DentsNumeros = dentsAbsentes }, _context.ContextName);
            LDentsAbsentes = dentsAbsentes;
        }

        /// <summary>
        /// Changes the destination chart, updates the selector display and reloads the care history
        /// without awaiting it.
        /// </summary>
        public void SetSchemaDestination(SchemaType schemaType, bool reloadActes = false)
        {
            SchemaDestination = schemaType;
            Messenger.Default.Send(new SchemaSelectionMessage(MvvmMessengerHelper.DISPLAY_SCHEMADESTSELECTION, schemaType));
            // reloadActes true forces a new database read; false uses the cached history.
            LoadPatientSoinsGraphAsync(schemaType, reloadActes);
        }

        /// <summary>
        /// Forwards a quote and proposition choice to the listeners; this class does not store it.
        /// </summary>
        public void SetCurrentDevisProposition(int numeroDevis, int numeroProposition)
        {
            MessengerInstance.Send(new DevisSelectionChangeNotificationMessage(this, MvvmMessengerHelper.SELECTION_DEVIS_PROPO, numeroDevis, numeroProposition));
        }
        #endregion

        #region Private

        /// <summary>
        /// Disposes every choice, starts a new empty list, closes the bridge tool if open, resets
        /// the chart, and broadcasts RESET when asked.
        /// </summary>
        private void ResetAssistant(ModuleAppelantNotificationMessage.ModuleAppelantType ModuleAppelant, bool Broadcast = true)
        {
            _logger?.Info("ResetAssistant => Purge des données et remise à 0");
            // Afficher l'attente
            Messenger.Default.Send(new ShowWaitingMessageArgs() { Target = WaitingControlName });
            // Disposal runs on a copy so clearing the collection does not disturb the loop;
            // collection runs even if a disposal throws.
            if (ActesChoisis != null && ActesChoisis.Count > 0)
            {
                try
                {
                    ActesChoisis.ToList().ForEach(a => a.Dispose());
                    ActesChoisis.Clear();
                }
                finally
                {
                    GC.Collect();
                }
            }
            // A new collection instance is assigned, so bindings are notified through the setter
            // rather than only by Clear.
            ActesChoisis = new ObservableCollection<ChoixPraticienViewModel>();
            CanValidate = false;
            RaisonNonValidation = RNonValidationDefaultMsg;

            // The bridge tool is closed and the chart restored only when it was open.
            if (ConfiguringBridge)
            {
                ConfiguringBridge = false;
                BridgeVM?.SendCloseMessage();
                RestoreSchema();
            }

            // Forgets the configured choice even when no bridge was being configured.
            ChoixPratConfBridgeIndex = -1;
            MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.RESET_VISUALIZATION),
                _context.ContextName);
            MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.TELLWATCHER_ONDEFINITIONUPDATE),
                _context.ContextName);
            // The RESET message is sent without token and carries the calling module.
            if (Broadcast)
                MessengerInstance.Send(new ModuleAppelantNotificationMessage(MvvmMessengerHelper.RESET, ModuleAppelant));
        }

        /// <summary>
        /// Clears the bridge teeth on the chart, shows the last tooth selection again and resets
        /// the chart mode.
        /// </summary>
        private void RestoreSchema()
        {
            MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.SET_BRIDGE_DENTS)
            {
                DentsNumeros = new List<int>()
            }, _context.ContextName);
            MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.DISPLAY_SELECTION)
            {
                DentsNumeros = LDentsSelection
            }, _context.ContextName);
            ResetSchemaDSelectionMode();
        }

        /// <summary>
        /// Reloads the Cyvelix procedures of every decided choice and of its active decided
        /// complementary procedures. The previously chosen reference is kept when still present,
        /// otherwise the first entry is used. Errors are logged and true is still returned.
        /// </summary>
        private async Task<bool> ResetCyvelixV3ChoixSelectionAsync()
        {
            try
            {
                _logger?.Info("ResetCyvelixV3ChoixSelection ==> Rafraîchissement des actes Cyvelix dans la liste des choix praticiens");
                // An empty list ends with true and no database access.
                if (ActesChoisis.Count == 0)
                {
                    _logger?.Info("ResetCyvelixV3ChoixSelection ==>  Aucun acte à mettre à jour");
                    return true;
                }
                // A null data access returns false only when verbose logging is on; otherwise the
                // loop below runs and its exception is logged in the catch.
                if (_dataAccess == null && ActiveLogsPlus)
                {
                    _logger?.Info("ResetCyvelixV3ChoixSelection ==> Impossible d'accéder au paramétrage des actes");
                    return false;
                }

                foreach (var chx in ActesChoisis)
                {
                    if (chx.DecisionPrise && chx.ActeCyvelixSelection != null)
                    {
                        string refA = string.Empty;
                        List<ActeParam> param = new List<ActeParam>();
                        // NGAP procedures are searched by Cyvelix reference, others by CCAM code.
                        if (!chx.ActeCyvelixSelection.EstNGAP)
                        {
                            param = await _dataAccess.GetActesFromCodeAsync(chx.ActeCyvelixSelection.CodeCCAM, chx.DateSoin, false);
                        }
                        else
                        {
                            param = await _dataAccess.GetActesFromCyvelixCodeAsync(chx.ActeCyvelixSelection.RefActe, chx.DateSoin, true);
                        }
                        // The previous reference is read before the list is replaced, so the
                        // selection can be found again in the new list.
                        if (chx.ActesCyvelix.Count > 0)
                            refA = chx.ActesCyvelix[chx.IndexActeCyvelixSelection].RefActe;
                        chx.ActesCyvelix = new ObservableCollection<ActeParamViewModel>(param.ConvertAll(ActeParamViewModel.ActeParamToActeParamViewModel));
                        if (!string.IsNullOrEmpty(refA))
                        {
                            // References are compared after MinimalForm, so spelling differences
                            // removed by it do not count.
                            ActeParamViewModel actP = chx.ActesCyvelix.FirstOrDefault(act => string.Compare(act.RefActe.MinimalForm(), refA.MinimalForm()) == 0);
                            if (actP != null)
                                chx.IndexActeCyvelixSelection = chx.ActesCyvelix.IndexOf(actP);
                            else
                                chx.IndexActeCyvelixSelection = 0;
                        }
                        else
                            chx.IndexActeCyvelixSelection = 0;

                        // Complementary procedures are refreshed only when active and decided,
                        // with the parent choice's care date.
                        foreach (var chxComp in chx.ActesComplementaires)
                        {
                            if (chxComp.EstActif && chxComp.DecisionPrise && chxComp.ActeCyvelixSelection != null)
                            {
                                if (!chxComp.ActeCyvelixSelection.EstNGAP)
                                {
                                    param = await _dataAccess.GetActesFromCodeAsync(chxComp.ActeCyvelixSelection.CodeCCAM, chx.DateSoin, false);
                                }
                                else
                                {
                                    param = await _dataAccess.GetActesFromCyvelixCodeAsync(chxComp.ActeCyvelixSelection.RefActe, chx.DateSoin, true);
                                }
                                if (chxComp.ActesCyvelix.Count > 0)
                                    refA = chxComp.ActesCyvelix[chxComp.IndexActeCyvelixSelection].RefActe;
                                chxComp.ActesCyvelix = new ObservableCollection<ActeParamViewModel>(param.ConvertAll(ActeParamViewModel.ActeParamToActeParamViewModel));
                                if (!string.IsNullOrEmpty(refA))
                                {
                                    ActeParamViewModel actP = chxComp.ActesCyvelix.FirstOrDefault(act => string.Compare(act.RefActe.MinimalForm(), refA.MinimalForm()) == 0);
                                    if (actP != null)
                                        chxComp.IndexActeCyvelixSelection = chxComp.ActesCyvelix.IndexOf(actP);
                                    else
                                        chxComp.IndexActeCyvelixSelection = 0;
                                }
                                else
                                    chxComp.IndexActeCyvelixSelection = 0;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                StringBuilder errMsg = new StringBuilder();
                errMsg.AppendLine("Erreur dans ResetCyvelixV3ChoixSelection.");
                errMsg.Append(ex.Message);
                _logger?.Error(errMsg.ToString());
            }
            // Reached after an error as well, so the DATACHANGED handler always goes on to
            // CheckValidation.
            _logger?.Info("ResetCyvelixV3ChoixSelection ==> OK");
            return true;
        }

        /// <summary>
        /// Met à jour les actes choisis avec le nouvel état des codes Julies.
        /// </summary>
        /// <param name="CodeCyvelix"></param>
        /// <param name="CodeCCAM"></param>
        /// <returns></returns>
        private async Task<int> UpdateActesCyvelixForCodeAsync(string CodeCyvelix, string CodeCCAM, DateTime dateSoin)
        {
            // Counts the choices and complementary procedures updated for the refreshed code; -1
            // means no data access.
            int nbMaj = 0;

            #region Rechargement des actes
            if (ActiveLogsPlus)
            {
                _logger?.Info("Début UpdateActesCyvelixForCode.");
                _logger?.Info($"Récupération des actes Cyvelix pour {CodeCyvelix} - {CodeCCAM}");
            }
            List<ActeParam> ActesCyvelix = new List<ActeParam>();
            // Cyvelix procedures are gathered from the Cyvelix code first, then from the CCAM code
            // without and with NGAP.
            if (_dataAccess != null)
            {
                if (!string.IsNullOrWhiteSpace(CodeCyvelix))
                {
                    ActesCyvelix.AddRange(await _dataAccess.GetActesFromCyvelixCodeAsync(CodeCyvelix, dateSoin, true));
                }
                if (!string.IsNullOrWhiteSpace(CodeCCAM))
                {
                    // CCAM results are added after the Cyvelix code results, skipping entries
                    // already in the list, so the order is Cyvelix code, then non-NGAP, then NGAP.
                    ActesCyvelix.AddRange((await _dataAccess.GetActesFromCodeAsync(CodeCCAM, dateSoin, false)).Where(a => !ActesCyvelix.Contains(a)));
                    ActesCyvelix.AddRange((await _dataAccess.GetActesFromCodeAsync(CodeCCAM, dateSoin, true)).Where(a => !ActesCyvelix.Contains(a)));
                }
            }
            else
            {
                if (ActiveLogsPlus)
                    _logger?.Info($"==> Impossible d'accéder au paramétrage des actes");
                // -1 lets the caller tell a missing data access from zero updates.
                return -1;
            }

            // The same list of view models is shared by every choice updated below.
            var actesCyvelix = ActesCyvelix.ConvertAll(ActeParamViewModel.ActeParamToActeParamViewModel);
            #endregion

            #region Recherche des actes en cours et MAJ
            // Every choice and every complementary procedure is tried, each with the parent's
            // teeth string.
            foreach (ChoixPraticienViewModel chx in ActesChoisis)
            {
                nbMaj += await UpdateChoixPraticien(chx, CodeCyvelix, CodeCCAM, dateSoin, chx.DentsStr, actesCyvelix);
                foreach (ChoixPratActeComplementaire cc in chx.ActesComplementaires)
                {
                    nbMaj += await UpdateChoixPraticien(cc, CodeCyvelix, CodeCCAM, dateSoin, chx.DentsStr, actesCyvelix);
                }
            }

            return nbMaj;
            #endregion
        }

        /// <summary>
        /// A decided choice matches when its Cyvelix reference or its determined CCAM code equals the
        /// refreshed one, after MinimalForm on both sides. The update runs on the UI dispatcher.
        /// </summary>
        private async Task<int> UpdateChoixPraticien(IChoixPraticien chx, string CodeCyvelix, string CodeCCAM, DateTime dateSoin, string dents, List<ActeParamViewModel> actesCyvelix)
        {
            int nbMaj = 0;
            // Undecided choices have no selected procedure to compare with and are skipped.
            if (chx.DecisionPrise)
            {
                // Example: a choice whose determined code equals the refreshed CCAM code matches
                // even when its Cyvelix reference differs; the count then goes up by one.
                if ((chx.ActeCyvelixSelection != null && string.Compare(CodeCyvelix.MinimalForm(), chx.ActeCyvelixSelection.RefActe.MinimalForm()) == 0)
                        || string.Compare(CodeCCAM.MinimalForm(), chx.ActeDetermine.Code.MinimalForm()) == 0)
                {
                    // Collection changes run on the UI dispatcher because ActesCyvelix is bound to
                    // the view.
                    await DispatcherHelper.RunAsync(() =>
                    {
                        if (actesCyvelix.Count() > 0)
                        {
                            ActeParamViewModel acteActuel = chx.ActeCyvelixSelection;
                            MessengerInstance.Send(new GetBaseSecuNotificationMessage(this, MvvmMessengerHelper.GET_BASE_SECU_ACTE_CCAM)
                            { ListeActe = actesCyvelix, DateSoin = dateSoin, Dents = dents }); //MAJ montant CCAM et CYVELIX
                            // Existing procedures with the same reference are replaced in place,
                            // keeping their position; new ones are appended.
                            actesCyvelix.ForEach(acte =>
                            {
                                var existAct = chx.ActesCyvelix.ToList().Find(a => string.Compare(a.RefActe, acte.RefActe) == 0);
                                if(existAct != null)
                                {
                                    int index = chx.ActesCyvelix.IndexOf(existAct);
                                    chx.ActesCyvelix.Remove(existAct);
                                    chx.ActesCyvelix.Insert(index, acte);
                                }
                                else
                                {
                                    chx.ActesCyvelix.Add(acte);
                                }
                            });
                            // The previous reason is cleared because the choice has Cyvelix
                            // procedures again.
                            chx.RaisonNonValidite = string.Empty;

                            // Toujours select l'élément sélectionné avant la MAJ
                            if (acteActuel != null)
                            {
                                // The previously selected reference is looked up again; if it is
                                // gone, the first procedure is selected.
                                string refActe = acteActuel.RefActe;
                                var nouvelActe = chx.ActesCyvelix.ToList().Find(a => (a.RefActe == refActe));
                                if (nouvelActe != null)
                                    chx.IndexActeCyvelixSelection = chx.ActesCyvelix.IndexOf(nouvelActe);
                                else
                                    chx.IndexActeCyvelixSelection = chx.ActesCyvelix.Count > 0 ? 0 : -1;
                            }
                            else
                                chx.IndexActeCyvelixSelection = chx.ActesCyvelix.Count > 0 ? 0 : -1;

                            chx.RaisePropertyChangedActesCyvelix();
                        }
                        else
                        {
                            // The list is emptied so no stale procedure can be sent.
                            chx.ActesCyvelix = new ObservableCollection<ActeParamViewModel>();
                            // No Cyvelix procedure left for the code empties the list and records
                            // why the choice cannot be validated.
                            chx.RaisonNonValidite = $"Aucun code Cyvelix ne correspond au code CCAM {CodeCCAM}.";
                        }

                    });
                    // The choice counts as updated whether or not procedures were found.
                    nbMaj++;
                }
            }

            return nbMaj;
        }

        /// <summary>
        /// Recomputes validity and refreshes the two computed button states after the list changes.
        /// </summary>
        private void RaiseButtonsStates()
        {
            CheckValidation();
            RaisePropertyChanged(() => CanSaveFav);
            RaisePropertyChanged(() => CanMove);
        }

        /// <summary>
        /// Recomputes CanValidate: false for an empty list, for a non-undetermined choice that is
        /// invalid or waiting for teeth, or for a checked complementary procedure that is invalid.
        /// </summary>
        private bool CheckValidation()
        {
            // While a move command runs, the previous value is kept and returned.
            if (!ActeMoving)
            {
                _logger?.Info("     Contrôle de la validation.");

                bool CanValidate = true;
                // An empty list also sets the default reason, which the other branch leaves as it
                // was.
                if (ActesChoisis.Count == 0)
                {
                    CanValidate = false;
                    RaisonNonValidation = RNonValidationDefaultMsg;
                }
                else
                {
                    foreach (ChoixPraticienViewModel chx in ActesChoisis)
                    {
                        // Undetermined choices are not checked themselves, but their complementary
                        // procedures still are.
                        if (!chx.Indetermine)
                        {
                            if (!chx.ChoixValide || chx.SelectionDentsExterne)
                            {
                                CanValidate = false;
                                break;
                            }
                        }
                        // The inner break only leaves this loop; the check below then leaves the
                        // outer one.
                        foreach (ChoixPratActeComplementaire compl in chx.ActesComplementaires)
                        {
                            if (compl.IsChecked && !compl.ChoixValide)
                            {
                                CanValidate = false;
                                break;
                            }
                        }
                        if (!CanValidate)
                            break;
                    }
                }
                // The local variable hides the property, so this line is where the result is
                // published.
                this.CanValidate = CanValidate;
                _logger?.Info($"     => Actes validables : {(this.CanValidate ? "Oui" : "Non")}");
            }

            // The local is out of scope here, so this returns the property.
            return CanValidate;
        }

        /// <summary>
        /// Creates a choice from a sub-family, a search result, a favourite or an association,
        /// fills its procedures, applies the current teeth and inserts it; all of this under the
        /// list semaphore.
        /// </summary>
        private async Task AddActeAsync(object Source, DateTime dateSoin, bool EnableAutoValidation = false)
        {
            if (Source != null)
            {
                // Every return below still goes through finally, so the semaphore is released on
                // each exit path.
                await semaphoreActesChoisis.WaitAsync();
                int IDSousFamille = -1;
                int IDFamille = -1;
                int IDSelectionActe = -1;
                bool FromAssociation = false;
                bool HorsNomenclature = false;
                string LibelleObservation = string.Empty;
                int indexInsertion = -1;
                Famille currentFamille = null;
                SousFamille currentSF = null;
                ElementRechercheActe RActe = null;
                FavoriElement FActe = null;
                try
                {
                    // A pending undetermined association choice is replaced by the new addition.
                    var IndetermineVMs = ActesChoisis.ToList().Find(c => c.Indetermine && c.EstActesAssoSelectionDent);
                    if (IndetermineVMs != null)
                        ActesChoisis.Remove(IndetermineVMs);
                    // A sub-family gives only family and sub-family IDs; the selected procedure
                    // stays -1 so the first procedure is selected.
                    if (Source is SousFamilleViewModel SFVM)
                    {
                        IDFamille = SFVM.IDFamille ?? -1;
                        IDSousFamille = SFVM.ID ?? -1;
                    }
                    else if (Source is ElementRechercheActe)
                    {
                        RActe = (Source as ElementRechercheActe);

                        // A search result also says whether it comes from an association or from
                        // the Cyvelix settings.
                        IDSousFamille = RActe.ParentSFamID;
                        IDFamille = RActe.ParentFamID;
                        IDSelectionActe = RActe.ActeID.Value;
                        FromAssociation = RActe.FromAssociation;
                        HorsNomenclature = RActe.FromCyvelixParam;
                    }
                    else if (Source is FavoriElement)
                    {
                        FActe = (Source as FavoriElement);
                        // A favourite with a negative catalogue ID refers to a Cyvelix procedure
                        // only. It is rebuilt as a search result and mapped to a tariff procedure
                        // by its CCAM or NGAP code. Without a match it is kept as a procedure
                        // outside the official list.
                        if (FActe.BiblioActeId < 0)
                        {
                            var param = await _dataAccess.GetActesFromCyvelixCodeAsync(FActe.RefActeCyvelix, dateSoin, true);
                            ActeParam acteCyvelix = param != null ? param.FirstOrDefault() : null;
                            if (acteCyvelix is null)
                                return;
                            Acte acte = null;
                            // Observations given in NGAP are not looked up in the catalogue and
                            // stay outside the official list.
                            if (!acteCyvelix.EstNGAP || string.Compare(acteCyvelix.CodeNGAP, OBSERVATION_CODE) != 0)
                            {
                                // A catalogue procedure matches when its direct code or one of its
                                // decision codes equals the Cyvelix procedure's NGAP or CCAM code.
                                acte = _dataAccess.GetActesNomenclatures()?.Find(acteN => 
                                { 
                                    string code = acteCyvelix.EstNGAP ? acteCyvelix.CodeNGAP : acteCyvelix.CodeCCAM;
                                    return !string.IsNullOrEmpty(code) && 
                                        (acteN.ActeDirect?.Code == code || acteN.Decisions.Exists(vd => vd.Acte.Code == code));
                                });
                            }

                            // Without a catalogue match the direct code is the Cyvelix reference
                            // and the search result is marked NGAP or outside the list.
                            RActe = new ElementRechercheActe()
                            {
                                Color = FActe.Container.Couleur,
                                ActeID = acte != null ? acte.ID : -1,
                                ActeDirect = acte != null ? acteCyvelix.CodeCCAM : FActe.RefActeCyvelix, //Cyvelix autorise le code vide et NGAP mais nous on a besoin d'un code...
                                CodeActeParam = FActe.RefActeCyvelix,
                                FamilleName = FActe.Container.Libelle,
                                FromCyvelixParam = true,
                                FromCyvelixParamNGAPOrHN = acte == null,
                                IsFavori = false,
                                PrefsActesCyvelix = new List<string>() { FActe.RefActeCyvelix },
                                Libelle = acteCyvelix.Libelle,
                                LibelleCourt = acteCyvelix.Libelle,
                                ActeHN = acte == null ? acteCyvelix : null
                            };

                            // A rebuilt favourite has no sub-family, so IDSousFamille stays -1.
                            IDFamille = RActe.ParentFamID;
                            IDSelectionActe = RActe.ActeID.Value;
                            FromAssociation = RActe.FromAssociation;
                            HorsNomenclature = RActe.FromCyvelixParam;
                        }
                        else
                        {
                            // A favourite with a catalogue ID has no family when it is outside the
                            // official list, and keeps its observation text.
                            IDSousFamille = FActe.SousFamilleId ?? -1;
                            IDFamille = FActe.FamilleId ?? -1;
                            IDSelectionActe = FActe.BiblioActeId;
                            HorsNomenclature = IDFamille == -1;
                            LibelleObservation = FActe.LibelleObservation;
                        }
                    }
                    else
                    {
                        // Any other source is treated as an association list; a source of another
                        // type returns without adding anything.
                        var LAsso = Source as ChoixBaseAssociation;
                        if (LAsso != null)
                        {
                            // An empty association adds nothing.
                            if (LAsso.ListeAssociations.Count == 0)
                                return;
                            ChoixPraticienViewModel futurChoix = new ChoixPraticienViewModel(
                                _logger,
                                _dataAccess,
                                _context,
                                _settingsService)
                            {
                                DateSoin = dateSoin,
                                Indetermine = true,
                                ShowEmbeddedSmartCCAM = true,
                                EstActesAssoSelectionDent = LAsso.EstAssociationDent,
                                ActesAssoSelection = new ObservableCollection<ElementRechercheActe>(LAsso.ListeAssociations)
                            };

                            // The current teeth are applied first, then the association's source
                            // teeth below.
                            await futurChoix.ApplyDentSelectionAsync(LDentsSelection, ZonesSelection, FullZoneSelection, false, false);

                            // A parent association goes at the active position, or first when
                            // nothing is active; a child goes right after the active choice, which
                            // is 0 when nothing is active.
                            indexInsertion = IndexChoixActif;
                            if (LAsso.ListeAssociations.First().FromAssociationParent)
                                indexInsertion = indexInsertion == -1 ? 0 : indexInsertion; //Si c'est un parent first si c'est un enfant après
                            else
                                indexInsertion += 1; // Si c'est un enfant après le parent
                            futurChoix.EstActif = true;
                            ActesChoisis.Insert(indexInsertion, futurChoix);

                            // Numbered by position times 100, so a choice at index 3 gets 300.
                            futurChoix.NumSoinsBase = (uint)(ActesChoisis.IndexOf(futurChoix) * 100);

                            var ZonesTest = new List<SchemaDentaireZoneSelector.SDZoneSelector.Zone>();
                            // The source teeth are turned into zones, and the result tells whether
                            // the selection forms whole zones.
                            var IsZoneSel = SchemaDBase.GetZonesFromSelection(LAsso.DentsSource, ref ZonesTest);
                            string strZones = string.Empty;
                            foreach (var z in ZonesTest)
                            {
                                strZones += $"{SchemaDentaireZoneSelector.SDZoneSelector.GetZoneSelectionString(z)};";
                            }

                            await futurChoix.ApplyDentSelectionAsync(LAsso.DentsSource, strZones, IsZoneSel, true, true);
                        }
                        // Associations end here; they are not turned into a regular choice.
                        return;
                    }
                    // Regular path: one choice, filled either from the catalogue family or from
                    // the Cyvelix settings.
                    ChoixPraticienViewModel nouveauChoix = new ChoixPraticienViewModel(
                        _logger,
                        _dataAccess,
                        _context,
                        _settingsService)
                    {
                        ShowEmbeddedSmartCCAM = true,
                        DateSoin = dateSoin
                    };

                    // Procedures in the official list come from their family and sub-family;
                    // unknown IDs leave the choice without procedures.
                    if (!HorsNomenclature)
                    {
                        currentFamille = _dataAccess.GetFamilleNomenclatureById(IDFamille);
                        if (currentFamille != null)
                        {
                            #region Nomenclature
                            nouveauChoix.FillFamBase(currentFamille);
                            // A missing sub-family leaves only the family filled.
                            currentSF = currentFamille.SousFamilles.Find(F => F.ID == IDSousFamille);
                            if (currentSF != null)
                            {
                                nouveauChoix.FillSFamBase(currentSF);
                                foreach (int ActeID in currentSF.ActesIDs)
                                {
                                    Acte a = _dataAccess.GetActeNomenclatureById(ActeID);
                                    if (a != null)
                                    {
                                        // The preliminary check runs for every procedure, but only
                                        // procedures valid on the care date are listed.
                                        bool CheckControl = nouveauChoix.ActeControlePreliminaire(a, out string Prefs, true);
                                        if (a.DateDebut <= dateSoin && dateSoin <= a.DateFin)
                                            nouveauChoix.Actes.Add(new ActeViewModel(a) { EstCompatible = CheckControl });
                                        // An observation procedure takes the text stored with the
                                        // favourite.
                                        if (a.ActeDirect.Code == OBSERVATION_CODE)
                                            nouveauChoix.LibelleObservation = LibelleObservation;
                                    }
                                }
                            }
                            #endregion
                        }
                    }
                    else
                    {
                        // Procedures from the Cyvelix settings are marked so; the colour and
                        // family come from the search result or the favourite.
                        nouveauChoix.FromCyvelixParam = true;
                        if (RActe != null)
                        {
                            nouveauChoix.FromCyvelixParamHN = RActe.FromCyvelixParamNGAPOrHN;
                            nouveauChoix.SFColor = RActe.Color;
                            nouveauChoix.LibelleFamille = RActe.FamilleName;
                        }
                        else if (FActe != null)
                        {
                            nouveauChoix.SFColor = FActe.Container.Couleur;
                            nouveauChoix.LibelleFamille = FActe.Container.Libelle;
                        }

                        // A procedure outside the official list gets a synthetic tariff procedure.
                        // When its Cyvelix setting gives a tooth count, a Dents_Nombre criterion is
                        // added with both limits equal to that count.
                        if (nouveauChoix.FromCyvelixParamHN)
                        {
                            Acte aCyvelixNGAPHN = new Acte()
                            {
                                Libelle = RActe.LibelleCourt,
                                EstNGAP = RActe.FromCyvelixParamNGAPOrHN,
                                ActeDirect = new Decision() { Code = RActe.ActeDirect, Libelle = RActe.LibelleCourt },
                                RelationDents = RActe.ActeHN != null && RActe.ActeHN.NombreDents > 0
                            };
                            if (aCyvelixNGAPHN.RelationDents)
                            {
                                aCyvelixNGAPHN.Criteres = new List<CritereDecisionnel>()
                                {
                                    new CritereDecisionnel()
                                    {
                                        ID = 1,
                                        Type = CritereType.Dents_Nombre,
                                        ValeurMin = RActe.ActeHN.NombreDents,
                                        ValeurMax = RActe.ActeHN.NombreDents,
                                    }
                                };
                            }
                            nouveauChoix.Actes.Add(new ActeViewModel(aCyvelixNGAPHN));

                            // The Cyvelix procedure is completed and its base and amount requested
                            // before it becomes the only Cyvelix choice.
                            var hn = RActe.ActeHN;
                            _dataAccess.CompleteActeParam(hn, dateSoin);//Mise à jour du commentaire ou des codes couleurs
                            var actesHN = new ObservableCollection<ActeParamViewModel>(new List<ActeParamViewModel>() { ActeParamViewModel.ActeParamToActeParamViewModel(hn) });
                            MessengerInstance.Send(new GetBaseSecuNotificationMessage(this, MvvmMessengerHelper.GET_BASE_SECU_ACTE_CCAM)
                            {
                                ListeActe = actesHN,
                                DateSoin = dateSoin,
                                Dents = DentsToStringConverter.GetFormatedDentsStrFromList(_LDentsSelection)
                            });

                            nouveauChoix.ActesCyvelix = actesHN;
                        }
                        else
                        {
                            // A Cyvelix setting procedure inside the official list is added on its
                            // own from the catalogue.
                            var hn = _dataAccess.GetActeNomenclatureById(IDSelectionActe);
                            if (hn != null)
                            {
                                bool CheckOk = nouveauChoix.ActeControlePreliminaire(hn, out string ignore, true);
                                nouveauChoix.Actes.Add(new ActeViewModel(hn) { EstCompatible = CheckOk });
                            }
                        }
                    }

                    // The reason is set when no procedure is listed or none passed the preliminary
                    // check.
                    if (nouveauChoix.Actes.Count == 0 || nouveauChoix.Actes.Where(a => a.EstCompatible).Count() == 0)
                    {
                        nouveauChoix.RaisonNonValidite = "Aucun n'acte n'est compatible avec la sélection de dents";
                    }

                    // Without a selected procedure the first one is taken; a selected ID not in
                    // the list ends the addition without inserting anything.
                    if (IDSelectionActe == -1)
                    {
                        nouveauChoix.IndexActeSelection = 0;
                    }
                    else if (nouveauChoix.Actes.ToList().Exists(a => (a.ID == IDSelectionActe)))
                    {
                        ActeViewModel ActeReel = nouveauChoix.Actes.First(a => (a.ID == IDSelectionActe));
                        nouveauChoix.IndexActeSelection = nouveauChoix.Actes.IndexOf(ActeReel);
                    }
                    else
                        return;

                    // Loads criteria and the rest of the choice for the selected procedure.
                    await nouveauChoix.LoadChoixPratContentAsync();

                    // Association children take the active choice's teeth and zones.
                    if (FromAssociation && ChoixActif != null)
                        await nouveauChoix.ApplyDentSelectionAsync(ChoixActif.Dents.ToList(), ChoixActif.Zones, ChoixActif.FullZoneSelection, true, false);
                    else
                    {
                        //Selection sur secteur
                        if ((nouveauChoix.ActeSelection != null) && nouveauChoix.ActeSelection.RefActe.SurZone && (!FullZoneSelection))
                        {
                            // A zone procedure with few enough teeth keeps the tooth selection:
                            // with a threshold of 2 and two teeth selected, the teeth are applied
                            // as they are.
                            if (nouveauChoix.ActeSelection.RefActe.SeuilMinAvantZone.HasValue && LDentsSelection.Count <= nouveauChoix.ActeSelection.RefActe.SeuilMinAvantZone.Value)
                                await nouveauChoix.ApplyDentSelectionAsync(LDentsSelection, ZonesSelection, FullZoneSelection, true, false);
                            else
                            {
                                // Otherwise the teeth are grouped into zones of the procedure's
                                // size, checked in the order mouth, arch, sextant, quadrant.
                                var strZones = SchemaDBase.GetZonesFromDentsSelection(LDentsSelection, out List<int> LDnew, nouveauChoix.ActeSelection.RefActe.SurBouche ? SchemaDBase.ZoneType.Bouche :
                                    nouveauChoix.ActeSelection.RefActe.SurArcade ? SchemaDBase.ZoneType.Arcade :
                                    nouveauChoix.ActeSelection.RefActe.SurSextant ? SchemaDBase.ZoneType.Sextant :
                                    SchemaDBase.ZoneType.Quadrant);
                                await nouveauChoix.ApplyDentSelectionAsync(LDnew, strZones, true, true, false);
                            }
                        }
                        else
                            await nouveauChoix.ApplyDentSelectionAsync(LDentsSelection, ZonesSelection, FullZoneSelection, true, false);
                    }
                    // A choice left with no teeth rechecks its tooth-relation criterion.
                    if (nouveauChoix.Dents.Count == 0)
                    {
                        await nouveauChoix.CheckCritereRelationDentAsync();
                    }

                    // A direct code forces the determined procedure. Its basket is Santé 100 or
                    // Modéré from the Cyvelix data, or Modéré or Libre from the bridge code lists.
                    if (!string.IsNullOrWhiteSpace(RActe?.ActeDirect))
                    {
                        nouveauChoix.ActeDetermine = new DecisionViewModel()
                        {
                            Code = RActe.ActeDirect,
                            Libelle = RActe.Libelle,
                            PanierDeSoin = RActe.PanierCourant
                        };
                        // NGAP procedures keep the basket given by the search result.
                        if (nouveauChoix.ActeCyvelixSelection != null && !nouveauChoix.ActeCyvelixSelection.EstNGAP)
                        {
                            if (nouveauChoix.ActeCyvelixSelection.PyxPanier == PanierDeSoinPlafond.Sante100)
                                nouveauChoix.ActeDetermine.PanierDeSoin = PanierDeSoin.Sante100;
                            else if (nouveauChoix.ActeCyvelixSelection.PyxPanier == PanierDeSoinPlafond.Modere || BridgesPanierModere.Contains(nouveauChoix.ActeDetermine.Code))
                                nouveauChoix.ActeDetermine.PanierDeSoin = PanierDeSoin.Modere;
                            else if (BridgesPanierLibre.Contains(nouveauChoix.ActeDetermine.Code))
                                nouveauChoix.ActeDetermine.PanierDeSoin = PanierDeSoin.Libre;
                        }
                    }

                    // on limite son ajout à l'association
                    await AddNouveauChoixAsync(nouveauChoix, indexInsertion, FromAssociation, RActe, FActe);
                    
                    // Choices that can split themselves are split by teeth at once.
                    if (nouveauChoix.CanAutoDemultiplicate)
                    {
                        await DuplicateActeUnitaireAsync(nouveauChoix, nouveauChoix.Dents);
                    }
                    else if (string.IsNullOrWhiteSpace(nouveauChoix.DentsStr))
                    {
                        // A choice without teeth that needs them switches the chart to deselection
                        // so the user can pick teeth.
                        if ((nouveauChoix.FromCyvelixParamHN) || ((nouveauChoix.ActeSelection != null) && (nouveauChoix.ActeSelection.RelationDents)))
                        {
                            MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.CHANGE_DISPLAYMODE)
                            {
                                SelectionMode = SelectionMode.Deselection
                            }, _context.ContextName);
                        }
                    }
                    // JustInserted is set after the button refresh; the next click or selection
                    // end uses it to find choices still waiting for teeth.
                    RaiseButtonsStates();
                    nouveauChoix.JustInserted = true;
                }
                catch (Exception ex)
                {
                    _logger?.Error("Erreur dans AddActeAsync", ex);
                }
                finally
                {
                    // Released before the automatic send, because the send does not need the list
                    // lock.
                    semaphoreActesChoisis.Release();
                    if (EnableAutoValidation)
                        await TryAutomatedSendActesAsync();
                }
            }
        }

        /// <summary>
        /// Inserts a new choice, numbers it, sends its graphic code, aligns its basket of care,
        /// makes it active, and applies the criteria and Cyvelix preferences of its search result
        /// or favourite.
        /// </summary>
        private async Task AddNouveauChoixAsync(ChoixPraticienViewModel nouveauChoix, int indexInsertion = -1, bool FromAssociation = false, ElementRechercheActe RActe = null, FavoriElement FActe = null)
        {
            // Association children are placed relative to the active choice, as in the association
            // branch of AddActeAsync.
            if (FromAssociation && ChoixActif != null)
            {
                indexInsertion = IndexChoixActif;
                if (RActe != null && RActe.FromAssociationParent)
                    indexInsertion = indexInsertion == -1 ? 0 : indexInsertion; //Si c'est un parent first si c'est un enfant après
                else
                    indexInsertion += 1; // Si c'est un enfant après le parent
                ActesChoisis.Insert(indexInsertion, nouveauChoix);
            }
            else
            {
                // -1 appends at the end; any other index inserts there.
                if (indexInsertion != -1)
                    ActesChoisis.Insert(indexInsertion, nouveauChoix);
                else
                    ActesChoisis.Add(nouveauChoix);
            }
            // Numbered by position times 100, so a choice at index 2 gets 200.
            nouveauChoix.NumSoinsBase = (uint)(ActesChoisis.IndexOf(nouveauChoix) * 100);
            nouveauChoix.SendCodeGraph();
            // Basket materials are aligned before the choice is made active.
            await CheckPanierDeSoinAjoutActe(nouveauChoix);
            // Association children are not made active, so the parent keeps the activity.
            nouveauChoix.EstActif = !FromAssociation;

            // Criteria are only filled when a procedure is selected.
            if (-1 != nouveauChoix.IndexActeSelection)
            {
                if (RActe != null && !RActe.FromCyvelixParamNGAPOrHN)
                {
                    // A direct code selects the values of the decision with that code on each of
                    // its criteria.
                    if (!string.IsNullOrEmpty(RActe.ActeDirect))
                    {
                        var vdec = nouveauChoix.ActeSelection.RefActe.Decisions.Find(d => d.Acte.Code == RActe.ActeDirect);
                        if (vdec != null)
                        {
                            foreach (var cond in vdec.Conditions)
                            {
                                nouveauChoix.CriteresActeSelection.ToList().Find(c => c.ID == cond.CritereID)?.SelectValues(cond.Valeurs);
                            }
                        }
                    }
                    else if (RActe.PrefsCriteres.Count > 0)
                    {
                        // Without a direct code, a criterion gets a preferred value only when
                        // exactly one preference matches its ID.
                        foreach (var crit in nouveauChoix.CriteresActeSelection)
                        {
                            var vals = RActe.PrefsCriteres.Where(d => d.Key == crit.ID).ToList();
                            if (vals != null && vals.Count == 1)
                                crit.SelectValues(vals.First().Value);
                        }
                    }
                }
                else if (FActe != null)
                {
                    // Favourite values are stored as ";"-separated IDs, such as "3;5", and split
                    // before selection.
                    foreach (var crit in FActe.ValeursCriteres)
                    {
                        nouveauChoix.CriteresActeSelection.ToList().Find(c => c.ID == crit.CritereId)?.SelectValues(crit.ValeurId.Split(';').ToList());
                    }
                    nouveauChoix.PrefsActesCyvelix = new List<string>() { FActe.RefActeCyvelix };
                }
                // Search result preferences overwrite any set before.
                if (RActe != null)
                    nouveauChoix.PrefsActesCyvelix = RActe.PrefsActesCyvelix;
                // Conditions are evaluated after all criterion values are set, so the decision
                // reflects them.
                await nouveauChoix.CheckValeursConditionsAsync(!FromAssociation, false, true);
                // Choices with a special action, such as bridges, skip the favourite's Cyvelix and
                // complementary adjustments.
                if (!nouveauChoix.SpecialAction.HasValue)
                {
                    // After conditions are evaluated, the favourite's own Cyvelix procedure is
                    // selected again when it is still offered.
                    if (FActe != null && nouveauChoix.DecisionPrise && nouveauChoix.NbActesCyvelix > 0 && string.Compare(nouveauChoix.ActesCyvelix[nouveauChoix.IndexActeCyvelixSelection].RefActe.MinimalForm(), FActe.RefActeCyvelix.MinimalForm()) != 0)
                    {
                        //Mettre à jour l'acte si conditions non satisfaites pour lequel il avait été saisi    
                        var acteCond = nouveauChoix.ActesCyvelix.ToList().Find(a => a.RefActe.MinimalForm() == FActe.RefActeCyvelix.MinimalForm());
                        if (acteCond != null)
                        {
                            nouveauChoix.IndexActeCyvelixSelection = nouveauChoix.ActesCyvelix.IndexOf(acteCond);
                        }
                    }

                    // Complementary procedures named in the favourite are checked and given their
                    // stored values, then conditions are rechecked before their Cyvelix procedures
                    // are reselected.
                    if (FActe != null && nouveauChoix.DecisionPrise && FActe.ElementsComplementaires != null)
                    {
                        //Recherche acte complémentaire
                        foreach (var comp in nouveauChoix.ActesComplementaires)
                        {
                            var elemC = FActe.ElementsComplementaires.Find(c => c.BiblioActeId == comp.ActeSelection?.ID);
                            if (elemC != null)
                            {
                                //Selection compX
                                comp.IsChecked = true;
                                foreach (var crit in elemC.ValeursCriteres)
                                {
                                    //mettre à jour selection valeurs complémentaires en fonction du favori
                                    comp.CriteresActeSelection.ToList().Find(c => c.ID == crit.CritereId)?.SelectValues(crit.ValeurId.Split(';').ToList());
                                }
                            }
                        }

                        await nouveauChoix.CheckValeursConditionsAsync(!FromAssociation, true, false);

                        // After the recheck, each complementary procedure gets the favourite's
                        // Cyvelix procedure back when it is still offered.
                        foreach (var comp in nouveauChoix.ActesComplementaires)
                        {
                            var elemC = FActe.ElementsComplementaires.Find(c => c.BiblioActeId == comp.ActeSelection?.ID);
                            if (elemC != null && comp.DecisionPrise && comp.NbActesCyvelix > 0 && string.Compare(comp.ActesCyvelix[comp.IndexActeCyvelixSelection].RefActe.MinimalForm(), elemC.RefActeCyvelix.MinimalForm()) != 0)
                            {
                                //Mettre à jour l'acte si conditions non satisfaites pour lequel il avait été saisi    
                                var acteCond = comp.ActesCyvelix.ToList().Find(a => a.RefActe.MinimalForm() == elemC.RefActeCyvelix.MinimalForm());
                                if (acteCond != null)
                                {
                                    comp.IndexActeCyvelixSelection = comp.ActesCyvelix.IndexOf(acteCond);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rafraichit les données des actes choisis
        /// </summary>
        /// <param name="codeCyvelix">Le code Cyvelix de l'acto rafraichi</param>
        /// <param name="codeCCAM">Le code CCAM de l'acto rafraichi</param>
        /// <returns></returns>
        public async Task<bool> UpdateDataAsync(string codeCyvelix, string codeCCAM)
        {
            // Refreshes one procedure's data, updates the choices using it, and tells listeners;
            // false means the data access did not refresh.
            _logger?.Info($"Demande de rafraîchissement pour l'acte {codeCyvelix} - {codeCCAM}");
            var backActes = ServiceLocator.Current.GetInstance<BiblioActesViewModel>("BiblioActesLib");
            // The library's care date is used when available, otherwise today.
            DateTime dateReference = backActes is null ? DateTime.Now.Date : backActes.DateSoin;
            // Nothing else is done when the refresh fails.
            if (await _dataAccess.RefreshDataForCodeAsync(codeCyvelix, codeCCAM, dateReference))
            {
                _logger?.Info($"=> Rechargement de l'acte OK. Mise à jour des actes.");
                // Validity is only recomputed when at least one choice was updated; -1 from a
                // missing data access counts as no update.
                int nbMaj = await UpdateActesCyvelixForCodeAsync(codeCyvelix, codeCCAM, dateReference);
                if (0 < nbMaj)
                {
                    _logger?.Info($"=> {nbMaj} acte(s) mis à jour.");
                    CheckValidation();
                }
                else
                {
                    _logger?.Info($"=> Aucune modification parmi les actes choisis.");
                }

                // Listeners are told about the refreshed code even when no choice used it.
                MessengerInstance.Send(new ActeCyvelixNotificationMessage(MvvmMessengerHelper.REFRESHFORCODE) { CodeCCAM = codeCCAM });
                return true;
            }

            // Returned when the data access reports that the refresh failed.
            return false;
        }

        #endregion
    }
    #endregion
}

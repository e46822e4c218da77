/*
 * Holds one practitioner choice for a dental act. It tracks the act picked from a family and
 * sub-family, the criteria the user fills in, the selected teeth and zones, and the code and
 * amount decided from them. Tooth selections arrive through ApplyDentSelectionAsync, the text
 * command or a buffered selection. CheckDentSelectionAsync then re-rates each act's compatibility,
 * and CheckValeursConditionsAsync walks the act's decisions to fix a code, load matching
 * ActesCyvelix entries and evaluate complementary acts. Requests and results go over the MVVM
 * Light messenger, keyed by the context name, to the tooth diagram, basket and association
 * handlers. Setters chain into one another (index, then entry, then amount and basket), so the
 * order of assignments matters.
 */
using AssistantBiblioCCAMLib.Datas;
using AssistantBiblioCCAMLib.Extensions;
using AssistantBiblioCCAMLib.Models;
using AssistantContext;
using GalaSoft.MvvmLight;            //viewmodel | relaycommand
using GalaSoft.MvvmLight.Command;    //relaycommand
using GalaSoft.MvvmLight.Messaging;  //message
using CalbeVo.Diagnostic;         //logs
using SchemaDentaireVectoriel.ViewModel;
using System;
using System.Collections;
using System.Collections.Generic;    //list
using System.Collections.ObjectModel;//various
using System.Linq;                   //Linq
using System.Reflection;
using BridgeToolLib.ViewModel;
using static AssistantBiblioCCAMLib.Converters.DentsToStringConverter;
using Acte = AssistantBiblioCCAMLib.Models.Acte;
using SchemaDentaireZoneSelector;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaTro.ElviMex.AMCPyx;
using GalaSoft.MvvmLight.Threading;

namespace AssistantBiblioCCAMLib.ViewModel
{
    /// <summary>
    /// Implements IDisposable to drop its messenger registrations. A caller that discards an
    /// instance should call Dispose, otherwise the handlers registered in the first constructor are
    /// never unregistered.
    /// </summary>
    public class ChoixPraticienViewModel : ViewModelBase, IChoixPraticien, IDisposable
    {
        #region Données CCAM

        public int? IDFamille { get => _IDFamille; set => Set(ref _IDFamille, value); }
        public int? IDSousFamille { get => _IDSousFamille; set => Set(ref _IDSousFamille, value); }
        public string SFColor { get => _SFColor; set => Set(ref _SFColor, value); }

        public string LibelleFamille { get => _LibelleFamille; set => Set(ref _LibelleFamille, value); }

        public string LibelleSFamille { get => _LibelleSFamille; set => Set(ref _LibelleSFamille, value); }

        public ObservableCollection<ActeViewModel> Actes { get => _Actes; set => Set(ref _Actes, value); }

        public bool FromCyvelixParam { get => _FromCyvelixParam; set => Set(ref _FromCyvelixParam, value); }

        /// <summary>
        /// FromCyvelixParamHN widens multiplication. It lets AllowMultiplicationActe and the
        /// second-choice buffer action apply even when the criteria forbid demultiplication. It
        /// also makes activation open tooth selection when no teeth are typed.
        /// </summary>
        public bool FromCyvelixParamHN { get => _FromCyvelixParamHN; set => Set(ref _FromCyvelixParamHN, value); }
        private bool _FromCyvelixParam;
        private bool _FromCyvelixParamHN;
        public string _SFColor = string.Empty;
        private string _LibelleFamille = string.Empty;
        private string _LibelleSFamille = string.Empty;
        private ObservableCollection<ActeViewModel> _Actes = new ObservableCollection<ActeViewModel>();
        private bool _AuthoSupp = true;
        /// <summary>
        /// DateSoin starts at DateTime.MinValue and is passed unchanged to every data-access lookup
        /// and to the base-security request, so the lookups run with whatever value it holds at the
        /// time.
        /// </summary>
        private DateTime _DateSoin = DateTime.MinValue;

        #endregion


        #region Données de contrôle des vues

        private string _RaisonNonValidite = string.Empty;

        /// <summary>
        /// Index into Actes. A value of -1 means no act is chosen, and CheckValeursConditionsAsync,
        /// IsObservation and LoadChoixPratContentAsync all treat it that way.
        /// </summary>
        private int _IndexActeSelection = -1;

        private string _DentsSelectionTamponStr = string.Empty;
        /// <summary>
        /// Buffered tooth selection from an external pick, kept apart from Dents until
        /// ApplySelectionTamponAsync or DuplicateActeUnitaireCommand applies it.
        /// </summary>
        private List<int> _DentsSelectionTampon = new List<int>();

        private ObservableCollection<ElementRechercheActe> _ActesAssoParents = new ObservableCollection<ElementRechercheActe>();
        private string teststr = "Lorem ipsum dolor sit amet, consectetur adipiscing elit. Nullam consequat faucibus erat, eu pharetra felis auctor ac. In euismod purus eros, quis viverra diam ornare.";

        private ObservableCollection<ElementRechercheActe> _ActesAssoEnfants = new ObservableCollection<ElementRechercheActe>();

        private ObservableCollection<ElementRechercheActe> _ActesAssoSelection = new ObservableCollection<ElementRechercheActe>();

        private ObservableCollection<ChoixPratActeComplementaire> _ActesComplementaires = new ObservableCollection<ChoixPratActeComplementaire>();

        public ObservableCollection<CritereViewModel> _CriteresActeSelection = new ObservableCollection<CritereViewModel>();
        private DecisionViewModel _ActeDetermine = new DecisionViewModel();

        private ObservableCollection<ActeParamViewModel> _ActesCyvelix = new ObservableCollection<ActeParamViewModel>();

        /// <summary>
        /// Default tooth for the graph-code editor. CheckConfCodeGraphique replaces it with a tooth
        /// built from the first selected tooth whenever the entry's graph code is editable.
        /// </summary>
        private SchemaDentaireVectoriel.Model.Dent _DentCodeGraphique = new SchemaDentaireVectoriel.Model.Dent() { Numero = 11, AfficheOcclusale = true };

        /// <summary>
        /// References listed here sort ahead of the others when CheckValeursConditionsAsync orders
        /// the loaded entries. The comparison uses the trimmed RefActe of each entry.
        /// </summary>
        public List<string> PrefsActesCyvelix { get; set; } = new List<string>();

        private int _IndexActeCyvelixSelection = -1;

        private string _LibelleObservation = string.Empty;

        /// <summary>
        /// Semicolon-terminated zone strings for the current selection, rebuilt together with
        /// Dents. ActeControlePreliminaire and IsValCompatibleDentsSelection split it on ';' and
        /// drop empty parts, so an empty value means no zones.
        /// </summary>
        public string Zones { get; set; } = string.Empty;
        #endregion


        #region données contrôle sélection dent

        private ObservableCollection<int> _Dents = new ObservableCollection<int>();

        private string _DentsStr = string.Empty;


        #endregion
        #region données Special Action

        /// <summary>
        /// When true, the first decision on a special-action act runs InvokeSpecialActionCommand
        /// automatically. A full run of CheckValeursConditionsAsync sets it back to false at its
        /// end.
        /// </summary>
        public bool AutoInvokeAction { get; set; } = true;
        private ObservableCollection<SpecialActionActeResultVisualizationViewModel> _SpecialActionResultContent = new ObservableCollection<SpecialActionActeResultVisualizationViewModel>();
        private ObservableCollection<PanierDeSoin> _SpecialActionResultPaniers = new ObservableCollection<PanierDeSoin>();
        private ObservableCollection<FlagIndicateur> _SpecialActionResultIndicateurs = new ObservableCollection<FlagIndicateur>();
        #endregion
        #region données association
        /// <summary>
        /// Decision codes of the basket that ChangePanierCommand is cycling through.
        /// ActePanierIndex points at the code tried last.
        /// </summary>
        private List<string> ActesPanier { get; set; } = new List<string>();
        /// <summary>
        /// Last basket other than Aucun seen before a decision change. It is compared with the new
        /// decision's basket to decide whether the basket indicator blinks.
        /// </summary>
        private PanierDeSoin _PanierSave = PanierDeSoin.Aucun;
        #endregion
        #region constructeurs
        /// <summary>
        /// Base constructor that the other two chain to. It only stores the dependencies, creates a
        /// fresh Identifier and registers three messenger handlers. Each handler uses the context
        /// name as token, so instances in other contexts are never reached.
        /// </summary>
        public ChoixPraticienViewModel(ILogManager logger, IDataAccess dataAccess, IContext context, IAssistantSettingsAccessService settingsAccessService)
        {
            _logger = logger;
            _dataAccess = dataAccess;
            _context = context;
            _settingsService = settingsAccessService;
            Actes = new ObservableCollection<ActeViewModel>();

            // Identifier tags the diagram messages that SendCodeGraph sends, so receivers can tell
            // which choice sent them.
            Identifier = Guid.NewGuid();

            // Key presses are forwarded only when addressed to choice panels and only to the
            // active instance, so several choices in one context do not all react to the same key.
            MessengerInstance.Register<KeyPressedNotificationMessage>(this, _context.ContextName, x =>
            {
                if (x.Notification == MvvmMessengerHelper.KEYPRESSED && x.Destination == KeyPressedNotificationMessage.KeyDestination.ChoixPraticien)
                {
                    if (EstActif)
                        KeyPressedCommand.Execute(x.key);
                }
            });

            MessengerInstance.Register<NotificationMessage>(this, _context.ContextName, x =>
            {
                if (x.Notification == MvvmMessengerHelper.TOTAL_TARIF_BRIDGE_CHANGE)
                {
                    NotifySpecialActionPropertyChanged();
                }
            });

            // SET_TARIF_OPPOSABLE switches the amount to the selected entry's CCAM amount when
            // true and to its adult amount when false. With no selected entry the amount becomes
            // zero. It bypasses UpdateMontantActeCyvelixSelection, so no ceiling cap is applied
            // here.
            MessengerInstance.Register<NotificationMessage<bool>>(this, _context.ContextName, x =>
            {
                if (x.Notification == MvvmMessengerHelper.SET_TARIF_OPPOSABLE)
                {
                    if (ActeCyvelixSelection != null)
                        MontantActeCyvelixSelection = x.Content ? ActeCyvelixSelection.MontantActeCCAM : ActeCyvelixSelection.MontantAdulte;
                    else
                        MontantActeCyvelixSelection = decimal.Zero;
                }
            });
        }

        /// <summary>
        /// Optional family and sub-family prefill. A null argument leaves the matching properties
        /// at their defaults, because FillFamBase and FillSFamBase return false without changing
        /// anything.
        /// </summary>
        public ChoixPraticienViewModel(ILogManager logger, IDataAccess dataAccess, IContext context, IAssistantSettingsAccessService settingsAccessService, Famille FamBase = null, SousFamille SFamBase = null) : this(logger, dataAccess, context, settingsAccessService)
        {
            FillFamBase(FamBase);
            FillSFamBase(SFamBase);
        }

        /// <summary>
        /// Builds a copy of origin by reflection. Every public property with a setter, except
        /// Actes, is assigned from origin through its setter. Setter side effects, such as
        /// selecting the first ActesCyvelix entry or updating validity and basket, therefore run
        /// during the copy, in the order reflection returns the properties. The acts are added one
        /// by one and are the same ActeViewModel objects as in origin.
        /// </summary>
        public ChoixPraticienViewModel(ChoixPraticienViewModel origin, ILogManager logger, IDataAccess dataAccess, IContext context, IAssistantSettingsAccessService settingsAccessService) : this(logger, dataAccess, context, settingsAccessService)
        {
            // i holds the position of the property being copied, so the error log can show where
            // the copy stopped. Properties after that point keep this instance's defaults.
            int i = -1;
            try
            {
                foreach (var piBO in origin.Actes)
                {
                    Actes.Add(piBO);
                }
                var baseProperties = GetType().GetProperties();
                foreach (var pi in baseProperties)
                {
                    i = baseProperties.ToList().IndexOf(pi);
                    // Properties without a public setter, such as the computed flags, are skipped.
                    // Their values follow from the copied state.
                    if (pi.GetSetMethod() != null && pi.Name != "Actes")
                    {
                        // si c'est un type pas string mais une liste : deepCopy
                        if (pi.PropertyType != typeof(string) && pi.PropertyType.GetInterfaces().Any(
                            t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IList<>)))
                        {
                            // A new list of the property's declared type is created, so origin and
                            // the copy do not share the list object. Activator.CreateInstance
                            // needs that type to have a public parameterless constructor.
                            IList listeToCopy = (IList)Activator.CreateInstance(pi.PropertyType);

                            foreach (var pic in (IList)pi.GetValue(origin))
                            {
                                // Criteria are rebuilt rather than shared, because each
                                // CritereViewModel points back to its parent choice. Elements of
                                // every other list are added as the same objects.
                                if (pi.Name.Equals("CriteresActeSelection"))
                                {
                                    CritereViewModel critereVM = new CritereViewModel(this, logger, context);
                                    PropertyInfo[] critPropInfo = pic.GetType().GetProperties();
                                    foreach (var term in critPropInfo)
                                    {
                                        // ValeursPossibles gets a fresh collection filled with
                                        // DeepCopy of each value, so selecting values in the copy
                                        // does not select them in origin.
                                        if (term.Name == "ValeursPossibles")
                                        {
                                            term.SetValue(critereVM, new ObservableCollection<CriterePossibleValeurViewModel>());
                                            foreach (var valC in term.GetValue(pic) as IList<CriterePossibleValeurViewModel>)
                                            {
                                                (term.GetValue(critereVM) as IList<CriterePossibleValeurViewModel>).Add(valC.DeepCopy());
                                            }
                                        }
                                        else
                                        {
                                            // ParentVM is pointed at the new choice instead of
                                            // origin.
                                            if (term.Name == "ParentVM")
                                            {
                                                term.SetValue(critereVM, this);
                                            }
                                            else
                                            {
                                                // Every other settable criterion property is
                                                // assigned from the source criterion as it is, so
                                                // reference-type values end up shared between the
                                                // two criteria.
                                                if (term.GetSetMethod() != null)
                                                {
                                                    var val = term.GetValue(pic);
                                                    term.SetValue(critereVM, val);
                                                }
                                            }

                                        }
                                    }
                                    listeToCopy.Add(critereVM);
                                }
                                else
                                    listeToCopy.Add(pic);
                            }
                            pi.SetValue(this, listeToCopy);
                        }
                        else
                        {
                            // Scalars, strings and single objects are assigned through the setter.
                            // Object references such as ActeSelection or ActeDetermine end up
                            // shared with origin.
                            var val = pi.GetValue(origin);
                            pi.SetValue(this, val);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged instead of thrown, so a partly copied choice is still
                // returned to the caller.
                _logger?.Error($"ChoixPraticienViewModel - Constructor - Propriété num : {i}", ex);
            }
        }

        ~ChoixPraticienViewModel()
        {

        }
        /// <summary>
        /// Unregisters the three handlers that the base constructor registered, using the same
        /// context token. SchemaDVM is cleared first.
        /// </summary>
        public void Dispose()
        {
            if (SchemaDVM != null)
                SchemaDVM = null;

            MessengerInstance.Unregister<KeyPressedNotificationMessage>(this, _context.ContextName);
            MessengerInstance.Unregister<NotificationMessage>(this, _context.ContextName);
            MessengerInstance.Unregister<NotificationMessage<bool>>(this, _context.ContextName);
        }
        #endregion

        #region properties
        public readonly Guid? Identifier;
        public bool Indetermine { get => _indetermine; set => Set(ref _indetermine, value); }

        private readonly ILogManager _logger;
        private readonly IDataAccess _dataAccess;

        private readonly IContext _context;
        private readonly IAssistantSettingsAccessService _settingsService;
        private bool Reset = false;

        private int? _IDFamille = null;
        private int? _IDSousFamille = null;

        private bool _indetermine;
        private bool _EnableEmbeddedToothSelection;
        private SchemaDentaireVectoriel.ViewModel.SchemaDentaireViewModel _SchemaDVM;
        private bool _ShowEmbeddedSmartCCAM;
        private bool _AfficherActesCompQuandInactif;
        private bool _EstActif;
        private bool _JustInserted;
        private bool _expended;
        private bool _DecisionPrise;
        private bool _ChoixValide;
        private ActeViewModel _ActeSelection;
        private bool _ActesCompExist;
        private bool _IsBitewing;
        private bool _SelectionDentsExterne;
        private bool _WaitingForSelection;
        private bool _estActesAssoSelectionDent;
        private bool _CanConfigCodeGraph;
        private ActeParamViewModel _ActeCyvelixSelection;
        private decimal _MontantActeCyvelixSelection;
        private string _WarningMontant;
        private bool _IsSpecial;
        private SpecialActionType? _SpecialAction;
        private string _SpecialActionText;
        private object _SpecialActionResult;
        private bool _IsFocused;
        private ObservableCollection<PanierDeSoin> _PaniersDisponibles;
        private bool _BlinkingPanier;
        private bool BlockCritereActivationCommand;

        private double _PopupSCUpOffset = 0d;
        public double PopupSCUpOffset { get => _PopupSCUpOffset; set => Set(ref _PopupSCUpOffset, value); }

        private double _PopupSCDownOffset = 0d;
        public double PopupSCDownOffset { get => _PopupSCDownOffset; set => Set(ref _PopupSCDownOffset, value); }

        /// <summary>
        /// Moves both offsets up by one and back again. Each setter changes its value twice, so
        /// bindings get two change notifications while the final offsets equal the starting ones.
        /// For example, offsets 0 and 12 go to 1 and 13, then back to 0 and 12.
        /// </summary>
        public void UpdatePopupOffsets()
        {
            var upVal = PopupSCUpOffset;
            var downVal = PopupSCDownOffset;
            var correction = 1.0d;
            PopupSCUpOffset = upVal + correction;
            PopupSCDownOffset = downVal + correction;
            PopupSCUpOffset = upVal;
            PopupSCDownOffset = downVal;
        }

        public bool EnableEmbeddedToothSelection
        {
            get => _EnableEmbeddedToothSelection; set => Set(ref _EnableEmbeddedToothSelection, value);
        }

        public SchemaDentaireVectoriel.ViewModel.SchemaDentaireViewModel SchemaDVM { get => _SchemaDVM; set => Set(ref _SchemaDVM, value); }

        public bool ShowEmbeddedSmartCCAM
        {
            get => _ShowEmbeddedSmartCCAM; set => Set(ref _ShowEmbeddedSmartCCAM, value);
        }

        public bool AfficherActesCompQuandInactif { get => _AfficherActesCompQuandInactif; set => Set(ref _AfficherActesCompQuandInactif, value); }

        public bool AuthoSupp { get => _AuthoSupp; set => Set(ref _AuthoSupp, value); }

        private bool? _ActiveLogsPlus = null;
        /// <summary>
        /// Reads the ActiveLogsPlus setting once and caches it. If reading the setting throws,
        /// extra logging stays off for the life of the instance.
        /// </summary>
        private bool ActiveLogsPlus { get { if (!_ActiveLogsPlus.HasValue) { try { _ActiveLogsPlus = AssistantBiblioCCAMLib.Properties.Settings.Default.ActiveLogsPlus; } catch { _ActiveLogsPlus = false; } } return _ActiveLogsPlus.Value; } }


        public bool EstActif
        {
            get => _EstActif;

            // Activation work runs only when the value actually changes to true. Associations are
            // requested and the current teeth are sent to the diagram. If DentsStr is blank and
            // the act needs teeth, or FromCyvelixParamHN is set, the diagram switches to multiple
            // selection. Expended is assigned on every call, even when EstActif did not change.
            set
            {
                if (Set<bool>(ref _EstActif, value))
                {
                    if (value)
                    {
                        CheckAssociations();
                        SendDentsSelection();
                        if (string.IsNullOrWhiteSpace(DentsStr))
                        {
                            if (FromCyvelixParamHN || (ActeSelection != null && ActeSelection.RelationDents))
                            {
                                SendSelectionMode(true);
                            }
                        }
                    }
                }
                Expended = _EstActif;
            }
        }

        public bool JustInserted { get => _JustInserted; set => Set<bool>(ref _JustInserted, value); }

        public DateTime DateSoin { get => _DateSoin; set => Set<DateTime>(ref _DateSoin, value); }
        /// <summary>
        /// Expended runs UpdateActiveElements only when its value changes, so repeated assignments
        /// from EstActif do nothing.
        /// </summary>
        public bool Expended { get => _expended; set { if (Set<bool>(ref _expended, value)) { UpdateActiveElements(); } } }
        public bool DecisionPrise { get => _DecisionPrise; set => Set<bool>(ref _DecisionPrise, value); }

        /// <summary>
        /// Marking the choice invalid sets IndexActeCyvelixSelection to -1, which also clears
        /// ActeCyvelixSelection and the amount.
        /// </summary>
        public bool ChoixValide
        {
            get => _ChoixValide; set
            {
                Set<bool>(ref _ChoixValide, value);
                if (!value)
                    IndexActeCyvelixSelection = -1;
            }
        }

        /// <summary>
        /// Every assignment recomputes ChoixValide: the choice is valid when the selected act is an
        /// observation or the reason is empty. For example, setting a tooth-count message on an
        /// ordinary act makes ChoixValide false, which also clears the selected entry.
        /// </summary>
        public string RaisonNonValidite { get => _RaisonNonValidite; set { Set(ref _RaisonNonValidite, value); ChoixValide = IsObservation || string.IsNullOrEmpty(value); } }

        public int IndexActeSelection { get => _IndexActeSelection; set => Set(ref _IndexActeSelection, value); }

        public ActeViewModel ActeSelection { get => _ActeSelection; set => Set<ActeViewModel>(ref _ActeSelection, value); }

        public bool ActesCompExist { get => _ActesCompExist; set => Set(ref _ActesCompExist, value); }

        public bool IsBitewing { get => _IsBitewing; set => Set(ref _IsBitewing, value); }

        public string DentsSelectionTamponStr { get => _DentsSelectionTamponStr; set => Set(ref _DentsSelectionTamponStr, value); }

        /// <summary>
        /// Only replacing the list runs this setter. Items added to the existing list neither
        /// reformat DentsSelectionTamponStr nor refresh the five dependent flags.
        /// </summary>
        public List<int> DentsSelectionTampon { get => _DentsSelectionTampon; set { if (Set(ref _DentsSelectionTampon, value)) { DentsSelectionTamponStr = GetFormatedDentsStrFromList(_DentsSelectionTampon); RaisePropertyChanged(() => this.CanAutoDemultiplicate); RaisePropertyChanged(() => this.IsSelectionTamponMultiSelection); RaisePropertyChanged(() => this.CanAddTamponSingle); RaisePropertyChanged(() => this.CanAddTamponDemultiplicateSecondChoice); RaisePropertyChanged(() => this.CanAddTamponDemultiplicateAuto); } } }

        /// <summary>
        /// True when the buffer holds two or more teeth.
        /// </summary>
        public bool IsSelectionTamponMultiSelection => DentsSelectionTampon.Count() > 1;

        public bool SelectionDentsExterne { get => _SelectionDentsExterne; set => Set(ref _SelectionDentsExterne, value); }

        public bool WaitingForSelection { get => _WaitingForSelection; set => Set(ref _WaitingForSelection, value); }

        public ObservableCollection<ElementRechercheActe> ActesAssoParents
        {
            get => _ActesAssoParents;

            set => Set(ref _ActesAssoParents, value);
        }

        public string TestStr
        {
            get { return teststr; }

            set { Set(ref teststr, value); }
        }

        public ObservableCollection<ElementRechercheActe> ActesAssoEnfants
        {
            get => _ActesAssoEnfants;

            set => Set(ref _ActesAssoEnfants, value);
        }

        public bool EstActesAssoSelectionDent
        {
            get => _estActesAssoSelectionDent;

            set => Set(ref _estActesAssoSelectionDent, value);
        }

        public ObservableCollection<ElementRechercheActe> ActesAssoSelection
        {
            get => _ActesAssoSelection;

            set => Set(ref _ActesAssoSelection, value);
        }

        public ObservableCollection<ChoixPratActeComplementaire> ActesComplementaires
        {
            get => _ActesComplementaires;

            // ActesCompExist is recomputed on every assignment, even when the same collection is
            // assigned again.
            set { Set(ref _ActesComplementaires, value); ActesCompExist = _ActesComplementaires.Count > 0; }
        }

        public ObservableCollection<CritereViewModel> CriteresActeSelection
        {
            get => _CriteresActeSelection;
            set
            {
                Set(ref _CriteresActeSelection, value);
                // CheckCriteresVisibilite runs on every assignment, even when Set found the same
                // collection.
                this.CheckCriteresVisibilite();
            }
        }

        public DecisionViewModel ActeDetermine
        {
            get => _ActeDetermine;

            // The new decision is accepted only when its code differs from the current one, or
            // when the current decision carries a basket. value must not be null, since its Code
            // is read. Accepting it recomputes DecisionPrise and empties ActesComplementaires, so
            // complementary acts must be added after this assignment. For example, assigning an
            // empty decision while the current one is already empty with basket Aucun is ignored.
            set
            {
                if (string.Compare(value.Code, _ActeDetermine.Code) != 0 || _ActeDetermine.PanierDeSoin != PanierDeSoin.Aucun)
                {
                    Set(ref _ActeDetermine, value);
                    DecisionPrise = !string.IsNullOrEmpty(_ActeDetermine.Code);
                    ActesComplementaires = new ObservableCollection<ChoixPratActeComplementaire>();
                }
                // Basket notifications are raised even when the value was rejected.
                RaisePropertyChangedPanier();
            }
        }

        public ObservableCollection<ActeParamViewModel> ActesCyvelix
        {
            get => _ActesCyvelix;
            // A notification is raised even when the same collection is assigned again, so changes
            // made to it in place show up. A non-empty list selects its first entry, which runs
            // the whole IndexActeCyvelixSelection chain.
            set
            {
                bool listeChanged = Set(ref _ActesCyvelix, value);
                if (!listeChanged)
                    RaisePropertyChanged(() => ActesCyvelix);

                if (_ActesCyvelix.Count > 0)
                {
                    IndexActeCyvelixSelection = 0;
                    if (listeChanged) UpdateMontantActeCyvelixSelection();
                }
                RaisePropertyChanged(() => NbActesCyvelix);
            }
        }

        public bool CanConfigCodeGraph { get => _CanConfigCodeGraph; set => Set(ref _CanConfigCodeGraph, value); }

        public SchemaDentaireVectoriel.Model.Dent DentCodeGraphique
        {
            get => _DentCodeGraphique;

            set => Set(ref _DentCodeGraphique, value);
        }

        public int IndexActeCyvelixSelection
        {
            get => _IndexActeCyvelixSelection;
            // The index must be -1 or a valid position in ActesCyvelix. The amount is recomputed
            // only when the index changes, but the graph code and the basket are always refreshed.
            set
            {
                bool IdxChanged = Set(ref _IndexActeCyvelixSelection, value);

                ActeCyvelixSelection = _IndexActeCyvelixSelection >= 0 ? ActesCyvelix[_IndexActeCyvelixSelection] : null;

                if (IdxChanged) UpdateMontantActeCyvelixSelection();

                CheckConfCodeGraphique();
                SendCodeGraph();
                RaisePropertyChangedPanier();
            }
        }

        public ActeParamViewModel ActeCyvelixSelection
        {
            get => _ActeCyvelixSelection;
            // Only a real change to a non-null, non-NGAP entry updates the decided basket. A
            // Sante100 ceiling maps to Sante100. A Modere ceiling, or a code listed in
            // BridgesPanierModere, maps to Modere. A code in BridgesPanierLibre maps to Libre. Any
            // other entry leaves the basket unchanged. The basket is written into the existing
            // ActeDetermine object, so the ActeDetermine setter and its reset of complementary
            // acts do not run.
            set
            {
                if (Set(ref _ActeCyvelixSelection, value) && _ActeCyvelixSelection != null && !_ActeCyvelixSelection.EstNGAP)
                {
                    if (_ActeCyvelixSelection.PyxPanier == PanierDeSoinPlafond.Sante100)
                        ActeDetermine.PanierDeSoin = PanierDeSoin.Sante100;
                    else if (ActeCyvelixSelection.PyxPanier == PanierDeSoinPlafond.Modere || ABCLibMainVM.BridgesPanierModere.Contains(ActeCyvelixSelection.CodeCCAM))
                        ActeDetermine.PanierDeSoin = PanierDeSoin.Modere;
                    else if (ABCLibMainVM.BridgesPanierLibre.Contains(ActeCyvelixSelection.CodeCCAM))
                        ActeDetermine.PanierDeSoin = PanierDeSoin.Libre;

                    RaisePropertyChangedPanier();
                }
            }
        }

        public decimal MontantActeCyvelixSelection
        {
            get => _MontantActeCyvelixSelection;

            set
            {
                // IsWarningMontant is re-raised only when the amount actually changes.
                // RemboursementSpecifiqueChangeCommand re-raises it for other causes.
                if (Set(ref _MontantActeCyvelixSelection, value))
                    RaisePropertyChanged(() => this.IsWarningMontant);
            }
        }

        public string WarningMontant { get => _WarningMontant; set => Set(ref _WarningMontant, value); }

        /// <summary>
        /// Evaluated on each read, and writes WarningMontant as a side effect, so the message is
        /// current only after a read that returned true. No warning is possible when ceilings are
        /// disabled in the context, the index is out of range, or the entry is flagged
        /// NonRemboursable.
        /// </summary>
        public bool IsWarningMontant
        {
            get
            {
                if (!_context.IsDesactivePlafond &&
                    _IndexActeCyvelixSelection >= 0 && _IndexActeCyvelixSelection < ActesCyvelix.Count &&
                    ActesCyvelix[_IndexActeCyvelixSelection].Indicateur != FlagIndicateur.NonRemboursable)
                {
                    // The ceiling check applies only from a fixed day onward and only when the
                    // entry has a positive ceiling. For example, a ceiling of 500 with an amount
                    // of 550 gives the ceiling message. A ceiling of 0 skips straight to the base
                    // check.
                    if (DateTime.Now.Date >= new DateTime(2019, 4, 1) && ActesCyvelix[_IndexActeCyvelixSelection].MontantPlafond > decimal.Zero && _MontantActeCyvelixSelection > ActesCyvelix[_IndexActeCyvelixSelection].MontantPlafond)
                    {
                        WarningMontant = $"Dépassement du plafond : {ActesCyvelix[_IndexActeCyvelixSelection].MontantPlafond.ToString("C")}";
                        return true;
                    }

                    // An amount below a positive CCAM amount warns, for example an amount of 25
                    // against a base of 30. When both checks would apply, the ceiling message wins
                    // because that check returns first.
                    if (ActesCyvelix[_IndexActeCyvelixSelection].MontantActeCCAM > decimal.Zero && _MontantActeCyvelixSelection < ActesCyvelix[_IndexActeCyvelixSelection].MontantActeCCAM)
                    {
                        WarningMontant = $"Inférieur à la base sécu : {ActesCyvelix[_IndexActeCyvelixSelection].MontantActeCCAM.ToString("C")}";
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsDesactivePlafond => _context.IsDesactivePlafond;

        public int NbActesCyvelix => ActesCyvelix == null ? 0 : ActesCyvelix.Count;

        public string LibelleObservation { get => _LibelleObservation; set => Set(ref _LibelleObservation, value); }

        /// <summary>
        /// An act is an observation when its direct decision code equals OBSERVATION_CODE. With no
        /// selected act this is false. IndexActeSelection must be below Actes.Count whenever it is
        /// not negative.
        /// </summary>
        public bool IsObservation => _IndexActeSelection >= 0 ? Actes[_IndexActeSelection].RefActe.ActeDirect?.Code == ABCLibMainVM.OBSERVATION_CODE : false;

        public bool FullZoneSelection { get; set; }
        public ObservableCollection<int> Dents
        {
            get => _Dents;
            // Side effects run only when a different collection instance is assigned. Add or
            // Remove on the current collection triggers none of them, so callers replace the
            // collection, as ApplyDentSelectionAsync does.
            set
            {
                if (Set<ObservableCollection<int>>(ref _Dents, value))
                {
                    RaisePropertyChanged(() => AllowMultiplicationActe);
                    CheckConfCodeGraphique();
                    SendCodeGraph();
                    CheckPaniersDisponibles();
                }
            }
        }

        public bool SelectionSurImplant { get; set; }

        public string DentsStr { get => _DentsStr; set => Set(ref _DentsStr, value); }

        public uint NumSoinsBase { get; set; }

        public bool IsSpecial { get => _IsSpecial; set => Set(ref _IsSpecial, value); }

        public SpecialActionType? SpecialAction
        {
            get => _SpecialAction;

            set
            {
                if (Set(ref _SpecialAction, value))
                    IsSpecial = _SpecialAction != null;
            }
        }

        public string SpecialActionText { get => _SpecialActionText; set => Set(ref _SpecialActionText, value); }

        public object SpecialActionResult { get => _SpecialActionResult; set => Set(ref _SpecialActionResult, value); }

        public ObservableCollection<SpecialActionActeResultVisualizationViewModel> SpecialActionResultContent
        {
            get => _SpecialActionResultContent;

            set => Set(ref _SpecialActionResultContent, value);
        }
        public ObservableCollection<PanierDeSoin> SpecialActionResultPaniers
        {
            get => _SpecialActionResultPaniers;

            set => Set(ref _SpecialActionResultPaniers, value);
        }
        public ObservableCollection<FlagIndicateur> SpecialActionResultIndicateurs
        {
            get => _SpecialActionResultIndicateurs;

            set => Set(ref _SpecialActionResultIndicateurs, value);
        }

        /// <summary>
        /// Null when the result collection is null, otherwise the sum of the tarifs, which is 0 for
        /// an empty collection.
        /// </summary>
        public double? TotalTarif => _SpecialActionResultContent?.Sum(x => x.Tarif);

        public bool IsFocused { get => _IsFocused; set => Set(ref _IsFocused, value); }
        /// <summary>
        /// Uses the buffered selection when it holds teeth. Otherwise CheckDemultiplicate falls
        /// back to Dents.
        /// </summary>
        public bool CanDemultiplicate => CheckDemultiplicate(DentsSelectionTampon.Count() > 0 ? DentsSelectionTampon : null);
        /// <summary>
        /// Multiplying the act needs at least two selected teeth, plus either criteria that allow
        /// demultiplication or FromCyvelixParamHN.
        /// </summary>
        public bool AllowMultiplicationActe => (CheckDemultiplicate() || FromCyvelixParamHN) && Dents.Count > 1;
        public bool CanAutoDemultiplicate => CanDemultiplicate && (_settingsService?.AjoutDemultiplicateActe ?? false);
        /// <summary>
        /// The three buffer actions split the cases. Single add applies when the buffer is not a
        /// multi-selection or automatic demultiplication is unavailable. Second choice applies to a
        /// multi-selection that can be split with the setting off, or cannot be split while
        /// FromCyvelixParamHN is set. Automatic applies to a splittable multi-selection with the
        /// setting on. For example, three splittable buffered teeth with the setting on allow only
        /// the automatic action.
        /// </summary>
        public bool CanAddTamponSingle => !IsSelectionTamponMultiSelection || !CanAutoDemultiplicate;
        public bool CanAddTamponDemultiplicateSecondChoice => IsSelectionTamponMultiSelection && (CanDemultiplicate && !(_settingsService?.AjoutDemultiplicateActe ?? false) || !CanDemultiplicate && FromCyvelixParamHN);
        public bool CanAddTamponDemultiplicateAuto => IsSelectionTamponMultiSelection && CanAutoDemultiplicate;
        #endregion

        #region Panier
        /// <summary>
        /// Resolution order: a selected entry with a CSS ceiling gives CSS. With no selected entry,
        /// the ceiling table is queried for the decision code, patient status and care date, and a
        /// CSS ceiling gives CSS. Otherwise the decision's own basket is returned. The query runs
        /// on every read, so each PanierCourant or DisplayPanier notification can reach the data
        /// layer.
        /// </summary>
        public PanierDeSoin PanierCourant
        {
            get
            {
                if (ActeDetermine != null)
                {
                    if (ActeCyvelixSelection != null && ActeCyvelixSelection.PyxPanier == PanierDeSoinPlafond.CSS)
                        return PanierDeSoin.CSS;
                    else if (ActeCyvelixSelection == null)
                    {
                        CeilingCcamCode plafond = _dataAccess.GetPlafondConventionActe(ActeDetermine.Code, _context.PatientStatus, DateSoin);
                        if (plafond != null && plafond.Panier == PanierDeSoinPlafond.CSS)
                            return PanierDeSoin.CSS;
                    }

                    return ActeDetermine.PanierDeSoin;
                }
                return PanierDeSoin.Aucun;
            }
        }

        public bool DisplayPanier => PanierCourant != PanierDeSoin.Aucun;

        public ObservableCollection<PanierDeSoin> PaniersDisponibles { get => _PaniersDisponibles; set => Set(ref _PaniersDisponibles, value); }

        public bool BlinkingPanier { get => _BlinkingPanier; set => Set(ref _BlinkingPanier, value); }

        public PanierDeSoin PanierSave { get => _PanierSave; set => Set(ref _PanierSave, value); }

        #endregion

        #region mehthods

        #region general and inits
        /// <summary>
        /// The flag is cleared first, so it stays false when no entry is selected, the graph code
        /// is not editable, or no tooth is selected. When all three hold, a standalone editable
        /// tooth is built from the first tooth in Dents. It carries one act with the entry's graph
        /// code, colour and face flags, and becomes DentCodeGraphique.
        /// </summary>
        public void CheckConfCodeGraphique()
        {
            CanConfigCodeGraph = false;
            if (ActeCyvelixSelection == null) return;

            // The numeric graph code is converted through its string form into the diagram's
            // CodeGraphique enum, then checked against CodesEditables.
            if (Enum.TryParse(ActeCyvelixSelection.CodeGraphique.ToString(), out SchemaDentaireVectoriel.UserControls.CodeGraphique codeGraph) && SchemaDentaireVectoriel.Model.DentActe.CodesEditables.Contains(codeGraph)
                && Dents.Count() > 0)
            {
                var dent = new SchemaDentaireVectoriel.Model.Dent() { AfficheOcclusale = true, Numero = Dents.First(), StandAlone = true, Editable = true };
                dent.ActesAffiches.Add(new SchemaDentaireVectoriel.Model.DentActe(dent, ActeCyvelixSelection.CodeGraphique, true) { Couleur = ActeCyvelixSelection.Couleur, FlagsFaceIndicateurs = ActeCyvelixSelection.FlagsFaceCouronneRacine, StandAlone = true });
                DentCodeGraphique = dent;
                CanConfigCodeGraph = true;
            }
        }


        /// <summary>
        /// Set after a wipe-out message and cleared after a real update, so consecutive empty
        /// states send only one wipe-out.
        /// </summary>
        private bool GraphCleared { get; set; }
        /// <summary>
        /// Sends this choice's planned care to the diagram. Without a special action, an empty
        /// tooth list or a missing entry clears this sender's care instead. Otherwise the message
        /// carries one care item per drawn tooth and is tagged with Identifier.
        /// </summary>
        public void SendCodeGraph()
        {
            if (!IsSpecial && (Dents.Count == 0 || ActeCyvelixSelection == null))
            {
                if (!GraphCleared)
                {
                    MessengerInstance.Send(new SchemaDentaireVectoriel.ViewModel.SchemaDMessageArgs(SchemaDMessengerAction.WipeoutSoins) { SenderIdentifier = Identifier }, _context.ContextName);
                    GraphCleared = true;
                }
                return;
            }

            var messageContent = new SchemaDentaireVectoriel.ViewModel.SchemaDMessageArgs(SchemaDMessengerAction.UpdatePatientSoins) { SenderIdentifier = Identifier };

            // For a bridge configuration the drawn care comes from the bridge result, not from
            // Dents. Any other special action sends an update with no care items.
            if (IsSpecial)
            {
                if (SpecialAction == SpecialActionType.ConfigurerBridge && SpecialActionResult is List<BridgeValidationContent> bridgeL)
                {
                    bridgeL.ForEach(bridge =>
                    {
                        // Care numbers restart from NumSoinsBase for each bridge and go up by one
                        // per act inside it. With a base of 4, a bridge of two acts uses 5 and 6.
                        uint iSoin = NumSoinsBase;
                        bridge.Actes.ForEach(actebridge =>
                        {
                            iSoin++;

                            // Base acts are drawn tooth by tooth. Pillar teeth get one graph code
                            // and the other teeth another. The colour depends on the tooth
                            // material and on the bridge's counts of ceramic and metal elements.
                            if (actebridge.EstBase)
                            {
                                string defCouleur2Metal = "#C0C0C0";
                                string defCouleur2Ceram = "#FFFF6E";

                                actebridge.Dents.ForEach(d =>
                                {
                                    // MetalPartie is true for teeth of any material other than
                                    // Métal or Céramométal. It is also true for Céramométal teeth
                                    // when ceramic elements outnumber metal ones, and for Métal
                                    // teeth when metal elements outnumber ceramic ones. True keeps
                                    // the act colour. False picks one of two defaults, the first
                                    // when ceramic elements outnumber metal ones. For example, a
                                    // Métal tooth with 1 metal and 3 ceramic elements is false and
                                    // gets the first default.
                                    var MetalPartie = !(d.Materiau == BridgeToolLib.Model.BridgeMateriau.Métal || d.Materiau == BridgeToolLib.Model.BridgeMateriau.Céramométal)
                                        || d.Materiau == BridgeToolLib.Model.BridgeMateriau.Céramométal && actebridge.NbElemCeram > actebridge.NbElemMetal
                                        || d.Materiau == BridgeToolLib.Model.BridgeMateriau.Métal && actebridge.NbElemMetal > actebridge.NbElemCeram;
                                    var dentActe = new SchemaDentaireVectoriel.Model.DentActe(new SchemaDentaireVectoriel.Model.Dent(d.Numero)) { CodeGraph = (ushort)(d.EstPilier ? 10 : 3), Couleur = MetalPartie ? actebridge.CouleurActe : actebridge.NbElemCeram > actebridge.NbElemMetal ? defCouleur2Metal : defCouleur2Ceram, DateSoin = DateTime.Today, NumeroSoin = iSoin };
                                    messageContent.SoinsPatient.Add(dentActe);
                                });
                            }
                            else
                            {
                                // Other bridge acts draw every tooth with the act's own graph code
                                // and colour.
                                actebridge.Dents.ForEach(d =>
                                {
                                    messageContent.SoinsPatient.Add(new SchemaDentaireVectoriel.Model.DentActe(new SchemaDentaireVectoriel.Model.Dent(d.Numero)) { CodeGraph = actebridge.CodeGraph, Couleur = actebridge.CouleurActe, DateSoin = DateTime.Today, NumeroSoin = iSoin });
                                });
                            }
                        });
                    });
                }
            }
            else
            {
                // Each tooth gets the entry's graph code, colour and face flags, or the values
                // edited on DentCodeGraphique when it is configurable. All teeth share
                // NumSoinsBase as their care number.
                Dents.ToList().ForEach(d =>
                {
                    // A tooth is left out when its unit digit is 8 or more and the entry's CCAM
                    // code parses as a codeCCAMExcluantDentsDeSagesse value. For such a code, 48
                    // is skipped while 47 is drawn. For any other code every tooth is drawn.
                    if (d % 10 < 8 || !(Enum.TryParse(ActeCyvelixSelection.CodeCCAM, out codeCCAMExcluantDentsDeSagesse _)))
                    {
                        messageContent.SoinsPatient.Add(new SchemaDentaireVectoriel.Model.DentActe(new SchemaDentaireVectoriel.Model.Dent(d)) { CodeGraph = CanConfigCodeGraph ? DentCodeGraphique.ActesAffiches[0].CodeGraph : ActeCyvelixSelection.CodeGraphique, Couleur = CanConfigCodeGraph ? DentCodeGraphique.ActesAffiches[0].Couleur : ActeCyvelixSelection.Couleur, FlagsFaceIndicateurs = CanConfigCodeGraph ? DentCodeGraphique.ActesAffiches[0].FlagsFaceIndicateurs : ActeCyvelixSelection.FlagsFaceCouronneRacine, DateSoin = DateTime.Today, NumeroSoin = NumSoinsBase });
                    }
                });
            }

            MessengerInstance.Send(messageContent, _context.ContextName);
            // Cleared after any update, so the next empty state sends a wipe-out again.
            GraphCleared = false;
        }

        /// <summary>
        /// Tells whether the teeth exceed what one act can cover. Without sectors, this is true
        /// when a Dents_Nombre criterion has minimum 1 and a maximum below the tooth count, for
        /// example maximum 1 with 3 teeth. With sectors, the limit is maximum teeth times maximum
        /// sectors: 2 × 2 = 4, so 5 teeth return true.
        /// </summary>
        public bool CheckDemultiplicate(List<int> DentsTampon = null)
        {
            var LDents = DentsTampon ?? Dents.ToList();
            int nbDents = LDents.Count();
            bool estSurSecteur = ActeSelection != null && ActeSelection.RefActe.SurSecteur;
            int nbDentParSecteur = 0;
            if (estSurSecteur)
            {
                // First throws when a sector act lacks a Dents_Nombre or a Secteurs criterion in
                // CriteresActeSelection, so sector acts need both. If either maximum is null, the
                // limit stays 0 and any non-empty selection returns true.
                var critereNbDents = CriteresActeSelection.First(c => c.Type == CritereType.Dents_Nombre);
                int? nbDenMax = critereNbDents?.ValeurMax;
                var critereSecteur = CriteresActeSelection.First(c => c.Type == CritereType.Secteurs);
                int? nbSecteursMax = critereSecteur?.ValeurMax;
                if (nbDenMax != null && nbSecteursMax != null) { nbDentParSecteur = (int)nbDenMax * (int)nbSecteursMax; }
            }
            return !estSurSecteur ? CriteresActeSelection.Any(x => x.Type == CritereType.Dents_Nombre && x.ValeurMin == 1 && x.ValeurMax < nbDents) : nbDents > nbDentParSecteur;
        }

        /// <summary>
        /// The default amount is the adult amount capped by a positive ceiling. Adult 600 with a
        /// ceiling of 500 gives 500. Adult 400 with a ceiling of 500 gives 400. A ceiling of 0
        /// leaves the adult amount unchanged.
        /// </summary>
        private void UpdateMontantActeCyvelixSelection()
        {
            try
            {
                if (ActeCyvelixSelection != null)
                    MontantActeCyvelixSelection = ActeCyvelixSelection.MontantPlafond > decimal.Zero && ActeCyvelixSelection.MontantAdulte > ActeCyvelixSelection.MontantPlafond ? ActeCyvelixSelection.MontantPlafond : ActeCyvelixSelection.MontantAdulte;
                else
                    MontantActeCyvelixSelection = decimal.Zero;
            }
            catch (Exception ex)
            {
                _logger?.Error("UpdateMontantActeCyvelixSelection", ex);
            }
        }

        /// <summary>
        /// Applies the buffer with zones recomputed and both follow-up checks on. It then empties
        /// the buffer, ends external selection and notifies listeners through
        /// SELECTION_EXTERNE_END. The buffer is cleared only after the apply has completed.
        /// </summary>
        private async Task ApplySelectionTamponAsync()
        {
            await ApplyDentSelectionAsync(DentsSelectionTampon, null, false, true);
            DentsSelectionTampon = new List<int>();
            SelectionDentsExterne = false;
            MessengerInstance.Send(new ChoixPraticienNotificationMessage(MvvmMessengerHelper.SELECTION_EXTERNE_END) { Choix = this }, _context.ContextName);
        }

        /// <summary>
        /// Refreshes the special-action result display and its total, then redraws the diagram. The
        /// bridge tariff message calls it.
        /// </summary>
        public void NotifySpecialActionPropertyChanged()
        {
            RaisePropertyChanged(() => this.SpecialActionResultContent);
            RaisePropertyChanged(() => this.TotalTarif);
            SendCodeGraph();
        }
        /// <summary>
        /// Loads the act at IndexActeSelection. It resets complementary acts and the decision, then
        /// either records the act's special action or rebuilds the criteria and complementary acts.
        /// For a special-action act the criteria list is left as it was. It returns false only when
        /// an exception is logged. An out-of-range index clears ActeSelection and returns true.
        /// </summary>
        public async Task<bool> LoadChoixPratContentAsync()
        {
            try
            {
                if (IndexActeSelection >= 0 && Actes.Count > IndexActeSelection)
                {
                    ActesComplementaires = new ObservableCollection<ChoixPratActeComplementaire>();
                    // The empty decision replaces the current one only if the current one has a
                    // code or a basket, as the ActeDetermine setter requires.
                    ActeDetermine = new DecisionViewModel();
                    ActeSelection = Actes[_IndexActeSelection];
                    SpecialAction = null;
                    SpecialActionText = null;

                    if (ActeSelection.RefActe.SpecialAction != null)
                    {
                        SpecialAction = ActeSelection.RefActe.SpecialAction.Value;
                        SpecialActionText = ActeSelection.RefActe.SpecialActionText;
                    }
                    else
                    {
                        CriteresActeSelection = new ObservableCollection<CritereViewModel>();
                        foreach (Models.CritereDecisionnel crit in ActeSelection.RefActe.Criteres)
                        {
                            CriteresActeSelection.Add(new CritereViewModel(this, crit, _logger, _context));
                        }
                        AjoutActesComplementaires(ActeSelection.RefActe.ActesComplementaires);
                    }

                    // Runs relations, then value conditions, then associations when no decision
                    // was reached. When a decision is reached, CheckValeursConditionsAsync
                    // refreshes the associations itself.
                    if (EstActif)
                    {
                        await CheckCriteresRelations();
                        await CheckValeursConditionsAsync();

                        if (!DecisionPrise)
                        {
                            CheckAssociations();
                        }
                    }
                }
                else
                {
                    ActeSelection = null;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("ChoixPraticienViewModel - LoadChoixPratContentAsync", ex);
                return false;
            }
            return true;

        }
        public bool FillFamBase(Famille FamBase)
        {
            if (FamBase != null)
            {
                IDFamille = FamBase.ID;
                LibelleFamille = FamBase.ConcatLibelle();
                return true;
            }
            return false;
        }

        public bool FillSFamBase(SousFamille SFamBase)
        {
            if (SFamBase != null)
            {
                IDSousFamille = SFamBase.ID;
                LibelleSFamille = SFamBase.ConcatLibelle();
                SFColor = SFamBase.Color;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Regarde si l'acte à une relation de type dent, et si la sélection correspond aux critères d'activation
        /// </summary>
        private void CheckCritereFromRelationDents()
        {
            try
            {
                // The flag is raised before the early return, so the finally block always lowers
                // it. While it is set, TryMakeDecisionAsync ignores criterion activations caused
                // by SelectValues.
                BlockCritereActivationCommand = true;

                if (ActeSelection == null || ActeSelection.CritRelation == null)
                    return;

                CritereValeurRelationDent valSelect = null;
                foreach (CritereValeurRelationDent val in ActeSelection.CritRelation.Valeurs)
                {
                    // The first relation value whose expanded tooth list equals Dents item by
                    // item, in the same order, is chosen. The same teeth in another order match
                    // nothing.
                    if (SchemaDentaireVectoriel.SchemaDBase.GetDentsFullList(val.DentsNumeros).SequenceEqual(Dents.ToList()))
                    {
                        valSelect = val;
                        break;
                    }
                }

                if (valSelect != null)
                {
                    CritereViewModel critRel = CriteresActeSelection.ToList().Find(c => c.ID == ActeSelection.CritRelation.CritereID);
                    // Selecting the related value makes the criteria reflect a tooth selection
                    // that matches one of the act's defined relations.
                    critRel?.SelectValues(new List<int>() { valSelect.CritereValeur }, true);
                }
            }
            catch (Exception ex)
            {
                _logger?.Error("Erreur dans CheckCritereFromRelationDents.", ex);
            }
            finally
            {
                BlockCritereActivationCommand = false;
            }
        }

        /// <summary>
        /// Works in the opposite direction to CheckCritereFromRelationDents: a criterion value
        /// drives the tooth selection. Radio criteria map their selected value to that relation
        /// value's teeth, Dents_Selection uses the first relation value, and spin criteria do
        /// nothing. The teeth are applied with the relation-to-criterion check and value conditions
        /// off, then sent to the diagram.
        /// </summary>
        public async Task CheckCritereRelationDentAsync()
        {
            if (ActeSelection == null || ActeSelection.CritRelation == null)
                return;

            CritereViewModel crit = CriteresActeSelection.ToList().Find(c => c.ID == ActeSelection.CritRelation.CritereID);
            if (crit != null)
            {
                switch (crit.Type)
                {
                    case CritereType.GenericSpin:
                        break;
                    case CritereType.GenericRadio:
                        if (crit.ValeurSelection.HasValue)
                        {
                            CritereValeurRelationDent valRelC = ActeSelection.CritRelation.Valeurs.Find(v => v.CritereValeur == crit.ValeurSelection.Value);
                            if (valRelC != null)
                            {
                                List<int> LDefDents = SchemaDentaireVectoriel.SchemaDBase.GetDentsFullList(valRelC.DentsNumeros);
                                // An empty tooth list for the value leaves the current selection
                                // untouched.
                                if (LDefDents.Count > 0)
                                {
                                    List<SchemaDentaireZoneSelector.SDZoneSelector.Zone> LZonesS = new List<SchemaDentaireZoneSelector.SDZoneSelector.Zone>();
                                    // Zones and the full-zone flag are computed here and passed
                                    // in, so ApplyDentSelectionAsync does not recompute them.
                                    bool fullZone = SchemaDentaireVectoriel.SchemaDBase.GetZonesFromSelection(LDefDents, ref LZonesS);
                                    await ApplyDentSelectionAsync(LDefDents, SchemaDentaireVectoriel.SchemaDBase.GetZonesSelectionString(LZonesS), fullZone, false, false);
                                    SendSelectionMessage();
                                    SendDentsSelection();
                                }
                            }
                        }
                        break;
                    case CritereType.Dents_Selection:
                        CritereValeurRelationDent defDents = ActeSelection.CritRelation.Valeurs.FirstOrDefault();
                        if (defDents != null)
                        {
                            List<int> LDefDents = SchemaDentaireVectoriel.SchemaDBase.GetDentsFullList(defDents.DentsNumeros);
                            if (LDefDents.Count > 0)
                            {
                                List<SchemaDentaireZoneSelector.SDZoneSelector.Zone> LZonesS = new List<SchemaDentaireZoneSelector.SDZoneSelector.Zone>();
                                bool fullZone = SchemaDentaireVectoriel.SchemaDBase.GetZonesFromSelection(LDefDents, ref LZonesS);
                                await ApplyDentSelectionAsync(LDefDents, SchemaDentaireVectoriel.SchemaDBase.GetZonesSelectionString(LZonesS), fullZone, false, false);
                                SendSelectionMessage();
                                SendDentsSelection();
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Central path for setting teeth. It fixes the zones and replaces Dents, so the Dents
        /// setter refreshes graph code, diagram and baskets. It then formats DentsStr and runs the
        /// checks. For a special action it finally discards the previous result, which was built
        /// for other teeth.
        /// </summary>
        public async Task ApplyDentSelectionAsync(List<int> LDents, string SZones = null, bool FullZone = false, bool WithCheckCritFromRelationDents = true, bool WithCheckValCond = true)
        {
            // With no zone string, the zones and FullZone are derived from the teeth and the
            // FullZone argument is ignored. Each zone string is followed by ';', so two zones give
            // two entries ending in a semicolon.
            if (SZones == null)
            {
                List<SchemaDentaireZoneSelector.SDZoneSelector.Zone> LZonesDents = new List<SchemaDentaireZoneSelector.SDZoneSelector.Zone>();
                FullZone = SchemaDentaireVectoriel.SchemaDBase.GetZonesFromSelection(LDents, ref LZonesDents);
                string ZonesStr = string.Empty;
                LZonesDents.ForEach(zd => { ZonesStr += SchemaDentaireZoneSelector.SDZoneSelector.GetZoneSelectionString(zd) + ";"; });
                SZones = ZonesStr;
            }
            Zones = SZones;


            // Replacing the collection, rather than editing it, is what runs the Dents setter side
            // effects.
            Dents = new ObservableCollection<int>(LDents);
            DentsStr = GetFormatedDentsStrFromList(_Dents);
            FullZoneSelection = FullZone;
            await CheckDentSelectionAsync(WithCheckCritFromRelationDents, WithCheckValCond);

            if (IsSpecial)
            {
                SpecialActionResultContent.Clear();
                SpecialActionResult = null;
            }
        }
        /// <summary>
        /// Order matters. Act compatibility is refreshed first, then the relation-to-criterion
        /// mapping, then criteria incompatibilities, so value conditions see the criteria that the
        /// new teeth imply. The relation-dent step is turned off inside CheckCriteresRelations so
        /// it does not apply teeth again. Value conditions run with basket-change notification on.
        /// </summary>
        private async Task CheckDentSelectionAsync(bool WithCheckCritFromRelationDents = true, bool WithCheckValCond = true)
        {
            ControleActes();

            if (WithCheckCritFromRelationDents)
                CheckCritereFromRelationDents();

            await CheckCriteresRelations(WithCheckIncompatibilites: true, WithCheckCritereRelationsDents: false);
            if (WithCheckValCond)
                await CheckValeursConditionsAsync(true, false, true);
            // For a bridge, SelectionSurImplant records whether any selected tooth already has
            // implant care.
            if (SpecialAction != null)
            {
                if (SpecialAction == SpecialActionType.ConfigurerBridge)
                {
                    bool containsImplant = await DetectImplantsAsync(Dents.ToList());
                    SelectionSurImplant = containsImplant;
                }
            }
        }

        /// <summary>
        /// Loads care for each tooth in turn and stops at the first item that has a CCAM code in
        /// NomenclatureCCAM.CodesImplants or the graph code tested below. Teeth with no care list
        /// are skipped, and an empty tooth list returns false without any query.
        /// </summary>
        private async Task<bool> DetectImplantsAsync(List<int> numsDents)
        {
            bool implanDetected = false;

            foreach (int numDent in numsDents)
            {
                var soins = await _dataAccess.GetSoinsForDentAsync(numDent);
                if (soins == null) continue;
                foreach (var soin in soins)
                {
                    if (!string.IsNullOrWhiteSpace(soin.CodeCCAM) && NomenclatureCCAM.CodesImplants.Contains(soin.CodeCCAM)
                        || soin.CodeGraph.HasValue && soin.CodeGraph.Value == 11)
                    {
                        implanDetected = true;
                        break;
                    }
                }
                if (implanDetected) break;
            }

            return implanDetected;
        }

        /// <summary>
        /// Sends the teeth, the full-zone flag and the zone string together, with this choice as
        /// parent, so the receiver can show the same selection.
        /// </summary>
        private void SendSelectionMessage()
        {
            MessengerInstance.Send(new DentsSelectionNotificationMessage(MvvmMessengerHelper.AFFICHEDENTSELECTION, Dents.ToList())
            { ChoixParent = this, FullZoneSelection = FullZoneSelection, ZonesSelectionString = Zones }, _context.ContextName);
        }

        /// <summary>
        /// Complementary acts are active only when this choice is both active and expanded. They
        /// stay visible while collapsed if at least one of them is checked.
        /// </summary>
        private void UpdateActiveElements()
        {
            bool found = false;
            foreach (ChoixPratActeComplementaire choix in ActesComplementaires)
            {
                choix.EstActif = EstActif & Expended;
                choix.CheckAffichageNonValidite();

                if (choix.IsChecked && !found)
                    found = true;
            }

            AfficherActesCompQuandInactif = found || Expended;
        }

        /// <summary>
        /// Builds complementary choices from references; a reference without ActeID, or whose act
        /// is not found, is skipped. An act with a direct code is added as is when that code is new
        /// among complementary acts, not excluded, and allowed by the precision list (an empty list
        /// allows all). Otherwise its decisions are filtered by both lists, and the act is added if
        /// decisions remain and no complementary act has the same ID.
        /// </summary>
        public void AjoutActesComplementaires(List<RefActeComplementaire> LActesComplementaires)
        {
            foreach (RefActeComplementaire actecomp in LActesComplementaires)
            {
                if (actecomp.ActeID.HasValue)
                {
                    var act = _dataAccess.GetActeNomenclatureById(actecomp.ActeID.Value);
                    if (act != null)
                    {
                        Acte ActeC = act.DeepCopy();
                        if (!(string.IsNullOrEmpty(ActeC.ActeDirect.Code) || ActesComplementaires.ToList().Exists(acomp => acomp.ActeSelection.RefActe.ActeDirect != null && acomp.ActeSelection.RefActe.ActeDirect.Code == ActeC.ActeDirect.Code)) && !actecomp.ExclusionCodesCCAM.Contains(ActeC.ActeDirect.Code))
                        {
                            if (actecomp.PrecisionCodesCCAM.Count() == 0 || actecomp.PrecisionCodesCCAM.Contains(ActeC.ActeDirect.Code))
                            {
                                ActesComplementaires.Add(new ChoixPratActeComplementaire(ActeC, this, _logger, _context) { EstActif = true });
                                continue;
                            }
                        }

                        // edited records whether any decision was removed; criteria values are
                        // pruned only in that case.
                        bool edited = false;
                        // A decision is removed when its code is excluded, or when a precision
                        // list is given and does not hold the decision's code. The loop runs backwards
                        // so removal does not shift the indexes still to visit.
                        for (int i = ActeC.Decisions.Count - 1; i >= 0; i--)
                        {
                            if (actecomp.ExclusionCodesCCAM.Contains(ActeC.Decisions[i].Acte.Code) || actecomp.PrecisionCodesCCAM.Count() > 0 && !actecomp.PrecisionCodesCCAM.Contains(ActeC.Decisions[i].Acte.Code))
                            {
                                ActeC.Decisions.RemoveAt(i);
                                edited = true;
                            }
                        }

                        if (ActeC.Decisions.Count > 0 && (ActesComplementaires.Count == 0 || ActesComplementaires.FirstOrDefault(chx => chx.ActeSelection.ID == ActeC.ID) == null))
                        {
                            // For radio and multi-selection criteria, values that no remaining
                            // decision uses in a condition are removed, and a criterion left with
                            // no value is removed too. For example, with decisions for codes X, Y
                            // and Z and a precision list holding only Y, a radio value used only
                            // by the conditions of X and Z disappears.
                            if (edited && ActeC.Criteres.Count() > 0)
                            {
                                for (int i = ActeC.Criteres.Count() - 1; i >= 0; i--)
                                {
                                    CritereDecisionnel crit = ActeC.Criteres[i];
                                    if (crit.Type == CritereType.GenericMultiSelection || crit.Type == CritereType.GenericRadio)
                                    {
                                        for (int j = crit.Valeurs.Count - 1; j >= 0; j--)
                                        {
                                            CriterePossibleValeur val = crit.Valeurs[j];
                                            if (!ActeC.Decisions.Exists(dec => dec.Conditions.Exists(cond => cond.CritereID == crit.ID && cond.Valeurs.Contains(val.IDValeur.ToString()))))
                                                crit.Valeurs.Remove(val);
                                        }

                                        if (crit.Valeurs.Count == 0)
                                            ActeC.Criteres.Remove(crit);
                                    }
                                }
                            }
                            ActesComplementaires.Add(new ChoixPratActeComplementaire(ActeC, this, _logger, _context) { EstActif = true });
                        }
                    }
                }
            }
            // Recomputed here because items were added to the existing collection, which does not
            // run the ActesComplementaires setter.
            ActesCompExist = ActesComplementaires.Count > 0;
        }

        /// <summary>
        /// Marks each act compatible or not with the current teeth, counting an empty selection as
        /// compatible. It then replaces Actes with a new collection of the same objects, so views
        /// bound to it refresh.
        /// </summary>
        public void ControleActes()
        {
            List<ActeViewModel> LviewModels = new List<ActeViewModel>(Actes);

            foreach (ActeViewModel avm in LviewModels)
            {
                bool estCompatible = ActeControlePreliminaire(avm.RefActe, out string raison, true);
                avm.EstCompatible = estCompatible;
            }

            Actes = new ObservableCollection<ActeViewModel>(LviewModels);
        }

        /// <summary>
        /// Renvoi si l'acte est compatible avec la sélection dentaire
        /// </summary>
        public bool ActeControlePreliminaire(Acte acte, out string raison, bool bIgnoreRelationDentCount = false)
        {
            // Checks run in this order: tooth relation, empty selection, deciduous versus
            // permanent teeth, each criterion in list order, then contiguity. The first failing
            // criterion ends the loop. Zones is split here because the Dents_Numeros zone branch
            // needs it.
            bool res = true;
            List<string> LZonesS = new List<string>(Zones.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));

            raison = string.Empty;

            if (ActiveLogsPlus)
                _logger?.Info($"     Début contrôle préliminaire acte : {acte.Libelle}");

            if (!acte.RelationDents)
            {
                if (ActiveLogsPlus)
                    _logger?.Info("     Acte sans relation dent");

                return true;
            }

            // With no teeth, bIgnoreRelationDentCount decides the result. ControleActes and
            // SetActeSelectionCommand pass true, so acts stay selectable before teeth are picked.
            // Decision checks pass false and get a reason.
            if (Dents.Count == 0)
            {
                if (ActiveLogsPlus)
                    _logger?.Info("     Aucun numéro de dent pour l'acte");

                if (bIgnoreRelationDentCount)
                {
                    if (ActiveLogsPlus)
                        _logger?.Info("     Relation dent ignorée");

                    return true;
                }
                else
                {
                    raison = "Aucune dent n'est sélectionnée pour l'acte.";
                    return false;
                }
            }

            // Tens digits 1 to 4 count as permanent teeth and higher ones as deciduous. With
            // DentsLacteales true, tooth 36 fails; with false, tooth 51 fails. A null flag accepts
            // both.
            if (acte.DentsLacteales != null)
                foreach (int dent in Dents)
                {
                    if ((bool)acte.DentsLacteales && dent / 10 <= 4)
                    {
                        raison = "Cet acte est réservé à des dents lactéales.";
                        return false;
                    }
                    else if (!(bool)acte.DentsLacteales && dent / 10 > 4)
                    {
                        raison = "Cet acte est réservé à des dents permanentes.";
                        return false;
                    }
                }

            //temp valeur de démultiplication par secteur
            int demultipliaction = 1;
            // For sector acts the tooth-count maximum is multiplied by the maximum number of
            // sectors. With 2 teeth per sector and at most 3 sectors, up to 6 teeth are allowed. A
            // missing Secteurs criterion or maximum keeps the factor at 1.
            if (acte.SurSecteur)
            {
                Models.CritereDecisionnel critereSecteurs = acte.Criteres.Find(c => c.Type == CritereType.Secteurs);
                if (critereSecteurs != null)
                    demultipliaction = critereSecteurs.ValeurMax ?? 1;
            }

            foreach (Models.CritereDecisionnel crit in acte.Criteres)
            {
                if (ActiveLogsPlus) _logger?.Info("     Test critère type : " + crit.Type.ToString());

                switch (crit.Type)
                {
                    // Sector bounds are checked against the count from GetNbSecteurs. The messages
                    // quote the Dents_Nombre bounds, which default to 1 when unset. A sector act
                    // without a Dents_Nombre criterion always fails with a configuration message.
                    case CritereType.Secteurs:
                        {
                            int nbSecteurs = GetNbSecteurs(acte);
                            var critereDenture = acte.Criteres.Find(c => c.Type == CritereType.Dents_Nombre);
                            if (critereDenture != null)
                            {
                                int dentsMin = critereDenture.ValeurMin ?? 1;
                                int dentsMax = critereDenture.ValeurMax ?? 1;
                                if (crit.ValeurMin.HasValue && nbSecteurs < crit.ValeurMin)
                                {
                                    if (crit.ValeurMax.HasValue && crit.ValeurMax.Value != crit.ValeurMin.Value)
                                        raison = $"Nombre de secteurs incorrect. Cet acte attend entre {crit.ValeurMin.Value} et {crit.ValeurMax.Value} secteur(s) de {dentsMin} à {dentsMax} dent(s).";
                                    else if (crit.ValeurMax.HasValue)
                                        raison = $"Nombre de secteurs incorrect. Cet acte attend {crit.ValeurMin.Value} secteur(s) de {dentsMin} à {dentsMax} dent(s).";
                                    else
                                        raison = $"Nombre de secteurs incorrect. Cet acte attend un minimum de {crit.ValeurMin.Value} secteur(s) de {dentsMin} à {dentsMax} dent(s).";
                                    res = false;
                                    // This break leaves only the switch; the !res test after the
                                    // switch stops the criteria loop.
                                    break;
                                }
                                if (crit.ValeurMax.HasValue && nbSecteurs > crit.ValeurMax.Value)
                                {
                                    raison = $"Nombre de secteurs incorrect. Cet acte attend un maximum de {crit.ValeurMax.Value} secteur(s) de {dentsMin} à {dentsMax} dent(s).";
                                    res = false;
                                }
                            }
                            else
                            {
                                raison = "ERREUR dans la configuration de l'acte. Aucun critère de type Dents_Nombre n'a été trouvé pour vérifier la validité des secteurs.";
                                res = false;
                            }
                        }
                        break;
                    case CritereType.Dents_Nombre:
                        // The minimum is checked against the raw tooth count and the maximum
                        // against the multiplied one. With minimum 2, maximum 2 and a factor of 3,
                        // one tooth fails, four pass and seven fail.
                        if (crit.ValeurMin.HasValue && Dents.Count < crit.ValeurMin.Value)
                        {
                            if (crit.ValeurMax.HasValue && crit.ValeurMax.Value != crit.ValeurMin.Value)
                                raison = $"Nombre de dents incorrect. Cet acte attend entre {crit.ValeurMin.Value} et {crit.ValeurMax.Value * demultipliaction} dent(s).";
                            else if (crit.ValeurMax.HasValue)
                                raison = $"Nombre de dents incorrect. Cet acte attend {crit.ValeurMin.Value} dent(s).";
                            else
                                raison = $"Nombre de dents incorrect. Cet acte attend un minimum de {crit.ValeurMin.Value} dent(s).";
                            res = false;
                            break;
                        }
                        if (crit.ValeurMax.HasValue && Dents.Count > crit.ValeurMax.Value * demultipliaction)
                        {
                            raison = $"Nombre de dents incorrect. Cet acte attend un maximum de {crit.ValeurMax.Value * demultipliaction} dent(s).";
                            res = false;
                        }
                        break;
                    case CritereType.Dents_Numeros:
                        // With explicit values, a zone act needs a full-zone selection in which
                        // every zone is listed. That failure sets no raison text, so callers fall
                        // back to their generic message. A zone act given loose teeth fails with a
                        // message naming the zone kind it expects. A tooth act needs every tooth
                        // number listed.
                        if (crit.Valeurs.Count > 0)
                        {
                            if (acte.SurZone)
                            {
                                if (FullZoneSelection)
                                {
                                    foreach (string zone in LZonesS)
                                    {
                                        if (ActiveLogsPlus) _logger?.Info("     Test zone : " + zone.ToString());
                                        if (crit.Valeurs.Find(val => val.Valeur == zone) == null)
                                        {
                                            if (ActiveLogsPlus) _logger?.Info("     => Incompatible");
                                            res = false;
                                        }
                                    }
                                    break;
                                }
                                if (acte.SurArcade)
                                    raison = "Cet acte attend un numéro d'arcade.";
                                else if (acte.SurQuadrant)
                                    raison = "Cet acte attend un numéro de quadrant.";
                                else if (acte.SurSextant)
                                    raison = "Cet acte attend un numéro de sextant.";
                                res = false;
                            }
                            else
                            {
                                foreach (int dentNumero in Dents)
                                {
                                    if (ActiveLogsPlus) _logger?.Info("     Test dent : " + dentNumero.ToString());
                                    if (crit.Valeurs.Find(val => val.Valeur == dentNumero.ToString()) == null)
                                    {
                                        raison = $"La dent {dentNumero} n'est pas compatible avec cet acte.";
                                        if (ActiveLogsPlus) _logger?.Info("     => Incompatible");
                                        res = false;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without explicit values the bounds apply to the unit digit of each
                            // tooth: ValeurMin 4 rejects 13, and ValeurMax 5 rejects 17.
                            if (crit.ValeurMin.HasValue)
                                foreach (int dentNumero in Dents)
                                {
                                    if (dentNumero % 10 < crit.ValeurMin.Value)
                                    {
                                        raison = $"La dent {dentNumero} n'est pas compatible avec cet acte.";
                                        res = false;
                                        break;
                                    }
                                }
                            if (crit.ValeurMax.HasValue)
                                foreach (int dentNumero in Dents)
                                {
                                    if (dentNumero % 10 > crit.ValeurMax.Value)
                                    {
                                        raison = $"La dent {dentNumero} n'est pas compatible avec cet acte.";
                                        res = false;
                                        break;
                                    }
                                }
                        }

                        break;
                }

                if (ActiveLogsPlus) _logger?.Info("     Critère match : " + (res ? "Oui" : "Non"));

                if (!res)
                {
                    if (ActiveLogsPlus) _logger?.Info("     => Arret.");
                    break;
                }
            }

            // Contiguity is checked only for contiguous acts not split over sectors. Deciduous
            // numbers are shifted down by 40 first, so 51 compares as 11. Neighbours pass when
            // they differ by one. 11 with 21, or 31 with 41, also pass, because both end in 1 and
            // both tens digits fall on the same side of 2. 11 with 41, or 13 with 15, fail. The
            // loop does not stop at the first failing pair.
            if (res && acte.DentsContigues.HasValue && ((bool)acte.DentsContigues) && Dents.Count > 0)
            {
                if (!acte.SurSecteur || demultipliaction == 1)
                {
                    for (int i = 1; i < Dents.Count; i++)
                    {
                        int dentTest = Dents[i];
                        int previousDentFinalTest = Dents[i - 1];
                        int dentTestCorrigée = dentTest / 10 < 5 ? dentTest : dentTest - 40;
                        int dentPrevCorrigée = previousDentFinalTest / 10 < 5 ? previousDentFinalTest : previousDentFinalTest - 40;

                        if (!(dentTestCorrigée - 1 == dentPrevCorrigée || dentTestCorrigée + 1 == dentPrevCorrigée) && (dentTestCorrigée / 10 <= 2 && dentPrevCorrigée / 10 > 2 || dentTestCorrigée / 10 > 2 && dentPrevCorrigée / 10 <= 2 || 1 != dentTestCorrigée % 10 || 1 != dentPrevCorrigée % 10))
                        {
                            raison = "Cet acte attend une sélection de dents contiguë.";
                            res = false;
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Counts sectors in the tooth order given. A run of teeth that are contiguous by the same
        /// rule as the contiguity check counts as a sector once it reaches the minimum, and a run
        /// that hits the maximum starts a new sector. Returns 0 for non-sector acts, for acts
        /// without Dents_Nombre, and for fewer teeth than the minimum.
        /// </summary>
        private int GetNbSecteurs(Acte acte, List<int> DentsTampon = null)
        {
            int nbSecteurs = 0;
            var critereNbDents = acte.Criteres.Find(c => c.Type == CritereType.Dents_Nombre);
            if (critereNbDents != null && acte.SurSecteur)
            {
                int NbDentMin = critereNbDents.ValeurMin ?? 1;
                int NbDentMax = critereNbDents.ValeurMax ?? 1;
                List<int> LDents = DentsTampon ?? Dents.ToList();
                if (LDents.Count >= NbDentMin)
                {
                    int CptSecteurs = 1;///Premier secteur par défaut///
                    if (NbDentMin == 1) ///--- traitement à part pour éviter de switcher dans la boucle à chaque itération ///
                        nbSecteurs = 1;///--- car premier secteur forcément à 1 dent par secteur///
                    // Trace with minimum 2, maximum 3 and teeth 14, 15, 16, 17, 25, 26: 15 makes a
                    // run of 2 and counts sector 1, and 16 makes 3. 17 starts a new run of 1, 25
                    // breaks contiguity, and 26 brings that run to 2, counting sector 2. The lone
                    // 17 never reaches the minimum, so the result is 2. With minimum 1 every new
                    // run counts at once: 11, 12, 13 with maximum 2 gives 2.
                    for (int i = 1; i < LDents.Count; i++)
                    {
                        int dentcur = LDents[i];
                        int dentPrev = LDents[i - 1];
                        int NumDentTemp = dentcur / 10 < 5 ? dentcur : dentcur - 40;
                        int PrevDentTemp = dentPrev / 10 < 5 ? dentPrev : dentPrev - 40;
                        if (NumDentTemp - 1 != PrevDentTemp && NumDentTemp + 1 != PrevDentTemp && (NumDentTemp / 10 <= 2 && PrevDentTemp / 10 > 2 || NumDentTemp / 10 > 2 && PrevDentTemp / 10 <= 2 || 1 != NumDentTemp % 10 || 1 != PrevDentTemp % 10))//On vérifie quand même les discontinuité possibles autre que sextant/arcade gauche ou droite
                        {
                            //revient à supposer qu'un secteur commence chaque fois qu'on parcourt une séquence non contigue ou dont les dents testées sont de part et d'autre de la parité
                            //si NbDentMin = 1, nouveau secteur
                            CptSecteurs = 1;
                            if (NbDentMin == 1)
                                //on incrémente si nbdentmin=1, sinon cpt reste à 1
                                nbSecteurs++;
                        }
                        else
                        {
                            if (CptSecteurs < NbDentMax)
                            {
                                //dents contigues : si nb max pas atteint on compte bien une dent de plus
                                CptSecteurs++;
                                if (CptSecteurs == NbDentMin)
                                    nbSecteurs++;
                            }
                            else//sinon on reset le compteur à 1, et on passe en secteur suivant
                            {
                                CptSecteurs = 1;
                                if (NbDentMin == 1)
                                    nbSecteurs++;
                            }
                        }
                    }
                }
            }
            return nbSecteurs;
        }

        /// <summary>
        /// Returns an empty string together with the decision and its complementary acts, or a
        /// reason with both outputs null. A direct code wins over decisions. Otherwise decisions
        /// are tried in list order, and the first one that is compatible with the teeth and matches
        /// every non-tooth criterion is returned. Its complementary acts are the act's followed by
        /// the decision's.
        /// </summary>
        public string CheckActeSelectionValeursConditions(Models.Acte acte, List<CritereViewModel> CriteresPraticien, out List<RefActeComplementaire> ActesComplementairesAssocies, out Models.Decision dec)
        {
            string raison = string.Empty;
            bool match = true;
            //Contrôle critère relation dent
            {
                if (ActiveLogsPlus) _logger?.Info(" Contrôle préliminaire des dents");

                match = ActeControlePreliminaire(acte, out raison);

                if (ActiveLogsPlus) _logger?.Info(" Match : " + (match ? "Oui" : "Non"));
            }

            if (match)
            {
                //Contrôle acte direct
                if (!string.IsNullOrEmpty(acte.ActeDirect.Code))
                {
                    ActesComplementairesAssocies = acte.ActesComplementaires;
                    dec = acte.ActeDirect;
                    return string.Empty;
                }

                foreach (ValeurDecisionnelle val in acte.Decisions)
                {
                    // When there is no non-tooth criterion, the inner loop does not run and match
                    // stays true, so the first tooth-compatible decision is taken.
                    if (IsValCompatibleDentsSelection(val))
                    {
                        foreach (CritereViewModel critPrat in CriteresPraticien.Where(c => c.Type != CritereType.Dents_Nombre && c.Type != CritereType.Dents_Numeros).ToList())
                        {
                            match = true;

                            Condition cond = val.Conditions.Find(c => c.CritereID == critPrat.ID);
                            // A criterion on which the decision has no condition must be left
                            // empty; any selection on it rules the decision out.
                            if (cond == null)
                            {
                                if (!string.IsNullOrEmpty(critPrat.ValeurSelectionStr) || critPrat.ValeursPossibles.ToList().Exists(v => v.IsSelected))
                                {
                                    match = false;
                                }
                            }
                            else
                            {
                                // Sector criteria compare GetNbSecteurs with the bounds. Radio and
                                // spin criteria need a selection that is listed or lies within the
                                // bounds. Multi-selection needs exactly the listed values. Any
                                // other type never matches. A break inside these cases leaves only
                                // the switch.
                                switch (critPrat.Type)
                                {
                                    case CritereType.Secteurs:
                                        {
                                            int nbSecteurs = this.GetNbSecteurs(acte);
                                            match = !cond.ValeurMin.HasValue || (cond.ValeurMin.HasValue && !(nbSecteurs < cond.ValeurMin.Value));
                                            if (!match) break;
                                            match = !cond.ValeurMax.HasValue || (cond.ValeurMax.HasValue && !(nbSecteurs > cond.ValeurMax.Value));
                                        }
                                        break;
                                    case CritereType.GenericSpin:
                                    case CritereType.GenericRadio:
                                        if (critPrat.ValeurSelection.HasValue)
                                        {
                                            if (cond.Valeurs.Count > 0)
                                            {
                                                if (!cond.Valeurs.Contains(critPrat.ValeurSelectionStr))
                                                {
                                                    match = false;
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                if (cond.ValeurMin.HasValue)
                                                {
                                                    if (!(critPrat.ValeurSelection.Value >= cond.ValeurMin.Value))
                                                    {
                                                        match = false;
                                                        break;
                                                    }
                                                }
                                                if (cond.ValeurMax.HasValue)
                                                {
                                                    if (!(critPrat.ValeurSelection.Value <= cond.ValeurMax.Value))
                                                    {
                                                        match = false;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            match = false;
                                            break;
                                        }
                                        break;
                                    case CritereType.GenericMultiSelection:
                                        if (critPrat.ValeursPossibles.ToList().Exists(v => v.IsSelected))
                                        {
                                            // Multi-selection matching is set equality. With
                                            // condition values 3 and 5, selecting 3 and 5 matches.
                                            // Selecting 3, 5 and 7 fails on the count, and
                                            // selecting 3 and 7 fails on the missing 5.
                                            if (critPrat.ValeursPossibles.ToList().Where(v => v.IsSelected).Count() == cond.Valeurs.Count)
                                            {
                                                match = true;
                                                foreach (string condActeVal in cond.Valeurs)
                                                {
                                                    CriterePossibleValeurViewModel val2sel = critPrat.ValeursPossibles.ToList().Find(c => c.IDValeur.ToString() == condActeVal);
                                                    if (val2sel == null || (val2sel != null && !val2sel.IsSelected))
                                                    {
                                                        match = false;
                                                        break;
                                                    }
                                                }
                                            }
                                            else match = false;
                                        }
                                        else match = false;
                                        break;
                                    default:
                                        match = false;
                                        break;
                                }
                            }
                            if (!match) break;
                        }
                        if (match)
                        {
                            ActesComplementairesAssocies = new List<RefActeComplementaire>();
                            ActesComplementairesAssocies.AddRange(acte.ActesComplementaires);
                            ActesComplementairesAssocies.AddRange(val.ActesComplementaires);
                            dec = val.Acte;
                            return string.Empty;
                        }
                    }
                }
            }

            ActesComplementairesAssocies = null;
            dec = null;
            // When no decision matched and the tooth check left no reason, the generic message is
            // returned.
            return string.IsNullOrEmpty(raison) ? "Aucun code CCAM ne correspond aux critères saisis." : raison;
        }

        /// <summary>
        /// Checks a decision against the tooth criteria only; CheckActeSelectionValeursConditions
        /// handles the others. A tooth criterion with no condition in the decision must be empty.
        /// Each return exits only the lambda for the current criterion, so the following criteria
        /// are still evaluated.
        /// </summary>
        private bool IsValCompatibleDentsSelection(ValeurDecisionnelle vd)
        {
            bool bConditionMatch = true;
            List<string> LZonesS = new List<string>(Zones.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            CriteresActeSelection.Where(c => c.Type == CritereType.Dents_Nombre || c.Type == CritereType.Dents_Numeros).ToList().ForEach(critPrat =>
            {
                Condition cond = vd.Conditions.Find(c => c.CritereID == critPrat.ID);
                if (cond == null)
                {
                    if (!string.IsNullOrEmpty(critPrat.ValeurSelectionStr) || critPrat.ValeursPossibles.ToList().Exists(v => v.IsSelected))
                    {
                        bConditionMatch = false;
                        return;
                    }
                }
                else
                {
                    switch (critPrat.Type)
                    {
                        // With a full-zone selection, every zone must appear among the condition
                        // values; without one, every tooth number must. When there are no values,
                        // unit digits must lie within the bounds, as in ActeControlePreliminaire.
                        case CritereType.Dents_Numeros://Sélection dent
                            if (cond.Valeurs.Count > 0)
                            {
                                //Distinction selon qu'une sélection de zone ou de dents a été faite.
                                if (FullZoneSelection)
                                {
                                    foreach (string zone in LZonesS)
                                    {
                                        if (!cond.Valeurs.Contains(zone)) bConditionMatch = false;
                                    }
                                }
                                if (!FullZoneSelection || !bConditionMatch)
                                {
                                    foreach (int dent in Dents)
                                    {
                                        if (!cond.Valeurs.Contains(dent.ToString()))
                                        {
                                            bConditionMatch = false;
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (cond.ValeurMin.HasValue)
                                    foreach (int dentNumero in Dents)
                                    {
                                        if (dentNumero % 10 < cond.ValeurMin.Value)
                                        {
                                            bConditionMatch = false;
                                            break;
                                        }
                                    }
                                if (bConditionMatch && cond.ValeurMax.HasValue)
                                    foreach (int dentNumero in Dents)
                                    {
                                        if (dentNumero % 10 > cond.ValeurMax.Value)
                                        {
                                            bConditionMatch = false;
                                            break;
                                        }
                                    }
                            }
                            break;
                        case CritereType.Dents_Nombre:
                            {
                                // With minimum 2 and maximum 4, 3 teeth are accepted and 5
                                // rejected; a null bound is ignored.
                                bConditionMatch = cond.ValeurMin == null || cond.ValeurMin.HasValue && !(Dents.Count < cond.ValeurMin.Value);
                                if (bConditionMatch)
                                    bConditionMatch = cond.ValeurMax == null || cond.ValeurMax.HasValue && !(Dents.Count > cond.ValeurMax.Value);
                            }
                            break;
                    }
                }
                return;
            }
            );
            return bConditionMatch;
        }

        /// <summary>
        /// The block flag is held for both steps and lowered in finally, even on failure. Errors
        /// are logged rather than thrown.
        /// </summary>
        public async Task CheckCriteresRelations(bool WithCheckIncompatibilites = true, bool WithCheckCritereRelationsDents = true)
        {
            try
            {
                BlockCritereActivationCommand = true;

                if (WithCheckIncompatibilites)
                    this.CheckCriteresIncompatibilites();

                if (WithCheckCritereRelationsDents)
                    await CheckCritereRelationDentAsync();
            }
            catch (Exception ex)
            {
                _logger?.Error("CheckCriteresRelations - Contrôle des critères et des relations", ex);
            }
            finally
            {
                BlockCritereActivationCommand = false;
            }
        }

        private bool UpdateNeeded { get; set; }
        /// <summary>
        /// Evaluates the main act, unless CompCheckOnly is set, then every complementary act,
        /// reloading entries for changed codes, and finally sends CONTROLVALIDATION. It returns
        /// false without work when there are no acts or no selected act, and DecisionPrise
        /// otherwise. Changes to UI-bound state go through DispatcherHelper.RunAsync and are
        /// awaited.
        /// </summary>
        public async Task<bool> CheckValeursConditionsAsync(bool RefreshAssociations = true, bool CompCheckOnly = false, bool NotifyOnPanierChange = false)
        {
            try
            {
                string res;

                if (ActiveLogsPlus) _logger?.Info("Début CheckValeursConditions");

                if (Actes.Count == 0)
                {
                    if (ActiveLogsPlus) _logger?.Info("Pas d'actes dans le choixPraticien");
                    return false;
                }
                else if (-1 != IndexActeSelection)
                {
                    // Any evaluation ends the just-inserted state.
                    if (JustInserted) JustInserted = false;

                    // The blink is turned off on the UI thread before evaluation, so an earlier
                    // blink stops at every run.
                    await DispatcherHelper.RunAsync(() =>
                        {
                            BlinkingPanier = false;
                            RaisePropertyChangedPanier();
                        }
                    );

                    List<RefActeComplementaire> LactesComplementatires = null;
                    Decision dec = null;

                    if (!CompCheckOnly)
                    {
                        // Clearing the reason first makes the choice valid until a check below
                        // sets a new reason.
                        RaisonNonValidite = string.Empty;

                        if (ActiveLogsPlus) _logger?.Info("CheckValeursConditions de l'acte");

                        res = CheckActeSelectionValeursConditions(ActeSelection.RefActe, CriteresActeSelection.ToList(), out LactesComplementatires, out dec);

                        if (ActiveLogsPlus) _logger?.Info("resultat : " + (res == string.Empty ? "OK" : res));

                        if (dec != null)
                        {
                            // The Cyvelix acts are reloaded when none are loaded, when the CCAM
                            // code changed, or while an earlier reload has not yet finished its UI
                            // pass. UpdateNeeded is set before the dispatcher call and cleared
                            // inside it, so a decision that reruns in between still reloads the
                            // same code.
                            if (ActesCyvelix.Count == 0 || string.Compare(dec.Code, ActeDetermine.Code) != 0 || UpdateNeeded)
                            {
                                // The current basket is saved before the decision changes. With
                                // NotifyOnPanierChange, a saved basket that differs from the new
                                // decision's basket arms the blink. The blink is confirmed after
                                // the reload only if the displayed basket really changed.
                                if (PanierCourant != PanierDeSoin.Aucun)
                                    PanierSave = PanierCourant;

                                bool blink = NotifyOnPanierChange && (PanierSave != PanierDeSoin.Aucun) && (PanierSave != dec.PanierDeSoin);

                                ActeDetermine = (DecisionViewModel)dec;

                                // An NGAP act decided as an observation needs no entries.
                                // Validation is requested and the method returns true at once,
                                // skipping complementary acts and the AutoInvokeAction reset.
                                if (ActeSelection.RefActe.EstNGAP && ActeDetermine.Code == ABCLibMainVM.OBSERVATION_CODE) { MessengerInstance.Send(new NotificationMessage(MvvmMessengerHelper.CONTROLVALIDATION), _context.ContextName); return true; }

                                if (SpecialAction == null)
                                {
                                    // Complementary acts are added after ActeDetermine is
                                    // assigned, because accepting a new decision empties
                                    // ActesComplementaires.
                                    if (LactesComplementatires != null)
                                        AjoutActesComplementaires(LactesComplementatires);

                                    if (_dataAccess != null)
                                    {
                                        if (ActiveLogsPlus) _logger?.Info("Récupération des actes Cyvelix.");
                                        List<ActeParam> LactesCyvelix = await _dataAccess.GetActesFromCodeAsync(ActeDetermine.Code, DateSoin, ActeSelection.RefActe.EstNGAP);
                                        // If the first lookup finds nothing, codes shorter than 7
                                        // characters are searched as Cyvelix codes. Longer codes
                                        // are searched again with the NGAP flag off.
                                        if ((LactesCyvelix == null) || (LactesCyvelix.Count == 0))
                                        {
                                            //Code court : recherche par code Cyvelix, sinon recherche sans les actes NGAP.
                                            if (ActeDetermine.Code.Length < 7)
                                                LactesCyvelix = await _dataAccess.GetActesFromCyvelixCodeAsync(ActeDetermine.Code, DateSoin, true);
                                            else
                                                LactesCyvelix = await _dataAccess.GetActesFromCodeAsync(ActeDetermine.Code, DateSoin, false);
                                        }
                                        List<ActeParamViewModel> LActesCyvelixVM = LactesCyvelix?.ConvertAll<ActeParamViewModel>(ActeParamViewModel.ActeParamToActeParamViewModel);
                                        if (LActesCyvelixVM != null)
                                        {
                                            if (LActesCyvelixVM.Count == 0)
                                            {
                                                // An empty lookup clears the entries and sets a
                                                // reason, which also invalidates the choice.
                                                await DispatcherHelper.RunAsync(() =>
                                                    {
                                                        ActesCyvelix = new ObservableCollection<ActeParamViewModel>();
                                                        if (ActiveLogsPlus) _logger?.Info($"=> Aucun acte trouvé pour le code CCAM : {ActeDetermine.Code}");
                                                        RaisonNonValidite = $"Aucun code Cyvelix ne correspond au code CCAM {ActeDetermine.Code}.";
                                                    }
                                                );
                                            }
                                            else
                                            {
                                                if (ActiveLogsPlus) _logger?.Info($"{ActesCyvelix.Count} acte(s) trouvé(s) pour le code CCAM : {ActeDetermine.Code}");

                                                // The sort puts preferred references first, then
                                                // orders by Position. With A preferred at position 3
                                                // and B not preferred at position 1, A comes first.
                                                // Between two entries that are not preferred,
                                                // position 1 comes before 3.
                                                LActesCyvelixVM.Sort((x, y) =>
                                                {
                                                    bool xPrefere = PrefsActesCyvelix.Contains(x.RefActe.Trim());
                                                    bool yPrefere = PrefsActesCyvelix.Contains(y.RefActe.Trim());

                                                    int typeComparison = yPrefere.CompareTo(xPrefere);
                                                    if (typeComparison != 0)
                                                        return typeComparison;
                                                    return x.Position.CompareTo(y.Position);
                                                });
                                                var actesCyvelixTries = new ObservableCollection<ActeParamViewModel>(LActesCyvelixVM);

                                                // Send MessengerMessage to get Bases Secu
                                                MessengerInstance.Send(new GetBaseSecuNotificationMessage(this, MvvmMessengerHelper.GET_BASE_SECU_ACTE_CCAM) { ListeActe = actesCyvelixTries, DateSoin = DateSoin, Dents = DentsStr });

                                                UpdateNeeded = true;

                                                // ActesCyvelix, RaisonNonValidite and UpdateNeeded
                                                // are changed on the UI thread because bound
                                                // properties are replaced there. Assigning
                                                // ActesCyvelix also selects its first entry.
                                                await DispatcherHelper.RunAsync(() =>
                                                    {
                                                        ActesCyvelix = actesCyvelixTries;
                                                        RaisonNonValidite = string.Empty;
                                                        UpdateNeeded = false;
                                                    }
                                                );
                                            }
                                        }
                                        else
                                        {
                                            await DispatcherHelper.RunAsync(() =>
                                                {
                                                    ActesCyvelix = new ObservableCollection<ActeParamViewModel>();
                                                }
                                            );
                                        }
                                    }
                                }
                                else
                                {
                                    // For a special action no entries are loaded. A bridge act
                                    // gets an instruction as its reason, and the action starts at
                                    // once if AutoInvokeAction is still set.
                                    if (SpecialAction == SpecialActionType.ConfigurerBridge)
                                        RaisonNonValidite = "Cliquez sur le bouton ci-dessous pour configurer le bridge et le valider.";

                                    if (AutoInvokeAction) InvokeSpecialActionCommand.Execute(null);
                                }

                                await DispatcherHelper.RunAsync(() =>
                                {
                                    BlinkingPanier = blink && (PanierCourant != PanierSave);
                                });
                            }
                        }
                        else
                        {
                            // With no decision, the basket is saved, the decision cleared and the
                            // reason shown on the UI thread. UpdateNeeded covers the window until
                            // that runs.
                            UpdateNeeded = true;
                            await DispatcherHelper.RunAsync(() =>
                            {
                                if (PanierCourant != PanierDeSoin.Aucun)
                                    PanierSave = PanierCourant;
                                ActeDetermine = new DecisionViewModel();
                                RaisonNonValidite = res;
                                UpdateNeeded = false;
                            }
                            );
                        }
                    }

                    //Check valeurs complémentaire!
                    foreach (ChoixPratActeComplementaire comp in ActesComplementaires)
                    {
                        // Each complementary act is checked against its own criteria. Its entries
                        // are reloaded, with the NGAP flag off, only when it has none or its code
                        // changed.
                        LactesComplementatires = null;
                        res = CheckActeSelectionValeursConditions(comp.ActeSelection.RefActe, comp.CriteresActeSelection.ToList(), out LactesComplementatires, out dec);

                        if (dec != null)
                        {
                            if (comp.ActesCyvelix.Count == 0 || string.Compare(dec.Code, comp.ActeDetermine.Code) != 0)
                            {
                                comp.ActeDetermine = (DecisionViewModel)dec;

                                if (comp.DecisionPrise && _dataAccess != null)
                                {
                                    List<ActeParam> LactesCyvelix = await _dataAccess.GetActesFromCodeAsync(comp.ActeDetermine.Code, DateSoin, false);
                                    List<ActeParamViewModel> actes = LactesCyvelix?.ConvertAll<ActeParamViewModel>(ActeParamViewModel.ActeParamToActeParamViewModel);
                                    if (actes != null)
                                        await DispatcherHelper.RunAsync(() =>
                                            {
                                                comp.ActesCyvelix = new ObservableCollection<ActeParamViewModel>(actes);
                                                if (comp.ActesCyvelix.Count == 0)
                                                    comp.RaisonNonValidite = $"Aucun code Cyvelix ne correspond au code CCAM {comp.ActeDetermine.Code}.";
                                                else
                                                    comp.RaisonNonValidite = string.Empty;
                                            }
                                        );
                                }
                            }
                        }
                        else
                            await DispatcherHelper.RunAsync(() =>
                            {
                                comp.ActeDetermine = new DecisionViewModel();
                                comp.RaisonNonValidite = res;
                            }
                            );

                        // While ResetCritereChoix runs, the Reset flag skips these incompatibility
                        // checks.
                        if (!Reset)
                            comp.CheckCriteresIncompatibilites();
                    }

                    MessengerInstance.Send(new NotificationMessage(MvvmMessengerHelper.CONTROLVALIDATION), _context.ContextName);

                    // Associations are refreshed only when a decision exists and the caller asked
                    // for the refresh.
                    if (DecisionPrise && RefreshAssociations) CheckAssociations();
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                // Exceptions are logged by message and do not end the method, which still clears
                // AutoInvokeAction and returns DecisionPrise.
                _logger.Error("CheckValeursConditions - " + ex.Message);
            }
            if (AutoInvokeAction) AutoInvokeAction = false;
            return DecisionPrise;
        }

        /// <summary>
        /// Asks the association handler for this choice's parent and child associations; the reply
        /// callback replaces both lists on the UI thread. The call does not wait for the reply.
        /// </summary>
        private void CheckAssociations()
        {
            MessengerInstance.Send(new ChoixPraticienNotificationMessageAction<RActesAssoCallbackArgs>(MvvmMessengerHelper.REFRESHASSOCIATION, reponse =>
            {
                DispatcherHelper.RunAsync(new Action(() =>
                    {
                        ActesAssoParents = new ObservableCollection<ElementRechercheActe>(reponse.LAssoParents);
                        ActesAssoEnfants = new ObservableCollection<ElementRechercheActe>(reponse.LAssoEnfants);
                    }
                ));
            }) { Choix = this }, _context.ContextName);
        }

        /// <summary>
        /// Turning the mode on marks the choice as waiting and puts the diagram in multiple
        /// selection with list display. Turning it off restores no selection with schema display.
        /// </summary>
        public void SendSelectionMode(bool modeOn)
        {
            if (modeOn)
            {
                WaitingForSelection = true;
                MessengerInstance.Send(new SchemaDentaireVectoriel.ViewModel.SchemaDMessageArgs(SchemaDentaireVectoriel.ViewModel.SchemaDMessengerAction.SetSelectionMode) { SelectionMode = SchemaDentaireVectoriel.ViewModel.SelectionMode.Multiple, DisplayMode = DentDisplayMode.DENTLIST }, _context.ContextName);
            }
            else
            {
                WaitingForSelection = false;
                MessengerInstance.Send(new SchemaDentaireVectoriel.ViewModel.SchemaDMessageArgs(SchemaDentaireVectoriel.ViewModel.SchemaDMessengerAction.SetSelectionMode) { SelectionMode = SchemaDentaireVectoriel.ViewModel.SelectionMode.None, DisplayMode = DentDisplayMode.SCHEMA }, _context.ContextName);
            }
        }

        /// <summary>
        /// Does nothing while no act is selected.
        /// </summary>
        public void SendDentsSelection()
        {
            if (ActeSelection != null)
                MessengerInstance.Send(new SchemaDentaireVectoriel.ViewModel.SchemaDMessageArgs(SchemaDentaireVectoriel.ViewModel.SchemaDMessengerAction.InverseSelection) { DentsNumeros = Dents.ToList(), SelectionMode = SchemaDentaireVectoriel.ViewModel.SelectionMode.Multiple }, _context.ContextName);
        }

        /// <summary>
        /// Maps a key to text. The 25 key values starting at Key.A return their name. The 9 values
        /// starting at NumPad0 return their name without its first six characters, leaving the
        /// digit. Any other key returns null, which KeyPressedCommand ignores.
        /// </summary>
        private string GetKeyString(Key key)
        {
            List<int> LigneChiffres = Enumerable.Range((int)Key.A, 25).ToList();
            List<int> LigneNum = Enumerable.Range((int)Key.NumPad0, 9).ToList();

            if (LigneChiffres.Contains((int)key))
                return key.ToString();
            if (LigneNum.Contains((int)key))
                return key.ToString().Remove(0, 6);
            return null;
        }

        /// <summary>
        /// Selects, on the matching criteria, the values that the decision for CodeCCAM requires,
        /// then re-evaluates. The result is DecisionPrise, so true means some decision was reached.
        /// ActeSelection must be set. A code with no decision changes no criterion but still runs
        /// the evaluation.
        /// </summary>
        public async Task<bool> SetCriteresForCodeAsync(string CodeCCAM)
        {
            ValeurDecisionnelle valDecision = ActeSelection.RefActe.Decisions.Find(d => d.Acte.Code == CodeCCAM);
            if (valDecision != null)
            {
                foreach (var cond in valDecision.Conditions)
                {
                    CritereViewModel critVM = CriteresActeSelection.ToList().Find(c => c.ID == cond.CritereID);
                    critVM?.SelectValues(cond.Valeurs);
                }
            }
            this.CheckCriteresIncompatibilites();

            return await CheckValeursConditionsAsync();
        }

        /// <summary>
        /// Works out which baskets the tooth selection still allows. With no teeth the criteria
        /// baskets are reset. Otherwise the distinct baskets of tooth-compatible decisions fill
        /// PaniersDisponibles. For each such decision, a radio condition with one numeric value
        /// tags that value with the decision's basket, or with CSS when the ceiling table says CSS.
        /// </summary>
        private void CheckPaniersDisponibles()
        {
            if (ActeSelection != null)
            {
                if (Dents.Count() == 0)
                {
                    CriteresActeSelection.ToList().ForEach(crit => { crit.ResetPaniers(); });
                    return;
                }

                List<ValeurDecisionnelle> valOk = ActeSelection.RefActe.Decisions.Where(d => IsValCompatibleDentsSelection(d)).ToList();
                PaniersDisponibles = new ObservableCollection<PanierDeSoin>(valOk.Select(v => v.Acte.PanierDeSoin).Distinct().ToList());

                foreach (ValeurDecisionnelle val in valOk)
                {
                    PanierDeSoin panier = val.Acte.PanierDeSoin;
                    CeilingCcamCode plafond = _dataAccess.GetPlafondConventionActe(val.Acte.Code, _context.PatientStatus, DateSoin);
                    bool plafonneMax = plafond != null && plafond.Panier == PanierDeSoinPlafond.CSS;
                    foreach (Condition condition in val.Conditions)
                    {
                        CritereViewModel crit = CriteresActeSelection.ToList().Find(critere => critere.ID == condition.CritereID);
                        // Each condition's criterion must exist in CriteresActeSelection, because
                        // crit is used without a null test.
                        if (crit.Type == CritereType.GenericRadio && condition.Valeurs.Count() == 1)
                        {
                            string critVal = condition.Valeurs.First();
                            int valInt;
                            // The value is tagged only if the decision has exactly one
                            // single-value condition on that criterion with that value, and the
                            // value parses as an integer. For example, a condition holding only
                            // the value 2 tags value 2.
                            if (val.Conditions.Count(cond => cond.CritereID == crit.ID && cond.Valeurs.Count() == 1 && cond.Valeurs.First() == critVal) == 1 && int.TryParse(critVal, out valInt))
                            {
                                crit.AppliquePanier(valInt, plafonneMax ? PanierDeSoin.CSS : panier);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both notifications go to the UI thread; the PanierCourant getter may query the data
        /// layer.
        /// </summary>
        private void RaisePropertyChangedPanier()
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(() => PanierCourant);
                    RaisePropertyChanged(() => DisplayPanier);
                });
        }

        public void RaisePropertyChangedActesCyvelix()
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                RaisePropertyChanged(() => ActesCyvelix);
                RaisePropertyChanged(() => NbActesCyvelix);
            });
        }

        #endregion

        #region Relays

        private RelayCommand<int?> _setActeSelectionCommand;
        /// <summary>
        /// Switches to an act picked from the association list. It loads the family, the sub-family
        /// and its acts, selects the requested act and loads its content. For zone acts it converts
        /// loose teeth to zones, then applies the associated code's criteria before deciding. An
        /// ActeID missing from ActesAssoSelection, or an unknown family, does nothing.
        /// </summary>
        public RelayCommand<int?> SetActeSelectionCommand => _setActeSelectionCommand ?? (_setActeSelectionCommand = new RelayCommand<int?>(
            async ActeID =>
            {
                ElementRechercheActe RActe = ActesAssoSelection.ToList().Find(a => a.ActeID == ActeID);
                if (RActe != null)
                {
                    int IDSFam = RActe.ParentSFamID;
                    int IDFam = RActe.ParentFamID;

                    Famille F = _dataAccess.GetFamilleNomenclatureById(IDFam);
                    if (F != null)
                    {
                        Indetermine = false;
                        SousFamille SF = F.SousFamilles.Find(SFam => SFam.ID == IDSFam);
                        IDFamille = F.ID;
                        LibelleFamille = F.ConcatLibelle();
                        IDSousFamille = SF.ID;
                        LibelleSFamille = SF.ConcatLibelle();
                        SFColor = SF.Color;

                        // Acts are appended to Actes. The requested act stays selectable even when
                        // the tooth check marks it incompatible.
                        foreach (int actei in SF.ActesIDs)
                        {
                            Acte a = _dataAccess.GetActeNomenclatureById(actei);
                            if (a != null)
                            {
                                bool estCompatible = ActeControlePreliminaire(a, out string message, true) || ActeID == a.ID;
                                Actes.Add(new ActeViewModel(a) { EstCompatible = estCompatible });
                            }
                        }

                        // If the sub-family has no acts, or none is compatible, no act is selected
                        // and a reason is set, which also invalidates the choice.
                        if (Actes.Count == 0 || Actes.Where(a => a.EstCompatible).Count() == 0)
                        {
                            RaisonNonValidite = "Aucun n'acte n'est compatible avec la sélection de dents";
                            IndexActeSelection = -1;
                        }
                        else
                        {
                            // ActeID -1 selects the first act; any other ID selects the act with
                            // that ID, which First requires to be present.
                            IndexActeSelection = ActeID == -1 ? 0 : Actes.IndexOf(Actes.First(a => a.ID == ActeID));
                        }

                        await LoadChoixPratContentAsync();
                        if (ActeSelection != null && ActeSelection.RefActe.SurZone && !FullZoneSelection)
                        {
                            // Loose teeth on a zone act become zones of the act's kind, checked in
                            // order mouth, arch, sextant, then quadrant. This is skipped when the
                            // tooth count is at or below SeuilMinAvantZone; with a threshold of 2,
                            // two teeth stay as teeth.
                            if (!(ActeSelection.RefActe.SeuilMinAvantZone.HasValue && Dents.Count <= ActeSelection.RefActe.SeuilMinAvantZone.Value))
                            {
                                List<int> DentsFinaux;
                                string ZonesSFin = SchemaDentaireVectoriel.SchemaDBase.GetZonesFromDentsSelection(Dents.ToList(), out DentsFinaux, (ActeSelection.RefActe.SurBouche ? SchemaDentaireVectoriel.SchemaDBase.ZoneType.Bouche : (ActeSelection.RefActe.SurArcade ? SchemaDentaireVectoriel.SchemaDBase.ZoneType.Arcade : (ActeSelection.RefActe.SurSextant ? SchemaDentaireVectoriel.SchemaDBase.ZoneType.Sextant : SchemaDentaireVectoriel.SchemaDBase.ZoneType.Quadrant))));
                                await ApplyDentSelectionAsync(DentsFinaux, ZonesSFin, true, true, false);
                            }
                        }

                        // When any decision carries a basket, the shared command gate is closed
                        // and the basket handler is asked to add the act. Its callback reopens the
                        // gate and re-evaluates.
                        if (ActeSelection.RefActe.Decisions.Exists(x => x.Acte.PanierDeSoin != PanierDeSoin.Aucun))
                        {
                            CanExecuteCheckValeurCommand = false;
                            MessengerInstance.Send(new UpdatePanierDeSoinNotificationMessage(this, MvvmMessengerHelper.ADD_ACTE_PANIERSOIN, async () =>
                            {
                                CanExecuteCheckValeurCommand = true;
                                if (-1 != IndexActeSelection)
                                {
                                    await CheckCriteresRelations();
                                    await CheckValeursConditionsAsync();
                                }
                            }));
                        }

                        // check condition on asso
                        if (-1 != IndexActeSelection)
                        {
                            // The associated element's direct code preselects the criteria values
                            // of the matching decision, so the decision below lands on that code
                            // when the teeth allow it.
                            if (RActe != null && !String.IsNullOrEmpty(RActe.ActeDirect))
                            {
                                ValeurDecisionnelle val = ActeSelection.RefActe.Decisions.Find(d => d.Acte.Code == RActe.ActeDirect);
                                if (val != null)
                                {
                                    foreach (var cond in val.Conditions)
                                    {
                                        CriteresActeSelection.ToList().Find(c => c.ID == cond.CritereID)?.SelectValues(cond.Valeurs);
                                    }
                                }
                            }
                            await CheckCriteresRelations();
                            await CheckValeursConditionsAsync();
                        }

                        SendDentsSelection();
                        CheckPaniersDisponibles();

                        this.MessengerInstance.Send(new NotificationMessage(MvvmMessengerHelper.CONTROLVALIDATION), _context.ContextName);
                    }
                }
            }
            ));

        private RelayCommand<bool> _addActeAssocieCommand;

        /// <summary>
        /// Top picks parent associations, otherwise child ones. The request carries the current
        /// teeth and care date, and its empty callback ignores the reply.
        /// </summary>
        public RelayCommand<bool> AddActeAssocieCommand => _addActeAssocieCommand ?? (_addActeAssocieCommand = new RelayCommand<bool>(
                (Top) =>
                {
                    this.MessengerInstance.Send(new ChoixPraticienNotificationMessageAction<SuccessCallbackArgs>(MvvmMessengerHelper.ADDACTE, response =>
                    { }) { ChoixBase = new ChoixBaseAssociation(Top ? ActesAssoParents.ToList() : ActesAssoEnfants.ToList()) { DentsSource = Dents.ToList() }, DateSoin = DateSoin }, _context.ContextName);
                }));

        /// <summary>
        /// Skipped entirely while BlockCritereActivationCommand is set, so criteria changed during
        /// relation checks do not start a second evaluation. After evaluating, a criterion
        /// activation that lands on a decision with a basket asks the basket handler to update,
        /// closing the gate until its callback runs.
        /// </summary>
        public async Task TryMakeDecisionAsync(bool critActivation, bool ActeCompOnly = false)
        {
            if (!BlockCritereActivationCommand)
            {
                await CheckCriteresRelations();
                await CheckValeursConditionsAsync(true, ActeCompOnly);

                if (critActivation && ActeDetermine.PanierDeSoin != PanierDeSoin.Aucun && CanExecuteCheckValeurCommand)
                {
                    CanExecuteCheckValeurCommand = false;
                    MessengerInstance.Send(new UpdatePanierDeSoinNotificationMessage(this, MvvmMessengerHelper.UPDATE_PANIERSOIN, () => { CanExecuteCheckValeurCommand = true; }));
                }
            }
        }

        /// <summary>
        /// Static, so every instance shares this gate: while one choice waits for a basket
        /// callback, CheckValeursConditionsCommand cannot execute on any choice.
        /// </summary>
        private static bool CanExecuteCheckValeurCommand = true;

        /// <summary>
        /// A parameter of 1 marks a criterion activation, the only case that can trigger a basket
        /// update.
        /// </summary>
        public RelayCommand<int> CheckValeursConditionsCommand => _checkValeursConditionsCommand ?? (_checkValeursConditionsCommand = new RelayCommand<int>(
            async valChecked => await TryMakeDecisionAsync(valChecked == 1),
            valChecked => CanExecuteCheckValeurCommand
            ));

        /// <summary>
        /// For an observation only the text is cleared. Otherwise Reset is raised around the
        /// criterion resets, so a CheckValeursConditionsAsync run in that window skips the
        /// complementary incompatibility checks.
        /// </summary>
        public RelayCommand ResetCritereChoix => _resetCritereChoix ?? (_resetCritereChoix = new RelayCommand(
            () =>
            {
                if (IsObservation)
                {
                    LibelleObservation = "";
                    return;
                }
                this.Reset = true;
                foreach (CritereViewModel critere in CriteresActeSelection)
                {
                    critere.Reset();
                }
                this.Reset = false;
            }
            ));

        private RelayCommand<int> _checkValeursConditionsCommand;

        private RelayCommand _resetCritereChoix;

        public RelayCommand SendAssistantMinimizeCommand => _sendAssistantMinimizeCommand ?? (_sendAssistantMinimizeCommand = new RelayCommand(
            () =>
            {
                MessengerInstance.Send(new NotificationMessage(MvvmMessengerHelper.PSEUDOMINIMIZE));
            }
            ));

        private RelayCommand _sendAssistantMinimizeCommand;

        public RelayCommand SendSuppressionCommand => _sendSuppressionCommand ?? (_sendSuppressionCommand = new RelayCommand(
            () =>
            {
                // Asks the owner to remove this choice; InvokeSpecialActionCommand also uses it
                // after a successful bridge tool run.
                MessengerInstance.Send(new ChoixPraticienNotificationMessage(MvvmMessengerHelper.CHOIXPRATICIEN_SUPPRESSION) { Choix = this }, _context.ContextName);
            }
            ));

        private RelayCommand _sendSuppressionCommand;

        private RelayCommand<Key> _KeyPressedCommand;

        private DateTime LastkeyTime = DateTime.MinValue;
        /// <summary>
        /// KeyInputs accumulates keys typed less than a second apart; LastkeyTime holds the time of
        /// the previous key.
        /// </summary>
        private string KeyInputs;

        /// <summary>
        /// Lets the user pick a radio or multi-selection value by typing the start of a word from
        /// its label. Only criteria of those two types are considered. Nothing happens when the act
        /// has no criteria or the key is neither a letter nor a numpad digit.
        /// </summary>
        public RelayCommand<Key> KeyPressedCommand => _KeyPressedCommand ?? (_KeyPressedCommand = new RelayCommand<Key>(
            async inputKey =>
            {
                List<CritereType> critTypes = new List<CritereType>() { CritereType.GenericMultiSelection, CritereType.GenericRadio };
                List<CritereViewModel> critList = CriteresActeSelection.Count > 0 ? CriteresActeSelection.Where(c => critTypes.Contains(c.Type))?.ToList() : null;

                if (critList != null)
                {
                    bool keyUsed = false;
                    // Key text goes through MinimalForm, like the label words it is compared with
                    // below.
                    string key = GetKeyString(inputKey)?.MinimalForm();
                    if (key == null) return;
                    DateTime keyTime = DateTime.Now;
                    // On the very first key, the last time is set to now, so that key joins the
                    // buffer. Keys 600 ms apart build a two-character prefix, while a key 1500 ms
                    // after the previous one starts a new prefix.
                    if (DateTime.MinValue == LastkeyTime)
                        LastkeyTime = keyTime;

                    if ((keyTime - LastkeyTime).TotalMilliseconds < 1000)
                    {
                        KeyInputs += key;
                        key = KeyInputs;
                    }
                    else
                        KeyInputs = key;

                    // Any word seen twice across all labels of these criteria, even within one
                    // label, goes into ExcluWords and is ignored, so only words that tell values
                    // apart are matched.
                    List<string> LibWords = new List<string>();
                    List<string> ExcluWords = new List<string>();
                    critList.ForEach(crit =>
                    {
                        crit.ValeursPossibles.ToList().ForEach(val =>
                        {
                            var lib = val.Libelle.Split(' ')?.ToList();
                            if (lib != null)//Mot clef connus au minimum 2 fois et au début d'un libelle de critère. 
                                lib.ForEach(Lib =>
                                {
                                    string SLibTemp = Lib.MinimalForm().RemoveDiacritics();//Version en minuscules sans accent
                                    if (!LibWords.Contains(SLibTemp))
                                    {
                                        LibWords.Add(SLibTemp);
                                    }
                                    else
                                    {
                                        if (!ExcluWords.Contains(SLibTemp))
                                            ExcluWords.Add(SLibTemp);
                                    }
                                });
                        });
                    });

                    List<CriterePossibleValeurViewModel> valeurs = new List<CriterePossibleValeurViewModel>();
                    critList.ForEach(crit =>
                    {
                        // Only the first non-excluded word of each label is compared with the
                        // prefix. A criterion contributes only if exactly one of its values
                        // matches.
                        var result = crit.ValeursPossibles.Where(v =>
                        {
                            var lib = v.Libelle.Split(' ')?.ToList();
                            if (lib != null) //Mot clef connus au minimum 2 fois et au début d'un libelle de critère. 
                                foreach (var Lib in lib)
                                {
                                    string SLibTemp = Lib.MinimalForm().RemoveDiacritics();//Version en minuscules sans accent
                                    if (!ExcluWords.Contains(SLibTemp))
                                    {
                                        return SLibTemp.StartsWith(key);
                                    }
                                }
                            return false;
                        });
                        if (result.Count() == 1)//Il y a un seul mot clef qui peut s'écrire dans les critères disponibles
                            valeurs.AddRange(result);
                    });

                    // The key is used only when exactly one value matches across all criteria.
                    // That value is then selected, the prefix cleared, and a decision attempted as
                    // a criterion activation. Ambiguous prefixes keep accumulating.
                    if (valeurs.Count() == 1)//Un seul des clefs d'accès contient un mot clef accessible dans les valeurs possibles des critères
                    {
                        CriterePossibleValeurViewModel val = valeurs.First();
                        CritereViewModel crit = critList.Find(c => c.ID == val.ParentCritereID);
                        if (crit != null)
                        {
                            crit.SelectValues(new List<int>() { val.IDValeur }, true);
                            keyUsed = true;
                        }
                    }

                    if (keyUsed)
                    {
                        KeyInputs = string.Empty;
                        await TryMakeDecisionAsync(true);
                    }
                    LastkeyTime = keyTime;
                }
            }
            ));

        public RelayCommand OpenSchemaDRequestedCommand => _OpenSchemaDRequestedCommand ?? (_OpenSchemaDRequestedCommand = new RelayCommand(
            () =>
            {
                SendDentsSelection();
            }
            ));

        private RelayCommand _OpenSchemaDRequestedCommand;

        /// <summary>
        /// Parses the DentsStr typed by the user. The tooth sets are compared both ways with
        /// Except, so a reordered list of the same teeth, or text that does not parse, changes
        /// nothing. A real change replaces Dents, rebuilds the zones and the full-zone flag, drops
        /// any special result, sends the selection and runs the full dent checks.
        /// </summary>
        public RelayCommand<TextChangedEventArgs> SchemaDSelectionFromTextCommand => _SchemaDSelectionFromTextCommand ?? (_SchemaDSelectionFromTextCommand = new RelayCommand<TextChangedEventArgs>(
            async (T) =>
            {
                List<int> LDents;
                if (SchemaDentaireVectoriel.SchemaDBase.GetDentsFullList(DentsStr, out LDents))
                {
                    List<int> reste = Dents.Except(LDents)?.ToList();
                    List<int> reste2 = LDents.Except(Dents)?.ToList();
                    if (reste.Any() || reste2.Any())
                    {
                        Dents = new ObservableCollection<int>(LDents);

                        List<SchemaDentaireZoneSelector.SDZoneSelector.Zone> LZonesS = new List<SchemaDentaireZoneSelector.SDZoneSelector.Zone>();
                        FullZoneSelection = SchemaDentaireVectoriel.SchemaDBase.GetZonesFromSelection(LDents, ref LZonesS);

                        if (IsSpecial)
                        {
                            SpecialActionResultContent.Clear();
                            SpecialActionResult = null;
                        }

                        Zones = string.Empty;
                        LZonesS.ForEach(zs => { Zones += SchemaDentaireZoneSelector.SDZoneSelector.GetZoneSelectionString(zs) + ";"; });

                        SendDentsSelection();
                        await CheckDentSelectionAsync();
                    }
                }
            }
            ));
        private RelayCommand<TextChangedEventArgs> _SchemaDSelectionFromTextCommand;

        private RelayCommand _InvokeSpecialActionCommand;

        /// <summary>
        /// Only a bridge configuration does anything. It opens the bridge tool for this choice and,
        /// on success, removes this choice through SendSuppressionCommand; other special actions
        /// are ignored.
        /// </summary>
        public RelayCommand InvokeSpecialActionCommand => _InvokeSpecialActionCommand ?? (_InvokeSpecialActionCommand = new RelayCommand(
            () =>
            {
                if (SpecialAction == SpecialActionType.ConfigurerBridge)
                {
                    MessengerInstance.Send(new ChoixPraticienNotificationMessageAction<SuccessCallbackArgs>(MvvmMessengerHelper.OPEN_BRIDGETOOL, reponse =>
                    {
                        if (reponse.Success)
                        {
                            SendSuppressionCommand.Execute(null);
                        }
                    }) { Choix = this }, _context.ContextName);
                    return;
                }
            }
            ));

        private RelayCommand _duplicateActeUnitaireCommand;

        /// <summary>
        /// Applies a pending buffer first, then sends a duplication request for this choice with
        /// the current teeth. TryValidate is true only when a buffer was applied. The request is
        /// sent without the context token, and selection mode is turned off afterwards.
        /// </summary>
        public RelayCommand DuplicateActeUnitaireCommand => _duplicateActeUnitaireCommand ?? (_duplicateActeUnitaireCommand = new RelayCommand(
            async () =>
            {
                List<int> LDentsBis = new List<int>();
                bool TryValidate = false;
                if (DentsSelectionTampon.Count() > 0)
                {
                    await ApplySelectionTamponAsync();
                    TryValidate = true;
                }
                LDentsBis = Dents.ToList();
                SelectionDentsExterne = false;
                MessengerInstance.Send(new DuplicateActeUnitaireNotificationMessage(this, MvvmMessengerHelper.DUPLICATE_ACTE_UNITAIRE) { ChoixToDuplicate = this, Dents = LDentsBis, TryValidate = TryValidate });

                SendSelectionMode(false);
            }
            ));

        private RelayCommand _appliquerSelectionTamponCommand;

        /// <summary>
        /// Starts applying the buffer without awaiting it, so the command returns before the checks
        /// finish.
        /// </summary>
        public RelayCommand AppliquerSelectionTamponCommand => _appliquerSelectionTamponCommand ?? (_appliquerSelectionTamponCommand = new RelayCommand(
            () =>
            {
                ApplySelectionTamponAsync();
            }
            ));

        private RelayCommand _GraphicConfEndCommand;

        /// <summary>
        /// Copies the face flags edited on DentCodeGraphique into the selected entry and redraws.
        /// It needs a selected entry and an edited act that has flags.
        /// </summary>
        public RelayCommand GraphicConfEndCommand => _GraphicConfEndCommand ?? (_GraphicConfEndCommand = new RelayCommand(
            () =>
            {
                ActeCyvelixSelection.FlagsFaceCouronneRacine = DentCodeGraphique.ActesAffiches[0].FlagsFaceIndicateurs.Value;
                SendCodeGraph();
            }
            ));

        private int ActePanierIndex { get; set; }

        private RelayCommand<PanierDeSoin> _ChangePanierCommand;

        /// <summary>
        /// Cycles to the next decision in the requested basket that works with the current teeth
        /// and criteria. The code list is rebuilt when the basket changes or the list is empty,
        /// starting at the current code's position. The index then moves one step with wrap-around,
        /// and codes are tried in turn until SetCriteresForCodeAsync reaches a decision or the loop
        /// returns to its start. With codes A, B, C and B current, C is tried first, then A, then
        /// B.
        /// </summary>
        public RelayCommand<PanierDeSoin> ChangePanierCommand => _ChangePanierCommand ?? (_ChangePanierCommand = new RelayCommand<PanierDeSoin>(
            async panier =>
            {
                if (PanierCourant != panier || ActesPanier.Count() == 0)
                {
                    ActesPanier = ActeSelection.RefActe.Decisions.Where(d => d.Acte.PanierDeSoin == panier && IsValCompatibleDentsSelection(d)).Select(v => v.Acte.Code).ToList();
                    ActePanierIndex = ActesPanier.Contains(ActeDetermine.Code) ? ActesPanier.IndexOf(ActeDetermine.Code) : 0;
                }

                if (ActePanierIndex + 1 < ActesPanier.Count())
                    ActePanierIndex++;
                else
                    ActePanierIndex = 0;

                int indexSave = ActePanierIndex;
                if (ActesPanier.Count > 0)
                {
                    do
                    {
                        string code = ActesPanier[ActePanierIndex];
                        if (await SetCriteresForCodeAsync(code))
                            break;

                        if (ActePanierIndex + 1 < ActesPanier.Count())
                            ActePanierIndex++;
                        else
                            ActePanierIndex = 0;
                    } while (indexSave != ActePanierIndex);

                    RaisePropertyChangedPanier();
                }
            }
            ));

        private RelayCommand<int> _LoadChoixPratContentCommand;

        /// <summary>
        /// An argument of -1 is ignored; any other value reloads the act at IndexActeSelection,
        /// whatever the argument is.
        /// </summary>
        public RelayCommand<int> LoadChoixPratContentCommand => _LoadChoixPratContentCommand ?? (_LoadChoixPratContentCommand = new RelayCommand<int>(
            async args =>
            {
                if (-1 != args)
                    await this.LoadChoixPratContentAsync();
            }
            ));

        private RelayCommand _RemboursementSpecifiqueChangeCommand;

        /// <summary>
        /// Re-raises IsWarningMontant, which re-evaluates the warning and its message.
        /// </summary>
        public RelayCommand RemboursementSpecifiqueChangeCommand => _RemboursementSpecifiqueChangeCommand ?? (_RemboursementSpecifiqueChangeCommand = new RelayCommand(
            () =>
            {
                RaisePropertyChanged(() => this.IsWarningMontant);
            }
            ));
        #endregion

        private RelayCommand _WarningMontantDoubleClickCommand;

        /// <summary>
        /// When a warning applies, a double click snaps the amount to the limit it breaks: 550 over
        /// a ceiling of 500 becomes 500, and 25 under a base of 30 becomes 30.
        /// </summary>
        public RelayCommand WarningMontantDoubleClickCommand => _WarningMontantDoubleClickCommand ?? (_WarningMontantDoubleClickCommand = new RelayCommand(
            () =>
            {
                if (IsWarningMontant)
                {
                    if (ActeCyvelixSelection.MontantPlafond > decimal.Zero && _MontantActeCyvelixSelection > ActeCyvelixSelection.MontantPlafond)
                        MontantActeCyvelixSelection = ActeCyvelixSelection.MontantPlafond;
                    else if (ActeCyvelixSelection.MontantActeCCAM > decimal.Zero && _MontantActeCyvelixSelection < ActeCyvelixSelection.MontantActeCCAM)
                        MontantActeCyvelixSelection = ActeCyvelixSelection.MontantActeCCAM;
                }
            }
            ));
        #endregion
    }
}

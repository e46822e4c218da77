/*
 * Drives a tooth-chart view: it holds the list of teeth, a per-tooth selection bitmask for two
 * selection modes, and the care acts and temporary acts drawn on each tooth. Most input comes
 * through messenger messages scoped by the context's name, which the constructor routes to the
 * public and private setters; view commands cover clicks, zone picks, keys and the mouse wheel.
 * Selection changes go through SetDentsSelectionnees, which updates the bitmask and the tooth
 * flags, computes the zones covered and then raises OnDentsSelectionChanged and a NewSelection
 * message. Adding or clearing acts rebuilds the Schemas list and reports milk and absent teeth
 * back over the messenger. CheckTransfoDents combines the rights returned by CheckCanTransfoDent
 * with the Mode_1 selection to enable the absent and milk-tooth commands.
 */
using AssistantContext;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using SchemaDentaireVectoriel.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using zones = SchemaDentaireZoneSelector.SDZoneSelector.Zone;


namespace SchemaDentaireVectoriel.ViewModel
{
    /// <summary>
    /// View model for one tooth chart; several instances can coexist, each bound to its own context
    /// name for messaging.
    /// </summary>
    public class SchemaDentaireViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Supplies the token that scopes every message this instance sends and receives, plus the
        /// user-change event that refreshes transformation rights.
        /// </summary>
        private IContext _context;

        /// <summary>
        /// When true, NewSelection is still raised through OnDentsSelectionChanged but is not sent
        /// over the messenger.
        /// </summary>
        private readonly bool _SilentMode;

        private bool _Blink;

        /// <summary>
        /// Maps each tooth number to a bitmask: value 1 marks a Mode_1 selection and value 2 a
        /// Mode_2 selection, so a tooth can hold both at once (3).
        /// </summary>
        private Dictionary<int, byte> _DentsSelection;

        private ObservableCollection<Dent> _LDentsBouche;

        private bool _SelectionAuthorisee;

        private bool _EditionAuthorisee;

        private bool _Focusable;

        private bool _ShowTamponOnly;

        private bool _CanTransfoAbs;

        private bool _CanTransfoLact;

        private RelayCommand _SendTransfoLactCommand;

        private RelayCommand _SendTransfoAbsCommand;

        private RelayCommand _BroadcastSelectionCommand;

        private RelayCommand<KeyEventArgs> _KeyPressedCommand;

        private RelayCommand<bool> _ShowHideOverCommand;

        private RelayCommand<System.Windows.Input.MouseWheelEventArgs> _ChangeSchemaVisibilityCommand;

        readonly string _ViewModelName="";

        /// <summary>
        /// Mode that clicks, zone picks and GetSelection currently read and write.
        /// </summary>
        private SelectionMode _SchemaSelectionMode = SelectionMode.Mode_1;

        /// <summary>
        /// Bitmask of the modes whose selections are drawn; SetSelectionAndDisplayMode keeps the
        /// flags on the teeth in line with it.
        /// </summary>
        private byte _SchemaSelectionDisplayMode = (byte)SelectionMode.Mode_1;

        /// <summary>
        /// Starts true, so zone picks add to or remove from the current selection unless a
        /// SelectionCumulative message turns it off.
        /// </summary>
        private bool _SelectionContinue = true;

        /// <summary>
        /// Last zone analysis of each selection mode, keyed by the mode's byte value and
        /// overwritten on every SetDentsSelectionnees call.
        /// </summary>
        private Dictionary<int, ZoneSelectionInfo> ZonesSelectionsInfos = new Dictionary<int, ZoneSelectionInfo>();

        /// <summary>
        /// Raised with the same NewSelection message that is sent over the messenger, even in
        /// silent mode.
        /// </summary>
        public event DentsSelectionEventHandler OnDentsSelectionChanged;

        #endregion Fields

        /// <summary>
        /// Chains to the context constructor first, so the messenger handlers are registered before
        /// these options are applied.
        /// </summary>
        public SchemaDentaireViewModel(IContext context, bool AuthSelection = false, bool SilentMode = false, bool CacherFond = false, string ViewModelName = "") : this(context)
        {
            _SilentMode = SilentMode;
            _ViewModelName = ViewModelName;

            if (AuthSelection)
            {
                // Also marks every tooth as selectable, through SetDentsSelectionnables(null).
                AuthoriserSelection();
            }
            else
            {
                // Changing this from its default of true makes the setter call
                // UpdateToothPositions(false) on every tooth.
                AfficheOcclusales = false;
            }
            if (CacherFond)
                this.CacherFond();
        }

        private bool _AfficheFond = true;

        private bool _AfficheOcclusales = true;

        /// <summary>
        /// Cleared while a Set... method rewrites the teeth and restored in its finally block; it
        /// is the CanExecute condition of BroadcastSelectionCommand.
        /// </summary>
        private bool CanBroadcast { get; set; } = true;

        private NomSchema _Schema = NomSchema.Indefini;

        private ObservableCollection<NomSchema> _Schemas = new ObservableCollection<NomSchema>();

        private NomSchema _DrawnSchema = NomSchema.Indefini;

        #region Constructor

        public SchemaDentaireViewModel(IContext context)
        {
            _context = context;
            // Handles the actions addressed to this context; each branch delegates to one method,
            // and unrecognised actions are ignored.
            MessengerInstance.Register<SchemaDMessageArgs>(this, _context?.ContextName, args =>
            {
                if (args.Action == SchemaDMessengerAction.DisplaySelection)
                {
                    // Both selection actions expand the received numbers with
                    // SchemaDBase.GetDentsFullList; DisplaySelection applies them without sending
                    // a NewSelection notification, SetSelection applies them and notifies.
                    List<int> sl = SchemaDBase.GetDentsFullList(args.DentsNumeros);
                    SetDentsSelectionnees(false, sl, false, args.SelectionMode);
                }
                else if (args.Action == SchemaDMessengerAction.SetSelection)
                {
                    List<int> sl = SchemaDBase.GetDentsFullList(args.DentsNumeros);
                    SetDentsSelectionnees(false, sl, true, args.SelectionMode);
                }
                else if (args.Action == SchemaDMessengerAction.SetDentsAbsentes)
                {
                    SetDentsAbsentes(args.DentsNumeros);
                }
                else if (args.Action == SchemaDMessengerAction.SetDentsLacteales)
                {
                    SetDentsLecteales(args.DentsNumeros);
                }
                else if (args.Action == SchemaDMessengerAction.SetDentsSelectionnables)
                {
                    SetDentsSelectionnables(args.DentsNumeros);
                }
                else if (args.Action == SchemaDMessengerAction.SetDentsNonSelectionnables)
                {
                    SetDentsNonSelectionnables(args.DentsNumeros);
                }
                else if (args.Action == SchemaDMessengerAction.CacherFond)
                {
                    CacherFond();
                }
                else if (args.Action == SchemaDMessengerAction.AuthoriserSelection)
                {
                    AuthoriserSelection();
                }
                else if (args.Action == SchemaDMessengerAction.AfficheSoins)
                {
                    SetDentsSoins(args.SoinsPatient);
                }
                else if (args.Action == SchemaDMessengerAction.ClearSoins)
                {
                    ClearSoins();
                }
                else if (args.Action == SchemaDMessengerAction.AjouteSoinsTemporaires)
                {
                    AddDentsSoinsTampon(args.SenderIdentifier, args.SoinsPatient);
                }
                else if (args.Action == SchemaDMessengerAction.ClearSoinsTemporaires)
                {
                    ClearSoinsTemporaires(args.SenderIdentifier);
                }
                else if (args.Action == SchemaDMessengerAction.SetSelectionAndDisplayMode)
                {
                    SetSelectionAndDisplayMode(args.SelectionMode,args.DisplayMode);
                }
                else if (args.Action == SchemaDMessengerAction.ResetSelections)
                {
                    ResetSelection();
                }else if (args.Action == SchemaDMessengerAction.SetSchemaCourant)
                {
                    Schema = args.Schema;
                }

            });

            // Second registration with no token: only SelectionCumulative is handled here, and a
            // non-bool ActionValue falls back to true.
            this.MessengerInstance.Register<SchemaDMessageArgs>(this, null, ctx =>
            {
                if (ctx.Action == SchemaDMessengerAction.SelectionCumulative)
                {
                    SelectionContinue = ctx.ActionValue is bool ? (bool)ctx.ActionValue : true;
                }
            });
            // Each change of user asks for the transformation rights again through
            // CheckCanTransfoDent.
            _context.OnIDUtilisateurChanged +=() => CheckCanTransfoDent();
        }
        #endregion Constructor


        public SelectionMode SchemaSelectionMode
        {
            get { return _SchemaSelectionMode; }
            set { Set(ref _SchemaSelectionMode, value); }
        }

        public byte SchemaSelectionDisplayMode
        {
            get { return _SchemaSelectionDisplayMode; }
            set { Set(ref _SchemaSelectionDisplayMode, value); }
        }

        public bool SelectionContinue
        {
           
            get { return _SelectionContinue; }
            set { Set(ref _SelectionContinue, value); }
        }

        public bool Blink
        {
            get { return _Blink; }
            set { Set(ref _Blink, value); }
        }

        /// <summary>
        /// True as soon as one tooth has its permanent Lacteale flag set.
        /// </summary>
        public bool ContientDentsLacteales => LDentsBouche.ToList().Exists(d => d.Lacteale);

        /// <summary>
        /// While true, DentsSelectionAjoutSuppCommand only adds teeth and never removes one already
        /// selected.
        /// </summary>
        public bool BoxSelectionMode { get; set; }

        /// <summary>
        /// Write-only: picking a zone selects its teeth in the current mode and notifies listeners.
        /// </summary>
        public zones ZoneSelectionnee
        {
            set
            {
                List<int> dentsRect = new List<int>();

                // The zone's integer value is compared directly with each tooth's Arcade, Sextant
                // or Quadrant field, so the enum's numbers must match the numbers used in those
                // fields.
                switch (value)
                {
                    case zones.Berceau1:
                    case zones.Berceau2:
                        dentsRect.AddRange((from d in LDentsBouche where d.Arcade == (int)value select d.Numero).ToList());
                        break;
                    case zones.Sextant_A:
                    case zones.Sextant_B:
                    case zones.Sextant_C:
                    case zones.Sextant_D:
                    case zones.Sextant_E:
                    case zones.Sextant_F:
                        dentsRect.AddRange((from d in LDentsBouche where d.Sextant == (int)value select d.Numero).ToList());
                        break;
                    case zones.Quadrant_1:
                    case zones.Quadrant_2:
                    case zones.Quadrant_3:
                    case zones.Quadrant_4:
                        dentsRect.AddRange((from d in LDentsBouche where d.Quadrant == (int)value select d.Numero).ToList());
                        break;
                    default:
                        // Any other zone value leaves the selection untouched.
                        return;
                }

                List<int> dentsSelected = GetSelection();
                // Ctrl or SelectionContinue toggles the zone: if every tooth of the zone is
                // already selected they are all removed, otherwise the missing ones are added.
                // With a zone of {11,12,13}, a selection of {11,12,13,21} becomes {21}, and a
                // selection of {11} becomes {11,12,13}.
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl) || SelectionContinue)
                {
                    bool BrectNoSelect = dentsRect.Except(dentsSelected).Count() == 0;// toutes les dents de la zone sont déjà sélectionnées ?
                    foreach (int n in dentsRect)
                    {
                        if (BrectNoSelect)
                        {
                            dentsSelected.Remove(n);
                        }
                        else
                        {
                            if (!dentsSelected.Contains(n)) dentsSelected.Add(n);
                        }
                    }
                }
                else
                {
                    // Without Ctrl and with SelectionContinue off, the zone replaces the whole
                    // selection.
                    dentsSelected = dentsRect;
                }

                SetDentsSelectionnees(false, dentsSelected, true);
            }
        }

        #region schema
        public Dictionary<int, byte> DentsSelection
        {
            // Built on first read, with one entry per maxillary and mandibular tooth number and no
            // mode bit set.
            get
            {
                if (_DentsSelection == null)
                {
                    _DentsSelection = new Dictionary<int, byte>();
                    SchemaDBase.GetDentsMaxillaireListe().Union(SchemaDBase.GetDentsMandibuleListe()).ToList().ForEach(d =>
                    {
                        _DentsSelection.Add(d, 0);
                    });
                }
                return _DentsSelection;
            }
            set { Set(ref _DentsSelection, value); }
        }

        public ObservableCollection<Dent> LDentsBouche
        {
            get
            {
                // Built on first read from the maxillary and mandibular lists; the Set... methods
                // later replace it with a new collection holding the same Dent objects.
                if (_LDentsBouche == null)
                {
                    _LDentsBouche = new ObservableCollection<Dent>(SchemaDBase.GetDentsVMMaxillaire().Union(SchemaDBase.GetDentsVMMandibule()));
                }
                return _LDentsBouche;
            }
            set { Set(ref _LDentsBouche, value); }
        }

        /// <summary>
        /// Filters on Arcade 1; LDentsMandibule below filters on Arcade 2.
        /// </summary>
        public IEnumerable<Dent> LDentsMaxillaire => LDentsBouche.Where(d => d.Arcade == 1);

        public IEnumerable<Dent> LDentsMandibule => LDentsBouche.Where(d => d.Arcade == 2);
        #endregion schema

        public bool AfficheFond
        {
            get { return _AfficheFond; }
            set { Set(ref _AfficheFond, value); }
        }

        public void CacherFond()
        {
            AfficheFond = false;
        }


        public bool SelectionAuthorisee
        {
            get { return _SelectionAuthorisee; }
            set { Set(ref _SelectionAuthorisee, value); }
        }

        public void AuthoriserSelection()
        {
            SelectionAuthorisee = true;
            SetDentsSelectionnables(null);
        }

        public bool AfficheOcclusales
        {
            get { return _AfficheOcclusales; }
            set
            {
                // Tooth display is refreshed only when the value actually changes.
                if (Set(ref _AfficheOcclusales, value))
                {
                    UpdateToothPositions(_AfficheOcclusales);
                }
            }
        }
        public void AfficherOcclusales(bool afficher)
        {
            AfficheOcclusales = afficher;
        }

        public bool EditionAuthorisee
        {
            get { return _EditionAuthorisee; }
            // Focusable follows this value, but only when the value changes.
            set { if (Set(ref _EditionAuthorisee, value)) Focusable = value; }
        }

        public bool Focusable
        {
            get { return _Focusable; }
            set { Set(ref _Focusable, value); }
        }

        public bool ShowTamponOnly
        {
            get { return _ShowTamponOnly; }
            set { Set(ref _ShowTamponOnly, value); }
        }

        /// <summary>
        /// Rights returned through CheckCanTransfoDent; CheckTransfoDents combines them with the
        /// current selection.
        /// </summary>
        private bool BiBlioTransfoAbsEnabled
        {
            get;set;
        }
        private bool BiBlioTransfoLactEnabled
        {
            get; set;
        }

        /// <summary>
        /// Computed from the two flags; CheckTransfoDents and CheckCanTransfoDent raise its change
        /// notification explicitly, because the two setters do not.
        /// </summary>
        public bool CanTransfoDent
        {
            get { return CanTransfoLact || CanTransfoAbs; }
        }

        public bool CanTransfoAbs
        {
            get { return _CanTransfoAbs; }
            set { Set(ref _CanTransfoAbs, value); }
        }

        public bool CanTransfoLact
        {
            get { return _CanTransfoLact; }
            set { Set(ref _CanTransfoLact, value); }
        }

        public NomSchema Schema
        {
            get { return _Schema; }
            set
            {
                Set(ref _Schema, value);

            }
        }

        public ObservableCollection<NomSchema> Schemas
        {
            get { return _Schemas; }
            set { Set(ref _Schemas, value); }
        }

        /// <summary>
        /// Schema currently highlighted on the chart; Indefini means no single schema is singled
        /// out.
        /// </summary>
        public NomSchema DrawnSchema
        {
            get { return _DrawnSchema; }
            set { Set(ref _DrawnSchema, value); }
        }
        #region PrivateMethodes


        /// <summary>
        /// Reply payload of the CheckCanTransfoDent request, carrying the two rights.
        /// </summary>
        public struct CanEditDentResult
        {
            public bool canTransfoAbs { get; set; }
            public bool canTransfoLact { get; set; }
          
        }

        public delegate void DentsSelectionEventHandler(SchemaDMessageArgs args);

        /// <summary>
        /// Result of SchemaDBase.GetZonesFromSelection for one selection mode.
        /// </summary>
        private struct ZoneSelectionInfo
        {
            public bool fullZoneSelection;
            public List<zones> zonesSelectionnees;
        }

        void CheckCanTransfoDent()
        {
            // Sends a request carrying a callback; whichever recipient answers for this context
            // calls it with the rights, which are stored and then take effect on the next
            // CheckTransfoDents.
            MessengerInstance.Send(new NotificationMessageAction<CanEditDentResult>(SchemaDMessengerAction.CheckCanTransfoDent.ToString(),
                (CanEditDentResult canExecute) =>
                {
                    BiBlioTransfoAbsEnabled = canExecute.canTransfoAbs;
                    BiBlioTransfoLactEnabled = canExecute.canTransfoLact;
                    RaisePropertyChanged(() => CanTransfoDent);
                }), _context.ContextName);
        }

        private void UpdateToothPositions(bool occlusales)
        {
            // Pushes the occlusal display flag down to each tooth.
            LDentsBouche.ToList().ForEach(d => d.AfficheOcclusale = occlusales);
        }

        /// <summary>
        /// ajouter un schema temporaire pour les dents concernées
        /// Executé sur chaque dent concernée
        /// </summary>
        /// <param name="Actes"></param>
        private void SetDentsSoins(List<DentActe> Actes)
        {
            List<NomSchema> schemas = new List<NomSchema>();

            LDentsBouche.ToList().ForEach(d =>
            {
                // A tooth matches acts on its own number and, if its units digit is 5 or less,
                // acts on that number plus 40: AbsNum 14 matches 14 and 54, while AbsNum 16
                // matches only 16.
                var actes = Actes.Where(a => a.DentNumero == d.AbsNum || (d.AbsNum % 10 <= 5 && a.DentNumero == d.AbsNum + 40))?.ToList();
                // The tooth's act list is replaced rather than merged, so acts from a previous
                // call disappear.
                d.Actes = actes != null ? new ObservableCollection<DentActe>(actes) : new ObservableCollection<DentActe>(); ;
                d.CheckDentLactAbs(false, NomSchema.Indefini);
                // Collects each distinct schema still shown on any tooth after its milk and absent
                // state has been re-evaluated.
                d.ActesAffiches.Select(a => a.Schema).Distinct().ToList().ForEach(s =>
                {
                    if (!schemas.Contains(s))
                        schemas.Add(s);
                });

            });
            // Temporary acts appear on the chart under the Tampon schema, which is added once if
            // any tooth still shows one.
            if (LDentsBouche.ToList().Exists(d => d.ActesTamponAffiches.Count > 0))
            {
                if (!schemas.Contains(NomSchema.Tampon))
                    schemas.Add(NomSchema.Tampon);
            }

            // Sorted so that ShowHideOverCommand's Max and the wheel cycling follow the enum
            // order.
            schemas.Sort();
            Schemas = new ObservableCollection<NomSchema>(schemas);

            RaisePropertyChanged(() => ContientDentsLacteales);

            RaisePropertyChanged(() => Schemas);

            // The view model itself is passed as the sender of the milk and absent tooth report.
            SendInfosDents(this);
        }

        /// <summary>
        /// retire les schemas temporaires des dents qui ont un schema temp
        /// </summary>
        private void ClearSoins()
        {
            // Clears both permanent and temporary acts and every absent, extracted and milk flag;
            // Schemas is neither rebuilt nor re-notified here.
            LDentsBouche.ToList().ForEach(d =>
                d.Actes = new ObservableCollection<DentActe>()
                );
            LDentsBouche.ToList().ForEach(d =>
                d.ActesTampon = new ObservableCollection<DentActe>()
            );
            LDentsBouche.ToList().ForEach(d => d.Absente = d.Extraite = d.ExtraiteTampon = false);
            LDentsBouche.ToList().ForEach(d => d.Lacteale = d.DentDeLait = d.DentDeLaitTampon = false);
            LDentsBouche.ToList().ForEach(d => d.HideHistoActesDent = false);
        }

        private void ResetSelection()
        {
            // Mode_1 is cleared with a notification and Mode_2 silently, then Mode_1 becomes the
            // current mode.
            SetDentsSelectionnees(false, new List<int>(), true, SelectionMode.Mode_1);
            SetDentsSelectionnees(false, new List<int>(), false, SelectionMode.Mode_2);
            SetSelectionAndDisplayMode(SelectionMode.Mode_1);
        }

        /// <summary>
        /// retire les actes temporaires des dents qui ont un schema temp
        /// </summary>
        private void ClearSoinsTemporaires(object sender)
        {
            bool change = false;

            LDentsBouche.ToList().ForEach(d =>
            {
                // A non-null sender removes only its own temporary acts; a null sender removes
                // every temporary act that has any owner.
                var actes = d.ActesTampon.ToList().Where(a => sender != null ? object.Equals(a.ParentIdentifier, sender) : a.ParentIdentifier != null)?.ToList();
                if (actes != null)
                {
                    if (actes.Count > 0)
                    {
                        // The milk and absent report is sent later only when a removed act carried
                        // the milk-tooth or absent-tooth graphic code.
                        if (actes.Exists(a => a.CodeGraphique == UserControls.CodeGraphique.DENTDELAIT || a.CodeGraphique == UserControls.CodeGraphique.DENTABSENTE))
                            change = true;

                        // After removal, each affected tooth recomputes its temporary display,
                        // visible elements, milk and absent state and act target.
                        actes.ForEach(a => d.ActesTampon.Remove(a));
                        d.UpdateAffichageActesTampon();
                        d.CheckDentElementVisibility(NomSchema.Indefini);
                        d.CheckDentLactAbs(true, NomSchema.Indefini);
                       
                        d.CheckCibleActe();
                    }
                }
            });
            // Tampon is taken out of Schemas once no tooth shows a temporary act any more.
            if (!LDentsBouche.ToList().Exists(d => d.ActesTamponAffiches.Count > 0))
            {
                if (Schemas.Contains(NomSchema.Tampon))
                    Schemas.Remove(NomSchema.Tampon);
            }
            RaisePropertyChanged(() => ContientDentsLacteales);
            RaisePropertyChanged(() => Schemas);
            if (change)
            {
                SendInfosDents(sender);
            }
        }

        /// <summary>
        /// ajouter un schema temporaire pour les dents concernées
        /// Executé sur chaque dent concernée
        /// </summary>
        /// <param name="Actes"></param>
        private void AddDentsSoinsTampon(object sender, List<DentActe> Actes)
        {
            LDentsBouche.ToList().ForEach(d =>
            {
                // Acts previously added by the same sender are dropped first, so each call
                // replaces that sender's temporary acts instead of piling them up.
                var ActesD = d.ActesTampon.ToList().Where(a => object.Equals(a.ParentIdentifier, sender))?.ToList();
                if (ActesD != null)
                {
                    if (ActesD.Count > 0)
                    {
                        ActesD.ForEach(a => d.ActesTampon.Remove(a));
                    }
                }
                // Same number matching as SetDentsSoins: AbsNum or AbsNum + 40 for units digits up
                // to 5.
                var actes = Actes.Where(a => a.DentNumero == d.AbsNum || (d.AbsNum % 10 <= 5 && a.DentNumero == d.AbsNum + 40))?.ToList();
                if (actes != null)
                {
                    actes.ForEach(a =>
                    {
                        // The passed act objects themselves are tagged with their owner and the
                        // Tampon schema, which is what ClearSoinsTemporaires later matches on.
                        a.ParentIdentifier = sender;
                        a.Schema = NomSchema.Tampon;
                        d.ActesTampon.Add(a);
                    });
                }
                // Every tooth is refreshed, including teeth that received no act, so acts removed
                // above stop being shown.
                d.UpdateAffichageActesTampon();
                d.CheckDentElementVisibility(NomSchema.Indefini);
                d.CheckDentLactAbs(true, NomSchema.Indefini);
                d.CheckCibleActe();
            });

            if (LDentsBouche.ToList().Exists(d => d.ActesTamponAffiches.Count > 0))
            {
                if (!Schemas.Contains(NomSchema.Tampon))
                    Schemas.Add(NomSchema.Tampon);
            }
            RaisePropertyChanged(() => ContientDentsLacteales);
            RaisePropertyChanged(() => Schemas);
            SendInfosDents(sender);
            // Temporary acts can change whether teeth count as absent or milk, so the
            // transformation commands are re-evaluated.
            CheckTransfoDents();
        }


        /// <summary>
        /// Notifie les modifications concernant les dents lactéales ou absentes
        /// </summary>
        /// <param name="sender">Sender initial de la requête</param>
        private void SendInfosDents(object sender)
        {
            // Nothing is reported unless selection has been authorised on this chart.
            if (!SelectionAuthorisee)
                return;

            // DentsNumeros_2 lists the teeth flagged DentDeLait as AbsNum + 40, while DentsNumeros
            // lists the Numero of teeth flagged Lacteale.
            var dentsDeLait = LDentsBouche.Where(d => d.DentDeLait)?.Select(d => d.AbsNum + 40)?.ToList(); //temporaire
            var dentsLacteales = LDentsBouche.Where(d => d.Lacteale)?.Select(d => d.Numero)?.ToList(); //permanent
            if (dentsLacteales != null)
                MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.InfosDentsLacteales) { DentsNumeros_2 = dentsDeLait, DentsNumeros = dentsLacteales, SenderIdentifier = sender }, _context.ContextName);

            // Absent teeth are always reported by Numero, even when the list is empty.
            MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.InfosDentsAbsentes) { DentsNumeros = LDentsBouche.Where(d => d.Absente)?.Select(d => d.Numero)?.ToList(), SenderIdentifier = sender }, _context.ContextName);
        }

        public void SetDentsLecteales(List<int> numDentsL)
        {
            try
            {
                CanBroadcast = false;
                var ldents = LDentsBouche.ToList();
                // A tooth becomes DentDeLait when its Numero is listed, and keeps an existing
                // DentDeLait flag when Numero - 40 is listed: with {14}, a tooth numbered 54 that
                // was already DentDeLait stays so.
                ldents.ForEach(d => { d.DentDeLait = (numDentsL.Contains(d.Numero) || (d.DentDeLait && numDentsL.Contains(d.Numero - 40))); });
                // Replacing the collection raises LDentsBouche's change notification so bindings
                // re-read every tooth.
                LDentsBouche = new ObservableCollection<Dent>(ldents);
                RaisePropertyChanged(() => ContientDentsLacteales);
            }
            catch (Exception e)
            {
                // Any failure is rethrown wrapped with the method name; the finally block still
                // restores CanBroadcast.
                throw new Exception("SchemaDentaireViewModel - SetDentsLecteales", e);
            }
            finally
            {
                CanBroadcast = true;
            }
        }

        public void SetDentsAbsentes(List<int> numAbs)
        {
            try
            {
                CanBroadcast = false;
                var ld = LDentsBouche.ToList();
                // Absente and Extraite are set together, and teeth missing from the list are reset
                // to false.
                ld.ForEach(d => d.Absente = d.Extraite = numAbs.Contains(d.Numero));
                LDentsBouche = new ObservableCollection<Dent>(ld);
            }
            catch (Exception e)
            {
                throw new Exception("SchemaDentaireViewModel - SetDentsAbsentes", e);
            }
            finally
            {
                CanBroadcast = true;
            }
        }

        public void SetDentsSelectionnables(List<int> numDents)
        {
            try
            {
                CanBroadcast = false;
                var ldents = LDentsBouche.ToList();
                // A null list makes every tooth selectable; otherwise only the listed teeth are.
                ldents.ForEach(d => { d.Selectionnable = numDents == null || numDents.Contains(d.Numero); });
                LDentsBouche = new ObservableCollection<Dent>(ldents);
            }
            catch (Exception e)
            {
                throw new Exception("SchemaDentaireViewModel - SetDentsSelectionnables", e);
            }
            finally
            {
                CanBroadcast = true;
            }
        }

        public void SetDentsNonSelectionnables(List<int> numDents)
        {
            try
            {
                CanBroadcast = false;
                var ldents = LDentsBouche.ToList();
                // The reverse of SetDentsSelectionnables: listed teeth become unselectable and the
                // others selectable, while a null list makes no tooth selectable.
                ldents.ForEach(d => { d.Selectionnable = numDents != null && !numDents.Contains(d.Numero); });
                LDentsBouche = new ObservableCollection<Dent>(ldents);
            }
            catch (Exception e)
            {
                throw new Exception("SchemaDentaireViewModel - SetDentsNonSelectionnables", e);
            }
            finally
            {
                CanBroadcast = true;
            }
        }
     

        /// <summary>
        /// Central selection routine: bToutes selects every tooth; otherwise numDents lists the
        /// teeth to select in the given mode, and every other tooth is deselected in that mode
        /// only.
        /// </summary>
        public void SetDentsSelectionnees(bool bToutes, List<int> numDents, bool bSendNotification = false, SelectionMode? selectionMode = null)
        {
            try
            {
                CanBroadcast = false;
                // Without an explicit mode, the current SchemaSelectionMode is used.
                selectionMode = selectionMode ?? SchemaSelectionMode;
                if (selectionMode == SelectionMode.Mode_2)
                {
                    // A non-empty Mode_2 selection stops the blinking that
                    // SetSelectionAndDisplayMode starts when Mode_2 becomes current.
                    if(Blink && numDents.Count > 0)
                        Blink = false;
                }
                
                List<int> dents = new List<int>();

                foreach (Dent d in LDentsBouche)
                {
                    byte b = DentsSelection[d.AbsNum];

                    // Both AbsNum and AbsNum + 40 match, so listing 54 also selects the tooth
                    // whose AbsNum is 14.
                    bool selected = bToutes || numDents.Contains(d.AbsNum) || numDents.Contains(d.AbsNum + 40);
                    if (selectionMode == SelectionMode.Mode_1)
                    {
                        // Only the bit of this mode changes: with a stored 3, deselecting in
                        // Mode_1 gives 3 & 254 = 2, keeping the Mode_2 selection.
                        DentsSelection[d.AbsNum] = (byte)(selected ? b | 1 : b & 254);
                        d.Selectionnee = selected;
                        if (selected)
                            dents.Add(d.Numero);
                    }
                    else if (selectionMode == SelectionMode.Mode_2)
                    {
                        DentsSelection[d.AbsNum] = (byte)(selected ? b | 2 : b & 253);
                        d.Selectionnee2 = selected;
                        // The notification carries Numero, while DentsSelection is keyed by
                        // AbsNum.
                        if (selected)
                            dents.Add(d.Numero);
                    }
                }

                ZoneSelectionInfo zSelInfo = new ZoneSelectionInfo();
                // Works out which zones the selection covers and whether it covers them fully; the
                // result is stored per mode and forwarded in the notification.
                zSelInfo.fullZoneSelection = SchemaDBase.GetZonesFromSelection(dents, ref zSelInfo.zonesSelectionnees);
                ZonesSelectionsInfos[(byte)selectionMode] = zSelInfo;

                if (bSendNotification)
                {
                    SchemaDMessageArgs msg = new SchemaDMessageArgs(SchemaDMessengerAction.NewSelection) 
                    { DentsNumeros = dents, 
                      ZonesSelection = zSelInfo.zonesSelectionnees, 
                      FullZoneSelection = zSelInfo.fullZoneSelection,
                      SelectionMode = selectionMode,
                    };

                    // The event always fires when notification is requested; the messenger copy is
                    // skipped without a context or in silent mode.
                    OnDentsSelectionChanged?.Invoke(msg);

                    if (_context != null && !_SilentMode)
                        MessengerInstance.Send(msg, _context.ContextName);
                }


                // Transformation rights depend only on the Mode_1 selection, so a Mode_2 change
                // leaves them as they are.
                if (selectionMode == SelectionMode.Mode_1)
                    CheckTransfoDents();

            }
            catch (Exception e)
            {
                throw new Exception("SchemaDentaireViewModel - SetDentsSelectionnees", e);
            }
            finally
            {
                CanBroadcast = true;
            }
        }

        /// <summary>
        /// Affiche ou cache les modes des sélections d¡une zone2 ou des zones2 : les modes restent intacts - DentsSelection
        /// </summary>
        /// <param name="S_Mode"></param>
        /// <param name="D_Mode"></param>
        private void SetSelectionAndDisplayMode(SelectionMode? S_Mode = null,byte? D_Mode = null)
        {
            // Selecting a mode also forces its bit into the display mask: with display 1 and
            // S_Mode Mode_2 (bit 2), D_Mode becomes 1 | 2 = 3.
            if (S_Mode != null)
            {
                SchemaSelectionMode = S_Mode.Value;
                if ((D_Mode == null && ((byte)SchemaSelectionDisplayMode & (byte)S_Mode.Value) == 0) ||
                     (D_Mode != null && ((byte)D_Mode & (byte)S_Mode.Value) == 0)) D_Mode = (byte)((D_Mode ?? SchemaSelectionDisplayMode) | (byte)S_Mode.Value);
                // Blinking is on while Mode_2 is current and off for Mode_1.
                Blink = SchemaSelectionMode==SelectionMode.Mode_2;
            }

            if (D_Mode != null && D_Mode.Value != SchemaSelectionDisplayMode)
            {
                // b keeps the bits shown both before and after; only modes outside b have their
                // tooth flags rewritten.
                byte b = (byte)((int)SchemaSelectionDisplayMode & (int?)D_Mode);
                SchemaSelectionDisplayMode = D_Mode.Value;
                foreach (SelectionMode sm in Enum.GetValues(typeof(SelectionMode)))
                {
                    int i = 0;
                    if ((b & (byte)sm) == 0)
                    {
                        // i is 0, so this is true exactly when the mode's bit is in the new
                        // display mask. Example: going from 3 to 1 gives b = 1, Mode_2 is
                        // rewritten with selected false and every Selectionnee2 is cleared, while
                        // DentsSelection keeps the bits so showing Mode_2 again restores them.
                        bool selected = !(i == ((byte)sm & (int)D_Mode));
                        foreach (Dent dent in LDentsBouche)
                        {
                            switch (sm)
                            {
                                case SelectionMode.Mode_1:
                                    // A tooth shows the mode's selection only if the mode is
                                    // displayed and its own bit for that mode is set.
                                    dent.Selectionnee = selected && (((byte)sm & DentsSelection[dent.AbsNum]) != 0);
                                    break;
                                case SelectionMode.Mode_2:
                                    dent.Selectionnee2 = selected && (((byte)sm & DentsSelection[dent.AbsNum]) != 0);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        private void CheckTransfoDents()
        {
            // Reads the selection from the Mode_1 bit in DentsSelection, whatever the current
            // mode.
            List<int> selection = DentsSelection.ToList().Where(p => (p.Value & (byte)SelectionMode.Mode_1) != 0).Select(p => p.Key).ToList();
            List<Dent> sels = LDentsBouche.Where(d => selection.Contains(d.AbsNum)).ToList();
            bool selectionOK = selection.Count > 0;
            bool oneSelection = selection.Count == 1;
            // Absent transformation needs the right, a non-empty selection and at least one
            // selected tooth that is not already absent; the one-tooth and many-teeth branches
            // test the same thing.
            CanTransfoAbs = BiBlioTransfoAbsEnabled && selectionOK && ((oneSelection && !sels.First().Absente) || (!oneSelection && sels.Exists(d => !d.Absente)));
            // Milk transformation also needs at least one selected tooth that is not Lacteale and
            // whose units digit is 5 or less, so a selection of only {16} leaves it disabled.
            CanTransfoLact = BiBlioTransfoLactEnabled && selectionOK && ((oneSelection && !sels.First().Lacteale && sels.First().AbsNum % 10 <= 5) || (!oneSelection && sels.Exists(d => !d.Lacteale && d.AbsNum % 10 <= 5)));

            RaisePropertyChanged(() => CanTransfoDent);
        }
        #endregion


        #region Cammand

        public RelayCommand SendTransfoLactCommand
        {
            get
            {
                return _SendTransfoLactCommand ?? (_SendTransfoLactCommand = new RelayCommand(() =>
                {
                    // Works from the Selectionnee flags, which hold the Mode_1 selection.
                    List<Dent> dentsSelection = LDentsBouche.Where(d => d.Selectionnee).ToList();
                    List<Dent> NotEligible = dentsSelection.Where(d => d.AbsNum % 10 > 5 || d.Lacteale).ToList();
                    // Teeth with a units digit above 5 or already Lacteale are dropped, and the
                    // narrowed selection is applied and notified before the request goes out,
                    // because the request itself carries no teeth.
                    if (NotEligible.Count > 0)
                    {
                        NotEligible.ForEach(d => dentsSelection.Remove(d));
                        SetDentsSelectionnees(false, dentsSelection.Select(d => d.Numero).ToList(),true, SelectionMode.Mode_1);
                    }

                    MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.TansfoDentsLact), _context.ContextName);
                }));
            }
        }

        public RelayCommand SendTransfoAbsCommand
        {
            get
            {
                return _SendTransfoAbsCommand ?? (_SendTransfoAbsCommand = new RelayCommand(() =>
                {
                    List<Dent> dentsSelection = LDentsBouche.Where(d => d.Selectionnee).ToList();
                    // Teeth already absent are dropped and the narrowed selection is notified
                    // before the request, which carries no teeth.
                    List<Dent> NotEligible = dentsSelection.Where(d => d.Absente).ToList();
                    if (NotEligible.Count > 0)
                    {
                        NotEligible.ForEach(d => dentsSelection.Remove(d));
                        SetDentsSelectionnees(false, dentsSelection.Select(d => d.Numero).ToList(),true, SelectionMode.Mode_1);
                    }

                    MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.TansfoDentsAbs), _context.ContextName);
                }));
            }
        }

        

        public RelayCommand BroadcastSelectionCommand
        {
            get
            {
                // Rebuilds a NewSelection from the Selectionnee flags with no SelectionMode set;
                // it can run only while CanBroadcast is true.
                return _BroadcastSelectionCommand ?? (_BroadcastSelectionCommand = new RelayCommand(() =>
                {
                    var l = LDentsBouche.Where(d => d.Selectionnee);
                    List<int> dents = new List<int>();
                    if (l.Count() > 0)
                        dents = l.Select(d => d.Numero).ToList();

                        List<zones> LzoneSelection = new List<zones>();
                        // An empty selection is still analysed and broadcast with an empty list.
                        bool fullZoneSelection = SchemaDBase.GetZonesFromSelection(dents, ref LzoneSelection);

                        SchemaDMessageArgs msg = new SchemaDMessageArgs(SchemaDMessengerAction.NewSelection) 
                        { DentsNumeros = dents
                          , ZonesSelection = LzoneSelection
                          , FullZoneSelection = fullZoneSelection
                        };

                        OnDentsSelectionChanged?.Invoke(msg);

                        if (_context != null && !_SilentMode)
                            MessengerInstance.Send(msg, _context.ContextName);

                }, () => CanBroadcast));
            }
        }

        public RelayCommand<List<object>> DentsSelectionCommand
        {
            get
            {
                // A new command is built on every read. A click selection replaces the current
                // mode's selection with the selectable Dent items; if none qualify, the selection
                // is left unchanged.
                return new RelayCommand<List<object>>((List<object> LSelection) =>
                {
                    if (!SelectionAuthorisee)
                        return;

                    List<int> LDentsNum = new List<int>();
                    foreach (object O in LSelection)
                    {
                        // The exact-type check ignores any item whose runtime type is not Dent
                        // itself.
                        if (O.GetType() == typeof(Dent) && ((Dent)O).Selectionnable)
                            LDentsNum.Add(((Dent)O).AbsNum);
                    }
                    if (LDentsNum.Count > 0)
                        SetDentsSelectionnees(false, LDentsNum,true);
                });
            }
        }

        public RelayCommand<List<object>> DentsSelectionAjoutSuppCommand
        {
            get
            {
                return new RelayCommand<List<object>>((List<object> LSelection) =>
                {
                    if (!SelectionAuthorisee)
                        return;

                    // Starts from the current mode's selection and toggles each clicked selectable
                    // tooth; in box mode a tooth already selected stays selected.
                    List<int> LDentsNum = GetSelection();
                    foreach (object O in LSelection)
                    {
                        if (O.GetType() == typeof(Dent) && ((Dent)O).Selectionnable)
                        {

                            if (LDentsNum.Contains(((Dent)O).AbsNum) == false)
                                LDentsNum.Add(((Dent)O).AbsNum);
                            else
                              if (!BoxSelectionMode) LDentsNum.Remove(((Dent)O).AbsNum); // sélectio par boîte
                        }
                    }
                    // Applied even when nothing changed, so a notification is always sent.
                    SetDentsSelectionnees(false, LDentsNum, true);
                });
            }
        }

        List<int> GetSelection()
        {
           // Teeth whose bit for the current mode is set, in dictionary order.
           return DentsSelection.ToList().Where(p => ((p.Value & (byte)SchemaSelectionMode) != 0))?.Select(p => p.Key)?.ToList();
        }

        public RelayCommand ReinitSelection
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Clears the current mode's selection and notifies; unlike the key and click
                    // commands, it does not check SelectionAuthorisee.
                    SetDentsSelectionnees(false, new List<int>(), true);
                });
            }
        }

        public RelayCommand<KeyEventArgs> KeyPressedCommand
        {
            get
            {
                return _KeyPressedCommand ?? (_KeyPressedCommand = new RelayCommand<KeyEventArgs>((KeyEventArgs args) =>
                {
                    if (!SelectionAuthorisee)
                        return;
                    // Escape clears the current mode's selection and notifies.
                    if (args.Key == Key.Escape)
                    {
                        SetDentsSelectionnees(false, new List<int>(), true);
                    }
                    else
                    {
                        if (EditionAuthorisee)
                        {
                            // Arrow keys move the Mode_1-selected teeth by 2 units, but only when
                            // editing is allowed.
                            List<Dent> LDent = LDentsBouche.ToList().Where(d => d.Selectionnee).ToList();

                            IEnumerable<Dent> LMax = LDent.Where(d => d.Arcade == 1);
                            // A selection that spans both arches is not moved at all.
                            if (LDent.Where(d => d.Arcade == 2).Count() > 0 && LMax.Count() > 0)
                                return;

                            switch (args.Key)
                            {
                                case Key.Up:
                                    LDent.ForEach(d => d.YPosOffset -= 2);
                                    break;
                                case Key.Down:
                                    LDent.ForEach(d => d.YPosOffset += 2);
                                    break;
                                case Key.Left:
                                    LDent.ForEach(d => d.XPosOffset -= 2);
                                    break;
                                case Key.Right:
                                    LDent.ForEach(d => d.XPosOffset += 2);
                                    break;


                            }
                        }
                    }
                }));

            }
        }

        public RelayCommand<bool> ShowHideOverCommand
        {
            get
            {
                return _ShowHideOverCommand ?? (_ShowHideOverCommand = new RelayCommand<bool>((bool isOver) =>
                {
                    // Hovering highlights the highest schema in enum order and hides act targets;
                    // leaving restores the default view with Indefini.
                    DrawnSchema = (isOver && Schemas.Count > 0) ? Schemas.Max() : NomSchema.Indefini;
                    LDentsBouche.ToList().ForEach(d =>
                    {
                        if (isOver)
                        {
                            d.CibleActe = false;
                            d.CheckDentElementVisibility(DrawnSchema);
                            d.CheckDentLactAbs(false, DrawnSchema);
                            d.CheckDentLactAbs(true, DrawnSchema);
                        }
                        else
                        {
                            d.CheckCibleActe();
                            d.CheckDentElementVisibility(NomSchema.Indefini);
                            d.CheckDentLactAbs(false, NomSchema.Indefini);
                            d.CheckDentLactAbs(true, NomSchema.Indefini);
                        }
                    });
                }
                ));
            }
        }

        public RelayCommand<System.Windows.Input.MouseWheelEventArgs> ChangeSchemaVisibilityCommand
        {
            get
            {
                return _ChangeSchemaVisibilityCommand ?? (_ChangeSchemaVisibilityCommand = new RelayCommand<System.Windows.Input.MouseWheelEventArgs>((System.Windows.Input.MouseWheelEventArgs args) =>
                {
                    // A negative delta moves forward through Schemas, and a positive one moves
                    // backward.
                    bool down = args.Delta < 0;
                    // The wheel only cycles while a schema is highlighted; otherwise the teeth are
                    // just refreshed with Indefini.
                    if (DrawnSchema != NomSchema.Indefini)
                    {
                        var i = Schemas.IndexOf(DrawnSchema);
                        // The index wraps in both directions: with Schemas [A,B,C], going down
                        // from C gives A and going up from A gives C.
                        DrawnSchema = (down) ? ((i = i + 1) < Schemas.Count() ? Schemas[i] : Schemas[0]) : ((i = i - 1) >= 0 ? Schemas[i] : Schemas[Schemas.Count() - 1]);
                    }
                    LDentsBouche.ToList().ForEach(d =>
                    {
                        d.CheckDentElementVisibility(DrawnSchema);
                        d.CheckDentLactAbs(false, DrawnSchema);
                        d.CheckDentLactAbs(true, DrawnSchema);
                    });
                }
                ));
            }
        }
        #endregion

    }
}

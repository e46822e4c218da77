using AssistantContext;
using BridgeToolLib.Data;
using BridgeToolLib.Methods;
using BridgeToolLib.Model;
using BridgeToolLib.Resources;
using CalbeVo.Diagnostic;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using SchemaDentaireVectoriel.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace BridgeToolLib.ViewModel
{
    public delegate void BridgeValidationEventHandler(object sender, List<BridgeValidationContent> bridges, bool bDevis = false);

    public delegate void CanCloseBridgeToolEventHandler();

    /// <summary>
    /// Main view model of the bridge tool. From the teeth and missing teeth it is given it builds
    /// the bridge elements (present teeth are pillars, missing ones intermediates), proposes one
    /// bridge per material with its CCAM acts (MBridges.GetBridgeActes), sorted by BridgeComparer,
    /// and hands the chosen bridge back to the host on validation.
    /// </summary>
    public class BridgeToolViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// The materials proposed, each with the specificity its bridge takes.
        /// </summary>
        private static readonly (BridgeMateriau Materiau, BridgeSpecificite Specificite, string Nom)[] Propositions =
        {
            (BridgeMateriau.Metal, 0, "Métal"),
            (BridgeMateriau.Ceramometallique, 0, "Céramo-métallique"),
            (BridgeMateriau.Ceramoceramique, BridgeSpecificite.CeramoCeram, "Céramo-céramique"),
            (BridgeMateriau.Precieu, BridgeSpecificite.Precieux, "Précieux")
        };

        private readonly IContext _context;
        private readonly IDataAccess _dataAccess;
        private readonly ILogManager _logger;
        /// <summary>
        /// The screen's thread: the host may lay out the tool from another one.
        /// </summary>
        private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;

        private List<ActeElementCCAM> _DataActes = new List<ActeElementCCAM>();
        private ObservableCollection<BridgeVM> _Bridges = new ObservableCollection<BridgeVM>();
        private BridgeVM _SelectedBridge;
        private string _Message = string.Empty;
        private bool _ValidationEnCours;
        private bool _AjoutBridgeProvisoire;
        private bool _Calculating;
        /// <summary>
        /// The missing teeth of the bridges laid out, null until then.
        /// </summary>
        private string _Absentes;
        private RelayCommand _ValidateCommand;
        private RelayCommand _CloseCommand;

        #endregion

        #region Events

        public event BridgeValidationEventHandler OnBridgeValidation;

        public event CanCloseBridgeToolEventHandler CanCloseBridgeTool;

        /// <summary>
        /// Asks the host for the reimbursement base of a CCAM code, in cents.
        /// </summary>
        public event Func<string, int?> GetBaseSecuActeCCAM;

        #endregion

        #region Constructor

        public BridgeToolViewModel(IContext context, IDataAccess dataAccess, ILogManager logger)
        {
            _context = context;
            _dataAccess = dataAccess;
            _logger = logger;

            // The data access announces the codes the cabinet has not set up, and clears them at
            // each refresh.
            MessengerInstance.Register<NotificationMessage<string>>(this, x =>
            {
                if (x.Notification == DataAccess.ccam_error_code_name)
                    Message = "Codes CCAM non paramétrés : " + x.Content;
                else if (x.Notification == DataAccess.ccam_ok_code_name)
                    Message = string.Empty;
            });

            // The chart on the context's channel: the teeth picked in the bridge mode are the
            // bridge's teeth.
            MessengerInstance.Register<SchemaDMessageArgs>(this, _context.ContextName, async x =>
            {
                if (x.Action == SchemaDMessengerAction.NewSelection && x.SelectionMode == SelectionMode.Mode_2 && _Absentes != null)
                    await InitBridgeToolDataAsync(string.Join(";", x.DentsNumeros), _Absentes, DevisMode, SurImplant, DateSoin);
            });
        }

        #endregion

        #region Properties

        /// <summary>
        /// Set when the tool runs inside the assistant, which then closes it after a validation.
        /// </summary>
        public bool IntegratedMode { get; set; }

        /// <summary>
        /// The context the tool works in: the chart showing the bridge listens on its channel.
        /// </summary>
        public IContext Context => _context;

        public bool DevisMode { get; private set; }

        public bool SurImplant { get; private set; }

        public DateTime DateSoin { get; private set; } = DateTime.Today;

        /// <summary>
        /// Adds the provisional bridge act to each proposal.
        /// </summary>
        public bool AjoutBridgeProvisoire
        {
            get => _AjoutBridgeProvisoire;
            set
            {
                if (Set(ref _AjoutBridgeProvisoire, value))
                    Bridges.ToList().ForEach(b => CalculeActes(b));
            }
        }

        public ObservableCollection<BridgeVM> Bridges { get => _Bridges; set => Set(ref _Bridges, value); }

        public BridgeVM SelectedBridge
        {
            get => _SelectedBridge;
            set
            {
                if (Set(ref _SelectedBridge, value))
                    RaiseCanValidateChanged();
            }
        }

        /// <summary>
        /// Why no bridge can be proposed or sent, empty when all is well.
        /// </summary>
        public string Message { get => _Message; set => Set(ref _Message, value); }

        public bool ValidationEnCours
        {
            get => _ValidationEnCours;
            set
            {
                if (Set(ref _ValidationEnCours, value))
                    RaiseCanValidateChanged();
            }
        }

        public IEnumerable<BridgeMateriau> Materiaux => Propositions.Select(p => p.Materiau).Concat(new[] { BridgeMateriau.Resine });

        #endregion

        #region Initialisation

        /// <summary>
        /// Host entry: the cabinet and the patient's status (PatientStatus value) go to the context,
        /// then the tool is laid out. Returns the number of teeth of the bridges, -1 on error.
        /// </summary>
        public async Task<int> InitBridgeToolAsync(string dents, string absentes, ushort numCabinet, short statutPatient, bool bDevisMode, bool bSurImplant, DateTime dateSoin)
        {
            _context.IDUtilisateur = numCabinet;
            _context.PatientStatus = Enum.IsDefined(typeof(PatientStatus), (int)statutPatient) ? (PatientStatus)statutPatient : PatientStatus.Standard;
            return await InitBridgeToolDataAsync(dents, absentes, bDevisMode, bSurImplant, dateSoin);
        }

        /// <summary>
        /// Lays out the bridges from the teeth and the missing teeth ("11;12;" lists): one group of
        /// teeth an arch, one proposal a material. Returns the number of teeth, -1 on error.
        /// </summary>
        public async Task<int> InitBridgeToolDataAsync(string dents, string absentes, bool bDevisMode, bool bSurImplant, DateTime dateSoin)
        {
            try
            {
                if (!await PrepareAsync(bDevisMode, bSurImplant, dateSoin))
                    return -1;

                string refus = null;
                List<int> absents = ParseDents(absentes);
                List<DentVM> LDents = ParseDents(dents).Distinct().Select(n => NewDent(n, absents.Contains(n))).Where(d => d.Position >= 0).ToList();

                var propositions = new List<BridgeVM>();
                foreach (var arcade in LDents.GroupBy(d => d.EstArcadeSup))
                {
                    foreach (var p in Propositions)
                    {
                        var bridge = new BridgeVM(_context, _dataAccess) { Name = p.Nom, Specificite = p.Specificite };
                        arcade.OrderBy(d => d.Position).ToList().ForEach(d => bridge.Dents.Add(new DentBridgeVM(d) { Materiau = p.Materiau }));
                        if (CalculeActes(bridge, out string message) >= 0)
                            propositions.Add(bridge);
                        else
                            refus = message;
                    }
                }
                SetPropositions(propositions);
                MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.SetDentsAbsentes) { DentsNumeros = absents }, _context.ContextName);
                SendSchemaD(LDents.Select(d => d.Numero).ToList(), absents);
                // No material gives a bridge the rules accept: the selection is refused.
                if (propositions.Count == 0)
                    Message = refus ?? "Aucune dent de bridge.";
                return LDents.Count;
            }
            catch (Exception e)
            {
                _logger?.Error("BridgeToolViewModel - InitBridgeToolDataAsync", e, false);
                Message = e.Message;
                return -1;
            }
        }

        /// <summary>
        /// Opens the tool again on a bridge already validated, with its teeth and materials.
        /// </summary>
        public async Task InitBridgeToolDataFromBridgeDefinition(BridgeVM bridgeBase, bool bSurImplant, DateTime dateSoin)
        {
            try
            {
                if (!await PrepareAsync(DevisMode, bSurImplant, dateSoin) || bridgeBase == null)
                    return;
                var bridge = bridgeBase.DeepCopy();
                CalculeActes(bridge);
                SetPropositions(new List<BridgeVM> { bridge });
                // Reopened from the assistant, whose chart already holds the patient's missing teeth.
                SendSchemaD(bridge.Dents.Select(d => d.Numero).ToList(), bridge.Dents.Where(d => d.Absente).Select(d => d.Numero).ToList());
            }
            catch (Exception e)
            {
                _logger?.Error("BridgeToolViewModel - InitBridgeToolDataFromBridgeDefinition", e, false);
                Message = e.Message;
            }
        }

        private async Task<bool> PrepareAsync(bool bDevisMode, bool bSurImplant, DateTime dateSoin)
        {
            DevisMode = bDevisMode;
            SurImplant = bSurImplant;
            DateSoin = dateSoin;
            ValidationEnCours = false;
            Message = string.Empty;
            ActesTableBaseCCAM.SetCurrentDate(dateSoin);

            int res = await _dataAccess.RefreshDataAsync();
            _DataActes = await _dataAccess.GetDataActesAsync() ?? new List<ActeElementCCAM>();
            // Codes the cabinet has not set up come back without a Cyvelix reference.
            _dataAccess.MissingCCAMCodes = string.Join(", ", _DataActes.Where(a => string.IsNullOrWhiteSpace(a.RefActe)).Select(a => a.CodeCCAMStr).Distinct());
            if (res < 0 && _DataActes.Count == 0)
            {
                Message = "Impossible de charger les actes de bridges du cabinet.";
                return false;
            }
            return true;
        }

        private void SetPropositions(List<BridgeVM> propositions)
        {
            Bridges.ToList().ForEach(b => b.Dents.ToList().ForEach(d => d.PropertyChanged -= Dent_PropertyChanged));
            propositions.Sort(new BridgeComparer());
            propositions.ForEach(b => b.Dents.ToList().ForEach(d => d.PropertyChanged += Dent_PropertyChanged));
            Bridges = new ObservableCollection<BridgeVM>(propositions);
            SelectedBridge = Bridges.FirstOrDefault();
        }

        /// <summary>
        /// Shows the bridge on the chart listening on the context's channel, with the chart's own
        /// actions: the selection open to the user, the bridges display mode and the bridge's
        /// teeth in it. The missing teeth are kept for the teeth the user picks there.
        /// </summary>
        private void SendSchemaD(List<int> dents, List<int> absentes)
        {
            _Absentes = string.Join(";", absentes);
            MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.AuthoriserSelection), _context.ContextName);
            MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.SetSelectionAndDisplayMode) { SelectionMode = SelectionMode.Mode_2, DisplayMode = (byte)DisplayMode.Bridges }, _context.ContextName);
            MessengerInstance.Send(new SchemaDMessageArgs(SchemaDMessengerAction.DisplaySelection) { DentsNumeros = dents, SelectionMode = SelectionMode.Mode_2 }, _context.ContextName);
        }

        private static DentVM NewDent(int numero, bool absente)
        {
            bool sup = ArcadesNumeros.NumDentsArcadeSup.Contains(numero);
            return new DentVM
            {
                Numero = numero,
                EstArcadeSup = sup,
                Position = Array.IndexOf(sup ? ArcadesNumeros.NumDentsArcadeSup : ArcadesNumeros.NumDentsArcadeInf, numero),
                Absente = absente
            };
        }

        private static List<int> ParseDents(string dents)
        {
            var res = new List<int>();
            foreach (string s in (dents ?? string.Empty).Split(new[] { ';', ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
                if (int.TryParse(s, out int n))
                    res.Add(n);
            return res;
        }

        #endregion

        #region Calcul des actes

        /// <summary>
        /// Works out the acts of a bridge by the code's rules; a bridge on implants is not certified
        /// reimbursable. Returns GetBridgeActes's code (negative when the bridge is refused).
        /// </summary>
        private int CalculeActes(BridgeVM bridge) => CalculeActes(bridge, out _);

        private int CalculeActes(BridgeVM bridge, out string message)
        {
            message = null;
            if (_Calculating)
                return 0;
            try
            {
                // GetBridgeActes sets base and element flags on the teeth; their changes must not
                // start a new calculation.
                _Calculating = true;
                bool cmu = _context.PatientStatus == PatientStatus.CSS;
                bool acs = _context.PatientStatus == PatientStatus.ACS;
                var res = bridge.GetBridgeActes(_DataActes, true, cmu, acs, !SurImplant, AjoutBridgeProvisoire);
                foreach (ActeBridgeVM acte in bridge.Actes)
                {
                    int? baseSecu = GetBaseSecuActeCCAM?.Invoke(acte.CodeCCAM);
                    if (baseSecu.HasValue && baseSecu > 0)
                        acte.Remboursement = baseSecu.Value / 100d;
                }
                bridge.UpdateDisplayedData();
                if (res.returnCode < 0)
                    _logger?.Info($"BridgeToolViewModel - {bridge.Name} : {res.message}");
                message = res.message;
                if (bridge == SelectedBridge)
                    Message = res.returnCode < 0 ? res.message : string.Empty;
                return res.returnCode;
            }
            finally
            {
                _Calculating = false;
                RaiseCanValidateChanged();
            }
        }

        private void Dent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_Calculating || !(sender is DentBridgeVM dent))
                return;
            if (e.PropertyName == nameof(DentBridgeVM.Materiau) || e.PropertyName == nameof(DentBridgeVM.ElementType)
                || e.PropertyName == nameof(DentBridgeVM.NRD) || e.PropertyName == nameof(DentBridgeVM.SurInlayCore))
            {
                var bridge = Bridges.FirstOrDefault(b => b.Dents.Contains(dent));
                if (bridge != null)
                    CalculeActes(bridge);
            }
        }

        private void RaiseCanValidateChanged()
        {
            if (_dispatcher.CheckAccess())
                ValidateCommand.RaiseCanExecuteChanged();
            else
                _dispatcher.BeginInvoke(new Action(ValidateCommand.RaiseCanExecuteChanged));
        }

        #endregion

        #region Validation et fermeture

        /// <summary>
        /// Sends the selected bridge and its acts to the host; refused while a bridge has no acts.
        /// </summary>
        public RelayCommand ValidateCommand => _ValidateCommand ?? (_ValidateCommand = new RelayCommand(() =>
        {
            ValidationEnCours = true;
            var contents = new List<BridgeValidationContent>
            {
                new BridgeValidationContent { BridgeBase = SelectedBridge, Actes = SelectedBridge.Actes.ToList() }
            };
            OnBridgeValidation?.Invoke(this, contents, DevisMode);
            if (IntegratedMode)
            {
                ValidationEnCours = false;
                CanCloseBridgeTool?.Invoke();
            }
        }, () => !ValidationEnCours && SelectedBridge != null && SelectedBridge.Actes.Count > 0 && !SelectedBridge.Actes.Any(a => string.IsNullOrWhiteSpace(a.RefActe))));

        public RelayCommand CloseCommand => _CloseCommand ?? (_CloseCommand = new RelayCommand(() => CanCloseBridgeTool?.Invoke()));

        /// <summary>
        /// The host's answer to a validation: on success the tool may close, else it can be sent
        /// again.
        /// </summary>
        public Task NotifyEndOfValidationProcessAsync(bool bSuccess)
        {
            ValidationEnCours = false;
            if (bSuccess)
                CanCloseBridgeTool?.Invoke();
            else
                Message = "L'envoi du bridge a échoué.";
            return Task.FromResult(bSuccess);
        }

        /// <summary>
        /// Empties the tool as the host closes it.
        /// </summary>
        public void SendCloseMessage()
        {
            SetPropositions(new List<BridgeVM>());
            _Absentes = null;
            Message = string.Empty;
            ValidationEnCours = false;
        }

        #endregion
    }
}

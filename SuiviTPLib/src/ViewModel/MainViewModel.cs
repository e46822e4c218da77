/*
 * Holds the WPF view-model state for the SuiviTP screen: invoice, transfer, one-off deduction and
 * one-off payment lists, plus the bank choice and a busy/progress indicator. The constructor
 * stores the injected managers and services, initialises the Btrieve service and subscribes to
 * transfer-selection messages. GetDataCommand starts OnGetDataAsync, which reads DRE and FSP
 * records from the CaldelixNetDAL repositories on a worker thread. It then chains the file readers
 * and the Gestion* builders in a fixed order, each step relying on the lists the earlier ones
 * filled. The remaining commands hand a single item to their matching On* handler.
 */
using CaldelixNetDAL;
using CaldelixNetDAL.Services.Abstract;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using JCFrameworkUILib.Helpers;
using CalbeVo.Diagnostic;
using PeltaTro.EntitiesV3;
using PeltaTro.EntitySV;
using BeldaZo.Manager.Abstract;
using BeldaZo.Manager.Managers.Abstract;
using Microsoft.Win32;
using SuiviTPLib.Logging;
using SuiviTPLib.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;

namespace SuiviTPLib.ViewModel
{
    public partial class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Native StdCall entry point returning an unmanaged pointer; callers must marshal the
        /// pointer themselves to get a usable value.
        /// </summary>
        [DllImport("Pxsesam.dll", CallingConvention = CallingConvention.StdCall)]
        internal extern static IntPtr pxGetPyxvitalPath();

        /// <summary>
        /// INI section and key under which DatePremiereInstall reads and writes the first-install
        /// date in the per-cabinet file.
        /// </summary>
        private const string SectionSuiviTP = "SuiviTP";
        private const string KeyDateInstallation = "DateInstallation";

        public event EventHandler OnValidateVirementEventHandler;

        #region FIELDs

        /// <summary>
        /// Managers and services injected through the constructor; they are assigned once and never
        /// replaced.
        /// </summary>
        private IRSPManager _rspManager;
        private IFSEManager _fseManager;
        private IAMCPyxManager _amcPyxManager;
        private ITablePyxVitalManager _tablePyxManager;
        private IBtrieveService _btrieveService;
        IClient3Service _client3Service;
        ISoin1Service _soin1Service;
        ISoinObsService _soinObsService;
        /// <summary>
        /// Repository rows for the current CabinetId, filled by OnGetDataAsync; a failed read
        /// leaves an empty list rather than null.
        /// </summary>
        private List<FseV3> _lstFichierFseCaldelix;
        private List<DreV3> _lstFichierDreCaldelix;
        private List<FspV3> _lstFichierFspCaldelix;

        /// <summary>
        /// File-based lists built by GetFichierFSE, GetFichiersDRESeules and GetFichierRSP during
        /// loading, before the Gestion* steps run.
        /// </summary>
        private List<FseFileSV> _listeFichierFSE;
        private List<FseFileSV> _listeFichierDRE;
        private List<RspVM> _listeFichierRSP580;

        /// <summary>
        /// Created in the constructor and writes ProgressValue; Progress&lt;int&gt; posts each
        /// report to the synchronization context captured at construction.
        /// </summary>
        private IProgress<int> _progressHandler;
        #endregion

        #region PROPERTIES

        private int _cabinetId;
        public int CabinetId
        {
            get => _cabinetId;
            set
            {
                _cabinetId = value;
                RaisePropertyChanged(() => CabinetId);
            }
        }

        private string _numeroPS;
        public string NumeroPS
        {
            get => _numeroPS;
            set
            {
                _numeroPS = value;
                RaisePropertyChanged(() => NumeroPS);
            }
        }

        /// <summary>
        /// Numeric form of NumeroPS: text that does not parse as an unsigned integer (null, empty,
        /// negative or too large) yields 0, so "12345" gives 12345 and "-1" gives 0.
        /// </summary>
        public uint NumeroPSValue
        {
            get
            {
                uint.TryParse(_numeroPS, out var num);
                return num;
            }
        }

        private string _praticienNomPrenom = "Default Value";
        public string PraticienNomPrenom
        {
            get => _praticienNomPrenom;
            set
            {
                _praticienNomPrenom = value;
                RaisePropertyChanged(() => PraticienNomPrenom);
            }
        }

        private bool _isBusy;
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                _isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        /// <summary>
        /// Starts at 50, so a bound progress bar shows half before any report arrives.
        /// </summary>
        private int _progressValue = 50;
        public int ProgressValue
        {
            get => _progressValue;
            set
            {
                _progressValue = value;
                RaisePropertyChanged(() => ProgressValue);
            }
        }

        private string _textProgress;
        public string TextProgress
        {
            get => _textProgress;
            set
            {
                _textProgress = value;
                RaisePropertyChanged(() => TextProgress);
            }
        }

        private BanqueVM _banque;
        public BanqueVM Banque
        {
            get => _banque;
            set
            {
                _banque = value;
                RaisePropertyChanged(() => Banque);
            }
        }

        /// <summary>
        /// Fixed set of three banks; ListeBanques exposes this same instance, so bindings see any
        /// changes made to it.
        /// </summary>
        public ObservableCollection<BanqueVM> _listeBanques = new ObservableCollection<BanqueVM>
        {
            new BanqueVM { Numero = 1, Libelle = "Banque 1" },
            new BanqueVM { Numero = 2, Libelle = "Banque 2" },
            new BanqueVM { Numero = 3, Libelle = "Banque 3" }
        };
        public ObservableCollection<BanqueVM> ListeBanques => _listeBanques;


        #region 1 - Factures

        private ObservableCollection<FseVM> _listeFse = new ObservableCollection<FseVM>();
        public ObservableCollection<FseVM> ListeFse
        {
            get => _listeFse;
            set
            {
                _listeFse = value;
                RaisePropertyChanged(() => ListeFse);
            }
        }

        #endregion

        #region 2 - Virements

        private ObservableCollection<VirementVM> _listeVirement = new ObservableCollection<VirementVM>();
        public ObservableCollection<VirementVM> ListeVirement
        {
            get => _listeVirement;
            set
            {
                _listeVirement = value;


                // The filtered list is rebuilt only when this setter runs, so adding to or editing
                // the existing collection does not update it. A transfer is kept if its signed
                // amount is non-zero or any linked invoice has a non-zero paid amount. For
                // example, amount 0 with one invoice paid 12.50 is kept, while amount 0 with every
                // invoice paid 0 is dropped. The value must not be null, because Where is called
                // on it.
                ListeVirementMontantNonNul = new ObservableCollection<VirementVM>(_listeVirement.Where(vir => vir.ReferenceVirement.MontantVirementSigne != decimal.Zero || vir.ListFact102.Any(f => f.MontantPaye != decimal.Zero)).ToList());
                RaisePropertyChanged(() => ListeVirement);
                RaisePropertyChanged(() => ListeVirementMontantNonNul);
            }
        }

        /// <summary>
        /// Read-only outside the class and replaced only by the ListeVirement setter.
        /// </summary>
        public ObservableCollection<VirementVM> ListeVirementMontantNonNul { get; private set; } = new ObservableCollection<VirementVM>();

        #endregion

        #region 3 - Retenues ponctuelles

        private ObservableCollection<RetenuePonctuelleVM> _listeRetenues = new ObservableCollection<RetenuePonctuelleVM>();
        public ObservableCollection<RetenuePonctuelleVM> ListeRetenues
        {
            get => _listeRetenues;
            set
            {
                _listeRetenues = value;

                // Deductions with NumeroFacture equal to 0 are those not tied to an invoice; like
                // the transfer filter, this list is rebuilt only when the setter runs.
                ListeRetenuesSansFacture = new ObservableCollection<RetenuePonctuelleVM>(_listeRetenues.Where(r => r.NumeroFacture == 0).ToList());
                RaisePropertyChanged(() => ListeRetenues);
                RaisePropertyChanged(() => ListeRetenuesSansFacture);
            }
        }

        public ObservableCollection<RetenuePonctuelleVM> ListeRetenuesSansFacture { get; private set; } = new ObservableCollection<RetenuePonctuelleVM>();

        #endregion

        #region 4 - Paiements ponctuels

        private ObservableCollection<PaiementPonctuelVM> _listePaiementsPonctuels = new ObservableCollection<PaiementPonctuelVM>();
        public ObservableCollection<PaiementPonctuelVM> ListePaiementsPonctuels
        {
            get => _listePaiementsPonctuels;
            set
            {
                _listePaiementsPonctuels = value;
                RaisePropertyChanged(() => ListePaiementsPonctuels);
            }
        }

        #endregion

        /// <summary>
        /// Cache for DatePremiereInstall; it stays null until a read or write of the INI file
        /// succeeds.
        /// </summary>
        private DateTime? _datePremiereInstall = null;
        public DateTime? DatePremiereInstall
        {
            get
            {
                // Lower bound for the start date: today at midnight minus three months.
                var firstDateTime = DateTime.Now.AddMonths(-3).Date;
                if (_datePremiereInstall == null)
                {
                    try
                    {
                        // Without a cabinet there is no INI file to read, so the bound is returned
                        // and nothing is cached, letting a later call with a real CabinetId try
                        // again.
                        if (this.CabinetId == 0)
                        {
                            return firstDateTime;
                        }

                        CalbeVo.Juliew.Configuration.ReadDatasPath(out var datasPath);
                        var fileIni = new CalbeVo.File.IniFile(Path.Combine(datasPath, $"Cabinet{this.CabinetId}.ini"));
                        // A stored date older than the bound is raised to it. For example, if the
                        // file holds a date five months back, the result is the date three months
                        // back. A more recent stored date is kept as it is.
                        if (DateTime.TryParse(fileIni.IniReadValue(SectionSuiviTP, KeyDateInstallation), out var date))
                        {
                            _datePremiereInstall = date < firstDateTime ? firstDateTime : date;
                        }
                        else
                        {
                            // When the key is missing or unparsable, the assembly file's last
                            // write time is used and saved as a short date. That value is cached
                            // without the three-month clamp.
                            var file = new FileInfo(typeof(MainViewModel).Assembly.Location);
                            fileIni.IniWriteValue(SectionSuiviTP, KeyDateInstallation, file.LastWriteTime.ToShortDateString());
                            _datePremiereInstall = file.LastWriteTime;
                        }
                    }
                    catch
                    {
                        // Any failure, such as reading the data path or the INI file, returns the
                        // bound uncached, so the next access retries the whole lookup.
                        return firstDateTime;
                    }
                }

                return _datePremiereInstall;
            }
        }
        #region FACTURES2VIREMENT

        private ObservableCollection<FseVM> _listeFactureRspNonRapproche = new ObservableCollection<FseVM>();
        public ObservableCollection<FseVM> ListeFactureRspNonRapproche
        {
            get => _listeFactureRspNonRapproche;
            set
            {
                _listeFactureRspNonRapproche = value;
                RaisePropertyChanged(() => ListeFactureRspNonRapproche);
            }
        }

        private FseVM _factureRspNonRapprocheSelected;
        public FseVM FactureRspNonRapprocheSelected
        {
            get => _factureRspNonRapprocheSelected;
            set
            {
                _factureRspNonRapprocheSelected = value;
                RaisePropertyChanged(() => FactureRspNonRapprocheSelected);
            }
        }

        #endregion

        #endregion


        #region CONSTRUCTORs

        /// <summary>
        /// Every injected dependency is stored as given; btrieveService is used at once, so it must
        /// not be null. In design mode, sample practitioner and cabinet values are set for the
        /// designer.
        /// </summary>
        public MainViewModel(IRSPManager rsp, IFSEManager fse, IAMCPyxManager iAMCPyxManager, ITablePyxVitalManager iTablePyxManager, IBtrieveService btrieveService, IClient3Service client3Service, ISoin1Service soin1Service, ISoinObsService soinObsService)
        {
            if (IsInDesignMode)
            {
                NumeroPS = "99536214";
                PraticienNomPrenom = "Dr. Claire Dubois";
                CabinetId = 1;
            }

            _rspManager = rsp;
            _fseManager = fse;
            _amcPyxManager = iAMCPyxManager;
            _tablePyxManager = iTablePyxManager;
            _btrieveService = btrieveService;
            _client3Service = client3Service;
            _soin1Service = soin1Service;
            _soinObsService = soinObsService;
            _btrieveService.Initialize();

            // Instantiate the progress handler.
            _progressHandler = new Progress<int>(value =>
            {
                // value is type int.
                ProgressValue = value;
            });

            // Keeps selection consistent across transfers from the same RSP file. When a
            // VirementVM sends SELECT_VIREMENT, every other transfer with the same
            // NumeroFichierRsp takes the sender's IsSelected. Only items whose state differs are
            // changed, so a repeated message changes nothing.
            MessengerInstance.Register<NotificationMessage>(this, x =>
            {
                if (x.Notification == SELECT_VIREMENT)
                {
                    if (x.Sender is VirementVM vir)
                    {
                        ListeVirement.Where(v => v.ReferenceVirement.NumeroFichierRsp == vir.ReferenceVirement.NumeroFichierRsp && v.IsSelected != vir.IsSelected).ToList().ForEach(v => v.IsSelected = vir.IsSelected);
                    }
                }
            });
        }
        #endregion

        #region COMMANDs

        /// <summary>
        /// Every command below is created on first access and cached in its backing field, so the
        /// view always binds to the same instance.
        /// </summary>
        private RelayCommand _getDataCommand;
        public ICommand GetDataCommand
        {
            get
            {
                return _getDataCommand ?? (_getDataCommand = new RelayCommand(async () =>
                {
                    // OnGetDataAsync is async void, so this awaited task ends as soon as that
                    // method reaches its first await, not when loading finishes; IsBusy is what
                    // signals completion.
                    await Task.Run(() => OnGetDataAsync()).ConfigureAwait(false);
                }));
            }
        }

        private RelayCommand<AssociateCommandParameterVM> _associateCommand;
        public ICommand AssociateCommand
        {
            get
            {
                return _associateCommand ?? (_associateCommand = new RelayCommand<AssociateCommandParameterVM>((f) =>
                {
                    OnAssociate(f);
                }));
            }
        }

        private RelayCommand<VirementFactureVM> _dissociateCommand;
        public ICommand DissociateCommand
        {
            get
            {
                return _dissociateCommand ?? (_dissociateCommand = new RelayCommand<VirementFactureVM>((f) =>
                {
                    OnDissociate(f);
                }));
            }
        }

        private RelayCommand<FseVM> _cancelDRE;
        public ICommand CancelDRE
        {
            get
            {
                return _cancelDRE ?? (_cancelDRE = new RelayCommand<FseVM>((f) =>
                {
                    OnCancelDRE(f);
                }));
            }
        }

        private RelayCommand _validateVirementCommand;
        public ICommand ValidateVirementCommand
        {
            get
            {
                return _validateVirementCommand ?? (_validateVirementCommand = new RelayCommand(() =>
                {
                    OnValidateVirement();
                }));
            }
        }

        private RelayCommand<bool> _selectAllVirementCommand;
        public ICommand SelectAllVirementCommand
        {
            get
            {
                return _selectAllVirementCommand ?? (_selectAllVirementCommand = new RelayCommand<bool>((x) =>
                {
                    OnSelectAllVirement(x);
                }));
            }
        }

        private RelayCommand<FseVM> _forceAMCPayeCommand;
        public ICommand ForceAMCPayeCommand
        {
            get
            {
                return _forceAMCPayeCommand ?? (_forceAMCPayeCommand = new RelayCommand<FseVM>((f) =>
                {
                    OnForceAMCPaye(f);
                }));
            }
        }

        private RelayCommand<FseVM> _cancelForceAMCPayeCommand;
        public ICommand CancelForceAMCPayeCommand
        {
            get
            {
                return _cancelForceAMCPayeCommand ?? (_cancelForceAMCPayeCommand = new RelayCommand<FseVM>((f) =>
                {
                    OnCancelForceAMCPaye(f);
                }));
            }
        }

        /// <summary>
        /// The tuple (two optional dates and two strings) is passed unchanged to OnExportData.
        /// </summary>
        private RelayCommand<Tuple<DateTime?, DateTime?, string, string>> _exportCommand;
        public ICommand ExportCommand
        {
            get
            {
                return _exportCommand ?? (_exportCommand = new RelayCommand<Tuple<DateTime?, DateTime?, string, string>>((t) =>
                {
                    OnExportData(t);
                }));
            }
        }

        private RelayCommand<FseVM> _forceEtatEncaisseCommand;
        public ICommand ForceEtatEncaisseCommand
        {
            get
            {
                return _forceEtatEncaisseCommand ?? (_forceEtatEncaisseCommand = new RelayCommand<FseVM>((f) =>
                {
                    OnForceEtatEncaisse(f);
                }));
            }
        }

        private RelayCommand<FseVM> _masqueFeuillePapierCommand;
        public ICommand MasqueFeuillePapierCommand
        {
            get
            {
                return _masqueFeuillePapierCommand ?? (_masqueFeuillePapierCommand = new RelayCommand<FseVM>((f) =>
                {
                    OnMasqueFeuillePapier(f);
                }));
            }
        }

        private RelayCommand<FseVM> _inscritLitigeCommand;
        public ICommand InscritLitigeCommand
        {
            get
            {
                return _inscritLitigeCommand ?? (_inscritLitigeCommand = new RelayCommand<FseVM>((f) =>
                {
                    OnInscritLitige(f);
                }));
            }
        }

        #endregion


        #region Events

        /// <summary>
        /// This method is async void, so its exceptions are not seen by the caller. Loading errors
        /// are logged here, and IsBusy is reset however the inner task finishes.
        /// </summary>
        private async void OnGetDataAsync()
        {
            this.IsBusy = true;
            try
            {
            await Task.Run(() =>
            {
                // When Initialize returns false, the whole load is skipped; the existing lists are
                // kept and only IsBusy is reset.
                var isAccess = CaldelixNetDALManager.Initialize(null);
                if (isAccess)
                {
                    try
                    {

                        TextProgress = $"Chargement DRE ... ";
                        // A null result from the repository is turned into an empty list, so the
                        // later steps never receive null.
                        _lstFichierDreCaldelix = CaldelixNetDALManager.DreRepository.GetAllDre(CabinetId) ?? new List<DreV3>();
                    }
                    catch (Exception ex)
                    {
                        Logger.ErrorException("Erreur sur la lecture des DRE En base.", ex);
                        _lstFichierDreCaldelix = new List<DreV3>();
                    }

                    TextProgress = $"Chargement des DRE d'annulations ... ";
                    // Runs right after the DRE list is set, so it works on the freshly loaded DRE
                    // rows.
                    CheckDreAnnulation();

                    try
                    {
                        TextProgress = $"Chargement des Feuilles papiers ... ";
                        // Only paper sheets with TP_AMO or TP_AMC set and not hidden from SuiviTP
                        // are kept.
                        _lstFichierFspCaldelix = CaldelixNetDALManager.FspRepository.GetAllFsp(CabinetId).Where(f => (f.TP_AMO || f.TP_AMC) && !f.IsMasquerSuiviTP).ToList() ?? new List<FspV3>();
                    }
                    catch (Exception ex)
                    {
                        Logger.ErrorException("Erreur sur la lecture des FSE En base.", ex);
                        _lstFichierFspCaldelix = new List<FspV3>();
                    }
                    
                    //Gestion pyx init
                    var datasPath = (string)Registry.LocalMachine.OpenSubKey(CalbeVo.Juliew.Registries.KRoot).GetValue("Datas");
                    // Both table managers are pointed at the pxdatas\tables folder under the Datas
                    // path read from the registry key.
                    _amcPyxManager.InitAsync(Path.Combine(datasPath, "pxdatas\\tables"));
                    _tablePyxManager.InitAsync(Path.Combine(datasPath, "pxdatas\\tables"));

                    TextProgress = $"Chargement des FSE ... ";
                    _listeFichierFSE = GetFichierFSE();

                    _listeFichierDRE = GetFichiersDRESeules();

                    TextProgress = $"Chargement des nouveaux RSP ... ";
                    // New RSP files are processed before GetFichierRSP reads the RSP list, so the
                    // list built next comes after that processing.
                    TraitementNewFileRsp();

                    TextProgress = $"Chargement des RSP ... ";
                    _listeFichierRSP580 = GetFichierRSP();

                    TextProgress = $"Traitement des factures ... ";
                    // Invoices, deductions and one-off payments are built before the transfers,
                    // and TraitementFactureAvecRspRecus runs after them. Setting ListeVirement
                    // here also rebuilds ListeVirementMontantNonNul.
                    ListeFse = GestionFactures();

                    TextProgress = $"Traitement des retenues ... ";
                    ListeRetenues = GestionRetenues();

                    TextProgress = $"Traitement des paiements ponctuels ... ";
                    ListePaiementsPonctuels = GestionPaiementsPonctuels();

                    TextProgress = $"Traitement des virements ... ";
                    ListeVirement = GestionVirements();

                    TraitementFactureAvecRspRecus();

                    TextProgress = $"Traitement des RSP non rapprochés ... ";
                    ListeFactureRspNonRapproche = GestionFactureNonRapproche();
                    
                    // Runs only when every step above completes without throwing; an exception
                    // skips it and goes straight to the outer catch.
                    CaldelixNetDALManager.DisposeBtrieve();
                }
            });
            }
            catch (Exception ex)
            {
                // Errors from initialisation, the registry lookup or any processing step are
                // logged here, and no partial result is rolled back.
                Logger.ErrorException("Erreur lors du chargement des données.", ex);
            }
            finally
            {
                this.IsBusy = false;
            }
        }
        #endregion
    }
}

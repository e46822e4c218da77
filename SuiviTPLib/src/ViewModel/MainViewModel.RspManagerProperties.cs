/*
 * Holds the MainViewModel backing fields and bindable properties for the RSP and TP lists, the
 * filter switches and the selection state, along with the constructor and the search entry points.
 * Most setters go through MvvmLight's Set to raise change notification. Several setters have side
 * effects that start searches (ResultSearchTextBox, SelectDetail, the tab flags) or switch off
 * other flags (IndexationFacture and SelectDetail). The constructor fills the selectable lists,
 * selects the RSP tab, runs the first RSP and TP searches, and subscribes to Refresh messages,
 * which rerun SearchRspAction.
 */
using CaldelixNetDAL;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using PeltaTro.EntitiesV3;
using PeltaTro.EntitySV;
using PeltaTro.Noemie;
using Cyvelix.CalbeVo.Helper;
using Cyvelix.CalbeVo.Service;
using PeltaTro.Noemie;
using PeltaTro.Wrapper;
using CyvelixRegManager;
using CyvelixRegManager.Contract;
using CyvelixRegManager.Contract.ServicesObjetsMetiers.V3;
using CyvelixRegManager.ServiceManagers;
using CyvelixRegManager.ServicesObjetsMetiers;
using SuiviTPLib.Logging;
using SuiviTPLib.Models;
using SuiviTPLib.Properties;
using SuiviTPLib.Service;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace SuiviTPLib.ViewModel
{
    public partial class MainViewModel : ViewModelBase
    {
        #region Attributs
        private bool _isBusy;
        /// <summary>
        /// -1 means no file is selected; the constructor sets this value before any search runs.
        /// </summary>
        private int _indexFichierFactureRspSelected;
        private string _resultSearchTextBox;

        /// <summary>
        /// While true, SearchRspAction and SearchDaAction return immediately.
        /// </summary>
        private bool _blockSynchroRsp;
        private int _rspDistinctCount;
        private ObservableCollection<FichierSesamVM> _listeFichierSesamRsp;
        private ObservableCollection<RspVM> _listeFichierRspToDisplay;
        private string _statutIRISAsString;
        /// <summary>
        /// Shared by AxeForMultiSelect and recomputed by the search methods as one more than the
        /// highest IndexAxe.
        /// </summary>
        private int _axe;
        private bool _codeAxeSelected;
        private ObservableCollection<FacturesGroupByRSP> _listeRSPGroupByRSP;

        /// <summary>
        /// While true, SearchTPAction returns immediately.
        /// </summary>
        private bool _blockSynchroTP;
        private int _TPDistinctCount;
        private ObservableCollection<FichierSesamVM> _listeFichierSesamTP;
        private ObservableCollection<TPVM> _listeFichierTPToDisplay;
        /// <summary>
        /// Expression-bodied static property, so every read returns the current
        /// LoggerHelper.Logger, and all instances share it.
        /// </summary>
        private static ILoggerService Logger => LoggerHelper.Logger;
        /// <summary>
        /// Re-entrancy flag for ExecuteSelectAll, also checked by CanSelectAll.
        /// </summary>
        private bool _pendingSelectAll;
        /// <summary>
        /// Pending read mark that is applied when BlockSynchroRsp is cleared; only positive values
        /// trigger it.
        /// </summary>
        private int _rspToMarkRead;
        private ICommand _selectAllCommand;
        private bool _selectAll;
        private bool _indexationFacture;
        private bool _selectDetail;
        private bool _selectOnlyRspError;
        private bool _selectOnlyWithoutReject;
        private bool _pendingReinjectFacture;
        private string _observationOfLine;
        private bool _OnlyFacture;
        private bool _OnlyFactureControle;
        private bool _OnlyFSE;
        private List<HeaderFactureVM> _listeHeaderRspToDisplay;
        private CodeLibelleBase _FiltreCodeStatutFacture;
        private bool _isFileTabSelected;
        private bool _isRspTabSelected;
        private string _selectRspPaiementValueSource;
        private string _selectRspValueFiltreStatutFacture;
        #endregion
        #region Properties 
        /// <summary>
        /// Computed from Settings.Default.Rcv on each read and never stored, so no change
        /// notification follows a settings change.
        /// </summary>
        public string StatutIRISAsString { get => Settings.Default.Rcv ? "RCV" : "RCVAUTO"; }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                // Set raises PropertyChanged only when the value actually changes.
                Set(() => IsBusy, ref _isBusy, value);
            }
        }

        /// <summary>
        /// Liste des contrôles
        /// </summary>
        public List<SelectableCodeAxeVM> ListeCodeAxe { get; set; }

        public List<SelectableModeleRegimeVM> ListeModes { get; set; }

        public List<TypeFactureAMC> ListeTypeFactureAMC { get; set; }

        public List<SelectableModeTraitementAMO> ListeModeTraitement { get; set; }

        public List<SelectableTypeFactureSV> ListeTypesFactures { get; set; }
        public List<SelectableTypeLignesFse> ListeTypeLignesFSE { get; set; }
        public List<SelectableTypeRetourRspV2> ListeTypeFactureRetour { get; set; }
        public List<ModeTraitementTPV3> ListeModeTraitementTP { get; set; }
        public List<CategorieTP> ListeCategorieTP { get; set; }

        /// <summary>
        /// Picks one of two EntitySettings lists on each read, depending on MenuFactureControle.
        /// </summary>
        public List<NatureCodeTP> ListeNatureCodeTP => Settings.Default.MenuFactureControle ? EntitySettings.ListeNatureCodeTP : EntitySettings.ListeNatureCodeTPFromFSE;
        public List<CodeControleFseCDV1> ListeCodeControleFSE { get; set; }
        public List<SelectablePriseChargeTP> ListePriseChargeTP { get; set; }
        public List<SelectableTypeActeTP> ListeTypeActeTP { get; set; }


        public CodeLibelleBase FiltreCodeStatutFacture
        {
            get => _FiltreCodeStatutFacture;
            set => Set(() => FiltreCodeStatutFacture, ref _FiltreCodeStatutFacture, value);
        }

        public List<CodeLibelleBase> ListeCodeSecteurConventionnel
        {
            get
            {
                return EntitySettings.ListeSecteurConventionnel;
            }
        }

        /// <summary>
        /// Liste des types fichiers sélectionnable 
        /// (Factures,FactureDematerialisee,PS,LPP,PH)
        /// </summary>
        public List<CodeLibelleSelected> ListeTypesFichiers { get; set; }

        public List<CodeLibelleSelected> ListeResultRecherche { get; set; }

        public ObservableCollection<FichierSesamVM> ListeFichierSesamRsp
        {
            get => _listeFichierSesamRsp;
            set
            {
                Set(() => ListeFichierSesamRsp, ref _listeFichierSesamRsp, value);
            }
        }

        /// <summary>
        /// propriété exposée à la vue pour l'affichage des fichiers RSP
        /// </summary>
        public ObservableCollection<RspVM> ListeFichierRspToDisplay
        {
            get => _listeFichierRspToDisplay;
            set
            {
                Set(() => ListeFichierRspToDisplay, ref _listeFichierRspToDisplay, value);
            }
        }

        /// <summary>
        /// propriété exposée à la vue pour l'affichage des factures RSP
        /// </summary>
        public List<HeaderFactureVM> ListeHeaderRspToDisplay
        {
            get => _listeHeaderRspToDisplay;
            set
            {
                Set(() => ListeHeaderRspToDisplay, ref _listeHeaderRspToDisplay, value);
            }
        }

        public ObservableCollection<FichierSesamVM> ListeFichierSesamFacture
        {
            get => _listeFichierSesamTP;
            set
            {
                Set(() => ListeFichierSesamFacture, ref _listeFichierSesamTP, value);
            }
        }

        /// <summary>
        /// propriété exposée à la vue pour l'affichage des fichiers Factures
        /// </summary>
        public ObservableCollection<TPVM> ListeFichierTPToDisplay
        {
            get => _listeFichierTPToDisplay;
            set
            {
                Set(() => ListeFichierTPToDisplay, ref _listeFichierTPToDisplay, value);
                if (ListeFichierTPToDisplay != null)
                {
                    // Keeps the selected index inside the new list. For example, a new list of 3
                    // rows with index 5 moves the index to 2. An index of -1, an empty list or an
                    // index that is already in range is reassigned unchanged, which raises
                    // nothing.
                    if (ListeFichierTPToDisplay.Count > 0 && _indexFichierFactureRspSelected > -1 &&
                        ListeFichierTPToDisplay.Count <= _indexFichierFactureRspSelected)
                        IndexFichierFactureRspSelected = ListeFichierTPToDisplay.Count - 1;
                    else
                        IndexFichierFactureRspSelected = _indexFichierFactureRspSelected;
                }
            }
        }


        /// <summary>
        /// Index du fichier sélectionné dans la main view
        /// </summary>
        public int IndexFichierFactureRspSelected
        {
            get => _indexFichierFactureRspSelected;
            set
            {
                Set(() => IndexFichierFactureRspSelected, ref _indexFichierFactureRspSelected, value);
            }
        }

        public int AxeForMultiSelect { get => _axe; set => Set(() => AxeForMultiSelect, ref _axe, value); }

        public bool CodeAxeSelected
        {
            get => _codeAxeSelected;
            set
            {
                // Turning it on sets the axis to 1 if it was 0 and keeps any other value; turning
                // it off leaves the axis alone.
                if (value != _codeAxeSelected)
                {
                    Set(() => CodeAxeSelected, ref _codeAxeSelected, value);
                    // Mettre l'axe sélectionné à 1 par défaut
                    if (value)
                        AxeForMultiSelect = _axe == 0 ? 1 : _axe;
                }
            }
        }

        /// <summary>
        /// Filtre YYYY-MM
        /// </summary>
        public string ResultSearchTextBox
        {
            get => _resultSearchTextBox;
            set
            {
                Set(() => ResultSearchTextBox, ref _resultSearchTextBox, value);
                // The search runs on every assignment, even when the value has not changed and Set
                // raises nothing.
                SearchResultWithCriteria();
            }
        }

        public bool BlockSynchroRsp
        {
            get => _blockSynchroRsp;
            set
            {
                Set(() => BlockSynchroRsp, ref _blockSynchroRsp, value);
                // When the block is lifted and a read mark is pending, the mark is applied now.
                // _rspToMarkRead is not reset here.
                if (!value && _rspToMarkRead > 0) ViewRspOrNotViewLastEvent(_rspToMarkRead);
            }
        }

        public int RspDistinctCount
        {
            get => _rspDistinctCount;
            set
            {
                Set(() => RspDistinctCount, ref _rspDistinctCount, value);
            }
        }

        public List<FichierSesamVM> ListeRspFactureSansVirement { get; set; }
        public List<FichierSesamVM> ListeRspFactureRejetees { get; set; }

        /// <summary>
        /// Pour l'affichage du détail des ancomalies sur les contrôles sur la vue DetailControle.xaml
        /// </summary>
        public ObservableCollection<ErreurComparerControleTPV3> ListeErreurControles
        {
            get => _listeErreurControles;
            set
            {
                Set(() => ListeErreurControles, ref _listeErreurControles, value);
            }
        }

        public bool OnlyFacture
        {
            get => _OnlyFacture;
            set
            {
                Set(() => OnlyFacture, ref _OnlyFacture, value);
            }
        }

        public bool OnlyFactureControle
        {
            get => _OnlyFactureControle;
            set
            {
                Set(() => OnlyFactureControle, ref _OnlyFactureControle, value);
            }
        }

        public bool OnlyFSE
        {
            get => _OnlyFSE;
            set
            {
                Set(() => OnlyFSE, ref _OnlyFSE, value);
            }
        }

        public bool SelectAll
        {
            get => _selectAll;
            set
            {
                if (value != _selectAll)
                {
                    // A new value is pushed to every row's Selected.
                    Set(() => SelectAll, ref _selectAll, value);

                    if (ListeFichierRspToDisplay != null)
                    {
                        foreach (var rsp in ListeFichierRspToDisplay)
                        {
                            rsp.Selected = value != null && ((bool)value);
                        }
                    }
                }
                // Whatever value was assigned, _selectAll is then recomputed from each row's
                // FichierRspSesamSelected.Selected. The field is written directly, so no second
                // notification is raised.
                var lstElt = ListeFichierRspToDisplay as IEnumerable<RspVM>;
                if (lstElt == null) return;

                bool? selectedAll = null;
                foreach (RspVM item in lstElt)
                {
                    // The loop stops at the first row that differs from the ones before it. For
                    // example, [true, true, false] gives null and then false, and an empty list
                    // also gives false.
                    if (selectedAll.HasValue && item.FichierRspSesamSelected.Selected != selectedAll)
                    {
                        selectedAll = null;
                        break;
                    }

                    selectedAll = item.FichierRspSesamSelected.Selected;
                }
                _selectAll = selectedAll ?? false;
            }
        }

        /// <summary>
        /// Created on first access and cached, so every binding receives the same command instance.
        /// </summary>
        public ICommand SelectAllCommand => _selectAllCommand ?? (_selectAllCommand = new RelayCommand<object>(ExecuteSelectAll, CanSelectAll));

        public bool DteFactureAutoIndexFacture { get; set; }
        public bool SelectRelationTP { get; set; }
        public DateTime? SelectionPeriodeDebutRspTP { get; set; }
        public DateTime? SelectionPeriodeDebutFactureRSP { get; set; }
        public DateTime? SelectionPeriodeFinFactureRSP { get; set; }
        /// <summary>
        /// Mirrors IsTPTabSelected and raises no notification of its own.
        /// </summary>
        public bool IsDebTPActif => IsTPTabSelected;
        public bool IsDebRspActif { get; set; }
        public bool FacturesSansVirement { get; set; }
        public bool FacturesRejetees { get; set; }
        public bool IgnoredEntetesAll
        {
            get => _ignoredEntetesAll;
            set => Set(() => IgnoredEntetesAll, ref _ignoredEntetesAll, value);
        }

        public bool IndexationFacture
        {
            get
            {
                return _indexationFacture;
            }
            set
            {
                // Turning it off first restores Settings.Default.DecaleChampsRsp to
                // InitialDecaleChampsRsp. Any change also switches SelectDetail off if it is on.
                // The equality checks at the start of both setters stop that cascade.
                if (_indexationFacture != value)
                {
                    if (value == false)
                        Settings.Default.DecaleChampsRsp = InitialDecaleChampsRsp;

                    Set(() => IndexationFacture, ref _indexationFacture, value);
                    if (SelectDetail)
                        SelectDetail = false;
                }
            }
        }

        public bool SelectDetail
        {
            get => _selectDetail;
            set
            {
                // A change resets the search state. SelectRspState becomes "ALG". The search text
                // is emptied, which runs its own search. The three Only flags and
                // IgnoredEntetesAll follow the new value, and grouping by lot is cleared.
                // IndexationFacture is switched off if on, and finally SearchRspAction runs.
                if (value != _selectDetail)
                {
                    Set(() => SelectDetail, ref _selectDetail, value);
                    if (_indexationFacture)
                        IndexationFacture = false;

                    SelectRspState = "ALG";
                    ResultSearchTextBox = string.Empty;
                    OnlyFacture = value;
                    OnlyFactureControle = value;
                    OnlyFSE = value;
                    IsGroupByLot = false;
                    IgnoredEntetesAll = value;
                    SearchRspAction();

                }
            }
        }

        public bool SelectOnlyRspError
        {
            get => _selectOnlyRspError;
            set
            {
                Set(() => SelectOnlyRspError, ref _selectOnlyRspError, value);
            }
        }

        public bool SelectOnlyWithoutReject
        {
            get => _selectOnlyWithoutReject;
            set
            {
                if (value != _selectOnlyWithoutReject)
                {
                    Set(() => SelectOnlyWithoutReject, ref _selectOnlyWithoutReject, value);
                }
            }
        }

        public bool PendingReinjectFacture
        {
            get => _pendingReinjectFacture;
            set
            {
                Set(() => PendingReinjectFacture, ref _pendingReinjectFacture, value);
            }
        }

        public string ObservationOfLine
        {
            get => _observationOfLine;
            set
            {
                Set(() => ObservationOfLine, ref _observationOfLine, value);
            }
        }

        public List<TypeFactureAMC> ListeStatutFacture { get; set; }

        /// <summary>
        /// Liste des status Rsp
        /// </summary>
        public List<SelectableRspState> ListeStatus { get; set; }

        public bool SelectRejet { get; set; }

        public bool SelectStopped { get; set; }
        public bool IsFileTabSelected
        {
            get => _isFileTabSelected;
            set
            {
                // Assigning the same value still raises PropertyChanged. Whenever the flag ends up
                // true, the RSP search runs again, even on a repeated assignment.
                if (value != _isFileTabSelected)
                    Set(() => IsFileTabSelected, ref _isFileTabSelected, value);
                else
                    RaisePropertyChanged(() => IsFileTabSelected);

                if (_isFileTabSelected)
                    SearchRspAction();
            }
        }
        public bool IsRspTabSelected
        {
            get => _isRspTabSelected;
            set
            {
                // Same pattern as IsFileTabSelected, so every assignment of true reruns the RSP
                // search.
                if (value != _isRspTabSelected)
                    Set(() => IsRspTabSelected, ref _isRspTabSelected, value);
                else
                    RaisePropertyChanged(() => IsRspTabSelected);

                if (_isRspTabSelected)
                    SearchRspAction();
            }
        }

        public bool IsTPTabSelected { get => _isTPTabSelected; set => Set(() => IsTPTabSelected, ref _isTPTabSelected, value); }

        public bool IsTPListLot { get => _isTPListLot; set => Set(() => IsTPListLot, ref _isTPListLot, value); }

        public string SelectRspState { get; set; }
        public string SelectRspPaiement { get; set; }
        public string SelectRspValueSource
        {
            get => _selectRspPaiementValueSource;
            set
            {
                if (value != _selectRspPaiementValueSource)
                    Set(() => SelectRspValueSource, ref _selectRspPaiementValueSource, value);
                else
                    RaisePropertyChanged(() => SelectRspValueSource);
            }
        }
        public string SelectRspValueFiltreStatutFacture
        {
            get => _selectRspValueFiltreStatutFacture;
            set
            {
                // Only stores the code and notifies. SearchFiltreStatutFacture reads it during the
                // next SearchRspAction.
                if (value != _selectRspValueFiltreStatutFacture)
                    Set(() => SelectRspValueFiltreStatutFacture, ref _selectRspValueFiltreStatutFacture, value);
                else
                    RaisePropertyChanged(() => SelectRspValueFiltreStatutFacture);
            }
        }

        public int TPDistinctCount
        {
            // Read-only; it exposes _TPDistinctCount, which nothing here assigns.
            get => _TPDistinctCount;       
        }

        #endregion Properties

        #region Constructeur
        public MainViewModel()
        {
            // The "-1" code and the three Only flags are the startup defaults, set before the
            // lists are built and before any search runs.
            FiltreCodeStatutFacture = new CodeLibelleBase("-1", "");
            OnlyFacture = true;
            OnlyFactureControle = true;
            OnlyFSE = true;
            SurligneFraisReel = true;

            SetSelectableLists();

            // Set on the field, not the property, before IsRspTabSelected, whose setter already
            // runs SearchRspAction. The explicit calls that follow then run the RSP search a
            // second time and the TP search once.
            _indexFichierFactureRspSelected = -1;
            IsRspTabSelected = true;

            SearchRspAction();
            SearchTPAction();
            if (OnlyOnefileToOpen)
                OpenSelectedFilesAction();

            // Every Refresh message reruns the RSP search, with this instance registered as the
            // recipient.
            MessengerInstance.Register<Refresh>(this, o =>
            {
                SearchRspAction();
            });

            // A failure loading AMC control invoices is logged with the API URL and does not stop
            // construction.
            try
            {
                GetFacturesControleAMC();
            }
            catch (Exception ex)
            {
                Logger.ErrorException("Pb de connexion au serveur " + EntitySettings.UrlApi, ex);
            }
        }

        #endregion
        #region Method 

        /// <summary>
        /// Méthode de recherche des fichiers RSP
        /// </summary>
        public void SearchRspAction()
        {
            // A blocked search is dropped, not queued.
            if (BlockSynchroRsp) return;

            Dispatcher.ExecOnDispatcher(() =>
            {
                // The criteria search runs only once ListeThemePath exists. The status filter
                // always runs afterwards, inside the same dispatcher action.
                if (ListeThemePath != null)
                    SearchResultWithCriteria();

                // Gives the next free axis index; for example, axes indexed 0, 1 and 3 give 4. Max
                // throws on an empty ListeCodeAxe.
                if (ListeCodeAxe != null)
                    _axe = ListeCodeAxe.Max(d => d.IndexAxe) + 1;

                SearchFiltreStatutFacture();
                
            });
        }

        /// <summary>
        /// Méthode de recherche des fichiers TP
        /// </summary>
        public void SearchTPAction()
        {
            // Same structure as SearchRspAction but gated by _blockSynchroTP, and no status filter
            // runs.
            if (_blockSynchroTP) return;

            Dispatcher.ExecOnDispatcher(() =>
            {
                if (ListeThemePath != null)
                    SearchResultWithCriteriaTP();

                if (ListeCodeAxe != null)
                    _axe = ListeCodeAxe.Max(d => d.IndexAxe) + 1;
            });
        }

        /// <summary>
        /// Méthode de recherche des fichiers DA
        /// </summary>
        public void SearchDaAction()
        {
            if (BlockSynchroRsp) return;

            // Only updates _axe, and only when both lists exist; no search runs.
            Dispatcher.ExecOnDispatcher(() =>
            {
                if (ListeThemePath != null)
                    if (ListeCodeAxe != null)
                        _axe = ListeCodeAxe.Max(d => d.IndexAxe) + 1;
            });
        }
        /// <summary>
        /// Recherche de facture pour renvoi par le dépositaire pour traitement de rejet
        /// </summary>
        public void SearchToRenvoiAction()
        {
            // Skipped while InitializeUpd is true.
            if (InitializeUpd) return;

            Dispatcher.ExecOnDispatcher(() =>
            {
                // Starts from a new empty collection and adds each result, so the view sees one
                // replacement followed by one add per file.
                ListeFichierRspToDisplay = new ObservableCollection<RspVM>();
                var rechFactureToRenvoi = new RechercheFichierToRenvoi();
                var lstFactureToRenvoi = rechFactureToRenvoi.SearchFactures(ListeThemePath);

                foreach (var file in lstFactureToRenvoi)
                {
                    ListeFichierRspToDisplay.Add(file);
                }
            });
        }
        #endregion 
    }
}

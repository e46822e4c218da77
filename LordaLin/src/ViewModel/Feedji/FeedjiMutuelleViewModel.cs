/*
 * Lets the user see and change which supplementary-insurance organism a patient is attached to,
 * through the third-party service. The constructor starts two independent async loads: one fetches
 * the patient's current organism id and fills OrganismId, SearchText and SelectedMutuelle, the
 * other loads the AMC tables and sets TablesInitialized. Each change to SearchText rebuilds the
 * Mutuelles suggestion list from those tables, but only after they have loaded. SaveMutuelle sends
 * the chosen id to the service and reports the outcome through SaveSuccess and a messenger event.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using CalbeVo.Diagnostic;
using static CalbeVo.Juliew;
using PeltaTro.ElviMex.AMCPyx;
using PeltaTro.ThirdParty.Feedji;
using Cyvelix.Presentation.Helpers;
using Cyvelix.WebApi.Client.Services;
using BeldaZo.Manager;
using CommonServiceLocator;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using LordaLin.Messengers;

namespace LordaLin.ViewModel.Feedji
{
    public class FeedjiMutuelleViewModel : ViewModelBase
    {
        #region Fields

        private readonly ILogManager _logger;
        private readonly IThirdPartyService _service;

        private AMCPyxManager _tableManager;

        /// <summary>
        /// Gate for UpdatePropositions: until this is true, any search text yields an empty list
        /// and a closed dropdown.
        /// </summary>
        private bool _tablesInitialized;
        /// <summary>
        /// Stays null until the first save completes, then holds true or false.
        /// </summary>
        private bool? _saveSuccess;

        private string _organismId;
        private string _searchText;
        private bool _isDropDownOpen;
        private List<MutuelleSearchViewModel> _mutuelles;
        private MutuelleSearchViewModel _selectedMutuelle;
        private bool _saveInProgress;

        #endregion Fields

        #region Properties

        public bool TablesInitialized
        {
            get { return _tablesInitialized; }
            set { Set(ref _tablesInitialized, value); }
        }

        public int PatientId { get; private set; }

        #endregion Properties

        #region Constructors
        public FeedjiMutuelleViewModel(int patientId)
        {
            PatientId = patientId;

            // Initialiser les services
            _logger = ServiceLocator.Current.GetInstance<ILogManager>();
            _service = ServiceLocator.Current.GetInstance<IThirdPartyService>();

            // Intéialiser le manager des tables AMC
            _tableManager = new AMCPyxManager(_logger);

            SavePatientMutuelleCommand = new RelayCommand(() => SaveMutuelle());

            // The two loads can finish in either order. If the patient arrives before the tables,
            // setting SearchText here produces no suggestions, and the list stays empty until
            // SearchText changes again.
            new NotifyTaskCompletion<FeedjiPatientResource>(_service.GetFeedjiPatientAsync(PatientId), (o, e) =>
            {
                var t = (NotifyTaskCompletion<FeedjiPatientResource>)o;

                if (e.PropertyName == "Status")
                {
                    OrganismId = SearchText = t.Result?.SupportedByOrganismId;

                    // Builds a placeholder selection from the id alone, so both the number and the
                    // search label show the raw id.
                    SelectedMutuelle = new MutuelleSearchViewModel { NumeroOrganismeString = OrganismId ,MutuelleSearch=OrganismId};
                }
            });

            // TablesInitialized becomes true only if the local path was read and InitAsync
            // finished without throwing.
            new NotifyTaskCompletion<bool>(InitializePxTablesAsync(), (o, e) =>
            {
                var t = (NotifyTaskCompletion<bool>)o;

                if (e.PropertyName == "Status")
                    TablesInitialized = t.Result;
            });
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Loads the AMC tables used for autocompletion and returns whether that succeeded.
        /// </summary>
        private async Task<bool> InitializePxTablesAsync()
        {
            // If the local data path cannot be read, the method returns false and logs nothing.
            if (Configuration.ReadLocalDatasPath(out var localDataPath))
            {
                try
                {
                    // For example, a data path of D:\data resolves to D:\data\pxdatas\TABLES.
                    await _tableManager.InitAsync(Path.Combine(localDataPath, "pxdatas", "TABLES"));
                    return true;
                }
                catch (Exception ex)
                {
                    _logger?.Error("Impossible d'accéder aux fichiers tables", ex);
                }
            }

            return false;
        }

        #endregion Methods

        #region [Propriétés Affichage] ------------------------------------

        public bool? SaveSuccess { get => _saveSuccess; set => Set(ref _saveSuccess, value); }

        public string OrganismId
        {
            get => _organismId; 
            set => Set(ref _organismId, value);
        }

        public ICommand SavePatientMutuelleCommand { get; private set; }

        #endregion [Propriétés Affichage]

        #region Recherche Organismes

        /// <summary>
        /// Chaîne à autocompléter pour trouvé la mutuelle désirée.
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                Set(ref _searchText, value);

                UpdatePropositions(_searchText);
            }
        }

        public bool IsDropDownOpen
        {
            get { return _isDropDownOpen; }
            set { Set(ref _isDropDownOpen, value); }
        }

        /// <summary>
        /// Liste des mutuelles disponibles à proposer à l'utilisateur. La liste est recalculée à chaque modification de <see cref="SearchText"/>.
        /// </summary>
        public List<MutuelleSearchViewModel> Mutuelles
        {
            get { return _mutuelles; }
            set { Set(ref _mutuelles, value); }
        }

        /// <summary>
        /// Mutuelle actuellement sélectionnée par l'utilisateur.
        /// </summary>
        public MutuelleSearchViewModel SelectedMutuelle
        {
            get { return _selectedMutuelle; }
            set { Set(ref _selectedMutuelle, value); }
        }

        public bool SaveInProgress { get => _saveInProgress; set => Set(ref _saveInProgress, value); }

        #endregion Recherche Organismes

        #region Gestion interaction ----------------------------------------------

        /// <summary>
        /// Saves the organism id taken from the selection or from the typed text.
        /// </summary>
        private void SaveMutuelle()
        {
            // Prefers the selected organism's number, then the raw search text, then an empty
            // string. A typed id that matches no suggestion can therefore still be saved.
            var organismId = SelectedMutuelle?.NumeroOrganismeString ?? SearchText ?? "";

            OrganismId = organismId;

            // Création des données destinées au service
            var patient = new FeedjiPatient()
            {
                PatientId = PatientId,
                SupportedByOrganismId = OrganismId
            };

            // Cleared in the completion callback once the service task ends.
            SaveInProgress = true;

            new NotifyTaskCompletion<bool>(_service.CreateOrUpdatePatientMutuelleAsync(patient), (o, e) =>
            {
                var t = (NotifyTaskCompletion<bool>)o;
                
                if (e.PropertyName == "Status")
                {
                    SaveInProgress = false;
                    
                    // A faulted or cancelled task is recorded as false instead of reading its
                    // result.
                    SaveSuccess = t.Status == TaskStatus.RanToCompletion ? t.Result : false;
                    
                    // Lets other view models listening for OnUpdatePatientMutuelleEventArgs react
                    // to the save.
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new OnUpdatePatientMutuelleEventArgs() { Success = t.Result });
                }
            });
        }

        #endregion Gestion interaction

        #region Utils

        private void UpdatePropositions(string filter)
        {
            // A null or whitespace filter, or tables not yet loaded, gives an empty list rather
            // than null, so bound controls always have a list.
            if (!TablesInitialized || string.IsNullOrWhiteSpace(filter))
            {
                Mutuelles = new List<MutuelleSearchViewModel>();
                IsDropDownOpen = false;
                return;
            }

            // Keeps organisms numbered at most 9999999 (seven digits), sorts them by label and
            // keeps the first 15. For example, 40 matches show only the 15 alphabetically first.
            Mutuelles = _tableManager.FindMutuelle(filter)
                .Where(x=>x.NumeroOrganisme<=9999999)
                .OrderBy(x => x.LibelleOrganisme)              
                .Take(15)
                .Select(x => new MutuelleSearchViewModel(x))
                .ToList();


            // The dropdown opens even when no organism matched.
            IsDropDownOpen = true;
        }

        #endregion Utils
    }
}

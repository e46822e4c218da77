/*
 * View model for the insurer search box. The constructor blocks while it loads every convention
 * and grouping table from a folder found through the registry, and keeps the entries with at least
 * 8-character organism numbers. After that, each change to SearchText runs a new search through
 * IAMCPyxManager. The results replace ListeMutuelleSearch and open the drop-down.
 * ListeMutuelleSearch holds the full list at first and the search results later. Setting
 * SelectedMutuelleSearch raises OnMutuelleSelected, which WindowSearchAMC passes on to the COM
 * wrapper.
 */
using GalaSoft.MvvmLight;

using CalbeVo.Diagnostic;
using CalbeVo.Helpers;
using static CalbeVo.Juliew;

using BeldaZo.Manager.Managers.Abstract;

using CalleNix.Models;

using Microsoft.Win32;

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;

namespace CalleNix.ViewModel
{
    #region HostMutuelle
    /// <summary>
    /// Shared signature for the selection events of the view model, the window and the COM wrapper.
    /// </summary>
    public delegate void OnMutuelleSelectedEventHandler(IMutuelleSearchVM mutuelle);
    #endregion

    public class SearchAMCViewModel : ViewModelBase
    {
        private readonly ILogManager _logger;
        private readonly IAMCPyxManager _amcManager;

        /// <summary>
        /// Set through WindowSearchAMC.SetHandleContener.
        /// </summary>
        public IntPtr HandleControlWin32 { get; set; }

        public event OnMutuelleSelectedEventHandler OnMutuelleSelected;

        private bool _isLoaded;
        public bool IsLoaded
        {
            get { return _isLoaded; }
            set
            {
                _isLoaded = value;
                RaisePropertyChanged(() => IsLoaded);
            }
        }

        private string _searchText;
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;
                RaisePropertyChanged(() => SearchText);

                // Runs on every assignment, even one that repeats the same text, and runs
                // synchronously on the caller's thread.
                GetSearchMutuelle();
            }
        }

        private bool isDropDownOpen;
        public bool IsDropDownOpen
        {
            get { return isDropDownOpen; }
            set
            {
                isDropDownOpen = value;
                RaisePropertyChanged(() => IsDropDownOpen);
            }
        }

        private ObservableCollection<MutuelleSearchVM> _listeMutuelleSearch;
        public ObservableCollection<MutuelleSearchVM> ListeMutuelleSearch
        {
            get { return _listeMutuelleSearch; }
            set
            {
                _listeMutuelleSearch = value;
                RaisePropertyChanged(() => ListeMutuelleSearch);
            }
        }

        private ObservableCollection<MutuelleSearchVM> _listeSelectedMutuellesSearch;
        public ObservableCollection<MutuelleSearchVM> ListeSelectedMutuellesSearch
        {
            get { return _listeSelectedMutuellesSearch; }
            set
            {
                _listeSelectedMutuellesSearch = value;
                RaisePropertyChanged(() => ListeSelectedMutuellesSearch);
            }
        }

        private MutuelleSearchVM _selectedMutuelleSearch;
        public MutuelleSearchVM SelectedMutuelleSearch
        {
            get { return _selectedMutuelleSearch; }
            set
            {
                _selectedMutuelleSearch = value;
                RaisePropertyChanged(() => SelectedMutuelleSearch);

                // Raised on every assignment, null included; the COM wrapper turns null into
                // wParam 0.
                OnMutuelleSelected?.Invoke(_selectedMutuelleSearch);
            }
        }

        /// <summary>
        /// Initializes a new instance of the SearchAMCViewModel class.
        /// </summary>
        public SearchAMCViewModel(ILogManager logger, IAMCPyxManager amcManager)
            : base()
        {
            _logger = logger;
            _amcManager = amcManager;

            #region Intit Liste Mutuelles
            try
            {
                // Chargement table AMC
                var pathCyvelixDatas = (string)Registry.LocalMachine.OpenSubKey(Registries.KRoot).GetValue("Datas");

                // Blocks the constructor until the tables are loaded, because ListeAllTables is
                // read right after.
                SyncAsyncHelper.RunSync(() => _amcManager.InitAsync(Path.Combine(pathCyvelixDatas, "pxdatas\\tables")));

                ObservableCollection<MutuelleSearchVM> items = new ObservableCollection<MutuelleSearchVM>();
                // All is used as a loop: the lambda always returns true, so every entry is
                // visited.
                _amcManager.ListeAllTables.All(x =>
                {
                    // Keeps numbers of 8 characters or more: "12345678" is kept and "1234567" is
                    // dropped.
                    if (x.NumeroOrganismeString.Length > 7)
                    {
                        items.Add(new MutuelleSearchVM(x));
                    }
                    return true;
                });

                ListeMutuelleSearch = items;
            }
            catch (Exception ex)
            {
                // Any failure here, such as a missing registry key or value, leaves
                // ListeMutuelleSearch null but still builds the view model.
                _logger.Error($"Erreur Initialisation de la listes de mutuelles depuis les tables de convention et regroupemet.", ex);
            }
            #endregion
        }

        #region AMC
        private void GetSearchMutuelle()
        {
            // A single character such as "a" clears the list and closes the drop-down. "ab" goes
            // on to search.
            if (string.IsNullOrWhiteSpace(SearchText) || SearchText.Length < 2)
            {
                ListeMutuelleSearch = null;
                IsDropDownOpen = false;
                return;
            }

            // If this returns null, the previous list and drop-down state stay as they were.
            var listFindMutuelle = _amcManager.FindMutuelle(SearchText);
            if (listFindMutuelle != null)
            {
                var items = new ObservableCollection<MutuelleSearchVM>();
                listFindMutuelle.All(x =>
                {
                    // Filtre mutuelle sigle MSI sans code mutuelle !!!
                    if (x.NumeroOrganisme > 9999999)
                    {
                        // 12345678 passes this test and 9999999 does not, the same rule as the
                        // 8-character test on load.
                        items.Add(new MutuelleSearchVM(x));
                    }
                    return true;
                });

                ListeMutuelleSearch = items;
                IsDropDownOpen = true;
            }
        }
        #endregion
    }
}

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using PeltaTro.OblaDor;
using Cyvelix.Presentation.Helpers;
using Cyvelix.WebApi.Client;
using ShortNoticeList.Model;
using ShortNoticeList.Presentation.Model;
using ShortNoticeList.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace ShortNoticeList.ViewModel
{
    /// <summary>
    /// View model for one practitioner's call-back list: loads it on demand and patches it in place
    /// from live server updates.
    /// </summary>
    public class CallBackPatientsViewModel : ViewModelBase
    {
        #region Data
        private readonly IOblaDorHubClient _hubClient;
        private readonly ISCLogManager _logger;
        private readonly ICallBackPatientService _callBackPatientService;
        private NotifyTaskCompletion<IList<CallBackPatientResource>> _syncItems;
        private ObservableCollection<CallBackPatientResource> _items;
        private int? _nPractitionner;
        private bool _connectionError;

        private IOblaDorHubClient HubClient { get { return _hubClient; } }
        /// <summary>Interface de log sur les événements observés dans ce viewmodel</summary>
        protected ISCLogManager Logger { get { return _logger; } }
        protected ICallBackPatientService CallBackPatientService { get { return _callBackPatientService; } }
        #endregion

        /// <summary>
        /// Retourne/défini le nombre de jour passés visualisés en permanence dans les patients à rappeler
        /// </summary>
        private int _nbOfVisibleDays = 7;

        private bool _onlyNotRecalledYet = true;

        #region Constructeur et initialisation
        public CallBackPatientsViewModel(ICallBackPatientService callBackPatientService, IOblaDorHubClient hubClient, ISCLogManager logger)
        {
            _callBackPatientService = callBackPatientService;
            _hubClient = hubClient;
            _logger = logger;

            // The command is async void in effect, so a failed update is only logged and the list
            // is not touched here; the displayed state changes when the server pushes the update
            // back.
            HasBeenSeenCommand = new RelayCommand<CallBackPatientResource>(async x => { await HasBeenSeenOrNotAsync(x); });
            // Hub events are wired only when the relay implements the server-state interface;
            // otherwise the list changes only on reload.
            if (Relay != null) RegisterHubEvents();
        }
        #endregion

        #region Propriétés internes
        /// <summary>
        /// Retourne ou defini la propriété de tâche nutiable nécessaire pour l'algorithme de synchronisation
        /// </summary>
        public NotifyTaskCompletion<IList<CallBackPatientResource>> SyncItems { get { return _syncItems; } set { Set(ref _syncItems, value); } }

        /// <summary>
        /// Retourne ou defini la propriété contentant les items
        /// de l'algorithme de synchronisation
        /// </summary>
        public ObservableCollection<CallBackPatientResource> Items { get { return _items; } set { Set(ref _items, value); } }

        /// <summary>
        /// Retourne ou défini la consultation des patients à rappeler pour l'utilisateur de la position en paramètre
        /// </summary>
        public int? PractitionnerIndex
        {
            get { return _nPractitionner; }
            set
            {
                Set(ref _nPractitionner, value);
                if (_nPractitionner.HasValue)
                {
                    // Each assignment, even of the same value, starts a new read; NbOfVisibleDays
                    // and OnlyNotRecalledYet rely on this to refresh. A null value leaves the
                    // current list as it is.
                    SyncItems = new NotifyTaskCompletion<IList<CallBackPatientResource>>(ReadCallBackPatientsAsync(_nPractitionner.Value));
                    // A handler is attached to each new task object, so a slower earlier read only
                    // updates its own SyncItems and cannot overwrite Items once SyncItems has been
                    // replaced.
                    SyncItems.PropertyChanged += (o, e) =>
                    {
                        if (e.PropertyName == "Status" && SyncItems.Status == TaskStatus.RanToCompletion)
                        {
                            // A null result is how ReadCallBackPatientsAsync reports a failed
                            // read, so it raises the error flag and keeps the previous Items.
                            if (SyncItems.Result == null) { ConnectionError = true; return; };
                            ConnectionError = false;
                            Items = new ObservableCollection<CallBackPatientResource>(SyncItems.Result);
                        }
                    };

                }

            }
        }

        /// <summary>
        /// Retourne ou défini la commande vue/non-vue (rappelé ou pas) sur une patient à rappeler DU DEFILEMENT DE PATIENT
        /// </summary>
        public ICommand HasBeenSeenCommand { get; private set; }
        private async Task HasBeenSeenOrNotAsync(CallBackPatientResource item)
        {
            if (item != null)
            {
                // A copy is sent so the bound item keeps its old state until the server confirms.
                var newOne = new CallBackPatientResource(item);
                // Toggles the recalled mark: an unset time is set to the current local time, a set
                // one is cleared.
                if (!newOne.CallBackAt_local.HasValue) newOne.CallBackAt_local = DateTime.Now; else newOne.CallBackAt_local = null;
                try
                {
                    await CallBackPatientService.UpdateCallBackPatientAsync(newOne);
                }
                catch (Exception ex)
                {
                    _logger.Error("Le patient à rappeler ID " + item.CallBackPatientId + " n'a pas pu être mis à jour", ex);
                }
            }

        }

        /// <summary>
        /// Retourne ou défini l'indication de 'erreur de réseau' pour la communication UI
        /// </summary>
        public bool ConnectionError
        {
            get { return _connectionError; }
            set
            {
                Set(ref _connectionError, value);
                // Mirrors the flag to the shared OblaDorViewModel so the error shows outside
                // this view.
                var modelError = CommonServiceLocator.ServiceLocator.Current.GetInstance<OblaDorViewModel>();
                if (modelError != null) modelError.ReportConnectionError = _connectionError;
            }
        }
        #endregion

        #region Propriétés exposées
        /// <summary>
        /// Retourne ou définit le nombre de jour passés visualisés en permanence dans les patients à rappeler
        /// </summary>
        public int NbOfVisibleDays
        {
            get { return _nbOfVisibleDays; }
            set
            {
                if (_nbOfVisibleDays != value)
                {
                    Set(ref _nbOfVisibleDays, value);
                    // Self-assignment forces a reload with the new setting.
                    PractitionnerIndex = PractitionnerIndex;
                }
            }
        }

        /// <summary>
        /// Retourne ou définit le filtrage pour afficher/masquer les patients déjà rappelés
        /// </summary>
        public bool OnlyNotRecalledYet
        {
            get { return _onlyNotRecalledYet; }
            set
            {
                if (_onlyNotRecalledYet != value)
                {
                    Set(ref _onlyNotRecalledYet, value);
                    PractitionnerIndex = PractitionnerIndex;
                }
            }
        }

        #endregion

        #region Méthodes asynchrones reseau privées
        private async Task<IList<CallBackPatientResource>> ReadCallBackPatientsAsync(int practitionerId)
        {
            try
            {
                // The window starts at local midnight minus NbOfVisibleDays; with 7 and today the
                // 10th, it starts at 00:00 on the 3rd.
                return await CallBackPatientService.GetCallBackPatientsAsync(DateTime.Now.Date.AddDays(-NbOfVisibleDays), practitionerId, null, null, OnlyNotRecalledYet, false);
            }
            catch (Exception ex)
            {
                Logger.Error("Erreur de lecture des patients à rappeler pour le praticien à la position POSITION " + practitionerId, ex);
                // Returns null instead of throwing so the completion handler can raise
                // ConnectionError.
                return null;
            }
        }

        private IOblaDorServerStateRelay Relay
        {
            get
            {
                // Returns null when the relay is of another type; the constructor checks this
                // before registering.
                if (HubClient.Relay is IOblaDorServerStateRelay)
                    return HubClient.Relay as IOblaDorServerStateRelay;
                return default(IOblaDorServerStateRelay);
            }
        }

        private void RegisterHubEvents()
        {
            Relay.PatientInCallBackListHasBeenUpdated += (object sender, CallBackPatient callbackPatient) =>
            {
                if (callbackPatient != null && Items != null)
                {
                    // Updates arriving before the list is loaded are ignored; the next read includes them.
                    var item = Items.FirstOrDefault(x => x.CallBackPatientId == callbackPatient.CallBackPatientId);
                    if (item != null)
                    {
                        _items.Remove(item);
                        // Removed then re-added only if it still passes the filter, so a recalled
                        // patient disappears when only not-recalled ones are shown.
                        if (!OnlyNotRecalledYet || !callbackPatient.CallBackAt_utc.HasValue) _items.Add(ToViewModelCallBackPatient.ToResource(callbackPatient));
                        // The collection is rebuilt rather than edited in place so bindings see a
                        // new, re-sorted list, newest first.
                        Items = new ObservableCollection<CallBackPatientResource>(_items.OrderByDescending(x => x.CreatedAt));
                    }
                }
            };

            Relay.PatientInCallBackListHasBeenCreated += (object sender, CallBackPatient callbackPatient) =>
            {
                // Skips duplicates so a creation already loaded by a read is not shown twice.
                if (callbackPatient != null && Items != null && Items.FirstOrDefault(x => x.CallBackPatientId == callbackPatient.CallBackPatientId) == null)
                {
                    _items.Add(ToViewModelCallBackPatient.ToResource(callbackPatient));
                    Items = new ObservableCollection<CallBackPatientResource>(_items.OrderByDescending(x => x.CreatedAt));
                }
            };
        }

        #endregion
    }
}

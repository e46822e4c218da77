/*
 * Loads a paged history of areas and their process states from the area service and exposes it for
 * binding, reloading whenever the page, page size or practitioner filter changes. Each reload
 * wraps the async fetch in a NotifyTaskCompletion whose property changes either swap in a new
 * Areas collection or set ConnectionError. Hub relay events keep the list current: a newly created
 * area reloads the first page, and a process update replaces the matching row in place. Commands
 * let the view open a process, enlarge the page, and restart a cancelled process by finding its
 * originating patient and raising a cancellation on the hub.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using PeltaTro.OblaDor;
using Cyvelix.Presentation.Helpers;
using Cyvelix.WebApi.Client;
using CommonServiceLocator;
using ShortNoticeList.Model;
using ShortNoticeList.Presentation;
using ShortNoticeList.Presentation.Model;
using ShortNoticeList.Presentation.Model.OblaDorHub.v6_1;
using System.Net.Http;
using PeltaTro;
using LordaLin.Helpers;

namespace ShortNoticeList.ViewModel {
    public class ProcessHistoryViewModel : ViewModelBase {
        RelayCommand _refreshCmd;
        RelayCommand _hyperlinkCmd;


        /// <summary>
        /// Replaced wholesale on each successful reload, while hub process updates replace single
        /// items inside whichever instance is current.
        /// </summary>
        private ObservableCollection<AreaResource> _areas = new ObservableCollection<AreaResource>();

        int _nPage;
        public string HyperlinkTitle { get; } = "Cliquez ici pour afficher plus d'historique.";
        /// <summary>
        /// Backing field of Size, starting at 10. HyperlinkCommand adds it to itself, so the page
        /// size doubles on each click.
        /// </summary>
        int _nSize = 10;
        int? _nPractitionner;
        NotifyTaskCompletion<List<AreaResource>> _syncItems;
        bool _connectionError;

        RelayCommand<object> _showDetailsCommand;
        RelayCommand<object> _restartProcessCommand;

        readonly IAreaService _areaService;
        readonly ISCLogManager _logger;
        readonly IOblaDorHubClient _hub;
        readonly ICallBackPatientService _callbackService;

        /// <summary>
        /// The hub's relay must implement IOblaDorServerStateRelay. If it does not, this
        /// returns null and registering the events fails in the constructor.
        /// </summary>
        IOblaDorServerStateRelay Relay => _hub.Relay as IOblaDorServerStateRelay;

        public ObservableCollection<AreaResource> Areas {
            get { return _areas; }
            set { Set(ref _areas, value); }
        }
        public RelayCommand RefreshCommand {
            get {
                return _refreshCmd ?? (_refreshCmd = new RelayCommand(() =>
                {
                    RefreshHistory();
                })); }
        }

        public RelayCommand HyperlinkCommand
        {
            get
            {
                return _hyperlinkCmd ?? (_hyperlinkCmd = new RelayCommand(() =>
                {
                    // Since _nSize is Size's own backing field, this doubles the size (10, then
                    // 20, then 40), and the setter reloads the history.
                    Size += _nSize;
                }));
            }
        }

        public int Page
        {
            get { return _nPage; }
            set
            {
                // The reload below runs on every assignment, even when Set finds the value
                // unchanged.
                Set(ref _nPage, value);
                RefreshHistory();
            }
        }

        public int Size
        {
            get { return _nSize; }
            set
            {
                Set(ref _nSize, value);
                RefreshHistory();
            }
        }

        public int? PractitionnerIndex
        {
            get { return _nPractitionner; }
            set
            {
                Set(ref _nPractitionner, value);
                RefreshHistory();
            }
        }

        public NotifyTaskCompletion<List<AreaResource>> SyncItems {
            get { return _syncItems; }
            set { Set(ref _syncItems, value); }
        }

        public bool ConnectionError {
            get { return _connectionError; }
            set { Set(ref _connectionError, value); }
        }

        protected IShortNoticeListApi Api {
            // Resolved from the service locator on every access rather than injected with the
            // other services.
            get { return ServiceLocator.Current.GetInstance<ShortNoticeListApi>(); }
        }

        public RelayCommand<object> ShowDetailsCommand
        {
            get
            {
                return _showDetailsCommand ?? (_showDetailsCommand = new RelayCommand<object>((e) =>
                {
                    OnShowProcessDetails(e);
                }));
            }
        }

        private void OnShowProcessDetails(object data) {
            var area = data as AreaResource;
            // A null or non-AreaResource parameter is ignored, and cancelled or failed processes
            // cannot be opened.
            if(area != null && area.Process.Status != EAreaProcessStatus.CANCELED && area.Process.Status != EAreaProcessStatus.ERROR)
                Api.ShowAreaProcess(area.AreaId);
        }

        public RelayCommand<object> RestartProcessCommand {
            get {
                // The command starts OnRestart without awaiting the returned task. Lookup and hub
                // errors are therefore logged inside OnRestart rather than surfaced to the caller.
                return _restartProcessCommand ?? (_restartProcessCommand = new RelayCommand<object>((e) =>
                {
                    OnRestart(e);
                }));
            }
        }

        private async Task OnRestart(object data) {
            var area = data as AreaResource;
            // Only cancelled processes can be restarted. Any other status, or a parameter that is
            // not an AreaResource, does nothing.
            if (area != null && area.Process.Status == EAreaProcessStatus.CANCELED) {
                try
                {

                    // Searches from DateTime.MinValue so no start bound excludes the patient,
                    // matching on the area's practitioner and start time and including patients
                    // already recalled. A null list also yields a null patient through the
                    // null-conditional operator.
                    var patient = (await _callbackService.GetCallBackPatientsAsync(DateTime.MinValue.ToUniversalTime(),
                        area.PractitionerId, eventDate_utc:area.StartAt.ToUniversalTime(), onlyNotRecalledYet:false))?.FirstOrDefault();

                    if (patient != null) {

                        // Replays the cancellation for the same slot and chair, naming the found
                        // patient as origin and tagging the source as HISTORY.
                        await _hub.CancellationArisenAsync(
                            areaDate_utc: area.StartAt.ToUniversalTime(),
                            duration_minute:area.Duration_minute,
                            practitionerIndex:area.PractitionerId,
                            fauteuilIndex:area.FauteuilId,
                            originExternalId:patient.ExternalId.ToString(),
                            originName:patient.Name,
                            originFirstName:patient.FirstName,
                            originPhoneNumber:patient.PhoneNumber,
                            originId:"HISTORY");
                    }
                    else _logger.Error(nameof(ProcessHistoryViewModel) + ".OnRestart",
                        $"Le patient à l'origine de la demande est introuvable --> Impossible de relancer le processus {area.AreaId}.");
                }
                catch (Exception ex) {
                    // Failures are logged and swallowed, so a failed restart leaves the view
                    // unchanged.
                    _logger.Error(nameof(ProcessHistoryViewModel)+".OnRestart",
                        $"Impossible de relancer le processus {area.AreaId}.", ex);
                }
            }
        }

        public ProcessHistoryViewModel(IAreaService areaService, IOblaDorHubClient hubClient, ISCLogManager logger, ICallBackPatientService callbackService) {
            _areaService = areaService;
            _logger = logger;
            _hub = hubClient;
            _callbackService=callbackService;
            // The hub handlers are attached before the first load, so process updates are not
            // missed while the initial fetch runs.
            RegisterHubEvents();
            RefreshCommand.Execute(this);
        }

        public void RefreshHistory()
        {
            // Each call creates a new NotifyTaskCompletion for the current filter, size and page,
            // with navigation properties included so each area carries its Process.
            SyncItems = new NotifyTaskCompletion<List<AreaResource>>(
                _areaService.GetAreaListAsync(nPratictionner:PractitionnerIndex,bWithNavProperties:true,nPageSize:Size,nPageIndex:Page), null);
            SyncItems.PropertyChanged += (o, e) =>
            {
                // A fault is logged and Areas keeps its previous contents.
                if (e.PropertyName == "IsFaulted" && SyncItems.IsFaulted) {
                    _logger.Error("ProcessHistoryViewModel-RefreshHistory", SyncItems.ErrorMessage, SyncItems.Exception);
                    return;
                }
                if (e.PropertyName == "Status" && SyncItems.Status == TaskStatus.RanToCompletion)
                {

                    var result = SyncItems.Result;
                    // A null result keeps the old list and flags a connection error. A non-null
                    // result, even an empty one, clears the flag.
                    if (result != null)
                    {
                        Areas = new ObservableCollection<AreaResource>(result);
                        ConnectionError = false;
                    }
                    else
                    {
                        _logger.Warning("ProcessHistoryViewModel-RefreshHistory", "No areas found.");
                        ConnectionError = true;
                    }
                }
            };
        }

        private void RegisterHubEvents() {
            Relay.UpdateAreaProcess += Relay_UpdateAreaProcess;
            Relay.AreaCreated += Relay_AreaCreated;
        }

        private void Relay_AreaCreated(object sender, Area createdArea, PersonBaseModel origin) {
            // Only the first page reloads on creation. Other pages keep their rows until the next
            // refresh.
            if (Page == 0)
                RefreshHistory();
        }

        private void Relay_UpdateAreaProcess(object sender, AreaProcess areaProcess){
            // Updates for areas not in the loaded page are ignored.
            var existingArea = _areas.FirstOrDefault(x => x.AreaId == areaProcess.AreaId);
            if (existingArea != null) {
                var index = _areas.IndexOf(existingArea);
                // The item is replaced rather than mutated so the collection raises a replace
                // notification and the row rebinds. Every field except Process is copied from the
                // existing item.
                _areas[index] = new AreaResource {
                    AreaId = existingArea.AreaId,
                    Process = AreaProcessToViewModel.ToResource(areaProcess),
                    AutoCreated = existingArea.AutoCreated,
                    CabinetId = existingArea.CabinetId,
                    CreatedAt = existingArea.CreatedAt,
                    Duration_minute = existingArea.Duration_minute,
                    EntryId = existingArea.EntryId,
                    FauteuilId = existingArea.FauteuilId,
                    PractitionerId = existingArea.PractitionerId,
                    StartAt = existingArea.StartAt,
                    UpdatedAt = existingArea.UpdatedAt
                };
            }
        }
    }
}

/*
 * Drives the view of one area's SMS process. Selecting an area loads its context from the area
 * service, which fills the header, status and entries list and then reads settings to size
 * StackSize. After that, the hub relay pushes process, entry and countdown updates, which are
 * merged into AreasProcessEntries only for the selected area. The Resume and Stop commands depend
 * on Status, and its setter refreshes their enabled state; Stop asks for confirmation through the
 * messenger before cancelling through the hub. Dragging one row onto another sends both entries,
 * with status and order swapped, to the entry service.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using CalbeVo;
using PeltaTro.Sms;
using PeltaTro.OblaDor;
using Cyvelix.Presentation.Helpers;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.Services;
using ShortNoticeList.Message;
using ShortNoticeList.Model;
using ShortNoticeList.Presentation.Model;

namespace ShortNoticeList.ViewModel
{
    public class ProcessAreaViewModel : ViewModelBase
    {
        readonly ISCLogManager _logger;

        ISCLogManager Logger => _logger;

        TimeSpan _remainingTime;
        /// <summary>
        /// La durée restante avant l'envoi du sms suivant
        /// </summary>
        public TimeSpan RemainingTime
        {
            get { return _remainingTime; }
            // Only the relay's CountDownUpdate for the selected area writes this value.
            private set { Set(() => RemainingTime, ref _remainingTime, value); }
        }

        ObservableCollection<AreaProcessEntryResource> _areasProcessEntries = new ObservableCollection<AreaProcessEntryResource>();
        /// <summary>
        /// Liste des areaProcessEntry 
        /// </summary>
        public ObservableCollection<AreaProcessEntryResource> AreasProcessEntries
        {
            get { return _areasProcessEntries; }
            // UpdateAreaContextSatus replaces the whole collection through this setter, which
            // raises the change for the binding; the relay handlers then add, replace and remove
            // items in that instance in place.
            set { Set(() => AreasProcessEntries, ref _areasProcessEntries, value); }
        }

        ObservableCollection<SmsBodyResource> _smsSource = new ObservableCollection<SmsBodyResource>();
        /// <summary>
        /// item source du listbox des sms associé a un area
        /// Any current ou future message associé au process
        /// </summary>
        public ObservableCollection<SmsBodyResource> SmsItemSource
        {
            get { return _smsSource; }
            // Showing and hiding details edit the backing collection directly instead of going
            // through this setter, and they raise DetailVisibility themselves.
            set { Set(() => SmsItemSource, ref _smsSource, value); }
        }

        EAreaProcessStatus _status;
        public EAreaProcessStatus Status
        {
            get { return _status; }
            set
            {
                // Both commands compute their enabled state from Status, so they are told to
                // re-query after every change. The casts need the constructor to have created them
                // as RelayCommand<int?> before any status is set.
                Set(() => Status, ref _status, value);

                (ResumeCommand as RelayCommand<int?>).RaiseCanExecuteChanged();
                (StopCommand as RelayCommand<int?>).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Practitioner id of the loaded area, used to open the agenda. It stays 0 until a context
        /// loads, which keeps ShowAgendaCommand disabled.
        /// </summary>
        int CabId { get; set; }

        string _practitionerName;
        public string PractitionerName
        {
            get { return _practitionerName; }
            // CabId raises no notification of its own. UpdateAreaContextSatus sets it just before
            // this property, so raising IsAppointementInfoPresent here lets the view see the new
            // CabId.
            private set { Set(() => PractitionerName, ref _practitionerName, value); RaisePropertyChanged(() => IsAppointementInfoPresent); }
        }

        string _fauteuilName;
        public string FauteuilName
        {
            get { return _fauteuilName; }
            private set { Set(() => FauteuilName, ref _fauteuilName, value); }
        }

        int _duration;
        public int Duration
        {
            get { return _duration; }
            private set { Set(() => Duration, ref _duration, value); }
        }

        DateTime _startAt;
        public DateTime StartAt
        {
            get { return _startAt; }
            // The agenda command is created lazily on first read, hence the null-conditional call;
            // before that there is no command to refresh.
            private set { Set(() => StartAt, ref _startAt, value); RaisePropertyChanged(() => IsAppointementInfoPresent); _showAgendaCmd?.RaiseCanExecuteChanged(); }
        }

        int? _selectedArea;
        public int? SelectedArea
        {
            get { return _selectedArea; }
            set
            {
                Set(() => SelectedArea, ref _selectedArea, value);
                if (_selectedArea.HasValue)
                {
                    // The task is not awaited; UpdateAreaContextSatus applies its result when it
                    // completes, unless a later request has started. Setting null keeps the last shown context.
                    var area = _areaService.GetAreaContextAsync((int)_selectedArea);
                    UpdateAreaContextSatus(area);
                }
            }
        }

        object _selectedEntry;
        public object SelectedEntry
        {
            get { return _selectedEntry; }
            set { Set(() => SelectedEntry, ref _selectedEntry, value); }
        }

        RelayCommand _showAgendaCmd;
        /// <summary>
        /// Created once, on first read; it can execute only while IsAppointementInfoPresent holds.
        /// </summary>
        public RelayCommand ShowAgendaCommand => _showAgendaCmd ?? (_showAgendaCmd = new RelayCommand(() => ShowAgenda(), () => IsAppointementInfoPresent));

        public bool IsAppointementInfoPresent
        {
            get
            {
                // Only a positive practitioner id, set when an area context loads, enables the
                // agenda; before any load this returns false.
                if (CabId > 0)
                {
                    return StartAt != null;
                }
                return false;
            }
        }

        public void ShowAgenda()
        {
            Juliew.OpenAgenda(CabId, StartAt);
        }

        /// <summary>
        /// True as soon as at least one SMS is listed. Because the value is computed, every method
        /// that edits _smsSource raises its change afterwards.
        /// </summary>
        public bool DetailVisibility => _smsSource != null && _smsSource.Count > 0;

        private readonly IOblaDorHubClient _hubClient;
        private readonly IAreaService _areaService;
        private readonly IAreaProcessEntriesService _processEntryService;
        private readonly ISmsService _smsService;
        private readonly IPractitionerService _practitionerService;
        private readonly ISettingsService _settingsService;

        /// <summary>
        /// Stays 4 until settings load; with 2 entries per wave and 3 waves, UpdateSettings sets it
        /// to 6.
        /// </summary>
        int _stackSize = 4;
        public int StackSize
        {
            get { return _stackSize; }
            private set { Set(() => StackSize, ref _stackSize, value); }
        }

        RelayCommand<object> _hideSmsDetailsCommand;
        public RelayCommand<object> HideSmsDetailsCommand => _hideSmsDetailsCommand ?? (_hideSmsDetailsCommand = new RelayCommand<object>((e) => OnHideSmsDetails(e)));

        void OnHideSmsDetails(object entryToView)
        {
            // The argument is ignored, and the list is simply emptied.
            _smsSource.Clear();
            RaisePropertyChanged(() => DetailVisibility);
        }

        RelayCommand<object> _showSmsDetailsCommand;
        public RelayCommand<object> ShowSmsDetailsCommand => _showSmsDetailsCommand ?? (_showSmsDetailsCommand = new RelayCommand<object>((e) => OnShowSmsDetails(e)));

        async Task OnShowSmsDetails(object entryToView)
        {
            // Awaiting a tiny delay hands control back to the caller, so the clearing and the
            // lookups run as a continuation after the command has returned.
            await Task.Delay(1);

            _smsSource.Clear();

            // Any argument that is not an entry leaves the list empty. For an entry, up to three
            // messages are added in this order: the question sent, the patient's answer, then the
            // process message. An id without a value, or a lookup that returns null, is skipped.
            // For example, an entry with only AskForMessageId and ProcessMessageId set gives two
            // rows.
            if (entryToView is AreaProcessEntryResource)
            {
                var entry = entryToView as AreaProcessEntryResource;
                if (entry.AskForMessageId.HasValue)
                {
                    SmsBody t = await _smsService.GetSmsByIdAsync(entry.AskForMessageId.Value);
                    if (t != null)
                    {
                        _smsSource.Add(ToViewModelSMS.ToResource(t));
                    }
                }
                if (entry.AskForMessageAnswer.HasValue)
                {
                    SmsBody t = await _smsService.GetSmsAnswerByIdAsync(entry.AskForMessageAnswer.Value);
                    if (t != null)
                    {
                        _smsSource.Add(ToViewModelSMS.ToResource(t));
                    }
                }
                if (entry.ProcessMessageId.HasValue)
                {
                    SmsBody t = await _smsService.GetSmsByIdAsync(entry.ProcessMessageId.Value);
                    if (t != null)
                    {
                        _smsSource.Add(ToViewModelSMS.ToResource(t));
                    }
                }
            }
            RaisePropertyChanged(() => DetailVisibility);
        }

        /// <summary>
        /// When the settings service returns null, StackSize keeps its previous value; otherwise it
        /// becomes entries per wave times number of waves.
        /// </summary>
        private async Task UpdateSettings(int nDoctorId)
        {
            if (_practitionerService != null)
            {
                SettingsResource settings = await _settingsService.GetSettingsAsync(nDoctorId);
                if (settings != null)
                {
                    StackSize = settings.NbOfEntriesByWave * settings.NbOfWaves;
                }
            }
        }

        /// <summary>
        /// Results come through NotifyTaskCompletion property changes: a fault is only logged, and
        /// a completed result of the latest request fills the header, status and entries. The
        /// entries list is always replaced, and is emptied when the area has no process or entries.
        /// </summary>
        Task<AreaResource> _latestAreaContext;

        public void UpdateAreaContextSatus(Task<AreaResource> areaContext)
        {
            // The task is recorded first so that a request finishing late can be recognised: the
            // completion branch compares its own task with this field. For example, if area 1 is
            // selected and then area 2, and area 1's load completes last, the result for area 1 is
            // dropped.
            _latestAreaContext = areaContext;
            // The handler matches property names as strings, so it depends on the wrapper raising
            // "IsFaulted" and "Status" when the task ends.
            var syncTask = new NotifyTaskCompletion<AreaResource>(areaContext);
            syncTask.PropertyChanged += (o, e) =>
            {
                // Faults are logged even for superseded requests, because only the completion
                // branch checks the latest task.
                if (e.PropertyName == "IsFaulted" && syncTask.IsFaulted)
                {
                    Logger.Error("ProcessAreaViewModel-UpdateAreaContextSatus", syncTask.ErrorMessage, syncTask.Exception);
                }
                else if (e.PropertyName == "Status" && syncTask.Status == TaskStatus.RanToCompletion && areaContext == _latestAreaContext)
                {
                    var area = syncTask.Result;

                    if (area != null)
                    {
                        CabId = area.PractitionerId;
                        // The header texts are built from ids; for example practitioner 12 and
                        // fauteuil 3 give "Cabinet 12" and "Fauteuil 3".
                        PractitionerName = $"Cabinet {area.PractitionerId}";
                        FauteuilName = $"Fauteuil {area.FauteuilId}";
                        StartAt = area.StartAt;
                        Duration = area.Duration_minute;

                        var process = area.Process;
                        if (process != null)
                        {
                            Status = process.Status;
                            var entries = process.ProcessEntries;
                            if (entries != null)
                            {
                                AreasProcessEntries = new ObservableCollection<AreaProcessEntryResource>(entries);
                            }
                            else
                            {
                                AreasProcessEntries = new ObservableCollection<AreaProcessEntryResource>();
                            }
                        }
                        else
                        {
                            // Without a process, Status falls back to the enum's default value,
                            // and that setter re-queries both commands.
                            Status = default(EAreaProcessStatus);
                            AreasProcessEntries = new ObservableCollection<AreaProcessEntryResource>();
                        }
                        // Not awaited, so StackSize changes only later, once the settings arrive.
                        UpdateSettings(area.PractitionerId);
                    }
                    else
                    {
                        // A null result changes nothing else: the header, status and entries keep
                        // the previous area's values.
                        Logger.Warning("ProcessAreaViewModel-UpdateAreaContextSatus",
                            $"No area context for Area id: {SelectedArea}");
                    }
                }
            };
        }

        public ICommand ResumeCommand { get; private set; }

        public ICommand StopCommand { get; private set; }

        public void ResumeProcess(int? areaId)
        {
            // Without a hub client or an area id nothing happens. The hub call is started but not
            // awaited, so its failures are not seen here.
            if (_hubClient != null && areaId.HasValue)
            {
                _hubClient.ResumeProcessAsync((int)areaId);
            }
        }

        /// <summary>
        /// Yields null when the hub's relay does not implement IOblaDorServerStateRelay.
        /// </summary>
        private IOblaDorServerStateRelay Relay =>
            _hubClient.Relay as IOblaDorServerStateRelay;

        private void RegisterHubEvents()
        {
            Relay.UpdateAreaProcess += (object sender, AreaProcess areaProcess) =>  // Provient du Relay
            {
                // Pushes for other areas are ignored. Status is taken from the push even when it
                // carries no entries.
                if (SelectedArea != null && areaProcess.AreaId == SelectedArea)
                {
                    Status = areaProcess.Status;
                    if (areaProcess.ProcessEntries != null)
                    {
                        foreach (AreaProcessEntry entry in areaProcess.ProcessEntries)
                        {
                            // Rows are matched on both EntryId and AreaProcessId. A pushed entry
                            // that is not yet listed is appended unless it is deleted; a listed
                            // one is replaced at the same index, or removed if deleted. For
                            // example, a push of entry 7 marked deleted removes row 7 when it is
                            // listed and is ignored when it is not.
                            AreaProcessEntryResource t = AreasProcessEntries
                                .FirstOrDefault(x => x.EntryId == entry.EntryId && x.AreaProcessId == entry.AreaProcessId);
                            if (t == null)  // Nouvellement patients a sms
                            {
                                if (!entry.IsDeleted)
                                {
                                    AreasProcessEntries.Add(AreaProcessEntryToViewModel.ToResource(entry));
                                }
                            }
                            else  // patient deja présent
                            {
                                var i = AreasProcessEntries.IndexOf(t); // recupérer sa position

                                if (i >= 0) // sinon on a pas ajouter le patient dans la liste donc rien a mettrea jour
                                {
                                    if (!entry.IsDeleted)
                                    {
                                        AreasProcessEntries[i] = AreaProcessEntryToViewModel.ToResource(entry);  // el mettre a jour
                                    }
                                    else
                                    {
                                        AreasProcessEntries.RemoveAt(i);  // sauf si on doit clore rdv
                                    }
                                }
                            }
                        }
                    }
                }
            };

            Relay.CountDownUpdate += (object sender, int areaId, TimeSpan remainingTime) =>
            {
                // Ticks for other areas are dropped, so after switching area, RemainingTime shows
                // the last value until the new area's first tick.
                if (SelectedArea != null && areaId == SelectedArea)
                {
                    RemainingTime = remainingTime;
                }
            };

            Relay.UpdateAreaProcessEntry += (object sender, AreaProcessEntry areaProcessEntry) =>
            {
                // The entry belongs to the selected area when its AreaProcessId matches a listed
                // entry, and matching uses both EntryId and AreaProcessId. Nothing is done while the list is empty, so the first entry can only come
                // from UpdateAreaProcess or a reload.
                if (SelectedArea != null && areaProcessEntry != null && AreasProcessEntries != null && AreasProcessEntries.Count > 0
                    && AreasProcessEntries.Any(x => x.AreaProcessId == areaProcessEntry.AreaProcessId))
                {
                    AreaProcessEntryResource t = AreasProcessEntries
                        .FirstOrDefault(x => x.EntryId == areaProcessEntry.EntryId && x.AreaProcessId == areaProcessEntry.AreaProcessId);
                    if (t != null)
                    {
                        var i = AreasProcessEntries.IndexOf(t); // recupérer sa position
                        if (i >= 0)
                        {
                            if (!areaProcessEntry.IsDeleted)
                            {
                                AreasProcessEntries[i] = AreaProcessEntryToViewModel.ToResource(areaProcessEntry);  // el mettre a jour
                            }
                            else
                            {
                                AreasProcessEntries.RemoveAt(i);  // sauf si on doit clore rdv
                            }
                        }
                    }
                    else // Nouveaux patients a sms
                    {
                        // A deleted entry that is not listed is ignored, just as in the process
                        // handler.
                        if (!areaProcessEntry.IsDeleted) AreasProcessEntries.Add(AreaProcessEntryToViewModel.ToResource(areaProcessEntry));
                    }
                }
            };
        }

        RelayCommand<object> _dragOverCmd;
        public RelayCommand<object> DragOverCommand => _dragOverCmd ?? (_dragOverCmd = new RelayCommand<object>(
           (e) => OnRowDragOver(e),
           (e) => (e != null)));

        /// <summary>
        /// A move is allowed only between two different rows that are both at or below IN_STACK and
        /// neither ERROR_SMS; otherwise the cursor shows no drop.
        /// </summary>
        void OnRowDragOver(object data)
        {
            // The rule is checked between the row under the pointer, through its DataContext, and
            // the selected entry, which is taken as the dragged one. If either is missing, Effects
            // is left unchanged and the event is not marked handled.
            if (data is DragEventArgs)
            {
                var dragEvent = data as DragEventArgs;
                var target = (dragEvent.OriginalSource as FrameworkElement)?.DataContext as AreaProcessEntryResource;
                var source = SelectedEntry as AreaProcessEntryResource;

                if ((target == null) || (source == null))
                {
                    return;
                }

                // The comparisons rely on the enum's numeric values: any status with a greater
                // value than IN_STACK counts as beyond the stack.
                if ((target == source) || (target.Status > EAreaProcessEntryStatus.IN_STACK) || (source.Status > EAreaProcessEntryStatus.IN_STACK) || (target.Status == EAreaProcessEntryStatus.ERROR_SMS) || (source.Status == EAreaProcessEntryStatus.ERROR_SMS))
                {
                    dragEvent.Effects = DragDropEffects.None;
                    dragEvent.Handled = true;
                    return; // Forbid drop source on the same target row
                }

                dragEvent.Effects = DragDropEffects.Move;
                dragEvent.Handled = true;
            }
        }

        RelayCommand<object> _dropCmd;
        public RelayCommand<object> DropCommand => _dropCmd ?? (_dropCmd = new RelayCommand<object>(
        async (e) => await OnDropAsync(e),
        (e) => (e != null)));

        async Task OnDropAsync(object data)
        {
            var dragEvent = data as DragEventArgs;
            var target = (dragEvent.OriginalSource as FrameworkElement)?.DataContext as AreaProcessEntryResource;
            var source = SelectedEntry as AreaProcessEntryResource;

            if ((target == null) || (source == null))
            {
                return;
            }

            // Repeats the drag-over rule so that a forbidden pair is refused here as well,
            // whatever Effects was set to.
            if ((target == source) || (target.Status > EAreaProcessEntryStatus.IN_STACK) || (source.Status > EAreaProcessEntryStatus.IN_STACK) || (target.Status == EAreaProcessEntryStatus.ERROR_SMS) || (source.Status == EAreaProcessEntryStatus.ERROR_SMS))
            {
                return; // Forbid drop source on the same target row
            }

            var targetCopy = AreaProcessEntryToViewModel.Clone(target);
            var sourceCopy = AreaProcessEntryToViewModel.Clone(source);

            // Keeps the target's status and order before they are overwritten. For example, a
            // source at IN_STACK with order 3 and a target with order 5 end up as target IN_STACK
            // with order 3 and source with the target's status and order 5.
            var targetState = new { status = targetCopy.Status, order = targetCopy.OrderCountByArea };

            targetCopy.Status = source.Status;
            targetCopy.OrderCountByArea = source.OrderCountByArea;
            sourceCopy.Status = targetState.status;
            sourceCopy.OrderCountByArea = targetState.order;
            try
            {
                // Both entries are sent in one call. Nothing here edits AreasProcessEntries, and
                // any failure of the update is swallowed without a log.
                await _processEntryService.UpdateAsync(new System.Collections.Generic.List<AreaProcessEntryResource> { targetCopy, sourceCopy });
            }
            catch
            {
            }
        }

        public void StopProcess(int? areaId)
        {
            // The request is logged before the checks, so it is logged even when nothing is sent.
            _logger.Warning($"Demande explicite pour arrêt du processArea : {areaId}");

            if (_hubClient != null && areaId.HasValue)
            {
                // The question is sent through the messenger, and the Answer callback decides the
                // rest; a "no" does nothing.
                Messenger.Default.Send(new ProcessMessageBoxArgs
                {
                    Question = "L'arrêt du processus est définitif. Confirmez-vous son arrêt ?",
                    Answer = (isYes) =>
                    {
                        if (isYes)
                        {
                            // The cancel runs on a pool thread and nobody awaits it, so
                            // CancelProcessAsync catches and logs its own errors.
                            Task.Run(() => CancelProcessAsync((int)areaId));
                        }
                    }
                });
            }
        }

        private async Task CancelProcessAsync(int areaId)
        {
            try
            {
                await _hubClient.CancelProcessAsync(areaId);
            }
            catch (Exception exc)
            {
                _logger.Error($"Echec de la demande d'arrêt du process avec AreaId {areaId}", exc);
            }
        }

        /// <summary>
        /// Resume is only offered while the process has sent all its waves or is ready to start; the
        /// area id is ignored.
        /// </summary>
        public bool CanSendNextSms(int? areaId)
        {
            return (Status == EAreaProcessStatus.WAVES_FINISHED) || (Status == EAreaProcessStatus.READY_TO_START);
        }

        public bool CanStopProcess(int? areaId)
        {
            // Stop is refused once the process is ended, cancelled, in fatal error or its
            // appointment date is reached.
            return Status != EAreaProcessStatus.ENDED
                   && Status != EAreaProcessStatus.CANCELED
                   && Status != EAreaProcessStatus.FATAL_ERROR
                   && !(Status == EAreaProcessStatus.EXPIRATED);
        }

        public ProcessAreaViewModel(IOblaDorHubClient hubClient, IAreaService area,
            IAreaProcessEntriesService processEntryService, ISmsService smsService, IPractitionerService practitionerService, ISettingsService settingsService, ISCLogManager logger)
        {
            _hubClient = hubClient;
            _areaService = area;
            _logger = logger;
            _processEntryService = processEntryService;
            _smsService = smsService;
            _practitionerService = practitionerService;
            _settingsService = settingsService;

            // The commands are created before the relay handlers are attached, because those
            // handlers set Status and the Status setter casts both commands.
            ResumeCommand = new RelayCommand<int?>((int? areaId) => ResumeProcess(areaId), (int? areaId) => CanSendNextSms(areaId));
            StopCommand = new RelayCommand<int?>((int? areaId) => StopProcess(areaId), (int? areaId) => CanStopProcess(areaId));

            // Handlers are attached only when the relay has the expected interface; otherwise this
            // view gets no pushed updates and changes only when an area is selected again.
            if (Relay != null)
            {
                RegisterHubEvents();
            }
        }
    }
}

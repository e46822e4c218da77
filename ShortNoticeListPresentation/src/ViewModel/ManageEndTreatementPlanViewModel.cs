/*
 * Runs the end-of-treatment-plan step for one patient. It loads the patient, their appointments
 * from today, the practitioner's recall settings and the practitioner's act colours in parallel,
 * then takes one of three paths: it creates a recall process silently, dismisses itself, or sets
 * UiMode so the user can choose a delay, an act and a note. Outcomes reach the view through
 * Messenger.Default messages rather than return values. _settings and _entryToCreate are built by
 * the constructor's completion handler and later changed by
 * CreateRecallEntryAndCloseAppointementAsync, so the commands rely on loading having succeeded.
 * Creating a recall also marks today's single appointment as arrived.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

using CalbeVo.Diagnostic;
using PeltaTro.CaldelixNetModel;
using PeltaTro.CaldelixNetModel.ComposedModel;
using PeltaTro.EntitiesV3;
using PeltaTro.Extensions;
using PeltaTro.OblaDor;
using Cyvelix.Presentation.Helpers;
using Cyvelix.WebApi.Client.Resources;
using Cyvelix.WebApi.Client.Services;

using ShortNoticeList.DataExtensions;
using ShortNoticeList.Message;
using ShortNoticeList.Model;

namespace ShortNoticeList.ViewModel
{
    /// <summary>
    /// Built for one patient and one practitioner position, and every later service call reuses
    /// those two values.
    /// </summary>
    internal class ManageEndTreatementPlanViewModel : ViewModelBase
    {
        #region #Attributs

        private bool _loading = true;
        private readonly IRecallService _recallService;
        private readonly IPractitionerService _practitionerService;
        private readonly IPatientService _patientService;
        private readonly ILogManager _logger;
        /// <summary>
        /// Built once when loading succeeds. It already holds the patient's details and defaults,
        /// and is overwritten with the user's choices just before the recall process is created.
        /// </summary>
        private RecallEntry _entryToCreate;
        /// <summary>
        /// Loaded settings. They are changed in place and saved back when the user turns on auto
        /// mode or when the settings have never been saved (id of zero or less).
        /// </summary>
        private RecallSettings _settings;
        private PatientResource _patient;

        #region TabVierge
        private bool _loadingFailed;
        private bool _uiMode;
        #endregion

        #region TabAppartient
        private Rdv _todayApp;
        /// <summary>
        /// Only appointments after the start of tomorrow. Today's appointment is kept separately in
        /// _todayApp.
        /// </summary>
        private List<SelectableRdvViewModel> _futureApp;
        private bool _hasFutureApp;
        private int _nbOfFutureApp;
        #endregion

        #endregion

        #region #Ctor

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="recallService">Recall service</param>
        /// <param name="patientService">PatientService</param>
        /// <param name="practitionerService">PractitionerService</param>
        /// <param name="logger">LogManager</param>
        /// <param name="patientId">Patient id</param>
        /// <param name="practitionerPosition">Practitioner position</param>
        public ManageEndTreatementPlanViewModel(IRecallService recallService, IPatientService patientService, IPractitionerService practitionerService, ILogManager logger, int patientId, int practitionerPosition)
        {
            Loading = true;

            _recallService = recallService;
            _practitionerService = practitionerService;
            _patientService = patientService;
            _logger = logger;

            PatientId = patientId;
            PractitionerPosition = practitionerPosition;

            // The four requests start together here, so loading takes as long as the slowest one
            // rather than their sum.
            Task<RecallSettings> tSettings = _recallService.GetSettingsByPractitionerOrDefaultAsync(PractitionerPosition);
            Task<List<AgendaCouleurActe>> tColors = _practitionerService.GetColorsAndActesByPractitionerAsync(PractitionerPosition);
            Task<List<Rdv>> tPatientRdv = _patientService.GetAppointementsAsync(PatientId, null, DateTime.Now.Date, null);
            Task<PatientV3> tPatient = _patientService.GetAsync(PatientId);

            NotifyTaskCompletion allTasks = new NotifyTaskCompletion(Task.WhenAll(tPatient, tPatientRdv, tSettings, tColors));
            allTasks.PropertyChanged += (o, e) =>
            {
                // Set on every property change of the wrapper, not only on completion. Only a
                // RanToCompletion status is handled below.
                Loading = false;
                if (e.PropertyName == "Status" && allTasks.Status == TaskStatus.RanToCompletion)
                {
                    // A null from any of the four requests counts as a failed load. In that case
                    // the view is told through ManageEndTreatementPlanInitFailedArgs and nothing
                    // else is built.
                    LoadingFailed = tPatient.Result == null || tSettings.Result == null || tColors.Result == null || tPatientRdv.Result == null;

                    if (!LoadingFailed)
                    {
                        _patient = (PatientResource)tPatient.Result;

                        _settings = tSettings.Result;

                        BindFutureAppointements(tPatientRdv.Result);

                        _actes = new ObservableCollection<ActeViewModel>();

                        // The first entry is a plain act carrying the default recall duration,
                        // followed by one ColorViewModel per practitioner colour. For example, a
                        // 30-minute default with colours A and B gives [plain 30, A, B].
                        Actes = new ObservableCollection<ActeViewModel>(new List<ActeViewModel> { new ActeViewModel { Duration_min = (int)_settings.RecallDefaultDuration_minutes } }
                        .Concat(tColors.Result.Select(x => new ColorViewModel
                        {
                            Acte = x.Acte,
                            Duration_min = x.Duration_minute,
                            Color = AgendaCouleurV3.FromColor(x.Color).Color,
                            ColorId = AgendaCouleurV3.FromColor(x.Color).ColorId
                        })));

                        RecallDueTime_month = (int)_settings.RecallDefaultDueTime_month;

                        if (_settings.RecallDefaultType != null)
                        {
                            // The default type is matched to an act by colour id. If no colour
                            // matches, or no default type is set, the plain first entry is
                            // selected.
                            SelectedActe = Actes.FirstOrDefault(x => (x is ColorViewModel) && ((x as ColorViewModel).ColorId == AgendaCouleurV3.FromColor(_settings.RecallDefaultType.Value).ColorId));
                            if (SelectedActe == null)
                                SelectedActe = Actes.First();
                        }
                        else
                        {
                            SelectedActe = Actes.First();


                        }


                        // The recall date here is the settings default counted from today. It is
                        // recomputed at creation from RecallDueTime_month, so a user change is not
                        // lost.
                        _entryToCreate = new RecallEntry { PractitionerPosition = PractitionerPosition, RecallDate_locale = DateTime.Now.Date.AddMonths((int)_settings.RecallDefaultDueTime_month), Color = _settings.RecallDefaultType == null ? 0 : AgendaCouleurV3.FromColor((EAgendaColor)_settings.RecallDefaultType).Color, Duration_minute = (int)_settings.RecallDefaultDuration_minutes }.InjectPersonInformation(_patient);

                        PhoneNumber = _entryToCreate.PhoneNumber;

                        HasFutureApp = _futureApp.Any();

                        NbOfFutureApp = _futureApp.Count();

                        // With no future appointments the settings decide: AUTO creates the recall
                        // without showing anything, NO ends the step at once, and any other value
                        // shows the screen. Future appointments always show the screen so the user
                        // can deal with them.
                        if (!HasFutureApp)
                        {
                            if (_settings.RecallManagementType == ERecallManagementType.AUTO)
                            {
                                NotifyTaskCompletion<RecallProcess> createRecallTask = new NotifyTaskCompletion<RecallProcess>(CreateRecallEntryAndCloseAppointementAsync(), null);
                                createRecallTask.PropertyChanged += (o1, e1) =>
                                {
                                    if (e1.PropertyName == "Status" && createRecallTask.Status == TaskStatus.RanToCompletion)
                                    {
                                        // CreatedProcess is kept only when the service returned a
                                        // process with a positive id. Otherwise Failed is true and
                                        // RecallProcess is null.
                                        if (createRecallTask.Result != null && createRecallTask.Result.RecallProcessId > 0)
                                            CreatedProcess = createRecallTask.Result;
                                        Messenger.Default.Send(new ManageEndTreatementPlanArgs { Failed = CreatedProcess == null, RecallProcess = CreatedProcess });
                                    }
                                };
                            }
                            else if (_settings.RecallManagementType == ERecallManagementType.NO)
                            {
                                Messenger.Default.Send(new ManageEndTreatementPlanArgs { Failed = false, RecallProcess = null });
                            }
                            else
                            {
                                // Any other management type, including UI,
                                // shows the screen.
                                UiMode = true;
                            }
                        }
                        else
                        {
                            UiMode = true;
                        }
                    }
                    else
                    {
                        Messenger.Default.Send(new ManageEndTreatementPlanInitFailedArgs());
                    }
                }
            };

        }

        #endregion

        #region #Public

        /// <summary>
        /// Set when a recall process is created. The auto path leaves it null on failure, while
        /// Accept stores whatever the service returned.
        /// </summary>
        public RecallProcess CreatedProcess { get; private set; }

        #region #Ui Mode

        #region TabVierge

        public int PatientId { get; private set; }
        public int PractitionerPosition { get; private set; }
        /// <summary>
        /// Starts at 6 until loading overwrites it with the settings' default due time.
        /// </summary>
        protected int _recallDueTime_month = 6;
        public int RecallDueTime_month
        {
            get { return _recallDueTime_month; }
            set { Set(ref _recallDueTime_month, value); }
        }

        /// <summary>
        /// Copied into the recall entry's Note at creation.
        /// </summary>
        protected string _observation = "";
        public string Observation
        {
            get { return _observation; }
            set { Set(ref _observation, value); }
        }

        protected string _phoneNumber = "";
        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set { Set(ref _phoneNumber, value); }
        }

        protected ObservableCollection<ActeViewModel> _actes;
        public ObservableCollection<ActeViewModel> Actes
        {
            get { return _actes; }
            set { Set(ref _actes, value); }
        }

        protected ActeViewModel _selectedActe;
        public ActeViewModel SelectedActe
        {
            get { return _selectedActe; }
            set { Set(ref _selectedActe, value); }
        }

        /// <summary>
        /// When true at creation time, the practitioner's settings are switched to AUTO and saved,
        /// so later runs skip the screen.
        /// </summary>
        protected bool _activeAutoMode = false;
        public bool ActiveAutoMode
        {
            get { return _activeAutoMode; }
            set { Set(ref _activeAutoMode, value); }
        }



        protected RelayCommand _denyCommand;
        /// <summary>
        /// Perform user needs choice
        /// </summary>
        public RelayCommand DenyCommand
        {
            get
            {
                return _denyCommand ?? (_denyCommand
                    = new RelayCommand(Deny));
            }
        }

        protected RelayCommand _acceptCommand;
        /// <summary>
        /// Save user needs choice
        /// </summary>
        public RelayCommand AcceptCommand
        {
            get
            {
                return _acceptCommand ?? (_acceptCommand
                    = new RelayCommand(Accept));
            }
        }

        protected RelayCommand _leaveCommand;
        /// <summary>
        /// Close today's appointement and leave
        /// </summary>
        public RelayCommand LeaveCommand
        {
            get
            {
                return _leaveCommand ?? (_leaveCommand
                    = new RelayCommand(Leave));
            }
        }

        /// <summary>
        /// Ends the step with no recall and without touching today's appointment.
        /// </summary>
        protected void Deny()
        {
            Messenger.Default.Send(new ManageEndTreatementPlanArgs { Failed = false, RecallProcess = null });
        }

        /// <summary>
        /// Brackets the creation with wait-started and wait-finished messages so the view can show
        /// it is busy. Failed is true when the result is null or has an id of zero or less; the
        /// creation method returns null when it fails itself.
        /// </summary>
        protected void Accept()
        {
            Messenger.Default.Send(new ManageEndTreatementWaitStartedEventArgs());

            NotifyTaskCompletion<RecallProcess> createRecallTask = new NotifyTaskCompletion<RecallProcess>(CreateRecallEntryAndCloseAppointementAsync(), null);
            createRecallTask.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == "Status" && createRecallTask.Status == TaskStatus.RanToCompletion)
                {
                    Messenger.Default.Send(new ManageEndTreatementWaitFinishedEventArgs());

                    CreatedProcess = createRecallTask.Result;
                    Messenger.Default.Send(new ManageEndTreatementPlanArgs { RecallProcess = CreatedProcess, Failed = createRecallTask.Result == null || createRecallTask.Result.RecallProcessId <= 0 });
                }
            };
        }

        /// <summary>
        /// Marks today's appointment as arrived without creating a recall, then ends the step as
        /// not failed.
        /// </summary>
        protected void Leave()
        {
            Messenger.Default.Send(new ManageEndTreatementWaitStartedEventArgs());

            NotifyTaskCompletion leaveTask = new NotifyTaskCompletion(CloseAppointementOfPatientAsync());
            leaveTask.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == "Status" && leaveTask.Status == TaskStatus.RanToCompletion)
                {
                    Messenger.Default.Send(new ManageEndTreatementPlanArgs { RecallProcess = null, Failed = false });
                }
            };
        }

        /// <summary>
        /// Bind future appointements
        /// </summary>
        /// <param name="futureApps"></param>
        private void BindFutureAppointements(List<Rdv> futureApps)
        {
            if (futureApps != null)
            {
                // Only the first appointment dated today is kept.
                TodayApp = futureApps.FirstOrDefault(x => x.DateRdv.Date == DateTime.Now.Date);
                // Keeps appointments after midnight at the start of tomorrow. For example, on 10
                // March an appointment on 11 March at 09:00 is kept, but one later on 10 March is
                // not.
                FutureApp = futureApps.Where(x => x.DateRdv > DateTime.Now.Date.AddDays(1)).Select(x => new SelectableRdvViewModel(x)).ToList();

                foreach (SelectableRdvViewModel rdv in FutureApp)
                {
                    // Handlers are attached to each new wrapper, so a reload gives fresh wrappers
                    // with their own handlers.
                    rdv.PropertyChanged += (sender, args) =>
                    {
                        if (args.PropertyName.ToUpper() == "ISSELECTED")
                        {
                            // SelectionState is true when every appointment is selected, false
                            // when none is, and null for a mixed selection. Selecting the last
                            // unselected item sends true, and clearing the last selected item
                            // sends false.
                            if (rdv.IsSelected)
                                Messenger.Default.Send(new OnFutureAppSelectionChangedEventArgs { SelectionState = !FutureApp.Any(y => !y.IsSelected) ? true : (bool?)null });
                            else
                                Messenger.Default.Send(new OnFutureAppSelectionChangedEventArgs { SelectionState = !FutureApp.Any(y => y.IsSelected) ? false : (bool?)null });
                        }
                    };
                }

            }
            else
            {
                TodayApp = null;
                FutureApp = new List<SelectableRdvViewModel>();
            }

            // Recomputed here so a reload through ReloadAppointements updates the count shown to
            // the user.
            HasFutureApp = _futureApp.Any();
            NbOfFutureApp = _futureApp.Count();
        }

        /// <summary>
        /// Create recall entry of current patient and close today's patient appointement
        /// </summary>
        /// <returns></returns>
        private async Task<RecallProcess> CreateRecallEntryAndCloseAppointementAsync()
        {
            //For wait the CaldelixNet sendMsg process
            await Task.Delay(1000);

            #region Recall Settings save

            try
            {
                bool updateSettings = false;

                // Ticking ActiveAutoMode switches settings that are not yet AUTO to AUTO.
                if (_settings.RecallManagementType != ERecallManagementType.AUTO && ActiveAutoMode)
                {
                    _settings.RecallManagementType = ERecallManagementType.AUTO;
                    updateSettings = true;
                }

                // Settings with no positive id have not been saved yet, so the user's current
                // choices become the practitioner's defaults. For example, a 45-minute colour act
                // with a 6-month delay stores 45, 6 and that colour's name.
                if (_settings.RecallSettingsId <= 0)
                {
                    updateSettings = true;

                    _settings.RecallManagementType = (ActiveAutoMode) ? ERecallManagementType.AUTO : ERecallManagementType.UI;
                    _settings.RecallDefaultDuration_minutes = (uint)SelectedActe.Duration_min;
                    _settings.RecallDefaultDueTime_month = (uint)RecallDueTime_month;

                    ActeViewModel selectedActe = SelectedActe;

                    ColorViewModel selectedColor = selectedActe as ColorViewModel;

                    if (selectedColor != null)
                    {
                        _settings.RecallDefaultType = AgendaCouleurV3.ColorBase.First(x => x.ColorId == selectedColor.ColorId).Name;
                    }
                    else
                        _settings.RecallDefaultType = null;
                }

                // A failed save is logged and swallowed, so the recall is still created
                // afterwards.
                if (updateSettings)
                    await _recallService.UpdateSettingsAsync(_settings);
            }
            catch (Exception ex)
            {
                _logger?.Error($"Une erreur s'est produite à l'enregistrement du paramétrage Recall pour le praticien position {PractitionerPosition}", ex, false);
            }

            #endregion

            #region Recall creation

            try
            {
                _entryToCreate.Note = Observation;
                _entryToCreate.Duration_minute = SelectedActe.Duration_min;
                // A plain act gives colour 0, and a colour act gives its ColorId.
                _entryToCreate.Color = SelectedActe as ColorViewModel == null ? 0 : (SelectedActe as ColorViewModel).ColorId;
                // For example, a 6-month delay on 10 March gives 10 September.
                _entryToCreate.RecallDate_locale = DateTime.Now.Date.AddMonths(RecallDueTime_month);

                // With no appointment today, all three source fields are null.
                _entryToCreate.AppointementSourceDate = TodayApp?.DateRdv;
                _entryToCreate.AppointementSourceFauteuil = TodayApp?.NumeroFauteuil;
                _entryToCreate.AppointementSourcePractitionerPosition = (int?)TodayApp?.NumeroCabinet;

                // The appointment is closed only after the process exists. A failure while closing
                // is logged, and the created process is still returned.
                RecallProcess process = await _recallService.CreateProcessFromEntryAsync(_entryToCreate);

                try
                {
                    await CloseAppointementOfPatientAsync();
                }
                catch (Exception ex)
                {
                    _logger?.Error("Une erreur s'est produite à la mise en Arrivé du rdv", ex, false);
                }

                return process;
            }
            catch (Exception ex)
            {
                _logger?.Error($"Une erreur s'est produite à la mise en Arrivé du rdv", ex, false);
                // Any failure while building or creating the process gives null, which both
                // callers treat as a failed creation.
                return null;
            }

            #endregion
        }

        /// <summary>
        /// Marks today's single patient appointement as ARRIVED in the practitioner's agenda
        /// </summary>
        private async Task CloseAppointementOfPatientAsync()
        {
            try
            {
                // Only today's appointments for this patient at PractitionerPosition are fetched
                // after the pause.
                await Task.Delay(2000);

                List<Rdv> rdv = await _patientService.GetAppointementsAsync(PatientId, PractitionerPosition, DateTime.Now.Date, DateTime.Now.Date);

                // Only a single match is updated. Zero or several matches raise an exception that
                // the outer catch logs, so this method never reports failure to its caller.
                if (rdv.Count() == 1)
                {
                    // An appointment that already has the Arrive flag is left alone. Otherwise the
                    // flag is added by bitwise OR, keeping its other flags.
                    if ((rdv[0].RdvFlags & EnumRdvFlags.Arrive) != EnumRdvFlags.Arrive)
                    {
                        rdv[0].RdvFlags |= EnumRdvFlags.Arrive;

                        // The appointment is identified by its date, client, cabinet and chair,
                        // and only its status is sent. A false result is logged, not thrown.
                        if (await _practitionerService.UpdateAppointmentsAsync(new AgendaRdvComposedId
                        {
                            DateRdv = rdv[0].DateRdv,
                            NomClient = rdv[0].NomClient,
                            PrenomClient = rdv[0].PrenomClient,
                            NumeroCabinet = rdv[0].NumeroCabinet,
                            NumeroClient = rdv[0].NumeroClient,
                            NumeroFauteuil = rdv[0].NumeroFauteuil
                        }, new RdvChanges
                        {
                            Status = rdv[0].RdvFlags
                        }))
                            _logger?.Info($"Le rdv du patient {PatientId} à {rdv[0].DateRdv.ToString("yyyy-MM-dd HH:mm")} a été noté ARRIVE");
                        else
                            _logger?.Error($"Le rdv du patient {PatientId} à {rdv[0].DateRdv.ToString("yyyy-MM-dd HH:mm")} n'a pas pu être noté ARRIVE");
                    }
                }
                else if (rdv.Count() == 0)
                    throw new Exception($"Aucun rdv pour le patient {PatientId} trouvé aujourd'hui");
                else
                    throw new Exception($"Plusieurs rdv pour le patient {PatientId} trouvés aujourd'hui : on ne peut pas les déclarer ARRIVE");
            }
            catch (Exception ex)
            {
                _logger?.Error("Erreur de mise en ARRIVE du rdv d'aujourd'hui du patient", ex, false);
            }
        }

        /// <summary>
        /// Removes each given appointment through the practitioner service and sends wait-started
        /// and wait-finished messages around the work. It returns true unless an exception occurs.
        /// </summary>
        public async Task<bool> RemoveAppointementsAsync(List<SelectableRdvViewModel> appToRemove)
        {
            try
            {
                Messenger.Default.Send(new ManageEndTreatementWaitStartedEventArgs());

                await Task.Delay(2000);

                // Walks the list backwards so that RemoveAt(i) never shifts an item that has not
                // been visited yet.
                for (int i = appToRemove.Count - 1; i >= 0; i--)
                {
                    _logger?.Info("Gestion fin de plan de traitement", $"Suppression du rdv à la date {appToRemove[i].DateRdv.ToString("yyyy-MM-dd HH:mm")} sur POSITION {appToRemove[i].NumeroCabinet}");
                    // A false result is only logged and the loop continues. An exception stops the
                    // loop, skips the wait-finished message and returns false.
                    if (await _practitionerService.RemoveAppointmentAsync(appToRemove[i].ToEntity()))
                        _logger?.Info("Gestion fin de plan de traitement", "Suppression réussie");
                    else
                        _logger?.Error("Gestion fin de plan de traitement", $"Echec de la suppression du rdv à la date {appToRemove[i].DateRdv.ToString("yyyy-MM-dd HH:mm")} sur POSITION {appToRemove[i].NumeroCabinet}");

                    // Each item leaves the caller's list whether or not the service removed it, so
                    // after a normal run the list is empty. After an exception, only the unvisited
                    // items remain.
                    appToRemove.RemoveAt(i);
                }

                Messenger.Default.Send(new ManageEndTreatementWaitFinishedEventArgs());

                return true;
            }
            catch (Exception ex)
            {
                _logger?.Error("Echec de la suppression d'un rdv via recall", ex, false);
                return false;
            }           
        }

        public void ReloadAppointements()
        {
            // Starts from today, like the initial load, so TodayApp is kept
            // after any reload.
            NotifyTaskCompletion<List<Rdv>> patientRdvTask = new NotifyTaskCompletion<List<Rdv>>(_patientService.GetAppointementsAsync(PatientId, null, DateTime.Now.Date, null), null);
            patientRdvTask.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == "Status" && patientRdvTask.Status == TaskStatus.RanToCompletion)
                {
                    // Rebinding replaces TodayApp and FutureApp and recomputes HasFutureApp and
                    // NbOfFutureApp.
                    BindFutureAppointements(patientRdvTask.Result);
                }
            };
        }

        #endregion

        #region TabAppartient

        public Rdv TodayApp
        {
            get { return _todayApp; }
            set { Set(ref _todayApp, value); }
        }

        public List<SelectableRdvViewModel> FutureApp
        {
            get { return _futureApp; }
            set { Set(ref _futureApp, value); }
        }

        #endregion

        #region Tab Commun

        /// <summary>
        /// Starts true and is cleared by the first property change of the loading task.
        /// </summary>
        public bool Loading
        {
            get { return _loading; }
            set { Set(ref _loading, value); }
        }

        /// <summary>
        /// True when any of the four loading requests returned null.
        /// </summary>
        public bool LoadingFailed
        {
            get { return _loadingFailed; }
            set { Set(ref _loadingFailed, value); }
        }

        /// <summary>
        /// Affichage de la interface, True = Affiche l'interface False = On n'affiche pas
        /// </summary>
        public bool UiMode
        {
            get { return _uiMode; }
            set { Set(ref _uiMode, value); }
        }

        public bool HasFutureApp
        {
            get { return _hasFutureApp; }
            set { Set(ref _hasFutureApp, value); }
        }

        public int NbOfFutureApp
        {
            get { return _nbOfFutureApp; }
            set { Set(ref _nbOfFutureApp, value); }
        }

        #endregion

        #endregion

        #endregion

    }
}

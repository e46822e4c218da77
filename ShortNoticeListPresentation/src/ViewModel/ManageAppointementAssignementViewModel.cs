/*
 * Ties a patient to one of today's appointments and marks that appointment as arrived or as
 * honored. On construction it loads the patient and every practitioner's appointments for today,
 * then tries to pick the appointment automatically. If the automatic pick works, it reports
 * success through the messenger; otherwise it exposes today's unassigned appointments for a manual
 * choice. The manual path goes through ConfirmCommand, which sends the same update for
 * SelectedApp. All outcomes leave as messages on Messenger.Default, and OperationSuccess is shared
 * between the automatic load and the manual confirmation.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using CalbeVo.Diagnostic;
using CalbeVo.Math;
using PeltaTro.CaldelixNetModel.ComposedModel;
using PeltaTro.EntitiesV3;
using PeltaTro.Extensions;
using Cyvelix.Presentation.Helpers;
using Cyvelix.WebApi.Client.Resources;
using Cyvelix.WebApi.Client.Services;
using ShortNoticeList.Message;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ShortNoticeList.ViewModel
{
    internal class ManageAppointementAssignementViewModel : ViewModelBase
    {
        private readonly IRecallService _recallService;
        private readonly IPractitionerService _practitionerService;
        private readonly IPatientService _patientService;
        private readonly ILogManager _logger;

        private PatientResource _patient;
        private List<Rdv> _todayApps;
        private Rdv _selectedApp;
        private bool _loadingFailed = false;
        private bool _operationSuccess;
        private bool _arrived;

        /// <summary>
        /// Patient number compared with each appointment's NumeroClient, and sent as the new owner
        /// when it differs.
        /// </summary>
        public int PatientId { get; private set; }
        /// <summary>
        /// Filled only when loading succeeded without an automatic assignment; it holds the
        /// appointments whose NumeroClient is 0.
        /// </summary>
        public List<Rdv> TodayApps
        {
            get { return _todayApps; }
            set { Set(ref _todayApps, value, nameof(TodayApps)); }
        }

        public Rdv SelectedApp
        {
            get
            {
                return _selectedApp;
            }
            set
            {
                Set(ref _selectedApp, value, nameof(SelectedApp));
                // Re-evaluates the confirm button, which is enabled only while an appointment is
                // selected.
                ConfirmCommand.RaiseCanExecuteChanged();
            }
        }

        private bool _loading = true;
        public bool Loading
        {
            get { return _loading; }
            set { Set(ref _loading, value, nameof(Loading)); }
        }


        public bool LoadingFailed
        {
            get { return _loadingFailed; }
            set { Set(ref _loadingFailed, value, nameof(LoadingFailed)); }
        }

        /// <summary>
        /// Set by the automatic attempt during loading and again by each confirmation; the load
        /// completion handler reads it to choose between reporting an assignment and offering the
        /// list.
        /// </summary>
        public bool OperationSuccess
        {
            get { return _operationSuccess; }
            set { Set(ref _operationSuccess, value, nameof(OperationSuccess)); }
        }

        /// <summary>
        /// Chooses the flag written on update: true adds Arrive, false adds Honore.
        /// </summary>
        public bool Arrived
        {
            get { return _arrived; }
            set { Set(ref _arrived, value, nameof(Arrived)); }
        }

        public ManageAppointementAssignementViewModel(
            IRecallService recallService,
            IPatientService patientService,
            IPractitionerService practitionerService,
            ILogManager logger,
            int patientId,
            bool arrived
            )
        {
            _recallService = recallService;
            _practitionerService = practitionerService;
            _patientService = patientService;
            _logger = logger;
            Loading = true;
            PatientId = patientId;
            Arrived = arrived;

            // The load starts here, so the async method is already running when the handler below
            // is attached; the handler acts only on Status changes.
            var getRdvTask = new NotifyTaskCompletion<List<Rdv>>(LoadTodayAppointementsAndTryAssignementAsync());

            getRdvTask.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == nameof(getRdvTask.Status))
                {
                    if (getRdvTask.Status == TaskStatus.RanToCompletion)
                    {
                        // A null result means the patient, the practitioner list or an appointment
                        // query could not be read; a list counts as loaded, even one gathered
                        // before a failed assignment.
                        LoadingFailed = getRdvTask.Result == null;

                        if (!LoadingFailed)
                        {
                            // The load method set OperationSuccess before returning, so here it
                            // reflects the automatic attempt.
                            if (OperationSuccess)
                                Messenger.Default.Send(new ManageAssignAppointementArgs() { Assigned = true, Failed = false });
                            else
                            {
                                // Only appointments with no patient are offered for manual choice.
                                TodayApps = getRdvTask.Result.Where(x => x.NumeroClient == 0).ToList();
                                Messenger.Default.Send(new ManageAssignAppointementArgs() { Assigned = false, Failed = false });
                            }
                        }
                        else
                        {
                            Messenger.Default.Send(new ManageAppointementAssignationInitFailedArgs());
                        }


                    }

                }
            };
        }

        /// <summary>
        /// Returns today's appointments of every practitioner, or null when the patient, the
        /// practitioner list or any appointment query fails. As a side effect it may assign the
        /// best match and set OperationSuccess.
        /// </summary>
        private async Task<List<Rdv>> LoadTodayAppointementsAndTryAssignementAsync()
        {
            List<Rdv> rdv = null;

            try
            {
                await Task.Delay(500);

                // A missing patient throws, so the catch logs it and null is returned.
                _patient = (PatientResource)await _patientService.GetAsync(PatientId);

                if (_patient == null)
                    throw new InvalidOperationException("impossible d'assigner un rdv à un patient non trouvé dans les données");

                var getRdvTasks = new List<Task<List<Rdv>>>();

                var prats = await _practitionerService.GetAllAsync();

                if (prats == null)
                    throw new InvalidOperationException("Impossible d'obtenir la liste des praticiens");

                foreach (var p in prats)
                {
                    // One query per practitioner for today only, all started before any is
                    // awaited; Task.WhenAll then throws if any of them fails, which leaves rdv
                    // null.
                    getRdvTasks.Add(_practitionerService.GetAppointmentsAsync(p.PractitionerId, DateTime.Now.Date, DateTime.Now.Date, 0, 1000));
                }

                await Task.WhenAll(getRdvTasks);

                rdv = new List<Rdv>();
                // Result does not block here because every task has completed; results are
                // appended in practitioner order.
                getRdvTasks.ForEach(x => rdv.AddRange(x.Result));

                var appToAssign = FindMatch(rdv);

                if (appToAssign != null)
                {
                    // Update only when the target flag is not already set: Arrive on arrival,
                    // Honore on departure. If it is already set, the match is treated as done
                    // without a server call.
                    if ((Arrived && ((int)appToAssign.RdvFlags & (int)EnumRdvFlags.Arrive) != (int)EnumRdvFlags.Arrive) || (!Arrived && ((int)appToAssign.RdvFlags & (int)EnumRdvFlags.Honore) != (int)EnumRdvFlags.Honore))
                    {
                        // A false result, or a null one from an exception inside the update,
                        // leaves OperationSuccess false, so the list is offered instead.
                        var assignAt = await AssignAndSwitchAppointementStatusAsync(appToAssign);
                        OperationSuccess = assignAt.HasValue && assignAt.Value;
                    }
                    else
                    {
                        OperationSuccess = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // rdv is assigned only after all queries succeed, so null here separates a read
                // failure from an assignment failure; either way the method goes on to the return.
                if (rdv == null)
                    _logger?.Error("AssignApp : Echec de la lecture des praticiens ou des rdv des praticiens d'aujourd'hui", ex);
                else
                    _logger?.Error("AssignApp : Echec de l'assignation automatique", ex);
            }

            // Returns whatever was gathered before a failure. An early failure returns null.
            return rdv;
        }

        protected RelayCommand _exitCommand;

        /// <summary>
        /// Gets the ExitCommand.
        /// </summary>
        public RelayCommand ExitCommand
        {
            get
            {
                return _exitCommand
                    ?? (_exitCommand = new RelayCommand(Exit));
            }
        }


        protected RelayCommand _confirmCommand;
        public RelayCommand ConfirmCommand
        {
            get
            {
                return _confirmCommand
                    ?? (_confirmCommand = new RelayCommand(Confirm, () => (SelectedApp != null)));
            }
        }


        /// <summary>
        /// Picks the appointment to assign in three steps and returns null when none is certain.
        /// First, the patient's own appointments strictly between one hour before and two hours
        /// after now; exactly one wins. Otherwise, the patient's own appointment closest to now: at
        /// 10:00 with own slots at 9:30 and 11:00, both are in the window, so the first step gives
        /// up and 9:30 is taken as 30 minutes away. Only when the patient has no appointment of
        /// their own are unassigned slots matched by name.
        /// </summary>
        private Rdv FindMatch(List<Rdv> rdv)
        {
            //les rdv du même patient qui sont a 1 h avant ou 2 h après + plus proche
            var candidates = rdv.Where(x => (x.NumeroClient == PatientId)
                && x.DateRdv > DateTime.Now.AddHours(-1)
                && x.DateRdv < DateTime.Now.AddHours(2));

            // Zero or several hits fall through to the closest-time rule.
            if (candidates.Count() == 1)
                return candidates.First();

            // The list covers today only, so this picks among the patient's appointments of the
            // day, before or after now.
            candidates = rdv.Where(x => (x.NumeroClient == PatientId)).OrderBy(x => Math.Abs(x.DateRdv.Ticks - DateTime.Now.Ticks));
            if (candidates.Count() > 0)
                return candidates.First();

            //les rdv du même patient qui sont a 1 h avant ou 2 h après et phonétiquement identique
            candidates = rdv.Where(x => ((x.NumeroClient <= 0)
                    && x.DateRdv > DateTime.Now.AddHours(-1)
                    && x.DateRdv < DateTime.Now.AddHours(2)
                    && SoundEx2.HammingDistance(x.NomClient, _patient.Name) <= EHammingDiff.SMALL
                    && (string.IsNullOrWhiteSpace(_patient.FirstName) || string.IsNullOrWhiteSpace(x.PrenomClient) || SoundEx2.HammingDistance(x.PrenomClient, _patient.FirstName) <= EHammingDiff.SMALL)
               ));

            // Needs a single unassigned slot (NumeroClient 0 or below) in the window whose last
            // name is within SMALL of the patient's by SoundEx2.HammingDistance. First names are
            // compared only when both are filled. Two or more such slots return null.
            if (candidates.Count() == 1)
            {
                _logger?.Warning($"Le patient {PatientId} a été assigné automatiquement au rdv {candidates.First().DateRdv.ToString("yyyy-MM-dd HH:mm")}");
                return candidates.First();
            }

            return null;
        }

        /// <summary>
        /// Sends the same message as a load with no assignment: nothing assigned and no failure.
        /// </summary>
        protected void Exit()
        {
            Messenger.Default.Send(new ManageAssignAppointementArgs
            {
                Failed = false,
                Assigned = false
            });
        }

        /// <summary>
        /// Sends a start message, runs the update for SelectedApp, then reports a three-way result:
        /// true gives Assigned, false gives neither flag, and null, from an exception, gives
        /// Failed.
        /// </summary>
        protected void Confirm()
        {
            Messenger.Default.Send(new ManageAssignementStartedEventArgs());
            var rdvAssignTask = new NotifyTaskCompletion<bool?>(AssignAndSwitchAppointementStatusAsync(SelectedApp));

            rdvAssignTask.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == nameof(rdvAssignTask.Status))
                {
                    if (rdvAssignTask.Status == TaskStatus.RanToCompletion)
                    {
                        Messenger.Default.Send(new ManageAssignementFinishedEventArgs());
                        OperationSuccess = rdvAssignTask.Result.HasValue && rdvAssignTask.Result.Value;

                        Messenger.Default.Send(new ManageAssignAppointementArgs()
                        {
                            Failed = !rdvAssignTask.Result.HasValue,
                            Assigned = OperationSuccess,
                        });

                    }
                }
            };
        }

        /// <summary>
        /// Writes the new status and, if needed, the new owner to the server. Returns the server's
        /// boolean, or null when anything throws, which callers read as a failure distinct from a
        /// refusal.
        /// </summary>
        private async Task<bool?> AssignAndSwitchAppointementStatusAsync(Rdv rdv)
        {
            try
            {
                await Task.Delay(500);

                var status = rdv.RdvFlags;

                // Keeps the existing flags and adds one; for example, flags that already contain
                // Arrive are left unchanged by the OR when Arrived is true.
                status |= (Arrived) ? EnumRdvFlags.Arrive : EnumRdvFlags.Honore;

                // The appointment is identified by its current fields, including the old client
                // number and names. PatientId is sent only when it differs: a slot with
                // NumeroClient 0 and PatientId 42 sends 42, while a slot already numbered 42 sends
                // null.
                var updateResult = await _practitionerService.UpdateAppointmentsAsync(
                    new AgendaRdvComposedId
                    {
                        DateRdv = rdv.DateRdv,
                        NumeroCabinet = rdv.NumeroCabinet,
                        NumeroFauteuil = rdv.NumeroFauteuil,
                        NumeroClient = rdv.NumeroClient,
                        NomClient = rdv.NomClient,
                        PrenomClient = rdv.PrenomClient,
                        Duration = TimeSpan.FromMinutes(rdv.Duree)
                    },
                    new RdvChanges
                    {
                        Status = status,
                        PatientId = (PatientId != rdv.NumeroClient) ? (uint?)PatientId : (uint?)null,
                    });

                if (updateResult)
                    _logger?.Info($"Le rdv de {rdv.DateRdv.ToString("yyyy-MM-dd HH:mm")} a été assigné au patient {PatientId} et noté {((Arrived) ? "ARRIVE" : "CLOS")}");
                else
                    _logger?.Error($"Le rdv de {rdv.DateRdv.ToString("yyyy-MM-dd HH:mm")} n'a pas pu être assigné au patient {PatientId}");

                return updateResult;

            }
            catch (Exception ex)
            {
                _logger?.Error("Erreur d'assignation et de changement de statut du rdv", ex);
            }

            // Reached only after an exception.
            return null;
        }
    }
}

/*
 * Exposes a synchronous, callback-driven facade over async entry, area, SMS and recall services,
 * plus helpers that open the related WPF windows. The constructor stores the injected services and
 * hooks both hub clients' events for logging and for a delayed reconnect after a failed
 * connection. Most public methods run their async call on Task.Run, block on Wait, then report
 * success and an error text through the caller's delegate. Window methods first check
 * WindowManager.HasNoAccess and, when off the dispatcher thread, re-invoke themselves through
 * WindowManager.Dispatcher. Two cached window fields are shared between the window methods, and
 * WindowManager.Init must run on the UI thread before any of this marshalling takes effect.
 */
using GalaSoft.MvvmLight.Ioc;
using PeltaTro.OblaDor;
using Cyvelix.Presentation.Helpers;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.HubClients;
using Cyvelix.WebApi.Client.Resources;
using Cyvelix.WebApi.Client.Services;
using CommonServiceLocator;
using ShortNoticeList.Message;
using ShortNoticeList.Model;
using ShortNoticeList.Presentation.Model;
using ShortNoticeList.View;
using ShortNoticeList.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using PeltaTro.Extensions;
using PeltaTro.Sms;

namespace ShortNoticeList.Presentation
{
    /// <summary>
    /// Representes a concrete API to manage a ShortNoticeList
    /// </summary>
    public class ShortNoticeListApi : IShortNoticeListApi
    {
        // Services
        private readonly IEntryService _entryService;
        private readonly IAreaService _areaService;
        private readonly IPatientService _patientService;
        private readonly ISmsService _smsService;
        private readonly IPractitionerService _practitionerService;
        private readonly IRecallService _recallService;

        // HubClient
        private readonly IOblaDorHubClient _hubClient;
        /// <summary>
        /// The two hub clients get parallel handler sets in the constructor: success and loss are
        /// logged, and a failed connection schedules a reconnect.
        /// </summary>
        private readonly ICyvelixHubClient _cyvelixHubClient;

        // Logger
        private readonly ISCLogManager _logger;


        // Services     
        private IEntryService EntryService => _entryService;
        private IAreaService AreaService => _areaService;
        private IPatientService PatientService => _patientService;
        private ISmsService SmsService => _smsService;
        private IPractitionerService PractitionerService => _practitionerService;
        private IRecallService RecallService => _recallService;

        // Hub
        public IOblaDorHubClient HubClient => _hubClient;
        public ICyvelixHubClient CyvelixHubClient => _cyvelixHubClient;

        /// <summary>
        /// Exposed publicly, and ShowAreaProcess and the other methods reach it through this
        /// property. The hub handlers call it with ?. and tolerate a null logger, but most methods
        /// here call Logger directly.
        /// </summary>
        public ISCLogManager Logger => _logger;

        /// <summary>
        /// Only stores the dependencies and subscribes to hub events. No connection is started
        /// here; the retry handlers react only after a hub client raises OnConnectionFailed.
        /// </summary>
        public ShortNoticeListApi(
            IEntryService entryService, 
            IAreaService areaService,
            IPatientService patientService, 
            ISmsService smsService,
            IRecallService recallService,
            IOblaDorHubClient hubClient,
            ICyvelixHubClient cyvelixHubClient,
            IPractitionerService practitionerService,
            ISCLogManager logger)
        {
            _entryService = entryService;
            _areaService = areaService;
            _patientService = patientService;
            _smsService = smsService;
            _recallService = recallService;
            _hubClient = hubClient;
            _practitionerService = practitionerService;
            _cyvelixHubClient = cyvelixHubClient;
            _logger = logger;

            // These handlers only log. Reconnection is driven by OnConnectionFailed below.
            _hubClient.OnConnected += () =>
            {
                _logger?.Info("Connexion au hub oblador réussi");
            };
            _hubClient.OnDisconnected += () =>
            {
                _logger?.Warning("Connexion au hub oblador perdue");
            };
            


            _hubClient.OnConnectionFailed += (Exception ex) =>
            {
                _logger?.Error("Echec de la connexion au hub oblador", ex, false);



                // The retry runs on a pool thread so the event raiser is not blocked for the
                // delay. If the new attempt fails and the client raises OnConnectionFailed again,
                // this handler schedules another attempt. The result is a retry every 10 seconds
                // (10 * 1000 ms) until a connection succeeds.
                Task.Run(async () =>
                {
                    // On retente
                    _logger?.Info("Nouvelle tentative de connexion au hub oblador");
                    await Task.Delay(10 * 1000);
                    // The returned task is awaited inside the fire-and-forget Task.Run. Nothing
                    // observes an exception thrown here.
                    await _hubClient.ConnectAsync(false);
                });
            };


            _hubClient.OnError += (Exception ex) =>
            {
                _logger?.Error("Erreur provenant du hub oblador", ex, false);
            };

            _cyvelixHubClient.OnConnected += () =>
            {
                _logger?.Info("Connexion au hub cyvelix réussi");
            };
            _cyvelixHubClient.OnDisconnected += () =>
            {
                _logger?.Warning("Connexion au hub cyvelix perdue");
            };
            _cyvelixHubClient.OnConnectionFailed += (Exception ex) =>
            {
                _logger?.Error("Echec de la connexion au hub cyvelix", ex, false);

                // Same delayed retry loop as the oblador hub, applied to the cyvelix hub client.
                Task.Run(async () =>
                {
                    // On retente
                    _logger?.Info("Nouvelle tentative de connexion au hub cyvelix");
                    await Task.Delay(10 * 1000);
                    await _cyvelixHubClient.ConnectAsync(false);
                });
            };

            _cyvelixHubClient.OnError += (Exception ex) =>
            {
                _logger?.Error("Erreur provenant du hub cyvelix", ex, false);
            };
        }

        #region Entry
        /// <summary>
        /// Asynchronously get the list of entries for a particuliere practitioner
        /// </summary>
        /// <param name="practitionerPosition"></param>
        /// <returns></returns>
        public async Task<IList<EntryResource>> GetEntriesAsync(int practitionerPosition)
        {
            // Any exception from the service is logged and swallowed, so callers get null rather
            // than an exception and must check for it.
            Logger.Info($"Recherche des entrées pour le praticien POSITION {practitionerPosition}");
            try
            {
                 return await EntryService.GetAsync(practitionerPosition);
            }
            catch (Exception ex)
            {
                Logger.Error($"Erreur lors de la recherche des entrées pour le praticien POSITION {practitionerPosition}", ex, false);
            }
            // Reached only from the catch block. A successful call returns inside the try.
            return null;
        }


        /// <summary>
        /// Open a new EntryEditor with the provided parameters and confirm mode activated
        /// </summary>
        /// <param name="practitionerPosition">Practitioner's position</param>
        /// <param name="patientIndex">Patient's index</param>
        /// <param name="response">Function to be called after add appointment</param>
        /// <param name="patientCivility">Patient's civility</param>
        /// <param name="patientName">Patien's name</param>
        /// <param name="patientFirstName">Patient's firstname</param>
        /// <param name="patientPhoneNumber">Patient's phone number</param>
        public void AddEntry(int practitionerPosition, int patientIndex, DelegateAddOrUpdateEntryResponseEventHandler response, string patientCivility = null, string patientName = null, string patientFirstName = null, string patientPhoneNumber = null)
        {
            // Problème d'accès entre deux threads différents
            if (WindowManager.HasNoAccess)
            {
                // Dispatcher.Invoke is synchronous, so the calling thread stays blocked until the
                // re-entered call, including the modal dialog it opens, has finished on the
                // dispatcher thread.
                WindowManager.Dispatcher.Invoke(() => AddEntry(practitionerPosition, patientIndex, response, patientCivility, patientName, patientFirstName, patientPhoneNumber));
                return;
            }

            // Create a new floating appointment
            EntryResource newFloatingApp = new EntryResource()
            {
                PractitionerId = practitionerPosition
            };

            // If a patient has been passed through parameters : fill it
            if (patientName != null)
                newFloatingApp.CyvelixPatient = new PatientResource()
                {
                    Civility = patientCivility,
                    Name = patientName,
                    FirstName = patientFirstName,
                    PhoneNumber = patientPhoneNumber,
                    Email = "",
                    ExternalId = patientIndex
                };

            // Window creation is routed through WindowManager, which marshals again if needed. By
            // this point the method is already on the dispatcher thread.
            var window = WindowManager.CreateEditorWindow(newFloatingApp, response);

            // Activate validate button
            window.SetConfirmMode();
            // Display modal window
            window.ShowDialog();
        }

        /// <summary>
        /// Remove all entry(ies) if exist matching to a particuliere patient and one practionner
        /// </summary>
        /// <param name="practitionerPosition">Practitioner's position</param>
        /// <param name="patientIndex">Patient's index</param>
        /// <param name="responseCallback">Function to be called after removing entry(ies)</param>
        public void RemoveEntry(int practitionerPosition, int patientIndex, DelegateDeleteEntryResponseEventHandler responseCallback)
        {
            // RemoveAsync starts immediately when called here. The wrapper then waits on it, and
            // the boolean returned by Wait is what reaches the callback, always with an empty
            // message.
            var task = new WaitForProcessManager<bool>(new Cyvelix.Presentation.Helpers.NotifyTaskCompletion<bool>(RemoveAsync(practitionerPosition, patientIndex)));
            var processSuccess = task.Wait(3);
            responseCallback?.Invoke(processSuccess, "");
        }

        /// <summary>
        /// Deletes every entry of the practitioner whose ExternalId equals patientIndex. It returns
        /// true only if the list was fetched and each matching delete succeeded; no match at all
        /// also yields true. Example: three entries, two match, and the second delete throws. The
        /// first one is deleted, the failure is logged, and the result is false.
        /// </summary>
        private async Task<bool> RemoveAsync(int practitionerPosition, int patientIndex)
        {
            var completeSuccess = true;
            try
            {
                var entries = await EntryService.GetAsync(practitionerPosition);
                // A null list from the service counts as failure, unlike an empty list, which
                // counts as success.
                if (entries != null)
                {
                    // Remove entry(ies)
                    using (var results = entries.Where(x => x.ExternalId == patientIndex).GetEnumerator())
                    {
                        // Deletes are awaited one at a time in enumeration order. A failed delete
                        // does not stop the loop, so later matches are still attempted.
                        while (results.MoveNext())
                        {
                            try
                            {
                                await EntryService.DestroyAsync(results.Current);
                            }
                            catch (Exception ex)
                            {
                                completeSuccess = false;
                                Logger.Error($"Echec de la suppression de l'entrée ID {results.Current.EntryId}", ex, false);
                            }
                        };
                    }
                }
                else
                    completeSuccess = false;
            }
            catch (Exception e)
            {
                // Covers failures of the fetch itself. No delete is attempted in that case.
                completeSuccess = false;
                Logger.Error("API_RemoveEntry_1 a échoué.", e, false);
            }
            return completeSuccess;
        }

        /// <summary>
        /// Remove an entry matching to the given entryId
        /// </summary>
        /// <param name="entryId">Entry's id</param>
        /// <param name="responseCallback">Function to be called after removing entry</param>
        public void RemoveEntry(int entryId, DelegateDeleteEntryResponseEventHandler responseCallback)
        {
            // Both locals are captured by the lambda and written on the pool thread. They are read
            // only after Wait returns, so the callback sees the final values.
            bool completeSuccess = true;
            string errorMessage = "";

            {
                Task.Run(async () =>
                {
                    try
                    {
                        await EntryService.DestroyAsync(entryId);
                    }
                    catch (Exception e)
                    {
                        completeSuccess = false;
                        // The message combines the outer and inner exception texts, e.g. "outer
                        // text - Inner : inner text". The inner part is added only when an inner
                        // exception exists.
                        errorMessage = e.Message;
                        if (e.InnerException != null)
                            errorMessage += " - Inner : " + e.InnerException.Message;
                        Logger.Error("API_RemoveEntry_2 a échoué.", e, false);
                    }
                }).Wait();
            }

            // Runs on the caller's thread after the blocking Wait, both on success (true, "") and
            // on failure.
            responseCallback?.Invoke(completeSuccess, errorMessage);
        }
        #endregion

        #region Appointment
        /// <summary>
        /// Set an appointement to an entry.
        /// This method delete the entry and create a new area
        /// </summary>
        /// <param name="entryId">Entry's id to delete</param>
        /// <param name="appointmentDate_locale">Date</param>
        /// <param name="duration_min">Duration*</param>
        /// <param name="fauteuilIndex">Practitioner's fauteuil's index*</param>
        /// <param name="responseCallback">Function to be called after setting appointement</param>
        /// <remarks>*will overwrite entry values if is new set</remarks>
        public void SetAppointmentToEntry(int entryId, DateTime appointmentDate_locale, int duration_min, int fauteuilIndex, DelegateSetAppointmentToEntryResponseEventHandler responseCallback)
        {
            // Starts at false and becomes true only after both the insert and the delete have
            // completed.
            bool completeSuccess = false;
            string errorMessage = "";

            {
                Task.Run(async () =>
                {
                    try
                    {
                        // The area is inserted before the entry is destroyed. If the insert
                        // throws, the entry is kept. If the destroy throws after a successful
                        // insert, the new area stays and the callback still reports failure.
                        await AreaService.InsertAsync(new AreaResource
                        {
                            AutoCreated = false,
                            StartAt = appointmentDate_locale,
                            Duration_minute = duration_min,
                            FauteuilId = fauteuilIndex,
                            EntryId = entryId
                        });

                        await EntryService.DestroyAsync(entryId);
                        completeSuccess = true;
                    }
                    catch (Exception e)
                    {
                        errorMessage = e.Message;
                        if (e.InnerException != null)
                            errorMessage += " - Inner : " + e.InnerException.Message;
                        Logger.Error("API_SetAppointmentToEntry a échoué.", e, false);
                    }
                }).Wait();
            }

            responseCallback?.Invoke(completeSuccess, errorMessage);
        }
        #endregion

        #region Area
        /// <summary>
        /// Looks up an existing live process area for an appointment slot. Only the date, duration,
        /// practitioner and chair are used; the patient parameters are not read.
        /// </summary>
        public void GetAreaProcessByAppointment(DateTime appointementDate, int duration_min, int practitionerPosition, int fauteuilIndex, int patientIndex, string patientName, string patientPhoneNumber,
            DelegateGetAreaProcessByAppointmentEventHandler responseCallback)
        {
            AreaResource area = null;
            Task.Run(async () =>
            {
                // The search window runs from the appointment start to start plus duration, both
                // converted to UTC. Example: a 30-minute slot at 10:00 local time queries [10:00,
                // 10:30] in UTC.
                var areas = await _areaService.GetAreaListAsync(practitionerPosition, fauteuilIndex,
                                            appointementDate.ToUniversalTime(), appointementDate.AddMinutes(duration_min).ToUniversalTime(), duration_min);

                // Requires an exact StartAt match with the given date and a process whose status
                // passes IsProcessAlive. The first such area wins. A null list leaves area null.
                area = areas?.FirstOrDefault(x => x.StartAt == appointementDate && x.Process.Status.IsProcessAlive());

            }).Wait();

            // No match is reported as failure with id 0 and a fixed message. A match reports its
            // AreaId with a null message.
            if (area == null)
            {
                responseCallback?.Invoke(false, 0, "Aucun processus trouvé à la date demandée");
                return;
            }

            responseCallback?.Invoke(true, area.AreaId, null);
        }


        #endregion

        /// <summary>
        /// Forwards an appointment cancellation to the oblador hub and confirms through the
        /// callback. It creates nothing locally; the hub call carries all the data.
        /// </summary>
        public void CancelAppointmentAndCreateProcessArea(DateTime appointementDate, int duration_minutes, int practitionerPosition, int fauteuilIndex, int patientIndex, string patientName,
            string patientFirstName, string patientPhoneNumber, string originId, DelegateCancelAppointmentAndCreateProcessAreaEventHandler responseCallback)
        {
            Logger.Info($"Appel à l'annulation d'un rdv à la date {appointementDate.ToString("yyyy-MM-dd HH:mm:ss")} pour le praticien POSITION {practitionerPosition} sur le fauteuil {fauteuilIndex}");
            try
            {
                // SpecifyKind forces the date to be treated as local time before conversion.
                // Example: an Unspecified 14:30 is read as local 14:30 and shifted by the
                // machine's UTC offset. The patient index is sent as a string.
                Task.Run(() => HubClient.CancellationArisenAsync(DateTime.SpecifyKind(appointementDate, DateTimeKind.Local).ToUniversalTime(), duration_minutes, practitionerPosition,
                    fauteuilIndex, patientIndex.ToString(), patientName, patientFirstName, patientPhoneNumber, originId)).Wait();
                // The callback is invoked only after the hub call completed. On failure it is
                // never invoked, and the error is only logged.
                responseCallback?.Invoke(true, null, "");
                Logger.Info("Appel Ok");
                if (responseCallback == null)
                    Logger.Warning("L'annulation de rdv n'a pas de callback");
            }
            catch (Exception e)
            {
                _logger?.Error($"Echec de l'appel à l'annulation d'un rdv à la date {appointementDate.ToString("yyyy-MM-dd HH:mm:ss")}" +
                    $" pour le praticien POSITION {practitionerPosition} sur le fauteuil {fauteuilIndex}",
                                e.InnerException ?? e, false);
            }
        }


        /// <summary>
        /// Show a popup displayed a fix processAreaResource corresponding of the provided areaProcessId
        /// </summary>
        /// <param name="areaProcessId"></param>
        public void ShowAreaProcess(int areaProcessId)
        {
            // Problème d'accès entre deux threads différents
            if (WindowManager.HasNoAccess)
            {
                WindowManager.Dispatcher.Invoke(() => ShowAreaProcess(areaProcessId));
                return;
            }
            // The view model is selected before the window exists, so the window reads the area id
            // when it binds to it.
            ServiceLocator.Current.GetInstance<ProcessAreaViewModel>().SelectedArea = areaProcessId;

            // A window that is still loaded is reused. Otherwise a fresh one is created, since a
            // closed WPF window cannot be shown again.
            if (_windowProcDetails == null || !_windowProcDetails.IsLoaded)
            {
                _windowProcDetails = new ProcessAreaWindow();
            }

            // Modal, so the calling thread stays blocked until the user closes the popup.
            _windowProcDetails.ShowDialog();
        }

        public void GetSmsConfiguration(int practitionerPosition, DelegateGetSmsConfigurationResponseEventHandler responseCallback)
        {
            RemindConfiguration response = new RemindConfiguration();
            string errorMessage = "";
            // The fetch runs on a pool thread and the caller blocks on t.Wait below with no
            // timeout, unlike GetSmsAccount.
            var t = Task.Run(async () =>
            {
                try
                {
                    response = await SmsService.GetRemindConfigurationAsync(practitionerPosition);
                }
                catch (Exception ex)
                {
                    Logger.Error($"SmsConfiguration.RemindConfiguration a échoué.", ex, false);
                }
            });

            t.Wait();

            // Success is reported whenever response is non-null. errorMessage is never changed in
            // this method, so it is always empty.
            responseCallback?.Invoke(response != null && (response != null), response, errorMessage);
        }

        public void GetSmsAccount(int practitionerPosition, DelegateGetSmsAccountResponseEventHandler responseCallback)
        {
            Account response = null;
            string errorMessage = "";
            // On a service exception the response stays null and a fixed error message is set,
            // which the callback receives as failure.
            var t = Task.Run(async () =>
            {
                try
                {
                    response = await SmsService.GetAccountAsync(practitionerPosition);
                }
                catch (Exception ex)
                {
                    Logger.Error($"SmsConfiguration.Account a échoué.", ex, false);
                    errorMessage = "Echec de la lecture du compte";
                }
            });

            // The caller waits at most 3 seconds. On timeout, response is reset to null and a
            // timeout message replaces any earlier one. The background task is not cancelled and
            // keeps running.
            if (t.Wait(TimeSpan.FromSeconds(3)) == false)
            {
                response = null;
                errorMessage = "L'information n'a pas été obtenue dans les temps";
                Logger.Error($"SmsConfiguration.Account a échoué.{errorMessage}");
            }
            // The callback receives success only when an account object was obtained within the
            // time limit.
            responseCallback?.Invoke(response != null && (response != null), response, errorMessage);
        }

        #region Windows
        /// <summary>
        /// Cached across calls so repeated requests reuse the visible list window instead of
        /// opening a new one each time.
        /// </summary>
        private ShortNoticeListWindow _windowMainShortNoticeList;
        private ProcessAreaWindow _windowProcDetails;

        /// <summary>
        /// Display the ShortNoticeListWindow without ShortNoticeListSelectionViewModel
        /// </summary>
        /// <param name="practitionerPosition">Practitioner's position</param>
        /// <param name="bModal"></param>
        public void ShortNoticeList(int practitionerPosition, bool bModal = false)
        {
            // Problème d'accès entre deux threads différents
            if (WindowManager.HasNoAccess)
            {
                WindowManager.Dispatcher.Invoke(() => ShortNoticeList(practitionerPosition, bModal));
                return;
            }

            // Create a new ShortNoticeList or set the current visible one
            if (_windowMainShortNoticeList == null || !_windowMainShortNoticeList.IsLoaded)
            {
                _windowMainShortNoticeList = WindowManager.CreateShortNoticeListWindow();
            }

            // Set informations about the practitioner
            _windowMainShortNoticeList.ChangePosition(practitionerPosition);
            // The position is changed before switching mode, so the window switches with the new
            // practitioner already set.
            _windowMainShortNoticeList.ToInteractivMode();

            // ShowDialog is used only if the window is not yet visible, because WPF throws when
            // ShowDialog is called on a visible window. In every other case the window is shown
            // modelessly with Show.
            if (bModal && !_windowMainShortNoticeList.IsVisible)
                _windowMainShortNoticeList.ShowDialog();
            else
                _windowMainShortNoticeList.Show();
        }

        /// <summary>
        /// Display the ShortNoticeListWindow with ShortNoticeListSelectionViewModel to select an entry
        /// </summary>
        /// <param name="practitionerPosition">Practitioner's position</param>
        /// <param name="filter">Selection filter</param>
        /// <param name="responseCallback">Function to be called after selecting entry</param>
        /// <param name="bModal"></param>
        public void ShortNoticeListSelection(int practitionerPosition, SelectionFilter filter, DelegateSelectEntryResponseEventHandler responseCallback, bool bModal = false)
        {
            // Problème d'accès entre deux threads différents
            if (WindowManager.HasNoAccess)
            {
                WindowManager.Dispatcher.Invoke(() => ShortNoticeListSelection(practitionerPosition, filter, responseCallback, bModal));
                return;
            }

            // Create a new ShortNoticeList or set the current visible one
            if (_windowMainShortNoticeList == null || !_windowMainShortNoticeList.IsVisible)
            {
                // This test uses IsVisible, not IsLoaded as ShortNoticeList does. A loaded but
                // hidden window is replaced here, and the field drops the old reference.
                _windowMainShortNoticeList = WindowManager.CreateShortNoticeListWindow();
            }

            _windowMainShortNoticeList.ChangePosition(practitionerPosition);
            // Wath for a selection
            _windowMainShortNoticeList.ToSelectionMode(filter, responseCallback);

            // Unlike ShortNoticeList, modal display is attempted even if the window is already
            // visible.
            if (bModal)
                _windowMainShortNoticeList.ShowDialog();
            else
                _windowMainShortNoticeList.Show();
        }
        #endregion

        /// <summary>
        /// Gets the async entries for a provided patientId
        /// </summary>
        /// <param name="patientId">ID of the patient</param>
        /// <returns>The list with all recallEntries for the pateint</returns>
        public async Task<IEnumerable<RecallEntry>> GetRecallEntriesAsync(int patientId)
        {
            try
            {
                // Failures are logged and turned into null, so callers must handle a null sequence
                // as well as an empty one.
                return await RecallService.GetRecallEntriesByExternalIdAsync(patientId);
            }
            catch (Exception ex)
            {
                _logger?.Error($"Une erreur s'est produite lors de la récupération des recallEntries pour l'id externe {patientId}", ex, false);
                return null;
            }
        }

        /// <summary>
        /// Writes the appointment onto the entry's recall process and saves it through
        /// RecallService. It returns the service's boolean, or false on any exception.
        /// </summary>
        public async Task<bool> SetAppointmentToRecallEntryAsync(RecallEntry entry, DateTime appointmentDate_locale, int duration_min,
            int fauteuilIndex)
        {
            try
            {
                // A missing process throws an ArgumentException that the catch below turns into
                // false. A null entry likewise ends as false through a NullReferenceException.
                if (entry.RecallProcess == null)
                    throw new ArgumentException("Le recallEntry n'a pas de process qui lui est associé");

                // The process is mutated in place before the update. If the update fails or
                // throws, the caller's object still holds the new values.
                entry.RecallProcess.AssignedAppointement = appointmentDate_locale;
                entry.RecallProcess.AssignedAppointementDuration = duration_min;
                entry.RecallProcess.AssignedAppointementFauteuil = fauteuilIndex;

                var updated = await RecallService.UpdateProcessAsync(entry.RecallProcess);

                if (updated)
                    _logger?.Info(
                        $"Mise à jour du recallProcess à l'ID {entry.RecallProcess.RecallProcessId} réussie + assignation avec le rdv de {appointmentDate_locale.ToString("yyyy-MM-dd HH:mm")}");
                else
                    _logger?.Error(
                        $"Echec de la mise à jour du recallProcess à l'ID {entry.RecallProcess.RecallProcessId} et de l'assignation avec le rdv de {appointmentDate_locale.ToString("yyyy-MM-dd HH:mm")}");

                return updated;
            }
            catch (Exception e)
            {
                _logger?.Error("Echec de l'attribution du rdv à la date " + appointmentDate_locale.ToString("yyyy-MM-dd HH:mm"), e, false);
                return false;
            }
        }

        /// <summary>
        /// Opens the end-of-treatment dialog modally and returns the process its view model created
        /// after the dialog closes. Errors are logged and then rethrown.
        /// </summary>
        public RecallProcess CloseTreatementPlan(int practitionerPosition, int patientId)
        {
            Window w = null;

            try
            {
                _logger?.Info("Recall", $"Demande de fin de traitement du praticien POSITION {practitionerPosition} pour le patient ID {patientId}");

                w = new ManageEndTreatementPlanView();

                // The view model receives the services, logger, patient and practitioner directly,
                // so the window needs no service lookup.
                var vm = new ManageEndTreatementPlanViewModel(_recallService, _patientService, _practitionerService, _logger, patientId, practitionerPosition);

                w.DataContext = vm;

                w.ShowDialog();

                // Read only after ShowDialog returns, i.e. once the user has closed the dialog.
                // Its value depends entirely on what the view model set.
                return vm.CreatedProcess;
            }
            catch (Exception e)
            {
                _logger?.Error("Erreur de la gestion de fin de plan de traitement", e, false);
                throw e;
            }
            finally
            {
                if (w != null)
                    w = null;
            }
        }

        /// <summary>
        /// Shows a dialog box to assign a new apointment to a patient and updates its status
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="inPractice">True -> In practice, False -> Off patient</param>
        /// <returns>True if successfull, else false</returns>
        public bool AssignAppointementToPatientAndSwitchStatus(int patientId, bool inPractice)
        {
            // The first argument is the category tag used by this logger overload.
            _logger?.Info("Recall", $"Demande d'assignation d'un rdv au patient ID {patientId}");

            try
            {
                var w = new ManageAppointementAssignementView();

                // inPractice is passed to the view model. Per the summary, true means in practice
                // and false means an off patient.
                var vm = new ManageAppointementAssignementViewModel(_recallService, _patientService, _practitionerService, _logger, patientId, inPractice);

                w.DataContext = vm;

                w.ShowDialog();

                // Read after the modal dialog closes. Any exception while building or showing the
                // dialog yields false instead.
                return vm.OperationSuccess;
            }
            catch (Exception e)
            {
                _logger?.Error("Recall", $"Erreur dans l'assignation d'un rdv au patient ID {patientId}", e, false);
                return false;
            }
        }



    }


    /// <summary>
    /// Helper to manage all windows creation
    /// </summary>
    public static class WindowManager
    {
        // La fenêtre qui doit être utilisée pour créer les autres 
        static public Dispatcher Dispatcher { get; private set; }

        /// <summary>
        /// Must be called on the UI thread. A new Label gets the Dispatcher of the creating thread,
        /// and that dispatcher becomes the target for all later marshalling.
        /// </summary>
        static public void Init()
        {
            Dispatcher = new Label().Dispatcher;
                
        }

        /// <summary>
        /// Before Init, Dispatcher is null and this is false, so every caller runs on its own
        /// thread without marshalling. Once Init has run, it is true on any thread other than the
        /// dispatcher's thread.
        /// </summary>
        static public bool HasNoAccess => Dispatcher != null && (Dispatcher.Thread != System.Threading.Thread.CurrentThread || !Dispatcher.CheckAccess());

        /// <summary>
        /// Ensures the window is constructed on the dispatcher thread. From another thread, it
        /// recurses through a synchronous Invoke and returns the window built there.
        /// </summary>
        static public ShortNoticeListWindow CreateShortNoticeListWindow()
        {
            if (HasNoAccess)
            {
                ShortNoticeListWindow window = null;

                Dispatcher.Invoke(() => window = CreateShortNoticeListWindow());
                return window;
            }
            return new ShortNoticeListWindow();
        }
        /// <summary>
        /// Same marshalling pattern as CreateShortNoticeListWindow. The callback is handed to the
        /// editor window, which calls it after an add or update.
        /// </summary>
        static public EntryEditorWindow CreateEditorWindow(EntryResource resourceToAddOrUpdate, DelegateAddOrUpdateEntryResponseEventHandler responseCallback)
        {
            if (HasNoAccess)
            {
                EntryEditorWindow window = null;

                Dispatcher.Invoke(() => window =  CreateEditorWindow(resourceToAddOrUpdate, responseCallback));
                return window;
            }
           return new EntryEditorWindow(resourceToAddOrUpdate, responseCallback);
        }

    }
}

/*
 * Runs CybeNoCoreService end to end against the web API process that WebApiStandIn starts. For
 * each test, the constructor writes a servers register into the shared data folder that names that
 * process for OBLADOR and JULIEONSITE, and Started points the machine registry at the folder
 * before calling Init. Most tests start two services in one process and check that a call on one
 * arrives as an event on the other through the hub. Others seed records with the REST client
 * services and read them back through the core service's synchronous methods, which answer with
 * status codes and JSON messages. The last test checks quote-line sorting and renumbering without
 * any server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using CalbeVo.Diagnostic;
using CalbeVo.Net;
using CalbeVo.Security;
using CybeNo;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.Services;
using LordaLin.ViewModel;
using Microsoft.Win32;
using Newtonsoft.Json;
using PeltaTro.AssistantCCAM.Settings;
using PeltaTro.Link;
using PeltaTro.OblaDor;
using PeltaTro.ThirdParty;
using PeltaTro.ThirdParty.Feedji;
using Tests.CyvelixWebApiClient;
using Tests.SmsXClientTests;
using Xunit;
using AgendaCouleurV3 = PeltaTro.EntitiesV3.AgendaCouleurV3;
using EAgendaColor = PeltaTro.EntitiesV3.EAgendaColor;

namespace Tests.CybeNo
{
    /// <summary>
    /// CybeNoCoreService as the desktop host joins it: created, Init, its events answered, on two
    /// machines that share the web API stand-in. The servers register of the Cyvelix data folder
    /// (the machine register's folder, shared with 038's tests) names the stand-in.
    /// </summary>
    [Collection("SmsXClient")]
    public class CybeNoCoreServiceTests : IClassFixture<WebApiStandIn>
    {
        /// <summary>
        /// Upper bound on every awaited event: TimeoutAfter throws TimeoutException once it passes,
        /// so a lost message fails the test instead of hanging it.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);
        private readonly WebApiStandIn _server;
        /// <summary>
        /// xUnit supplies this from the test collection, since the class itself only declares the
        /// WebApiStandIn class fixture; the constructor writes into its Folder and Init finds that
        /// folder through the registry.
        /// </summary>
        private readonly CyvelixDataFolder _data;

        public CybeNoCoreServiceTests(CyvelixDataFolder data, WebApiStandIn server)
        {
            _data = data;
            _server = server;
            // xUnit builds a new instance for each test, so the register is rewritten every time;
            // this also restores it after the NOT_INIT test overwrites it. The file has one line
            // per service, with the name, a space and the URL, and both names resolve to the same
            // server.
            File.WriteAllText(Path.Combine(_data.Folder, ServiceFinder.ServerRegisterFileName), "OBLADOR " + _server.Uri.AbsoluteUri + "\nJULIEONSITE " + _server.Uri.AbsoluteUri + "\n");
            // The log context is process-wide, so it is created only when none exists yet, and an
            // existing one is left in place.
            if (CyvelixLogManager.CurrentContext == null)
                CyvelixLogManager.CurrentContext = new CyvelixLogManager(Path.Combine(_data.Folder, "cybeno.log"));
        }

        /// <summary>
        /// Other collections point the machine register elsewhere for their own tests: it is
        /// pointed back at the data folder just before the service reads it.
        /// </summary>
        private CybeNoCoreService Started()
        {
            PointRegisterAtDataFolder();
            var service = new CybeNoCoreService();
            var response = service.Init();
            // Passing the response's Message to the assertion shows Init's own reason when the
            // code is anything other than SUCCESSFUL.
            Assert.True(response.Code == EXCyvelixResponseStatus.SUCCESSFUL, response.Message);
            return service;
        }

        private void PointRegisterAtDataFolder()
        {
            // On a 64-bit system the path goes under Wow6432Node, the view a 32-bit reader of this
            // key sees. CreateSubKey opens the key if it already exists, and writing under
            // LocalMachine needs the rights to do so.
            using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\" + (Environment.Is64BitOperatingSystem ? @"Wow6432Node\" : "") + @"Cyvelix\Cyvelix"))
            {
                // Both values name the same folder, so whichever one the service reads, it finds
                // the register written in the constructor.
                key.SetValue("datas", _data.Folder);
                key.SetValue("localdatas", _data.Folder);
            }
        }

        [Fact]
        public async Task Appointment_and_patient_changes_reach_the_other_machine_as_its_events()
        {
            // Two services in one process act as two machines connected to the same hub.
            var here = Started();
            var there = Started();
            var created = new TaskCompletionSource<IRdv>();
            var updatedPatient = new TaskCompletionSource<Tuple<uint, uint>>();
            bool echoedHere = false;
            // The handlers are attached before any call is made, so no message can arrive unheard.
            // TrySetResult keeps the first delivery and ignores repeats instead of throwing inside
            // the handler.
            there.OnCreatedAppointement += rdv => created.TrySetResult(rdv);
            there.OnUpdatePatientFolder += (id, newId) => updatedPatient.TrySetResult(Tuple.Create(id, newId));
            here.OnCreatedAppointement += rdv => echoedHere = true;

            var appointment = new Rdv { NumeroCabinet = 2, DateRdv = new DateTime(2030, 4, 8, 10, 15, 0), Duree = 45, NumeroFauteuil = 1, NumeroClient = 42, NomClient = "MARTIN", PrenomClient = "Jean", RdvFlags = 3 };
            Assert.Equal(EXCyvelixResponseStatus.SUCCESSFUL, here.AppointementCreated(appointment).Code);
            Assert.Equal(EXCyvelixResponseStatus.SUCCESSFUL, here.PatientUpdated(42, 43).Code);

            // The event carries the appointment back field by field, including duration and flags,
            // so each one is compared with what was sent.
            var received = await created.Task.TimeoutAfter(Wait);
            Assert.Equal(42u, received.NumeroClient);
            Assert.Equal("MARTIN", received.NomClient);
            Assert.Equal(appointment.DateRdv, received.DateRdv);
            Assert.Equal((ushort)45, received.Duree);
            Assert.Equal(3, received.RdvFlags);
            Assert.Equal(Tuple.Create(42u, 43u), await updatedPatient.Task.TimeoutAfter(Wait));
            // This is read only after the other machine got both messages, so an echo sent to the
            // sender at the same time would already have set it.
            Assert.False(echoedHere);
        }

        [Fact]
        public async Task Agenda_and_patient_folder_are_shown_on_the_machine_named_only()
        {
            var here = Started();
            var there = Started();
            var agendas = new List<uint>();
            var agenda = new TaskCompletionSource<DateTime>();
            var folder = new TaskCompletionSource<uint>();
            // Events may be raised on a thread other than the test's, so the list is locked both
            // when it is written here and when it is read below.
            there.OnShowAgenda += (position, preset, day) => { lock (agendas) agendas.Add(position); agenda.TrySetResult(day); };
            there.OnShowPatientFolder += id => folder.TrySetResult(id);

            // Another program of the practice (the online agenda) asks through the hub.
            var other = new CyvelixHubClient(new CyvelixServerRelay(null), new CyvelixProxyConfiguration { Uri = _server.Uri }, new RestClient(), new ConsoleLogManager());
            // A hub client with no relay acts as a third program: it only sends.
            Assert.True(await other.ConnectAsync());
            // The first request names a fresh Guid that matches no running service, so it must be
            // dropped. The second names this process's FingerPrint.MachineId, which both services
            // share, so it is delivered.
            await other.ShowAgendaAsync(3, null, new DateTime(2030, 4, 8), Guid.NewGuid());
            await other.ShowAgendaAsync(2, null, new DateTime(2030, 4, 9), FingerPrint.MachineId);

            Assert.Equal(new DateTime(2030, 4, 9), await agenda.Task.TimeoutAfter(Wait));
            // Had the first request been delivered, the agenda task would hold its day instead and
            // the list would also contain 3; only 2 shows it was filtered out.
            lock (agendas) Assert.Equal(new[] { 2u }, agendas);

            // Called on one service, the folder request is raised as OnShowPatientFolder on the
            // other.
            Assert.Equal(EXCyvelixResponseStatus.SUCCESSFUL, here.ShowPatientFolder(42).Code);
            Assert.Equal(42u, await folder.Task.TimeoutAfter(Wait));
        }

        [Fact]
        public async Task Install_step_reported_by_a_machine_is_raised_with_its_state()
        {
            var there = Started();
            var step = new TaskCompletionSource<Tuple<string, bool, bool, bool>>();
            // The tuple leaves out details, which are not checked.
            there.OnInstallStepChanged += (application, details, isError, isCompleted, onThisMachine) => step.TrySetResult(Tuple.Create(application, isError, isCompleted, onThisMachine));

            var installer = new InstallHubClient(new InstallServerRelay(null), new CyvelixProxyConfiguration { Uri = _server.Uri }, new RestClient(), new ConsoleLogManager());
            Assert.True(await installer.ConnectAsync());
            // The step is reported for this process's MachineId, so onThisMachine is expected to
            // be true. A COMPLETED status is expected to give isError false and isCompleted true.
            await installer.ProgressArisen(FingerPrint.MachineId, EThirdPartyApplication.FEEDJI, EInstallServiceStatus.COMPLETED, 100, null);

            // The application arrives as the enum member's name string.
            Assert.Equal(Tuple.Create("FEEDJI", false, true, true), await step.Task.TimeoutAfter(Wait));
        }

        [Fact]
        public async Task Feedji_quote_sent_then_answered_is_raised_and_its_status_read()
        {
            var there = Started();
            var created = new TaskCompletionSource<Tuple<uint, uint, uint>>();
            var updated = new TaskCompletionSource<Tuple<int, string, bool>>();
            there.OnCreatedFeedjiDevis += (practitioner, patient, devis) => created.TrySetResult(Tuple.Create(practitioner, patient, devis));
            there.OnUpdatedFeedjiDevis += (practitioner, patient, devis, status, error, createdHere) => updated.TrySetResult(Tuple.Create(status, error, createdHere));

            // The quote is sent from this machine, and Feedji's answer comes back later.
            var feedji = new ThirdPartyService(new OblaDorProxyConfiguration { Uri = _server.Uri }, new RestClient(), new ConsoleLogManager());
            // A random quote id keeps this quote apart from earlier ones on a server that holds
            // state across tests or runs.
            int devisId = new Random().Next(1000, 900000);
            // Signed with this process's MachineId, so the quote counts as created on this
            // machine.
            await feedji.AddFeedjiDevisAndSignalAsync(new FeedjiDevis { PractitionerId = 2, PatientId = 42, DevisId = devisId, MachineId = FingerPrint.MachineId });
            Assert.Equal(Tuple.Create(2u, 42u, (uint)devisId), await created.Task.TimeoutAfter(Wait));

            // The update names no machine, yet the raised event is expected to report createdHere
            // as true.
            await feedji.UpdateFeedjiDevisAsync(new FeedjiDevis { PractitionerId = 2, PatientId = 42, DevisId = devisId, Status = EFeedjiStatus.NO_ORGANISM, ErrorMessage = "Organisme inconnu" });
            Assert.Equal(Tuple.Create((int)EFeedjiStatus.NO_ORGANISM, "Organisme inconnu", true), await updated.Task.TimeoutAfter(Wait));

            // A known quote answers YES, with the status name and the error message joined by a
            // space; an id with no quote answers NO.
            var status = there.GetFeedjiDevisStatus(2, 42, devisId);
            Assert.Equal(EXCyvelixResponseStatus.YES, status.Code);
            Assert.Equal("NO_ORGANISM Organisme inconnu", status.Message);
            Assert.Equal(EXCyvelixResponseStatus.NO, there.GetFeedjiDevisStatus(2, 42, devisId + 1).Code);
        }

        [Fact]
        public async Task Next_recall_entry_of_the_practitioner_comes_back_mapped()
        {
            var service = Started();
            var recalls = new RecallService(new OblaDorProxyConfiguration { Uri = _server.Uri }, new RestClient(), new ConsoleLogManager());
            // A random patient keeps these entries apart from those left by other tests on the
            // shared server.
            int patient = new Random().Next(100000, 900000);
            var today = DateTime.Today;
            // Of the four entries, only the last is both for practitioner 1 and the nearest in the
            // future. One is past, one is six months off and one belongs to practitioner 2, so the
            // one a month away is expected.
            await recalls.CreateProcessFromEntryAsync(new RecallEntry { ExternalId = patient, PractitionerPosition = 1, RecallDate_locale = today.AddDays(-10), Duration_minute = 10, Note = "passé" });
            await recalls.CreateProcessFromEntryAsync(new RecallEntry { ExternalId = patient, PractitionerPosition = 1, RecallDate_locale = today.AddMonths(6), Duration_minute = 20, Note = "plus tard" });
            await recalls.CreateProcessFromEntryAsync(new RecallEntry { ExternalId = patient, PractitionerPosition = 2, RecallDate_locale = today.AddDays(3), Duration_minute = 30, Note = "autre praticien" });
            await recalls.CreateProcessFromEntryAsync(new RecallEntry { ExternalId = patient, PractitionerPosition = 1, RecallDate_locale = today.AddMonths(1), Duration_minute = 40, Color = 5, Note = "détartrage" });

            // The answer's Message holds the entry as JSON in RecallEntryViewModel form:
            // ExternalId comes back as PatientId, RecallDate_locale as RecallStartDate,
            // Duration_minute as Duration and Color as ColorId.
            var response = service.GetNextRecallEntry(1, patient);

            Assert.Equal(EXCyvelixResponseStatus.YES, response.Code);
            var next = JsonConvert.DeserializeObject<RecallEntryViewModel>(response.Message);
            Assert.Equal(patient, next.PatientId);
            Assert.Equal(today.AddMonths(1), next.RecallStartDate);
            Assert.Equal(40, next.Duration);
            Assert.Equal(5, next.ColorId);
            Assert.Equal("détartrage", next.Note);
            // A patient with no entries answers NO, not a failure code.
            Assert.Equal(EXCyvelixResponseStatus.NO, service.GetNextRecallEntry(1, patient + 1).Code);
        }

        [Fact]
        public async Task Next_recall_date_is_scheduled_from_the_practitioners_settings_then_read_back()
        {
            var service = Started();
            var recalls = new RecallService(new OblaDorProxyConfiguration { Uri = _server.Uri }, new RestClient(), new ConsoleLogManager());
            // Practitioner 3's defaults are a due date four months ahead, thirty minutes and the
            // Rouge type. The next recall is expected to be built from these values.
            await recalls.UpdateSettingsAsync(new RecallSettings { PractitionerPosition = 3, RecallDefaultDueTime_month = 4, RecallDefaultDuration_minutes = 30, RecallDefaultType = EAgendaColor.Rouge });
            var patient = await new PatientService(new OblaDorProxyConfiguration { Uri = _server.Uri }, new RestClient(), new ConsoleLogManager())
                .Insert("M", "Jean", "Durand", "0612345678", null, null, null, null, null);
            int id = (int)patient.Id;

            // With those settings, the stored entry is expected to be today plus four months, 30
            // minutes long, with Rouge's colour id.
            var scheduled = service.ScheduleNextRecallDate(3, id);

            Assert.True(scheduled.Code == EXCyvelixResponseStatus.SUCCESSFUL, scheduled.Message);
            var response = service.GetNextRecallEntry(3, id);
            Assert.Equal(EXCyvelixResponseStatus.YES, response.Code);
            var next = JsonConvert.DeserializeObject<RecallEntryViewModel>(response.Message);
            Assert.Equal(id, next.PatientId);
            Assert.Equal(DateTime.Today.AddMonths(4), next.RecallStartDate);
            Assert.Equal(30, next.Duration);
            Assert.Equal(AgendaCouleurV3.FromColor(EAgendaColor.Rouge).ColorId, next.ColorId);
            // Unlike GetNextRecallEntry's NO, scheduling for a patient the server does not hold
            // answers MAIN_FAILURE.
            Assert.Equal(EXCyvelixResponseStatus.MAIN_FAILURE, service.ScheduleNextRecallDate(3, 987654).Code);
        }

        [Fact]
        public void Patient_is_sent_to_the_imaging_bridge_of_the_practice()
        {
            var service = Started();
            // practice.json installs one bridge; a patient goes to it, or to none by a key not installed.
            Assert.Equal(1, service.GetBridgeCount());
            Assert.Equal(EXCyvelixResponseStatus.SUCCESSFUL, service.SendPatient2Bridge(42).Code);
            Assert.Equal(EXCyvelixResponseStatus.MAIN_FAILURE, service.SendPatient2Bridge(42, "absent").Code);
        }

        [Fact]
        public void Sms_account_and_reminder_settings_of_the_practitioner_are_those_the_server_holds()
        {
            var service = Started();

            // The practice's file (stubs/CyvelixWebApi/practice.json) holds practitioner 1's account.
            var account = service.GetSmsAccount(1);
            Assert.Equal(EXCyvelixResponseStatus.SUCCESSFUL, account.Code);
            Assert.Equal(7001, account.AccountId);
            Assert.Equal("cab-tilleuls-1", account.Login);
            Assert.Equal(250, account.Credit);
            // Practitioner 9 has no account in the practice file, so the lookup answers
            // MAIN_FAILURE.
            Assert.Equal(EXCyvelixResponseStatus.MAIN_FAILURE, service.GetSmsAccount(9).Code);
            // And its reminder settings: the first reminder two days before.
            var reminders = service.GetRemindConfiguration(1);
            Assert.True(reminders.ActivFirstReminder);
            Assert.Equal(48, reminders.FirstReminderDelay_hour);
            Assert.False(reminders.ActivSecondReminder);
        }

        [Fact]
        public async Task Feedji_is_active_for_the_practitioner_once_activated()
        {
            var service = Started();
            // A random position keeps the activation from an earlier test or run from already
            // counting.
            int position = new Random().Next(10, 100000);
            Assert.Equal(EXCyvelixResponseStatus.NO, service.IsFeedjiActiv(position).Code);

            var thirdParty = new ThirdPartyService(new OblaDorProxyConfiguration { Uri = _server.Uri }, new RestClient(), new ConsoleLogManager());
            // The activation starts yesterday, so today already falls inside it, and runs for a
            // year; the last argument is an empty JSON object.
            Assert.True(await thirdParty.ActivateApplicationAsync(EThirdPartyApplication.FEEDJI, position, DateTime.Today.AddDays(-1), DateTime.Today.AddYears(1), "{}"));

            Assert.Equal(EXCyvelixResponseStatus.YES, service.IsFeedjiActiv(position).Code);
        }

        [Fact]
        public async Task Custom_quote_text_of_a_practitioner_is_reported_saved_and_read_back()
        {
            var service = Started();
            int position = new Random().Next(10, 100000);
            // The practitioner chose not to open the quote naming screen after creation.
            var settings = new AssistantCCAMSettingsService(new OblaDorProxyConfiguration { Uri = _server.Uri }, new RestClient(), new ConsoleLogManager());
            Assert.NotNull(await settings.SaveAssistantCCAMPraticienSettingsAsync(new AssistantCCAMPraticienSettings { PraticienId = position, IsDevisExtraInfoSettingsToOpenAfterCreation = false }));

            // The setter answers with a bool rather than a response, and the getter returns the
            // text unchanged.
            Assert.True(service.SetPractitionerCustomTextForDevis(position, "Devis valable trois mois"));
            Assert.Equal("Devis valable trois mois", service.GetPractitionerCustomTextForDevis(position));
        }

        [Fact]
        public void Calls_before_Init_or_without_a_registered_server_answer_NOT_INIT()
        {
            // Calls made before Init answer NOT_INIT instead of throwing.
            var service = new CybeNoCoreService();
            Assert.Equal(EXCyvelixResponseStatus.NOT_INIT, service.PatientCreated(1).Code);
            Assert.Equal(EXCyvelixResponseStatus.NOT_INIT, service.GetSmsAccount(1).Code);

            // The register now holds only JULIERDV, on a port where nothing listens, so OBLADOR is
            // missing; the constructor writes it again for the next test.
            File.WriteAllText(Path.Combine(_data.Folder, ServiceFinder.ServerRegisterFileName), "JULIERDV http://127.0.0.1:1/\n");
            PointRegisterAtDataFolder();
            var response = service.Init();
            Assert.Equal(EXCyvelixResponseStatus.NOT_INIT, response.Code);
            // Init's message names the service it could not find.
            Assert.Contains("OBLADOR", response.Message);
        }

        [Fact]
        public void Quote_lines_are_ordered_by_treatment_group_then_entry_and_groups_renumbered_without_gaps()
        {
            // The constructor argument is the line's ID, and NumeroTraitement is its treatment
            // group.
            var lines = new List<LigneDevis2020>
            {
                new LigneDevis2020(4) { NumeroTraitement = 5 },
                new LigneDevis2020(2) { NumeroTraitement = 3 },
                new LigneDevis2020(1) { NumeroTraitement = 3 },
                new LigneDevis2020(3) { NumeroTraitement = 1 },
                new LigneDevis2020(5) { NumeroTraitement = 5 }
            };

            // Lines are sorted by group, then by ID inside a group: group 1 (ID 3), group 3 (IDs
            // 1, 2), group 5 (IDs 4, 5).
            lines.Sort(new LigneDevis2020Comparer());
            // Groups 1, 3 and 5 are renumbered 1, 2 and 3 in order, and the lines of a group stay
            // together.
            lines.AvoidTreatmentGaps();

            Assert.Equal(new[] { 3, 1, 2, 4, 5 }, lines.ConvertAll(l => l.ID));
            Assert.Equal(new[] { 1, 2, 2, 3, 3 }, lines.ConvertAll(l => l.NumeroTraitement));
        }
    }
}

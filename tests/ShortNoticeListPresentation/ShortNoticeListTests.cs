/*
 * Tests the short-notice list view models and API against the shared web API server, with each
 * test building its own ShortNoticeListMachine. The view models reach their windows through the
 * static Messenger. The tests register for those messages under a private token object, answer
 * them as the window would, and unregister in finally so no handler leaks into another test.
 * Results that come later, from a REST call or a hub push, are awaited through a
 * TaskCompletionSource completed by a handler or by polling with Eventually. Each test uses its
 * own practitioner ids, so entries left by other tests never appear in its lists.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using PeltaTro.OblaDor;
using ShortNoticeList.Message;
using ShortNoticeList.Model;
using ShortNoticeList.Presentation.Utils;
using ShortNoticeList.ViewModel;
using Tests.CyvelixWebApiClient;
using Xunit;

namespace Tests.ShortNoticeList
{
    /// <summary>
    /// The short-notice list's view models and API on the web API stand-in: the list screen sends
    /// its messages (open the editor, ask yes/no) as it does to its window; the tests answer them
    /// as the window would.
    /// </summary>
    [Collection(WebApiCollection.Name)]
    public class ShortNoticeListTests
    {
        /// <summary>
        /// xUnit injects the server shared by every test in the collection, so entries stored by
        /// one test stay on the server for the others.
        /// </summary>
        private readonly WebApiStandIn _server;

        public ShortNoticeListTests(WebApiStandIn server)
        {
            _server = server;
        }

        /// <summary>
        /// Fills the editor as the user does for a patient not known to the practice, and commits.
        /// </summary>
        private static async Task<(bool? success, EntryResource entry)> Commit(EntryEditorViewModel editor, EntryResource entry)
        {
            // The editor reports its outcome through the callback given to SetProcessHandlers;
            // TrySetResult keeps only the first outcome.
            var done = new TaskCompletionSource<(bool?, EntryResource)>();
            editor.SetProcessHandlers(entry, (success, stored) => done.TrySetResult((success, stored)));
            // The editor's own EditEntry is committed rather than the entry passed in, because
            // SetProcessHandlers hands the editor the entry and the form works on EditEntry.
            editor.CommitChanges(editor.EditEntry);
            return await done.Task.TimeoutAfter(TimeSpan.FromSeconds(20));
        }

        [Fact]
        public async Task Entry_is_added_with_its_availabilities()
        {
            var machine = new ShortNoticeListMachine(_server.Uri);
            var editor = machine.Editor();
            var entry = new EntryResource { PractitionerId = 11, Name = "Durand", FirstName = "Anne", PhoneNumber = "06 12 34 56 78", Duration_minute = 30, Criticity = Criticity.HIGH };
            var done = new TaskCompletionSource<EntryResource>();
            // Anything other than a success of true maps to null, so a failed commit makes the
            // EntryId assertion below throw instead of hanging.
            editor.SetProcessHandlers(entry, (success, stored) => done.TrySetResult(success == true ? stored : null));

            // Not on Mondays; every day from 9:00 to 12:00 (copied to each day by the whole-week row).
            var monday = editor.Availabilities.Items.Single(x => x.Day == DayOfWeek.Monday);
            // The command works from the state set here; the read-back expects Monday to be
            // unavailable afterwards.
            monday.IsAvailable = true;
            editor.SwitchAvailabilityCommand.Execute(monday);
            // The row whose Day is null stands for the whole week; its 9:00 to 12:00 range is
            // checked on Friday after the read-back.
            var week = editor.Availabilities.Items.Single(x => x.Day == null);
            week.From = TimeSpan.FromHours(9);
            week.To = TimeSpan.FromHours(12);
            week.IsAvailable = true;
            editor.SwitchAvailabilityCommand.Execute(week);

            editor.CommitChanges(editor.EditEntry);
            var stored = await done.Task.TimeoutAfter(TimeSpan.FromSeconds(20));

            // The server assigns EntryId, so a positive value shows the entry was stored.
            Assert.True(stored.EntryId > 0);
            // GetAsync takes a practitioner id and returns that practitioner's entries, from which
            // the new one is picked.
            var read = (await machine.Entries.GetAsync(11)).Single(x => x.EntryId == stored.EntryId);
            Assert.Equal("Durand", read.Name);
            Assert.Equal(30, read.Duration_minute);
            Assert.Equal(Criticity.HIGH, read.Criticity);
            Assert.True(read.EntryAvailability.MondayUnavailable);
            Assert.False(read.EntryAvailability.TuesdayUnavailable);
            Assert.False(read.EntryAvailability.IsAllDay);
            Assert.Equal(TimeSpan.FromHours(9), read.EntryAvailability.FridayStartAt);
            Assert.Equal(TimeSpan.FromHours(12), read.EntryAvailability.FridayEndsAt);
        }

        [Fact]
        public async Task Entry_created_on_one_machine_appears_in_the_list_of_another_and_leaves_it_when_deleted_there()
        {
            var reception = new ShortNoticeListMachine(_server.Uri);
            var surgery = new ShortNoticeListMachine(_server.Uri);
            // Only the surgery machine connects its hub. The reception machine creates the entry
            // over REST, so the entry can only reach the surgery's list through a hub push.
            Assert.True(await surgery.Hub.ConnectAsync(true));
            var list = surgery.List();
            // Setting the practitioner starts the list load; Items stays null until that load
            // completes.
            list.PractitionnerIndex = 12;
            Assert.True(await ShortNoticeListMachine.Eventually(() => list.Items != null));

            var (success, created) = await Commit(reception.Editor(), new EntryResource { PractitionerId = 12, Name = "Petit", FirstName = "Luc", PhoneNumber = "0698765432" });
            Assert.True(success);
            // The push arrives asynchronously, so the list is polled until the entry shows with
            // its name.
            Assert.True(await ShortNoticeListMachine.Eventually(() => list.Items.Any(x => x.EntryId == created.EntryId && x.Name == "Petit")));

            // Deleted from the surgery's list: the question is answered yes as in its window.
            var token = new object();
            // The token object is the recipient, and Answer(true) plays the window's yes button.
            Messenger.Default.Register<MessageBoxArgs>(token, question => question.Answer(true));
            try
            {
                var shown = list.Items.Single(x => x.EntryId == created.EntryId);
                list.DeleteItemCommand.Execute(shown);
                Assert.True(await ShortNoticeListMachine.Eventually(() => !list.Items.Any(x => x.EntryId == created.EntryId)));
            }
            finally
            {
                Messenger.Default.Unregister(token);
            }
            // Reading through the other machine confirms that the server removed the entry, not
            // just the surgery's list.
            Assert.DoesNotContain(await reception.Entries.GetAsync(12), x => x.EntryId == created.EntryId);
        }

        [Fact]
        public async Task Entry_edited_from_the_list_is_stored_and_shown_changed()
        {
            var machine = new ShortNoticeListMachine(_server.Uri);
            var (_, created) = await Commit(machine.Editor(), new EntryResource { PractitionerId = 13, Name = "Moreau", FirstName = "Paul", PhoneNumber = "0611223344", Duration_minute = 15 });
            var list = machine.List();
            list.PractitionnerIndex = 13;
            Assert.True(await ShortNoticeListMachine.Eventually(() => list.Items != null && list.Items.Any(x => x.EntryId == created.EntryId)));

            // The list asks its window to open the editor on a copy of the entry.
            var token = new object();
            // Instead of opening an editor itself, the list publishes AddOrUpdateEntryArgs holding
            // a copy of the entry and a Response callback; the test captures them.
            var opened = new TaskCompletionSource<AddOrUpdateEntryArgs>();
            Messenger.Default.Register<AddOrUpdateEntryArgs>(token, args => opened.TrySetResult(args));
            AddOrUpdateEntryArgs asked;
            try
            {
                list.EditItemCommand.Execute(list.Items.Single(x => x.EntryId == created.EntryId));
                asked = await opened.Task.TimeoutAfter(TimeSpan.FromSeconds(10));
            }
            finally
            {
                Messenger.Default.Unregister(token);
            }

            var editor = machine.Editor();
            var done = new TaskCompletionSource<bool?>();
            // Passing the outcome to asked.Response does what the window does, handing the edited
            // entry back to the list; done is completed only afterwards.
            editor.SetProcessHandlers(asked.Resource, (success, changed) => { asked.Response(success, changed); done.TrySetResult(success); });
            editor.EditEntry.Duration_minute = 45;
            editor.EditEntry.Note = "Matin seulement";
            editor.CommitChanges(editor.EditEntry);

            Assert.True(await done.Task.TimeoutAfter(TimeSpan.FromSeconds(20)));
            // The list shows 45 minutes once the edit reaches it, and the server read below
            // confirms both changed fields.
            Assert.True(await ShortNoticeListMachine.Eventually(() => list.Items.Single(x => x.EntryId == created.EntryId).Duration_minute == 45));
            var read = (await machine.Entries.GetAsync(13)).Single(x => x.EntryId == created.EntryId);
            Assert.Equal(45, read.Duration_minute);
            Assert.Equal("Matin seulement", read.Note);
        }

        [Fact]
        public async Task Entry_failing_validation_is_refused_and_the_editor_stays_open()
        {
            var machine = new ShortNoticeListMachine(_server.Uri);
            var editor = machine.Editor();
            var answered = false;
            // A two-digit phone and no CyvelixPatient make this entry invalid.
            editor.SetProcessHandlers(new EntryResource { PractitionerId = 14, Name = "Roux", PhoneNumber = "12" }, (success, stored) => answered = true);
            var entry = editor.EditEntry;

            // What the editor's fields show (the phone validator of the form, the entry's own rules).
            Assert.False(entry.PhoneNumber.IsMobilePhoneNumber());
            Assert.NotNull(((System.ComponentModel.IDataErrorInfo)entry)[nameof(entry.PhoneNumber)]);
            Assert.NotNull(((System.ComponentModel.IDataErrorInfo)entry)[nameof(entry.CyvelixPatient)]);

            editor.CommitChanges(entry);
            // A refusal is reported on CurrentItemChangingFailure, not through the callback, so
            // answered stays false and the editor keeps its entry.
            Assert.True(await ShortNoticeListMachine.Eventually(() => editor.CurrentItemChangingFailure.IsSuccess == false));

            // The server answers BadRequest, its message is surfaced as is, and nothing is stored
            // for practitioner 14.
            Assert.Equal(System.Net.HttpStatusCode.BadRequest, editor.CurrentItemChangingFailure.HttpStatus);
            Assert.Equal("Merci de saisir un numéro de téléphone valide", editor.CurrentItemChangingFailure.ErrorMessage);
            Assert.False(answered);
            Assert.Empty(await machine.Entries.GetAsync(14));
        }

        [Fact]
        public async Task Cancelled_appointment_starts_a_process_on_the_fitting_entries_which_the_process_screen_shows_and_stops()
        {
            var machine = new ShortNoticeListMachine(_server.Uri);
            var (_, fits) = await Commit(machine.Editor(), new EntryResource { PractitionerId = 16, Name = "Garnier", FirstName = "Eve", PhoneNumber = "0622334455", Duration_minute = 30 });
            var (_, tooLong) = await Commit(machine.Editor(), new EntryResource { PractitionerId = 16, Name = "Faure", FirstName = "Marc", PhoneNumber = "0633445566", Duration_minute = 60 });
            var created = new TaskCompletionSource<Area>();
            var warned = new TaskCompletionSource<Warning>();
            // The handlers only react to events whose origin carries this test's name, so events
            // from other tests' cancellations don't complete the tasks.
            machine.Relay.AreaCreated += (sender, area, origin) => { if (origin.Name == "Martin") created.TrySetResult(area); };
            machine.Relay.WarnUnableToCreate += (sender, area, origin, warning) => { if (origin.Name == "Martin") warned.TrySetResult(warning); };
            // The handlers are attached before connecting, so an event pushed right after the
            // cancellation is not missed.
            Assert.True(await machine.Hub.ConnectAsync(true));

            // The agenda reports the 30 minutes freed at 10:00 on chair 1 of practitioner 16.
            var slot = new DateTime(2026, 7, 6, 10, 0, 0, DateTimeKind.Utc);
            // Only the 30-minute entry fits the 30-minute slot; the 60-minute entry is left out,
            // as the entry-id comparison below checks.
            await machine.Hub.CancellationArisenAsync(slot, 30, 16, 1, "77", "Martin", "Jean", "0600000000", "AGENDA");
            var freed = await created.Task.TimeoutAfter(TimeSpan.FromSeconds(20));

            var screen = machine.ProcessArea();
            // Selecting the area makes the screen load that area's process, its status, duration
            // and entries.
            screen.SelectedArea = freed.AreaId;
            Assert.True(await ShortNoticeListMachine.Eventually(() => screen.AreasProcessEntries != null && screen.AreasProcessEntries.Count > 0));
            Assert.Equal(EAreaProcessStatus.STARTED, screen.Status);
            Assert.Equal(30, screen.Duration);
            Assert.Equal(new[] { fits.EntryId }, screen.AreasProcessEntries.Select(x => x.EntryId).ToArray());

            // Stopping asks first (answered yes as in the process window), then the server's
            // update reaches the screen.
            var token = new object();
            // The process screen asks with ProcessMessageBoxArgs, a different message type from
            // the list's MessageBoxArgs.
            Messenger.Default.Register<ProcessMessageBoxArgs>(token, question => question.Answer(true));
            try
            {
                Assert.True(screen.StopCommand.CanExecute(freed.AreaId));
                screen.StopCommand.Execute(freed.AreaId);
                Assert.True(await ShortNoticeListMachine.Eventually(() => screen.Status == EAreaProcessStatus.CANCELED));
            }
            finally
            {
                Messenger.Default.Unregister(token);
            }
            // Once the process is CANCELED, the stop command can no longer run for that area.
            Assert.False(screen.StopCommand.CanExecute(freed.AreaId));

            // A slot no entry fits in (practitioner without entries) is only warned of.
            await machine.Hub.CancellationArisenAsync(slot, 30, 17, 1, "77", "Martin", "Jean", "0600000000", "AGENDA");
            // Practitioner 17 has no entries, so the server sends a ShortNoticeListEmpty warning
            // instead of creating an area with a process.
            Assert.Equal(WarningType.ShortNoticeListEmpty, (await warned.Task.TimeoutAfter(TimeSpan.FromSeconds(20))).Kind);
        }

        [Fact]
        public async Task Process_screen_switched_to_an_area_without_process_no_longer_shows_the_previous_entries()
        {
            var machine = new ShortNoticeListMachine(_server.Uri);
            await Commit(machine.Editor(), new EntryResource { PractitionerId = 21, Name = "Perrin", FirstName = "Luc", PhoneNumber = "0655667788", Duration_minute = 30 });
            var created = new TaskCompletionSource<Area>();
            var warned = new TaskCompletionSource<Area>();
            machine.Relay.AreaCreated += (sender, area, origin) => { if (origin.Name == "Blanc") created.TrySetResult(area); };
            machine.Relay.WarnUnableToCreate += (sender, area, origin, warning) => { if (origin.Name == "Blanc") warned.TrySetResult(area); };
            Assert.True(await machine.Hub.ConnectAsync(true));
            var slot = new DateTime(2026, 7, 7, 10, 0, 0, DateTimeKind.Utc);
            // Practitioner 21 holds a 30-minute entry, so this slot creates an area with a
            // process.
            await machine.Hub.CancellationArisenAsync(slot, 30, 21, 1, "78", "Blanc", "Paul", "0600000001", "AGENDA");
            var withProcess = await created.Task.TimeoutAfter(TimeSpan.FromSeconds(20));
            // Practitioner 22 has no entries, so this 45-minute slot only raises the warning,
            // which still carries its area.
            await machine.Hub.CancellationArisenAsync(slot, 45, 22, 1, "78", "Blanc", "Paul", "0600000001", "AGENDA");
            var withoutProcess = await warned.Task.TimeoutAfter(TimeSpan.FromSeconds(20));

            var screen = machine.ProcessArea();
            screen.SelectedArea = withProcess.AreaId;
            Assert.True(await ShortNoticeListMachine.Eventually(() => screen.AreasProcessEntries != null && screen.AreasProcessEntries.Count > 0));
            // Switching to the area without a process must clear the previous entries and show
            // that area's 45 minutes within 5 seconds.
            screen.SelectedArea = withoutProcess.AreaId;
            Assert.True(await ShortNoticeListMachine.Eventually(() => screen.Duration == 45 && screen.AreasProcessEntries.Count == 0, 5));
        }

        [Fact]
        public void Mobile_number_written_with_the_country_code_is_valid()
        {
            // A mobile number written with the country code and spaces passes the same check as
            // the national form.
            Assert.True("+33 6 12 34 56 78".IsMobilePhoneNumber());
        }

        [Fact]
        public async Task List_in_selection_mode_hands_the_chosen_entry_to_its_caller_and_closes()
        {
            var machine = new ShortNoticeListMachine(_server.Uri);
            var (_, created) = await Commit(machine.Editor(), new EntryResource { PractitionerId = 18, Name = "Lemoine", FirstName = "Zoe", PhoneNumber = "0644556677" });
            var list = machine.List();
            list.PractitionnerIndex = 18;
            // Practitioner 18 holds only this entry, so the list settles at exactly one item.
            Assert.True(await ShortNoticeListMachine.Eventually(() => list.Items != null && list.Items.Count == 1));

            EntryResource chosen = null;
            // Selection mode filters on a 30-minute maximum and hands the chosen entry to the
            // callback instead of editing it.
            list.SetSelectionView(new SelectionFilter { MaxDuration_minute = 30 }, entry => chosen = entry);
            Assert.True(list.IsSelectionMode);
            var token = new object();
            var finished = false;
            Messenger.Default.Register<OnEntrySelectionFinishedArgs>(token, e => finished = true);
            try
            {
                // The callback and the finished message both arrive before Execute returns; the
                // assertions below rely on that, as the handler is already unregistered when they
                // run.
                list.SelectItemCommand.Execute(list.Items.Single());
            }
            finally
            {
                Messenger.Default.Unregister(token);
            }

            Assert.Equal(created.EntryId, chosen.EntryId);
            // The entry was created without a practice patient, so the handed-back copy has no
            // CyvelixPatient.
            Assert.Null(chosen.CyvelixPatient);
            Assert.True(finished);
            // SetInteractivView returns the list to normal mode.
            list.SetInteractivView();
            Assert.False(list.IsSelectionMode);
        }
    }
}

/*
 * Tests for the SMS screens' view models. Each test builds the view models first, then raises
 * Mailer events or requests and reads back the state they show. The constructor gives the Mailer
 * the current thread's dispatcher before any view model exists. SenderLogsIn and Patient build the
 * sender and contact payloads the events carry.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using OblaDor.Sms.Framework;
using OblaDor.Sms.Presentation.ViewModel;
using OblaDor.Sms.XClient.Service;
using PeltaTro.Sms;
using Xunit;

namespace Tests.SmsPresentationTests
{
    /// <summary>
    /// The SMS screens' view models, fed through the Mailer as the client library and
    /// MessageNetService feed them. (The client library's calls to the SMS server cannot run under
    /// Mono, whose net.tcp binding has no reliable session; the 038 tests share the log they write.)
    /// </summary>
    [Collection("SmsXClient")]
    public class SmsPresentationTests
    {
        /// <summary>
        /// xUnit runs the constructor before each test, so every test sets the dispatcher anew.
        /// </summary>
        public SmsPresentationTests()
        {
            // The Mailer hands its events to the view models on this thread.
            DispatcherService.Dispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// The sender change is raised as MessageNetService would raise it. The account view models
        /// take the sender's name and id from it.
        /// </summary>
        private static void SenderLogsIn(int idSender, string name)
        {
            Mailer.SendSenderChanged("MessageNetService", new OnSenderContextChangedEventArgs { Sender = new Sender { IdCyvelix = idSender, Name = name, FirstName = "Anne" } });
        }

        private static Contact Patient(string name, string phone)
        {
            return new Contact(new Receiver { Name = name, FirstName = "Paul", PhoneNumber = phone });
        }

        [Fact]
        public void A_contact_conflict_lists_the_candidates_and_is_solved_only_once_one_is_chosen()
        {
            // The view model must exist before the request, so that it receives the event.
            var vm = new ContactConflictViewModel();
            var candidates = new List<Contact> { Patient("Martin", "0611111111"), Patient("Martinez", "0622222222") };

            // With two candidates and none selected, the Solve command is disabled.
            Mailer.RequestSolveConflicts(this, new OnSolveContactConflictsEventArgs { ContactKey = "Mart", All = candidates });

            Assert.Equal("Mart", vm.ContactConflictName);
            Assert.Equal("Plusieurs contacts ont été trouvés", vm.ConflictDescriptionMessage);
            Assert.Equal(new[] { "Martin", "Martinez" }, vm.OverlappingContacts.Select(c => c.Receiver.Name));
            Assert.False(vm.SolveCommand.CanExecute(null));

            // Selecting an item through its IsSelected flag is what sets SelectedItem.
            vm.OverlappingContacts[1].IsSelected = true;
            Assert.Equal("Martinez", vm.SelectedItem.Receiver.Name);
            Assert.True(vm.SolveCommand.CanExecute(null));

            // A single candidate is chosen at once; none leaves nothing to solve.
            Mailer.RequestSolveConflicts(this, new OnSolveContactConflictsEventArgs { ContactKey = "Martin", All = candidates.Take(1).ToList() });
            Assert.Equal("Ce contact a été trouvé", vm.ConflictDescriptionMessage);
            // The single candidate becomes the selection itself, the very same object.
            Assert.Same(candidates[0], vm.SelectedItem);

            Mailer.RequestSolveConflicts(this, new OnSolveContactConflictsEventArgs { ContactKey = "Dupont", All = new List<Contact>() });
            Assert.Equal("Aucun contact n'a été trouvé", vm.ConflictDescriptionMessage);
            Assert.Null(vm.SelectedItem);
            Assert.False(vm.SolveCommand.CanExecute(null));
        }

        [Fact]
        public void A_lost_connection_is_shown_until_it_comes_back()
        {
            var lost = new ConnectionLostViewModel();
            var home = new HomeViewModel();
            var account = new UserInformationViewModel();
            var flash = new FlashViewModel();

            // The SMS server of the practice is lost (DataAccess reports it with its host).
            Mailer.SendConnectionLost("DataAccess", new OnConnectionLostEventArgs { LocalNetwork = true, Url = "127.0.0.1", FaultDate = System.DateTime.MaxValue });
            Assert.False(lost.ConnectionEstablished);
            Assert.False(home.ConnectionEstablished);
            Assert.Equal("127.0.0.1", lost.ServerName);
            Assert.Equal(EWebStatus.WS_ALIVE, account.WebStatus);

            // Restoring the link raises a Warning flash with the restored-connection message.
            Mailer.SendConnectionEstablished("DataAccess", new OnConnectionEstablishedEventArgs(System.Guid.NewGuid()) { LocalNetwork = true });
            Assert.True(lost.ConnectionEstablished);
            Assert.True(home.ConnectionEstablished);
            Assert.Equal(EFlash.Warning, flash.Flash);
            Assert.Equal("La connexion vient d'être rétablie", flash.Message);

            // The online web service lost: the account can no longer be edited nor reloaded.
            Mailer.SendConnectionLost("NetListener", new OnConnectionLostEventArgs { LocalNetwork = false, Url = "WS" });
            Assert.Equal(EWebStatus.WS_KO, account.WebStatus);
            Assert.False(account.EditAccountCommand.CanExecute(null));
            Assert.False(account.ReloadAccountCommand.CanExecute(null));
            Assert.True(home.ConnectionEstablished);
        }

        [Fact]
        public void The_status_of_a_message_shows_its_answers_and_the_messages_that_followed()
        {
            var no = new SmsReply { IsNo = true };
            var followUp = new SmsOrigin { IdSms = 2, Status = EMessageStatus.WAITING };
            var message = new SmsOrigin
            {
                IdSms = 1, Name = "Martin", FirstName = "Paul", Status = EMessageStatus.DELIVERED,
                Replies = new List<SmsReply> { new SmsReply { IsYes = false }, no },
                Child = followUp
            };
            var vm = new MessageStatusViewModel();

            // The conversation lists the message, then its replies in order, then the follow-up. A
            // reply marked IsNo makes HasCancellation true, and with no IsYes reply HasValidation
            // stays false.
            vm.FromSmsOrigin(message);

            // The full name is the surname followed by the first name.
            Assert.Equal("Martin Paul", vm.ReceiverFullName);
            Assert.Equal(new IConversationTreeItem[] { message, message.Replies[0], no, followUp }, vm.ConversationItem);
            Assert.True(vm.HasCancellation);
            Assert.False(vm.HasValidation);
        }

        [Fact]
        public void A_broadcast_message_is_written_in_the_editor_and_counted_in_sms()
        {
            var vm = new ModelEditorViewModel();
            bool canceled = false;
            vm.BroadcastCanceled += () => canceled = true;
            var type = new ModelType { TxtType = "RMC", Models = new List<Model>() };
            var model = new Model { Name = "Rappel", Text = "Bonjour", Type = type, IdEmetteur = 40 };

            // A broadcast design request is neither model editing nor renaming, and the editor
            // starts from the model's text.
            Mailer.RequestEditModel(this, new OnEditModelEventArgs { Model = model, Receivers = new[] { 101, 102 }, DesignBroadcast = true });

            Assert.False(vm.IsModelEditing);
            Assert.False(vm.IsNameEditable);
            Assert.False(vm.HasDefaultModel);
            Assert.Equal("Bonjour", vm.ModelContent);
            Assert.Equal(1, vm.TotalNbSms);

            // Seven characters count as one SMS and 170 count as two.
            vm.ModelContent = new string('a', 170);
            Assert.Equal(2, vm.TotalNbSms);
            Assert.Equal(170, vm.EditModel.Text.Length);
            // Changes go to EditModel, a separate object, so the model passed in keeps "Bonjour".
            Assert.Equal("Bonjour", model.Text);

            // Cancelling raises BroadcastCanceled.
            vm.CancelCommand.Execute(null);
            Assert.True(canceled);
        }

        [Fact]
        public void The_reminder_settings_pushed_by_the_service_reach_the_account_page_of_their_sender_only()
        {
            var account = new UserInformationViewModel();
            SenderLogsIn(41, "Durand");
            Assert.Equal("Durand", account.Name);

            // These settings are for sender 99 while sender 41 is logged in, so the account page
            // keeps its values.
            Mailer.SendPractitionerSettingsChanged("Service", new OnPractitionerSettingsChangedEventArgs { Settings = new SettingsChanged { IdSender = 99, Settings = new PractitionerSettings { ActivConfirmation = false, SecondReminderDelay_hour = 72 } } });
            Assert.True(account.ActivConfirmation);
            Assert.NotEqual(72, account.SecondReminderDelay);

            // The matching sender's settings are applied.
            // MinimizeSendingByDurationThreshold_minute appears as FirstReminderDurationThreshold.
            Mailer.SendPractitionerSettingsChanged("Service", new OnPractitionerSettingsChangedEventArgs { Settings = new SettingsChanged { IdSender = 41, Settings = new PractitionerSettings { ActivConfirmation = false, SecondReminderDelay_hour = 72, MinimizeSendingByDurationThreshold_minute = 20 } } });
            Assert.False(account.ActivConfirmation);
            Assert.Equal(72, account.SecondReminderDelay);
            Assert.Equal(20, account.FirstReminderDurationThreshold);
        }

        [Fact]
        public void The_account_fields_are_checked_before_they_can_be_saved()
        {
            var vm = new SettingsViewModel();
            SenderLogsIn(42, "Durand");
            // Fields are found by their Title.
            SettingsBasics phone = vm.Arguments.Single(a => a.Title == "Téléphone");
            SettingsBasics name = vm.Arguments.Single(a => a.Title == "Nom");
            Assert.True(vm.SaveCommand.CanExecute(null));

            // "06 12" is refused for its space, the empty name is reported in Errors, and Save
            // stays disabled until both are corrected.
            phone.Content = "06 12";
            name.Content = "";
            Assert.Equal("Le numéro de téléphone doit être composé de chiffres uniquement", phone.Error);
            Assert.Contains("Le nom doit être renseigné", vm.Errors);
            Assert.False(vm.SaveCommand.CanExecute(null));

            // "0612", digits only, is accepted.
            phone.Content = "0612";
            name.Content = "Durand";
            Assert.True(vm.SaveCommand.CanExecute(null));
        }

        [Fact]
        public void The_reminder_templates_are_listed_in_the_order_they_came()
        {
            // CompileData's reminder list: types that have no rank in the group's table.
            var templates = new[] { "CFM", "RDV", "RV7" }
                .Select(t => new SelectableTemplate(EGroupment.REMINDERS, new ModelType { TxtType = t, Models = new List<Model>() }));

            // Types with no rank in the group's table keep the order they came in.
            Assert.Equal(new[] { "CFM", "RDV", "RV7" }, templates.SortByGroup().Select(t => t.Template.TxtType));
        }
    }
}

/*
 * Tests RecallViewModel over RecallService, against the shared web API server or, for the failure
 * cases, an address where nothing listens. The view model learns the practitioner from a
 * sender-change mail sent through Mailer, loads statistics month by month, lists a month's recall
 * processes as detail rows, and brackets each long action by publishing Running true and then
 * false on the Messenger. Messenger registrations use the test instance or a named recipient and
 * are removed in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using CalbeVo.Diagnostic;
using CalbeVo.Net;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.Services;
using GalaSoft.MvvmLight.Messaging;
using OblaDor.Sms.Framework;
using OblaDor.Sms.Presentation;
using OblaDor.Sms.Presentation.ViewModel;
using OblaDor.Sms.XClient.Service;
using PeltaTro.OblaDor;
using PeltaTro.Sms;
using Tests.CyvelixWebApiClient;
using Xunit;

namespace Tests.SmsPresentationTests
{
    /// <summary>
    /// The recall page's list (UCFRecallAdvanced) does its job through RecallViewModel, over the
    /// recall service and the web API stand-in; the clicks are made as its code-behind makes them.
    /// </summary>
    [Collection(WebApiCollection.Name)]
    public class RecallListTests
    {
        private readonly WebApiStandIn _server;

        public RecallListTests(WebApiStandIn server)
        {
            _server = server;
        }

        /// <summary>
        /// Until polls every 50 ms for up to 20 seconds and then asserts, so a condition that never
        /// holds fails the test directly rather than returning false.
        /// </summary>
        private static async Task Until(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(20);
            while (!condition() && DateTime.UtcNow < deadline)
                await Task.Delay(50);
            Assert.True(condition());
        }

        [Fact]
        public async Task Recalls_of_a_month_are_listed_given_contact_points_and_one_cancelled()
        {
            var service = new RecallService(new OblaDorProxyConfiguration { Uri = _server.Uri }, new RestClient(), new ConsoleLogManager());
            // A random practitioner position makes it unlikely that this test's recalls mix with
            // data left on the shared server.
            int practitioner = new Random().Next(1000, 900000);
            // This is the first day of the previous month; for instance, when today falls in the
            // fifth month it is the first day of the fourth.
            var month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
            var settings = new RecallSettings { PractitionerPosition = practitioner };
            // A single SMS contact point, due 30 days before each recall date.
            settings.ContactPoints.Add(new ContactPoint { Media = EMedia.Sms, MediaTemplateId = 3, NbOfDaysFromDueDay = -30 });
            Assert.NotNull(await service.UpdateSettingsAsync(settings));
            // Three recalls fall in the chosen month and one on the first day of the current
            // month, which gives two months of statistics but only three detail rows.
            foreach (var entry in new[]
            {
                new RecallEntry { Name = "Martin", PhoneNumber = "0611111111", RecallDate_locale = month.AddDays(4) },
                new RecallEntry { Name = "Durand", PhoneNumber = "0622222222", RecallDate_locale = month.AddDays(9) },
                new RecallEntry { Name = "Petit", RecallDate_locale = month.AddDays(14) },
                new RecallEntry { Name = "Autre mois", PhoneNumber = "0633333333", RecallDate_locale = month.AddMonths(1) },
            })
            {
                entry.PractitionerPosition = practitioner;
                Assert.NotNull(await service.CreateProcessFromEntryAsync(entry));
            }

            var vm = new RecallViewModel(service, new ConsoleLogManager());
            var running = new List<string>();
            Messenger.Default.Register<OnCreateRecallContactPoints>(this, e => running.Add("create " + e.Running));
            Messenger.Default.Register<OnCancelRecalls>(this, e => running.Add("cancel " + e.Running));
            bool? selection = false;
            Messenger.Default.Register<OnProcessEntrySelectionChanged>(this, e => selection = e.SelectionState);
            try
            {
                // The practitioner logs in; his statistics come month by month, and a month's
                // "Voir les rappels" lists its recalls.
                DispatcherService.Dispatcher = Dispatcher.CurrentDispatcher;
                // The sender change carries the practitioner id and starts the statistics load.
                Mailer.SendSenderChanged("MessageNetService", new OnSenderContextChangedEventArgs { Sender = new Sender { IdCyvelix = practitioner } });
                await Until(() => vm.Statistics.Count == 2);
                var stats = vm.Statistics[0];
                Assert.Equal(month, stats.Months);
                // All three recalls of the chosen month count in this statistic.
                Assert.Equal(3, stats.PatientsWithoutAppointementAndWithRecallInThePast);

                vm.ShowDetailsByMonthCommand.Execute(stats);
                await Until(() => vm.Month == month && vm.Details.Count == 3);
                Assert.Equal(new[] { "Martin", "Durand", "Petit" }, vm.Details.Select(x => x.RecallEntry.Name));
                // Petit has no phone for the SMS contact point, but can still be chosen to cancel.
                Assert.Equal(new[] { true, true, false }, vm.Details.Select(x => x.CanBeCreated));
                Assert.All(vm.Details, x => Assert.True(x.IsSelectable));

                // "Tout sélectionner", then "Créer les points de contact" on the rows that can be.
                foreach (var row in vm.Details)
                    row.IsSelected = true;
                // Once every row is selected, the selection message reports true.
                Assert.Equal(true, selection);
                var martin = vm.Details[0];
                var raised = new List<string>();
                // The first row's PropertyChanged names are recorded to check which columns are
                // refreshed.
                martin.PropertyChanged += (o, e) => raised.Add(e.PropertyName);
                // Only rows that can get a contact point are passed, so the row without a phone
                // stays selected and untouched.
                await vm.CreateAllMissingContactPointsAsync(vm.Details.Where(x => x.CanBeCreated && x.IsSelected));

                // The row's next send, media and status columns are told of the new points.
                Assert.Subset(new HashSet<string>(raised), new HashSet<string> { "NextContactPoint", "MediaType", "ContactPointStatus", "IsSelectable" });
                Assert.Equal(EMediaWithNone.Sms, martin.MediaType);
                Assert.Equal(EMediaStatus.NOT_CREATED_YET, martin.ContactPointStatus);
                Assert.False(martin.CanBeCreated);
                Assert.False(martin.IsSelected);
                // The created rows are deselected while the phoneless row stays selected, so the
                // selection state becomes mixed and is reported as null.
                Assert.Null(selection);

                // "Annuler les rappels" on what stays selected: Petit leaves the list and the server.
                await vm.CancelRecallsAsync(vm.Details.Where(x => x.IsSelected));
                Assert.Equal(new[] { "Martin", "Durand" }, vm.Details.Select(x => x.RecallEntry.Name));
                // Each action publishes Running true when it starts and false when it ends, in
                // that order.
                Assert.Equal(new[] { "create True", "create False", "cancel True", "cancel False" }, running);

                // The range runs from the first to the last day of the chosen month.
                var stored = await service.GetProcessesAsync(practitioner, month, month.AddMonths(1).AddDays(-1));
                Assert.Equal(new[] { "Martin", "Durand" }, stored.Select(x => x.RecallEntry.Name));
                Assert.All(stored, p => Assert.Equal(EMedia.Sms, p.RecallContactPoints.Single().Media));
            }
            finally
            {
                Messenger.Default.Unregister(this);
            }
        }

        [Fact]
        public void A_month_chosen_reaches_the_recall_page()
        {
            // No server answers at this address; the command under test only publishes a message
            // and makes no request.
            var service = new RecallService(new OblaDorProxyConfiguration { Uri = WebApiStandIn.NobodyListening() }, new RestClient(), new ConsoleLogManager());
            var vm = new RecallViewModel(service, new ConsoleLogManager());
            var month = new DateTime(2021, 3, 1);
            DateTime? shown = null;
            // UCFRecallPage registers with itself named as recipient, no token.
            Messenger.Default.Register<OnShowDetailsByMonth>("UCFRecallPage", x => shown = x.Month);
            try
            {
                // The command publishes OnShowDetailsByMonth without a token, so the recipient
                // registered without a token receives it before Execute returns.
                vm.ShowDetailsByMonthCommand.Execute(new RecallStatisticsViewModel(new RecallStatisticsByMonth { Months = month }));
                Assert.Equal(month, shown);
            }
            finally
            {
                // Only this recipient's registration for this message type is removed.
                Messenger.Default.Unregister<OnShowDetailsByMonth>("UCFRecallPage");
            }
        }

        [Fact]
        public async Task Contact_points_the_server_cannot_create_fail_the_action_and_close_its_wait_screen()
        {
            var service = new RecallService(new OblaDorProxyConfiguration { Uri = WebApiStandIn.NobodyListening() }, new RestClient(), new ConsoleLogManager());
            var vm = new RecallViewModel(service, new ConsoleLogManager());
            // A detail row for process 5 with empty settings; creating its points must fail
            // because no server answers.
            var row = new RecallProcessDetailViewModel(new RecallProcess { RecallProcessId = 5, RecallEntry = new RecallEntry() }, new RecallSettings());
            var running = new List<bool>();
            Messenger.Default.Register<OnCreateRecallContactPoints>(this, e => running.Add(e.Running));
            try
            {
                // The list's button catches the failure and flashes its error.
                await Assert.ThrowsAsync<InvalidOperationException>(() => vm.CreateAllMissingContactPointsAsync(new[] { row }));
                Assert.Equal(new[] { true, false }, running);
                Assert.Empty(row.RecallContactPoints);
            }
            finally
            {
                Messenger.Default.Unregister(this);
            }
        }
    }
}

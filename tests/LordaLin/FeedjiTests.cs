using System;
using System.Threading;
using System.Threading.Tasks;
using CalbeVo.Diagnostic;
using CalbeVo.Net;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.Services;
using GalaSoft.MvvmLight.Messaging;
using LordaLin.Messengers;
using LordaLin.ViewModel.Feedji;
using PeltaTro.ThirdParty;
using PeltaTro.ThirdParty.Feedji;
using Tests.CyvelixWebApiClient;
using Xunit;

namespace Tests.LordaLin
{
    /// <summary>
    /// Sending a quote to Feedji (AddNewDevisAndWaitViewModel) through the web API, then following
    /// its status as CybeNo does (GetFeedjiDevisAsync).
    /// </summary>
    [Collection(WebApiCollection.Name)]
    public class FeedjiTests
    {
        /// <summary>
        /// Shared by every test in the collection, so each test here uses its own patient and quote
        /// numbers.
        /// </summary>
        private readonly WebApiStandIn _server;

        public FeedjiTests(WebApiStandIn server)
        {
            _server = server;
        }

        private IProxyConfiguration Configuration => new OblaDorProxyConfiguration { Uri = _server.Uri };

        private ThirdPartyService ThirdParty() => new ThirdPartyService(Configuration, new RestClient(), new ConsoleLogManager());

        /// <summary>
        /// The quote kind is set to ESTIMATION, which the stored quote's DevisKind later shows.
        /// </summary>
        private AddNewDevisAndWaitViewModel Screen(int patientId, int devisId)
            => new AddNewDevisAndWaitViewModel(1, patientId, devisId, new ConsoleLogManager(), ThirdParty(),
                new PatientService(Configuration, new RestClient(), new ConsoleLogManager())) { Kind = EDevisKind.ESTIMATION };

        /// <summary>
        /// Polls every 50 ms for up to 20 seconds, then asserts the condition once more so a
        /// timeout fails the test.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(20);
            while (!condition() && DateTime.UtcNow < deadline)
                Thread.Sleep(50);
            Assert.True(condition());
        }

        /// <summary>Sends the quote and waits for the completion message.</summary>
        private static OnAddNewDevisCompletedEventArgs Send(AddNewDevisAndWaitViewModel screen)
        {
            // A fresh recipient is registered for each send and unregistered in the finally, so a
            // handler left from an earlier send cannot overwrite completed.
            var recipient = new object();
            OnAddNewDevisCompletedEventArgs completed = null;
            Messenger.Default.Register<OnAddNewDevisCompletedEventArgs>(recipient, e => completed = e);
            try
            {
                screen.AddInPoolCommand.Execute(null);
                WaitFor(() => completed != null);
                return completed;
            }
            finally
            {
                Messenger.Default.Unregister(recipient);
            }
        }

        [Fact]
        public async Task Quote_sent_to_Feedji_is_pending_then_takes_the_status_Feedji_gives()
        {
            var patientId = 7001;
            // The insurer document is registered before the screen loads, and MutuelleFilesMissing
            // is read only once loading has finished.
            Assert.True(await ThirdParty().RegisterNewDocumentsAsync(new ThirdPartyDocument
            {
                Provider = EThirdPartyApplication.FEEDJI, PatientId = patientId, Kind = EDocumentKind.MUTUELLE, FileFullPath = @"C:\Docs\7001\mutuelle.pdf"
            }));

            var screen = Screen(patientId, 3);
            WaitFor(() => !screen.Loading);
            Assert.False(screen.MutuelleFilesMissing);

            var completed = Send(screen);
            Assert.True(completed.Success);
            Assert.True(screen.SaveSuccess);

            var sent = await ThirdParty().GetFeedjiDevisAsync(1, patientId, 3);
            Assert.Equal((int)EFeedjiStatus.PENDING, sent.Status);
            Assert.Equal((int)EDevisKind.ESTIMATION, sent.DevisKind);

            // Plays Feedji's answer: the new status and message replace the pending state, and
            // UpdatedAt_utc is then filled.
            Assert.True(await ThirdParty().UpdateFeedjiDevisAsync(new FeedjiDevis { PractitionerId = 1, PatientId = patientId, DevisId = 3, Status = EFeedjiStatus.NO_ORGANISM, ErrorMessage = "Organisme inconnu" }));
            var followed = await ThirdParty().GetFeedjiDevisAsync(1, patientId, 3);
            Assert.Equal((int)EFeedjiStatus.NO_ORGANISM, followed.Status);
            Assert.Equal("Organisme inconnu", followed.ErrorMessage);
            Assert.NotNull(followed.UpdatedAt_utc);
        }

        [Fact]
        public async Task Quote_of_a_patient_without_insurer_documents_is_not_sent()
        {
            var screen = Screen(7002, 4);
            WaitFor(() => !screen.Loading);
            Assert.True(screen.MutuelleFilesMissing);

            var completed = Send(screen);
            Assert.False(completed.Success);
            Assert.True(completed.MutuelleFilesMissing);
            // A quote refused on the screen is not stored, so reading it back gives null.
            Assert.Null(await ThirdParty().GetFeedjiDevisAsync(1, 7002, 4));
        }
    }
}

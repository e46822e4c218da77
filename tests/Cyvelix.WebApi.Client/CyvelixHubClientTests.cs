/*
 * Checks CyvelixHubClient against the web API process that WebApiStandIn starts. Two clients share
 * that server: one sends, and the other's relay receives what the hub pushes. A client aimed at a
 * port with no listener must fail to connect and then throw on use. Each client hands pushed
 * messages to its ICyvelixServerRelay, and the private Relay stores the first appointment in a
 * TaskCompletionSource that the test awaits, bounded by TaskTimeout.
 */
using System;
using System.Threading.Tasks;
using CalbeVo.Diagnostic;
using CalbeVo.Net;
using Cyvelix.WebApi.Client;
using PeltaTro.EntitiesV3;
using Xunit;

namespace Tests.CyvelixWebApiClient
{
    /// <summary>
    /// Two CyvelixHubClient, as two screens create them, joined through the hub of the stand-in.
    /// </summary>
    [Collection(WebApiCollection.Name)]
    public class CyvelixHubClientTests
    {
        private readonly WebApiStandIn _server;

        public CyvelixHubClientTests(WebApiStandIn server)
        {
            _server = server;
        }

        /// <summary>
        /// Each call builds a new client on a fresh RestClient and console logger, with the relay
        /// it is given.
        /// </summary>
        private static CyvelixHubClient Client(Uri uri, ICyvelixServerRelay relay)
            => new CyvelixHubClient(relay, new CyvelixProxyConfiguration { Uri = uri }, new RestClient(), new ConsoleLogManager());

        [Fact]
        public async Task Appointment_created_on_one_client_reaches_the_other()
        {
            var senderRelay = new Relay();
            var receiverRelay = new Relay();
            var sender = Client(_server.Uri, senderRelay);
            var receiver = Client(_server.Uri, receiverRelay);
            // The receiver connects before anything is sent, so it is listening when the
            // appointment is pushed.
            Assert.True(await receiver.ConnectAsync());

            var rdv = new Rdv { NumeroClient = 42, NomClient = "Martin", DateRdv = new DateTime(2026, 3, 2, 9, 30, 0), Duree = 30 };
            await sender.AppointementCreatedAsync(rdv);

            var received = await receiverRelay.Created.Task.TimeoutAfter(TimeSpan.FromSeconds(20));
            Assert.Equal(42u, received.NumeroClient);
            Assert.Equal("Martin", received.NomClient);
            Assert.Equal(rdv.DateRdv, received.DateRdv);
            Assert.Equal((ushort)30, received.Duree);
            // The sender's own relay must not have received its appointment back.
            Assert.False(senderRelay.Created.Task.IsCompleted);
        }

        [Fact]
        public async Task Hub_call_without_server_throws_not_connected()
        {
            // The hub clients share the token service of the first one built, as in the program
            // where they all name the same server: that one names the running server here.
            Client(_server.Uri, new Relay());
            var client = Client(WebApiStandIn.NobodyListening(), new Relay());
            Exception failure = null;
            // Captures the exception the client reports when its connection attempt fails.
            client.OnConnectionFailed += e => failure = e;

            Assert.False(await client.ConnectAsync());
            Assert.NotNull(failure);
            // After a failed connect, a hub call throws instead of returning quietly.
            await Assert.ThrowsAsync<AgendaHubClientNotConnectedException>(() => client.AppointementCreatedAsync(new Rdv()));
        }

        /// <summary>
        /// Relay that keeps the first appointment the server pushes.
        /// </summary>
        private class Relay : ICyvelixServerRelay
        {
            /// <summary>
            /// TrySetResult keeps the first appointment pushed and ignores any later ones.
            /// </summary>
            public readonly TaskCompletionSource<Rdv> Created = new TaskCompletionSource<Rdv>();

            public void OnAppointementCreated(object sender, Rdv appointement)
            {
                Created.TrySetResult(appointement);
                // The same appointment is also raised as AppointementCreated for any subscriber.
                AppointementCreated?.Invoke(sender, appointement);
            }

            /// <summary>
            /// The remaining handlers do nothing, and of the declared events only
            /// AppointementCreated is ever raised.
            /// </summary>
            public void OnOpenAgenda(object sender, uint practitionerPosition, Rdv preset, DateTime showDay, Guid? machineId) { }
            public void OnAppointementUpdated(object sender, Rdv oldAppointement, Rdv modifiedAppointement) { }
            public void OnStatusOfAppointementUpdated(object sender, Rdv appointement, EnumRdvFlags oldStatus) { }
            public void OnAppointementDeleted(object sender, Rdv appointement) { }
            public void OnBtrieveInitializeFailed(object sender, Guid machineId) { }
            public void OnOpenPatientFolder(object sender, uint patientId, Guid? machineId) { }
            public void OnPatientCreated(object sender, uint patientId) { }
            public void OnPatientUpdated(object sender, uint patientId, uint newPatientId) { }
            public void OnPatientDeleted(object sender, uint patientId) { }

            public event DelegateOnShowAgendaHandler ShowAgenda;
            public event DelegateOnAppointementCreatedHandler AppointementCreated;
            public event DelegateOnAppointementUpdatedHandler AppointementUpdated;
            public event DelegateOnStatusOfAppointementUpdatedHandler StatusOfAppointementUpdated;
            public event DelegateOnAppointementDeletedHandler AppointementDeleted;
            public event DelegateOnBtrieveInitFailedHandler BtrieveInitializeFailed;
            public event DelegateOnShowPatientFolderHandler ShowPatientFolder;
            public event DelegateOnPatientCreatedHandler PatientCreated;
            public event DelegateOnPatientUpdatedHandler PatientUpdated;
            public event DelegateOnPatientDeletedHandler PatientDeleted;
        }
    }

    internal static class TaskTimeout
    {
        public static async Task<T> TimeoutAfter<T>(this Task<T> task, TimeSpan timeout)
        {
            // WhenAny completes with whichever task finishes first. If the delay wins,
            // TimeoutException is thrown and the original task is left running.
            if (await Task.WhenAny(task, Task.Delay(timeout)) != task)
                throw new TimeoutException();
            // Awaiting the finished task again rethrows its own exception rather than an
            // AggregateException.
            return await task;
        }
    }
}

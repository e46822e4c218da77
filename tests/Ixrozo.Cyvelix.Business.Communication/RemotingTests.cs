/*
 * Checks the remote API end to end: a ServerHost created in a second application domain registers
 * two services and starts the remoting server, and an IXVEFENClient in the test domain calls them.
 * Both registered services are Record, which copies the parameters it receives into a list the
 * test reads back, by arrival order, through Received. WithServer owns the order of calls: create
 * the domain, start, run the test, stop, unload. The last test runs with no server at all and
 * checks the client's failure codes.
 */
using System;
using System.Collections.Generic;
using Ixrozo.Cyvelix.Business.Communication;
using Xunit;

namespace Tests.IxrozoCyvelixBusinessCommunication
{
    /// <summary>
    /// The application (server) and the program calling its API (client) are two processes; here
    /// the server runs in its own application domain so that each side registers its own channel.
    /// Without a database both read the default port, 37012, and the client calls localhost.
    /// </summary>
    [Collection("IxrozoCyvelixRemoting")]
    public class RemotingTests
    {
        /// <summary>Runs in the server domain: what the application does at start.</summary>
        public class ServerHost : MarshalByRefObject
        {
            /// <summary>
            /// Calls received by the services, in arrival order; Received(0) is the first.
            /// </summary>
            private readonly List<Dictionary<string, object>> received = new List<Dictionary<string, object>>();

            /// <summary>
            /// The API and communication modes are set before the services are registered and the
            /// server is started. The result tells the caller whether the server is listening.
            /// </summary>
            public bool Start()
            {
                CommunicationManager.APITypeActual = APIType.Remote;
                CommunicationManager.CommunicationTypeActual = CommunicationType.Remoting;
                CommunicationServices.RegisterCommunicationService("PatientUpdate", Record);
                CommunicationServices.RegisterCommunicationService("AppointmentAdd", Record);
                RemotingServer.StartRemotingServer();
                return RemotingServer.IsStarted;
            }

            public void Stop()
            {
                RemotingServer.StopRemotingServer();
            }

            /// <summary>
            /// Params is copied so later changes by the caller don't alter what was recorded. The 0
            /// returned is the value the client call gets back.
            /// </summary>
            private int Record(Dictionary<string, object> Params)
            {
                lock (received)
                {
                    received.Add(new Dictionary<string, object>(Params));
                }
                return 0;
            }

            /// <summary>
            /// An index past the recorded calls throws ArgumentOutOfRangeException, so a call that
            /// never arrived fails the test. The Dictionary is serializable and reaches the test
            /// domain as a copy.
            /// </summary>
            public Dictionary<string, object> Received(int index)
            {
                lock (received)
                {
                    return received[index];
                }
            }
        }

        private static void WithServer(Action<ServerHost> test)
        {
            // Giving the new domain the current setup information lets it load the test assembly
            // from the same base directory.
            AppDomain domain = AppDomain.CreateDomain("CyvelixServer", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                ServerHost host = (ServerHost)domain.CreateInstanceAndUnwrap(typeof(ServerHost).Assembly.FullName, typeof(ServerHost).FullName);
                Assert.True(host.Start());
                // Stop runs even when the test throws, and the domain is unloaded even when Start
                // fails, so the next test can register its channel on the same port.
                try
                {
                    test(host);
                }
                finally
                {
                    host.Stop();
                }
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void ClientCallsTheApplicationAcrossRemoting()
        {
            WithServer(host =>
            {
                IXVEFENClient client = new IXVEFENClient();

                // ErrorGetMessage turns a return code into text; -2 is the invalid-parameter code.
                Assert.Equal("Invalid parameters.", client.ErrorGetMessage(-2));

                // A sex outside 1..2 is sent as 0 (undefined).
                int ret = client.PatientUpdate("EXT42", "Martin", "Anne", "19800412", "280047512345678", 7,
                    "Mme", "Durand", "D-42", "Teacher", "1 rue Haute", null, null, "75001", "Paris", "FR",
                    "0102030405", null, null, "anne.martin@example.org");
                Assert.Equal(0, ret);
                Dictionary<string, object> patient = host.Received(0);
                Assert.Equal("EXT42", patient["IDPatientExternal"]);
                Assert.Equal("Martin", patient["PatientName"]);
                Assert.Equal(0, patient["PatientSex"]);
                Assert.Equal("Paris", patient["PatientCity"]);

                Assert.Equal(0, client.AppointmentAdd("EXT42", "PR1", "CH2", "20240115093000", 30, false));
                Dictionary<string, object> appointment = host.Received(1);
                Assert.Equal("PR1", appointment["IDPractitionerExternal"]);
                Assert.Equal("20240115093000", appointment["Date"]);
                Assert.Equal(30, appointment["Duration"]);
                // Record keeps the values as sent, so Duration stays an int and Private stays a
                // bool.
                Assert.Equal(false, appointment["Private"]);

                // A service that the application does not offer answers -1.
                Assert.Equal(-1, client.PatientArchive("EXT42"));
            });
        }

        [Fact]
        public void ClientReportsAnApplicationThatIsNotRunning()
        {
            IXVEFENClient client = new IXVEFENClient();

            Assert.Equal("Cannot reach application, either the application is not started or something blocks the communication.",
                client.ErrorGetMessage(-1));
            // Without a ServerHost nothing is listening, and the call returns -200.
            Assert.Equal(-200, client.AppointmentAdd("EXT42", "PR1", "CH2", "20240115093000", 30, false));
        }
    }
}

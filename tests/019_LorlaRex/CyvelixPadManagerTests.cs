using System;
using System.Net;
using System.Net.Sockets;
using CyvelixPadLinkServer;
using LorlaRex;
using Xunit;

namespace Tests.LorlaRexTests
{
    /// <summary>
    /// The pad manager as the host drives it, against the pad link server stand-in on 127.0.0.1.
    /// The server address is process-wide, so these tests share one class (run one after another).
    /// </summary>
    public class CyvelixPadManagerTests : IDisposable
    {
        private const string Pad1 = "6f1c2d3e-0000-4000-8000-000000000001";
        private const string Pad2 = "6f1c2d3e-0000-4000-8000-000000000002";
        private readonly int port = FreePort();
        private readonly PadLinkServer server;
        private readonly ICyvelixPadManager manager = new CyvelixPadManager();

        public CyvelixPadManagerTests()
        {
            server = new PadLinkServer(port, "clinipad", new[] { Pad1 + ";Pad accueil;Salle d'attente", Pad2 + ";Pad 2;" });
            server.Start();
            manager.SetServerConfiguration("http", "127.0.0.1", port, "clinipad");
        }

        public void Dispose()
        {
            server.Dispose();
        }

        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var p = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return p;
        }

        [Fact]
        public void GetDevicesList_lists_each_pad_in_four_fields_and_minus10_when_server_unreachable()
        {
            Assert.Equal(2, manager.GetDevicesList(out var list));
            Assert.Equal(Pad1 + ";Pad accueil;Salle d'attente;1;" + Pad2 + ";Pad 2;?;1;", list);

            server.Dispose();
            Assert.Equal(-10, manager.GetDevicesList(out list));
            Assert.Equal("", list);
        }

        [Fact]
        public void Session_with_patient_data_opens_binds_reads_back_and_deletes()
        {
            var session = manager.CreateCyvelixPadSession();
            var patient = session.CreatePatient(17);
            patient.Nom = "MARTIN";
            patient.Prenom = "Jeanne";
            patient.Sexe = 2;
            patient.Ville = "Lyon";
            patient.Email = "jm@example.org";
            session.ShowFormPatient();

            Assert.Equal(0, session.OpenSession("Dr Durand", "Cabinet du parc", "1 rue", "des Lilas", "69000", "Lyon", "991234567"));
            Assert.Equal(0, session.BindToDevice(Pad1));
            manager.GetDevicesList(out var list);
            Assert.StartsWith(Pad1 + ";Pad accueil;Salle d'attente;0;", list);

            Assert.Equal(0, session.GetData());
            var back = Assert.Single(session.GetPatientData());
            Assert.Equal(17, back.Id);
            Assert.Equal("MARTIN", back.Nom);
            Assert.True(back.IsPatientData);
            Assert.Equal("Lyon", back.Ville);
            Assert.Equal("jm@example.org", back.Email);
            Assert.False(back.IsQMedicalData);

            Assert.Equal(0, manager.DeleteCyvelixPadSession(session.SessionGuid));
            manager.GetDevicesList(out list);
            Assert.StartsWith(Pad1 + ";Pad accueil;Salle d'attente;1;", list);
            Assert.Equal(-48, manager.DeleteCyvelixPadSession(session.SessionGuid));
        }

        [Fact]
        public void GetErrorMessage_gives_the_text_of_a_known_code_and_a_default_for_others()
        {
            Assert.Equal(0, manager.GetErrorMessage(-201, out var message));
            Assert.Equal("Liaison CyvelixTab NON initialisée. Vérifier les paramètres de connexion.", message);
            Assert.Equal(0, manager.GetErrorMessage(-48, out message));
            Assert.Equal("Impossible de fermer la session.", message);
            Assert.Equal(0, manager.GetErrorMessage(12345, out message));
            Assert.Equal("Erreur inconnue.", message);
        }

        [Fact]
        public void GetLicenceDetails_is_refused()
        {
            Assert.Null(manager.GetLicenceDetails());
        }
    }
}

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
        /// <summary>
        /// Field initialisers run before the constructor body, so the port is known when the server
        /// is built.
        /// </summary>
        private readonly int port = FreePort();
        private readonly PadLinkServer server;
        private readonly ICyvelixPadManager manager = new CyvelixPadManager();

        public CyvelixPadManagerTests()
        {
            // Each pad is described as "id;name;location". Pad 2's location is empty.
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
            // The list has four fields per pad: id, name, location (or "?" when empty) and 1 or 0.
            // The other tests show that the last field is 0 while a session is bound and 1 again
            // once it is deleted.
            Assert.Equal(2, manager.GetDevicesList(out var list));
            Assert.Equal(Pad1 + ";Pad accueil;Salle d'attente;1;" + Pad2 + ";Pad 2;?;1;", list);

            server.Dispose();
            // With the server gone, the call returns -10 and the list is empty.
            Assert.Equal(-10, manager.GetDevicesList(out list));
            Assert.Equal("", list);
        }

        [Fact]
        public void Session_with_patient_data_opens_binds_reads_back_and_deletes()
        {
            var session = manager.CreateCyvelixPadSession();
            // Id 17 is the one the patient data comes back with.
            var patient = session.CreatePatient(17);
            patient.Nom = "MARTIN";
            patient.Prenom = "Jeanne";
            patient.Sexe = 2;
            patient.Ville = "Lyon";
            patient.Email = "jm@example.org";
            // Only the patient form is shown, so the data read back is patient data and not a
            // medical questionnaire.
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

            // Deleting the session frees the pad. A second delete of the same session gives -48,
            // whose text is "Impossible de fermer la session.".
            Assert.Equal(0, manager.DeleteCyvelixPadSession(session.SessionGuid));
            manager.GetDevicesList(out list);
            Assert.StartsWith(Pad1 + ";Pad accueil;Salle d'attente;1;", list);
            Assert.Equal(-48, manager.DeleteCyvelixPadSession(session.SessionGuid));
        }

        [Fact]
        public void Signed_consent_and_questionnaire_come_back_with_the_patients_marks()
        {
            var session = manager.CreateCyvelixPadSession();
            var jeanne = session.CreatePatient(17);
            jeanne.Nom = "MARTIN";
            jeanne.Prenom = "Jeanne";
            jeanne.Sexe = 2;
            var paul = session.CreatePatient(18);
            paul.Nom = "DURAND";
            paul.Prenom = "Paul";
            paul.Sexe = 1;
            // Both a consent form and the second questionnaire form are shown for the two
            // patients. Paul's Sexe of 1 is what selects his questionnaire below.
            session.ShowFormConsentementEclaire();
            session.ShowFormQMedical2();
            Assert.Equal(0, session.OpenSession("Dr Durand", "Cabinet du parc", "1 rue", "des Lilas", "69000", "Lyon", "991234567"));
            Assert.Equal(0, session.BindToDevice(Pad2));

            // The PDF holds the field values as text operators plus a marker line naming the
            // signature box, its page, its position, its size, the signer and the pad.
            Assert.Equal(0, session.GetPdfPathCEclaire(17, out var path));
            Assert.Contains("ConsentementEclaire_", path);
            var pdf = System.IO.File.ReadAllText(path);
            Assert.StartsWith("%PDF-", pdf);
            Assert.Contains("(PatientNomPrenom : MARTIN Jeanne) Tj", pdf);
            Assert.Contains("%CyvelixPad signature \"Signature du patient\" page 1 at (40,720) size 200x60 by MARTIN Jeanne on {" + Pad2 + "}", pdf);
            // Fetched within the same second, the other patient's consent does not overwrite hers.
            Assert.Equal(0, session.GetPdfPathCEclaire(18, out var paulPath));
            Assert.Contains("by DURAND Paul on", System.IO.File.ReadAllText(paulPath));
            Assert.Contains("by MARTIN Jeanne on", System.IO.File.ReadAllText(path));

            // A man's questionnaire is the "H" form: found under its name, signed by him.
            Assert.Equal(0, session.GetPdfPathQMedical(18, out path));
            Assert.Contains("QuestionnaireMedical_", path);
            Assert.Contains("by DURAND Paul on", System.IO.File.ReadAllText(path));
            // -110 is returned for a document name that was never sent for this patient.
            Assert.Equal(-110, session.GetPdfFile(18, "Consentement-autre", out path));
        }

        [Fact]
        public void Consent_and_questionnaire_carry_the_practice_town()
        {
            var session = manager.CreateCyvelixPadSession();
            session.CreatePatient(17).Nom = "MARTIN";
            session.ShowFormConsentementEclaire();
            session.ShowFormQMedical();
            // No pad is bound here. The town passed as the practice's sixth argument appears as
            // Ville on the consent form and as VilleDocu on the questionnaire.
            Assert.Equal(0, session.OpenSession("Dr Durand", "Cabinet du parc", "1 rue", "des Lilas", "69000", "Lyon", "991234567"));

            Assert.Equal(0, session.GetPdfPathCEclaire(17, out var path));
            Assert.Contains("(Ville : Lyon) Tj", System.IO.File.ReadAllText(path));
            Assert.Equal(0, session.GetPdfPathQMedical(17, out path));
            Assert.Contains("(VilleDocu : Lyon) Tj", System.IO.File.ReadAllText(path));
        }

        [Fact]
        public void Own_document_comes_back_marked_per_signature_box()
        {
            var file = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(file, "%PDF-1.4 devis\n%%EOF\n");
            var session = manager.CreateCyvelixPadSession();
            var patient = session.CreatePatient(17);
            patient.Nom = "MARTIN";
            patient.Prenom = "Jeanne";
            // No pad is bound, so the signature marker below ends with an empty Guid.
            Assert.Equal(0, session.OpenSession("Dr Durand", "Cabinet du parc", "1 rue", "", "69000", "Lyon", "991234567"));
            // The arguments are patient 17, the document name and file, then page 2, position
            // (50,600), size 180x40, the box caption and a flag. The marker below shows page 2 at
            // (50,600) with size 180x40.
            Assert.Equal(0, session.SendPdfFile(17, "Devis 12", file, 2, 50, 600, 180, 40, "Bon pour accord", true));

            Assert.Equal(0, session.GetPdfFile(17, "Devis 12", out var path));
            // The file's content is kept as it was, with a newline and one marker line added for
            // the single signature box.
            Assert.Equal("%PDF-1.4 devis\n%%EOF\n\n%CyvelixPad signature \"Bon pour accord\" page 2 at (50,600) size 180x40 by MARTIN Jeanne on {" + Guid.Empty + "}\n",
                System.IO.File.ReadAllText(path));
        }

        [Fact]
        public void GetErrorMessage_gives_the_text_of_a_known_code_and_a_default_for_others()
        {
            // GetErrorMessage returns 0 for every code. A code it does not know gets the text
            // "Erreur inconnue.".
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

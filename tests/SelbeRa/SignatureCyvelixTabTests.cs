/*
 * Runs the tablet signature flow end to end against a local TabletServer that each test instance
 * starts for itself. The constructor starts the server, points the static ServerConfiguration at
 * its port and root, and writes a small PDF to a unique temp path; Dispose stops the server and
 * deletes that file. Each test adds its tablets with AddDevice before calling NewViewModel, so the
 * device list the view model picks from already holds them. xUnit runs the tests of one collection
 * one at a time, so tests in the CyvelixTab collection never overwrite the static
 * ServerConfiguration under each other.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using CyvelixTabServer;
using GalaSoft.MvvmLight.Messaging;
using JCFrameworkUILib.MessageBox;
using SelbeRa;
using SelbeRa.Managers;
using SelbeRa.Models;
using SelbeRa.ViewModels;
using Xunit;

namespace Tests.SelbeRaTests
{
    /// <summary>
    /// The tablet signature as CyvelixTabManager runs it: device list, then the window's view
    /// model sends the PDF with its zones and receives it back signed, through the stand-in
    /// tablet server on 127.0.0.1.
    /// </summary>
    [Collection("CyvelixTab")]
    public class SignatureCyvelixTabTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each fact, so each test gets its own server, and
        /// Port and Root are only read after Start.
        /// </summary>
        private readonly TabletServer _server = new TabletServer("clinipad");
        /// <summary>
        /// A new Guid per instance keeps the source PDFs of concurrent tests from sharing a path.
        /// </summary>
        private readonly string _pdf = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");

        public SignatureCyvelixTabTests()
        {
            _server.Start();
            ServerConfiguration.Protocol = "http";
            ServerConfiguration.Server = "127.0.0.1";
            ServerConfiguration.Port = _server.Port;
            ServerConfiguration.Root = _server.Root;
            // The signed-PDF test checks that the returned file begins with exactly this text.
            File.WriteAllText(_pdf, "%PDF-1.4\n1 0 obj << /Type /Page >> endobj\n%%EOF\n");
        }

        public void Dispose()
        {
            _server.Dispose();
            File.Delete(_pdf);
        }

        private SignatureCyvelixTabViewModel NewViewModel()
        {
            // The device list is fetched here, after the test's AddDevice calls; the first test
            // expects SelectedDevice to be the tablet it just added.
            DeviceManager.GetList();
            var vm = new SignatureCyvelixTabViewModel { FilenamePDF = _pdf, LastName = "Martin", FirstName = "Paul", Title = "M." };
            return vm;
        }

        [Fact]
        public async Task SignedPdfComesBackWithThePatientZone()
        {
            // The second argument marks the tablet as available; the refusal test passes false and
            // then expects no tablet to be usable.
            Guid tablet = _server.AddDevice("Tablette accueil", true);
            var vm = NewViewModel();
            Assert.Equal(tablet, vm.SelectedDevice.id);

            // Executing the command with IsPatient set records the patient zone that SendPdfAsync
            // requires before it sends anything.
            vm.SignPatientCommand.Execute(new SignatureViewModel
            {
                IsPatient = true,
                signBox = new SignatureBox { title = "Signature Patient", required = true, page = 0, left = 105, top = 32, width = 60, height = 20 }
            });

            Assert.True(await vm.SendPdfAsync());
            Assert.True(await vm.ReceivePdfAsync());

            // The signed file is the original bytes followed by one line per zone with its title,
            // page, position, size and the device Guid in braces, read here as ASCII.
            string signed = File.ReadAllText(vm.FilenamePDFSigned, Encoding.ASCII);
            Assert.StartsWith(File.ReadAllText(_pdf), signed);
            Assert.Contains("\"Signature Patient\" page 0 at (105,32) size 60x20 device {" + tablet + "}", signed);
            // The signed copy is a separate file that Dispose does not remove, so the test deletes
            // it.
            File.Delete(vm.FilenamePDFSigned);
        }

        [Fact]
        public async Task NothingIsSentWithoutThePatientZoneOrAnAvailableTablet()
        {
            _server.AddDevice("Tablette en charge", false);
            var vm = NewViewModel();
            string shown = null;
            // The view model shows its dialogs as JCDialogMessage under its TOKEN; the handler
            // keeps the content of the last one.
            Messenger.Default.Register<JCDialogMessage>(this, SignatureCyvelixTabViewModel.TOKEN, msg => shown = msg.Content);
            try
            {
                // With no patient zone drawn, the send fails on the zone check before any tablet
                // is looked at.
                Assert.False(await vm.SendPdfAsync());
                Assert.Equal("Veuillez dessiner la zone de signature du patient.", shown);

                // An empty SignatureBox is enough to pass the zone check, so the next failure can
                // only come from the single tablet being unavailable.
                vm.SignPatientCommand.Execute(new SignatureViewModel { IsPatient = true, signBox = new SignatureBox() });
                Assert.False(await vm.SendPdfAsync());
                Assert.Equal("Aucune tablette CyvelixTab disponible.", shown);
                // Session stays null, which shows that no session was opened for the refused
                // sends.
                Assert.Null(vm.Session);
            }
            finally
            {
                // Messenger.Default is static, so the handler is removed even when an assertion
                // fails, keeping it out of later tests.
                Messenger.Default.Unregister(this);
            }
        }

        [Fact]
        public void BindingAnUnknownTabletReturnsFalse()
        {
            var session = new CyvelixTabSession();
            // Creating a session needs a practice and a list of patients; a successful creation
            // yields a non-zero SessionId.
            Assert.True(session.CreateSession(new CabinetPraticien { Name = "Cabinet" }, new System.Collections.Generic.List<PatientBase> { new PatientBase { ID = "1", LastName = "Martin" } }));
            Assert.NotEqual(0u, session.SessionId);

            // A fresh Guid matches no tablet on the server, so binding fails and DeviceBind stays
            // Guid.Empty.
            Assert.False(session.BindToDevice(Guid.NewGuid()));
            Assert.Equal(Guid.Empty, session.DeviceBind);
        }
    }
}

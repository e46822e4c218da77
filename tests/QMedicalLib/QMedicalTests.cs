/*
 * Tests of the medical questionnaire view model over Btrieve files built in a new folder for each
 * test. The constructor points the Datas registry value at that folder under both the Cyvelix key
 * and Juliew.Registries.KRoot. It creates the patient files with patient 42, empty questionnaire
 * text files and a CABINET1.ini holding the free questions, and registers a console log in
 * SimpleIoc when none is registered. OpenWindow takes the view model from ViewModelLocator, runs
 * GetDataCommand and waits until loading ends. Tests drive the commands, catch dialogs through the
 * Messenger, and call ViewModelLocator.Cleanup before reopening so the new view model reads back
 * from the files.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using CalbeVo;
using CalbeVo.Diagnostic;
using CaldelixNetLib.Interop;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using JCFrameworkUILib.MessageBox;
using Microsoft.Win32;
using PeltaTro.EntitiesV3;
using QMedicalLib.Models;
using QMedicalLib.ViewModel;
using Tests.CaldelixNetLib;
using Xunit;

namespace Tests.QMedicalLibTests
{
    /// <summary>
    /// The medical questionnaire as its window runs it: the view model the locator builds on the
    /// DAL's services, over a fresh data folder named by the registry.
    /// </summary>
    [Collection("Btrieve")]
    public class QMedicalTests : IDisposable
    {
        private const string DataKey = @"SOFTWARE\Cyvelix\Cyvelix";
        private readonly string _datas;
        /// <summary>
        /// Datas values in place before the test, null when absent, returned by SetDatas and handed
        /// back to it in Dispose.
        /// </summary>
        private readonly object _previousDatas, _previousRootDatas;

        public QMedicalTests()
        {
            _datas = BtrieveFiles.NewFolder();
            _previousDatas = SetDatas(DataKey, _datas);
            _previousRootDatas = SetDatas(Juliew.Registries.KRoot, _datas);
            // The patient files (key 0 on the patient number) with patient 42, and the files of
            // the questionnaires' drug and intolerance texts (key 0 on patient, date, number).
            var patient = BtrieveFiles.Segment<InteropBtrieve.caldelixClientsData>("etCiv.numero", 4, 14, BtrieveFiles.Unique);
            BtrieveFiles.Create<InteropBtrieve.caldelixClientsData>(Path.Combine(_datas, "clients.dat"), new[] { patient });
            BtrieveFiles.Insert(Path.Combine(_datas, "clients.dat"), new InteropBtrieve.caldelixClientsData
            {
                etCiv = new InteropBtrieve.caldelixEtatCivil { numero = 42, civil = BtrieveFiles.Text("Mme", 3), nom = BtrieveFiles.Text("MARTIN", 20), prenom = BtrieveFiles.Text("Julie", 20) }
            });
            var patient2 = BtrieveFiles.Segment<InteropBtrieve.caldelixClients2Data>("etCiv.numero", 4, 14, BtrieveFiles.Unique);
            BtrieveFiles.Create<InteropBtrieve.caldelixClients2Data>(Path.Combine(_datas, "Clients2.dat"), new[] { patient2 });
            // (CaldelixFileBase creates fixed length files only, so the texts themselves, which
            // need variable length records, are not stored by these.)
            foreach (var name in new[] { "qmedica2.dat", "qintole2.dat" })
            {
                BtrieveFiles.Create<InteropBtrieve.caldelixMedicamentIntoleranceQM>(Path.Combine(_datas, name),
                    new[] { "client", "date", "numQues" }.Select(f => BtrieveFiles.Segment<InteropBtrieve.caldelixMedicamentIntoleranceQM>(f, 4, 14)).ToArray());
            }
            // Question2 and Question3 are empty, so only the first free question is set when the
            // window opens.
            File.WriteAllLines(Path.Combine(_datas, "CABINET1.ini"), new[] { "[QMEDICAL]", "Question1=Portez-vous un appareil dentaire ?", "Question2=", "Question3=" });
            // SimpleIoc.Default is process wide, so registering only when absent avoids a second
            // registration across tests.
            if (!SimpleIoc.Default.IsRegistered<ILogManager>())
                SimpleIoc.Default.Register<ILogManager>(() => new ConsoleLogManager());
        }

        public void Dispose()
        {
            // Drops the dialog and close handlers registered with this instance as recipient, so
            // messages sent in later tests do not reach them.
            Messenger.Default.Unregister(this);
            ViewModelLocator.Cleanup();
            SetDatas(DataKey, _previousDatas);
            SetDatas(Juliew.Registries.KRoot, _previousRootDatas);
            Directory.Delete(_datas, true);
        }

        /// <summary>
        /// Returns the value in place before the change, so the same method can restore it later; a
        /// null value deletes Datas instead of writing it.
        /// </summary>
        private static object SetDatas(string keyName, object value)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(keyName))
            {
                object previous = key.GetValue("Datas");
                if (value == null) key.DeleteValue("Datas", false);
                else key.SetValue("Datas", value);
                return previous;
            }
        }

        private static QMedicalViewModel OpenWindow(uint patientId)
        {
            var vm = new ViewModelLocator().QMedicalViewModel;
            vm.PatientId = patientId;
            vm.CabinetId = 1;
            vm.GetDataCommand.Execute(null);
            // Loading may end after Execute returns, so this waits up to 20 seconds for the list
            // to be set and IsBusy to clear, failing the test otherwise.
            Assert.True(SpinWait.SpinUntil(() => vm.ListeQM != null && !vm.IsBusy, 20000));
            return vm;
        }

        [Fact]
        public void Questionnaire_is_answered_saved_and_read_back()
        {
            var vm = OpenWindow(42);
            // The new folder holds no questionnaire for the patient, and Question1 is read from
            // CABINET1.ini.
            Assert.Empty(vm.ListeQM);
            Assert.Equal("Portez-vous un appareil dentaire ?", vm.Question1);

            vm.AddQMCommand.Execute(null);
            var qm = vm.NewSelectedQM;
            // The patient's first questionnaire is numbered 1.
            Assert.Equal(1u, qm.NumeroQM);
            qm.Fumeur = true;
            qm.NombreCigarettes = 10;
            qm.ProblemeSanteTexte = "Hypertension";
            qm.Reponse1 = "Non";
            string shown = null;
            // The save confirmation arrives as a dialog message under the view model's
            // QMEDICAL_TOKEN.
            Messenger.Default.Register<JCDialogMessage>(this, vm.QMEDICAL_TOKEN, m => shown = m.Content);
            vm.SaveQMCommand.Execute(null);
            Assert.Equal("Le questionnaire médical du patient a été enregistré.", shown);
            Assert.False(vm.IsUpdating);

            ViewModelLocator.Cleanup();
            var reopened = OpenWindow(42);
            var read = Assert.Single(reopened.ListeQM.OfType<NewQMedicalV3>());
            // On reopening, the only questionnaire read back is also the selected one.
            Assert.Same(read, reopened.NewSelectedQM);
            Assert.True(read.Fumeur);
            Assert.Equal(10, read.NombreCigarettes);
            Assert.Equal("Hypertension", read.ProblemeSanteTexte);
            Assert.Equal("Non", read.Reponse1);

            // A follow-up copies the answers under the next number and points at the initial one.
            reopened.SuiviQMCommand.Execute(null);
            var followUp = reopened.NewSelectedQM;
            Assert.Equal(new uint[] { 2, 1 }, new[] { followUp.NumeroQM, followUp.NumeroQMInitial });
            Assert.Equal(2, followUp.Type);
            Assert.True(followUp.Fumeur);
            Assert.Same(read, reopened.PreviousNewSelectedQM);
        }

        [Fact]
        public void Deleted_questionnaire_is_kept_but_no_longer_loaded()
        {
            var vm = OpenWindow(42);
            vm.AddQMCommand.Execute(null);
            vm.SaveQMCommand.Execute(null);
            Assert.True(vm.IsQMInListe);

            // Nothing happens until the confirmation is answered Yes.
            JCMessageBoxResult answer = JCMessageBoxResult.No;
            // The lambda captures answer, so each confirmation gets the value it holds at that
            // moment: No for the first delete, Yes for the second.
            Messenger.Default.Register<JCDialogMessage>(this, vm.QMEDICAL_TOKEN, m => m.ProcessCallback(answer));
            vm.DeleteQMCommand.Execute(null);
            Assert.Single(vm.ListeQM);
            answer = JCMessageBoxResult.Yes;
            vm.DeleteQMCommand.Execute(null);
            // After Yes the questionnaire leaves the list, and the window reopened below does not
            // load it either.
            Assert.Empty(vm.ListeQM);
            Assert.False(vm.IsQMInListe);

            ViewModelLocator.Cleanup();
            var reopened = OpenWindow(42);
            Assert.Empty(reopened.ListeQM);
            Assert.Null(reopened.SelectedQM);
        }

        [Fact]
        public void Settings_save_the_free_questions_and_the_obsolete_notice_choice()
        {
            // Preferences file in the Windows folder, written by the save; the finally block
            // deletes it after the test.
            string preferences = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "julieprf.ini");
            var vm = OpenWindow(42);
            bool? closed = null;
            // The settings dialog closes through a JCloseMessage under QMPARAM_TOKEN; closed stays
            // null if none is sent.
            Messenger.Default.Register<JCloseMessage>(this, vm.QMPARAM_TOKEN, m => closed = m.Content);
            try
            {
                vm.Question1Param = "Portez-vous un appareil dentaire ?";
                vm.Question2Param = "Avez-vous peur du dentiste ?";
                vm.Question3Param = "";
                // Saved as O under ShowObsoleteQM in the preferences file, as checked below.
                vm.IsShowObsolete = true;
                vm.SaveParamCommand.Execute(null);

                Assert.True(closed);
                Assert.Equal("Avez-vous peur du dentiste ?", vm.Question2);
                var cabinet = new CalbeVo.File.IniFile(Path.Combine(_datas, "CABINET1.ini"));
                Assert.Equal("Avez-vous peur du dentiste ?", cabinet.IniReadValue("QMEDICAL", "Question2"));
                Assert.Equal("O", new CalbeVo.File.IniFile(preferences).IniReadValue("QMEDICAL", "ShowObsoleteQM"));

                // A new questionnaire asks the saved questions.
                vm.AddQMCommand.Execute(null);
                Assert.Equal("Avez-vous peur du dentiste ?", vm.NewSelectedQM.Question2);
            }
            finally
            {
                File.Delete(preferences);
            }
        }

        [Fact]
        public void Printed_form_blanks_what_is_not_answered()
        {
            // The blank form chains the free questions: a third without a second is left out.
            var blank = new QMedicalPrintVM("Question A", "", "Question C");
            Assert.Equal(new[] { "Question A", null, null }, new[] { blank.Question1, blank.Question2, blank.Question3 });
            Assert.StartsWith("___", blank.Reponse1);
            // Unanswered counts print as short blank lines and dates as longer ones.
            Assert.Equal(new[] { "___", "___", "__________", "__________" }, new[] { blank.NombreCigarettes, blank.NombreAnneesFumeur, blank.DateDernierControl, blank.DateDernieresRegles });

            // A filled form prints the answers; zero and unset dates stay blank lines.
            var answered = new NewQMedicalV3 { NombreCigarettes = 10, DateEnregistrement = new DateTime(2026, 3, 2), Fumeur = true };
            var filled = new QMedicalPrintVM(answered);
            Assert.Equal(new[] { "10", "___", new DateTime(2026, 3, 2).ToShortDateString(), "__________" },
                new[] { filled.NombreCigarettes, filled.NombreAnneesFumeur, filled.DateEnregistrement, filled.DateDernierControl });
            Assert.True(filled.Fumeur);
            // Built from a questionnaire, the form is not an empty print.
            Assert.False(filled.IsEmptyPrint);
        }
    }
}

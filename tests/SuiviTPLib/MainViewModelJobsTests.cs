/*
 * Drives the main view model's jobs end to end on Btrieve data that SuiviTPData builds in a fresh
 * folder: associating an unmatched return line, reporting a failed dissociation, validating
 * transfers to the host, exporting one payer and forcing an invoice to cashed. Each test builds
 * the data in a using block, makes and loads a view model, then runs one command. It answers the
 * view model's prompts through handlers on the static Messenger.Default, and removes them in
 * finally so later tests never receive them. Asynchronous commands that end by reloading go
 * through RunAndWaitLoad.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldelixNetDAL;
using GalaSoft.MvvmLight.Messaging;
using JCFrameworkUILib.MessageBox;
using SuiviTPLib.Helpers;
using SuiviTPLib.Models;
using SuiviTPLib.ViewModel;
using Xunit;

namespace Tests.SuiviTPLib
{
    /// <summary>
    /// Tests in the same xUnit collection never run in parallel, which these need: SuiviTPData
    /// rewrites registry values and reinitialises the static CaldelixNetDALManager.
    /// </summary>
    [Collection("Btrieve")]
    public class MainViewModelJobsTests
    {
        private static readonly DateTime Date = new DateTime(2024, 3, 14);

        /// <summary>
        /// Invoice 123 paid by the transfer of return 1; invoice 125 still awaited; a paid line of
        /// the same return without invoice number, for the patient of invoice 125.
        /// </summary>
        private static SuiviTPData Practice()
        {
            var data = new SuiviTPData();
            data.AddFse(123, 7, "MARTIN", "LUC", "185017512345612", Date, 20.00m, 0m);
            data.AddFse(125, 9, "DUBOIS", "EVA", "290027512345678", Date, 30.00m, 0m);
            // The transfer of 32.00 equals the two paid lines added below, 20.00 + 12.00.
            data.AddRsp(1, Date.AddDays(10), 32.00m, "CPAM PARIS");
            data.AddFactureRsp(1, 0, 123, Date, "MARTIN", "LUC", "185017512345612", "P", 20.00m, 32.00m);
            // Invoice number 0 leaves this line unmatched, while its NIR, names and date equal
            // those of invoice 125, which makes 125 its one candidate.
            data.AddFactureRsp(1, 1, 0, Date, "DUBOIS", "EVA", "290027512345678", "P", 12.00m, 32.00m);
            return data;
        }

        /// <summary>
        /// Holds the arguments of one call to the host's posting handler; amounts arrive in cents,
        /// so 32.00 is 3200.
        /// </summary>
        private sealed class Posting
        {
            public int Montant;
            public string Libelle;
            public string Mutuelle;
            public List<Tuple<int, int>> Patients;
            public List<Tuple<int, string, string, int>> Ecritures;
            public int Banque;
        }

        /// <summary>
        /// Subscribes before any command runs and returns a list that fills only as the view model
        /// raises the event; accepted is what the handler returns, so false plays a host that
        /// refuses the posting.
        /// </summary>
        private static List<Posting> Postings(MainViewModel vm, bool accepted)
        {
            var postings = new List<Posting>();
            vm.OnValidateVirementEventHandler += (montant, libelle, date, mutuelle, patients, ecritures, banque) =>
            {
                postings.Add(new Posting { Montant = montant, Libelle = libelle, Mutuelle = mutuelle, Patients = patients, Ecritures = ecritures, Banque = banque });
                return accepted;
            };
            return postings;
        }

        [Fact]
        public void An_unmatched_return_line_is_listed_with_its_candidate_and_associated_on_confirmation()
        {
            using (var data = Practice())
            {
                var vm = SuiviTPData.NewViewModel();
                SuiviTPData.Load(vm);

                // Single also asserts that invoice 123's line was matched and only the numberless
                // line is left.
                var ligne = vm.ListeFactureRspNonRapproche.Single();
                Assert.Equal(0, ligne.Numero);
                Assert.Equal(12.00m, ligne.PartAMO.MontantPaye);
                var candidat = ligne.ListeFactureMatchScore.Single();
                Assert.Equal(125, candidat.Facture.Numero);
                // The score is a flag set: NIR, last name, first name and date agree, so all four
                // bits are set.
                Assert.Equal(EnumMathFacture.NumeroSS | EnumMathFacture.NomPatient | EnumMathFacture.PrenomPatient | EnumMathFacture.DateFacture, candidat.MatchScore);

                object recipient = new object();
                // Answers Yes only for invoice 125 and No for any other confirmation; the
                // recipient object lets Unregister remove just this handler.
                Messenger.Default.Register<ConfirmationAssociationMessage<JCMessageBoxResult>>(recipient, MainViewModel.SUIVITP_RSPRAPPROCHE_TOKEN,
                    m => m.Execute(m.NumeroFacture == 125 ? JCMessageBoxResult.Yes : JCMessageBoxResult.No));
                try
                {
                    // Associating reloads the data, so the test waits for IsBusy to rise and fall
                    // again before checking.
                    SuiviTPData.RunAndWaitLoad(vm, () => vm.AssociateCommand.Execute(new AssociateCommandParameterVM { FactureARapproche = ligne, FactureQuiMacth = candidat }));
                }
                finally
                {
                    Messenger.Default.Unregister(recipient);
                }

                // Reinitialising on the test folder lets the stored header be read back, proving
                // the association was written and not only shown.
                CaldelixNetDALManager.Initialize(data.Dir);
                var header = CaldelixNetDALManager.FichierSesamRepository.GetFacture(1, SuiviTPData.Cabinet, 1);
                Assert.Equal(125u, header.Facture.NumeroFacture);
                Assert.True(header.IsFactureRapproche);
                // Once associated, the line leaves the unmatched list on the reload.
                Assert.Empty(vm.ListeFactureRspNonRapproche);
            }
        }

        [Fact]
        public void A_failed_dissociation_is_reported_to_the_user()
        {
            using (Practice())
            {
                var vm = SuiviTPData.NewViewModel();
                SuiviTPData.Load(vm);
                var erreurs = new List<string>();
                object recipient = new object();
                Messenger.Default.Register<SuiviTPErrorMessage>(recipient, MainViewModel.SUIVITP_RSPRAPPROCHE_TOKEN, m => erreurs.Add(m.ErrorMessage));
                try
                {
                    // A line of return 1 that the file does not hold.
                    var ligne = new FseVM { NumeroFichier = 1, Cabinet = SuiviTPData.Cabinet, IndexFacture = 9 };
                    vm.DissociateCommand.Execute(new VirementFactureVM { Facture102 = ligne });
                }
                finally
                {
                    Messenger.Default.Unregister(recipient);
                }

                // Only the start is checked, as the message goes on past this text.
                Assert.StartsWith("Erreur sur l'annulation de l'association du rsp avec la facture", erreurs.Single());
            }
        }

        [Fact]
        public void Validating_a_selected_transfer_hands_it_to_the_host_and_marks_it_cashed()
        {
            using (Practice())
            {
                var vm = SuiviTPData.NewViewModel();
                SuiviTPData.Load(vm);
                var postings = Postings(vm, true);
                // The command handles only selected transfers; the practice has one return with
                // one transfer.
                vm.ListeVirement.Single().IsSelected = true;

                SuiviTPData.RunAndWaitLoad(vm, () => vm.ValidateVirementCommand.Execute(null));

                var posting = postings.Single();
                Assert.Equal(3200, posting.Montant);
                Assert.Equal("CPAM PARIS", posting.Mutuelle);
                Assert.Equal(1, posting.Banque);
                // Patients carries only invoice 123's record 7 with 2000; the line without an
                // invoice number has no patient to credit.
                Assert.Equal(new[] { Tuple.Create(7, 2000) }, posting.Patients);
                // Both lines of the transfer are posted, the numberless one under invoice 0 with
                // 1200, and together they make up the 3200.
                Assert.Equal(new[] { Tuple.Create(123, "MARTIN LUC", "AMO", 2000), Tuple.Create(0, "DUBOIS EVA", "AMO", 1200) }, posting.Ecritures);
                Assert.True(vm.ListeVirement.Single().VirementEncaisse);
                Assert.Equal(EnumStatutFSE.Encaisse, vm.ListeFse.Single(f => f.Numero == 123).StatutFSE);
            }
        }

        [Fact]
        public void A_transfer_the_host_refuses_stays_uncashed_and_the_user_is_told()
        {
            using (Practice())
            {
                var vm = SuiviTPData.NewViewModel();
                SuiviTPData.Load(vm);
                // The list is not needed; the handler only has to return false.
                Postings(vm, false);
                vm.ListeVirement.Single().IsSelected = true;
                var erreurs = new List<string>();
                object recipient = new object();
                // Transfer errors come on their own token, not on the association one.
                Messenger.Default.Register<SuiviTPErrorMessage>(recipient, MainViewModel.SUIVITP_VIREMENT_TOKEN, m => erreurs.Add(m.ErrorMessage));
                try
                {
                    SuiviTPData.RunAndWaitLoad(vm, () => vm.ValidateVirementCommand.Execute(null));
                }
                finally
                {
                    Messenger.Default.Unregister(recipient);
                }

                Assert.Equal("Une erreur est survenue lors de l'écriture dans la comptabilité de Cyvelix.", erreurs.Single());
                // A refused posting must not mark the transfer cashed.
                Assert.False(vm.ListeVirement.Single().VirementEncaisse);
            }
        }

        [Fact]
        public void Exporting_one_payer_leaves_the_invoices_their_other_transfers()
        {
            // Invoice 123 is paid 10.00 by each of two returns from two payers.
            using (var data = new SuiviTPData())
            {
                data.AddFse(123, 7, "MARTIN", "LUC", "185017512345612", Date, 20.00m, 0m);
                data.AddRsp(1, Date.AddDays(10), 10.00m, "CPAM PARIS");
                data.AddFactureRsp(1, 0, 123, Date, "MARTIN", "LUC", "185017512345612", "P", 10.00m, 10.00m);
                data.AddRsp(2, Date.AddDays(20), 10.00m, "MSA LYON");
                data.AddFactureRsp(2, 0, 123, Date, "MARTIN", "LUC", "185017512345612", "P", 10.00m, 10.00m);
                var vm = SuiviTPData.NewViewModel();
                SuiviTPData.Load(vm);
                var facture = vm.ListeFse.Single();
                Assert.Equal(2, facture.VirementsFacture.Count);

                // The arguments are no start or end date, the payer text "CPAM" and the folder for
                // the CSV.
                vm.ExportCommand.Execute(Tuple.Create((DateTime?)null, (DateTime?)null, "CPAM", data.Dir));

                var csv = System.IO.File.ReadAllText(System.IO.Path.Combine(data.Dir, "PartAmoAmc.csv"));
                Assert.Contains("CPAM PARIS", csv);
                Assert.DoesNotContain("MSA LYON", csv);
                // The export filters only what it writes; the invoice still lists the transfers of
                // both payers afterwards.
                Assert.Equal(new[] { "CPAM PARIS", "MSA LYON" }, facture.VirementsFacture.Select(v => v.ReferenceVirement.OrganismePayeur).OrderBy(o => o));
            }
        }

        [Fact]
        public void Forcing_an_awaited_invoice_to_cashed_posts_it_and_stores_the_forced_state()
        {
            using (var data = Practice())
            {
                var vm = SuiviTPData.NewViewModel();
                SuiviTPData.Load(vm);
                var postings = Postings(vm, true);
                var facture = vm.ListeFse.Single(f => f.Numero == 125);
                // Invoice 125 has no transfer, so it loads as awaited.
                Assert.Equal(EnumStatutFSE.EnCours, facture.StatutFSE);
                object recipient = new object();
                // The handler stands for the user's form: it fills the forced date and AMO amount
                // on the message before confirming.
                Messenger.Default.Register<ForcageComptabiliteMessage<JCMessageBoxResult>>(recipient, MainViewModel.SUIVITP_FACTURE_TOKEN, m =>
                {
                    m.FeuilleaForcee.DateForcageEncaisse = Date.AddDays(20);
                    m.FeuilleaForcee.MontantAMOForceEncaisse = 30.00m;
                    m.Execute(JCMessageBoxResult.Yes);
                });
                try
                {
                    vm.ForceEtatEncaisseCommand.Execute(facture);
                }
                finally
                {
                    Messenger.Default.Unregister(recipient);
                }

                var posting = postings.Single();
                // The forced 30.00 is posted as 3000 cents, under the manual payment label in
                // place of a payer name, for patient record 9.
                Assert.Equal(3000, posting.Montant);
                Assert.Equal("Règlement TP manuel", posting.Mutuelle);
                Assert.Equal(new[] { Tuple.Create(9, 3000) }, posting.Patients);
                Assert.Equal(new[] { Tuple.Create(125, "DUBOIS EVA", "AMO", 3000) }, posting.Ecritures);
                Assert.Equal(EnumStatutFSE.Encaisse, facture.StatutFSE);
                // Reading FSE 125 back from the test folder checks that the forced flag and amount
                // were stored.
                CaldelixNetDALManager.Initialize(data.Dir);
                var fse = CaldelixNetDALManager.FseRepository.GetFse(SuiviTPData.Cabinet, 125);
                Assert.True(fse.IsForceEtatEncaisse);
                Assert.Equal(30.00m, fse.MontantAMOForce);
            }
        }
    }
}

/*
 * Tests that loading the third-party payment follow-up view model from a seeded practice builds
 * its invoice and transfer lists and matches paid invoices to their transfer. They also check that
 * a request with a short AMC zone is left out alone, and that the busy flag clears even when a
 * registry setting is missing. Each test keeps the practice data in a using block, so the registry
 * values and the folder are restored and removed afterwards.
 */
using System;
using System.Linq;
using CalbeVo;
using Microsoft.Win32;
using SuiviTPLib.Models;
using Xunit;

namespace Tests.SuiviTPLib
{
    /// <summary>
    /// The tests of this collection run one after another, since they share registry keys and the
    /// DAL's static manager.
    /// </summary>
    [Collection("Btrieve")]
    public class MainViewModelTests
    {
        private static readonly DateTime Date = new DateTime(2024, 3, 14);

        /// <summary>
        /// Two FSE of the practitioner, one paid and one rejected by the same return, and a paid
        /// line of the return whose invoice number the practice does not have.
        /// </summary>
        private static SuiviTPData Practice()
        {
            var data = new SuiviTPData();
            data.AddFse(123, 7, "MARTIN", "LUC", "185017512345612", Date, 20.00m, 0m);
            data.AddFse(124, 8, "DUBOIS", "EVA", "290027512345678", Date, 30.00m, 0m);
            data.AddRsp(1, Date.AddDays(10), 20.00m, "CPAM PARIS");
            data.AddFactureRsp(1, 0, 123, Date, "MARTIN", "LUC", "185017512345612", "P", 20.00m, 20.00m);
            data.AddFactureRsp(1, 1, 124, Date, "DUBOIS", "EVA", "290027512345678", "R", 0m, 20.00m);
            // Invoice number 0 matches no FSE, so this paid line for the same patient must not
            // turn FSE 124 from rejected to paid.
            data.AddFactureRsp(1, 2, 0, Date, "DUBOIS", "EVA", "290027512345678", "P", 12.00m, 20.00m);
            return data;
        }

        [Fact]
        public void Loading_builds_the_invoices_and_transfers_and_matches_them()
        {
            using (Practice())
            {
                var vm = SuiviTPData.NewViewModel();

                SuiviTPData.Load(vm);

                // The list holds only the two FSE, with 124 ahead of 123.
                Assert.Equal(new[] { 124, 123 }, vm.ListeFse.Select(f => f.Numero));
                var paid = vm.ListeFse.Single(f => f.Numero == 123);
                Assert.Equal(EnumStatutFSE.Paye, paid.StatutFSE);
                Assert.Equal(20.00m, paid.MontantPaye);
                var virement = vm.ListeVirement.Single();
                Assert.Equal("CPAM PARIS", virement.ReferenceVirement.OrganismePayeur);
                Assert.Equal(20.00m, virement.ReferenceVirement.MontantVirementSigne);
                // The invoice must point to the very transfer object in ListeVirement, not an
                // equal copy.
                Assert.Same(virement.ReferenceVirement, paid.VirementsFacture.Single().ReferenceVirement);
                Assert.Equal(EnumStatutFSE.Rejete, vm.ListeFse.Single(f => f.Numero == 124).StatutFSE);
            }
        }

        [Fact]
        public void A_request_with_a_short_AMC_zone_leaves_out_only_itself()
        {
            using (var data = Practice())
            {
                data.AddDre(130, "PETIT", "ANNE", "290027512345678", Date, 15.00m, "00T");
                // Zone "0" has one character against "00T"'s three.
                data.AddDre(131, "PETIT", "ANNE", "290027512345678", Date, 15.00m, "0");
                var vm = SuiviTPData.NewViewModel();

                SuiviTPData.Load(vm);

                Assert.Equal(15.00m, vm.ListeFse.Single(f => f.Numero == 130).PartAMC.MontantDemande);
                Assert.DoesNotContain(vm.ListeFse, f => f.Numero == 131);
            }
        }

        [Fact]
        public void A_load_that_fails_on_a_missing_setting_still_ends()
        {
            using (Practice())
            {
                // The pyx tables folder is read from this key after the DRE and paper claims.
                using (var rk = Registry.LocalMachine.CreateSubKey(Juliew.Registries.KRoot))
                    rk.DeleteValue("Datas", false);
                var vm = SuiviTPData.NewViewModel();

                // Load throws after 60 seconds unless IsBusy went true then false, so reaching the
                // assert already shows the load ended.
                SuiviTPData.Load(vm);

                Assert.False(vm.IsBusy);
            }
        }
    }
}

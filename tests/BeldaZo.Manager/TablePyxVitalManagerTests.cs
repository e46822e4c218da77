/*
 * Writes small comma-separated tables into a fresh temp folder, loads them with
 * TablePyxVitalManager.InitAsync, then checks lookups of ceilings by CCAM code, of grouped acts,
 * and of insurers by their number. The second test expects a missing folder to make InitAsync
 * throw. It also expects that, once the folder exists, each table file that is absent leaves its
 * list empty while the others load.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BeldaZo.Manager;
using CalbeVo.Diagnostic;
using PeltaTro.ElviMex.AMCPyx;
using Xunit;

namespace Tests.BeldaZoManagerTests
{
    [Collection("BeldaZo.Manager")]
    public class TablePyxVitalManagerTests
    {
        [Fact]
        public async Task The_tables_are_read_and_give_ceilings_and_funds()
        {
            var dir = Path.Combine(Path.GetTempPath(), "pyx-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // Each ceiling row gives code, basket, a third field, start and end dates as
                // dd/MM/yy, and an amount in hundredths: 50000 becomes 500.0. The row with "abc"
                // has an unreadable amount, and no ceiling is expected for HBLD490.
                File.WriteAllLines(Path.Combine(dir, "Plafonds.tab"), new[]
                {
                    "HBLD036,Modere,so,01/01/20,31/12/30,50000",
                    "HBLD036,CSS,F01,01/01/20,31/12/30,43000",
                    "HBLD490,Modere,so,01/01/20,31/12/30,abc",
                    "HBLD491,Modere,so,01/01/20,31/12/21,27000",
                });
                // "PAR,1" and "PDT,0" are expected as opposable true and false. "XXX,z" is
                // expected to be dropped, since only two entries remain.
                File.WriteAllLines(Path.Combine(dir, "Table2t.tab"), new[] { "PAR,1", "PDT,0", "XXX,z" });
                // The six-character code "HBLD03" is expected to be dropped, leaving only HBLD036.
                File.WriteAllLines(Path.Combine(dir, "ActeCodeRegroupement.csv"), new[] { "HBLD036,PAM", "HBLD03,PAM" });
                File.WriteAllLines(Path.Combine(dir, "An3_421.tab"), new[]
                {
                    "Regime,Caisse,Centre,Libelle,Dest,CI",
                    "01,751,Tous,PARIS,751,01",
                    "02,031,0000,MSA HAUTE-GARONNE,031,02",
                });

                var manager = new TablePyxVitalManager(new ConsoleLogManager());
                await manager.InitAsync(dir);

                var date = new DateTime(2024, 6, 1);
                // The lookup ignores the code's case. With false, the row for the "Modere" basket
                // applies: 50000 hundredths gives 500.0.
                Assert.Equal(500.0, manager.GetCeilingByCcamCode("hbld036", false, date).Plafond);
                // With true, the "CSS" row applies: 43000 gives 430.0.
                Assert.Equal(430.0, manager.GetCeilingByCcamCode("HBLD036", true, date).Plafond);
                // No solidarity-basket ceiling for this code: the standard one applies; an expired one is not given.
                Assert.Equal(270.0, manager.GetCeilingByCcamCode("HBLD491", true, new DateTime(2021, 6, 1)).Plafond);
                // HBLD491's only row ended on 31/12/21, so on 1 June 2024 no ceiling is found.
                Assert.Null(manager.GetCeilingByCcamCode("HBLD491", false, date));
                Assert.Empty(manager.GetCeilingsByCcamCode("HBLD490"));
                Assert.Equal(new[] { true, false }, manager.ListeRegroupementOpposable.Select(x => x.Opposable));
                Assert.Equal("HBLD036", manager.ListeCodeCcamRegroupement.Single().CodeCcam);

                // The spaces in the number are ignored: regime 01, fund 751. The centre "Tous" is
                // expected to match any centre, and the long label for regime 01 carries the
                // "CPAM" prefix.
                Assert.Equal("CPAM PARIS", manager.FindOrganismeByNumero("01 751 0123").LibelleLong);
                Assert.Equal("MSA HAUTE-GARONNE", manager.FindOrganismeByNumero("02031").LibelleLong);
                // Centre 0001 differs from the table's 0000, so no insurer is found.
                Assert.Null(manager.FindOrganismeByNumero("02031 0001"));
                Assert.Null(manager.FindOrganismeByNumero("0175"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public async Task A_missing_folder_throws_and_a_missing_table_leaves_that_table_empty()
        {
            var manager = new TablePyxVitalManager(new ConsoleLogManager());
            var dir = Path.Combine(Path.GetTempPath(), "pyx-" + Guid.NewGuid().ToString("N"));

            // Assert.ThrowsAsync checks the exact type, so the folder check must throw a plain
            // Exception.
            await Assert.ThrowsAsync<Exception>(() => manager.InitAsync(dir));

            Directory.CreateDirectory(dir);
            try
            {
                File.WriteAllLines(Path.Combine(dir, "Table2t.tab"), new[] { "PAR,1" });

                // The same manager is initialised again after the failed call. Only Table2t.tab
                // exists, so only the opposable list is filled.
                await manager.InitAsync(dir);

                Assert.Empty(manager.ListePlafondCD2018);
                Assert.Empty(manager.ListeOrganisme);
                Assert.Single(manager.ListeRegroupementOpposable);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}

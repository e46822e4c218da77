/*
 * Runs the ExportSoins program as a separate process against Btrieve files that MakeData builds in
 * a fresh folder. It then checks the CSV the program leaves in the working folder and the act
 * settings it rewrites. Run passes the data folder through the CYVELIX_DATAS environment variable
 * and returns everything the program printed. The Act, Patient and Setting helpers fill the
 * fixed-width records that BtrieveFiles writes. The first test calls MakeData before Run and
 * afterwards reopens paract.dat through CaldelixNetManager, which must first be initialised on the
 * data folder; the second test gives a folder that does not exist.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using CaldelixNetLib.Btrieve;
using Tests.CaldelixNetLib;
using Xunit;
using static CaldelixNetLib.Interop.InteropBtrieve;

namespace Tests.ExportSoins
{
    /// <summary>
    /// ExportSoins.exe started as the README starts it, on Btrieve files made here through
    /// CaldelixNetLib: patients, acts in and out of December 2015, paid ('D') or not, and act settings.
    /// </summary>
    [Collection("Btrieve")]
    public class ExportSoinsTests
    {
        /// <summary>
        /// Resolved from the test output folder three levels up, so the program must have been
        /// built in Debug beside the tests.
        /// </summary>
        private static readonly string Exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
            "..", "..", "..", "ExportSoins", "bin", "Debug", "ExportSoins.exe"));

        /// <summary>
        /// Closing standard input makes any console read get end of input instead of waiting. The
        /// output is read to its end before WaitForExit so a full pipe cannot stall the child. A
        /// run longer than 60 seconds fails the test.
        /// </summary>
        private static string Run(string dataFolder, string workFolder)
        {
            var start = new ProcessStartInfo("mono", "\"" + Exe + "\"")
            {
                WorkingDirectory = workFolder,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            // MONO_IOMAP=all makes Mono match paths without regard to case or backslashes, so
            // names such as Soins.dat resolve on a case-sensitive file system.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            start.EnvironmentVariables["CYVELIX_DATAS"] = dataFolder;
            using (var p = Process.Start(start))
            {
                p.StandardInput.Close();
                var output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(60000));
                return output;
            }
        }

        private static caldelixSoinsData Act(uint client, int date, uint numSoin, char paye, int mntS, int mntPA, string cdSS) =>
            new caldelixSoinsData { client = client, date = date, numSoin = numSoin, paye = paye, mntS = mntS, mntPA = mntPA, cabin = 1, cdSS = BtrieveFiles.Text(cdSS, 5) };

        private static caldelixClientsData Patient(uint numero, string nom, string prenom) =>
            new caldelixClientsData { etCiv = new caldelixEtatCivil { numero = numero, nom = BtrieveFiles.Text(nom, 20), prenom = BtrieveFiles.Text(prenom, 20) } };

        private static caldelixParamActe Setting(ushort cabinet, string code, string cdSS, int mntA) =>
            new caldelixParamActe { cabinet = cabinet, code = BtrieveFiles.Text(code, 6), cdSS = BtrieveFiles.Text(cdSS, 5), mntA = mntA, position = 1 };

        private static void MakeData(string dir)
        {
            string soins = Path.Combine(dir, "Soins.dat"), soins2 = Path.Combine(dir, "Soins2.dat"), clients = Path.Combine(dir, "Clients.dat"), paract = Path.Combine(dir, "paract.dat");
            // Soins.dat gets two keys: client then date, and date then numSoin with both segments
            // marked Unique.
            BtrieveFiles.Create<caldelixSoinsData>(soins,
                new[] { BtrieveFiles.Segment<caldelixSoinsData>("client", 4, 14), BtrieveFiles.Segment<caldelixSoinsData>("date", 4, 1) },
                new[] { BtrieveFiles.Segment<caldelixSoinsData>("date", 4, 1, BtrieveFiles.Unique), BtrieveFiles.Segment<caldelixSoinsData>("numSoin", 4, 14, BtrieveFiles.Unique) });
            // Only the first three acts are paid ('D') and fall in December 2015: 1151212 is 'N',
            // and 1151120 and 1160115 lie outside the month. The expected amount is (mntS + mntPA)
            // / 100; for example, 1500 + 800 gives 23.
            BtrieveFiles.Insert(soins,
                Act(7, 1151205, 1, 'D', 1500, 800, "C"),
                Act(9, 1151210, 2, 'D', 3000, 0, ""),
                Act(77, 1151211, 6, 'D', 1000, 0, "C"),
                Act(7, 1151212, 3, 'N', 2300, 0, "C"),
                Act(9, 1151120, 4, 'D', 2300, 0, "C"),
                Act(7, 1160115, 5, 'D', 2300, 0, "C"));
            BtrieveFiles.Create<caldelixSoins2Data>(soins2,
                new[] { BtrieveFiles.Segment<caldelixSoins2Data>("Date", 4, 1, BtrieveFiles.Unique), BtrieveFiles.Segment<caldelixSoins2Data>("numSoin", 4, 14, BtrieveFiles.Unique) });
            // Soins2 rows match acts by date and numSoin. Act 1 has a record with no codes, act 2
            // brings HBQK002 and ADC, and act 6 has no record.
            BtrieveFiles.Insert(soins2,
                new caldelixSoins2Data { Date = 1151205, numSoin = 1 },
                new caldelixSoins2Data { Date = 1151210, numSoin = 2, CodeCCAM = BtrieveFiles.Text("HBQK002", 16), CodeRegroupe = BtrieveFiles.Text("ADC", 5) });
            BtrieveFiles.Create<caldelixClientsData>(clients,
                new[] { BtrieveFiles.Segment<caldelixClientsData>("etCiv.numero", 4, 14, BtrieveFiles.Unique) });
            BtrieveFiles.Insert(clients, Patient(7, "DUPONT", "JEAN"), Patient(9, "MARTIN", "ANNE"));
            BtrieveFiles.Create<caldelixParamActe>(paract,
                new[] { BtrieveFiles.Segment<caldelixParamActe>("cabinet", 2, 14, BtrieveFiles.Unique), BtrieveFiles.Segment<caldelixParamActe>("code", 6, 0, BtrieveFiles.Unique) });
            // Key 0 orders settings by cabinet then code, so reading it back gives (1, C), (1,
            // CD), (2, CD), all created at position 1.
            BtrieveFiles.Insert(paract, Setting(1, "CD", "CD", 0), Setting(1, "C", "C", 2300), Setting(2, "CD", "CD", 0));
        }

        [Fact]
        public void Csv_lists_the_paid_acts_of_the_range_and_cd_settings_are_corrected()
        {
            string data = BtrieveFiles.NewFolder(), work = BtrieveFiles.NewFolder();
            MakeData(data);

            var output = Run(data, work);

            Assert.Contains("Terminé.", output);
            var csv = Directory.GetFiles(work, "ExportSoins_*.csv").Single();
            // The header row is skipped. Spaces and NUL characters are trimmed from each field
            // because names and codes come from fixed-width text fields.
            var rows = File.ReadAllLines(csv).Skip(1)
                .Select(l => string.Join(";", l.Split(';').Select(f => f.Trim(' ', '\0'))))
                .ToList();
            // Columns are cabin, client, last name, first name, date, cdSS, CCAM code, grouping
            // code and amount. Act 2 has an empty cdSS, so its only codes come from Soins2.
            Assert.Equal(new[]
            {
                $"1;7;DUPONT;JEAN;{new DateTime(2015, 12, 5).ToShortDateString()};C;;;23",
                $"1;9;MARTIN;ANNE;{new DateTime(2015, 12, 10).ToShortDateString()};;HBQK002;ADC;30",
                // Patient 77 has no record and the act no second record: nothing of the act before.
                $"1;77;;;{new DateTime(2015, 12, 11).ToShortDateString()};C;;;10",
            }, rows);

            // InitBtrieve must run in the test process before a CaldelixFileBase is opened.
            global::CaldelixNetLib.CaldelixNetManager.InitBtrieve(data, null);
            using (var file = new CaldelixFileBase<caldelixParamActe>(Path.Combine(data, "paract.dat")))
            {
                Assert.Equal(0, file.Open(0));
                var setting = new caldelixParamActe();
                var positions = new System.Collections.Generic.List<ushort>();
                // BGETLW reads the first record on key 0 and BGETNXT each following one, until the
                // status stops being NO_ERROR at the end of the file.
                for (var op = CaldelixOperationEnum.BGETLW; file.Index(op, 0, ref setting) == CaldelixErrorEnum.NO_ERROR; op = CaldelixOperationEnum.BGETNXT)
                    positions.Add(setting.position);
                // The run moves both CD settings, in cabinets 1 and 2, to position 99, while the C
                // setting keeps 1.
                Assert.Equal(new ushort[] { 1, 99, 99 }, positions);
            }
        }

        [Fact]
        public void Without_a_data_folder_the_initialisation_error_is_reported()
        {
            var work = BtrieveFiles.NewFolder();
            // The data folder names a subfolder that is never created.
            var output = Run(Path.Combine(work, "missing"), work);
            Assert.Contains("Erreur initialize", output);
            // The program stops before writing any CSV.
            Assert.Empty(Directory.GetFiles(work, "*.csv"));
        }
    }
}

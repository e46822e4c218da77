/*
 * Builds fixed-width payment-return buffers and checks how RSPManager reads them, either
 * asynchronously from a list of file paths or from one buffer that holds several files end to end.
 * The tests expect each file to be named by its file name and its invoice lines to be reached
 * through GetLines. A file of a norm other than "580" or "576" is expected to be skipped, and a
 * malformed line is expected to end the read while the files parsed before it are kept.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BeldaZo.Manager;
using PeltaTro.Noemie;
using Xunit;

namespace Tests.BeldaZoManagerTests
{
    [Collection("BeldaZo.Manager")]
    public class RSPManagerTests
    {
        // A payment-return file: a 128-character header (000) carrying the norm, invoice lines
        // (102, 40 characters, level 01) and a 128-character end line (999) with its record count.
        internal static string RspFile(string norme, params string[] invoices)
        {
            var header = "000" + "CS" + "01751000000000".PadRight(14) + "PRGEMT" + "PS" + "00000123456789" + "PRGDST" + "01"
                + "000001" + "150324" + norme.PadRight(4) + "01" + "0" + "0" + "E" + "R" + new string(' ', 11) + "128" + "MOTPAS";
            // The header is padded to 128 characters, so the first invoice line starts at offset
            // 128. The malformed-line test relies on that offset.
            header = header.PadRight(128);
            var sb = new StringBuilder(header);
            foreach (var invoice in invoices)
            {
                // The invoice number is left-padded with zeros to nine digits, so "123" becomes
                // "000000123", the value the assertions compare. Each line is padded to 40
                // characters.
                sb.Append(("10201" + invoice.PadLeft(9, '0') + "000000" + "001" + "140324" + "F" + "140324" + "0" + "10").PadRight(40));
            }
            // Files of other norms put an "@" before their records.
            if (norme != "580" && norme != "576")
                sb.Append("@");
            // The record count is the number of invoices plus the header and end lines, written on
            // eight digits. Two invoices give "00000004".
            sb.Append(("999" + "CS" + "01751000000000" + "PRGEMT" + "PS" + "00000123456789" + "PRGDST" + "01"
                + "000001" + (invoices.Length + 2).ToString("00000000") + "R" + new string(' ', 18) + "001" + "00000000000" + "+" + "00000000000").PadRight(128));
            return sb.ToString();
        }

        [Fact]
        public async Task Payment_return_files_are_read_into_their_invoice_lines()
        {
            // A unique folder under the temp path keeps runs apart. The finally block deletes it
            // with everything in it.
            var dir = Path.Combine(Path.GetTempPath(), "rsp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                File.WriteAllText(Path.Combine(dir, "R001.rsp"), RspFile("580", "123", "124"));
                File.WriteAllText(Path.Combine(dir, "R002.rsp"), RspFile("576", "200"));
                // The middle path is never written. The expected count of 2 means the missing file
                // is dropped without failing the whole call.
                var files = new List<string> { Path.Combine(dir, "R001.rsp"), Path.Combine(dir, "absent.rsp"), Path.Combine(dir, "R002.rsp") };

                var result = await new RSPManager().ConvertListFilesAsync(files, CancellationToken.None);

                Assert.Equal(2, result.Count);
                // The lookup goes by file name with Single, so the test depends neither on the
                // order of the results nor on full paths.
                var first = result.Single(x => x.Name == "R001.rsp");
                Assert.Equal("580", first.Header.NormeFichier);
                Assert.Equal(new[] { "000000123", "000000124" }, first.GetLines<L102_Facture>().Select(x => x.NumeroFacture).OrderBy(x => x));
                // The invoice date "140324" is expected as day, month, two-digit year, giving 14
                // March 2024.
                Assert.Equal(new DateTime(2024, 3, 14), first.GetLines<L102_Facture>().First().DateFacture);
                Assert.Equal(EnumTypeLine.L999_FinFichier, first.EndOfFile.TypeLigne);
                Assert.Equal("000000200", result.Single(x => x.Name == "R002.rsp").GetLines<L102_Facture>().Single().NumeroFacture);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void A_file_of_another_norm_is_skipped_and_the_next_one_read()
        {
            // Norm "999" is neither 580 nor 576, so RspFile also appends "@" after its records.
            // Only the second file's invoice is expected back.
            var buffer = RspFile("999", "111") + RspFile("580", "222");

            var result = new RSPManager().Convert(buffer, "lot");

            Assert.Equal("000000222", result.Single().GetLines<L102_Facture>().Single().NumeroFacture);
        }

        [Fact]
        public void A_malformed_line_ends_the_buffer_keeping_the_files_read_before_it()
        {
            var bad = RspFile("580", "333");
            // An unknown line identifier in place of the invoice line.
            bad = bad.Substring(0, 128) + "12301" + bad.Substring(133);
            var buffer = RspFile("580", "111") + bad + RspFile("580", "222");

            var result = new RSPManager().Convert(buffer, "lot");

            // Only the first file comes back. The damaged file and the valid file after it are
            // both lost.
            Assert.Equal("000000111", result.Single().GetLines<L102_Facture>().Single().NumeroFacture);
            // A blank buffer passed to the one-argument overload gives null rather than an empty
            // list.
            Assert.Null(new RSPManager().Convert("   "));
        }
    }
}

/*
 * Builds one header line, one invoice line and one end line of a payment-return file as raw
 * fixed-width strings. It checks that each line class reads its typed properties from the right
 * offsets, and that the file finds the invoice under its header through GetLines.
 */
using System;
using System.Collections.Generic;
using PeltaTro.EntitySV;
using PeltaTro.Noemie;
using Xunit;

namespace Tests.BeldaZoModel
{
    public class NoemieLineTests
    {
        // Emitter and recipient block of the file header and end lines (offsets 3 to 48).
        private const string Exchange = "CS" + "01234011234567" + "PROG01" + "PS" + "00000123456789" + "PROG02" + "01";

        /// <summary>
        /// Lines are right-padded with spaces to their record width, 128 for the header and end
        /// lines and 40 for the invoice.
        /// </summary>
        private static string Pad(string s, int size) => s.PadRight(size);

        [Fact]
        public void RspFile_HeaderInvoiceAndEndLines_ReadTheirFields()
        {
            var header = new L000_EnteteFichier
            {
                Datas = Pad("000" + Exchange + "ID0001" + "151219" + "580 " + "02" + "0" + "0" + "E" + "R" + new string(' ', 11) + "128" + "PASSWD" + "MESSAGE", 128)
            };
            // Invoice at level 02; its creation date has month "19", read as January.
            var invoice = new L102_Facture { Datas = Pad("102" + "02" + "000012345" + "000001" + "007" + "051919" + "1" + "311219" + "0" + "10", 40) };
            var end = new L999_FinFichier
            {
                Datas = Pad("999" + Exchange + "ID0001" + "00000042" + "R" + new string(' ', 18) + "003" + "00000012550" + "N" + "00000000000", 128)
            };
            var rsp = new RspFileSV("test.rsp") { Header = header, EndOfFile = end };
            // The child list is set after the file object is built. GetLines still finds the
            // invoice, so it reads the header's children when called.
            header.Children = new List<ILineRSPBase> { invoice };

            Assert.Equal(EnumTypeLine.L000_EnteteFichier, header.TypeLigne);
            Assert.Equal("CS", header.TypeEmetteur);
            Assert.Equal("01", header.CodeRoutage);
            // The routing code and host identifier are expected from the emitter number
            // "01234011234567": its first two characters "01", then the next three "234".
            Assert.Equal("234", header.IdentifiantHote);
            Assert.Equal("580", header.NormeFichier);
            // "151219" is read as day, month, two-digit year, giving 15 December 2019.
            Assert.Equal(new DateTime(2019, 12, 15), header.DateCreationFichier);
            Assert.Equal(128, header.LongueurEnregistrement);

            Assert.Equal(2, invoice.Level);
            Assert.Equal("000012345", invoice.NumeroFacture);
            Assert.Equal(new DateTime(2019, 1, 5), invoice.DateCreationLot);
            Assert.Equal(new DateTime(2019, 12, 31), invoice.DateFacture);
            Assert.Same(invoice, Assert.Single(rsp.GetLines<L102_Facture>()));

            Assert.Equal(42, end.NombreEnregistrements);
            Assert.Equal(3, end.NombreLots);
            // The amount "00000012550" is in hundredths, giving 125.50. The signed total is
            // negative when the sign character is "N".
            Assert.Equal(125.50m, end.CumulMontantFichier);
            Assert.Equal(-125.50m, end.CumulMontantFichierSigne);
        }
    }
}

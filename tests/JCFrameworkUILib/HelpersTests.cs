/*
 * Covers two helpers. FileINI writes and reads values by section and key in an INI file.
 * CrossReferencesValidator rewrites a PDF cross-reference table whose first subsection starts at 1
 * instead of 0.
 */
using System;
using System.IO;
using System.Text;
using JCFrameworkUILib.Helpers;
using Xunit;

namespace Tests.JCFrameworkUILibTests
{
    public class FileINITests
    {
        [Fact]
        public void ValuesAreWrittenThenReadBackBySectionAndKey()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
            try
            {
                var ini = new FileINI(path);
                ini.IniWriteValue("QMEDICAL", "AncienQM", "O");
                ini.IniWriteValue("CABINET", "Nom", "Cabinet du centre");
                // The later write to AncienQM wins: it reads back as N.
                ini.IniWriteValue("QMEDICAL", "AncienQM", "N");
                ini.IniWriteValue("QMEDICAL", "Version", "2");

                var read = new FileINI(path);
                Assert.Equal("N", read.IniReadValue("QMEDICAL", "AncienQM"));
                Assert.Equal("2", read.IniReadValue("QMEDICAL", "Version"));
                // Section and key names match without regard to case. An absent key and an absent
                // file both read as an empty string.
                Assert.Equal("Cabinet du centre", read.IniReadValue("cabinet", "NOM"));
                Assert.Equal("", read.IniReadValue("QMEDICAL", "Nom"));
                Assert.Equal("", new FileINI(path + ".absent").IniReadValue("QMEDICAL", "AncienQM"));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }

    public class CrossReferencesValidatorTests
    {
        private static MemoryStream Pdf(string firstSubsection)
        {
            string head = "%PDF-1.4\n1 0 obj << /Type /Catalog >> endobj\n";
            // Two entries: the free head of the list, and object 1 at byte 9, right after the
            // nine-character "%PDF-1.4\n" line.
            string xref = "xref\n" + firstSubsection + " 2\n0000000000 65535 f\n0000000009 00000 n\n";
            // startxref holds head.Length, which is the byte offset of "xref" because ASCII uses
            // one byte per character.
            string text = head + xref + "trailer << /Root 1 0 R >>\nstartxref\n" + head.Length + "\n%%EOF\n";
            return new MemoryStream(Encoding.ASCII.GetBytes(text));
        }

        [Fact]
        public void ATableStartingAtOneIsRenumberedFromZero()
        {
            Stream repaired;
            Assert.True(CrossReferencesValidator.TryHandleInvalidCrossReferenceStartIndex(Pdf("1"), out repaired));
            // Changing "1" to "0" keeps the length, so every offset stays valid and the repaired
            // bytes equal a PDF built with 0.
            Assert.Equal(Pdf("0").ToArray(), ((MemoryStream)repaired).ToArray());

            // A table that already starts at 0 is left alone, and no stream is returned.
            Assert.False(CrossReferencesValidator.TryHandleInvalidCrossReferenceStartIndex(Pdf("0"), out repaired));
            Assert.Null(repaired);
        }
    }
}

/*
 * Checks that GroupeCollection turns a byte buffer of numbered groups into typed group objects and
 * writes them back. Buffers are either built by hand with the Group helper or produced by
 * ToByteArray, then parsed with InitFromBuffer and read through GetGroupe, GetGroupes or the
 * indexer. The cases cover unknown group numbers, groups shorter than their type's field list, the
 * long length form, texts of 128 characters or more, boolean flags and the code list of group
 * 3000.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PeltaTro.GroupeB2;
using Xunit;

namespace Tests.BeldaZoModel
{
    public class GroupeCollectionTests
    {
        // A group on the wire: number (2 bytes, big-endian), length, then each field as a length
        // byte and its text, in DataInGroupSV order.
        private static byte[] Group(ushort number, params string[] fields)
        {
            // Each field is written as its length byte and then its ASCII bytes, so "HBQK001"
            // becomes 7 followed by seven characters.
            var body = new List<byte>();
            foreach (var f in fields)
            {
                body.Add((byte)f.Length);
                body.AddRange(Encoding.ASCII.GetBytes(f));
            }
            // The number goes out high byte first, so 3000 becomes 0x0B then 0xB8; the body length
            // is cast to one byte, so this helper only builds the short length form.
            var bytes = new List<byte> { (byte)(number >> 8), (byte)number, (byte)body.Count };
            bytes.AddRange(body);
            return bytes.ToArray();
        }

        [Fact]
        public void InitFromBuffer_ReadsGroupsByNumberAndSkipsUnknownOnes()
        {
            // Group 101 gets fourteen fields: card type, serial number, the end date as
            // yyyyMMddHHmm text, then eleven empty ones, of which index 7 is set to the social
            // security number.
            var fields0101 = new[] { "0", "1234567890", "202512312359" }.Concat(Enumerable.Repeat("", 11)).ToArray();
            fields0101[7] = "1850575123456";
            // Group 999 sits between the two known groups, so the parse has to step over its body
            // by its length and still find group 3000 after it.
            byte[] buffer = Group(101, fields0101)
                .Concat(Group(999, "ignored"))
                .Concat(Group(3000, "2", "HBQK001", "HBMD002")).ToArray();

            var groupes = new GroupeCollection();
            Assert.True(groupes.InitFromBuffer(buffer));

            // Two, not three: the unknown group 999 leaves nothing in the collection.
            Assert.Equal(2, groupes.Count);
            var assure = groupes.GetGroupe<G0101_Assure>();
            Assert.Equal("0", assure.TypeCarte);
            Assert.Equal("1234567890", assure.NumeroSerieCarte);
            Assert.Equal(new DateTime(2025, 12, 31, 23, 59, 0), assure.DateFinValiditeCarte);
            Assert.Equal("1850575123456", assure.NumeroSecu);
            // CodeRegime was sent as an empty field and comes back null, not as an empty string.
            Assert.Null(assure.CodeRegime);

            var ccam = groupes.GetGroupe<G3000_Liste_Code_CCAM>();
            // The first field "2" of group 3000 is read as the count, and the next two fields fill
            // ListeActeCCAM.
            Assert.Equal(2, ccam.NombreActe);
            Assert.Equal(new[] { "HBQK001", "HBMD002" }, ccam.ListeActeCCAM);
            Assert.Equal((ushort)3000, ccam.GetNumberGroupe());
        }

        [Fact]
        public void Merge_ThenToByteArray_ReadsBackEveryGroup_LongGroupsIncluded()
        {
            // 6 fields of 49 characters make a group body of 300 bytes or so, which needs the long
            // length form (0x82, then two bytes).
            string longText = new string('A', 49);
            var assure = new G0101_Assure
            {
                TypeCarte = "0",
                DateFinValiditeCarte = new DateTime(2030, 1, 2, 3, 4, 0),
                DonneesAdminRUF1 = longText, DonneesAdminRUF2 = longText, DonneesAdminRUF3 = longText,
                DonneesRUFFamille = longText, CodeGestion = longText, CodeCentre = longText,
            };
            var situation = new G0002_SituationPS { NumeroSituation = 3, ModeExercice = "0", StatutExercice = "1" };

            // Collection initializers call Add, so each collection starts with one group.
            var first = new GroupeCollection { assure };
            var second = new GroupeCollection { situation };
            // The merged result lists the first collection's groups before the second's, which is
            // why read[0] below is the assure group.
            IGroupeCollection merged = first.Merge(second);
            byte[] bytes = merged.ToByteArray();

            // Byte 2 is the first length byte, right after the two bytes of group 101's number;
            // 0x82 there shows the long form was chosen.
            Assert.Equal(0x82, bytes[2]);
            var read = new GroupeCollection();
            Assert.True(read.InitFromBuffer(bytes));
            Assert.Equal(2, read.Count);
            // The indexer returns the base group type, so the cast relies on group 101 having been
            // parsed as G0101_Assure.
            var a = (G0101_Assure)read[0];
            Assert.Equal("0", a.TypeCarte);
            Assert.Equal(new DateTime(2030, 1, 2, 3, 4, 0), a.DateFinValiditeCarte);
            Assert.Equal(longText, a.DonneesAdminRUF1);
            Assert.Equal(longText, a.CodeCentre);
            var s = read.GetGroupe<G0002_SituationPS>();
            Assert.Equal(3, s.NumeroSituation);
            Assert.Equal("1", s.StatutExercice);
        }

        [Fact]
        public void InitFromBuffer_StopsAShortGroupAtItsEnd()
        {
            // The first group carries only its first three fields; the others must not be read
            // from the group that follows.
            byte[] buffer = Group(101, "0", "1234567890", "203001020304").Concat(Group(101, "1", "999")).ToArray();

            var groupes = new GroupeCollection();
            Assert.True(groupes.InitFromBuffer(buffer));

            var assures = groupes.GetGroupes<G0101_Assure>();
            Assert.Equal(new[] { "0", "1" }, assures.Select(a => a.TypeCarte));
            // Fields absent from a short group stay null.
            Assert.Null(assures[0].DonneesAdminRUF1);
            Assert.Equal("999", assures[1].NumeroSerieCarte);
        }

        [Fact]
        public void ToByteArray_ThenInitFromBuffer_KeepsTextOf128CharactersOrMoreAndTrueFlags()
        {
            string longText = new string('R', 200);
            // A 200-character field and a single true flag check that both the field length and
            // the flag encoding survive the round trip.
            var groupes = new GroupeCollection { new G0002_SituationPS { NumeroSituation = 1, RaisonSociale = longText, EstSignataireFacture = true } };

            var read = new GroupeCollection();
            Assert.True(read.InitFromBuffer(groupes.ToByteArray()));

            var s = read.GetGroupe<G0002_SituationPS>();
            Assert.Equal(longText, s.RaisonSociale);
            Assert.True(s.EstSignataireFacture);
            // The flag left at its default comes back false, so only the flag that was set reads
            // as true.
            Assert.False(s.EstSignataireLot);
        }

        [Fact]
        public void ToByteArray_ThenInitFromBuffer_KeepsTheCodesOfGroup3000()
        {
            // NombreActe is set by hand to match the list; the round trip checks that both come
            // back.
            var groupes = new GroupeCollection { new G3000_Liste_Code_CCAM { NombreActe = 2, ListeActeCCAM = new List<string> { "HBQK001", "HBMD002" } } };

            var read = new GroupeCollection();
            Assert.True(read.InitFromBuffer(groupes.ToByteArray()));

            var ccam = read.GetGroupe<G3000_Liste_Code_CCAM>();
            Assert.Equal(2, ccam.NombreActe);
            Assert.Equal(new[] { "HBQK001", "HBMD002" }, ccam.ListeActeCCAM);
        }
    }
}

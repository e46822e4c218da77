/*
 * Round-trips settings classes through IniFile.Serialize and Extract in a temp folder made for
 * each test. The tests cover attribute defaults, section and key lookup that ignores case,
 * unreadable numbers, and keeping the rest of an existing file. They also check that Juliew reads
 * card readers from julieprf.ini.
 */
using System;
using System.IO;
using CalbeVo;
using CalbeVo.Extensions;
using CalbeVo.File;
using Xunit;

namespace Tests.CalbeVoTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own folder, which Dispose
    /// deletes.
    /// </summary>
    public class IniSerializerTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "calbevo-ini-" + Guid.NewGuid().ToString("N"));

        public IniSerializerTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void Serialize_then_Extract_gives_the_settings_back_and_keeps_the_rest_of_the_file()
        {
            var path = Path.Combine(_dir, "fonds.ini");
            // The file already holds a comment, another section and a "Fonds" key. The assertions
            // below check that these survive serialization.
            System.IO.File.WriteAllLines(path, new[] { "; poste", "[SESAM-Vitale]", "NomRessourceLecteur=Lecteur Vitale", "[Fonds]", "Fonds=1" });
            var fonds = new CyvelixFonds
            {
                GlobalAspectBackground = 3, GlobalAspectButton = 4, GlobalAspectList = 5, Background = 12, Pictos = 7,
                Theme = "Bleu", CustomColor = "#FF0000", GloabalBackground = "a.bmp", GlobalButtons = "b.bmp", GlobalCapture = "c", GloablList = "d"
            };

            Assert.True(new IniFile(path).Serialize(fonds));
            var read = new IniFile(path).Extract<CyvelixFonds>();

            Assert.Equal(3, read.GlobalAspectBackground);
            Assert.Equal(4, read.GlobalAspectButton);
            Assert.Equal(5, read.GlobalAspectList);
            Assert.Equal(12, read.Background);
            Assert.Equal(7, read.Pictos);
            Assert.Equal("Bleu", read.Theme);
            Assert.Equal("#FF0000", read.CustomColor);
            Assert.Equal("a.bmp", read.GloabalBackground);
            Assert.Equal("d", read.GloablList);
            // The key already there is replaced, not repeated; the other section is untouched.
            Assert.Single(new IniFile(path).GetKeys("Fonds"), k => k == "Fonds");
            // The SESAM-Vitale section written before Serialize is still read back, so that
            // section was left alone.
            Assert.Equal("Lecteur Vitale", new IniFile(path).Extract<PyxCarReaderInfo>().VitaleReaderName);
        }

        [Fact]
        public void Extract_takes_the_attribute_default_for_a_missing_key_and_gives_null_for_an_unreadable_number()
        {
            var path = Path.Combine(_dir, "fonds.ini");
            // The section is in lower case, the key "model" differs from the property name Theme
            // and has spaces around "=", and Pictos has an empty value.
            System.IO.File.WriteAllLines(path, new[] { "[fonds]", "model = Vert", "Pictos=" });

            var read = new IniFile(path).Extract<CyvelixFonds>();
            Assert.Equal("Vert", read.Theme);             // section and key found whatever their case
            Assert.Equal(-1, read.Background);            // missing key
            Assert.Equal(-1, read.Pictos);                // blank value
            Assert.Equal(-1, read.GlobalAspectBackground);
            Assert.Null(read.GloablList);                 // no default given

            System.IO.File.WriteAllLines(path, new[] { "[Fonds]", "Fonds=bleu" });
            // A value that cannot be read as a number makes the whole Extract return null, not
            // just that field.
            Assert.Null(new IniFile(path).Extract<CyvelixFonds>());
        }

        [Fact]
        public void Serialize_then_Extract_keeps_a_flag_and_leaves_out_an_unset_name()
        {
            var path = Path.Combine(_dir, "julieprf.ini");

            // The file does not exist yet, so Serialize is expected to create it.
            Assert.True(new IniFile(path).Serialize(new CyvelixCarReaderInfo { IsPCSCMode = true }));
            Assert.True(new IniFile(path).Extract<CyvelixCarReaderInfo>().IsPCSCMode);

            Assert.True(new IniFile(path).Serialize(new PyxCarReaderInfo { VitaleReaderName = "Lecteur Vitale" }));
            Assert.Equal("Lecteur Vitale", new IniFile(path).Extract<PyxCarReaderInfo>().VitaleReaderName);
        }

        [Fact]
        public void Juliew_reads_the_card_readers_from_julieprf_ini()
        {
            // With no julieprf.ini in the folder, the result is null.
            Assert.Null(Juliew.GetCardReaderInfo(_dir));

            // Only the PCSC keys whose names start with "LecteurCPS" are expected as readers, in
            // file order, and "Autre" is left out.
            System.IO.File.WriteAllLines(Path.Combine(_dir, "julieprf.ini"), new[]
            {
                "[PCSC]", "ModePCSC=1", "LecteurCPS=Lecteur A", "LecteurCPS2=Lecteur B", "Autre=x",
                "[Lecteur]", "Cab1=2", "Cab2=0", "Cab3="
            });
            var info = Juliew.GetCardReaderInfo(_dir);

            Assert.True(info.IsPCSCMode);
            Assert.Equal(new[] { "LecteurCPS", "LecteurCPS2" }, info.LecteursPCSCByCab.Keys);
            Assert.Equal("Lecteur B", info.LecteursPCSCByCab["LecteurCPS2"]);
            Assert.Equal(2, info.LecteursIndexByCab.Count); // the blank Cab3 is left out
            Assert.Equal(2, info.LecteursIndexByCab["Cab1"]);
            Assert.Equal(0, info.LecteursIndexByCab["Cab2"]);
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using SchemaDentaireVectoriel;
using SchemaDentaireVectoriel.Model;
using SchemaDentaireVectoriel.UserControls;
using SchemaDentaireZoneSelector;
using Xunit;

namespace Tests.SchemaDentaireVectorielTests
{
    public class SchemaDBaseTests
    {
        [Fact]
        public void TypedTeethAndZoneStringsReadBackAsTeeth()
        {
            // A typed range and list, as the callers pass them.
            Assert.True(SchemaDBase.GetDentsFullList("13-11;21", out List<int> dents));
            Assert.Equal(new[] { 13, 12, 11, 21 }, dents);

            // A full upper jaw is reported as that jaw's zone; its zone string reads back as the
            // same 16 teeth.
            var zones = new List<SDZoneSelector.Zone>();
            Assert.True(SchemaDBase.GetZonesFromSelection(SchemaDBase.GetDentsMaxillaireListe(), ref zones));
            string zonesStr = SchemaDBase.GetZonesSelectionString(zones);
            Assert.Equal("01;", zonesStr);
            Assert.True(SchemaDBase.GetDentsFullList(zonesStr, out List<int> fromZone));
            Assert.Equal(SchemaDBase.GetDentsMaxillaireListe().OrderBy(d => d), fromZone.OrderBy(d => d));
        }

        [Fact]
        public void MalformedOrCrossJawTextIsRefused()
        {
            Assert.False(SchemaDBase.GetDentsFullList("131", out _));      // three digits
            Assert.False(SchemaDBase.GetDentsFullList("13--11", out _));   // doubled separator
            Assert.False(SchemaDBase.GetDentsFullList("13-31", out _));    // range across jaws
            Assert.False(SchemaDBase.GetDentsFullList("13-53", out _));    // range across numberings
            Assert.False(SchemaDBase.GetDentsFullList("09", out _));       // neither tooth nor zone
            // A range in the milk numbering keeps that numbering.
            Assert.True(SchemaDBase.GetDentsFullList("53-51", out List<int> lait));
            Assert.Equal(new[] { 53, 52, 51 }, lait);
        }

        [Fact]
        public void ZonesFromSelectionFollowQuadrantsAndSextants()
        {
            var zones = new List<SDZoneSelector.Zone>();
            // Quadrant 1 (18..11): one quadrant zone, and it covers the whole selection.
            var quad1 = new List<int> { 11, 12, 13, 14, 15, 16, 17, 18 };
            Assert.True(SchemaDBase.GetZonesFromSelection(quad1, ref zones));
            Assert.Equal(SDZoneSelector.Zone.QuadSupDroit, Assert.Single(zones));

            // Lower anterior sextant (33..43) plus one more tooth: zones found, but not a pure
            // union of zones.
            var sext = new List<int> { 43, 42, 41, 31, 32, 33, 34 };
            Assert.False(SchemaDBase.GetZonesFromSelection(sext, ref zones));
            Assert.Equal(SDZoneSelector.Zone.SxtFrontMan, Assert.Single(zones));

            // The granularity asked for widens one tooth to its zone.
            string q = SchemaDBase.GetZonesFromDentsSelection(new List<int> { 54 }, out List<int> full, SchemaDBase.ZoneType.Quadrant);
            Assert.Equal("10;", q);
            Assert.Equal(quad1.OrderBy(d => d), full.OrderBy(d => d));

            // Clearing a tooth's sextant removes its neighbours of that sextant only.
            var sel = new List<int> { 11, 12, 13, 14, 21 };
            SchemaDBase.ClearZoneFromDent(12, ref sel, SchemaDBase.ZoneType.Sextant);
            Assert.Equal(new[] { 14 }, sel);
        }
    }

    public class DentActeTests
    {
        [Fact]
        public void OnlyEditableCodesToggleFaces()
        {
            var dent = new Dent { Numero = 16 };
            var editable = new DentActe(dent, (ushort)CodeGraphique.COURONNE, true);
            Assert.True(editable.Editable);
            editable.UpdateFlagsFaceIndicateurs(CodeZoneDentGraphique.O);
            editable.UpdateFlagsFaceIndicateurs(CodeZoneDentGraphique.M);
            Assert.Equal((ushort)(CodeZoneDentGraphique.O | CodeZoneDentGraphique.M), editable.FlagsFaceIndicateurs);
            editable.UpdateFlagsFaceIndicateurs(CodeZoneDentGraphique.O);
            Assert.Equal((ushort)CodeZoneDentGraphique.M, editable.FlagsFaceIndicateurs);

            var fixe = new DentActe(dent, (ushort)CodeGraphique.DENTABSENTE, true);
            Assert.False(fixe.Editable);
            fixe.UpdateFlagsFaceIndicateurs(CodeZoneDentGraphique.O);
            Assert.Equal((ushort)0, fixe.FlagsFaceIndicateurs);
        }

        [Fact]
        public void FacesChosenOnACopyLeaveTheOriginalAct()
        {
            var acte = new DentActe(new Dent { Numero = 16 }, (ushort)CodeGraphique.COURONNE, true);
            acte.ActivateSelectionPartCommand.Execute(CodeZoneDentGraphique.O);
            var copy = acte.DeepCopy();
            copy.ActivateSelectionPartCommand.Execute(CodeZoneDentGraphique.M);
            Assert.Equal((ushort)CodeZoneDentGraphique.O, acte.FlagsFaceIndicateurs);
            Assert.Equal((ushort)(CodeZoneDentGraphique.O | CodeZoneDentGraphique.M), copy.FlagsFaceIndicateurs);
        }
    }
}

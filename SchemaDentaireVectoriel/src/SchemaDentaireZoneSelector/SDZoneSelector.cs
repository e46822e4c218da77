namespace SchemaDentaireZoneSelector
{
    /// <summary>
    /// Zones of the dental chart. A zone's value is its code in the tooth lists and zone strings:
    /// the jaws match Dent.Arcade (1, 2), the sextants Dent.Sextant (3 to 8) and the quadrants
    /// Dent.Quadrant (10 to 40). The names a caller uses for the same zone are aliases of it.
    /// </summary>
    public static class SDZoneSelector
    {
        public enum Zone
        {
            Indefini = -1,
            Bouche = 0,
            ALLDENTS = Bouche,
            ArcadeMax = 1,
            ArcadeMan = 2,
            SxtFrontMax = 3,
            SxtGaucheMax = 4,
            SxtDroitMax = 5,
            SxtGaucheMan = 6,
            SxtFrontMan = 7,
            SxtDroitMan = 8,
            QuadSupDroit = 10,
            QuadSupGauche = 20,
            QuadInfGauche = 30,
            QuadInfDroit = 40,
            Berceau1 = ArcadeMax,
            Berceau2 = ArcadeMan,
            Sextant_A = SxtFrontMax,
            Sextant_B = SxtGaucheMax,
            Sextant_C = SxtDroitMax,
            Sextant_D = SxtGaucheMan,
            Sextant_E = SxtFrontMan,
            Sextant_F = SxtDroitMan,
            Quadrant_1 = QuadSupDroit,
            Quadrant_2 = QuadSupGauche,
            Quadrant_3 = QuadInfGauche,
            Quadrant_4 = QuadInfDroit,
            // Numbered apart from the teeth and the other zones; they hold no tooth.
            N3 = 90,
            N4,
            N5,
            N6,
            N7,
            N8,
            N9,
            N10,
            N11,
            N12
        }

        /// <summary>
        /// The zone's code on two digits, as tooth numbers are written ("03", "10"), so a zone
        /// string reads back through SchemaDBase.GetDentsFullList.
        /// </summary>
        public static string GetZoneSelectionString(Zone zone)
        {
            return ((int)zone).ToString("00");
        }
    }
}

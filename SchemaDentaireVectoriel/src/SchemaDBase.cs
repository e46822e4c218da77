/*
 * Maps tooth numbers to dental zones and back, parses tooth-selection strings, and supplies
 * default drawing offsets for teeth on the diagram. Two fixed arrays list each arcade's tooth
 * numbers in horizontal drawing order, and two lazily built lists of Dent objects, one per arcade,
 * are shared by every lookup. Numbers above 50 are brought back into the base range by subtracting
 * 40 before they are matched against these arrays and lists. Zone lookups compare a Dent's
 * Quadrant or Sextant value with the integer value of an SDZoneSelector.Zone member, so those two
 * numbering systems must agree.
 */
using System;
using System.Collections.Generic;
using SchemaDentaireVectoriel.Model;
using System.Linq;
using SchemaDentaireZoneSelector;

namespace SchemaDentaireVectoriel
{
    public static class SchemaDBase
    {
        #region Types Publics

        /// <summary>
        /// Granularity used by ClearZoneFromDent and GetZonesFromDentsSelection: whole mouth, one
        /// arcade, a quadrant or a sextant.
        /// </summary>
        public enum ZoneType
        {
            Bouche,
            Arcade,
            Quadrant,
            Sextant
        }

        #endregion

        #region Proprietes privees

        /// <summary>
        /// Backing field for the cached maxillary list; it stays null until LDentsBaseMaxillaire is
        /// first read.
        /// </summary>
        private static List<Dent> _LDentsMaxillaire = null;
        /// <summary>
        /// Builds the maxillary Dent list on first read and returns the same instance afterwards,
        /// so Find calls elsewhere return these shared objects rather than copies.
        /// </summary>
        private static List<Dent> LDentsBaseMaxillaire
        {
            get
            {
                if (_LDentsMaxillaire == null)
                {
                    InitDentsMaxillaire();
                }

                return _LDentsMaxillaire;
            }
        }

        /// <summary>
        /// Backing field for the cached mandibular list; it stays null until LDentsBaseMandibule is
        /// first read.
        /// </summary>
        private static List<Dent> _LDentsMandibule = null;
        /// <summary>
        /// Builds the mandibular Dent list on first read and returns the same cached instance on
        /// every later read.
        /// </summary>
        private static List<Dent> LDentsBaseMandibule
        {
            get
            {
                if (_LDentsMandibule == null)
                {
                    InitDentsMandibule();
                }

                return _LDentsMandibule;
            }
        }

        #endregion

        #region Methodes Privees

        /// <summary>
        /// Creates one Dent per entry of _ArcadeMaxillaireNumeros, keeping the array order, and
        /// only Numero is set.
        /// </summary>
        private static void InitDentsMaxillaire()
        {
            _LDentsMaxillaire = new List<Dent>();
            foreach (int n in _ArcadeMaxillaireNumeros)
            {
                _LDentsMaxillaire.Add(new Dent
                {
                    Numero = n
                });
            }
        }

        /// <summary>
        /// Creates one Dent per entry of _ArcadeMandibuleNumeros, keeping the array order, and only
        /// Numero is set.
        /// </summary>
        private static void InitDentsMandibule()
        {
            _LDentsMandibule = new List<Dent>();
            foreach (int n in _ArcadeMandibuleNumeros)
            {
                _LDentsMandibule.Add(new Dent
                {
                    Numero = n
                });
            }
        }

        #endregion

        #region Methodes Publiques

        /// <summary>
        /// Returns new Dent objects with AfficheOcclusale set, built on each call and separate from
        /// the cached base list, so callers can change them freely.
        /// </summary>
        public static List<Dent> GetDentsVMMaxillaire()
        {
            var result = new List<Dent>();
            foreach (int n in _ArcadeMaxillaireNumeros)
            {
                result.Add(new Dent
                {
                    Numero = n,
                    AfficheOcclusale = true
                });
            }
            return result;
        }

        /// <summary>
        /// Mandibular counterpart of GetDentsVMMaxillaire: each call returns a fresh list of new
        /// Dent objects with AfficheOcclusale set.
        /// </summary>
        public static List<Dent> GetDentsVMMandibule()
        {
            var result = new List<Dent>();
            foreach (int n in _ArcadeMandibuleNumeros)
            {
                result.Add(new Dent
                {
                    Numero = n,
                    AfficheOcclusale = true
                });
            }
            return result;
        }

        /// <summary>
        /// Returns the index of the tooth within its arcade array, choosing the maxillary array
        /// when Arcade is 1 and the mandibular array for any other value; a number not in that
        /// array gives -1.
        /// </summary>
        public static int GetDentArcadePosition(Dent d)
        {
            return d.Arcade == 1 ? _ArcadeMaxillaireNumeros.ToList().IndexOf(d.Numero) : _ArcadeMandibuleNumeros.ToList().IndexOf(d.Numero);
        }

        /// <summary>
        /// Same lookup as the Dent overload: 16 with arcade 1 gives index 2, and 31 with arcade 2
        /// gives 8; numbers above 50 are not normalized here, so they give -1.
        /// </summary>
        public static int GetDentArcadePosition(int d, int arcade)
        {
            return arcade == 1 ? _ArcadeMaxillaireNumeros.ToList().IndexOf(d) : _ArcadeMandibuleNumeros.ToList().IndexOf(d);
        }

        /// <summary>
        /// Returns a new list holding the maxillary numbers followed by the mandibular ones, so
        /// changing it leaves the arrays untouched.
        /// </summary>
        public static List<int> GetDentsBoucheListe()
        {
            var result = new List<int>();
            result.AddRange(_ArcadeMaxillaireNumeros);
            result.AddRange(_ArcadeMandibuleNumeros);
            return result;
        }

        /// <summary>
        /// Returns a copy of the maxillary array in drawing order.
        /// </summary>
        public static List<int> GetDentsMaxillaireListe()
        {
            var result = new List<int>();
            result.AddRange(_ArcadeMaxillaireNumeros);
            return result;
        }

        /// <summary>
        /// Returns a copy of the mandibular array in drawing order.
        /// </summary>
        public static List<int> GetDentsMandibuleListe()
        {
            var result = new List<int>();
            result.AddRange(_ArcadeMandibuleNumeros);
            return result;
        }

        /// <summary>
        /// Whole-mouth and arcade zones copy the arrays directly, while sextant and quadrant zones
        /// filter the cached Dent lists. Every result keeps the array order and holds base numbers
        /// only, never values above 50.
        /// </summary>
        public static List<int> GetDentsListFromZone(SDZoneSelector.Zone zone)
        {
            var result = new List<int>();
            var dentsFromZone = new List<Dent>();

            switch (zone)
            {
                case SDZoneSelector.Zone.Bouche:
                    result.AddRange(_ArcadeMaxillaireNumeros.ToList());
                    result.AddRange(_ArcadeMandibuleNumeros.ToList());
                    break;
                case SDZoneSelector.Zone.ArcadeMax:
                    result.AddRange(_ArcadeMaxillaireNumeros.ToList());
                    break;
                case SDZoneSelector.Zone.ArcadeMan:
                    result.AddRange(_ArcadeMandibuleNumeros.ToList());
                    break;
                // Sextant zones are matched by comparing Dent.Sextant with the zone's integer
                // value, and only the arcade named by the zone is searched.
                case SDZoneSelector.Zone.SxtFrontMax:
                case SDZoneSelector.Zone.SxtGaucheMax:
                case SDZoneSelector.Zone.SxtDroitMax:
                    dentsFromZone =
                        LDentsBaseMaxillaire.Where(
                            dent => dent.Sextant == (int) zone).ToList();
                    break;
                case SDZoneSelector.Zone.SxtFrontMan:
                case SDZoneSelector.Zone.SxtGaucheMan:
                case SDZoneSelector.Zone.SxtDroitMan:
                    dentsFromZone =
                        LDentsBaseMandibule.Where(
                            dent => dent.Sextant == (int) zone).ToList();
                    break;
                // Quadrant zones are matched the same way, comparing Dent.Quadrant with the zone's
                // integer value.
                case SDZoneSelector.Zone.QuadSupDroit:
                case SDZoneSelector.Zone.QuadSupGauche:
                    dentsFromZone =
                        LDentsBaseMaxillaire.Where(dent => dent.Quadrant == (int)zone).ToList();
                    break;
                case SDZoneSelector.Zone.QuadInfDroit:
                case SDZoneSelector.Zone.QuadInfGauche:
                    dentsFromZone =
                        LDentsBaseMandibule.Where(
                            dent => dent.Quadrant == (int) zone).ToList();
                    break;
                // Zones N3 to N12, and any zone not listed here such as Indefini, leave both lists
                // empty, so the method returns an empty list.
                case SDZoneSelector.Zone.N3:
                    break;
                case SDZoneSelector.Zone.N4:
                    break;
                case SDZoneSelector.Zone.N5:
                    break;
                case SDZoneSelector.Zone.N6:
                    break;
                case SDZoneSelector.Zone.N7:
                    break;
                case SDZoneSelector.Zone.N8:
                    break;
                case SDZoneSelector.Zone.N9:
                    break;
                case SDZoneSelector.Zone.N10:
                    break;
                case SDZoneSelector.Zone.N11:
                    break;
                case SDZoneSelector.Zone.N12:
                    break;
            }

            // Only the sextant and quadrant branches fill dentsFromZone; their Dent numbers are
            // appended after anything the arcade branches already added.
            if (dentsFromZone.Count() > 0)
            {
                foreach (Dent d in dentsFromZone)
                {
                    result.Add(d.Numero);
                }
            }
            return result;
        }

        /// <summary>
        /// Removes from the selection every tooth that shares the given tooth's zone at the
        /// requested granularity. The list is changed in place, and an invalid tooth number leaves
        /// it unchanged.
        /// </summary>
        public static void ClearZoneFromDent(int dent, ref List<int> selection, ZoneType Zone)
        {
            if (!IsDentNum(dent)) return;

            // Recherche Arcade Top ou Bottom
            if (dent > 50)
            {
                dent -= 40; // Remettre sous le controle du dent positif !
            }

            Dent d = null;
            // Searches the maxillary list first and falls back to the mandibular list using the
            // normalized number.
            d = LDentsBaseMaxillaire.Find(dt => dt.Numero == dent);
            if (d == null)
            {
                d = LDentsBaseMandibule.Find(dt => dt.Numero == dent);
            }

            SDZoneSelector.Zone z = SDZoneSelector.Zone.Indefini;

            switch (Zone)
            {
                // Whole-mouth granularity needs no lookup, so the entire selection is cleared and
                // the method returns at once.
                case ZoneType.Bouche:
                    selection.Clear();
                    return;

                // The Dent's Arcade, Quadrant or Sextant value is turned into a Zone by parsing
                // its numeric text; if the parse fails, the selection is left as it was.
                case ZoneType.Arcade:
                    if (!Enum.TryParse(d.Arcade.ToString(), out z)) return;
                    break;
                case ZoneType.Quadrant:
                    if (!Enum.TryParse(d.Quadrant.ToString(), out z)) return;
                    break;
                case ZoneType.Sextant:
                    if (!Enum.TryParse(d.Sextant.ToString(), out z)) return;
                    break;
            }

            // If the zone is still Indefini, nothing is removed.
            if (z != SDZoneSelector.Zone.Indefini)
            {
                // The exclusions are base numbers, so only selection entries equal to them are
                // removed.
                List<int> exclusions = GetDentsListFromZone(z);
                selection.RemoveAll(dt => exclusions.Contains(dt));
            }
        }

        /// <summary>
        /// Builds a ";"-terminated string of the zones touched by the selection at the given
        /// granularity and fills dentsFullList with every tooth in those zones. The selection is
        /// first normalized so that numbers above 50 lose 40.
        /// </summary>
        public static string GetZonesFromDentsSelection(List<int> selection, out List<int> dentsFullList, ZoneType Zone)
        {
            dentsFullList = new List<int>();

            string result = string.Empty;
            List<SDZoneSelector.Zone> zonesd = new List<SDZoneSelector.Zone>();
            List<int> selectionAbs = new List<int>();

            //Normaliser la sélection pour travailler sur cette sytaxe
            selection.ForEach(d => selectionAbs.Add(d > 50 ? d - 40 : d));

            switch (Zone)
            {
                // Whole-mouth granularity ignores the selection and always returns the mouth zone
                // along with both full arcades.
                case ZoneType.Bouche:
                    SDZoneSelector.Zone wholeMouth = SDZoneSelector.Zone.Bouche;
                    dentsFullList = GetDentsListFromZone(wholeMouth);
                    return SDZoneSelector.GetZoneSelectionString(wholeMouth);

                case ZoneType.Arcade:
                    SDZoneSelector.Zone arcadeZone = SDZoneSelector.Zone.Indefini;

                    // Checks whether any selected tooth falls in each arcade; teeth in both
                    // arcades promote the result to the whole mouth.
                    bool avoirArcadeMax = LDentsBaseMaxillaire.Exists(dent => selectionAbs.Contains(dent.Numero));
                    bool avoirArcadeMan = LDentsBaseMandibule.Exists(dent => selectionAbs.Contains(dent.Numero));


                    if (avoirArcadeMax)
                        arcadeZone = SDZoneSelector.Zone.ArcadeMax;

                    // Running this test second lets a selection that touches both arcades replace
                    // ArcadeMax with Bouche.
                    if (avoirArcadeMan)
                        arcadeZone = avoirArcadeMax ? SDZoneSelector.Zone.Bouche : SDZoneSelector.Zone.ArcadeMan;

                    // No Dent in either arcade matched a selected number, so the code falls
                    // through to the final return with an empty string and an empty dentsFullList.
                    if (SDZoneSelector.Zone.Indefini != arcadeZone)
                    {
                        dentsFullList = GetDentsListFromZone(arcadeZone);
                        return SDZoneSelector.GetZoneSelectionString(arcadeZone);
                    }
                    break;

                case ZoneType.Quadrant:
                    // Only one Dent per quadrant is kept, deduplicated with DentQuadrantComparer,
                    // so each quadrant produces at most one zone entry.
                    var LDentsMaxillaireQuad =
                        LDentsBaseMaxillaire.Where(dent => selectionAbs.Contains(dent.Numero)).Distinct(new DentQuadrantComparer());
                    var LDentsMandibuleQuad =
                        LDentsBaseMandibule.Where(dent => selectionAbs.Contains(dent.Numero)).Distinct(new DentQuadrantComparer());

                    foreach (Dent d in LDentsMaxillaireQuad)
                    {
                        int val = d.Quadrant;
                        SDZoneSelector.Zone z;
                        if (Enum.TryParse(val.ToString(), out z))
                        {
                            zonesd.Add(z);
                        }
                    }
                    foreach (Dent d in LDentsMandibuleQuad)
                    {
                        int val = d.Quadrant;
                        SDZoneSelector.Zone z;
                        if (Enum.TryParse(val.ToString(), out z))
                        {
                            zonesd.Add(z);
                        }
                    }

                    // Each zone adds its selection string plus ";" and all of its teeth; for
                    // example, teeth in two quadrants give two entries and both quadrants' full
                    // tooth lists.
                    foreach (SDZoneSelector.Zone z in zonesd)
                    {
                        result += SDZoneSelector.GetZoneSelectionString(z) + ";";
                        dentsFullList.AddRange(GetDentsListFromZone(z));
                    }

                    return result;

                // Same steps as the quadrant branch, keyed on Sextant and deduplicated with
                // DentSextantComparer.
                case ZoneType.Sextant:
                    var LDentsMaxillaireSext =
                        LDentsBaseMaxillaire.Where(dent => selectionAbs.Contains(dent.Numero)).Distinct(new DentSextantComparer());
                    var LDentsMandibuleSext =
                        LDentsBaseMandibule.Where(dent => selectionAbs.Contains(dent.Numero)).Distinct(new DentSextantComparer());

                    foreach (Dent d in LDentsMaxillaireSext)
                    {
                        int val = d.Sextant;
                        SDZoneSelector.Zone z;
                        if (Enum.TryParse(val.ToString(), out z))
                        {
                            zonesd.Add(z);
                        }
                    }
                    foreach (Dent d in LDentsMandibuleSext)
                    {
                        int val = d.Sextant;
                        SDZoneSelector.Zone z;
                        if (Enum.TryParse(val.ToString(), out z))
                        {
                            zonesd.Add(z);
                        }
                    }

                    foreach (SDZoneSelector.Zone z in zonesd)
                    {
                        result += SDZoneSelector.GetZoneSelectionString(z) + ";";
                        dentsFullList.AddRange(GetDentsListFromZone(z));
                    }

                    return result;
            }
            // Reached only when the arcade branch finds no matching tooth.
            return string.Empty;
        }

        /// <summary>
        /// Finds the largest zones fully covered by the selection and lists them in zones. It
        /// returns true when the teeth in those zones add up to exactly the number of selected
        /// entries, and false for an empty selection.
        /// </summary>
        public static bool GetZonesFromSelection(List<int> LNumDentsSelectionnees, ref List<SDZoneSelector.Zone> zones)
        {
            zones = new List<SDZoneSelector.Zone>();
            if (LNumDentsSelectionnees.Count() == 0)
                return false;

            List<int> selectionAbs = new List<int>();
            // Numbers above 50 are brought down by 40, so 56 and 16 both count as tooth 16.
            LNumDentsSelectionnees.ForEach(d => selectionAbs.Add(d > 50 ? d - 40 : d));

            bool isSelArcadeMax = false;
            bool isSelArcadeMan = false;
            bool isSelSxtFrontMax = false;
            bool isSelSxtGaucheMax = false;
            bool isSelSxtDroitMax = false;
            bool isSelSxtFrontMan = false;
            bool isSelSxtGaucheMan = false;
            bool isSelSxtDroitMan = false;
            bool isSelQuadSupDroit = false;
            bool isSelQuadSupGauche = false;
            bool isSelQuadInfDroit = false;
            bool isSelQuadInfGauche = false;

            List<Dent> dentsMaxSelectionnees = new List<Dent>();
            List<Dent> dentsManSelectionnees = new List<Dent>();
            Dent current;

            // Size of each quadrant in the base lists, counting Dents whose Quadrant is 10, 20 in
            // the maxilla and 30, 40 in the mandible.
            int CountDentsQuadSupDroit = LDentsBaseMaxillaire.Count(d => d.Quadrant == 10);
            int CountDentsQuadSupGauche = LDentsBaseMaxillaire.Count(d => d.Quadrant == 20);
            int CountDentsQuadInfGauche = LDentsBaseMandibule.Count(d => d.Quadrant == 30);
            int CountDentsQuadInfDroit = LDentsBaseMandibule.Count(d => d.Quadrant == 40);

            // Size of each sextant in the base lists, with values 3 to 5 for the maxilla and 6 to
            // 8 for the mandible.
            int CountDentsSextantAntMax = LDentsBaseMaxillaire.Count(d => d.Sextant == 3);
            int CountDentsSextantGchMax = LDentsBaseMaxillaire.Count(d => d.Sextant == 4);
            int CountDentsSextantDrtMax = LDentsBaseMaxillaire.Count(d => d.Sextant == 5);
            int CountDentsSextantGchMan = LDentsBaseMandibule.Count(d => d.Sextant == 6);
            int CountDentsSextantAntMan = LDentsBaseMandibule.Count(d => d.Sextant == 7);
            int CountDentsSextantDrtMan = LDentsBaseMandibule.Count(d => d.Sextant == 8);

            int nbdents = 0;


            // Traiter la sélection
            foreach (int dentNum in selectionAbs)
            {
                // Each selected number is sorted into the maxillary or mandibular list; a number
                // found in neither is dropped here but still counts in selectionAbs.Count at the
                // end.
                current = LDentsBaseMaxillaire.Find(d => d.Numero == dentNum);
                if (current == null)
                {
                    //Id pas dans Maxillaire, Recherche dans Mand
                    current = LDentsBaseMandibule.Find(d => d.Numero == dentNum);
                    if (current != null)
                    {
                        dentsManSelectionnees.Add(current);
                    }
                    // The continue skips the maxillary add, whether or not the mandibular lookup
                    // found a tooth.
                    continue;
                }

                dentsMaxSelectionnees.Add(current);
            }

            //Setup analyse Zones
            isSelArcadeMax = dentsMaxSelectionnees.Count == LDentsBaseMaxillaire.Count();
            // An arcade counts as fully selected when the number of selected entries equals the
            // base list size; for the maxilla, all 16 numbers give true.
            isSelArcadeMan = dentsManSelectionnees.Count == LDentsBaseMandibule.Count();

            // A quadrant or sextant is full when every base tooth with that value is selected; an
            // arcade with no selected teeth only passes if that group is empty.
            isSelQuadSupDroit = dentsMaxSelectionnees.Count(d => d.Quadrant == 10) == CountDentsQuadSupDroit;
            isSelQuadSupGauche = dentsMaxSelectionnees.Count(d => d.Quadrant == 20) == CountDentsQuadSupGauche;
            isSelQuadInfGauche = dentsManSelectionnees.Count(d => d.Quadrant == 30) == CountDentsQuadInfGauche;
            isSelQuadInfDroit = dentsManSelectionnees.Count(d => d.Quadrant == 40) == CountDentsQuadInfDroit;

            isSelSxtFrontMax = dentsMaxSelectionnees.Count(d => d.Sextant == 3) == CountDentsSextantAntMax;
            isSelSxtGaucheMax = dentsMaxSelectionnees.Count(d => d.Sextant == 4) == CountDentsSextantGchMax;
            isSelSxtDroitMax = dentsMaxSelectionnees.Count(d => d.Sextant == 5) == CountDentsSextantDrtMax;
            isSelSxtFrontMan = dentsManSelectionnees.Count(d => d.Sextant == 7) == CountDentsSextantAntMan;
            isSelSxtGaucheMan = dentsManSelectionnees.Count(d => d.Sextant == 6) == CountDentsSextantGchMan;
            isSelSxtDroitMan = dentsManSelectionnees.Count(d => d.Sextant == 8) == CountDentsSextantDrtMan;

            // Analyser
            if (isSelArcadeMax && isSelArcadeMan)
            {
                // Selecting both full arcades gives the single Bouche zone and adds 32 teeth, so
                // the quadrant and sextant steps below are skipped for both arcades.
                zones.Add(SDZoneSelector.Zone.Bouche);
                nbdents += LDentsBaseMaxillaire.Count() + LDentsBaseMandibule.Count();
            }
            else if (isSelArcadeMax)
            {
                zones.Add(SDZoneSelector.Zone.ArcadeMax);
                nbdents += LDentsBaseMaxillaire.Count();
            }
            else if (isSelArcadeMan)
            {
                zones.Add(SDZoneSelector.Zone.ArcadeMan);
                nbdents += LDentsBaseMandibule.Count();
            }

            // retirer Arcade positif !
            if (!isSelArcadeMax)
            {
                // A full upper-right quadrant is reported as QuadSupDroit, plus SxtDroitMax if
                // sextant 5 is also full; when sextant 4 is also full, the pair SxtFrontMax and
                // SxtGaucheMax is reported instead.
                if (isSelQuadSupDroit)
                {
                    if (!isSelSxtGaucheMax)
                    {
                        zones.Add(SDZoneSelector.Zone.QuadSupDroit);
                        nbdents += CountDentsQuadSupDroit;
                        if (isSelSxtDroitMax)
                        {
                            zones.Add(SDZoneSelector.Zone.SxtDroitMax);
                            nbdents += CountDentsSextantDrtMax;
                        }
                    }
                    else
                    {
                        zones.Add(SDZoneSelector.Zone.SxtFrontMax);
                        zones.Add(SDZoneSelector.Zone.SxtGaucheMax);
                        nbdents += CountDentsSextantAntMax + CountDentsSextantGchMax;
                    }
                }
                else if (isSelQuadSupGauche)
                {
                    // A full upper-left quadrant is reported as QuadSupGauche, plus SxtFrontMax
                    // when sextant 3 is full, or as SxtGaucheMax and SxtDroitMax when sextant 4 is
                    // full.
                    if (!isSelSxtGaucheMax)
                    {
                        zones.Add(SDZoneSelector.Zone.QuadSupGauche);
                        nbdents += CountDentsQuadSupGauche;
                        if (isSelSxtFrontMax)
                        {
                            zones.Add(SDZoneSelector.Zone.SxtFrontMax);
                            nbdents += CountDentsSextantAntMax;
                        }
                    }
                    else
                    {
                        zones.Add(SDZoneSelector.Zone.SxtGaucheMax);
                        zones.Add(SDZoneSelector.Zone.SxtDroitMax);
                        nbdents += CountDentsSextantGchMax + CountDentsSextantDrtMax;
                    }
                }
                else
                {
                    // No full quadrant in this arcade, so each full maxillary sextant is listed on
                    // its own.
                    if (isSelSxtGaucheMax)
                    {
                        zones.Add(SDZoneSelector.Zone.SxtGaucheMax);
                        nbdents += CountDentsSextantGchMax;
                    }
                    if (isSelSxtDroitMax)
                    {
                        zones.Add(SDZoneSelector.Zone.SxtDroitMax);
                        nbdents += CountDentsSextantDrtMax;
                    }
                    if (isSelSxtFrontMax)
                    {
                        zones.Add(SDZoneSelector.Zone.SxtFrontMax);
                        nbdents += CountDentsSextantAntMax;
                    }
                }
            }

            // retirer Arcade negatif !
            if (!isSelArcadeMan)
            {
                // The mandibular branch follows the same pattern, with sextant 7 taking the role
                // that sextant 4 plays above when choosing between the quadrant form and the
                // sextant pair.
                if (isSelQuadInfGauche)
                {
                    if (!isSelSxtFrontMan)
                    {
                        zones.Add(SDZoneSelector.Zone.QuadInfGauche);
                        nbdents += CountDentsQuadInfGauche;
                        if (isSelSxtDroitMan)
                        {
                            zones.Add(SDZoneSelector.Zone.SxtDroitMan);
                            nbdents += CountDentsSextantDrtMan;
                        }
                    }
                    else
                    {
                        zones.Add(SDZoneSelector.Zone.SxtGaucheMan);
                        zones.Add(SDZoneSelector.Zone.SxtFrontMan);
                        nbdents += CountDentsSextantGchMan + CountDentsSextantAntMan;
                    }
                }
                else if (isSelQuadInfDroit)
                {
                    if (!isSelSxtFrontMan)
                    {
                        zones.Add(SDZoneSelector.Zone.QuadInfDroit);
                        nbdents += CountDentsQuadInfDroit;
                        if (isSelSxtGaucheMan)
                        {
                            zones.Add(SDZoneSelector.Zone.SxtGaucheMan);
                            nbdents += CountDentsSextantGchMan;
                        }
                    }
                    else
                    {
                        zones.Add(SDZoneSelector.Zone.SxtFrontMan);
                        zones.Add(SDZoneSelector.Zone.SxtDroitMan);
                        nbdents += CountDentsSextantAntMan + CountDentsSextantDrtMan;
                    }
                }
                else
                {
                    // No full mandibular quadrant, so each full sextant is listed on its own.
                    if (isSelSxtFrontMan)
                    {
                        zones.Add(SDZoneSelector.Zone.SxtFrontMan);
                        nbdents += CountDentsSextantAntMan;
                    }
                    if (isSelSxtGaucheMan)
                    {
                        zones.Add(SDZoneSelector.Zone.SxtGaucheMan);
                        nbdents += CountDentsSextantGchMan;
                    }
                    if (isSelSxtDroitMan)
                    {
                        zones.Add(SDZoneSelector.Zone.SxtDroitMan);
                        nbdents += CountDentsSextantDrtMan;
                    }
                }
            }

            // The true result depends on the count alone. Any selected tooth outside the reported
            // zones, an unknown number or a duplicate makes the totals differ, so the method
            // returns false.
            return nbdents == selectionAbs.Count;
        }

        /// <summary>
        /// Joins the selection string of each zone, each followed by ";", so the result always ends
        /// with ";" and is empty for an empty list.
        /// </summary>
        public static string GetZonesSelectionString(List<SDZoneSelector.Zone> zones)
        {
            string result = string.Empty;
            foreach (SDZoneSelector.Zone z in zones)
            {
                result += SDZoneSelector.GetZoneSelectionString(z) + ";";
            }
            return result;
        }

        /// <summary>
        /// Renvoie si un numéro est un numéro dentaire valide
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public static bool IsDentNum(int num)
        {
            // Normalizes numbers above 50 and checks the result against AbsNum in both cached
            // lists, so 56 is accepted exactly when 16 is.
            int absNum = num > 50 ? num - 40 : num;
            return
                LDentsBaseMaxillaire.Exists(d => d.AbsNum == absNum) ||
                LDentsBaseMandibule.Exists(d => d.AbsNum == absNum);
        }

        public static bool IsNumZone(int zoneID, out SDZoneSelector.Zone zone)
        {
            zone = SDZoneSelector.Zone.Indefini;
            // IsDefined must come first because Enum.TryParse accepts any numeric string, even one
            // matching no member. When it fails, the short-circuit leaves zone as Indefini.
            return Enum.IsDefined(typeof(SDZoneSelector.Zone), zoneID) && Enum.TryParse(zoneID.ToString(), out zone);
        }

        /// <summary>
        /// Expands a numeric zone ID into its base tooth numbers; an ID that is not a Zone member
        /// gives an empty list.
        /// </summary>
        public static List<int> GetDentsNumFromZoneID(int zoneID)
        {
            SDZoneSelector.Zone z = SDZoneSelector.Zone.Indefini;
            if (Enum.IsDefined(typeof(SDZoneSelector.Zone), zoneID) &&
                Enum.TryParse(zoneID.ToString(), out z))
            {
                return GetDentsListFromZone(z);
            }
            return new List<int>();
        }

        /// <summary>
        /// Each entry that is a tooth number is copied unchanged, above 50 included, while any
        /// other entry is expanded as a zone ID. A number that is neither adds nothing.
        /// </summary>
        public static List<int> GetDentsFullList(List<int> DentsNums)
        {
            List<int> result = new List<int>();

            foreach (int num in DentsNums)
            {
                if (IsDentNum(num))
                {
                    result.Add(num);
                    continue;
                }
                result.AddRange(GetDentsNumFromZoneID(num));
            }

            return result;
        }

        /// <summary>
        /// Parses a string of two-digit numbers separated by "-" or ";" into a sorted tooth list. A
        /// "-" between two teeth of the same arcade adds every tooth between them, and a number
        /// that is not a tooth is expanded as a zone. Returns false on any malformed input; an
        /// empty string returns true with an empty list.
        /// </summary>
        public static bool GetDentsFullList(string DentsStr, out List<int> DentsListe)
        {
            bool bOk = true;
            char? c_prev = null;
            int pos = 0;
            DentsListe = new List<int>();

            //Verifier si une seule dent sélectionnée
            if (DentsStr.Count() == 1) return false;

            //Extraire les numéros : si 2 chiffres de suite skip 1, sinon : num1, num2.
            List<string> DentsStrNum = new List<string>();
            // Set after a two-digit number is emitted, so a third digit in a row makes the string
            // invalid, and a separator is only accepted when it follows a complete number.
            bool isSkipNext = false;
            // First pass: for example, "11-14;21" yields the tokens "11", "-", "14", ";" and "21".
            // A digit that follows a separator starts a new number and emits nothing until its
            // second digit arrives.
            foreach (char c in DentsStr.ToCharArray().ToList())
            {
                if (!c_prev.HasValue)
                {
                    //Rien encore
                }
                else
                {
                    // Two digits in a row form a number token; the first digit of each pair emits
                    // nothing on its own.
                    if (char.IsDigit(c_prev.Value) && char.IsDigit(c))
                    {
                        if (isSkipNext == false)
                        {
                            DentsStrNum.Add(string.Format("{0}{1}", c_prev.Value, c));
                            isSkipNext = true;
                        }
                        else
                        {
                            // A third consecutive digit, as in "111", makes the whole string
                            // invalid.
                            bOk = false;
                            break;
                        }
                    }
                    else if (!char.IsDigit(c))
                    {
                        // The only separators accepted are "-" and ";", and any other character
                        // invalidates the string.
                        if (c != '-' && c != ';')
                        {
                            bOk = false;
                            break;
                        }

                        // A separator after a single digit, as in "1-", is rejected because no
                        // complete number precedes it.
                        if (!isSkipNext)
                        {
                            bOk = false;
                            break;
                        }
                        DentsStrNum.Add(string.Format("{0}", c));
                        isSkipNext = false;
                    }
                }

                c_prev = c;
                pos++;
            }

            if (!bOk) return false;

            // Verifier les num pour trous
            string prevn = null;

            // Second pass: separator tokens fail int.TryParse and only update prevn, so a "-" in
            // prevn marks the next number as the end of a range.
            for (int npos = 0; npos < DentsStrNum.Count(); npos++)
            {
                string n = DentsStrNum[npos];
                int nval;
                bool isOK = int.TryParse(n, out nval);
                bool isZone = false;


                if (isOK)
                {
                    bool isNegatif = nval > 50;
                    int dentvalue = isNegatif ? nval - 40 : nval;

                    // A number that is not a tooth is tried as a zone ID, and all of that zone's
                    // teeth are added without range handling.
                    if (!IsDentNum(dentvalue))
                    {
                        // This call treats nval as a zone ID, because IsDentNum has just rejected
                        // it as a tooth.
                        List<int> dentsnums = GetDentsFullList(new List<int> { nval });
                        if (dentsnums != null && dentsnums.Count() > 0)
                        {
                            foreach (int i in dentsnums)
                            {
                                DentsListe.Add(i);
                            }
                            isZone = true;
                        }
                        else
                        {
                            // Ce n'est pas un numéro ou une zone
                            bOk = false;
                            break;
                        }
                    }




                    if (!isZone)
                    {
                        // Vérifer qu'on ne fait pas un arcade !
                        if (prevn != null && prevn == "-")
                        {
                            // The range start is whatever entry was added last, and both ends must
                            // be on the same side of 50, so "16-53" is rejected.
                            int prevnval = DentsListe.Last();
                            bool isLastNegatif = prevnval > 50;
                            if (isNegatif != isLastNegatif)
                            {
                                bOk = false;
                                break;
                            }
                            int pdentvalue = isLastNegatif ? prevnval - 40 : prevnval;

                            // Ajouter les dents manquantes pour être en séquence. (27 -> 23, etc. )
                            bool isActivate = false;
                            bool isDone = false;
                            // Both ends must lie in the same arcade array, or the range is
                            // invalid.
                            if (_ArcadeMaxillaireNumeros.Contains(pdentvalue) && _ArcadeMaxillaireNumeros.Contains(dentvalue))
                            {
                                foreach (int d in _ArcadeMaxillaireNumeros)
                                {
                                    // The walk toggles on at the first endpoint reached in array
                                    // order and adds the teeth that follow. For "11-14", reaching
                                    // 14 switches it on, 13 and 12 are added, and reaching 11
                                    // stops it; 14 is added afterwards. Neighbours such as "11-21"
                                    // add nothing in between.
                                    if (d == dentvalue || d == pdentvalue)
                                    {
                                        isActivate = !isActivate;
                                        if (isDone)
                                            break;
                                        continue;
                                    }
                                    if (isActivate)
                                    {
                                        // Teeth inside the range get 40 added back when the
                                        // endpoints are above 50, so "56-53" adds 55 and 54.
                                        DentsListe.Add(isNegatif ? d + 40 : d);
                                        isDone = true;
                                    }
                                }
                            }
                            else if (_ArcadeMandibuleNumeros.Contains(pdentvalue) && _ArcadeMandibuleNumeros.Contains(dentvalue))
                            {
                                foreach (int d in _ArcadeMandibuleNumeros)
                                {
                                    if (d == dentvalue || d == pdentvalue)
                                    {
                                        isActivate = !isActivate;
                                        if (isDone)
                                            break;
                                        continue;
                                    }
                                    if (isActivate)
                                    {
                                        DentsListe.Add(isNegatif ? d + 40 : d);
                                        isDone = true;
                                    }
                                }
                            }
                            else
                            {
                                // Ends in different arcade arrays, as in "14-34", make the string
                                // invalid.
                                bOk = false;
                                break;
                            }
                        }

                        // Ajouter la dent
                        if (!DentsListe.Contains(nval))
                        {
                            // The number itself is added only once, even if it is repeated or
                            // already included by a range or zone.
                            DentsListe.Add(nval);
                        }
                    }
                }



                prevn = n;
            }
            // The list is sorted with DentNumComparer even when parsing stopped early, so a false
            // result can still come with a partly filled list.
            DentsListe.Sort(new DentNumComparer());
            return bOk;
        }

        /// <summary>
        /// Récupérer les coordonnées en pixels d'une dent sur le schéma basse définition.
        /// </summary>
        /// <param name="numDent">Integer Numéro de la dent. Fonctionne avec dents positives et négatives.</param>
        /// <param name="XPos">Double Position horizontale.</param>
        /// <param name="YPosTop">Double Position verticale pour maxillaire.</param>
        /// <param name="YPosBottom">Double Position verticale pour mandibule.</param>
        /// <param name="occlusales">Boolean True si dent vue occlusale. False pour dent vue vestibulaire (défaut)</param>
        public static void GetDentDefautGraphicPosition(int numDent, out double XPos, out double YPosTop, out double YPosBottom, bool occlusales = false)
        {
            // All outputs start at 0 and stay 0 for a number outside both arcades; only one of
            // YPosTop or YPosBottom is ever set.
            XPos = YPosTop = YPosBottom = 0;

            if (numDent > 50)
            {
                numDent -= 40;
            }

            // Maxillary membership is tested first, and the mandibular loop runs only when it
            // fails.
            bool bMax = _ArcadeMaxillaireNumeros.ToList().Contains(numDent);
            bool bMan = _ArcadeMandibuleNumeros.ToList().Contains(numDent);

            if (!bMax && !bMan) return;

            int i = 0;
            int x = 0;

            if (bMax)
            {
                // The X position sums the offsets of every tooth from the start of the arcade up
                // to and including the target. For 16, the offsets of 18, 17 and 16 give 28 + 40 +
                // 36 = 104, with YPosTop 26; for 47, 5 + 64 = 69, with YPosBottom 18.
                while (i != numDent)
                {
                    i = _ArcadeMaxillaireNumeros[x];
                    XPos += GetDentDefautXPosition(i);
                    x++;
                }
                YPosTop += GetDentDefautYPosition(numDent);
            }
            else
            {
                while (i != numDent)
                {
                    i = _ArcadeMandibuleNumeros[x];
                    XPos += GetDentDefautXPosition(i);
                    x++;
                }

                YPosBottom += GetDentDefautYPosition(numDent);
            }
        }

        #endregion

        #region Méthodes Privées


        #region Determination des elements relatifs à une dent sur 32

        /// <summary>
        /// Maxillary tooth numbers in horizontal drawing order. Array positions, range walks and X
        /// accumulation all depend on this order.
        /// </summary>
        private static int[] _ArcadeMaxillaireNumeros = new[] { 18, 17, 16, 15, 14, 13, 12, 11, 21, 22, 23, 24, 25, 26, 27, 28 };
        /// <summary>
        /// Mandibular tooth numbers in the same left-to-right order as the maxillary array.
        /// </summary>
        private static int[] _ArcadeMandibuleNumeros = new[] { 48, 47, 46, 45, 44, 43, 42, 41, 31, 32, 33, 34, 35, 36, 37, 38 };


        /// <summary>
        /// Returns the horizontal width that a tooth adds to the running X position, mostly 20 plus
        /// a per-tooth amount. Numbers above 50 lose 40 first, and unknown numbers give 0.
        /// </summary>
        private static int GetDentDefautXPosition(int numDent)
        {
            int start = 20;
            if (numDent > 50)
            {
                numDent -= 40;
            }
            switch (numDent)
            {
                case 18:
                    return start + 8;
                case 17:
                    return start + 20;
                case 16:
                    return start + 16;
                case 15:
                    return start + 24;
                case 14:
                    return start + 8;
                case 13:
                    return start + 10;
                case 12:
                    return start + 10;
                case 11:
                    return start + 6;
                case 21:
                    return start + 20;
                case 22:
                    return start + 21;
                case 23:
                    return start + 9;
                case 24:
                    return start + 9;
                case 25:
                    return start + 8;
                case 26:
                    return start + 7;
                case 27:
                    return start + 21;
                case 28:
                    return start + 17;
                // Tooth 48 returns a bare 5 without the base of 20, which makes it the smallest
                // step, at the start of the mandibular row.
                case 48:
                    return 5;
                case 47:
                    return start + 44;
                case 46:
                    return start + 23;
                case 45:
                    return start + 29;
                case 44:
                    return start + 9;
                case 43:
                    return start + 12;
                case 42:
                    return start + 9;
                case 41:
                    return start + 9;
                case 31:
                    return start + 4;
                case 32:
                    return start + 3;
                case 33:
                    return start + 8;
                case 34:
                    return start + 8;
                case 35:
                    return start + 10;
                case 36:
                    return start + 10;
                case 37:
                    return start + 26;
                case 38:
                    return start + 26;
                default:
                    return 0;

            }
        }

        /// <summary>
        /// Returns the vertical offset of a tooth on the default diagram. Upper teeth start from 0
        /// and lower teeth from 5, and teeth in mirror positions on left and right share a value,
        /// so 16 and 26 both give 26.
        /// </summary>
        private static int GetDentDefautYPosition(int numDent)
        {
            if (numDent > 50)
            {
                numDent -= 40;
            }
            int topStart = 0;
            int botStart = 5;
            switch (numDent)
            {
                case 18:
                case 28:
                    return topStart + 30;
                case 17:
                case 27:
                    return topStart + 24;
                case 16:
                case 26:
                    return topStart + 26;
                case 15:
                case 25:
                    return topStart + 25;
                case 14:
                case 24:
                    return topStart + 19;
                case 13:
                case 23:
                    return topStart + 0;
                case 12:
                case 22:
                    return topStart + 15;
                case 11:
                case 21:
                    return topStart + 12;
                case 38:
                case 48:
                    return botStart + 35;
                case 37:
                case 47:
                    return botStart + 13;
                case 36:
                case 46:
                    return botStart + 10;
                case 35:
                case 45:
                    return botStart + 8;
                case 34:
                case 44:
                    return botStart + 11;
                case 33:
                case 43:
                    return botStart + 4;
                case 32:
                case 42:
                    return botStart + 14;
                case 31:
                case 41:
                    return botStart + 21;
                default:
                    return 0;
            }
        }

        #endregion

        #endregion

    }
}

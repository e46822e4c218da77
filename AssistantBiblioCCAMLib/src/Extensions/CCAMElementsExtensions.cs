/*
 * Turns the CCAM_TRI XML tree into model objects and searches the resulting actes by text. Each
 * Deserialize extension fills the instance it is called on from one XElement and, apart from the
 * FamilleBase overload, returns that same instance, so callers can write new
 * X().Deserialize(element) inside LINQ projections. Parent overloads hand each matching child
 * element to a fresh child instance: Famille to SousFamille, and Acte to its criteria, decision
 * values, relations and multiplier objects. Most overloads copy their data only when the element's
 * integer ID attribute parses, and otherwise leave the instance untouched. TestActeRecherche later
 * runs over an Acte built this way and reports what matched through its ref argument.
 */
using AssistantBiblioCCAMLib.Models;
using AssistantBiblioCCAMLib.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace AssistantBiblioCCAMLib.Extensions
{
    /// <summary>
    /// Provides methods to deserialize the structure of the CCAM_TRI
    /// </summary>
    public static class CCAMElementsExtensions
    {
        /// <summary>
        /// Shared by Famille and SousFamille; when the ID attribute is missing or not an integer,
        /// nothing is assigned, so the caller sees whatever ID the instance already had.
        /// </summary>
        public static void Deserialize(this FamilleBase FamBase, XElement XFamilleBase)
        {
            int Result = -1;
            if (int.TryParse(XFamilleBase.AttributNullable("ID"), out Result))
            {
                FamBase.ID = Result;
                FamBase.Libelle1 = XFamilleBase.Attribut("Libelle1");
                FamBase.Libelle2 = XFamilleBase.Attribut("Libelle2");
                FamBase.Libelle3 = XFamilleBase.Attribut("Libelle3");
                FamBase.IconName = XFamilleBase.AttributNullable("Icone");
                FamBase.Color = XFamilleBase.AttributNullable("Couleur");
            }
        }

        /// <summary>
        /// Inner gaps are kept and only the ends are trimmed: labels "A", "" and "C" give "A  C"
        /// with two spaces, while "A", "", "" gives "A".
        /// </summary>
        public static String ConcatLibelle(this Famille Fam)
        {
            return ((Fam.Libelle1 + " " + Fam.Libelle2 + " " + Fam.Libelle3).Trim());
        }

        public static Famille Deserialize(this Famille Fam, XElement XFamille)
        {
            Deserialize(Fam as FamilleBase, XFamille);
            // The ID check gates the children, so a family whose ID did not parse keeps its
            // previous SousFamilles list instead of getting a new one.
            if (Fam.ID.HasValue)
            {
                // Descendants collects SousFamille elements at any depth below this family, not
                // only its direct children.
                Fam.SousFamilles = XFamille.Descendants("SousFamille").Select(c => new SousFamille().Deserialize(c)).ToList();
            }
            return Fam;
        }

        public static String ConcatLibelle(this SousFamille SFam)
        {
            return ((SFam.Libelle1 + " " + SFam.Libelle2 + " " + SFam.Libelle3).Trim());
        }

        public static SousFamille Deserialize(this SousFamille SFam, XElement XSousFamille)
        {
            Deserialize(SFam as FamilleBase, XSousFamille);
            if (SFam.ID.HasValue)
            {
                // Convert.ToInt32 turns a missing ActeID (null string) into 0 and throws
                // FormatException on non-numeric text.
                SFam.ActesIDs = XSousFamille.Descendants("RelationActe")
                    .Select(c => Convert.ToInt32((c.AttributNullable("ActeID")))).ToList();
            }
            return SFam;
        }

        /// <summary>
        /// Every field is filled only when the acte's ID parses; if it does not, the returned Acte
        /// is unchanged, including its lists.
        /// </summary>
        public static Acte Deserialize(this Acte Act, XElement XActe)
        {
            int Result = -1;
            if (Int32.TryParse(XActe.AttributNullable("ID"), out Result))
            {
                Act.ID = Result;
                Act.Libelle = XActe.AttributNullable("Libelle");
                Act.LibelleCourt = XActe.AttributNullable("LibelleCourt");
                Act.RelationDents = XActe.AttributBool("RelationDents");
                Act.DentsContigues = XActe.AttributBoolNullable("DentsContigues");
                Act.DentsLacteales = XActe.AttributBoolNullable("DentsLacteales");
                Act.SurSecteur = XActe.AttributBool("SurSecteur");
                Act.SurArcade = XActe.AttributBool("SurZoneArcade");
                Act.SurBouche = XActe.AttributBool("SurZoneBouche");
                Act.SurSextant = XActe.AttributBool("SurZoneSextant");
                Act.SurQuadrant = XActe.AttributBool("SurZoneQuadrant");
                Act.SeuilMinAvantZone = XActe.AttributIntNullable("SeuilMinAvantZone");
                Act.DateDebut = XActe.AttributDateNullable("DateDebut");
                Act.DateFin = XActe.AttributDateNullable("DateFin");
                // An end date equal to DateTime.MinValue is stored as DateTime.MaxValue, so that
                // range checks against DateFin treat it as having no end.
                if (Act.DateFin == DateTime.MinValue) { Act.DateFin = DateTime.MaxValue; }
                Act.EstNGAP = XActe.AttributBool("NGAP");
                Act.BubbleIt = XActe.AttributBool("BubbleIt");

                // The direct decision is read from the acte element itself, from its own
                // LibelleCCAM, CodeCCAM, IsActeRadioBitewing and PanierDeSoin children.
                Act.ActeDirect = new Decision();
                Deserialize(Act.ActeDirect, XActe);

                // Descendants also reaches criteria nested deeper in the acte, so every Critere
                // element below it becomes a CritereDecisionnel.
                Act.Criteres = XActe.Descendants("Critere")
                    .Select(c => new CritereDecisionnel().Deserialize(c)).ToList();

                Act.Decisions = XActe.Descendants("ValeurDecisionnelle")
                    .Select(c => new ValeurDecisionnelle().Deserialize(c)).ToList();

                // Unlike the Descendants calls, this path keeps only ActeComplementaire elements
                // under a Relations element that is a direct child of the acte; those inside
                // ValeurDecisionnelle elements are read by that overload instead.
                Act.ActesComplementaires = XActe.Elements("Relations").Elements("ActeComplementaire")
                    .Select(c => new RefActeComplementaire().Deserialize(c)).ToList();

                Act.ActesAssocies = XActe.Elements("Relations").Elements("ActeAssocie")
                    .Select(c => new RefActeAssocie().Deserialize(c)).ToList();

                Act.ImcompatibilitesCriteres = XActe.Descendants("Incompatibilite")
                    .Select(c => new Incompatibilite().Deserialize(c)).ToList();

                SpecialActionType Res;
                // SpecialActionText is read only when the action type parses, so the text is never
                // set without a valid type.
                if (Enum.TryParse<SpecialActionType>(XActe.AttributNullable("SpecialActionType"), out Res))
                {
                    Act.SpecialAction = Res;
                    Act.SpecialActionText = XActe.AttributNullable("SpecialActionText");
                }

                // Both optional sub-criteria stay unassigned when their element is absent.
                XElement XCritRelation = XActe.Element("CritereRelationDent");
                if (XCritRelation != null)
                {
                    Act.CritRelation = new CritereRelationDent().Deserialize(XCritRelation);
                }

                XElement XCritMultiplicateur = XActe.Element("CritereMultiplicateur");
                if (XCritMultiplicateur != null)
                {
                    Act.ActeMultiplicateur = new CritereMultiplicateur().Deserialize(XCritMultiplicateur);
                }
            }
            return Act;
        }

        /// <summary>
        /// Matches the search text against the acte's CCAM codes, its decisions' CCAM labels, its
        /// own label and its direct code, each test switchable by a flag. It returns true if any
        /// enabled test matches. On a match it creates elementRecherche when null and records in it
        /// which code or CCAM label to show.
        /// </summary>
        public static Boolean TestActeRecherche(this Acte act, String recherche, ref ElementRechercheActe elementRecherche,
            Boolean byLibelle = true, Boolean byActeDirect = true, Boolean byCodeCCAM = true, Boolean byLibelleCCAM = true)
        {
            // The search text is compared as given with each code's MinimalForm; this query is
            // deferred and is re-run by every Count() and ToList() below.
            var codeMatches = act.Decisions.Where(v => v.Acte.Code.MinimalForm().Contains(recherche));
            var testCode = byCodeCCAM ? codeMatches != null && codeMatches.Count() > 0 : false;

            var recherches = recherche.Split(' ');
            recherches.ToList().ForEach(s => s.Trim());
            String reg = String.Empty;
            // Builds an ordered word pattern: "pose couronne" gives "\bpose(.*)\bcouronne(.*)", so
            // each word must start at a word boundary and the words must appear in that order.
            recherches.ToList().ForEach(s => reg += "\\b" + System.Text.RegularExpressions.Regex.Escape(s) + "(.*)");

            Boolean testLibelleCCAM = false;
            IEnumerable<ValeurDecisionnelle> libelleCCAMMatches = null;
            String matchingLCCAM = String.Empty;
            if (byLibelleCCAM)
            {
                // The lambda saves the first matching decision as "Code : Libelle" into
                // matchingLCCAM. Because the query is deferred, that happens during the Count()
                // call below; the later Count() and First() re-run it, but the text is already set
                // and stays the first match.
                libelleCCAMMatches = act.Decisions.Where(v =>
                {
                    var res = System.Text.RegularExpressions.Regex.Match(v.Acte.Libelle.MinimalForm().RemoveDiacritics(), reg);
                    if (res.Success && String.IsNullOrWhiteSpace(matchingLCCAM))
                    {
                        matchingLCCAM = v.Acte.Code + " : " + v.Acte.Libelle;// The matching CCAM Label is the first matching result (reduce to first code)
                    }
                    return res.Success;
                }
                );
                testLibelleCCAM = libelleCCAMMatches.Count() > 0;
            }

            var testLibelle = byLibelle ? System.Text.RegularExpressions.Regex.Match(act.Libelle.MinimalForm().RemoveDiacritics(), reg).Success : false;
            // The direct code is checked with the same word pattern as the labels, and only when
            // ActeDirect exists.
            var testActDirect = byActeDirect ? act.ActeDirect != null && System.Text.RegularExpressions.Regex.Match(act.ActeDirect.Code.MinimalForm().RemoveDiacritics(), reg).Success : false;
            var isMatch = testCode || testLibelleCCAM || testLibelle || testActDirect;
            if (isMatch)
            {
                // Store elements to display
                if (elementRecherche == null) { elementRecherche = new ElementRechercheActe(); }
                // When the acte's own label matches, nothing is stored beyond creating
                // elementRecherche, because the label alone is enough to show.
                if (!testLibelle)
                {
                    // A single code match takes priority and returns at once, so CompLibelle is
                    // not set in that case. With several code matches and no CCAM label match,
                    // nothing is stored.
                    if (testCode && codeMatches.Count() == 1)
                    {
                        elementRecherche.ActeDirect = codeMatches.ToList().First().Acte.Code;
                        return isMatch;
                    }
                    else if (testLibelleCCAM)
                    {
                        elementRecherche.CompLibelle = matchingLCCAM.ToString();
                        // The matched CCAM label is always shown, but a direct code is chosen only
                        // when exactly one decision label matched.
                        if (libelleCCAMMatches.Count() == 1)
                        {
                            var decision = libelleCCAMMatches.First();
                            elementRecherche.ActeDirect = decision.Acte.Code;
                        }
                    }
                }
            }

            return isMatch;
        }

        public static RefActeComplementaire Deserialize(this RefActeComplementaire ActeC, XElement XActeC)
        {
            int Result = -1;
            if (Int32.TryParse(XActeC.AttributNullable("ActeID"), out Result))
            {
                ActeC.ActeID = Result;
                // Descendants picks up Exclusion and Precision elements at any depth under this
                // reference; each contributes its CodeCCAM attribute.
                ActeC.ExclusionCodesCCAM = XActeC.Descendants("Exclusion").Select(c => c.Attribut("CodeCCAM")).ToList();
                ActeC.PrecisionCodesCCAM = XActeC.Descendants("Precision").Select(c => c.Attribut("CodeCCAM")).ToList();
            }
            return ActeC;
        }

        public static RefActeAssocie Deserialize(this RefActeAssocie ActeC, XElement XActeC)
        {
            int Result = -1;
            if (Int32.TryParse(XActeC.AttributNullable("ActeID"), out Result))
            {
                ActeC.ActeID = Result;
                AssociationType type;
                // Type keeps its previous value when AssociationType is missing or not a member of
                // the enum.
                if (Enum.TryParse<AssociationType>(XActeC.AttributNullable("AssociationType"), out type))
                {
                    ActeC.Type = type;
                }
                ActeC.PrecisionCodesCCAM = XActeC.Descendants("Precision").Select(c => c.Attribut("CodeCCAM")).ToList();
                ActeC.ExclusionCodesCCAM = XActeC.Descendants("Exclusion").Select(c => c.Attribut("CodeCCAM")).ToList();
            }
            return ActeC;
        }

        public static Incompatibilite Deserialize(this Incompatibilite ICrit, XElement XICrit)
        {
            int CritID = -1;
            int RefCritID = -1;
            // Both IDs must parse; if either fails, no field is set.
            if (Int32.TryParse(XICrit.AttributNullable("CritereID"), out CritID) && Int32.TryParse(XICrit.AttributNullable("RefCritereID"), out RefCritID))
            {
                ICrit.CritereID = CritID;
                ICrit.RefCritereID = RefCritID;
                // Each RefValeur's text must be an integer, or Convert.ToInt32 throws.
                ICrit.RefValeurs = XICrit.Descendants("RefValeur").Select(v => Convert.ToInt32(v.Value)).ToList();
            }
            return ICrit;
        }

        public static CritereDecisionnel Deserialize(this CritereDecisionnel Crit, XElement XCritere)
        {
            int CritID = -1;
            if (Int32.TryParse(XCritere.AttributNullable("ID"), out CritID))
            {
                Crit.ID = CritID;
                CritereType Res;
                if (Enum.TryParse<CritereType>(XCritere.Attribut("CritereType"), out Res))
                {
                    Crit.Type = Res;
                }
                Crit.Libelle = XCritere.Attribut("Libelle");
                Crit.ValeurMin = XCritere.ElementIntNullable("ValeurMin");
                Crit.ValeurMax = XCritere.ElementIntNullable("ValeurMax");
                // The material is reset to Aucun before parsing, so an unparsable CritereMateriau
                // gives Aucun rather than a stale value, whereas Type is left as it was.
                Crit.CritereMaterial = CritereMaterial.Aucun;
                CritereMaterial val;
                if (Enum.TryParse<CritereMaterial>(XCritere.Attribut("CritereMateriau"), out val))
                {
                    Crit.CritereMaterial = val;
                }
                // Crit.ID was assigned just above, so each possible value records this criterion
                // as its parent.
                Crit.Valeurs = XCritere.Descendants("CriterePossibleValeur").Select(c => new CriterePossibleValeur().Deserialize(c, Crit.ID)).ToList();
                Crit.RelationsValeurs = XCritere.Descendants("CritereValeursRelation").Select(v => new RelationValeurs().Deserialize(v)).ToList();
                Crit.Defaut = XCritere.ElementIntNullable("ValeurDefaut");

            }
            return Crit;
        }

        public static RelationValeurs Deserialize(this RelationValeurs RelationV, XElement XRelV)
        {
            // No ID guard here: ValID and every RefValeur text are converted directly.
            RelationV.IDValeur = XRelV.AttributInt("ValID");
            RelationV.RefValeurs = XRelV.Descendants("RefValeur").Select(c => Convert.ToInt32(c.Value)).ToList();
            return RelationV;
        }

        public static CriterePossibleValeur Deserialize(this CriterePossibleValeur CritVal, XElement XVal, int ParentID)
        {
            int ValID = -1;
            if (Int32.TryParse(XVal.AttributNullable("ID"), out ValID))
            {
                // ParentCritereID is set only together with a parsed ID, so a value without one
                // keeps no parent link.
                CritVal.ParentCritereID = ParentID;
                CritVal.IDValeur = ValID;
                CritVal.Valeur = XVal.Attribut("Valeur");
            }
            return CritVal;
        }

        /// <summary>
        /// Critère des relations entre les valeurs de critère et les dents
        /// <see cref="CritereRelationDent"/>
        /// </summary>
        public static CritereRelationDent Deserialize(this CritereRelationDent Relation, XElement XRel)
        {
            Relation.CritereID = XRel.AttributInt("CritereID");
            // Each CritereValeurRelationDent maps one criterion value to the tooth numbers listed
            // in its DentNumero children.
            Relation.Valeurs = XRel.Descendants("CritereValeurRelationDent").Select(c => new CritereValeurRelationDent().Deserialize(c)).ToList();
            return Relation;
        }
        public static CritereValeurRelationDent Deserialize(this CritereValeurRelationDent RelationV, XElement XRelV)
        {
            RelationV.CritereValeur = XRelV.AttributInt("CritereValeur");
            // DentNumero text is converted with Convert.ToInt32, so a non-numeric entry throws.
            RelationV.DentsNumeros = XRelV.Descendants("DentNumero").Select(c => Convert.ToInt32(c.Value)).ToList();
            return RelationV;
        }

        /// <summary>
        /// Critère du multiplicateur en fonction des différentes valeurs de critères et des dents
        /// </summary>
        public static CritereMultiplicateur Deserialize(this CritereMultiplicateur M, XElement Xm)
        {
            M.CritereID = Xm.AttributInt("CritereID");
            // Each child pairs a criterion value with a multiplier and the teeth it applies to.
            M.Valeurs = Xm.Descendants("CritereValeurMultiplicateur").Select(c => new CritereValeurMultiplicateur().Deserialize(c)).ToList();
            return M;
        }
        public static CritereValeurMultiplicateur Deserialize(this CritereValeurMultiplicateur mV, XElement Xm)
        {
            mV.CritereValeur = Xm.AttributInt("CritereValeur");
            XElement X_mV = Xm.Element("ValeurMultiplicateur");
            int val_mV = -1;
            // ValMultiplicateur is set only when a ValeurMultiplicateur child exists and its text
            // parses, and otherwise keeps its current value.
            if (X_mV != null
                && Int32.TryParse(X_mV.Value.ToString(), out val_mV))
            {
                mV.ValMultiplicateur = val_mV;
            }
            mV.DentsNumeros = Xm.Descendants("DentNumero").Select(c => Convert.ToInt32(c.Value)).ToList();
            return mV;
        }

        public static ValeurDecisionnelle Deserialize(this ValeurDecisionnelle Val, XElement XVal)
        {
            Val.Acte = new Decision();
            // The first Decision element below the value supplies its CCAM code and label; First()
            // throws InvalidOperationException if there is none.
            Deserialize(Val.Acte, XVal.Descendants("Decision").First());
            Val.Conditions = XVal.Descendants("Condition").Select(c => new Condition().Deserialize(c)).ToList();
            // These lists use Descendants, so relations at any depth under the decision value are
            // collected.
            Val.ActesComplementaires = XVal.Descendants("ActeComplementaire").Select(c => new RefActeComplementaire().Deserialize(c)).ToList();
            Val.ActesAssocies = XVal.Descendants("ActeAssocie").Select(c => new RefActeAssocie().Deserialize(c)).ToList();
            return Val;
        }

        public static Condition Deserialize(this Condition Cond, XElement XCondition)
        {
            int CritereID = -1;
            if (Int32.TryParse(XCondition.AttributNullable("CritereID"), out CritereID))
            {
                Cond.CritereID = CritereID;
                Cond.Valeurs = XCondition.Descendants("Valeur").Select(c => c.Value).ToList();
                // A ValeurMin or ValeurMax that is missing or empty becomes null; any other text
                // goes through Convert.ToInt32 and throws if it is not an integer.
                Cond.ValeurMin = String.IsNullOrEmpty(XCondition.ElementStringNullable("ValeurMin")) ? null : (int?)Convert.ToInt32(XCondition.ElementStringNullable("ValeurMin"));
                Cond.ValeurMax = String.IsNullOrEmpty(XCondition.ElementStringNullable("ValeurMax")) ? null : (int?)Convert.ToInt32(XCondition.ElementStringNullable("ValeurMax"));
            }
            return Cond;
        }

        /// <summary>
        /// Called both with an acte element (for ActeDirect) and with a Decision element; either
        /// way, the fields come from its named child elements.
        /// </summary>
        public static Decision Deserialize(this Decision Dec, XElement XActe)
        {
            Dec.Libelle = XActe.ElementString("LibelleCCAM");
            Dec.Code = XActe.ElementString("CodeCCAM");
            // Only the value 1 counts as true; 0 or any other number gives false.
            Dec.IsActeRadioBitewing = XActe.ElementInt("IsActeRadioBitewing") == 1;
            // PanierDeSoin defaults to Aucun so that a missing or unknown value never leaves an
            // earlier one in place.
            Dec.PanierDeSoin = PanierDeSoin.Aucun;
            PanierDeSoin val;
            if (Enum.TryParse<PanierDeSoin>(XActe.ElementStringNullable("PanierDeSoin"), out val))
            {
                Dec.PanierDeSoin = val;
            }
            return Dec;
        }
    }
}

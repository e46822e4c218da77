/*
 * Describes bridge CCAM acts and the rules an act is checked against. ActeValidationRule is built
 * through its static factories, each setting the rule type and only the fields that kind of rule
 * needs, leaving the rest at their Indefini or -1 defaults. ActeElementCCAM holds an act's code,
 * label, tariffs, validity dates and list of rules. It sorts by act type then priority, and
 * derives its element count from its Definition rules. Both types offer copies, and
 * ActeElementCCAM.DeepCopy gives each copy its own rule list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BridgeToolLib.Model
{
    public class ActeValidationRule
    {
        public ActeValidationRule(ActeValidationRuleType Type)
        {
            RuleType = Type;
        }
        /// <summary>
        /// Localisation rule tied to one position in the bridge; ElementType stays Indefini.
        /// </summary>
        public static ActeValidationRule LocalisationRule(List<byte> dentsNumeros, short bridgeElementPosition)
        {
            return new ActeValidationRule(ActeValidationRuleType.Localisation)
            {
                DentsNumeros = dentsNumeros,
                ElementPosition = bridgeElementPosition
            };
        }

        /// <summary>
        /// Localisation rule tied to an element type instead of a position; ElementPosition stays
        /// -1.
        /// </summary>
        public static ActeValidationRule LocalisationRule(List<byte> dentsNumeros, BridgeElementType elementType)
        {
            return new ActeValidationRule(ActeValidationRuleType.Localisation)
            {
                DentsNumeros = dentsNumeros,
                ElementType = elementType
            };
        }
        /// <summary>
        /// Definition rule: NbElements defaults to 1 here, unlike the -1 that a rule built through
        /// the constructor keeps, and it feeds ActeElementCCAM.NbElements.
        /// </summary>
        public static ActeValidationRule DefinitionRule(BridgeMateriau materiau, BridgeElementType element, byte nbElements = 1)
        {            
            return new ActeValidationRule(ActeValidationRuleType.Definition)
            {
                Materiau = materiau,
                ElementType = element,
                NbElements = nbElements
            };
        }
        /// <summary>
        /// Configuration rule for one position; element type and material default to Indefini when
        /// omitted.
        /// </summary>
        public static ActeValidationRule ConfigurationRule(short position, BridgeElementType element = BridgeElementType.Indefini, BridgeMateriau materiau = BridgeMateriau.Indefini)
        {
            return new ActeValidationRule(ActeValidationRuleType.Configuration)
            {
                ElementPosition = position,
                Materiau = materiau,
                ElementType = element
            };
        }
        public ActeValidationRuleType RuleType { get; set; }
        public BridgeElementType ElementType { get; set; } = BridgeElementType.Indefini;
        public BridgeMateriau Materiau { get; set; } = BridgeMateriau.Indefini;
        public List<byte> DentsNumeros { get; set; } // pour les localisations
        public short NbElements { get; set; } = -1; //-1 correespond as any nb else a number of element. dans le cas des extension -1 ne fonctionnera pas la base = acte principal +même definition = auto extension
        public short ElementPosition { get; set; } = -1; // -1 correspond au element the list.

        public ActeValidationRule ShallowCopy()
        {
            return (ActeValidationRule)MemberwiseClone();
        }

        /// <summary>
        /// Returns the same memberwise clone as ShallowCopy, so the copy refers to the original's
        /// DentsNumeros list.
        /// </summary>
        public ActeValidationRule DeepCopy()
        {
            return ShallowCopy();
        }
    }
    public class ActeElementCCAM : IComparable
    {
        public string RefActe { get; set; }
        public CodeBridgeCCAM CodeCCAM { get; set; }
        public string CodeCCAMStr => CodeCCAM.ToString();
        public string Libelle { get; set; }
        public bool Lonely { get; set; } = false;
        public CodePriority Priority { get; set; } = CodePriority.Moderate;
        public PanierDeSoin Panier { get; set; }
        public ActeType Type { get; set; }
        /// <summary>
        /// AMO
        /// </summary>
        public DepassementBridge Depassement { get; set; }
        public double Remboursement { get; set; }
        public double TarifCMU { get; set; }
        public double TarifStandard { get; set; }
        public string CouleurActe { get; set; } = string.Empty;
        public string CouleurActe2 { get; set; } = string.Empty;
        public bool PEC_CMU { get; set; } = true;
        public ushort? CodeGraph { get; set; }
        public DateTime DateDebutValidite { get; set; } = DateTime.MinValue;
        public DateTime DateFinValidite { get; set; } = DateTime.MaxValue;
        public List<ActeValidationRule> ValidationRules { get; set; } = new List<ActeValidationRule>();
        public ActeElementCCAM ShallowCopy()
        {
            return (ActeElementCCAM)MemberwiseClone();
        }

        /// <summary>
        /// Gives the copy a new ValidationRules list filled with DeepCopy of each rule, so adding
        /// or removing rules on the copy leaves the original's list untouched; Extensions and the
        /// other reference members still point to the original's objects.
        /// </summary>
        public ActeElementCCAM DeepCopy()
        {
            var elem = ShallowCopy();
            elem.ValidationRules = new List<ActeValidationRule>();
            ValidationRules.ForEach(v => elem.ValidationRules.Add(v.DeepCopy()));

            return elem;
        }

        /// <summary>
        /// Orders by act Type, then by Priority when the types are equal; any object that is not an
        /// ActeElementCCAM compares as equal (0).
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is ActeElementCCAM actInfo)
            {
                var typeComp = Type.CompareTo(actInfo.Type);
                return typeComp != 0 ? typeComp : Priority.CompareTo(actInfo.Priority);
            }
            return 0;
        }

        public List<CodeBridgeCCAM> Extensions { get; set; } = new List<CodeBridgeCCAM>();
        public int NbElements
        {
            get
            {
                var nbElements = 0;
                // Adds up NbElements of every Definition rule and ignores other rule types:
                // Definition rules of 2 and 1 elements give 3, and no Definition rule gives 0.
                ValidationRules.Where(a => a.RuleType == ActeValidationRuleType.Definition)?.ToList().ForEach(r => nbElements += r.NbElements);
                return nbElements;
            }
        }
        public override string ToString()
        {
            return RefActe;
        }
    }
}

/*
 * Describes an act in the library: its labels, the tooth and zone scope it covers, its validity
 * dates, its decision criteria and decisions, and the other acts tied to it. Linked acts are held
 * as RefActeComplementaire and RefActeAssocie entries, which point at an act by ActeID and carry
 * lists of CCAM codes for exclusions and precisions. Each class offers ShallowCopy through
 * MemberwiseClone and a DeepCopy. Acte.DeepCopy gives the copy its own five lists, filled through
 * each element's DeepCopy.
 */
using System;
using System.Collections.Generic;

namespace AssistantBiblioCCAMLib.Models
{
    /// <summary>
    /// Ref d'un acte lié à un autre
    /// Ex: l'acte Barreau Tige dans la categorie Prothèse requer en complement l'acte
    /// provisoire dans la catégorie Soin Provisoire.
    /// </summary>
    public class RefActeComplementaire
    {
        public int? ActeID { get; set; }
        public List<string> ExclusionCodesCCAM { get; set; } = new List<string>();
        public List<string> PrecisionCodesCCAM { get; set; } = new List<string>();

        /// <summary>
        /// MemberwiseClone copies references, so the clone shares both code lists with this
        /// instance.
        /// </summary>
        public RefActeComplementaire ShallowCopy()
        {
            return (RefActeComplementaire)MemberwiseClone();
        }

        public RefActeComplementaire DeepCopy()
        {
            return this.ShallowCopy();
        }
    }

    /// <summary>
    /// Acte associé avec un type d'association autre que la complémentarité
    /// </summary>
    public class RefActeAssocie
    {
        public AssociationType Type { get; set; }
        public int? ActeID { get; set; }
        public List<string> ExclusionCodesCCAM { get; set; } = new List<string>();
        public List<string> PrecisionCodesCCAM { get; set; } = new List<string>();

        public RefActeAssocie ShallowCopy()
        {
            return (RefActeAssocie)MemberwiseClone();
        }

        public RefActeAssocie DeepCopy()
        {
            return this.ShallowCopy();
        }
    }
    /// <summary>
    /// Acte
    /// </summary>
    public class Acte
    {
        public int? ID { get; set; }
        public string Libelle { get; set; } = string.Empty;
        public string LibelleCourt { get; set; } = string.Empty;
 
        public bool RelationDents { get; set; }
        public bool? DentsContigues { get; set; }
        public bool? DentsLacteales { get; set; }

        public bool SurSecteur { get; set; }
        public bool SurArcade { get; set; }
        public bool SurBouche { get; set; }
        public bool SurSextant { get; set; }
        public bool SurQuadrant { get; set; }
        public int? SeuilMinAvantZone { get; set; }

        /// <summary>
        /// True when any of the bouche, arcade, sextant or quadrant flags is set. SurSecteur is not
        /// tested, so an act flagged only SurSecteur gives false.
        /// </summary>
        public bool SurZone
        {
            get { 
                return this.SurBouche || this.SurArcade || this.SurSextant || this.SurQuadrant; 
            }
        }


        /// <summary>
        /// With MinValue and MaxValue as defaults, the act has no date limit until these are set.
        /// </summary>
        public DateTime DateDebut { get; set; } = DateTime.MinValue;
        public DateTime DateFin { get; set; } = DateTime.MaxValue;

        public bool EstNGAP { get; set; }
        public bool BubbleIt { get; set; }
        public SpecialActionType? SpecialAction { get; set; }
        public string SpecialActionText { get; set; }

        public List<CritereDecisionnel> Criteres { get; set; } = new List<CritereDecisionnel>();
        public CritereRelationDent CritRelation { get; set; }
        public CritereMultiplicateur ActeMultiplicateur { get; set; }

        public List<Incompatibilite> ImcompatibilitesCriteres { get; set; } = new List<Incompatibilite>();
        public List<ValeurDecisionnelle> Decisions { get; set; } = new List<ValeurDecisionnelle>();
        public Decision ActeDirect { get; set; }
        public List<RefActeComplementaire> ActesComplementaires { get; set; } = new List<RefActeComplementaire>();
        public List<RefActeAssocie> ActesAssocies { get; set; } = new List<RefActeAssocie>();

        /// <summary>
        /// The clone's list and object properties point to the same instances as this act's.
        /// </summary>
        public Acte ShallowCopy()
        {
            return (Acte)MemberwiseClone();
        }

        /// <summary>
        /// Replaces Criteres, ImcompatibilitesCriteres, ActesComplementaires, ActesAssocies and
        /// Decisions with new lists of element copies, so adding or removing items in the copy
        /// leaves this act's lists unchanged. If any of these lists is null, its ForEach throws
        /// NullReferenceException. CritRelation, ActeMultiplicateur and ActeDirect keep the
        /// references taken by ShallowCopy.
        /// </summary>
        public Acte DeepCopy()
        {
            Acte copy = this.ShallowCopy();

            copy.Criteres = new List<CritereDecisionnel>();
            this.Criteres.ForEach(crit => copy.Criteres.Add(crit.DeepCopy()));

            copy.ImcompatibilitesCriteres = new List<Incompatibilite>();
            this.ImcompatibilitesCriteres.ForEach(incomp => copy.ImcompatibilitesCriteres.Add(incomp.DeepCopy()));

            copy.ActesComplementaires = new List<RefActeComplementaire>();
            this.ActesComplementaires.ForEach(comp => copy.ActesComplementaires.Add(comp.DeepCopy()));

            copy.ActesAssocies = new List<RefActeAssocie>();
            this.ActesAssocies.ForEach(asso => copy.ActesAssocies.Add(asso.DeepCopy()));

            copy.Decisions = new List<ValeurDecisionnelle>();
            this.Decisions.ForEach(dec => copy.Decisions.Add(dec.DeepCopy()));

            return copy;
        }
    }
}
